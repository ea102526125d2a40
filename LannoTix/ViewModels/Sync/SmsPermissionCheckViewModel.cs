using System.Threading.Tasks;
using Mobile.Core.Helpers;
using Mobile.Core.Interfaces;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;

namespace LannoTix.ViewModels.Sync {
    /// <summary>
    /// What the SMS app needs from the device, as the device reports it now.
    /// </summary>
    public class SmsPermissionCheckViewModel : ViewModelBase {
        private bool _hasReadPhoneStatePermission, _hasSmsPermission, _isBatteryOptimized, _hasBatteryParameters, _hasScheduleExactAlarmPermission;

        public bool HasReadPhoneStatePermission { get => _hasReadPhoneStatePermission; set => Set(ref _hasReadPhoneStatePermission, value); }

        public bool HasSmsPermission { get => _hasSmsPermission; set => Set(ref _hasSmsPermission, value); }

        /// <summary>
        /// True means the app is not exempt from battery optimisation.
        /// </summary>
        public bool IsBatteryOptimized { get => _isBatteryOptimized; set => Set(ref _isBatteryOptimized, value); }

        /// <summary>
        /// The maker has its own battery screen to open.
        /// </summary>
        public bool HasBatteryParameters { get => _hasBatteryParameters; set => Set(ref _hasBatteryParameters, value); }

        public bool HasScheduleExactAlarmPermission { get => _hasScheduleExactAlarmPermission; set => Set(ref _hasScheduleExactAlarmPermission, value); }

        public async Task VerifyPermission() {
            HasReadPhoneStatePermission = await CrossPermissions.Current.CheckPermissionStatusAsync<PhonePermission>() == PermissionStatus.Granted;
            HasSmsPermission = await CrossPermissions.Current.CheckPermissionStatusAsync<SmsPermission>() == PermissionStatus.Granted;
            IDeviceApi deviceApi = MobileUnity.Resolve<IDeviceApi>();
            IsBatteryOptimized = deviceApi.IsBatteryOptimized();
            HasBatteryParameters = deviceApi.HasBatteryPage();
            HasScheduleExactAlarmPermission = deviceApi.CanScheduleExactAlarms();
        }
    }
}
