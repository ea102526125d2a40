namespace LannoTix.Models.Enums
{
    /// <summary>
    /// Afternoon is first, so a user who never chose gets the afternoon reminders.
    /// </summary>
    public enum MobileSmsTrigger
    {
        Afternoon,
        Morning
    }
}
