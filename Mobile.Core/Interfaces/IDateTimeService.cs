/*
 * Exposes the current local time behind an interface the container can resolve.
 */
using System;

namespace Mobile.Core.Interfaces
{
    public interface IDateTimeService
    {
        DateTime Now { get; }
    }
}
