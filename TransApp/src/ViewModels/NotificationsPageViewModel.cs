/*
 * Backs the notifications list. Each navigation to the page runs RefreshPageCommand, which reloads
 * NotificationModel from the notification data access while IsRefreshing is set. Tapping a message
 * marks it read on the server if it is unread, then passes its entity id and type to
 * NotificationNavigateToPage. Both actions stop with the not-connected alert when offline.
 */
using BrariNor.Xamarin.Core.BYPlatformServices;
using BrariNor.Xamarin.Core.DependencyInjection;
using BrariNor.Xamarin.PushNotifications;
using Rg.Plugins.Popup.Pages;
using System;
using System.Threading.Tasks;
using TransApp.Base;
using TransApp.Helper;
using TransApp.Localization;
using TransApp.Model;
using TransApp.Services.Interfaces;
using TransApp.Utility;
using Xamarin.Forms;
using Message = TransApp.Model.Message;

namespace TransApp.ViewModels
{
    public class NotificationsPageViewModel : BaseViewModel
    {
        private NotificationModel _notificationModel;
        private bool _isRefreshing;
        protected INavigationService _navigationService;

        public NotificationsPageViewModel(INavigationService navigationService) : base()
        {
            _navigationService = navigationService;
            NotificationItemClicked = new TrackCommand<Message>(this, OnNotificationItemClicked);
            RefreshPageCommand = new TrackCommand(this, OnPageRefresh);
        }

        public TrackCommand<Message> NotificationItemClicked { get; private set; }

        public TrackCommand RefreshPageCommand { get; private set; }

        public NotificationModel NotificationModel
        {
            get
            {
                // Never returns null: while no model is loaded, each read yields a new empty
                // NotificationModel, and that object is not stored.
                return _notificationModel ?? new NotificationModel();
            }
            set
            {
                SetProperty<NotificationModel>(ref _notificationModel, value, "NotificationModel");
            }
        }

        public bool IsRefreshing
        {
            get
            {
                return _isRefreshing;
            }
            set
            {
                SetProperty<bool>(ref _isRefreshing, value, "IsRefreshing");
            }
        }

        private async Task OnPageRefresh()
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }

            // A failed load is logged but not shown to the user. IsRefreshing and IsBusy are both
            // reset, and the previous NotificationModel stays in place.
            try
            {
                IsRefreshing = true;
                NotificationModel = await _notificationDataAccess.GetNotificationList();
                IsRefreshing = false;
            }
            catch (Exception ex)
            {
                _logWriter.LogException(ex);
                IsRefreshing = false;
                IsBusy = false;
            }
        }

        private async Task OnNotificationItemClicked(Message message)
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }

            // Only unread messages trigger a server call. The read time is the local time
            // formatted by Utils.SendStandardDateTime, and IsBusy covers just that call.
            if (!message.ReadStatus)
            {
                string eventTime = Utils.SendStandardDateTime(DateTime.Now);
                IsBusy = true;
                await _notificationDataAccess.UpdateNotificationReadStatus(message.Id, eventTime, true);
                IsBusy = false;
            }
            // Navigation happens for read and unread messages alike, after any update call
            // returns.
            await NotificationNavigateToPage(null, null, message.EntityId, message.EntityType);
        }

        public override void NavigatedTo(object parameter = null)
        {
            // Base handling runs first, then the list is reloaded on every visit.
            base.NavigatedTo(parameter);
            RefreshPageCommand.Execute(null);
        }
    }
}
