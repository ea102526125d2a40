// Stands in for the WPF window and the Android device that start the app.
using System;

namespace LannoTix.Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var mode = args.Length > 0 ? args[0] : null;
            if (mode == "android")
            {
                return Droid.AndroidScreen.Start();
            }
            if (mode == "wpf")
            {
                Wpf.WpfStart.Run(Console.In, Console.Out);
                return 0;
            }
            if (mode == "datepicker")
            {
                DatePickerExample.Run();
                return 0;
            }
            Console.Error.WriteLine("usage: Host wpf|android|datepicker");
            return 1;
        }
    }
}
