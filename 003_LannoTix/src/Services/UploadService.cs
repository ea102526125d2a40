namespace LannoTix.Services
{
    /// <summary>
    /// The queue of documents waiting for the server, one instance shared by the pages that use it.
    /// </summary>
    public class UploadService
    {
        /// <summary>
        /// Tells the documents page that a document reached the server since it last looked.
        /// </summary>
        public static bool HasNewUpload { get; set; }
    }
}
