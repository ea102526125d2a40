/*
 * One app version from the server's list: its numeric code and its display name.
 */
namespace LannoTix.Models.Api
{
    public class AppVersion
    {
        public int VersionCode { get; set; }

        public string VersionName { get; set; }
    }
}
