using System;
using System.IO;
using Mobile.Core.Interfaces;

namespace Mobile.Core.Implementation
{
    /// <summary>
    /// Appends each event as a tab-separated line (time, category, action, label) to a local file,
    /// in place of an online analytics service.
    /// </summary>
    public class LocalTracker : ITracker
    {
        private readonly string _path;
        private readonly object _lock = new object();

        public LocalTracker(string path)
        {
            _path = path;
        }

        public void Send(string category, string action, string label)
        {
            lock (_lock)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(_path)));
                File.AppendAllText(_path, $"{DateTime.Now:O}\t{category}\t{action}\t{label}{Environment.NewLine}");
            }
        }
    }
}
