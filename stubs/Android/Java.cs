// Stands in for the Java classes the Android head calls: Object, the clock, Calendar over the machine clock, File over the file system.
using System;
using System.IO;
using System.Linq;
using Android.Runtime;

namespace Java.Lang
{
    public class Object : IDisposable
    {
        public Object() { }
        /// <summary>
        /// The handle and transfer arguments are ignored here, unlike Xamarin.Android, which wraps
        /// the given Java reference.
        /// </summary>
        public Object(IntPtr handle, JniHandleOwnership transfer) { }
        public void Dispose() { Dispose(true); GC.SuppressFinalize(this); }
        protected virtual void Dispose(bool disposing) { }
    }

    public interface ICharSequence { }

    public static class JavaSystem
    {
        public static long CurrentTimeMillis() => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
    }

    public class SecurityException(string message) : Exception(message);
}

namespace Java.Util
{
    public enum CalendarField { DayOfMonth = 5, HourOfDay = 11, Minute = 12, Second = 13 }

    public class TimeZone : Java.Lang.Object
    {
        internal TimeZoneInfo Info { get; private init; }
        public static TimeZone Default => new() { Info = TimeZoneInfo.Local };
    }

    /// <summary>Wall-clock fields of a zone over epoch ms; setting a field past its range moves the others, as Java's lenient calendar does.</summary>
    public class Calendar : Java.Lang.Object
    {
        private readonly TimeZoneInfo _zone;
        private DateTime _time;

        private Calendar(TimeZoneInfo zone) { _zone = zone; TimeInMillis = Java.Lang.JavaSystem.CurrentTimeMillis(); }

        public static Calendar Instance => new(TimeZoneInfo.Local);
        public static Calendar GetInstance(TimeZone zone) => new(zone.Info);

        public long TimeInMillis
        {
            get => new DateTimeOffset(_time, _zone.GetUtcOffset(_time)).ToUnixTimeMilliseconds();
            set => _time = TimeZoneInfo.ConvertTime(DateTimeOffset.FromUnixTimeMilliseconds(value), _zone).DateTime;
        }

        public void Set(CalendarField field, int value) =>
            Add(field, value - field switch { CalendarField.DayOfMonth => _time.Day, CalendarField.HourOfDay => _time.Hour, CalendarField.Minute => _time.Minute, _ => _time.Second });

        public void Add(CalendarField field, int amount) => _time = field switch
        {
            CalendarField.DayOfMonth => _time.AddDays(amount),
            CalendarField.HourOfDay => _time.AddHours(amount),
            CalendarField.Minute => _time.AddMinutes(amount),
            _ => _time.AddSeconds(amount)
        };
    }
}

namespace Java.IO
{
    public class File(string pathname) : Java.Lang.Object
    {
        public File(File parent, string child) : this(System.IO.Path.Combine(parent.Path, child)) { }

        public string Path { get; } = pathname;
        public bool IsDirectory => Directory.Exists(Path);
        public bool IsFile => System.IO.File.Exists(Path);

        public string[] List() => IsDirectory ? Directory.GetFileSystemEntries(Path).Select(System.IO.Path.GetFileName).ToArray() : null;

        public bool Delete()
        {
            try
            {
                if (IsDirectory)
                    Directory.Delete(Path);
                else if (IsFile)
                    System.IO.File.Delete(Path);
                else
                    return false;
                return true;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                return false;
            }
        }

        public override string ToString() => Path;
    }
}
