/*
 * Declares the call that fetches the documentation video list; DocumentationWebService implements
 * it with one GET.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using LannoTix.Models.Api;

namespace LannoTix.Interfaces.WebServices
{
    public interface IDocumentationWebService : IWebService
    {
        Task<List<DocumentationArticleApi>> Videos();
    }
}
