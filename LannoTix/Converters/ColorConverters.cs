using System;
using System.Collections;
using LannoTix.Helpers;
using LannoTix.Views.UserControls;
using Mobile.Core.Views.Materials;
using Mobile.Forms.Core.Converters;
using Xamarin.Forms;

namespace LannoTix.Converters
{
    /// <summary>
    /// Gives one value for true and another for false (or no value).
    /// </summary>
    public abstract class BoolConverter : ConverterBase
    {
        protected BoolConverter(object yes, object no) : base((v, p) => v is bool b && b ? yes : no)
        {
        }
    }

    public class BoolToColorConverter : BoolConverter
    {
        public BoolToColorConverter() : base(MaterialColorEnum.Green500.EnumToColor(), MaterialColorEnum.Red500.EnumToColor())
        {
        }
    }

    /// <summary>
    /// Bound to an enabled flag: the normal text colour, grey when disabled.
    /// </summary>
    public class BoolToDisabledColor : BoolConverter
    {
        public BoolToDisabledColor() : base(Theme.PrimaryText, Theme.NoInfoColor)
        {
        }
    }

    public class SelectedItemBackgroundColorConverter : BoolConverter
    {
        public SelectedItemBackgroundColorConverter() : base(Theme.Primary, Color.Transparent)
        {
        }
    }

    public class SelectedItemTextColorConverter : BoolConverter
    {
        public SelectedItemTextColorConverter() : base(Color.White, Theme.PrimaryText)
        {
        }
    }

    /// <summary>
    /// The tab button style for an active flag; the styles are read when converting, as they are
    /// added to the resources after this converter.
    /// </summary>
    public class ButtonToggleConverter : ConverterBase
    {
        public ButtonToggleConverter()
            : base((v, p) => Application.Current.Resources[v is bool b && b ? "TabbedButtonActive" : "TabbedButtonInactive"])
        {
        }
    }

    /// <summary>
    /// A note's slot colour (a palette colour) as it is.
    /// </summary>
    public class SlotColorConverter : ConverterBase
    {
        public SlotColorConverter() : base((v, p) => v is MaterialColorEnum c ? c.EnumToColor() : Color.Transparent)
        {
        }
    }

    /// <summary>
    /// A note's slot colour as a pale card background, so the card's grey text stays readable.
    /// </summary>
    public class SlotColorBackgroundConverter : ConverterBase
    {
        public SlotColorBackgroundConverter() : base((v, p) => v is MaterialColorEnum c ? c.EnumToColor().MultiplyAlpha(0.3) : Color.White)
        {
        }
    }

    /// <summary>
    /// Red while something is left to do (sessions to bill), green when there is none.
    /// </summary>
    public class CountToColorConverter : ConverterBase
    {
        public CountToColorConverter() : base((v, p) => Pick(System.Convert.ToInt32(v ?? 0) > 0))
        {
        }

        internal static Color Pick(bool any)
        {
            return (any ? MaterialColorEnum.Red500 : MaterialColorEnum.Green500).EnumToColor();
        }
    }

    public class ListCountToColorConverter : ConverterBase
    {
        public ListCountToColorConverter() : base((v, p) => CountToColorConverter.Pick(v is IEnumerable list && list.GetEnumerator().MoveNext()))
        {
        }
    }

    /// <summary>
    /// A date already gone shows in red.
    /// </summary>
    public class PastDateToColorConverter : ConverterBase
    {
        public PastDateToColorConverter()
            : base((v, p) => v is DateTime date && date < DateTime.Now ? MaterialColorEnum.Red500.EnumToColor() : Theme.PrimaryText)
        {
        }
    }
}
