using System.Collections.Generic;
using System.Threading.Tasks;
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
    }
}
