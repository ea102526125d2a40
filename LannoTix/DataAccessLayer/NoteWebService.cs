/*
 * Saves a note by posting it whole, and deletes one by posting only its Id to a separate access
 * point.
 */
using System.Threading.Tasks;
using LannoTix.Interfaces.WebServices;
using LannoTix.Models.Db;

namespace LannoTix.DataAccessLayer
{
    public class NoteWebService : WebServiceBase, INoteWebService
    {
        public Task<Note> Save(Note note) => Post<Note>(ApiAccessPoint.Notes, note);

        public Task Delete(int id) => Post<object>(ApiAccessPoint.NoteDelete, new { Id = id });
    }
}
