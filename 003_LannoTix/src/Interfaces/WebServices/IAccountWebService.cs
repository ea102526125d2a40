using System.Threading.Tasks;
using LannoTix.Models.Api;

namespace LannoTix.Interfaces.WebServices
{
    public interface IAccountWebService : IWebService
    {
        /// <summary>
        /// On success the session token is kept for every later call, and the office's physicians
        /// come back with the signed-in one as Current; null when refused.
        /// </summary>
        Task<OfficePhysicians> SignIn(string username, string password);

        Task SendPushToken(string token);
    }
}
