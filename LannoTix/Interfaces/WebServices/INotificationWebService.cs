using System.Collections.Generic;
using System.Threading.Tasks;
using LannoTix.Models.Api;

namespace LannoTix.Interfaces.WebServices
{
    public interface INotificationWebService : IWebService
    {
        /// <summary>
        /// Newest first: the take notifications after the first skip ones.
        /// </summary>
        Task<List<Notification>> Notifications(int skip, int take);
    }
}
