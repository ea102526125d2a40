using System;

namespace LannoTix.Models.Api
{
    /// <summary>
    /// A document uploaded to the server, as the documents list shows it.
    /// </summary>
    public class DocumentFile
    {
        public int Id { get; set; }

        public string Title { get; set; }

        public string FileName { get; set; }

        public int? PatientId { get; set; }

        /// <summary>
        /// When the server received it.
        /// </summary>
        public DateTime Received { get; set; }

        /// <summary>
        /// In bytes.
        /// </summary>
        public long Size { get; set; }

        /// <summary>
        /// Only filled when one document is asked for.
        /// </summary>
        public byte[] Content { get; set; }
    }
}
