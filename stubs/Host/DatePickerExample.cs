// Example of the library Mobile.Forms.Core: a page with one NullableDatePicker and a label with the date it holds, on the text screen (`Host datepicker`).
using System;
using Mobile.Forms.Core.Views.UserControls;
using Xamarin.Forms;

namespace LannoTix.Host
{
    public static class DatePickerExample
    {
        /// <summary>
        /// `tap Entry` opens the picker on today, `type DatePicker 2030-01-08` picks a day, `tap CloseButton` clears it.
        /// </summary>
        public static void Run()
        {
            HostPlatform.Init();
            var picker = new NullableDatePicker();
            var label = new Label();
            label.SetBinding(Label.TextProperty, new Binding(nameof(picker.NullableDate), source: picker, stringFormat: "Date : {0:yyyy-MM-dd}") { TargetNullValue = "Date : aucune" });
            HostPlatform.Start(() => new Application { MainPage = new ContentPage { Title = "NullableDatePicker", Content = new StackLayout { Children = { picker, label } } } });
            new Screen(Console.In, Console.Out).Run();
        }
    }
}
