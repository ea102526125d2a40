using System;
using System.IO;
using System.Threading.Tasks;
using LannoTix.Host;
using Xamarin.Forms;
using Xunit;

namespace LannoTix.Tests.Core
{
    /// <summary>
    /// The text screen's commands, as a user types them.
    /// </summary>
    internal sealed class User : Screen
    {
        private User() : base(TextReader.Null, TextWriter.Null)
        {
        }

        /// <summary>
        /// The app with <paramref name="create"/>'s page as its first page.
        /// </summary>
        public static T Open<T>(Func<T> create) where T : Page
        {
            HostPlatform.Init();
            T page = null;
            HostPlatform.Start(() => new AppWpf { MainPage = new NavigationPage(page = create()) });
            Assert.True(HostPlatform.Idle());
            return page;
        }

        public static void Do(string verb, string rest)
        {
            Assert.True(HostPlatform.Run(() => Task.FromResult(new User().Execute(verb, rest))));
            HostPlatform.Idle();
        }

        public static string Shown() => HostPlatform.Run(() => Task.FromResult(new User().Render()));
    }
}
