using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using LannoTix.Models.Db;
using LannoTix.Models.Sync;

namespace LannoTix.Interfaces
{
    /// <summary>
    /// The practice-management program on the same PC. Its data is read through an Oledb or Odbc
    /// driver; without one, its data files can still be sent to the server.
    /// </summary>
    public interface IPracticeSoftware
    {
        /// <summary>
        /// Null when no practice software is found on this PC.
        /// </summary>
        string Name { get; }

        bool HasOledbDrivers { get; }

        bool HasOdbcDrivers { get; }

        IEnumerable<string> DataFiles { get; }

        Task<List<Patient>> Patients();

        Task<List<PracticeSession>> SessionsToBill();

        /// <summary>
        /// Downloads the driver's installer (progress from 0 to 1) and starts it; false when the
        /// download could not start.
        /// </summary>
        Task<bool> InstallDriver(bool oledb, IProgress<double> progress);
    }
}
