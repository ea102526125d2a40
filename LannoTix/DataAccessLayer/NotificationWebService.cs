/*
 * Pages through notifications with a GET whose query carries skip and take; for example, skip 20
 * and take 10 add ?skip=20&take=10.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using LannoTix.Interfaces.WebServices;
using LannoTix.Models.Api;

namespace LannoTix.DataAccessLayer
{
    public class NotificationWebService : WebServiceBase, INotificationWebService
    {
        public Task<List<Notification>> Notifications(int skip, int take) => Get<List<Notification>>(ApiAccessPoint.Notifications, $"?skip={skip}&take={take}");
    }
}
