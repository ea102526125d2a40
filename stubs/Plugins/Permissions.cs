// Stands in for Plugin.Permissions: its permissions are device permissions of the Xamarin.Essentials stand-in, so one host setting grants both.
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;

namespace Plugin.Permissions.Abstractions
{
    public enum Permission
    {
        Sms
    }

    public enum PermissionStatus
    {
        Denied,
        Granted
    }
}

namespace Plugin.Permissions
{
    public abstract class BasePermission : Xamarin.Essentials.Permissions.BasePermission
    {
    }

    public class SmsPermission : BasePermission
    {
    }

    public class PhonePermission : BasePermission
    {
    }

    public class PermissionsImplementation
    {
        /// <summary>
        /// How many times the app sent the user to its settings page.
        /// </summary>
        public int SettingsOpened { get; private set; }

        public Task<PermissionStatus> CheckPermissionStatusAsync<T>() where T : BasePermission
        {
            return ToStatus(Xamarin.Essentials.Permissions.CheckStatusAsync<T>());
        }

        public Task<PermissionStatus> RequestPermissionAsync<T>() where T : BasePermission
        {
            return ToStatus(Xamarin.Essentials.Permissions.RequestAsync<T>());
        }

        public bool OpenAppSettings()
        {
            SettingsOpened++;
            return true;
        }

        private static async Task<PermissionStatus> ToStatus(Task<Xamarin.Essentials.PermissionStatus> status)
        {
            return await status == Xamarin.Essentials.PermissionStatus.Granted ? PermissionStatus.Granted : PermissionStatus.Denied;
        }
    }

    public static class CrossPermissions
    {
        public static PermissionsImplementation Current { get; } = new PermissionsImplementation();
    }
}
