namespace Mobile.Core.Models
{
    /// <summary>
    /// A picker entry: the value it stands for and the text shown.
    /// </summary>
    public class PickerItem<T>
    {
        public PickerItem(T key, string displayValue)
        {
            Key = key;
            DisplayValue = displayValue;
        }

        public T Key { get; }

        public string DisplayValue { get; }
    }
}
