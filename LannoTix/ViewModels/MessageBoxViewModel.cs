using System.ComponentModel;
using LannoTix.Models.Api.Push;
using Mobile.Core.Models.Api;

namespace LannoTix.ViewModels {
    /// <summary>
    /// The message a page shows in its banner; an empty message hides it.
    /// </summary>
    public class MessageBoxViewModel : INotifyPropertyChanged {
        public event PropertyChangedEventHandler PropertyChanged;

        public MessageType MessageType { get; private set; }

        public string Message { get; private set; }

        public bool IsVisible => !string.IsNullOrEmpty(Message);

        public void SetMessage(MessageType messageType, string message) {
            MessageType = messageType;
            Message = message;
            // An empty name tells bindings that every property changed.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(string.Empty));
        }

        public void SetMessage(PushNotificationDataModel data) {
            SetMessage(MessageType.Info, $"{data.Title}\n{data.Body}");
        }
    }
}
