using System.Threading.Tasks;
using LannoTix.Interfaces.WebServices;

namespace LannoTix.DataAccessLayer
{
    public class UploadWebService : WebServiceBase, IUploadWebService
    {
        /// <summary>
        /// The content travels as base64 inside the JSON body.
        /// </summary>
        public Task Upload(string fileName, string title, int? patientId, byte[] content)
        {
            return Post<object>(ApiAccessPoint.Upload, new { FileName = fileName, Title = title, PatientId = patientId, Content = content });
        }
    }
}
