/*
 * Carries the office's physicians as sign-in returns them, with the signed-in physician given
 * apart as Current.
 */
using System.Collections.Generic;

namespace LannoTix.Models.Api
{
    public class OfficePhysicians
    {
        public List<OfficePhysician> Physicians { get; set; }

        /// <summary>
        /// The signed-in physician.
        /// </summary>
        public OfficePhysician Current { get; set; }
    }

    public class OfficePhysician
    {
        /// <summary>
        /// A string id, of the same type as PhysicianId on appointments and notes.
        /// </summary>
        public string Id { get; set; }

        public string Name { get; set; }

        public bool HasReaderAccess { get; set; }
    }
}
