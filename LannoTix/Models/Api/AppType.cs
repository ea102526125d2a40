/*
 * The kinds of app build that the running app reports through IAppInfo.AppType.
 */
namespace LannoTix.Models.Api
{
    public enum AppType
    {
        Android,
        AndroidSms,
        Ios,
        Wpf
    }
}
