using System.ComponentModel;
using System.Runtime.CompilerServices;
using LannoTix.Models.Local;
using Plugin.Connectivity;

namespace LannoTix.ViewModels {
    public class ViewModelBase : INotifyPropertyChanged {
        private bool _isRefreshing;
        private bool _isRunning;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The page template shows it; view models and push messages fill it through SetMessage.
        /// </summary>
        public MessageBoxViewModel MessageBox { get; } = new MessageBoxViewModel();

        public bool IsRefreshing {
            get => _isRefreshing;
            set => Set(ref _isRefreshing, value);
        }

        public bool IsRunning {
            get => _isRunning;
            set => Set(ref _isRunning, value);
        }

        /// <summary>
        /// Read on every call, so it follows the network without a change event.
        /// </summary>
        public bool IsConnected => CrossConnectivity.Current.IsConnected;

        public UserSettings UserSettings => UserSettings.Current;

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null) {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected void Set<T>(ref T field, T value, [CallerMemberName] string propertyName = null) {
            if (Equals(field, value)) {
                return;
            }

            field = value;
            RaisePropertyChanged(propertyName);
        }
    }
}
