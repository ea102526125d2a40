using System;
using System.Collections;
using Xamarin.Forms;

namespace LannoTix.Views.Xaml.CurrentDayViews
{
    /// <summary>
    /// A list that asks for more items when its last item appears.
    /// </summary>
    public class InfiniteListView : ListView
    {
        public InfiniteListView()
        {
            ItemAppearing += (s, e) =>
            {
                if (ItemsSource is IList items && items.Count > 0 && e.Item == items[items.Count - 1])
                {
                    LoadMoreItems?.Invoke();
                }
            };
        }

        public event Action LoadMoreItems;

        /// <summary>
        /// For rows that are only read: a tap selects nothing.
        /// </summary>
        public void DisableSelection()
        {
            SelectionMode = ListViewSelectionMode.None;
        }
    }
}
