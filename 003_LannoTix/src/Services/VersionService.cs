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
        /// The published versions, in the server's order; null when the server cannot be reached.
        /// </summary>
        public async Task<IEnumerable<AppVersion>> LastVersions()
        {
            return await MobileUnity.Resolve<IVersionWebService>().LastVersions();
        }

        /// <summary>
        /// The latest published version (highest VersionCode) when it is newer than the running one, else null.
        /// </summary>
        public async Task<AppVersion> NewVersion()
        {
            var last = (await LastVersions())?.OrderByDescending(x => x.VersionCode).FirstOrDefault();
            return last != null && Version.TryParse(last.VersionName, out var version)
                && Version.TryParse(MobileUnity.Resolve<IAppInfo>().VersionName, out var running) && version > running ? last : null;
        }
    }
}
