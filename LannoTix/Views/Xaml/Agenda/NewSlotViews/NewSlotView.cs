using System;
using LannoTix.Models;
using LannoTix.ViewModels.Agenda;

namespace LannoTix.Views.Xaml.Agenda.NewSlotViews
{
    /// <summary>
    /// A free slot patients can book, at the agenda's chosen time.
    /// </summary>
    public class NewSlotView : NewSlotAddPatientView
    {
        public NewSlotView(DateTime date, string userId) : base(new NewSlotViewModel(date, userId, false, AppointmentStatus.Free), "Une disponibilité")
        {
        }
    }
}
