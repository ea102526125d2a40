/*
 * Queued upload states; a new UploadFile's Status starts as Waiting.
 */
namespace LannoTix.Models.Enums
{
    public enum UploadStatus
    {
        Waiting,
        Uploading,
        Uploaded,
        Failed
    }
}
