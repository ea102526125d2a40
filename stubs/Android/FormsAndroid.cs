// Stands in for Xamarin.Forms' Android platform (Forms.Init, ExportRenderer, renderers over the native stand-in widgets, FormsAppCompatActivity) and Plugin.CurrentActivity.
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.OS;
using Android.Text;
using AndroidStandIn;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static global::Android.Content.Context Context { get; private set; }
        public static bool IsInitialized { get; private set; }

        /// <summary>Keeps the activity as context, lets the host play the platform (AndroidDevice.FormsInit), then registers the exported renderers once.</summary>
        public static void Init(global::Android.Content.Context activity, Bundle bundle)
        {
            Context = activity;
            AndroidDevice.FormsInit?.Invoke(activity);
            if (IsInitialized)
                return;
            IsInitialized = true;
            Registrar.RegisterRenderers(AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).SelectMany(a => a.GetCustomAttributes<ExportRendererAttribute>()).ToArray());
        }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute(Type handler, Type target) : HandlerAttribute(handler, target);
}

namespace Xamarin.Forms.Platform.Android
{
    using Context = global::Android.Content.Context;

    public class ElementChangedEventArgs<TElement>(TElement oldElement, TElement newElement) : EventArgs where TElement : Element
    {
        public TElement OldElement { get; } = oldElement;
        public TElement NewElement { get; } = newElement;
    }

    public interface IVisualElementRenderer : IRegisterable
    {
        VisualElement Element { get; }
        void SetElement(VisualElement element);
    }

    public static class Platform
    {
        /// <summary>Creates the renderer exported for the element's type and sets its element; null when none is exported.</summary>
        public static IVisualElementRenderer CreateRendererWithContext(VisualElement element, Context context)
        {
            // With no exported renderer this gives null, unlike Xamarin.Forms, which falls back to
            // a default renderer for the element.
            var renderer = Registrar.Registered.GetHandlerForObject<IVisualElementRenderer>(element, context);
            renderer?.SetElement(element);
            return renderer;
        }
    }

    public abstract class FormsViewGroup(Context context) : global::Android.Views.ViewGroup(context);

    public abstract class VisualElementRenderer<TElement>(Context context) : FormsViewGroup(context), IVisualElementRenderer where TElement : VisualElement
    {
        public TElement Element { get; private set; }

        VisualElement IVisualElementRenderer.Element => Element;

        void IVisualElementRenderer.SetElement(VisualElement element) => SetElement((TElement)element);

        public void SetElement(TElement element)
        {
            var oldElement = Element;
            if (oldElement != null)
                oldElement.PropertyChanged -= OnElementPropertyChanged;
            Element = element;
            if (element != null)
                element.PropertyChanged += OnElementPropertyChanged;
            OnElementChanged(new ElementChangedEventArgs<TElement>(oldElement, element));
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e) { }

        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e) { }

        protected override void Dispose(bool disposing)
        {
            if (disposing && Element != null)
            {
                Element.PropertyChanged -= OnElementPropertyChanged;
                Element = null;
            }
            base.Dispose(disposing);
        }
    }

    public abstract class ViewRenderer<TView, TNativeView>(Context context) : VisualElementRenderer<TView>(context) where TView : View where TNativeView : global::Android.Views.View
    {
        public TNativeView Control { get; private set; }

        protected abstract TNativeView CreateNativeControl();

        /// <summary>
        /// The stub makes the native control here, once, when the first non-null element arrives.
        /// In Xamarin.Forms each renderer makes and sets its control in its own OnElementChanged.
        /// Overrides must therefore call this base method before they touch Control.
        /// </summary>
        protected override void OnElementChanged(ElementChangedEventArgs<TView> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null && Control == null)
                Control = CreateNativeControl();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && Control != null)
            {
                Control.Dispose();
                Control = null;
            }
            base.Dispose(disposing);
        }
    }

    public class ButtonRenderer(Context context) : ViewRenderer<Button, global::Android.Widget.Button>(context)
    {
        protected override global::Android.Widget.Button CreateNativeControl() => new(Context);
    }

    public class FormsEditText(Context context) : global::Android.Widget.EditText(context);

    public class EntryRenderer(Context context) : ViewRenderer<Entry, FormsEditText>(context)
    {
        protected override FormsEditText CreateNativeControl() => new(Context);

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement == null)
                return;
            var password = e.NewElement.IsPassword;
            // The input type is set only when an element is set. Later IsPassword or Keyboard
            // changes are not followed in this stub, unlike Xamarin.Forms, which updates the input
            // type on those property changes.
            Control.InputType = e.NewElement.Keyboard == Keyboard.Numeric
                ? InputTypes.ClassNumber | (password ? InputTypes.NumberVariationPassword : 0)
                : InputTypes.ClassText | (password ? InputTypes.TextVariationPassword : 0);
        }
    }

    public class EditorRenderer(Context context) : ViewRenderer<Editor, FormsEditText>(context)
    {
        protected override FormsEditText CreateNativeControl() => new(Context);
    }

    public class SwitchRenderer(Context context) : ViewRenderer<Switch, global::Android.Widget.Switch>(context)
    {
        protected override global::Android.Widget.Switch CreateNativeControl()
        {
            var control = new global::Android.Widget.Switch(Context);
            control.CheckedChange += (s, e) => ((IElementController)Element)?.SetValueFromRenderer(Switch.IsToggledProperty, e.IsChecked);
            return control;
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Switch> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null)
                Control.Checked = e.NewElement.IsToggled;
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == Switch.IsToggledProperty.PropertyName)
                Control.Checked = Element.IsToggled;
        }
    }

    public class FormsAppCompatActivity : Activity
    {
        /// <summary>Hands the Forms application to the host screen (AndroidDevice.ApplicationLoaded).</summary>
        protected void LoadApplication(Application application) => AndroidDevice.Load(application);
    }
}

namespace Plugin.CurrentActivity
{
    public interface ICurrentActivity
    {
        Activity Activity { get; set; }
        void Init(Application application);
        void Init(Activity activity, Bundle bundle);
    }

    public static class CrossCurrentActivity
    {
        public static ICurrentActivity Current { get; } = new CurrentActivityImplementation();
    }

    internal sealed class CurrentActivityImplementation : ICurrentActivity
    {
        private bool _following;

        public Activity Activity { get; set; }

        public void Init(Application application)
        {
            if (!_following)
                AndroidDevice.ActivityCreated += activity => Activity = activity;
            _following = true;
        }

        public void Init(Activity activity, Bundle bundle)
        {
            Init(Application.Context as Application);
            Activity = activity;
        }
    }
}
