/*
 * Phone book sync modes; None is first, so settings that never chose one get it.
 */
namespace LannoTix.Models.Enums
{
    public enum PhoneBookSynchronization
    {
        None,
        Automatic,
        Manual
    }
}
