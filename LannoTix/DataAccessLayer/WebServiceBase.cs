using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace LannoTix.DataAccessLayer
{
    /// <summary>
    /// Base of the web services: one HttpClient for the process, JSON both ways (enums by name),
    /// and the session token from sign-in sent with every call.
    /// </summary>
    public abstract class WebServiceBase
    {
        private static readonly HttpClient Client = new HttpClient();
        private static readonly JsonSerializerSettings JsonSettings = new JsonSerializerSettings { Converters = { new StringEnumConverter() } };

        /// <summary>
        /// Set by a successful sign-in (api/account) and shared by every service.
        /// </summary>
        public static string Token { get; set; }

        /// <summary>
        /// LANNOTIX_SERVER_URL, when set, replaces AppConfig.BaseUrl.
        /// </summary>
        public static Uri BaseAddress => new Uri(Environment.GetEnvironmentVariable("LANNOTIX_SERVER_URL") ?? AppConfig.BaseUrl);

        public bool IsSuccess { get; private set; }

        public bool IsUnauthorized { get; private set; }

        protected Task<T> Get<T>(ApiAccessPoint accessPoint, string query = "") => Send<T>(HttpMethod.Get, accessPoint, query, null);

        protected Task<T> Post<T>(ApiAccessPoint accessPoint, object body) => Send<T>(HttpMethod.Post, accessPoint, "", body);

        private async Task<T> Send<T>(HttpMethod method, ApiAccessPoint accessPoint, string query, object body)
        {
            IsSuccess = false;
            IsUnauthorized = false;
            var request = new HttpRequestMessage(method, new Uri(BaseAddress, AccessPoint.ApiName[accessPoint] + query));
            if (Token != null)
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", Token);
            if (body != null)
                request.Content = new StringContent(JsonConvert.SerializeObject(body, JsonSettings), Encoding.UTF8, "application/json");
            try
            {
                using (var response = await Client.SendAsync(request))
                {
                    IsUnauthorized = response.StatusCode == HttpStatusCode.Unauthorized;
                    if (!response.IsSuccessStatusCode)
                        return default;
                    var result = JsonConvert.DeserializeObject<T>(await response.Content.ReadAsStringAsync(), JsonSettings);
                    IsSuccess = true;
                    return result;
                }
            }
            // Unreachable server or timeout: reported through IsSuccess like a refused call.
            catch (Exception ex) when (ex is HttpRequestException || ex is TaskCanceledException)
            {
                return default;
            }
        }
    }
}
