// Stands in for the WPF head's IDeviceSmsService: a PC cannot send SMS; it shows notifications without asking.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using LannoTix.Interfaces;

namespace LannoTix.Host.Wpf
{
    public class WpfSmsService : IDeviceSmsService
    {
        public bool CanSendSms() => false;

        public Task<bool> RequestSmsPermission() => Task.FromResult(false);

        public List<string> SimNames() => new List<string>();

        public void SendSms(string phone, string text, int sim) => throw new NotSupportedException("Ce PC ne peut pas envoyer de SMS.");

        public Task<bool> HasNotificationPermission() => Task.FromResult(true);

        public Task<bool> RequestPhoneStatePermission() => Task.FromResult(false);

        public Task<bool> RequestScheduleExactAlarmPermission() => Task.FromResult(true);

        public Task<bool> RequestIgnoreBatteryOptimizationsPermission() => Task.FromResult(true);
    }
}
