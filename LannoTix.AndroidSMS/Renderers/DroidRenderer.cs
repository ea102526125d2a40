/*
 * Android renderers that adjust Xamarin.Forms controls once their native view exists. Buttons lose
 * their press animation. Entries become single-line, scroll horizontally, truncate at the end and,
 * for a password CustomEntry, use a text-password input type. Editors get a visible vertical
 * scrollbar, SwipeDateLayout turns raw touches into located tap and long-tap events, and switches
 * tint their thumb by state and write toggles back to the Forms element. Each override calls the
 * base first because the base creates Control.
 */
using System;
using LannoTix.Views.Layout;
using LannoTix.Views.Renderers;
using LannoTix.Views.Utils;
using Android.Animation;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Text;
using Android.Text.Method;
using Android.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Color = Android.Graphics.Color;
using MText = Android.Text;

namespace LannoTix.AndroidSMS.Renderers
{
    public class DroidButtonRenderer : ButtonRenderer
    {
        public DroidButtonRenderer(Context context) : base(context)
        {
            
        }
        
        protected override void OnElementChanged(ElementChangedEventArgs<Button> e)
        {
            base.OnElementChanged(e);

            if (Control != null)
            {
                // Clearing StateListAnimator removes the elevation and shadow animation that
                // material buttons play on press.
                Control.StateListAnimator = null;
            }
        }
    }
    
    public class CustomEntryRenderer : EntryRenderer
    {
        public CustomEntryRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> args)
        {
            base.OnElementChanged(args);
            if (Control == null)
            {
                return;
            }

            var entry = Control;
            entry.SetSingleLine(true);
            entry.SetHorizontallyScrolling(true);
            entry.SetSelectAllOnFocus(false);
            entry.Ellipsize = Android.Text.TextUtils.TruncateAt.End;

            // Only a CustomEntry gets the password input type; a plain Entry keeps the settings
            // above.
            var customEntry = Element as CustomEntry;
            if (customEntry == null)
            {
                return;
            }
            if (customEntry.IsPassword)
            {
                //limitation Android : TYPE_CLASS_NUMBER et TYPE_TEXT_VARIATION_PASSWORD -> pas compatible les uns avec les autres
                entry.SetRawInputType(InputTypes.ClassText | InputTypes.TextVariationPassword);
            }
        }
    }
    
    public class ScrollEditorRenderer : EditorRenderer
    {
        public ScrollEditorRenderer(Context context)
            : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Editor> e)
        {
            base.OnElementChanged(e);

            if (Control != null)
            {
                Control.VerticalScrollBarEnabled = true;
                Control.MovementMethod = ScrollingMovementMethod.Instance;
                Control.ScrollBarStyle = ScrollbarStyles.InsideOverlay;
                // InitializeScrollbars sets up the scrollbar drawing that VerticalScrollBarEnabled
                // relies on; the empty attribute request is enough to supply a TypedArray, which
                // must be recycled once used.
                var attributes = Control.Context.Theme.ObtainStyledAttributes(new int[]{});
                InitializeScrollbars(attributes);
                attributes.Recycle();
            }
        }
    }

    /// <summary>
    /// _downX is the press position in pixels, and _canBeClick is the press time, or null once the
    /// finger has moved too far for a tap.
    /// </summary>
    public class SwipeLayoutRenderer : VisualElementRenderer<SwipeDateLayout>
    {
        private float _downX;
        private DateTime? _canBeClick;
        
        public SwipeLayoutRenderer(Context context) : base(context)
        {
            
        }
        
        public override bool OnTouchEvent(MotionEvent ev)
        {
            switch (ev.Action)
            {
                case MotionEventActions.Move:
                    var moveX = ev.GetX();
                    
                    // The 40-pixel limit cancels the tap for the rest of the gesture: down at
                    // x=100 and a move to 145 gives 45, so Up sends nothing even if the finger
                    // comes back.
                    if (Math.Abs(_downX - moveX) > 40)
                    {
                        _canBeClick = null;
                    }
                    break;
                case MotionEventActions.Down:
                    _downX = ev.GetX();
                    _canBeClick = DateTime.Now;
                    break;
                
                case MotionEventActions.Up:
                    var x = ev.GetX();

                    if (_canBeClick == null || Math.Abs(_downX - x) > 40)
                    {
                        _canBeClick = null;
                    }
                    else
                    {
                        // A press held longer than 500 ms counts as a long tap: held 600 ms,
                        // SendLongTapped is raised instead of SendTapped.
                        var isLong = (DateTime.Now - _canBeClick.Value).TotalMilliseconds > 500;
                        // Touch coordinates are in pixels; dividing by density gives Forms units,
                        // so x=300 on a density-2 screen is sent as 150.
                        var density = Resources.DisplayMetrics.Density;

                        foreach (var recognizer in Element.GestureRecognizers)
                        {
                            if (recognizer is LocatedTappedGestureRecognizer locatedTapped)
                            {
                                if (isLong)
                                {
                                    locatedTapped.SendLongTapped(ev.GetX() / density, ev.GetY() / density);
                                }
                                else
                                {
                                    locatedTapped.SendTapped(ev.GetX() / density, ev.GetY() / density);
                                }
                            }
                        }
                    }
                    break;
            }

            // The base handler still receives every event; the recognizers are notified in
            // addition, not instead.
            return base.OnTouchEvent(ev);
        }
    }
    
    public class CustomSwitchRenderer : SwitchRenderer
    {
        /// <summary>
        /// Thumb tints: grey when off, green when on.
        /// </summary>
        private readonly Color _greyColor = new Color(215, 218, 220);
        private readonly Color _greenColor = new Color(110, 246, 121);

        public CustomSwitchRenderer(Context context) : base(context)
        {
            
        }
        

        /// <summary>
        /// Unsubscribes so the native switch no longer calls into this renderer after disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (Control != null)
                Control.CheckedChange -= OnCheckedChange;
            
            base.Dispose(disposing);
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Switch> e)
        {
            base.OnElementChanged(e);

            if (Control != null)
            {
                // Sets the initial tint from the current state, since CheckedChange fires only on
                // later changes.
                Control.ThumbDrawable.SetColorFilter(Control.Checked ? _greenColor : _greyColor, PorterDuff.Mode.SrcAtop);

                // Unhooked first, so a renderer reused for another switch keeps one handler.
                Control.CheckedChange -= OnCheckedChange;
                Control.CheckedChange += OnCheckedChange;
            }
        }

        /// <summary>
        /// Writes the new state into IsToggled through SetValueFromRenderer, so bindings update,
        /// then re-tints the thumb.
        /// </summary>
        private void OnCheckedChange(object sender, Android.Widget.CompoundButton.CheckedChangeEventArgs e)
        {
            ((IElementController)Element).SetValueFromRenderer(Switch.IsToggledProperty, Control.Checked);
            Control.ThumbDrawable.SetColorFilter(Control.Checked ? _greenColor : _greyColor, PorterDuff.Mode.SrcAtop);
        }
    }    
}
