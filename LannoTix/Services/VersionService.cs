using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LannoTix.Interfaces;
using LannoTix.Interfaces.WebServices;
using LannoTix.Models.Api;
using Mobile.Core.Helpers;

namespace LannoTix.Services
{
    public class VersionService
    {
        /// <summary>
        /// The published versions newer than the running one, in the server's order; null when the server cannot be reached.
        /// </summary>
        public async Task<IEnumerable<AppVersion>> LastVersions()
        {
            Version.TryParse(MobileUnity.Resolve<IAppInfo>().VersionName, out var running);
            return (await MobileUnity.Resolve<IVersionWebService>().LastVersions())?.Where(x => Version.TryParse(x.VersionName, out var version) && version > running).ToList();
        }

        /// <summary>
        /// The latest newer version (highest VersionCode), else null.
        /// </summary>
        public async Task<AppVersion> NewVersion()
        {
            return (await LastVersions())?.OrderByDescending(x => x.VersionCode).FirstOrDefault();
        }
    }
}
