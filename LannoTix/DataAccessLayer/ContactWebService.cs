/*
 * Posts a contact message with its type to the Contact endpoint.
 */
using System.Threading.Tasks;
using LannoTix.Interfaces.WebServices;
using LannoTix.Models.Api;

namespace LannoTix.DataAccessLayer
{
    public class ContactWebService : WebServiceBase, IContactWebService
    {
        public Task Send(ContactType type, string message) => Post<object>(ApiAccessPoint.Contact, new { Type = type, Message = message });
    }
}
