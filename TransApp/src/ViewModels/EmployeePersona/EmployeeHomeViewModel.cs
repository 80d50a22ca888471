#region Using Directives
using BrariNor.Xamarin.Core.Analytics;
using BrariNor.Xamarin.Core.DependencyInjection;
using BrariNor.Xamarin.Core.Model.Registration;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using TransApp.Base.Enums;
using TransApp.DataManager.EmployeeDataAccess.Interface;
using TransApp.Helper;
using TransApp.Localization;
using TransApp.Model;
using TransApp.Model.Employee;
using TransApp.Services.Interfaces;
using TransApp.Utility;
using TransApp.ViewModels.Common;
using TransApp.Views;
using TransApp.Views.EmployeePersona;
using Xamarin.Forms;
#endregion

namespace TransApp.ViewModels.EmployeePersona
{

    /// <summary>
    /// ViewModel for Employee Home page
    /// </summary>
    public class EmployeeHomeViewModel : HomeBaseViewModel
    {
        #region Private Variables

        private EmployeeLoadsModel _tenderedLoad;
        private EmployeeLoadsModel _acceptedLoad;

        private bool _isExecutedHighlight, _isAcceptedHighlight, _isTenderedVisible, _isAcceptedVisible, _showOfferedAssignments, _IsListRefreshing, _isSelectVisible, _isClearVisible, _isNoExecutionAssignmentTextVisible, _isNoPlannedAssignmentTextVisible;
        private string _noAssignmentText;
        private string _userName;
        private string _userDetail;

        #endregion

        #region Public Variables

        private readonly IEmployeeHomePageDataAccess _employeeHomeDataAccess;
        private readonly IAnalyticsFactory _LogWriter;

        /// <summary>
        /// This list is filled in PrepareHamburgerMenu. It stays null when no web pages are
        /// configured.
        /// </summary>
        List<Dictionary<string, string>> webviewPages;

        /// <summary>
        /// TripsData holds the TripIDs listed on either tab; paging skips a trip already listed. A
        /// list loaded again from its first page forgets its own trips first.
        /// </summary>
        public Dictionary<string, bool> TripsData = new Dictionary<string, bool>();

        #endregion

        public EmployeeHomeViewModel(
            IEmployeeHomePageDataAccess employeeHomeDataAccess,
            IAnalyticsFactory logWriter,
            INavigationService navigationServcie)
        {
            TenderedTabFontSize = (double)Application.Current.Resources["font16"];
            AccpetedTabFontSize = (double)Application.Current.Resources["font16"];

            TenderedTabClickedCommand = new TrackCommand(this, OnTenderedTabClickedCommandMethod);
            AcceptedTabClickedCommand = new TrackCommand(this, OnAcceptedTabClickedCommandMethod);

            SetHeaderTitles(App.UserPersonaData?.DivisionDescription);

            _employeeHomeDataAccess = employeeHomeDataAccess;
            _LogWriter = logWriter;
            // The pagination service is stored on App, so the paging commands below depend on this
            // instance being resolved before any list fetch.
            App.paginationService = IocHelper.Resolve<IPaginationService>();
            TenderedTripsRefreshed = new TrackCommand(this, GetExecutionLoads);
            AcceptedTripsRefreshed = new TrackCommand(this, GetPlannedAssigments);
            PlannedListItemAppearing = new TrackCommand<Assignment>(this, OnPlannedListItemAppearing);
            ExecutionListItemAppearing = new TrackCommand<Assignment>(this, OnExecutionListItemAppearing);
            PopulateMoreTenderedTrips = new TrackCommand(this, GetMoreExecutionLoads);
            PopulateMoreAcceptedTrips = new TrackCommand(this, GetMorePlannedAssigments);
            TenderedItemClickCmd = new TrackCommand<Assignment>(this, OnTenderedItemSelected);
            AcceptedItemClickCmd = new TrackCommand<Assignment>(this, OnAcceptedItemSelected);
            NavBarMenuIconClicked = new TrackCommand(this, OnMenuIconClicked);
            // The menu is built once, at construction. Web pages and the customer-key entry
            // reflect the configuration at that moment.
            PrepareHamburgerMenu();
            HandleBellIconVisibility();
        }

        private void OnExecutionListItemAppearing(Assignment item)
        {
            // This is infinite scroll. When the item that appears is the last one in the list
            // (index Count - 1), the next page is requested. For example, with 20 items the fetch
            // starts when item 19 appears. IndexOf returns -1 for an item not in the list, which
            // never triggers a fetch.
            if (TenderedAssignments != null && TenderedAssignments.IndexOf(item) >= TenderedAssignments.Count - 1)
            {
                PopulateMoreTenderedTrips.Execute(null);
            }
        }

        private void OnPlannedListItemAppearing(Assignment item)
        {
            // This is the same last-item trigger as the offered list, but it requests the next
            // planned page.
            if (AcceptedAssignments != null && AcceptedAssignments.IndexOf(item) >= AcceptedAssignments.Count - 1)
            {
                PopulateMoreAcceptedTrips.Execute(null);
            }
        }

        private void OnTenderedTabClickedCommandMethod()
        {
            // The selection is recorded on App, so it survives leaving the page. NavigatedTo uses
            // it to reopen the same tab.
            App.IsOfferedTabSelected = true;
            HighlightTenderTab();
            OnTenderedClicked();
        }

        private void OnAcceptedTabClickedCommandMethod()
        {
            App.IsOfferedTabSelected = false;
            HighlightAcceptTab();
            OnAcceptedTabClicked();
        }

        private void PrepareHamburgerMenu()
        {
            try
            {
                ItemTapped = new TrackCommand(this, async (obj) => await ExecuteItemTapped(obj));
                ClickCommand = new TrackCommand(this, OnClickIcon);

                MenuItemsListView = new List<DataManager.Interfaces.IHamburgerMenuItem>
                {
                    new HamburgerMenuItemModel { ImageSource=ImageConstants.CompletedTripsIcon, MenuItem=TransportResource.Rx("UserProfile_MonthlySchedule"), AutomationID = "AID_MonthlySchedule" },
                };

                // Configured web pages are included only if one of their values is "employee" in
                // lowercase. The exact case matters because ContainsValue is an ordinal match.
                webviewPages = App.platformServices.WorkflowConfiguration?.WebviewPages?.Where(x => x.ContainsValue("Employee".ToLower()))?.ToList();
                if (webviewPages != null)
                {
                    foreach (Dictionary<string, string> item in webviewPages)
                    {
                        MenuItemsListView.Add(GenericHelper.CreateCustomWebPageMenuItem(item));
                    }
                }

                // The Spot Approvals entry is added only for this one customer key, compared
                // without regard to case. A null key never matches.
                if (App.platformServices.CustomerKey?.ToLowerInvariant() == "TMV2020-1_APAC-MOBILE".ToLowerInvariant())
                {
                    MenuItemsListView.Add(new HamburgerMenuItemModel { ImageSource = ImageConstants.TermsAndConditionsIcon, MenuItem = TransportResource.Rx("Spot_Approvals"), AutomationID = "AID_SpotApproval" });
                }

                MenuItemsListView.Add(new HamburgerMenuItemModel { ImageSource = ImageConstants.TermsAndConditionsIcon, MenuItem = TransportResource.Rx("UserProfile_TermsAndConditions"), AutomationID = "AID_TermsAndCond" });
                MenuItemsListView.Add(new HamburgerMenuItemModel { ImageSource = ImageConstants.TermsAndConditionsIcon, MenuItem = TransportResource.Rx("UserProfile_Help"), AutomationID = "AID_Help" });
                MenuItemsListView.Add(new HamburgerMenuItemModel { ImageSource = ImageConstants.LogOutIcon, MenuItem = TransportResource.Rx("UserProfile_Logout"), AutomationID = "AID_Logout" });

                //HamburgerMenuItem to change or update CustomerKey
                MenuItemsListView.Add(new HamburgerMenuItemModel { ImageSource = ImageConstants.LogOutIcon, MenuItem = TransportResource.Rx("Change_Customer_Key"), AutomationID = "AID_Clear_Key" });
            }
            catch (Exception e)
            {
                // Menu building errors are logged and not rethrown, so the page still opens,
                // possibly with some menu entries missing.
                _LogWriter.LogException(e);
            }
        }

        /// <summary>
        /// This toggles the side menu open and closed.
        /// </summary>
        private void OnClickIcon(object obj)
        {
            ShowHamburgerMenu = !ShowHamburgerMenu;
        }

        /// <summary>
        /// Method to execute item tapped
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private async Task ExecuteItemTapped(object obj)
        {
            // Every menu action needs a connection, so nothing runs while offline.
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }

            // The tapped value arrives as ItemTappedEventArgs from the list view. Its Item must be
            // a HamburgerMenuItemModel, otherwise a null title falls through to the web page
            // lookup.
            HamburgerMenuItemModel item = (obj as Xamarin.Forms.ItemTappedEventArgs).Item as HamburgerMenuItemModel;
            await NavigateToSelectedPage(item?.MenuItem);
        }

        /// <summary>
        /// Method will navigate respective page based on selected fields
        /// </summary>
        /// <param name="tappedItem">Selected item</param>
        /// <returns></returns>
        public async Task NavigateToSelectedPage(string tappedItem)
        {
            // The menu is closed before any navigation, so it is not left open over the new page.
            ShowHamburgerMenu = false;

            // Tapping the profile title only closes the menu, which was already done above.
            if (tappedItem == TransportResource.Rx("UserProfile_PageTitle"))
            {
                return;
            }
            else if (tappedItem == TransportResource.Rx("UserProfile_MonthlySchedule"))
            {
                EmployeeMonthlyTendersPage page = IocHelper.Resolve<EmployeeMonthlyTendersPage>();
                await App.navigationService.PushAsync(page);
            }
            else if (tappedItem == TransportResource.Rx("UserProfile_TermsAndConditions"))
            {
                EmployeeTermsAndConditionsPage page = IocHelper.Resolve<EmployeeTermsAndConditionsPage>();
                await App.navigationService.PushAsync(page);
            }
            else if (tappedItem == TransportResource.Rx("UserProfile_Logout"))
            {
                // For SSO sign-ins the OAuth sign-out path is used. Otherwise the user is logged
                // out directly.
                if (App.IsLiamSSOEnabled || App.IsSamlSSOEnabled)
                {
                    await OnOAuthSignOut();
                }
                else
                {
                    await LogoutTheUser();
                }
            }

            //Changing CustomerKey
            else if (tappedItem == TransportResource.Rx("Change_Customer_Key"))
            {
                await OnChangeCustomerKeyTapped();
            }
            else if (tappedItem == TransportResource.Rx("Spot_Approvals"))
            {
                EmployeeSpotApprovalPage spotApprovalPage = IocHelper.Resolve<EmployeeSpotApprovalPage>();
                await App.navigationService.PushAsync(spotApprovalPage);
            }
            else if (tappedItem == TransportResource.Rx("UserProfile_Help"))
            {
                EmployeeHelpPage page = IocHelper.Resolve<EmployeeHelpPage>();
                await App.navigationService.PushAsync(page);
            }
            else
            {
                // Any title not matched above is looked up among the configured web pages by
                // value. The first page whose values include the tapped title is opened. If
                // nothing matches, nothing happens.
                foreach (Dictionary<string, string> page in webviewPages)
                {
                    if (page.ContainsValue(tappedItem))
                    {
                        WebviewPage webPage = new WebviewPage(GenericHelper.GetValueByKey<string>(page, "pageLink"), GenericHelper.GetValueByKey<string>(page, "pageName"));
                        await App.navigationService.PushAsync(webPage);
                        return;
                    }
                }
            }
        }


        public bool IsExecutedHighlight
        {
            get
            {
                return _isExecutedHighlight;
            }
            set
            {
                SetProperty(ref _isExecutedHighlight, value);
            }
        }

        public bool IsAcceptedHighlight
        {
            get
            {
                return _isAcceptedHighlight;
            }
            set
            {
                SetProperty(ref _isAcceptedHighlight, value);
            }
        }

        public bool IsNoExecutionAssignmentTextVisible
        {
            get
            {
                return _isNoExecutionAssignmentTextVisible;
            }
            set
            {
                SetProperty(ref _isNoExecutionAssignmentTextVisible, value);
            }
        }

        public bool IsNoPlannedAssignmentTextVisible
        {
            get
            {
                return _isNoPlannedAssignmentTextVisible;
            }
            set
            {
                SetProperty(ref _isNoPlannedAssignmentTextVisible, value);
            }
        }

        public string NoAssignmentText
        {
            get
            {
                return _noAssignmentText;
            }
            set
            {
                SetProperty(ref _noAssignmentText, value);
            }
        }

        public bool IsTenderedVisible
        {
            get
            {
                return _isTenderedVisible;
            }
            set
            {
                SetProperty(ref _isTenderedVisible, value);
            }
        }

        public bool IsAcceptedVisible
        {
            get
            {
                return _isAcceptedVisible;
            }
            set
            {
                SetProperty(ref _isAcceptedVisible, value);
            }
        }

        public bool ShowOfferedAssignments
        {
            get
            {
                return _showOfferedAssignments;
            }
            set
            {
                SetProperty(ref _showOfferedAssignments, value);
            }
        }

        public bool IsListRefreshing
        {
            get { return _IsListRefreshing; }
            set { SetProperty(ref _IsListRefreshing, value); }
        }

        public bool IsSelectVisible
        {
            get { return _isSelectVisible; }
            set { SetProperty(ref _isSelectVisible, value); }
        }

        public bool IsClearVisible
        {
            get { return _isClearVisible; }
            set { SetProperty(ref _isClearVisible, value); }
        }

        public string UserName
        {
            get { return _userName; }
            set { SetProperty(ref _userName, value); }
        }

        public string UserDetail
        {
            get { return _userDetail; }
            set { SetProperty(ref _userDetail, value); }
        }

        public void OnAcceptedTabClicked()
        {
            // When offline, an alert is shown and the current tab stays as it is. The refresh at
            // the end reloads the planned list each time the tab is opened.
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }
            this.IsTenderedVisible = false;
            this.IsAcceptedVisible = true;
            this.IsExecutedHighlight = false;
            this.IsAcceptedHighlight = true;
            App.IsOfferedTabSelected = false;
            AcceptedTripsRefreshed.Execute(null);
        }

        /// <summary>
        /// Method will perfom task when Tendered Tab is tapped
        /// </summary>
        public TrackCommand TenderedTabClickedCommand { get; private set; }

        /// <summary>
        /// Method will perfom task when Accepted Tab is tapped
        /// </summary>
        public TrackCommand AcceptedTabClickedCommand { get; private set; }

        public TrackCommand TenderedClickCmd { get; private set; }

        public TrackCommand AcceptedClickCmd { get; private set; }
        public TrackCommand TenderedTripsRefreshed { get; private set; }

        public TrackCommand AcceptedTripsRefreshed { get; private set; }

        public TrackCommand<Assignment> PlannedListItemAppearing { get; private set; }

        public TrackCommand<Assignment> ExecutionListItemAppearing { get; private set; }

        public TrackCommand PopulateMoreTenderedTrips { get; private set; }

        public TrackCommand PopulateMoreAcceptedTrips { get; private set; }

        public TrackCommand<Assignment> TenderedItemClickCmd { get; private set; }

        public TrackCommand<Assignment> AcceptedItemClickCmd { get; private set; }
        /// <summary>
        /// The offered list and the notification count are always refreshed, whichever tab is
        /// selected.
        /// </summary>
        public void GetDataOnAppearing()
        {
            HighlightTendered(App.IsOfferedTabSelected);
            TenderedTripsRefreshed.Execute(null);
            NotificationCountCommand.Execute(null);
        }
        /// <summary>
        /// Passing true shows and highlights the offered tab, and false does the same for the
        /// planned tab. Any empty-list text left from the previous tab is cleared.
        /// </summary>
        private void HighlightTendered(bool value)
        {
            IsExecutedHighlight = value;
            IsTenderedVisible = value;
            IsAcceptedVisible = !value;
            IsAcceptedHighlight = !value;
            IsSelectVisible = true;
            IsClearVisible = !IsSelectVisible;
            IsNoExecutionAssignmentTextVisible = false;
            IsNoPlannedAssignmentTextVisible = false;
            NoAssignmentText = null;
        }

        /// <summary>
        /// Calls when Tendered Tab is clicked
        /// </summary>
        public void OnTenderedClicked()
        {
            // When offline, an alert is shown and the current tab stays as it is. Otherwise the
            // offered list becomes visible and is refreshed.
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }
            IsTenderedVisible = true;
            IsAcceptedVisible = false;
            IsAcceptedHighlight = false;
            IsExecutedHighlight = true;
            App.IsOfferedTabSelected = true;
            TenderedTripsRefreshed.Execute(null);
        }

        /// <summary>
        /// Method to perform action when the Tendered Assignment is selected
        /// </summary>
        internal void OnTenderedItemSelected(Assignment assignment)
        {
            if (assignment == null)
            {
                return;
            }
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }
            AssignDataToGlobalVariables(assignment);
            // The detail type comes from the operational status, compared without regard to case.
            // "tendered" maps to Tendered, "completed" maps to Completed, and every other status,
            // including null, maps to Accepted.
            var CarrierTripDetailType = assignment.Entity?.CurrentOperationalStatus?.ToLower() == "tendered" ? "Tendered" : assignment.Entity?.CurrentOperationalStatus?.ToLower() == "completed" ? "Completed" : "Accepted";

            // The load type has just been set from the assignment's EntityType. A "Load" opens the
            // load details page, and any other type is treated as a trip.
            if (GenericHelper.AreEqual(Config.CurrentLoadType, "Load"))
            {
                Config.CurrentLoadType = "Load";
                Config.CurrentLoadOrTripId = assignment.Entity.LoadID;
                Config.CarrierTripDetailType = CarrierTripDetailType;
                EmployeeLoadDetailsPage page = IocHelper.Resolve<EmployeeLoadDetailsPage>();

                Dictionary<string, object> parameters = new Dictionary<string, object>()
                {
                    {
                        "LoadOrTripID",assignment.Entity.LoadID
                    },
                    {
                        "AcceptedOrTenderedTrip",CarrierTripDetailType
                    },
                    {
                        "OperationalStatus",assignment.Entity.CurrentOperationalStatus
                    }
                };
                App.navigationService.PushAsync(page, parameters);
            }
            else
            {
                Config.CurrentLoadType = "Trip";
                Config.CurrentLoadOrTripId = assignment.Entity.TripID;
                Config.CarrierTripDetailType = CarrierTripDetailType;
                EmployeeTripDetailsPage page = IocHelper.Resolve<EmployeeTripDetailsPage>();

                Dictionary<string, object> parameters = new Dictionary<string, object>()
                {
                    {
                        "LoadOrTripID",assignment.Entity.TripID
                    },
                    {
                        "AcceptedOrTenderedTrip",CarrierTripDetailType
                    },
                    {
                        "OperationalStatus",assignment.Entity.CurrentOperationalStatus
                    }
                };
                App.navigationService.PushAsync(page, parameters);
            }
        }

        /// <summary>
        /// Method to perform action when the Accepted Assignment is selected
        /// </summary>
        internal void OnAcceptedItemSelected(Assignment assignment)
        {
            if (assignment == null)
            {
                return;
            }
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }
            AssignDataToGlobalVariables(assignment);
            if (GenericHelper.AreEqual(Config.CurrentLoadType, "Load"))
            {
                Config.CurrentLoadType = "Load";
                Config.CurrentLoadOrTripId = assignment.Entity.LoadID;
                // Items in the accepted tab are always opened as "Planned", whatever their
                // operational status is.
                Config.CarrierTripDetailType = "Planned";
                EmployeeLoadDetailsPage page = IocHelper.Resolve<EmployeeLoadDetailsPage>();

                Dictionary<string, object> parameters = new Dictionary<string, object>()
                {
                    {
                        "LoadOrTripID",assignment.Entity.LoadID
                    },
                    {
                        "AcceptedOrTenderedTrip","Planned"
                    },
                    {
                        "OperationalStatus",assignment.Entity.CurrentOperationalStatus
                    }

                };
                App.navigationService.PushAsync(page, parameters);
            }
            else
            {
                Config.CurrentLoadType = "Trip";
                Config.CurrentLoadOrTripId = assignment.Entity.TripID;
                Config.CarrierTripDetailType = "Planned";
                EmployeeTripDetailsPage page = IocHelper.Resolve<EmployeeTripDetailsPage>();

                Dictionary<string, object> parameters = new Dictionary<string, object>()
                {
                    {
                        "LoadOrTripID",assignment.Entity.TripID
                    },
                    {
                        "AcceptedOrTenderedTrip","Planned"
                    },
                    {
                        "OperationalStatus",assignment.Entity.CurrentOperationalStatus
                    }

                };
                App.navigationService.PushAsync(page, parameters);
            }
        }

        /// <summary>
        /// Method to assign & store global variables
        /// </summary>
        /// <param name="assignment"></param>
        private void AssignDataToGlobalVariables(Assignment assignment)
        {
            Config.CurrentLoadOrTrip = assignment.Entity;
            Config.CurrentLoadType = assignment.EntityType;
            // LoadID is used when it is present, and TripID otherwise. This fallback gets
            // overwritten right afterwards by whichever id matches the entity type.
            Config.CurrentLoadOrTripId = !string.IsNullOrEmpty(assignment.Entity?.LoadID) ? assignment.Entity.LoadID : assignment.Entity.TripID;
        }

        /// <summary>
        /// Contains tendered assignment data
        /// </summary>
        public EmployeeLoadsModel TenderedLoad
        {
            get
            {
                return _tenderedLoad;
            }
            set
            {
                // Null values are ignored for the stored load, but the list still gets refreshed.
                if (value != null)
                {
                    _tenderedLoad = value;
                }
                // The backing field is only replaced when the new value is not null, so assigning
                // null keeps the previous load, but the list is still rebuilt from it. This means
                // a failed first-page fetch leaves the earlier assignments on screen rather than
                // clearing them.
                TenderedAssignments = new ObservableCollection<Assignment>(_tenderedLoad?.Assignments ?? new List<Assignment>());
                OnPropertyChanged(nameof(TenderedLoad));
            }
        }

        /// <summary>
        /// Contains accepted assignment data
        /// </summary>
        public EmployeeLoadsModel AcceptedLoad
        {
            get
            {
                return _acceptedLoad;
            }
            set
            {
                if (value != null)
                {
                    _acceptedLoad = value;
                }
                // As with TenderedLoad, null never overwrites the stored load. The bound list is
                // always swapped for a new collection, so any items that paging appended are
                // dropped and only the stored load's assignments remain.
                AcceptedAssignments = new ObservableCollection<Assignment>(_acceptedLoad?.Assignments ?? new List<Assignment>());
                OnPropertyChanged(nameof(AcceptedLoad));
            }
        }

        private ObservableCollection<Assignment> _tenderedAssignments;

        public ObservableCollection<Assignment> TenderedAssignments
        {
            get => _tenderedAssignments;
            set
            {
                SetProperty(ref _tenderedAssignments, value);
            }
        }

        private ObservableCollection<Assignment> _acceptedAssignments;
        public ObservableCollection<Assignment> AcceptedAssignments
        {
            get => _acceptedAssignments;
            set
            {
                SetProperty(ref _acceptedAssignments, value);
            }
        }

        /// <summary>
        /// Method to fetch assignments based current date & time
        /// </summary>
        public async Task GetPlannedAssigments()
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }
            // The refresh indicator is turned on before fetching and off on every path that
            // finishes the fetch.
            IsListRefreshing = true;
            IsNoExecutionAssignmentTextVisible = false;
            IsNoPlannedAssignmentTextVisible = false;

            // The tab argument picks which list the pagination service pages. Planning feeds the
            // accepted tab and Execution feeds the offered tab.
            var acceptedLoads = await App.paginationService?.GetFirstPage<EmployeeLoadsModel>(HomePageTabs.Planning);
            AcceptedAssignments?.Where(a => a.EntityType == "Trip").ToList().ForEach(a => TripsData.Remove(a.Entity?.TripID));
            AcceptedLoad = acceptedLoads;
            if (AcceptedLoad != null)
            {
                AddOrEditTripsDictionary(AcceptedLoad);
                // Count is the total the service reports, checked separately from the assignments
                // actually returned. A count of zero shows the empty message and returns early.
                if (AcceptedLoad.Count <= 0)
                {
                    ShowNoAssignmentText();
                    IsListRefreshing = false;
                    return;
                }
                if (AcceptedLoad.Assignments != null)
                {
                    if (AcceptedLoad.Assignments.Count <= 0)
                    {
                        ShowNoAssignmentText();
                    }
                }
                else
                {
                    ShowNoAssignmentText();
                }
            }
            else
            {
                ShowNoAssignmentText();
            }
            IsListRefreshing = false;
        }

        private void ShowNoAssignmentText()
        {
            // The empty-list text is shown only when the planned tab is the highlighted one, so an
            // empty background refresh stays quiet on the other tab. Hiding the list leaves room
            // for the message.
            IsNoPlannedAssignmentTextVisible = IsAcceptedHighlight;
            NoAssignmentText = TransportResource.Rx("No_Record_Found");
            IsAcceptedVisible = false;
        }

        public async Task GetExecutionLoads()
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }

            IsNoExecutionAssignmentTextVisible = false;
            IsNoPlannedAssignmentTextVisible = false;
            IsListRefreshing = true;

            var tenderedLoads = await App.paginationService?.GetFirstPage<EmployeeLoadsModel>(HomePageTabs.Execution);
            TenderedAssignments?.Where(a => a.EntityType == "Trip").ToList().ForEach(a => TripsData.Remove(a.Entity?.TripID));
            TenderedLoad = tenderedLoads;
            if (TenderedLoad != null)
            {
                // An offered result counts as empty in three cases: the load is null, its
                // assignments are null, or the list has no items. Each of these hides the list and
                // shows the empty text, but only if the offered tab is highlighted.
                if (TenderedLoad?.Assignments != null)
                {
                    if (TenderedLoad?.Assignments?.Count > 0)
                    {
                        // Automation ids are numbered only when there are assignments. Numbering
                        // starts at 1 and follows list order.
                        SetAutomationIdsToOfferLoads(TenderedLoad);
                        AddOrEditTripsDictionary(TenderedLoad);
                        // The service may return assignments while reporting a total of zero. In
                        // that case the empty text is shown and the list is hidden, even though
                        // items were received.
                        if (TenderedLoad.Count <= 0)
                        {
                            IsNoExecutionAssignmentTextVisible = IsExecutedHighlight;
                            NoAssignmentText = TransportResource.Rx("No_Record_Found");
                            IsTenderedVisible = false;
                        }
                    }
                    else
                    {
                        ShowOfferedAssignments = false;
                        IsNoExecutionAssignmentTextVisible = IsExecutedHighlight;
                        NoAssignmentText = TransportResource.Rx("No_Record_Found");
                        IsTenderedVisible = false;
                    }
                }
                else
                {
                    ShowOfferedAssignments = false;
                    IsNoExecutionAssignmentTextVisible = IsExecutedHighlight;
                    NoAssignmentText = TransportResource.Rx("No_Record_Found");
                    IsTenderedVisible = false;
                }
            }
            else
            {
                ShowOfferedAssignments = false;
                IsNoExecutionAssignmentTextVisible = IsExecutedHighlight;
                NoAssignmentText = TransportResource.Rx("No_Record_Found");
                IsTenderedVisible = false;
            }
            IsListRefreshing = false;
            // After any offered refresh the select action is shown again and clear is hidden.
            IsClearVisible = false;
            IsSelectVisible = true;
        }
        /// <summary>
        /// Pass either a whole load or a single assignment. If a load with assignments is given,
        /// the single assignment is ignored.
        /// </summary>
        private void AddOrEditTripsDictionary(EmployeeLoadsModel load = null, Assignment assignment = null)
        {
            if (load != null && load.Assignments != null)
            {
                foreach (var assign in load?.Assignments)
                {
                    AddTripdIdToDictionary(assign);
                }
            }
            else if (assignment != null)
            {
                AddTripdIdToDictionary(assignment);
            }
        }

        /// <summary>
        /// Only "Trip" assignments are recorded, keyed by TripID, with the value always true. The
        /// ContainsKey check stops Dictionary.Add from throwing when the same trip arrives again.
        /// </summary>
        private void AddTripdIdToDictionary(Assignment assignment)
        {
            if (assignment.EntityType == "Trip")
            {
                if (!TripsData.ContainsKey(assignment.Entity?.TripID))
                {
                    TripsData.Add(assignment.Entity?.TripID, true);
                }
            }
        }

        /// <summary>
        /// Method to fetch All Accepted Assignments per page 
        /// </summary>
        async Task GetMorePlannedAssigments()
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }
            IsListRefreshing = true;

            // A PageIndex of -1 means the pagination service has no further pages, so no request
            // is made. The index returned with each page is stored back so the next scroll
            // continues from there.
            if (AcceptedLoad.PageIndex != -1)
            {
                var acceptedLoads = await App.paginationService?.GetNextPage<EmployeeLoadsModel>(AcceptedLoad.PageIndex, HomePageTabs.Planning);
                if (acceptedLoads.Assignments != null)
                {
                    foreach (var loader in acceptedLoads?.Assignments)
                    {
                        AddAssignmentToList(AcceptedAssignments, loader);
                    }
                }
                // The stored PageIndex is taken from each returned page, so paging moves forward
                // one page per scroll to the end.
                AcceptedLoad.PageIndex = acceptedLoads.PageIndex;
            }
            IsListRefreshing = false;
        }
        /// <summary>
        /// Trip assignments are appended only when their TripID is not yet in TripsData, and they
        /// are then recorded there. This keeps a trip that shows up on two pages from being listed
        /// twice. Load assignments are appended without that check, and any other EntityType is
        /// dropped.
        /// </summary>
        private void AddAssignmentToList(ObservableCollection<Assignment> assignments, Assignment currentAssignment)
        {
            if (currentAssignment.EntityType == "Trip")
            {
                if (!TripsData.ContainsKey(currentAssignment.Entity?.TripID))
                {
                    assignments.Add(currentAssignment);
                    AddOrEditTripsDictionary(null, currentAssignment);
                }
            }
            else if (currentAssignment.EntityType == "Load")
            {
                assignments.Add(currentAssignment);
            }
        }

        /// <summary>
        /// Method to fetch All Tendered Assignments per page
        /// </summary>
        async Task GetMoreExecutionLoads()
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }
            IsListRefreshing = true;

            // A PageIndex of -1 marks the last offered page. Otherwise the next page is fetched
            // and its index replaces the stored one.
            if (TenderedLoad.PageIndex != -1)
            {
                var tenderedLoads = await App.paginationService.GetNextPage<EmployeeLoadsModel>(TenderedLoad.PageIndex, HomePageTabs.Execution);
                if (tenderedLoads.Assignments != null)
                {
                    foreach (var loader in tenderedLoads?.Assignments)
                    {
                        AddAssignmentToList(TenderedAssignments, loader);
                    }
                }
                TenderedLoad.PageIndex = tenderedLoads.PageIndex;
            }
            IsListRefreshing = false;
        }

        private void SetAutomationIdsToOfferLoads(EmployeeLoadsModel tenderedLoads)
        {
            // The counter goes up only for entries that have an Entity. With three assignments
            // where the second has none, the ids end with 1 and 2, and there is no gap.
            int loopIncrementer = 1;
            foreach (var assignment in tenderedLoads?.Assignments)
            {
                if (assignment?.Entity != null)
                {
                    assignment.Entity.CardAutomationId = string.Format("AID_Offered_Card{0}", loopIncrementer);
                    assignment.Entity.AID_ArrivalDate = string.Format("AID_Offered_ArrivalDate{0}", loopIncrementer);
                    assignment.Entity.AID_AssignmentID = string.Format("AID_Offered{0}", loopIncrementer);
                    assignment.Entity.AID_DepartureDate = string.Format("AID_Offered_DepartureDate{0}", loopIncrementer);
                    assignment.Entity.AID_DepartureDate_Title = string.Format("AID_Offered_DepartureDateTitle{0}", loopIncrementer);
                    assignment.Entity.AID_OriginCity = string.Format("AID_Offered_Origin{0}", loopIncrementer);
                    assignment.Entity.AID_StopsCount = string.Format("AID_Offered_StopsCount{0}", loopIncrementer);
                    assignment.Entity.AID_DestinationCity = string.Format("AID_Offered_Destination{0}", loopIncrementer);
                    assignment.Entity.AID_OperationalStatus = string.Format("AID_Offered_OperationalStatus{0}", loopIncrementer);
                    assignment.Entity.AID_RefNumber = string.Format("AID_Offered_ReferenceNumber{0}", loopIncrementer);
                    loopIncrementer++;
                }
            }
        }
        /// <summary>
        /// The header titles are refreshed on every visit, since the division description may have
        /// changed while the user was away.
        /// </summary>
        public override void NavigatedTo(object parameter = null)
        {
            base.NavigatedTo(parameter);
            SetHeaderTitles(App.UserPersonaData?.DivisionDescription);
            // The stored tab choice decides which tab is opened again. Both tabs trigger their own
            // refresh here, and GetDataOnAppearing then refreshes the offered list again.
            if (App.IsOfferedTabSelected)
            {
                HighlightTenderTab();
                OnTenderedClicked();
            }
            else
            {
                OnAcceptedTabClicked();
                HighlightAcceptTab();
            }

            GetDataOnAppearing();
        }

        public override void PopTo(object parameter = null)
        {
            base.PopTo(parameter);
            // Returning to this page runs the same steps as navigating to it, using the stored
            // parameter, so both lists and titles are reloaded.
            this.NavigatedTo(this.parameter);
        }
    }
}
