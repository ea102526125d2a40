using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Mobile.Forms.Core.ViewModels
{
    /// <summary>
    /// One group of a grouped list: its items and the Key shown as the group header.
    /// </summary>
    public class Grouping<TKey, TItem> : ObservableCollection<TItem>
    {
        public Grouping(TKey key, IEnumerable<TItem> items) : base(items)
        {
            Key = key;
        }

        public TKey Key { get; }
    }
}
