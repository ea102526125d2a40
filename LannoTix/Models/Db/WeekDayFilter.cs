/*
 * Holds a single DayOfWeek in one settable property.
 */
using System;

namespace LannoTix.Models.Db
{
    public class WeekDayFilter
    {
        public DayOfWeek Day { get; set; }
    }
}
