/*
 * Holiday regions; Metropole is first and so the default value.
 */
namespace LannoTix.Models
{
    public enum HolidayRegion
    {
        Metropole,
        AlsaceMoselle
    }
}
