using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Xamarin.Forms;

namespace LannoTix.Views.UserControls
{
    /// <summary>
    /// The choices a PickerView lists and the one picked (the first at start). Every pick raises the
    /// change, the same choice again included, so the owner may e.g. flip its sort direction.
    /// </summary>
    public class PickerViewModel : INotifyPropertyChanged
    {
        private int _selectedIndex;

        public PickerViewModel(params string[] items)
        {
            Items = items;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public IList<string> Items { get; }

        public int SelectedIndex
        {
            get => _selectedIndex;
            set
            {
                _selectedIndex = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SelectedIndex)));
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SelectedText)));
            }
        }

        public string SelectedText => Items.ElementAtOrDefault(SelectedIndex);
    }

    /// <summary>
    /// A modal list of a picker's choices: a tap picks one and closes the page.
    /// </summary>
    public class PickerView : ContentPage
    {
        public PickerView(PickerViewModel picker)
        {
            var list = new ListView { ItemsSource = picker.Items, SelectedItem = picker.SelectedText };
            list.ItemTapped += async (s, e) =>
            {
                picker.SelectedIndex = picker.Items.IndexOf((string)e.Item);
                await Navigation.PopModalAsync();
            };
            var cancel = new Button { Text = "Annuler", HorizontalOptions = LayoutOptions.Center, Margin = 10 };
            cancel.Clicked += async (s, e) => await Navigation.PopModalAsync();
            Content = new StackLayout { Children = { list, cancel } };
        }
    }
}
