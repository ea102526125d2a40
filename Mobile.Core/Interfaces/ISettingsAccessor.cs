namespace Mobile.Core.Interfaces
{
    /// <summary>
    /// Small persisted key/value settings; an unset key reads as 0 or false.
    /// </summary>
    public interface ISettingsAccessor
    {
        int ReadInt(string key);

        bool ReadBoolean(string key);

        void Add(string key, object value);
    }
}
