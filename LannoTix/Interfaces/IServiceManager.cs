namespace LannoTix.Interfaces
{
    /// <summary>
    /// The head's background work (the Android SMS head's alarms, worker and service); the start flow starts it
    /// once a user is signed in. Heads without background work register none.
    /// </summary>
    public interface IServiceManager
    {
        void StartBackgroundService();
    }
}
