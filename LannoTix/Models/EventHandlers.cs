/*
 * Nests a delegate type that takes no arguments and returns nothing.
 */
using LannoTix.Models.Db;

namespace LannoTix.Models
{
    public class EventHandlers
    {
        public delegate void ItemsUpdatedHandler();
    }
}
