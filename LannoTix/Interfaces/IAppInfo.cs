using LannoTix.Models.Api;

namespace LannoTix.Interfaces
{
    /// <summary>
    /// Version, device and OS details of the running app; AppConfig carries them.
    /// </summary>
    public interface IAppInfo
    {
        AppType AppType { get; }

        string VersionName { get; }

        string DeviceInfo { get; }

        string DeviceUserName { get; }

        string DeviceDomainName { get; }

        string OsVersion { get; }

        string Manufacturer { get; }

        string Platform { get; }
    }
}
