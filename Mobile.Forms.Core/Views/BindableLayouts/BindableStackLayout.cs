/*
 * The two properties only relay values. Each change callback copies the new value onto the
 * BindableLayout attached property of this same layout, and BindableLayout makes the child views
 * from them.
 */
using System.Collections;
using Xamarin.Forms;

namespace Mobile.Forms.Core.Views.BindableLayouts
{
    /// <summary>
    /// A StackLayout holding one view per item of ItemsSource, made from ItemTemplate.
    /// </summary>
    public class BindableStackLayout : StackLayout
    {
        /// <summary>
        /// The callback runs only when the value changes, so assigning the same collection again
        /// does not rebuild. Changes inside the collection reach BindableLayout only if it raises
        /// collection change notifications.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(BindableStackLayout),
            propertyChanged: (b, o, n) => BindableLayout.SetItemsSource(b, (IEnumerable)n));

        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(BindableStackLayout),
            propertyChanged: (b, o, n) => BindableLayout.SetItemTemplate(b, (DataTemplate)n));

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }
    }
}
