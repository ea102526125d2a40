using System.IO;
using System.Threading.Tasks;
using LannoTix.Host;
using Xunit;

namespace LannoTix.Tests.Core
{
    /// <summary>
    /// The text screen's commands, as a user types them.
    /// </summary>
    internal sealed class User : Screen
    {
        public User() : base(TextReader.Null, TextWriter.Null)
        {
        }

        public void Do(string verb, string rest)
        {
            Assert.True(HostPlatform.Run(() => Task.FromResult(Execute(verb, rest))));
            Assert.True(HostPlatform.Idle());
        }

        public string Text => HostPlatform.Run(() => Task.FromResult(Render()));
    }
}
