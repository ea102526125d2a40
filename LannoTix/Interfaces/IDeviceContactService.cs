using System.Collections.Generic;
using System.Threading.Tasks;
using LannoTix.Models.Db;

namespace LannoTix.Interfaces
{
    /// <summary>
    /// The device's address book, where the app keeps the patients in a group of its own. Both ask for the contacts
    /// permission first: false when it is refused.
    /// </summary>
    public interface IDeviceContactService
    {
        /// <summary>
        /// Adds the patients to the group, or updates the contacts already there.
        /// </summary>
        Task<bool> SaveContacts(IEnumerable<Patient> patients);

        /// <summary>
        /// Empties the group.
        /// </summary>
        Task<bool> DeleteContacts();
    }
}
