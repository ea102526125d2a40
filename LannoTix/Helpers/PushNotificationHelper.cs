using System.Threading.Tasks;
using LannoTix.Models.Api.Push;
using LannoTix.Views.Xaml.CurrentDayViews;
using Xamarin.Forms;

namespace LannoTix.Helpers
{
    public static class PushNotificationHelper
    {
        /// <summary>
        /// The page a push message opens over home: the latest notifications in the full app. The SMS
        /// app has no notifications page, so it stays on home (null).
        /// </summary>
        public static Task<Page> GetPageToOpen(PushNotificationDataModel pushData)
        {
            return Task.FromResult<Page>(AppConfig.IsSmsApp ? null : new LastNotificationsView());
        }
    }
}
