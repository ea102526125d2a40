// Stands in for Plugin.Messaging's phone dialer: a device that records the calls it is asked to place.
using System.Collections.Generic;

namespace Plugin.Messaging
{
    public class PhoneCallTask
    {
        /// <summary>
        /// Whether the device can place calls (a phone can, a desktop cannot): the android start sets it.
        /// </summary>
        public bool CanMakePhoneCall { get; set; }

        /// <summary>
        /// The numbers dialled, in order.
        /// </summary>
        public IList<string> Calls { get; } = new List<string>();

        public void MakePhoneCall(string number) => Calls.Add(number);
    }

    public class MessagingImplementation
    {
        public PhoneCallTask PhoneDialer { get; } = new PhoneCallTask();
    }

    public static class CrossMessaging
    {
        public static MessagingImplementation Current { get; } = new MessagingImplementation();
    }
}
