// Stands in for Android's native widgets (Views, Widget, Graphics, Animation, Text) as state the renderers set and the host reads, and for Toast.
using System;
using System.Net;
using System.Text.RegularExpressions;
using Android.Animation;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Text.Method;
using Android.Views;
using AndroidStandIn;

namespace Android.Animation
{
    public class StateListAnimator : Java.Lang.Object { }
}

namespace Android.Graphics
{
    public record struct Color(byte R, byte G, byte B)
    {
        public Color(int r, int g, int b) : this((byte)r, (byte)g, (byte)b) { }
        public override string ToString() => $"#{R:X2}{G:X2}{B:X2}";
    }

    public class PorterDuff : Java.Lang.Object
    {
        public enum Mode { SrcAtop = 9 }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
        public Color? ColorFilter;
        public PorterDuff.Mode FilterMode;

        public void SetColorFilter(Color color, PorterDuff.Mode mode) => (ColorFilter, FilterMode) = (color, mode);
    }
}

namespace Android.Text
{
    [Flags] public enum InputTypes { ClassText = 1, ClassNumber = 2, NumberVariationPassword = 0x10, TextVariationPassword = 0x80 }

    public static class TextUtils
    {
        public enum TruncateAt { Start, Middle, End, Marquee }
    }

    public interface ISpanned : Java.Lang.ICharSequence { }

    public static class Html
    {
        /// <summary>
        /// Only plain text survives in this stub: tags are dropped and their styling with them,
        /// while Android's Spanned keeps spans for formatting. Here, &lt;br&gt; and &lt;/p&gt;
        /// become single newlines and entities are decoded.
        /// </summary>
        public static ISpanned FromHtml(string source) =>
            new Spanned(WebUtility.HtmlDecode(Regex.Replace(Regex.Replace(source ?? "", @"<br\s*/?>|</p>", "\n", RegexOptions.IgnoreCase), "<[^>]*>", "")));

        private sealed class Spanned(string text) : Java.Lang.Object, ISpanned
        {
            public override string ToString() => text;
        }
    }
}

namespace Android.Text.Method
{
    public interface IMovementMethod { }

    public class ScrollingMovementMethod : Java.Lang.Object, IMovementMethod
    {
        public static IMovementMethod Instance { get; } = new ScrollingMovementMethod();
    }
}

namespace Android.Views
{
    public enum MotionEventActions { Down = 0, Up = 1, Move = 2 }
    [Flags] public enum MetaState { None = 0 }
    public enum ScrollbarStyles { InsideOverlay = 0, InsideInset = 0x01000000 }

    public sealed class MotionEvent : Java.Lang.Object
    {
        private float _x, _y;

        public MotionEventActions Action { get; private init; }
        public float GetX() => _x;
        public float GetY() => _y;

        /// <summary>
        /// downTime, eventTime and metaState are ignored in this stub; only action, x and y are
        /// kept.
        /// </summary>
        public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, MetaState metaState) => new() { Action = action, _x = x, _y = y };
    }

    public class View(Context context) : Java.Lang.Object
    {
        public Context Context { get; } = context;
        public Resources Resources => Context.Resources;
        public StateListAnimator StateListAnimator { get; set; }
        public bool VerticalScrollBarEnabled { get; set; }
        public ScrollbarStyles ScrollBarStyle { get; set; }
        public bool ScrollbarsInitialized { get; private set; }

        public virtual bool OnTouchEvent(MotionEvent e) => false;

        protected void InitializeScrollbars(TypedArray a) =>
            ScrollbarsInitialized = !a.Recycled ? true : throw new InvalidOperationException("Cannot make calls to a recycled instance!");
    }

    public class ViewGroup(Context context) : View(context);

    public class WindowManagerLayoutParams : Java.Lang.Object
    {
        public float ScreenBrightness = -1f;

        public int CopyFrom(WindowManagerLayoutParams o)
        {
            // Only ScreenBrightness is compared and copied here, unlike Android, which copies
            // every field and sets a change bit for each that differs.
            var changed = ScreenBrightness != o.ScreenBrightness ? 0x800 : 0;
            ScreenBrightness = o.ScreenBrightness;
            return changed;
        }
    }

    public class Window : Java.Lang.Object { public WindowManagerLayoutParams Attributes { get; set; } = new(); }
}

namespace Android.Widget
{
    public enum ToastLength { Short = 0, Long = 1 }

    public class Toast : Java.Lang.Object
    {
        private string _text;

        public static Toast MakeText(Context context, string text, ToastLength duration) => new() { _text = text };
        public void Show() => AndroidDevice.Add(AndroidDevice.Toasts, _text);
    }

    public class TextView(Context context) : View(context)
    {
        public bool SingleLine { get; private set; }
        public bool HorizontallyScrolling { get; private set; }
        public bool SelectAllOnFocus { get; private set; }
        public TextUtils.TruncateAt? Ellipsize { get; set; }
        public InputTypes InputType { get; set; }
        public IMovementMethod MovementMethod { get; set; }

        public void SetSingleLine(bool singleLine) => SingleLine = singleLine;
        public void SetHorizontallyScrolling(bool whether) => HorizontallyScrolling = whether;
        public void SetSelectAllOnFocus(bool selectAllOnFocus) => SelectAllOnFocus = selectAllOnFocus;
        public void SetRawInputType(InputTypes type) => InputType = type;
    }

    public class EditText(Context context) : TextView(context);

    public class Button : TextView
    {
        public Button(Context context) : base(context) => StateListAnimator = new StateListAnimator();
    }

    public class CompoundButton(Context context) : Button(context)
    {
        private bool _checked;

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public bool Checked
        {
            get => _checked;
            set
            {
                if (_checked == value)
                    return;
                _checked = value;
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
            }
        }

        public class CheckedChangeEventArgs(bool isChecked) : EventArgs { public bool IsChecked { get; } = isChecked; }
    }

    public class Switch(Context context) : CompoundButton(context) { public Drawable ThumbDrawable { get; } = new(); }
}
