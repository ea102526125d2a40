/*
 * Renders item templates from AppWpf's resources against sample data and checks the labels,
 * visibility and colours they produce. Build takes a DataTemplate by key, creates its ViewCell and
 * binds the item. The tree helpers then find elements in that view by exact text. Each bare Label
 * call is therefore an assertion that the text appears exactly once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LannoTix.Helpers;
using LannoTix.Host;
using LannoTix.Models;
using LannoTix.Models.Api;
using LannoTix.Models.Db;
using Mobile.Core.Views.Materials;
using Xamarin.Forms;
using Xunit;

namespace LannoTix.Tests.ViewParts
{
    public class AppWpfTests
    {
        /// <summary>
        /// Sample item for the queue template, using the property names the template binds to.
        /// </summary>
        public class QueueEntry
        {
            public Patient Patient { get; set; }

            public DateTime QueueDate { get; set; }

            public string Motive { get; set; }
        }

        private readonly AppWpf _app;

        public AppWpfTests()
        {
            HostPlatform.Init();
            _app = HostPlatform.Run(() => Task.FromResult(new AppWpf()));
        }

        private View Build(string key, object item)
        {
            // The cast requires the template to produce a ViewCell. Setting BindingContext
            // afterwards is what fills its bindings.
            var cell = (ViewCell)((DataTemplate)_app.Resources[key]).CreateContent();
            cell.BindingContext = item;
            return cell.View;
        }

        /// <summary>
        /// Pre-order: the root first, then each child's subtree.
        /// </summary>
        private static IEnumerable<Element> Walk(Element root) => ((IElementController)root).LogicalChildren.SelectMany(Walk).Prepend(root);

        private static IEnumerable<T> All<T>(Element root) => Walk(root).OfType<T>();

        /// <summary>
        /// Single throws when the text is missing or repeated, which fails the test.
        /// </summary>
        private static Label Label(View view, string text) => All<Label>(view).Single(l => l.Text == text);

        [Theory]
        [InlineData("AppointmentCellTemplate", AppointmentStatus.Confirmed, "14:05", "Confirmé", false, MaterialColorEnum.Green500)]
        [InlineData("AppointmentFullDateCellTemplate", AppointmentStatus.ToBeConfirmed, "lundi 6 mai", "À confirmer", true, MaterialColorEnum.Orange500)]
        public void AppointmentCellShowsItsDateAndStatus(string key, AppointmentStatus status, string date, string statusText, bool statusShown, MaterialColorEnum bar)
        {
            // 6 May 2024 is a Monday, so the full-date cell reads "lundi 6 mai" and the other
            // shows only 14:05. The status label is visible only in the full-date cell, and the
            // status bar is the BoxView whose parent is a Grid.
            var view = Build(key, new Appointment { Subject = "Dupont Jean", Status = status, StartDateTime = new DateTime(2024, 5, 6, 14, 5, 0) });

            Label(view, "Dupont Jean");
            Label(view, date);
            Assert.Equal(statusShown, Label(view, statusText).IsVisible);
            Assert.Equal(bar.EnumToColor(), All<BoxView>(view).Single(b => b.Parent is Grid).BackgroundColor);
        }

        [Theory]
        [InlineData("Martin Paul", true)]
        [InlineData("", false)]
        public void NotificationCellSaysForWhomOnlyWhenKnown(string physician, bool shown)
        {
            var view = Build("NotificationCellTemplate", new Notification { PhysicianName = physician, Description = "Lundi 6 mai", AuthorName = "Dupont Jean" });

            // With an empty physician the text is "Pour ", and that label must be hidden.
            Assert.Equal(shown, Label(view, "Pour " + physician).IsVisible);
            Label(view, "Nouveau rendez-vous");
            Label(view, "Lundi 6 mai (par Dupont Jean)");
        }

        [Fact]
        public void QueueCellShowsPatientDateAndMotive()
        {
            var view = Build("QueuePatientTemplate", new QueueEntry
            {
                Patient = new Patient { LastName = "Dupont", FirstName = "Jean" },
                QueueDate = new DateTime(2024, 5, 6, 9, 30, 0),
                Motive = "Entorse"
            });

            Label(view, "Dupont Jean");
            // The date renders as day/month followed by 24-hour time.
            Label(view, "06/05 09:30");
            Label(view, "Entorse");
        }
    }
}
