using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using LannoTix.DataAccessLayer;
using LannoTix.Helpers;
using LannoTix.Models.Local;

namespace LannoTix.Services
{
    public static class RepoService
    {
        /// <summary>
        /// Safe to call on every background run: loads the global settings once and, for the
        /// remembered user, opens their database and settings unless they are the loaded ones.
        /// True when a user's settings are loaded.
        /// </summary>
        public static async Task<bool> Initialize()
        {
            try
            {
                GlobalSettings.Initialize(false);
                WebServiceBase.Token = WebServiceBase.Token ?? GlobalSettings.Current.Token;
                string username = GlobalSettings.Current.LastUsername;
                if (!string.IsNullOrEmpty(username) && (UserSettings.Current == null || DbAccessor.Current.Username != username))
                {
                    await DbAccessor.Current.InitializeDb(username);
                    UserSettings.Initialize(username);
                }

                return UserSettings.Current != null;
            }
            catch (Exception ex)
            {
                ex.TrackError(new Dictionary<string, string> { { "Service", "RepoService" } });
                return false;
            }
        }
    }
}
