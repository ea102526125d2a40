// Stands in for the WPF window and the Android device that start the app.
using System;

namespace LannoTix.Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var mode = args.Length > 0 ? args[0] : null;
            // The wpf and android starts come with the start and Android issues.
            Console.Error.WriteLine(mode == "wpf" || mode == "android" ? $"'{mode}' is not available yet." : "usage: Host wpf|android");
            return 1;
        }
    }
}
