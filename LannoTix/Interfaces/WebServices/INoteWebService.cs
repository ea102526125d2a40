using System.Threading.Tasks;
using LannoTix.Models.Db;

namespace LannoTix.Interfaces.WebServices
{
    public interface INoteWebService : IWebService
    {
        /// <summary>
        /// A note with Id 0 is added and comes back with its new Id; another replaces the stored one.
        /// </summary>
        Task<Note> Save(Note note);

        Task Delete(int id);
    }
}
