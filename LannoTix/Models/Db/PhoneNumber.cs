/*
 * A patient's phone number and its kind, stored inside Patient.PhoneNumbersJson.
 */
namespace LannoTix.Models.Db
{
    public class PhoneNumber
    {
        public string Phone { get; set; }

        public PhoneNumberType PhoneNumberType { get; set; }
    }

    public enum PhoneNumberType
    {
        Main,
        Mobile,
        Other
    }
}
