using System.Threading.Tasks;
using LannoTix.DataAccessLayer;
using LannoTix.Interfaces.WebServices;
using LannoTix.Models.Local;
using LannoTix.Services;
using Mobile.Core.Helpers;
using Mobile.Core.Models.Api;

namespace LannoTix.ViewModels {
    /// <summary>
    /// Sign-in against the server, then the user's database and settings are opened. The last
    /// username is kept for the next start; "remember me" is GlobalSettings.AutoConnect.
    /// </summary>
    public class LoginViewModel : ViewModelBase {
        private string _username;
        private string _password;
        private bool _rememberMe;

        public LoginViewModel() {
            GlobalSettings.Initialize(false);
            _username = GlobalSettings.Current.LastUsername;
            _rememberMe = GlobalSettings.Current.AutoConnect;
        }

        public string Username {
            get => _username;
            set => Set(ref _username, value);
        }

        public string Password {
            get => _password;
            set => Set(ref _password, value);
        }

        public bool RememberMe {
            get => _rememberMe;
            set => Set(ref _rememberMe, value);
        }

        /// <summary>
        /// True for a remembered user with auto-connect whose session was kept: they go on without
        /// signing in again.
        /// </summary>
        public async Task<bool> AutoConnect() {
            return GlobalSettings.Current.AutoConnect && GlobalSettings.Current.Token != null && await RepoService.Initialize();
        }

        /// <summary>
        /// True once signed in with the user's settings loaded; otherwise the message says why.
        /// </summary>
        public async Task<bool> SignIn() {
            if (string.IsNullOrWhiteSpace(Username) || string.IsNullOrEmpty(Password)) {
                MessageBox.SetMessage(MessageType.Warning, "Merci de saisir votre identifiant et votre mot de passe.");
                return false;
            }

            IsRunning = true;
            var service = MobileUnity.Resolve<IAccountWebService>();
            var physicians = await service.SignIn(Username.Trim(), Password);
            if (physicians != null) {
                GlobalSettings.Current.LastUsername = Username.Trim();
                GlobalSettings.Current.AutoConnect = RememberMe;
                GlobalSettings.Current.Token = WebServiceBase.Token;
                GlobalSettings.Save();
            }

            // The office's physicians are kept in the user's settings: SMS texts and agendas name them.
            bool isOpen = physicians != null && await RepoService.Initialize();
            if (isOpen) {
                UserSettings.Current.OfficePhysicians = physicians;
                UserSettings.Current.Save();
            }

            IsRunning = false;
            MessageBox.SetMessage(MessageType.Error, isOpen ? null
                : physicians != null ? "Vos données locales n'ont pas pu être ouvertes."
                : service.IsUnauthorized ? "Identifiant ou mot de passe incorrect."
                : "Le serveur ne répond pas, vérifiez votre connexion internet.");
            return isOpen;
        }
    }
}
