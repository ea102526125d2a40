/*
 * A holiday record of date, name and region, whose date defaults to the current day.
 */
using System;
using Mobile.Core.Interfaces;
using Mobile.Core.Helpers;

namespace LannoTix.Models
{
    public class Holiday
    {
        public Holiday()
        {
            //here to initialize a holiday for serializer
            Date = MobileUnity.Resolve<IDateTimeService>().Now.Date;
        }

        public DateTime Date { get; set; }

        public string Name { get; set; }

        public HolidayRegion Region { get; set; }
    }
}
