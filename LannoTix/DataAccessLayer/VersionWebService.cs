/*
 * Fetches the server's list of latest app versions with one GET; the result is null when the call
 * fails.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using LannoTix.Interfaces.WebServices;
using LannoTix.Models.Api;

namespace LannoTix.DataAccessLayer
{
    public class VersionWebService : WebServiceBase, IVersionWebService
    {
        public Task<List<AppVersion>> LastVersions() => Get<List<AppVersion>>(ApiAccessPoint.Version);
    }
}
