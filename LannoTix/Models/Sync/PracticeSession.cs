using System;

namespace LannoTix.Models.Sync
{
    /// <summary>
    /// A session the practice software has not billed yet.
    /// </summary>
    public class PracticeSession
    {
        public int PatientId { get; set; }

        public DateTime Date { get; set; }

        public double Amount { get; set; }
    }
}
