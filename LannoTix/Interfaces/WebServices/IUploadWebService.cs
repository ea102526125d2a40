using System.Threading.Tasks;

namespace LannoTix.Interfaces.WebServices
{
    public interface IUploadWebService : IWebService
    {
        /// <summary>
        /// A null patientId files the document under no patient.
        /// </summary>
        Task Upload(string fileName, string title, int? patientId, byte[] content);
    }
}
