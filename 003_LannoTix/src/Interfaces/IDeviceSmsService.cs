using System.Threading.Tasks;

namespace LannoTix.Interfaces
{
    /// <summary>
    /// The head's SMS sending and the permissions around it; SmsService sends through it.
    /// </summary>
    public interface IDeviceSmsService
    {
        /// <summary>
        /// False on a device that cannot send SMS.
        /// </summary>
        bool CanSendSms();

        /// <summary>
        /// Asks for the SMS permission when it is missing; true when granted.
        /// </summary>
        Task<bool> RequestSmsPermission();

        /// <summary>
        /// Hands the message to the device; the result is not waited for.
        /// </summary>
        void SendSms(string phone, string text);

        Task<bool> HasNotificationPermission();

        Task<bool> RequestPhoneStatePermission();

        Task<bool> RequestScheduleExactAlarmPermission();

        Task<bool> RequestIgnoreBatteryOptimizationsPermission();
    }
}
