/*
 * Checks that the desktop settings view keeps a toggled notification option pending and only
 * stores it in the user settings once another section is chosen.
 */
using System.Threading.Tasks;
using LannoTix.Models.Local;
using LannoTix.Tests.Core;
using LannoTix.Views.WPF;
using Xunit;

namespace LannoTix.Tests.ViewParts
{
    public class PagesTests
    {
        [Fact]
        public async Task DesktopSettingsOpenOnAgendaAndSaveASectionWhenAnotherIsChosen()
        {
            // Disposed asynchronously when the test ends, after every assertion has run.
            await using CoreRun run = await CoreRun.Start();
            User.Open(() => new WpfParametersView());
            Assert.True(UserSettings.Current.HasConfiguredApplication);
            User.Do("toggle", "\"Masquer les notifications du praticien sur la page d'accueil\"");
            // Toggling alone leaves the stored setting unchanged.
            Assert.False(UserSettings.Current.HidePhysicianNotifications);

            // Choosing the SMS section stores the pending toggle and shows that section's text.
            User.Do("tap", "SMS");
            Assert.True(UserSettings.Current.HidePhysicianNotifications);
            Assert.Contains("Configurer le texte par défaut du sms", User.Shown());
        }
    }
}
