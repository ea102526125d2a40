using LannoTix.Models.Enums;
using SQLite;

namespace LannoTix.Models.Local
{
    /// <summary>
    /// A document waiting in the upload queue: a table of the user's database, so the queue outlives
    /// the app.
    /// </summary>
    public class UploadFile
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public string Title { get; set; }

        public string FileName { get; set; }

        /// <summary>
        /// The cached copy of the photo.
        /// </summary>
        public string Path { get; set; }

        public int? PatientId { get; set; }

        public UploadStatus Status { get; set; }
    }
}
