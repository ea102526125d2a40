using System;
using System.Collections.Generic;
using System.IO;
using LannoTix.Models.Sync;
using Newtonsoft.Json;

namespace LannoTix.Models.Local
{
    /// <summary>
    /// App-wide settings, shared by every user of the device, kept as a JSON file in DataFolder.
    /// </summary>
    public class GlobalSettings
    {
        private const int MaxSyncTraces = 100;
        private static readonly object Lock = new object();

        /// <summary>
        /// Holds this file and the users' databases; LANNOTIX_DATA_DIR replaces it, so tests run apart.
        /// </summary>
        public static string DataFolder => Environment.GetEnvironmentVariable("LANNOTIX_DATA_DIR") ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "LannoTix");

        private static string FilePath => Path.Combine(DataFolder, "settings.json");

        /// <summary>
        /// Null until Initialize.
        /// </summary>
        public static GlobalSettings Current { get; private set; }

        public bool AutoConnect { get; set; }

        public string LastUsername { get; set; }

        /// <summary>
        /// LastUsername's session token, kept so the remembered user's session survives a restart.
        /// </summary>
        public string Token { get; set; }

        public DateTime LastSmsBackground { get; set; }

        public DateTime LastNewVersionNotification { get; set; }

        public int NotificationId { get; set; }

        public string PushToken { get; set; }

        public List<SyncTrace> SyncTraces { get; set; } = new List<SyncTrace>();

        /// <summary>
        /// Error reports waiting for the server (LogHelper).
        /// </summary>
        public List<KeyValuePair<DateTime, string>> PendingErrors { get; set; } = new List<KeyValuePair<DateTime, string>>();

        /// <summary>
        /// Loads the file once; reload reads it again. A missing file gives the defaults.
        /// </summary>
        public static void Initialize(bool reload)
        {
            lock (Lock)
            {
                if (Current != null && !reload)
                {
                    return;
                }

                Current = (File.Exists(FilePath) ? JsonConvert.DeserializeObject<GlobalSettings>(File.ReadAllText(FilePath)) : null) ?? new GlobalSettings();
            }
        }

        public static void Save()
        {
            lock (Lock)
            {
                Directory.CreateDirectory(DataFolder);
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(Current));
            }
        }

        /// <summary>
        /// Only the last MaxSyncTraces traces are kept. The trace is saved with the next Save.
        /// </summary>
        public SyncTrace AddSyncTrace(SyncType type)
        {
            var syncTrace = new SyncTrace { Type = type, StartDate = DateTime.Now };
            lock (Lock)
            {
                SyncTraces.Add(syncTrace);
                if (SyncTraces.Count > MaxSyncTraces)
                {
                    SyncTraces.RemoveAt(0);
                }
            }

            return syncTrace;
        }

        /// <summary>
        /// A new id on each call, counted from 1 and saved, so notices never replace each other nor
        /// the fixed notice 0.
        /// </summary>
        public int GetNotificationId()
        {
            int id;
            lock (Lock)
            {
                id = ++NotificationId;
            }

            Save();
            return id;
        }

        /// <summary>
        /// The new-version notice is given at most once a day; markNotified records today as done.
        /// </summary>
        public bool ShouldNotifyNewVersion(bool markNotified)
        {
            if (LastNewVersionNotification.Date >= DateTime.Now.Date)
            {
                return false;
            }

            if (markNotified)
            {
                LastNewVersionNotification = DateTime.Now;
                Save();
            }

            return true;
        }
    }
}
