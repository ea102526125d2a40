/*
 * Declares fetching the latest app versions; VersionWebService implements it with one GET.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using LannoTix.Models.Api;

namespace LannoTix.Interfaces.WebServices
{
    public interface IVersionWebService : IWebService
    {
        Task<List<AppVersion>> LastVersions();
    }
}
