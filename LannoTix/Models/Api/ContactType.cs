/*
 * The kind of message that IContactWebService.Send posts; Contact is its only value.
 */
namespace LannoTix.Models.Api
{
    public enum ContactType
    {
        Contact
    }
}
