// Stands in for the services the WPF head registers for its platform.
using LannoTix.Interfaces;
using Mobile.Core.Helpers;
using Mobile.Core.Interfaces;

namespace LannoTix.Host.Wpf
{
    public static class WpfServices
    {
        /// <summary>
        /// Called by the wpf start after AppServices.Register().
        /// </summary>
        public static void Register()
        {
            MobileUnity.RegisterInstance<IDeviceApi>(new WpfDeviceApi());
            MobileUnity.RegisterInstance<IDeviceSmsService>(new WpfSmsService());
            MobileUnity.RegisterInstance<IPracticeSoftware>(new PracticeSoftware());
            MobileUnity.RegisterInstance<IDeviceContactService>(new WpfContacts());
        }
    }
}
