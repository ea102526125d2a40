using System.Collections.Generic;
using System.Threading.Tasks;
using LannoTix.Models.Api;

namespace LannoTix.Interfaces.WebServices
{
    /// <summary>
    /// The documents the user uploaded (IUploadWebService), read back from the server.
    /// </summary>
    public interface IDocumentWebService : IWebService
    {
        /// <summary>
        /// Without their content; a patientId of 0 gives all of them.
        /// </summary>
        Task<List<DocumentFile>> Documents(int patientId);

        /// <summary>
        /// One document with its content.
        /// </summary>
        Task<DocumentFile> Document(int id);

        Task Delete(IEnumerable<int> ids);
    }
}
