/*
 * Pairs a physician id with a patient id, linking the two.
 */
namespace LannoTix.Models.Db
{
    public class PhysicianPatientRelation
    {
        public string PhysicianId { get; set; }

        public int PatientId { get; set; }
    }
}
