using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using BrariNor.Xamarin.Core.DependencyInjection;
using TransApp.DataManager.Interfaces;
using TransApp.Model;
using TransApp.Services.Interfaces;

namespace TransApp.Base
{
    /// <summary>
    /// Base of the app's view models: property change notification, the busy flag, the
    /// navigation parameter and the alerts.
    /// </summary>
    public partial class BaseViewModel : INotifyPropertyChanged
    {
        protected ILogWriter _logWriter;

        bool isBusy;
        List<PopupListItem> popUpList;
        bool isActiveDriver;
        bool isInactiveDriver;
        bool canSendGeoLocation;

        public event PropertyChangedEventHandler PropertyChanged;

        public BaseViewModel()
        {
            _logWriter = IocHelper.Resolve<ILogWriter>();
        }

        /// <summary>
        /// The parameter the page was last navigated to with; returning to the page (PopTo) keeps it.
        /// </summary>
        public object parameter { get; protected set; }

        /// <summary>
        /// Work is running; the view models' commands are disabled meanwhile.
        /// </summary>
        public bool IsBusy
        {
            get => isBusy;
            set => SetProperty(ref isBusy, value);
        }

        /// <summary>
        /// The rows of the page's bottom popup menu.
        /// </summary>
        public List<PopupListItem> PopUpList
        {
            get => popUpList;
            set => SetProperty(ref popUpList, value);
        }

        /// <summary>
        /// All rows the popup menu may show; PopUpList is rebuilt from it.
        /// </summary>
        public List<PopupListItem> BufferPopUpList { get; set; }

        public bool IsActiveDriver
        {
            get => isActiveDriver;
            set => SetProperty(ref isActiveDriver, value);
        }

        public bool IsInactiveDriver
        {
            get => isInactiveDriver;
            set => SetProperty(ref isInactiveDriver, value);
        }

        /// <summary>
        /// The user lets the app send the device's location.
        /// </summary>
        public bool CanSendGeoLocation
        {
            get => canSendGeoLocation;
            set => SetProperty(ref canSendGeoLocation, value);
        }

        /// <summary>
        /// Called when the page is pushed, with the parameter given to the push.
        /// </summary>
        public virtual void NavigatedTo(object parameter = null)
        {
            this.parameter = parameter;
        }

        /// <summary>
        /// Called when the page is shown again after the pages above it were popped.
        /// </summary>
        public virtual void PopTo(object parameter = null)
        {
        }

        /// <summary>
        /// Sets the field and raises PropertyChanged when the value changes.
        /// </summary>
        protected bool SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }
            field = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public void ShowAlert(string title = null, string message = null, string button = null)
        {
            IocHelper.Resolve<IDisplayService>()?.ShowAlert(title, message, button);
        }

        public Task<bool> ShowYesOrNoAlert(string title = null, string message = null, string yesButton = null, string noButton = null)
        {
            return IocHelper.Resolve<IDisplayService>()?.ShowYesOrNoAlert(title, message, yesButton, noButton) ?? Task.FromResult(false);
        }

        public void ShowToast(string message = null)
        {
            IocHelper.Resolve<IDisplayService>()?.ShowToast(message);
        }
    }
}
