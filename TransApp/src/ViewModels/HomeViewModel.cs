/*
 * Drives the driver home screen. It loads offered, accepted and partially completed assignments
 * through IHomePageDataAccess, works out whether the driver is on duty, and builds the hamburger
 * menu and the activity popup. GetDataOnAppearing picks the active tab from
 * App.IsOfferedTabSelected and runs the matching refresh commands. Those loaders in turn trigger
 * the on-duty refresh, which writes shared static state in Config (trip id, load type, stops list,
 * current stop) and App.IsDriverOnDuty. CheckDriverOnDuty and the on-duty bar read that state
 * later. Offline, the on-duty state is rebuilt from local database tables together with the Config
 * values left by an earlier online refresh.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using TransApp.DataManager;
using TransApp.DataManager.Interfaces;
using TransApp.Helper;
using TransApp.Localization;
using TransApp.Model;
using TransApp.Model.OnDuty;
using TransApp.Utility;
using TransApp.ViewModels.Common;
using TransApp.Views;
using TransApp.Views.ViewComponents;
using TransApp.Views.Pages;

namespace TransApp.ViewModels
{
    /// <summary>
    /// Every refresh and tap handler is exposed as a TrackCommand so the page can bind to it; the
    /// backing fields are kept together at the end of the class.
    /// </summary>
    public class HomeViewModel : HomeBaseViewModel
    {
        /// <summary>
        /// A plain auto-property that raises no change notification, so it must be assigned before
        /// the view binds to it, as the constructor does.
        /// </summary>
        public TrackCommand NavBarActivityIconClicked { get; set; }
        public TrackCommand OfferedTripsRefreshed { get { return _offeredTripsRefreshed; } set { SetProperty(ref _offeredTripsRefreshed, value); } }
        public TrackCommand PCAssignmentsRefreshed { get { return _pCAssignmentsRefreshed; } set { SetProperty(ref _pCAssignmentsRefreshed, value); } }
        public TrackCommand OnDutyEntityRefreshed { get { return _onDutyEntityRefreshed; } set { SetProperty(ref _onDutyEntityRefreshed, value); } }
        public TrackCommand AcceptedTripsRefreshed { get { return _acceptedTripsRefreshed; } set { SetProperty(ref _acceptedTripsRefreshed, value); } }
        public TrackCommand OnDutyBarClicked { get { return _onDutyBarClicked; } set { SetProperty(ref _onDutyBarClicked, value); } }
        public TrackCommand PartiallyCompletedBarCmd { get { return _partiallyCompletedBarCmd; } set { SetProperty(ref _partiallyCompletedBarCmd, value); } }


        public string CurrentOnDutyStopDetails { get { return _currentOnDutyStopDetails; } set { SetProperty(ref _currentOnDutyStopDetails, value); } }
        public string CurrentOnDutyAssignmentId { get { return _currentOnDutyAssignmentId; } set { SetProperty(ref _currentOnDutyAssignmentId, value); } }
        public LoadModel PartiallyCompletedAssignments { get { return _partiallyCompletedAssignments; } set { SetProperty(ref _partiallyCompletedAssignments, value); } }
        public string PartiallyCompletedAssignText { get { return _partiallyCompletedAssignText; } set { SetProperty(ref _partiallyCompletedAssignText, value); } }
        /// <summary>
        /// Set only by SwitchVisibility_Of_PartiallyCompletedBar and by the offered-tab branch of
        /// GetDataOnAppearing; both keep the bar hidden while the offered tab is shown.
        /// </summary>
        public bool ShowPartiallyCompletedBar { 
            get { return _showPartiallyCompletedBar; } 
            set 
            { 
                SetProperty(ref _showPartiallyCompletedBar, value); 
            } 
        }

        public bool IsListRefreshing { get { return _IsListRefreshing; } set { SetProperty(ref _IsListRefreshing, value); } }
        public bool IsPCAssignmentsListRefreshing { get { return _isPCAssignmentsListRefreshing; } set { SetProperty(ref _isPCAssignmentsListRefreshing, value); } }
        public bool ShowOfferedAssignments { get { return _showOfferedAssignments; } set { SetProperty(ref _showOfferedAssignments, value); } }
        public bool IsAcceptedHighlight { get { return _isAcceptedHighlight; } set { SetProperty(ref _isAcceptedHighlight, value); } }
        public bool IsOfferedHighlight { get { return _isOfferedHighlight; } set { SetProperty(ref _isOfferedHighlight, value); } }
        public bool ShowOnDutyBarView { get { return _showOnDutyBarView; } set { SetProperty(ref _showOnDutyBarView, value); } }
        public bool IsOfferedVisible { get { return _isOfferedVisible; } set { SetProperty(ref _isOfferedVisible, value); } }
        public bool IsAcceptedVisible { get { return _isAcceptedVisible; } set { SetProperty(ref _isAcceptedVisible, value); } }
        public bool IsNoAssignmentTextVisible { get { return _isNoAssignmentTextVisible; } set { SetProperty(ref _isNoAssignmentTextVisible, value); } }
        public string NoAssignmentText { get { return _noAssignmentText; } set { SetProperty(ref _noAssignmentText, value); } }
        public PopupFromBottom Popup { get { return _popup; } set { SetProperty(ref _popup, value); } }
        public bool ShowPopup { get { return _showPopup; } set { SetProperty(ref _showPopup, value); } }

        /// <summary>
        /// Stores the four data-access services and then wraps each loader and tap handler in a
        /// TrackCommand bound to this view model. The hamburger menu is built once here, so the
        /// custom web pages read from configuration are fixed for the lifetime of the instance. The
        /// activity popup is not built here; Popup stays null until LoadPopupActivities is called.
        /// </summary>
        public HomeViewModel(IHomePageDataAccess homePageDataAccess, ILoginDataAccess loginDataAccess, IDriverActivityDataAccess driverActivityDataAccess, IOnDutyDataAccess onDutyDataAccess)
        {
            _homeDataAccess = homePageDataAccess;
            _driverActivityDataAccess = driverActivityDataAccess;
            _loginPageDataAccess = loginDataAccess;
            _onDutyPageDataAccess = onDutyDataAccess;
            // The driver code may be null when no persona data is loaded; it is passed on as is.
            SetHeaderTitles(App.UserPersonaData?.DriverCode);
            OfferedTripsRefreshed = new TrackCommand(this, GetOfferedLoads);
            AcceptedTripsRefreshed = new TrackCommand(this, GetAcceptedLoads);
            PCAssignmentsRefreshed = new TrackCommand(this, GetPartiallyCompletedAssignmentsData);
            OnDutyEntityRefreshed = new TrackCommand(this, ShowOrHideOnDutyNavBar);
            OnDutyBarClicked = new TrackCommand(this, OnDutyBarTapped);
            PartiallyCompletedBarCmd = new TrackCommand(this, OnPartiallyCompletedClicked);
            NavBarActivityIconClicked = new TrackCommand(this, OnActivityIconClicked);
            NavBarMenuIconClicked = new TrackCommand(this, OnMenuIconClicked);
            PrepareHamburgerMenu();
            HandleBellIconVisibility();
        }

        private void OnActivityIconClicked()
        {
            ShowPopupActivities();
        }

        //Hamburger Menu
        private void PrepareHamburgerMenu()
        {
            try
            {
                // The lambda awaits ExecuteItemTapped so the connectivity check and the navigation
                // finish in order for each tap.
                ItemTapped = new TrackCommand(this, async (obj) => await ExecuteItemTapped(obj));
                ClickCommand = new TrackCommand(this, OnClickIcon);
                // The order of this list is the menu order: four fixed entries first, then any
                // custom web pages, then terms, help, logout and change-key.
                MenuItemsListView = new List<IHamburgerMenuItem>
                {
                    new HamburgerMenuItemModel {ImageSource = ImageConstants.SearchIcon_Gray, MenuItem = TransportResource.Rx("UserProfile_Search"),AutomationID = "AID_Search"},
                    new HamburgerMenuItemModel {ImageSource = ImageConstants.ProfileIcon, MenuItem = TransportResource.Rx("UserProfile_PageTitle"),AutomationID = "AID_UserProfile"},
                    new HamburgerMenuItemModel {ImageSource = ImageConstants.CompletedTripsIcon, MenuItem = TransportResource.Rx("UserProfile_CompletedTrips"),AutomationID = "AID_CompletedTrips"},
                    new HamburgerMenuItemModel {ImageSource = ImageConstants.SettingsIcon, MenuItem = TransportResource.Rx("UserProfile_Settings"),AutomationID = "AID_Settings"}
                };
                // Keeps only the configured pages that hold a value equal to "driver" in
                // lowercase. Dictionary value matching is exact, so a value written "Driver" is
                // not picked up. If the configuration or its page list is null, webviewPages stays
                // null and no custom entries are added.
                this.webviewPages = App.platformServices.WorkflowConfiguration?.WebviewPages?.Where(x => x.ContainsValue("Driver".ToLower())).ToList();
                if (this.webviewPages != null)
                {
                    // Each matching dictionary becomes one menu item. The same dictionaries are
                    // searched again in NavigateToSelectedPage to find the link for a tapped item.
                    foreach (Dictionary<string, string> page in this.webviewPages)
                        MenuItemsListView.Add(GenericHelper.CreateCustomWebPageMenuItem(page));
                }

                MenuItemsListView.Add(new HamburgerMenuItemModel { ImageSource = ImageConstants.TermsAndConditionsIcon, MenuItem = TransportResource.Rx("UserProfile_TermsAndConditions"),AutomationID = "AID_TermsAndCond" });
                MenuItemsListView.Add(new HamburgerMenuItemModel { ImageSource = ImageConstants.TermsAndConditionsIcon, MenuItem = TransportResource.Rx("UserProfile_Help"),AutomationID = "AID_Help" });
                MenuItemsListView.Add(new HamburgerMenuItemModel { ImageSource = ImageConstants.LogOutIcon, MenuItem = TransportResource.Rx("UserProfile_Logout"), AutomationID = "AID_Logout" });

                MenuItemsListView.Add(new HamburgerMenuItemModel { ImageSource = ImageConstants.LogOutIcon, MenuItem = TransportResource.Rx("Change_Customer_Key"),AutomationID = "AID_Clear_Key" });
            }
            catch (Exception e)
            {
                // An exception part-way through leaves the menu holding whatever items were added
                // before it; the failure is only logged.
                _logWriter?.LogException(e);
            }
            return;
        }

        /// <summary>
        /// Toggles the menu, so the same icon both opens and closes it.
        /// </summary>
        private void OnClickIcon(object obj)
        {
            ShowHamburgerMenu = !ShowHamburgerMenu;
        }

        private async Task ExecuteItemTapped(object obj)
        {
            // While offline every menu entry is blocked, including logout and change-key, and only
            // the not-connected alert is shown.
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }
            // Yields null when the event args are not ItemTappedEventArgs or the item is not a
            // HamburgerMenuItemModel. The null text then matches no fixed entry and falls through
            // to the custom-page search.
            var item = (obj as ItemTappedEventArgs)?.Item as HamburgerMenuItemModel;
            await NavigateToSelectedPage(item?.MenuItem ?? null);
            return;
        }


        /// <summary>
        /// Picks the destination by comparing the tapped text with the same localized strings used
        /// to build the menu, so the two must stay in step. Text that matches no fixed entry is
        /// looked up among the custom web pages. The first page holding that text as any value
        /// opens in a WebviewPage built from its "pageLink" and "pageName" entries. If nothing
        /// matches, nothing happens.
        /// </summary>
        public async Task NavigateToSelectedPage(string tappedItem)
        {
            // The menu is closed before any navigation, so it is already hidden when the new page
            // appears or when logout runs.
            ShowHamburgerMenu = false;
            if (tappedItem == TransportResource.Rx("UserProfile_PageTitle"))
            {
                var page = BrariNor.Xamarin.Core.DependencyInjection.IocHelper.Resolve<NewUserProfilePage>();                
                await App.navigationService.PushAsync(page);
            }
            else if (tappedItem == TransportResource.Rx("UserProfile_CompletedTrips"))
            {
                var page = BrariNor.Xamarin.Core.DependencyInjection.IocHelper.Resolve<CompletedTripsPage>();                
                await App.navigationService.PushAsync(page);
            }
            else if (tappedItem == TransportResource.Rx("UserProfile_Settings"))
            {
                var page = BrariNor.Xamarin.Core.DependencyInjection.IocHelper.Resolve<SettingsPage>();                
                await App.navigationService.PushAsync(page);
            }
            else if (tappedItem == TransportResource.Rx("UserProfile_TermsAndConditions"))
            {
                var page = BrariNor.Xamarin.Core.DependencyInjection.IocHelper.Resolve<DriverTermsAndConditionsPage>();                
                await App.navigationService.PushAsync(page);
            }
            else if (tappedItem == TransportResource.Rx("UserProfile_Logout"))
            {
                // Uses the OAuth sign-out when either SSO mode is on, and the plain logout
                // otherwise.
                if (App.IsLiamSSOEnabled || App.IsSamlSSOEnabled)
                {
                    await OnOAuthSignOut();
                }
                else
                {
                    await LogoutTheUser();
                }
            }
            else if (tappedItem == TransportResource.Rx("Change_Customer_Key"))
            {
                await OnChangeCustomerKeyTapped();
            }
            else if (tappedItem == TransportResource.Rx("UserProfile_Search"))
            {
                var page = BrariNor.Xamarin.Core.DependencyInjection.IocHelper.Resolve<DriverBasicSearchPage>();                
                await App.navigationService.PushAsync(page);
            }
            else if (tappedItem == TransportResource.Rx("UserProfile_Help"))
            {
                var page = BrariNor.Xamarin.Core.DependencyInjection.IocHelper.Resolve<DriverHelpPage>();                
                await App.navigationService.PushAsync(page);
            }
            else
            {
                foreach (var page in webviewPages)
                {
                    if (page.ContainsValue(tappedItem))
                    {
                        var navPage = new WebviewPage(GenericHelper.GetValueByKey<string>(page, "pageLink"), GenericHelper.GetValueByKey<string>(page, "pageName"));
                        await App.navigationService.PushAsync(navPage);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Offline, the tap goes to the offline variant of the current-stop page, which works from
        /// local data. The partially-completed flags are switched off afterwards on both paths,
        /// once the navigation call has returned.
        /// </summary>
        private async Task OnDutyBarTapped()
        {
            if (!App.IsConnected)
            {
                await NavigateToCurrentStopOnDutyPage_Offline();
            }
            else
            {
                await NavigateToCurrentStopOnDutyPage();
            }

            GenericHelper.EnableOrDisable_PartiallyCompletedAssignment_Flags(false);
            return;
        }

        /// <summary>
        /// Requires a connection. The current PartiallyCompletedAssignments is handed to the new
        /// page under the "PCAssignments" key; it may be null if no online fetch has run yet.
        /// </summary>
        private async Task OnPartiallyCompletedClicked()
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }
            var page = BrariNor.Xamarin.Core.DependencyInjection.IocHelper.Resolve<PartiallyCompletedAssignmentsPage>();                
            await App.navigationService.PushAsync(page, new Dictionary<string, object>() { { "PCAssignments", PartiallyCompletedAssignments } });         
        }

        /// <summary>
        /// Called when the page appears. Offered assignments are shown only when the server
        /// parameter is exactly the string "FALSE"; any other value, or missing persona data, hides
        /// them.
        /// </summary>
        public void GetDataOnAppearing()
        {
            ShowOfferedAssignments = (App.UserPersonaData?.ServerParameters?.HIDE_OFFERED_ASSIGNMENTS == "FALSE");
            // Offline, only the on-duty state is rebuilt from the local database. The assignment
            // lists, the tab flags and the notification count are left as they were.
            if (!App.IsConnected)
            {
                OnDutyEntityRefreshed.Execute(null);
                return;
            }
            if (!App.IsOfferedTabSelected)
            {
                IsOfferedHighlight = false;
                IsOfferedVisible = false;
                IsAcceptedVisible = true;
                IsAcceptedHighlight = true;
                AcceptedTripsRefreshed.Execute(null);
            }
            else
            {
                // The partially-completed bar belongs to the accepted tab, so it is hidden
                // outright when the offered tab is active.
                ShowPartiallyCompletedBar = false;
                IsOfferedHighlight = true;
                IsOfferedVisible = true;
                IsAcceptedVisible = false;
                IsAcceptedHighlight = false;
                OfferedTripsRefreshed.Execute(null);
            }
            // The empty-list message is reset here, after the tab refresh has been started. A
            // loader that finds no assignments sets the message again.
            NoAssignmentText = null;
            IsNoAssignmentTextVisible = false;
            PCAssignmentsRefreshed.Execute(null);
            NotificationCountCommand.Execute(null);
        }

        /// <summary>
        /// Sets the public flag field to true when a current driver activity is returned, and to
        /// false when the call returns null.
        /// </summary>
        public async Task GetInProgressDriverActivity()
        {
            var activityData = await _driverActivityDataAccess.GetCurrentDriverActivity();
            if (activityData == null)
            {
                flag = false;
            }
            else
            {
                flag = true;
            }
        }
        public bool flag;

        /// <summary>
        /// Rebuilds the on-duty state and publishes it through Config and App.IsDriverOnDuty.
        /// Offline it reads local tables; online it asks IOnDutyDataAccess for the driver's entity.
        /// </summary>
        private async Task ShowOrHideOnDutyNavBar()
        {
            if (!App.IsConnected)
            {
                // The local row is looked up by Config.OnDutyLoadOrTripId converted to an integer,
                // so the id stored by an earlier online refresh decides which row is found. A row
                // without an EntityID counts as not on duty.
                var ondutyData = await App.DbService?.GetAsync<DataManager.LocalDB.Tables.OndutyEntityTable>(Convert.ToInt32(Config.OnDutyLoadOrTripId));
                if (ondutyData != null && !string.IsNullOrEmpty(ondutyData.EntityID))
                {
                    var upcomingStop = await App.DbService.GetAllAsync<DataManager.LocalDB.Tables.UpcomingStopTable>();
                    var currentStop = await App.DbService.GetAllAsync<DataManager.LocalDB.Tables.CurrentStopTable>();
                    // The first upcoming-stop row takes priority over the first current-stop row.
                    // Its StopID is matched against Config.StopsList from an earlier online
                    // refresh. If both tables are empty, Config.OnDutyStop keeps its previous
                    // value.
                    if (upcomingStop != null && upcomingStop.Count > 0)
                    {
                        Config.OnDutyStop = Config.StopsList.FirstOrDefault(t => t.StopID == upcomingStop.FirstOrDefault()?.StopID);
                    }
                    else if (currentStop != null && currentStop.Count > 0)
                    {
                        Config.OnDutyStop = Config.StopsList.FirstOrDefault(t => t.StopID == currentStop.FirstOrDefault()?.StopID);
                    }
                    Config.CurrentLoadType = ondutyData.EntityType;
                    Config.CurrentOnDutyLoadType = ondutyData.EntityType;
                    App.IsDriverOnDuty = IsDriverOnDuty = true;
                    GetCurrentOnDutyStopDetails(Config.StopsList);
                }
                else
                {
                    App.IsDriverOnDuty = IsDriverOnDuty = false;
                }
                return;
            }
            // Online path. The entity code comes from the persona data and may be null.
            var onDutyEntity = await _onDutyPageDataAccess.GetOnDutyEntityDetails(App.UserPersonaData?.EntityCode);

            if (onDutyEntity != null && onDutyEntity.HasOnDutyLoad)
            {
                // These Config values are shared with other screens and are read again by
                // GetCurrentOnDutyStopDetails and by the offline branch above.
                Config.OnDutyLoadOrTripId = onDutyEntity.EntityID;
                Config.CurrentLoadType = onDutyEntity.EntityType;
                // IsActiveDriver is updated only when an on-duty load exists. GetOfferedLoads
                // reads it to decide whether to refresh the on-duty state again.
                IsActiveDriver = onDutyEntity.ActiveDriver;
                Config.CurrentOnDutyLoadType = onDutyEntity.EntityType;
                Entity loadDetails;
                // Only the exact type "Load" uses the load lookup; every other type, null
                // included, is fetched as a trip.
                if (onDutyEntity.EntityType == "Load")
                {
                    loadDetails = await _homeDataAccess.GetLoadDetailsByLoadID(onDutyEntity.EntityID);
                }
                else
                {
                    loadDetails = await _homeDataAccess.GetTripDetailsByTripID(onDutyEntity.EntityID);
                }

                // Becomes null when the details lookup returns nothing; the null-conditional
                // FirstOrDefault calls below then leave OnDutyStop null.
                Config.StopsList = loadDetails?.Stops;
                // An upcoming stop is preferred over the current stop. When the entity reports
                // neither, OnDutyStop keeps its previous value.
                if (onDutyEntity.HasUpcomingStop)
                {
                    Config.OnDutyStop = Config.StopsList?.FirstOrDefault(t => t.StopID == onDutyEntity.UpcomingStop?.StopID);
                }
                else if (onDutyEntity.HasCurrentStop)
                {
                    Config.OnDutyStop = Config.StopsList?.FirstOrDefault(t => t.StopID == onDutyEntity.CurrentStop?.StopID);
                }

                App.IsDriverOnDuty = IsDriverOnDuty = true;
                GetCurrentOnDutyStopDetails(loadDetails?.Stops);
            }
            else
            {
                App.IsDriverOnDuty = IsDriverOnDuty = false;
            }
        }

        /// <summary>
        /// Builds the two bar texts only when the driver is on duty and a stop list exists;
        /// otherwise the previous texts stay. The position is the index of Config.OnDutyStop in the
        /// list plus one. For example, with 5 stops and the on-duty stop third, FindIndex gives 2
        /// and the text reads "Stops 3/5" followed by the stop name. When the stop is not in the
        /// list, the index is -1, which shows as "0/5" with an empty name.
        /// </summary>
        private void GetCurrentOnDutyStopDetails(List<Stop> stops)
        {
            if (IsDriverOnDuty && stops != null)
            {
                var stopIndex = stops.FindIndex(x => x.StopID.Equals(Config.OnDutyStop?.StopID));
                CurrentOnDutyAssignmentId = TransportResource.Rx("OnDuty_Title") + " - " + GenericHelper.HandleTranslationToLoadType(Config.CurrentLoadType) + " " + Config.OnDutyLoadOrTripId;
                CurrentOnDutyStopDetails = string.Format("{0} {1}/{2} {3}", TransportResource.Rx("Stops"), stopIndex + 1, stops.Count, Config.OnDutyStop?.StopName);
            }
        }

        /// <summary>
        /// The bar's visibility is decided from the partially-completed list already held, before
        /// the new fetch below updates it. Because SwitchVisibility_Of_PartiallyCompletedBar checks
        /// App.IsOfferedTabSelected, that flag must already say "accepted" when this runs, or the
        /// bar stays hidden.
        /// </summary>
        public void OnAcceptedTabClicked()
        {
            IsOfferedVisible = false;
            IsAcceptedVisible = true;
            IsOfferedHighlight = false;
            IsAcceptedHighlight = true;
            SwitchVisibility_Of_PartiallyCompletedBar(true);
            AcceptedTripsRefreshed.Execute(null);
            PCAssignmentsRefreshed.Execute(null);
        }
        /// <summary>
        /// While the offered tab is selected the bar is always hidden. Otherwise it shows only when
        /// IsVisible is true and the list holds at least one assignment. For example, a Count of 2
        /// shows it, while 0 or a null model hides it, because a null compared with 0 is false.
        /// </summary>
        private void SwitchVisibility_Of_PartiallyCompletedBar(bool IsVisible)
        {
            if (App.IsOfferedTabSelected)
            {
                ShowPartiallyCompletedBar = false;
                return;
            }
            ShowPartiallyCompletedBar = IsVisible ? PartiallyCompletedAssignments?.Count > 0 : false;
        }

        /// <summary>
        /// Hides the partially-completed bar before switching the visibility and highlight flags to
        /// the offered list and reloading it.
        /// </summary>
        public void OnOfferedTabClicked()
        {
            SwitchVisibility_Of_PartiallyCompletedBar(false);
            IsOfferedVisible = true;
            IsAcceptedVisible = false;
            IsAcceptedHighlight = false;
            IsOfferedHighlight = true;
            OfferedTripsRefreshed.Execute(null);
        }

        /// <summary>
        /// Offline the method returns at once, so the bar, its text and the refreshing flag keep
        /// their earlier values.
        /// </summary>
        private async Task GetPartiallyCompletedAssignmentsData()
        {
            if (!App.IsConnected)
            {
                return;
            }
            IsPCAssignmentsListRefreshing = true;
            PartiallyCompletedAssignments = await _homeDataAccess.GetPartiallyCompletedAssignments();
            // An empty result hides the bar (the last assignment was finished).
            SwitchVisibility_Of_PartiallyCompletedBar(true);
            // A plural label is used for counts above one and the singular label otherwise. For
            // example, 3 gives "3 " plus the plural text, while 1 and 0 both take the singular. A
            // null model formats its count as an empty string.
            PartiallyCompletedAssignText = PartiallyCompletedAssignments?.Count > 1 ? string.Format("{0} {1}", PartiallyCompletedAssignments?.Count, TransportResource.Rx("Home_PartiallyCompletedText")) : string.Format("{0} {1}", PartiallyCompletedAssignments?.Count, TransportResource.Rx("Home_PartiallyCompletedText_Singular"));
            // Every successful online fetch clears the partially-completed workflow flag.
            App.IsPartiallyCompletedWorkFlow = false;
            IsPCAssignmentsListRefreshing = false;
        }

        #region Bindable Properties
        /// <summary>
        /// The getter never returns null; it hands back a new empty model when nothing has been
        /// stored yet. The setter ignores null but still rebuilds OfferedAssignments from the last
        /// stored value, publishes its assignments to Config.OfferedAssignments for other screens,
        /// and raises the change notification. A failed fetch that returns null therefore keeps the
        /// previous list on screen.
        /// </summary>
        public LoadModel OfferedLoads
        {
            get => _OfferedLoads ?? new LoadModel();
            set
            {
                if (value != null)
                {
                    _OfferedLoads = value;
                }
                Config.OfferedAssignments = _OfferedLoads?.Assignments;
                OfferedAssignments = new ObservableCollection<Assignment>(_OfferedLoads?.Assignments ?? new List<Assignment>());
                OnPropertyChanged(nameof(OfferedLoads));
            }
        }

        /// <summary>
        /// Same rule as OfferedLoads: null is ignored, the assignment collection is rebuilt from
        /// the stored model, and NotAcceptedMsgVisible becomes true when that collection is empty.
        /// </summary>
        public LoadModel AcceptedLoads
        {
            get => _AcceptedLoads ?? new LoadModel();
            set
            {
                if (value != null)
                {
                    _AcceptedLoads = value;
                }
                AcceptedAssignments = new ObservableCollection<Assignment>(_AcceptedLoads?.Assignments ?? new List<Assignment>());
                NotAcceptedMsgVisible = !AcceptedAssignments.Any();
                OnPropertyChanged(nameof(AcceptedLoads));
            }
        }
        public ObservableCollection<Assignment> OfferedAssignments
        {
            get => _OfferedAssignments;
            set
            {
                SetProperty(ref _OfferedAssignments, value);
            }
        }
        public ObservableCollection<Assignment> AcceptedAssignments
        {
            get => _AcceptedAssignments;
            set
            {
                SetProperty(ref _AcceptedAssignments, value);
            }
        }

        /// <summary>
        /// Raises the change notification on every assignment, even when the value has not changed.
        /// </summary>
        public bool NotAcceptedMsgVisible
        {
            get { return _NotAcceptedMsgVisible; }
            set
            {
                _NotAcceptedMsgVisible = value;
                OnPropertyChanged(nameof(NotAcceptedMsgVisible));
            }
        }

        #endregion

        #region Get_Data
        /// <summary>
        /// Offline, it only refreshes the on-duty state. Online, offered loads are fetched only
        /// when the server parameter is exactly "FALSE"; otherwise the offered section is hidden
        /// and no fetch is made.
        /// </summary>
        private async Task GetOfferedLoads()
        {
            if (!App.IsConnected)
            {
                OnDutyEntityRefreshed.Execute(null);
                return;
            }
            if ((App.UserPersonaData?.ServerParameters?.HIDE_OFFERED_ASSIGNMENTS == "FALSE"))
            {
                IsNoAssignmentTextVisible = false;
                IsListRefreshing = true;
                OfferedLoads = await _homeDataAccess.GetOfferedLoads();
                // Because the OfferedLoads getter never returns null, this branch always runs. An
                // empty result shows the no-assignment text and hides the offered list. The
                // message text is filled only while the offered tab is highlighted.
                if (OfferedLoads != null)
                {
                    SetAutomationIdsToOfferLoads(OfferedLoads);
                    if (OfferedLoads.Count == 0)
                    {
                        IsNoAssignmentTextVisible = true;
                        if (IsOfferedHighlight)
                        {
                            NoAssignmentText = TransportResource.Rx("No_Offered_Assignments");
                        }
                        IsOfferedVisible = false;
                    }
                }
                IsListRefreshing = false;
            }
            else
            {
                ShowOfferedAssignments = false;
            }
            // IsActiveDriver holds the value from the last on-duty fetch that found a load, so
            // this extra refresh runs only while that value is false.
            if (!IsActiveDriver) OnDutyEntityRefreshed.Execute(null);
        }

        /// <summary>
        /// Numbers the cards from 1 in list order and gives every visible element of a card an
        /// automation id carrying that number. The counter advances only for assignments that have
        /// an Entity, so skipped entries leave no gaps. For example, entities at positions 1, none,
        /// 3 receive numbers 1 and 2.
        /// </summary>
        private void SetAutomationIdsToOfferLoads(LoadModel offeredLoads)
        {
            int i = 1;
            if (offeredLoads?.Assignments != null && offeredLoads?.Assignments.Count > 0)
            {
                foreach (var offLoad in offeredLoads?.Assignments)
                {
                    if (offLoad?.Entity != null)
                    {
                        offLoad.Entity.AID_CardHeader_Grid = string.Format("AID_Offered_CardHeader{0}", i);
                        offLoad.Entity.AID_RelayDriver = string.Format("AID_Offered_Relay{0}", i);
                        offLoad.Entity.AID_RoundTrip = string.Format("AID_Offered_Round{0}", i);
                        offLoad.Entity.AID_TeamDriver = string.Format("AID_Offered_Team{0}", i);
                        offLoad.Entity.AID_Waiting = string.Format("AID_Offered_Waiting{0}", i);
                        offLoad.Entity.CardAutomationId = string.Format("AID_Offered_Card{0}", i);
                        offLoad.Entity.AID_ArrivalDate = string.Format("AID_Offered_ArrivalDate{0}", i);
                        offLoad.Entity.AID_AssignmentID = string.Format("AID_Offered{0}", i);
                        offLoad.Entity.AID_DepartureDate = string.Format("AID_Offered_DepartureDate{0}", i);
                        offLoad.Entity.AID_OriginCity = string.Format("AID_Offered_Origin{0}", i);
                        offLoad.Entity.AID_StopsCount = string.Format("AID_Offered_StopsCount{0}", i);
                        offLoad.Entity.AID_DestinationCity = string.Format("AID_Offered_Destination{0}", i);
                        offLoad.Entity.AID_ArrivalDate_Title = string.Format("AID_Offered_ArrivalDateTitle{0}", i);
                        offLoad.Entity.AID_DepartureDate_Title = string.Format("AID_Offered_DepartureDateTitle{0}", i);
                        i += 1;
                    }
                }
            }
        }

        /// <summary>
        /// The on-duty refresh is triggered first, even offline, because that command has its own
        /// offline path. Only the accepted-list fetch needs a connection.
        /// </summary>
        private async Task GetAcceptedLoads()
        {
            OnDutyEntityRefreshed.Execute(null);
            if (!App.IsConnected)
            {
                return;
            }
            IsListRefreshing = true;
            IsNoAssignmentTextVisible = false;
            AcceptedLoads = await _homeDataAccess.GetAcceptedLoads();
            if (AcceptedLoads != null)
            {
                SetAutomationIdsToAcceptedLoads(AcceptedLoads);
                // The no-assignment text is shown for an empty list. The accepted message is
                // written only while the accepted tab is highlighted, and the accepted list is
                // then hidden.
                if (AcceptedLoads.Count <= 0)
                {
                    IsNoAssignmentTextVisible = true;
                    if (IsAcceptedHighlight)
                    {
                        NoAssignmentText = TransportResource.Rx("No_Accepted_Assignments");
                    }
                    IsAcceptedVisible = false;
                }
            }
            IsListRefreshing = false;
        }

        /// <summary>
        /// Same numbering rule as SetAutomationIdsToOfferLoads with the "AID_Accepted" prefix. The
        /// two date-title ids are not set for accepted cards.
        /// </summary>
        private void SetAutomationIdsToAcceptedLoads(LoadModel acceptedLoads)
        {
            int i = 1;
            if (acceptedLoads?.Assignments != null && acceptedLoads?.Assignments.Count > 0)
            {
                foreach (var acptLoad in acceptedLoads?.Assignments)
                {
                    if (acptLoad?.Entity != null)
                    {
                        acptLoad.Entity.AID_CardHeader_Grid = string.Format("AID_Accepted_CardHeader{0}", i);
                        acptLoad.Entity.AID_RelayDriver = string.Format("AID_Accepted_Relay{0}", i);
                        acptLoad.Entity.AID_RoundTrip = string.Format("AID_Accepted_Round{0}", i);
                        acptLoad.Entity.AID_TeamDriver = string.Format("AID_Accepted_Team{0}", i);
                        acptLoad.Entity.AID_Waiting = string.Format("AID_Accepted_Waiting{0}", i);
                        acptLoad.Entity.CardAutomationId = string.Format("AID_Accepted_Card{0}", i);
                        acptLoad.Entity.AID_ArrivalDate = string.Format("AID_Accepted_ArrivalDate{0}", i);
                        acptLoad.Entity.AID_AssignmentID = string.Format("AID_Accepted{0}", i);
                        acptLoad.Entity.AID_DepartureDate = string.Format("AID_Accepted_DepartureDate{0}", i);
                        acptLoad.Entity.AID_OriginCity = string.Format("AID_Accepted_Origin{0}", i);
                        acptLoad.Entity.AID_StopsCount = string.Format("AID_Accepted_StopsCount{0}", i);
                        acptLoad.Entity.AID_DestinationCity = string.Format("AID_Accepted_Destination{0}", i);
                        i += 1;
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Mirrors App.IsDriverOnDuty, so it reflects whatever the last run of
        /// ShowOrHideOnDutyNavBar decided.
        /// </summary>
        public void CheckDriverOnDuty()
        {
            ShowOnDutyBarView = App.IsDriverOnDuty;
        }

        #region ActivityPopup
        /// <summary>
        /// Builds the two popup entries and a new PopupFromBottom that takes this view model.
        /// Calling it again creates fresh items, handler subscriptions and popup instance,
        /// replacing the previous ones.
        /// </summary>
        public void LoadPopupActivities()
        {
            PopUpList = new List<PopupListItem>();
            var ActivityItem = new PopupListItem() { IconResource = ImageConstants.ActivityPopupIcon, Name = TransportResource.Rx("Activity_Caps") };
            ActivityItem.Clicked += ActivityItem_Clicked;
            var ActivityLogItem = new PopupListItem() { IconResource = ImageConstants.ActivityLogPopupIcon, Name = TransportResource.Rx("Activity_Log_Caps") };
            ActivityLogItem.Clicked += ActivityLogItem_Clicked;
            PopUpList.Add(ActivityItem);
            PopUpList.Add(ActivityLogItem);
            Popup = new PopupFromBottom(this);
            Popup.CloseIconClicked += Popup_CloseIconClicked;
        }

        /// <summary>
        /// Only raises the flag; the view bound to ShowPopup is what displays the popup.
        /// </summary>
        public void ShowPopupActivities()
        {
            if (!ShowPopup)
            {
                ShowPopup = true;
            }
        }
        /// <summary>
        /// An async void event handler. The popup is closed only after the push to the activities
        /// page has completed.
        /// </summary>
        public async void ActivityItem_Clicked(object sender, EventArgs e)
        {
            var page = BrariNor.Xamarin.Core.DependencyInjection.IocHelper.Resolve<ActivitiesPage>();
            await App.navigationService.PushAsync(page);
            ShowPopup = false;
        }

        /// <summary>
        /// Same sequence as ActivityItem_Clicked, but it opens the activity log page.
        /// </summary>
        public async void ActivityLogItem_Clicked(object sender, EventArgs e)
        {
            var page = BrariNor.Xamarin.Core.DependencyInjection.IocHelper.Resolve<ActivityLogPage>();
            await App.navigationService.PushAsync(page);
            ShowPopup = false;
        }

        /// <summary>
        /// Closing is idempotent; the flag is only written when the popup is open.
        /// </summary>
        public void Popup_CloseIconClicked(object sender, EventArgs e)
        {
            if (ShowPopup)
            {
                ShowPopup = false;
            }
        }
        #endregion

        #region Private Fields
        private TrackCommand _offeredTripsRefreshed;
        private TrackCommand _pCAssignmentsRefreshed;
        private TrackCommand _onDutyEntityRefreshed;
        private TrackCommand _acceptedTripsRefreshed;
        private TrackCommand _onDutyBarClicked;
        private TrackCommand _partiallyCompletedBarCmd;
        private string _partiallyCompletedAssignText;
        /// <summary>
        /// Starts false, so the offered section stays hidden until GetDataOnAppearing reads the
        /// server parameter.
        /// </summary>
        private bool _showOfferedAssignments = false;
        private Xamarin.Forms.ImageSource _profilePicImageSource;
        private bool _IsListRefreshing;
        private bool _isPCAssignmentsListRefreshing;
        private bool _showPartiallyCompletedBar;
        private bool _isAcceptedHighlight;
        private bool _isOfferedHighlight;
        private bool _isOfferedVisible;
        private bool _isAcceptedVisible;
        private string _currentOnDutyStopDetails;
        private string _currentOnDutyAssignmentId;
        private bool _isNoAssignmentTextVisible;
        private bool _showOnDutyBarView;
        private string _noAssignmentText;
        private PopupFromBottom _popup;
        private bool _showPopup;
        private LoadModel _partiallyCompletedAssignments;
        private readonly IDriverActivityDataAccess _driverActivityDataAccess;
        private readonly IHomePageDataAccess _homeDataAccess;
        private readonly ILoginDataAccess _loginPageDataAccess;
        private readonly IOnDutyDataAccess _onDutyPageDataAccess;
        /// <summary>
        /// Filled once in PrepareHamburgerMenu; null when the configuration defines no web pages.
        /// </summary>
        private List<Dictionary<string, string>> webviewPages;
        /// <summary>
        /// Backing fields for OfferedLoads and AcceptedLoads. They stay null until the first
        /// non-null assignment, and the getters cover that case with an empty model.
        /// </summary>
        private LoadModel _OfferedLoads;
        private LoadModel _AcceptedLoads;
        private ObservableCollection<Assignment> _OfferedAssignments;
        private ObservableCollection<Assignment> _AcceptedAssignments;
        private bool _NotAcceptedMsgVisible;
        #endregion
    }
}
