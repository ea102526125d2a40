/*
 * Declares sending a user's message to the server, tagged with a contact type.
 */
using System.Threading.Tasks;
using LannoTix.Models.Api;

namespace LannoTix.Interfaces.WebServices
{
    public interface IContactWebService : IWebService
    {
        Task Send(ContactType type, string message);
    }
}
