/*
 * Supplies the device's local current time through IDateTimeService.
 */
using System;
using Mobile.Core.Interfaces;

namespace Mobile.Core.Implementation
{
    public class DateTimeService : IDateTimeService
    {
        public DateTime Now => DateTime.Now;
    }
}
