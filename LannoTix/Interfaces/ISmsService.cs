using System.Threading.Tasks;

namespace LannoTix.Interfaces
{
    /// <summary>
    /// Runs the head's background reminder pass on demand.
    /// </summary>
    public interface ISmsService
    {
        Task LaunchSms();
    }
}
