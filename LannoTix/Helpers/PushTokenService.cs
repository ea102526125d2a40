using System.Threading.Tasks;
using LannoTix.Interfaces.WebServices;
using LannoTix.Models.Local;
using Mobile.Core.Helpers;

namespace LannoTix.Helpers
{
    public static class PushTokenService
    {
        /// <summary>
        /// The token is saved first, so it is kept even when the server cannot be reached.
        /// </summary>
        public static async Task SaveAndSendToken(string token)
        {
            GlobalSettings.Current.PushToken = token;
            GlobalSettings.Save();
            await MobileUnity.Resolve<IAccountWebService>().SendPushToken(token);
        }
    }
}
