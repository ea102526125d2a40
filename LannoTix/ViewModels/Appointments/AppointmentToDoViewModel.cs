using System.Collections.Generic;
using System.Threading.Tasks;
using LannoTix.DataAccessLayer;
using LannoTix.Interfaces.WebServices;
using LannoTix.Models;
using LannoTix.Models.Db;
using Mobile.Core.Helpers;
using Mobile.Core.Models.Api;

namespace LannoTix.ViewModels.Appointments {
    /// <summary>
    /// The appointments waiting for the physician's answer: to be confirmed, or to be cancelled.
    /// </summary>
    public class AppointmentToDoViewModel : ViewModelBase {
        private List<Appointment> _appointments;

        public List<Appointment> Appointments {
            get => _appointments;
            private set => Set(ref _appointments, value);
        }

        public async Task Initialize() {
            Appointments = await DbAccessor.Current.Table<Appointment>()
                .Where(x => x.Status == AppointmentStatus.ToBeConfirmed || x.Status == AppointmentStatus.ToBeCancelled).OrderBy(x => x.StartDateTime).ToListAsync();
        }

        /// <summary>
        /// The answer goes to the server first; the appointment leaves the list once it is stored.
        /// </summary>
        public async Task<bool> SetStatus(Appointment appointment, AppointmentStatus status) {
            AppointmentStatus previous = appointment.Status;
            appointment.Status = status;
            IAgendaWebService service = MobileUnity.Resolve<IAgendaWebService>();
            Appointment saved = await service.SaveAppointment(appointment);
            if (!service.IsSuccess) {
                appointment.Status = previous;
                MessageBox.SetMessage(MessageType.Error, "L'envoi a échoué, vérifiez votre connexion.");
                return false;
            }

            await DbAccessor.Current.UpdateAsync(saved);
            await Initialize();
            return true;
        }
    }
}
