// Stands in for the practice-management program on the practice PC: its data is the JSON file named by LANNOTIX_PRACTICE_FILE.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using LannoTix.Interfaces;
using LannoTix.Models.Db;
using LannoTix.Models.Sync;
using Newtonsoft.Json.Linq;

namespace LannoTix.Host.Wpf
{
    /// <summary>
    /// The file: { "Name", "Drivers": ["Oledb", "Odbc"], "Patients": [...], "SessionsToBill": [{ "PatientId", "Date", "Amount" }] }.
    /// No file means no software on this PC. It is read on every call, so a check made again sees a change.
    /// </summary>
    public class PracticeSoftware : IPracticeSoftware
    {
        private static string DataFile => Environment.GetEnvironmentVariable("LANNOTIX_PRACTICE_FILE");

        private static JObject Data => File.Exists(DataFile) ? JObject.Parse(File.ReadAllText(DataFile)) : null;

        public string Name => (string)Data?["Name"];

        public bool HasOledbDrivers => HasDriver("Oledb");

        public bool HasOdbcDrivers => HasDriver("Odbc");

        public IEnumerable<string> DataFiles => File.Exists(DataFile) ? new[] { DataFile } : new string[0];

        public Task<List<Patient>> Patients() => Task.FromResult(Read<Patient>("Patients"));

        public Task<List<PracticeSession>> SessionsToBill() => Task.FromResult(Read<PracticeSession>("SessionsToBill"));

        /// <summary>
        /// Stands in for the download and the install: the progress goes to the end, then the driver is in the file's Drivers.
        /// </summary>
        public Task<bool> InstallDriver(bool oledb, IProgress<double> progress)
        {
            var data = Data;
            progress.Report(0.5);
            ((JArray)(data["Drivers"] ??= new JArray())).Add(oledb ? "Oledb" : "Odbc");
            File.WriteAllText(DataFile, data.ToString());
            progress.Report(1);
            return Task.FromResult(true);
        }

        private static bool HasDriver(string name) => Data?["Drivers"]?.Values<string>().Contains(name) == true;

        private static List<T> Read<T>(string list) => Data?[list]?.ToObject<List<T>>() ?? new List<T>();
    }
}
