namespace Mobile.Core.Interfaces
{
    /// <summary>
    /// Usage analytics: one event per call.
    /// </summary>
    public interface ITracker
    {
        void Send(string category, string action, string label);
    }
}
