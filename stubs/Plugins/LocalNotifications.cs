// Stands in for Plugin.LocalNotifications.Abstractions: the notification interface each head implements.
using System;

namespace Plugin.LocalNotifications.Abstractions
{
    public interface ILocalNotifications
    {
        void Show(string title, string body, int id);

        void Show(string title, string body, int id, DateTime notifyTime);

        void Cancel(int id);
    }
}
