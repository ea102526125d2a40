/*
 * Fetches the server's tutorial video list with one GET through WebServiceBase; the result is null
 * and IsSuccess false when the call fails.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using LannoTix.Interfaces.WebServices;
using LannoTix.Models.Api;

namespace LannoTix.DataAccessLayer
{
    public class DocumentationWebService : WebServiceBase, IDocumentationWebService
    {
        public Task<List<DocumentationArticleApi>> Videos() => Get<List<DocumentationArticleApi>>(ApiAccessPoint.Videos);
    }
}
