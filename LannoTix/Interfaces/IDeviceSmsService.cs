using System.Collections.Generic;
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
        /// The phone's SIM cards, by name; none where it has no radio.
        /// </summary>
        List<string> SimNames();

        /// <summary>
        /// Hands the message to the device, through its SIM number sim (from 1, in SimNames' order); the result is not waited for.
        /// </summary>
        void SendSms(string phone, string text, int sim);

        Task<bool> HasNotificationPermission();

        Task<bool> RequestPhoneStatePermission();

        Task<bool> RequestScheduleExactAlarmPermission();

        Task<bool> RequestIgnoreBatteryOptimizationsPermission();
    }
}
