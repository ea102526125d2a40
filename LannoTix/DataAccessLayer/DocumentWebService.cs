/*
 * Lists, fetches and deletes a patient's documents.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using LannoTix.Interfaces.WebServices;
using LannoTix.Models.Api;

namespace LannoTix.DataAccessLayer
{
    public class DocumentWebService : WebServiceBase, IDocumentWebService
    {
        /// <summary>
        /// A patient's list goes by query string, while one document goes by "/id" on the same
        /// endpoint.
        /// </summary>
        public Task<List<DocumentFile>> Documents(int patientId) => Get<List<DocumentFile>>(ApiAccessPoint.Documents, $"?patientId={patientId}");

        public Task<DocumentFile> Document(int id) => Get<DocumentFile>(ApiAccessPoint.Documents, "/" + id);

        /// <summary>
        /// Deletion uses its own endpoint and sends all ids in one request.
        /// </summary>
        public Task Delete(IEnumerable<int> ids) => Post<object>(ApiAccessPoint.DocumentsDelete, new { Ids = ids });
    }
}
