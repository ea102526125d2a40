using System;
using System.ComponentModel;
using System.Globalization;

namespace Mobile.Core.Views.AwesomeV5
{
    /// <summary>
    /// Font Awesome 5 glyphs by name; each value is the glyph's code point. Both PascalCase and
    /// UPPER_SNAKE names occur in the views, so the second style is an alias of the first.
    /// </summary>
    [TypeConverter(typeof(AwesomeCharV5Converter))]
    public enum AwesomeCharV5
    {
        AddressBook = 0xf2b9,
        AngleDown = 0xf107,
        ArrowAltCircleUp = 0xf35b,
        Ban = 0xf05e,
        Bell = 0xf0f3,
        Book = 0xf02d,
        Broom = 0xf51a,
        CalendarAlt = 0xf073,
        CalendarCheck = 0xf274,
        CalendarDay = 0xf783,
        CalendarPlus = 0xf271,
        CalendarWeek = 0xf784,
        Check = 0xf00c,
        CloudUploadAlt = 0xf382,
        Cog = 0xf013,
        Comments = 0xf086,
        Copy = 0xf0c5,
        Download = 0xf019,
        Envelope = 0xf0e0,
        FileMedical = 0xf477,
        Filter = 0xf0b0,
        Flag = 0xf024,
        History = 0xf1da,
        Home = 0xf015,
        HomeUser = 0xe065,
        Hospital = 0xf0f8,
        InfoCircle = 0xf05a,
        Key = 0xf084,
        ListAlt = 0xf022,
        ListUl = 0xf0ca,
        Lock = 0xf023,
        Paperclip = 0xf0c6,
        PaperPlane = 0xf1d8,
        Phone = 0xf095,
        Play = 0xf04b,
        PlayCircle = 0xf144,
        Plus = 0xf067,
        Qrcode = 0xf029,
        SignOutAlt = 0xf2f5,
        Sms = 0xf7cd,
        SortAmountDown = 0xf160,
        SortAmountUp = 0xf161,
        Star = 0xf005,
        StickyNote = 0xf249,
        Stopwatch = 0xf2f2,
        Stream = 0xf550,
        Sync = 0xf021,
        Times = 0xf00d,
        TimesCircle = 0xf057,
        UserCheck = 0xf4fc,
        UserPlus = 0xf234,
        Users = 0xf0c0,
        ANGLE_DOWN = AngleDown,
        ANGLE_UP = 0xf106,
        CALENDAR_WEEK = CalendarWeek,
        /// <summary>home-lg is not in the free fonts, so it shows the plain home glyph.</summary>
        HOME_LG = Home,
        TRASH_ALT = 0xf2ed
    }

    /// <summary>
    /// Lets XAML give an icon by name or by number. Some views still give the numbers of an older
    /// sequential numbering (Icon="245"), which are mapped to their glyphs here.
    /// </summary>
    public class AwesomeCharV5Converter : EnumConverter
    {
        public AwesomeCharV5Converter() : base(typeof(AwesomeCharV5))
        {
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            switch ((value as string)?.Trim())
            {
                case "245": return AwesomeCharV5.CalendarAlt;
                case "435": return AwesomeCharV5.Comments;
                case "697": return AwesomeCharV5.Flag;
                case "935": return AwesomeCharV5.InfoCircle;
                case "1590": return AwesomeCharV5.Sync;
                default: return base.ConvertFrom(context, culture, value);
            }
        }
    }
}
