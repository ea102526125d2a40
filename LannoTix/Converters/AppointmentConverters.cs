using System;
using LannoTix.Helpers;
using LannoTix.Models;
using LannoTix.Models.Db;
using LannoTix.Views.UserControls;
using Mobile.Core.Views.Materials;
using Mobile.Forms.Core.Converters;
using Xamarin.Forms;

namespace LannoTix.Converters
{
    /// <summary>
    /// Base of the appointment converters. The time-only cell feeds them the Status and the
    /// full-date cell the whole appointment (path "."), so both are read as a status.
    /// </summary>
    public abstract class AppointmentStatusConverterBase : ConverterBase
    {
        protected AppointmentStatusConverterBase(Func<AppointmentStatus, object> convert)
            : base((v, p) => convert((v as Appointment)?.Status ?? (v as AppointmentStatus? ?? AppointmentStatus.Free)))
        {
        }

        /// <summary>
        /// The four groups of the agenda legend, as the agenda header counts them: free, to confirm
        /// (with to be cancelled), confirmed (with present and in the waiting room), cancelled
        /// (with absent).
        /// </summary>
        protected static T Pick<T>(AppointmentStatus status, T free, T toConfirm, T confirmed, T cancelled)
        {
            switch (status)
            {
                case AppointmentStatus.ToBeConfirmed:
                case AppointmentStatus.ToBeCancelled:
                    return toConfirm;
                case AppointmentStatus.Confirmed:
                case AppointmentStatus.Present:
                case AppointmentStatus.InWaitingRoow:
                    return confirmed;
                case AppointmentStatus.Cancelled:
                case AppointmentStatus.Absent:
                    return cancelled;
                default:
                    return free;
            }
        }
    }

    public class AppointmentStatusColorConverter : AppointmentStatusConverterBase
    {
        public AppointmentStatusColorConverter() : base(s => Pick(s, MaterialColorEnum.Grey500, MaterialColorEnum.Orange500,
                                                                  MaterialColorEnum.Green500, MaterialColorEnum.Red500).EnumToColor())
        {
        }
    }

    public class AppointmentStatusPhysicianColorConverter : AppointmentStatusConverterBase
    {
        public AppointmentStatusPhysicianColorConverter() : base(s => Pick(s, MaterialColorEnum.Grey300, MaterialColorEnum.Blue200,
                                                                           MaterialColorEnum.Blue500, MaterialColorEnum.Blue50).EnumToColor())
        {
        }
    }

    /// <summary>
    /// Text drawn on the physician colours: white on the dark confirmed blue only.
    /// </summary>
    public class AppointmentStatusPhysicianTextColorConverter : AppointmentStatusConverterBase
    {
        public AppointmentStatusPhysicianTextColorConverter() : base(s => Pick(s, Theme.PrimaryText, Theme.PrimaryText, Color.White, Theme.PrimaryText))
        {
        }
    }

    public class AppointmentStatusConverter : AppointmentStatusConverterBase
    {
        private static readonly string[] Labels =
            { "Libre", "À confirmer", "À annuler", "Confirmé", "Présent", "En salle d'attente", "Annulé", "Absent" };

        public AppointmentStatusConverter() : base(s => Labels[(int)s])
        {
        }
    }

    public class ConfirmedToCollapseConverter : AppointmentStatusConverterBase
    {
        public ConfirmedToCollapseConverter() : base(s => s != AppointmentStatus.Confirmed)
        {
        }
    }
}
