/*
 * Holds the state and steps that the derived home page view models share: header lines, menu
 * toggle, tab fonts, notification badge and the two ways out of a session. Derived classes call
 * the protected helpers. The two commands built here fetch the badge count and open the
 * notifications page. HandleBellIconVisibility has to run before NotificationCountCommand, because
 * the count is fetched only while the bell is visible. A change of customer key goes through
 * sign-out, then drops the registration and makes the registration page the root.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BrariNor.Xamarin.Core.DependencyInjection;
using BrariNor.Xamarin.Core.View.Pages;
using TransApp.Base;
using TransApp.DataManager.Interfaces;
using TransApp.Helper;
using TransApp.Model.OAuth;
using TransApp.Utility;
using TransApp.Views;
using TransApp.Views.Pages;
using Xamarin.Forms;

namespace TransApp.ViewModels
{
    /// <summary>
    /// Shared part of the three home pages (driver, carrier, employee): the header titles, the
    /// hamburger menu, the tab highlight, the notification badge, logout and change of customer key.
    /// </summary>
    public class HomeBaseViewModel : BaseViewModel
    {
        private List<IHamburgerMenuItem> _menuItemsListView;
        private bool _showHamburgerMenu;
        private string _userNameTitle;
        private string _userDescriptionTitle;
        private double _tenderedTabFontSize;
        private double _accpetedTabFontSize;
        private FontAttributes _tenderedTabFontAttributes;
        private FontAttributes _accpetedTabFontAttributes;
        private bool _isBellIconVisible;
        private string _notificationCount;
        private bool _isShowAlertNotification;

        public HomeBaseViewModel()
        {
            NotificationCountCommand = new TrackCommand(this, GetNotificationCount);
            BellIconClicked = new TrackCommand(this, OnBellIconClicked);
        }

        public TrackCommand ItemTapped { get; set; }
        public TrackCommand ClickCommand { get; set; }
        public TrackCommand NavBarMenuIconClicked { get; set; }
        public TrackCommand NotificationCountCommand { get; }
        public TrackCommand BellIconClicked { get; }

        public List<IHamburgerMenuItem> MenuItemsListView { get => _menuItemsListView; set => SetProperty(ref _menuItemsListView, value); }
        public bool ShowHamburgerMenu { get => _showHamburgerMenu; set => SetProperty(ref _showHamburgerMenu, value); }
        public string UserNameTitle { get => _userNameTitle; set => SetProperty(ref _userNameTitle, value); }
        public string UserDescriptionTitle { get => _userDescriptionTitle; set => SetProperty(ref _userDescriptionTitle, value); }
        public double TenderedTabFontSize { get => _tenderedTabFontSize; set => SetProperty(ref _tenderedTabFontSize, value); }
        public double AccpetedTabFontSize { get => _accpetedTabFontSize; set => SetProperty(ref _accpetedTabFontSize, value); }
        public FontAttributes TenderedTabFontAttributes { get => _tenderedTabFontAttributes; set => SetProperty(ref _tenderedTabFontAttributes, value); }
        public FontAttributes AccpetedTabFontAttributes { get => _accpetedTabFontAttributes; set => SetProperty(ref _accpetedTabFontAttributes, value); }
        public bool IsBellIconVisible { get => _isBellIconVisible; set => SetProperty(ref _isBellIconVisible, value); }
        public string NotificationCount { get => _notificationCount; set => SetProperty(ref _notificationCount, value); }
        public bool IsShowAlertNotification { get => _isShowAlertNotification; set => SetProperty(ref _isShowAlertNotification, value); }

        /// <summary>
        /// The user's name goes on the first header line, the persona's own detail (driver code,
        /// carrier or division) on the second.
        /// </summary>
        protected void SetHeaderTitles(string userDetail)
        {
            // Without persona data the first line is left empty.
            UserNameTitle = App.UserPersonaData?.Name;
            UserDescriptionTitle = userDetail;
        }

        protected void OnMenuIconClicked()
        {
            ShowHamburgerMenu = !ShowHamburgerMenu;
        }

        protected void HighlightTenderTab()
        {
            SetTabStyle(true);
        }

        protected void HighlightAcceptTab()
        {
            SetTabStyle(false);
        }

        private void SetTabStyle(bool tenderedSelected)
        {
            // Both sizes come from the application resources; a missing key, or a value that is
            // not a double, throws here. The selected tab gets font18 and bold, the other tab
            // font16 and no attributes.
            var selected = (double)Application.Current.Resources["font18"];
            var other = (double)Application.Current.Resources["font16"];
            TenderedTabFontSize = tenderedSelected ? selected : other;
            AccpetedTabFontSize = tenderedSelected ? other : selected;
            TenderedTabFontAttributes = tenderedSelected ? FontAttributes.Bold : FontAttributes.None;
            AccpetedTabFontAttributes = tenderedSelected ? FontAttributes.None : FontAttributes.Bold;
        }

        /// <summary>
        /// The bell shows only when the customer's configuration turns push messages on.
        /// </summary>
        protected void HandleBellIconVisibility()
        {
            // Comparing with true hides the bell when the platform services, the push
            // configuration or its flag is null.
            IsBellIconVisible = App.platformServices?.PushConfiguration?.IsEnabled == true;
        }

        /// <summary>
        /// The badge shows the server's count of unread notifications; zero or no answer hides it.
        /// </summary>
        private async Task GetNotificationCount()
        {
            // A hidden bell or no connection skips the call silently, and the last count stays on
            // screen.
            if (!IsBellIconVisible || !App.IsConnected)
            {
                return;
            }
            var result = await IocHelper.Resolve<INotificationDataAccess>().GetNotificationCount(Utils.SendStandardDateTime(DateTime.Now));
            // A null result, a null count or text that is not a number all leave count at 0, and 0
            // hides the badge. Example: "150" shows "99+", and "7" shows "7".
            int.TryParse(result?.Count, out int count);
            NotificationCount = count > 99 ? "99+" : count.ToString();
            IsShowAlertNotification = count > 0;
        }

        private async Task OnBellIconClicked()
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }
            await App.navigationService.PushAsync(IocHelper.Resolve<NotificationsPage>());
        }

        /// <summary>
        /// Ends the session on the server, then clears the stored data and returns to the login page.
        /// </summary>
        protected async Task LogoutTheUser()
        {
            IsBusy = true;
            try
            {
                await IocHelper.Resolve<ILoginDataAccess>().LogoutTheUser(new LoginRequestModel { username = Config.LoggedInUserName });
            }
            catch (Exception ex)
            {
                // A server failure is only logged, so the user is still logged out locally.
                _logWriter?.LogException(ex);
            }
            // The login page is shown before the stored data is cleared.
            await NavigationHelper.RemoveAllPages_And_NavigateToLoginPage();
            await GenericHelper.ClearAllAppData_And_LogOutTheUser();
            IsBusy = false;
        }

        /// <summary>
        /// Logs the user out and forgets the registration, so the registration page asks for a
        /// customer key again.
        /// </summary>
        protected async Task OnChangeCustomerKeyTapped()
        {
            // SSO users leave through OnOAuthSignOut and others through LogoutTheUser. The SSO
            // flags are read here, so they are reset only afterwards.
            if (App.IsLiamSSOEnabled || App.IsSamlSSOEnabled)
            {
                await OnOAuthSignOut();
            }
            else
            {
                await LogoutTheUser();
            }
            App.platformServices?.ClearRegistrationData();
            App.IsLiamSSOEnabled = App.IsSamlSSOEnabled = App.IsInSSOPage = false;
            App.HomePage = null;
            App.URL = null;
            // The registration page goes in below the current root, and PopToRootAsync then leaves
            // it as the only page, without animation.
            App.Navigation.Navigation.InsertPageBefore(new RegistrationPage(IocHelper.Resolve<SplashPage>()), App.Navigation.Navigation.NavigationStack[0]);
            await App.navigationService.PopToRootAsync(false);
        }
    }
}
