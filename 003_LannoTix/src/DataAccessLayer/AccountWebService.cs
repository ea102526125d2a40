using System.Threading.Tasks;
using LannoTix.Interfaces.WebServices;
using LannoTix.Models.Api;
using Newtonsoft.Json.Linq;

namespace LannoTix.DataAccessLayer
{
    public class AccountWebService : WebServiceBase, IAccountWebService
    {
        public async Task<OfficePhysicians> SignIn(string username, string password)
        {
            var response = await Post<JObject>(ApiAccessPoint.Account, new { Username = username, Password = password });
            if (!IsSuccess)
                return null;
            Token = (string)response["Token"];
            return response.ToObject<OfficePhysicians>();
        }

        public Task SendPushToken(string token) => Post<object>(ApiAccessPoint.PushToken, new { Token = token });
    }
}
