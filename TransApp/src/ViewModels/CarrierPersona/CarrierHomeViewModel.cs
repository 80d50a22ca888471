/*
 * Drives the carrier home screen, which has two tabs of assignments: tendered ones, which can be
 * checked in bulk and then accepted or declined, and accepted ones. The chosen tab is kept in
 * App.IsOfferedTabSelected, so NavigatedTo and PopTo can restore it and reload its list. Reloads
 * run through the refresh commands, which ask the data access for the persona's entity code. Each
 * fetched TenderModel goes through the TenderedLoad or AcceptedLoad setter, which rebuilds the
 * bound collection and the counter text. Tapping an item stores it in the static Config fields
 * before a load or trip detail page is pushed, and hamburger menu taps are routed by matching
 * their localized title.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using BrariNor.Xamarin.Core.DependencyInjection;
using BrariNor.Xamarin.Core.Model.Registration;
using TransApp.Base;
using TransApp.DataManager.CarrierDataAccess.Interface;
using TransApp.DataManager.Interfaces;
using TransApp.Helper;
using TransApp.Localization;
using TransApp.Model;
using TransApp.Model.Carrier;
using TransApp.Services.Interfaces;
using TransApp.Utility;
using TransApp.ViewModels.Common;
using TransApp.Views;
using TransApp.Views.CarrierPersona;
using Xamarin.Forms;


namespace TransApp.ViewModels.CarrierPersona
{
    /// <summary>
    /// Carrier home view model.
    /// </summary>
    public class CarrierHomeViewModel : HomeBaseViewModel
    {
        #region variables

        /// <summary>
        /// Last fetched models. Their setters ignore a null value, so a null result keeps the
        /// previous data in place.
        /// </summary>
        TenderModel _tenderedLoad;
        TenderModel _acceptedLoad;

        /// <summary>
        /// The carrier home page data access.
        /// </summary>
        private readonly ICarrierHomePageDataAccess _carrierHomePageDataAccess;
  
        /// <summary>
        /// The navigation service.
        /// </summary>
        protected readonly INavigationService _navigationService;

        /// <summary>
        /// Visibility and highlight flags behind the bindable properties below. The tab methods set
        /// them in mirrored pairs, and the fetch methods read the highlight flags to decide whether
        /// an empty-list message applies.
        /// </summary>
        bool _isTenderedHighlight;
        bool _isAcceptedHighlight;
        bool _isTenderedVisible;
        bool _isAcceptedVisible;
        bool _showOfferedAssignments;
        bool _isSelectGridVisible;
        bool _IsListRefreshing;
        bool _isSelectVisible;
        bool _isClearVisible;
        bool _showAcceptDecline;
        bool _isNoTenderedTextVisible;
        bool _isNoAcceptedTextVisible;
        /// <summary>
        /// One message text shared by the empty states of both tabs. HighlightTendered clears it,
        /// and the fetch methods set it when the visible list is empty.
        /// </summary>
        string _noAssignmentText;
        /// <summary>
        /// Header counter text for the tendered tab. It is set from the model count after a load
        /// and from the checked items while selecting.
        /// </summary>
        string _tendersCount;

        /// <summary>
        /// Configured web pages that have a value equal to "carrier". They are kept so that
        /// NavigateToSelectedPage can map a menu title that matches no fixed entry back to its page
        /// link and name.
        /// </summary>
        List<Dictionary<string, string>> webviewPages;

        /// <summary>
        /// These collections are replaced whole on every load rather than edited in place. The
        /// checked state of each item lives on its Entity.
        /// </summary>
        ObservableCollection<Assignment> _tenderedAssignments;
        ObservableCollection<Assignment> _acceptedAssignments;
        #endregion

        #region COMMANDS

        /// <summary>
        /// Gets or sets the check box changed command.
        /// </summary>
        public TrackCommand CheckBoxChangedCommand { get; private set; }
      

        /// <summary>
        /// Tab commands: each one records the chosen tab in the App flag and then refreshes that
        /// tab's list.
        /// </summary>
        public TrackCommand TenderedTabClickedCommand { get; private set; }

        public TrackCommand AcceptedTabClickedCommand { get; private set; }
        
        /// <summary>
        /// Refresh commands bound to pull-to-refresh. They are also executed from code when a tab
        /// is shown and after a successful accept or decline.
        /// </summary>
        public TrackCommand TenderedTripsRefreshed { get; private set; }
     
        public TrackCommand AcceptedTripsRefreshed { get; private set; }
       

        /// <summary>
        /// Select enters checkbox mode on the tendered list, and Clear leaves it and unchecks every
        /// item.
        /// </summary>
        public TrackCommand SelectTapped { get; private set; }

        public TrackCommand ClearTapped { get; private set; } 

        /// <summary>
        /// These act only on tendered assignments whose Entity.IsChecked is true, after the user
        /// confirms.
        /// </summary>
        public TrackCommand DeclineClicked { get; private set; }

        public TrackCommand AcceptClicked { get; private set; }
        #endregion

        #region navigation commands

        /// <summary>
        /// Item taps open the detail page, and each command records whether it came from the
        /// tendered or the accepted list.
        /// </summary>
        public TrackCommand<Assignment> TenderedItemClickCmd { get; private set; }
        public TrackCommand<Assignment> AcceptedItemClickCmd { get; private set; }
        #endregion

        #region PROPERTIES

        /// <summary>
        /// Besides styling the tab, this flag controls whether the tendered empty message and the
        /// select grid appear after a fetch.
        /// </summary>
        public bool IsTenderedHighlight
        {
            get
            {
                return _isTenderedHighlight;
            }

            set
            {
                SetProperty(ref _isTenderedHighlight, value, "IsTenderedHighlight");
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
                SetProperty(ref _isAcceptedHighlight, value, "IsAcceptedHighlight");
            }
        }

        public bool IsNoTenderedTextVisible
        {
            get
            {
                return _isNoTenderedTextVisible;
            }
            set
            {
                SetProperty(ref _isNoTenderedTextVisible, value, "IsNoTenderedTextVisible");
            }
        }

        public bool IsNoAcceptedTextVisible
        {
            get
            {
                return _isNoAcceptedTextVisible;
            }
            set
            {
                SetProperty(ref _isNoAcceptedTextVisible, value, "IsNoAcceptedTextVisible");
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
                SetProperty(ref _noAssignmentText, value, "NoAssignmentText");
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
                SetProperty(ref _isTenderedVisible, value, "IsTenderedVisible");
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
                SetProperty(ref _isAcceptedVisible, value, "IsAcceptedVisible");
            }
        }


        /// <summary>
        /// Cleared only when a tendered fetch returns no assignment list or an empty one; nothing
        /// in this class sets it back to true.
        /// </summary>
        public bool ShowOfferedAssignments
        {
            get
            {
                return _showOfferedAssignments;
            }

            set
            {
                SetProperty(ref _showOfferedAssignments, value, "ShowOfferedAssignments");
            }
        }

        public bool IsSelectGridVisible
        {
            get
            {
                return _isSelectGridVisible;
            }

            set
            {
                SetProperty(ref _isSelectGridVisible, value, "IsSelectGridVisible");
            }
        }

        /// <summary>
        /// Raised at the start of each fetch and lowered at its end. When offline, a fetch returns
        /// early and leaves the flag as it was.
        /// </summary>
        public bool IsListRefreshing
        {
            get
            {
                return _IsListRefreshing;
            }

            set
            {
                SetProperty(ref _IsListRefreshing, value, "IsListRefreshing");
            }
        }

        public bool IsSelectVisible
        {
            get
            {
                return _isSelectVisible;
            }

            set
            {
                SetProperty(ref _isSelectVisible, value, "IsSelectVisible");
            }
        }

        public bool IsClearVisible
        {
            get
            {
                return _isClearVisible;
            }

            set
            {
                SetProperty(ref _isClearVisible, value, "IsClearVisible");
            }
        }

        public bool ShowAcceptDecline
        {
            get
            {
                return _showAcceptDecline;
            }

            set
            {
                SetProperty(ref _showAcceptDecline, value, "ShowAcceptDecline");
            }
        }

        public string TendersCount
        {
            get
            {
                return _tendersCount;
            }

            set
            {
                SetProperty(ref _tendersCount, value, "TendersCount");
            }
        }

        /// <summary>
        /// The getter substitutes a fresh empty model when nothing has been stored, so callers of
        /// the getter never receive null.
        /// </summary>
        public TenderModel TenderedLoad
        {
            get
            {
                return _tenderedLoad ?? new TenderModel();
            }

            // A null value still rebuilds the collection from the stored model and recomputes the
            // counter. For example, a model with Count 4 yields "4 " followed by the localized
            // Tendered text; the model's Count is used, not the number of assignments.
            set
            {
                if (value != null)
                    _tenderedLoad = value;

                TenderedAssignments = new ObservableCollection<Assignment>(_tenderedLoad?.Assignments ?? new List<Assignment>());
                TendersCount = string.Format("{0} {1}", TenderedLoad.Count, TransportResource.Rx("Tendered"));
                OnPropertyChanged("_tenderedLoad");
            }
        }

        /// <summary>
        /// Same null handling as TenderedLoad, but it sets no counter text.
        /// </summary>
        public TenderModel AcceptedLoad
        {
            get
            {
                return _acceptedLoad ?? new TenderModel();
            }

            set
            {
                if (value != null)
                    _acceptedLoad = value;

                AcceptedAssignments = new ObservableCollection<Assignment>(_acceptedLoad?.Assignments ?? new List<Assignment>());
                OnPropertyChanged("AcceptedLoad");
            }
        }

        public ObservableCollection<Assignment> TenderedAssignments
        {
            get
            {
                return _tenderedAssignments;
            }

            set
            {
                SetProperty(ref _tenderedAssignments, value, "TenderedAssignments");
            }
        }

        public ObservableCollection<Assignment> AcceptedAssignments
        {
            get
            {
                return _acceptedAssignments;
            }

            set
            {
                SetProperty(ref _acceptedAssignments, value, "AcceptedAssignments");
            }
        }

        #endregion

        #region CONSTRUCTOR
        /// <summary>
        /// Initializes a new instance of the <see cref="T:TransApp.ViewModels.CarrierPersona.CarrierHomeViewModel"/> class.
        /// </summary>
        /// <param name="carrierHomeDataAccess">Carrier home data access.</param>
        /// <param name="loginPageDataAccess">Login page data access.</param>
        /// <param name="navigationService">Navigation service.</param>
        public CarrierHomeViewModel(ICarrierHomePageDataAccess carrierHomeDataAccess,
                                    ILoginDataAccess loginPageDataAccess,
                                    INavigationService navigationService)
        {
            // The header uses the persona's carrier description, which is null when no persona
            // data is loaded.
            SetHeaderTitles(App.UserPersonaData?.CarrierDescription);

            // Both tab font sizes come from the "font16" application resource, which must hold a
            // double for this unboxing cast to succeed.
            TenderedTabFontSize = (double)Application.Current.Resources["font16"];           
            AccpetedTabFontSize = (double)Application.Current.Resources["font16"];


            // Each command wraps a private handler. The two refresh commands wrap the fetch
            // methods directly, so executing them starts a fetch without awaiting it.
            CheckBoxChangedCommand = new TrackCommand(this, OnCheckBoxCheckedChanged);
            TenderedTabClickedCommand = new TrackCommand(this, OnTenderedTabClickedCommandMethod);
            AcceptedTabClickedCommand = new TrackCommand(this, OnAcceptedTabClickedCommandMethod);
            TenderedTripsRefreshed = new TrackCommand(this, GetTenderedLoads);
            AcceptedTripsRefreshed = new TrackCommand(this, GetAcceptedOffer);
            SelectTapped = new TrackCommand(this, OnSelectTapped);
            ClearTapped = new TrackCommand(this, OnClearTapped);
            DeclineClicked=new TrackCommand(this, OnDeclineClicked);
            AcceptClicked = new TrackCommand(this, OnAcceptClicked);

            TenderedItemClickCmd = new TrackCommand<Assignment>(this, OnTenderedItemSelected);
            AcceptedItemClickCmd = new TrackCommand<Assignment>(this, OnAcceptedItemSelected);

            NavBarMenuIconClicked = new TrackCommand(this, OnMenuIconClicked);

            // PrepareHamburgerMenu does not use the injected services, so building the menu before
            // they are assigned is harmless.
            PrepareHamburgerMenu();
            _carrierHomePageDataAccess = carrierHomeDataAccess;
            _navigationService = navigationService;
            HandleBellIconVisibility();

        }

        /// <summary>
        /// Called on check box checked changed.
        /// </summary>
        private void OnCheckBoxCheckedChanged()
        {
            // Rewrites the header counter from the checked items. For example, with 2 of 5
            // checked, Selected_Tender_Count is formatted with 2 and 5; with none checked, the
            // text becomes "5 " plus the Tendered text. An empty list leaves the counter
            // unchanged.
            var tenderedAssignments = TenderedAssignments;
            if (tenderedAssignments.Any())
            {
                var selectedListCount = tenderedAssignments.Count(x => x.Entity.IsChecked);

                if (selectedListCount != 0)
                {

                    TendersCount = string.Format(AppResource.Selected_Tender_Count, selectedListCount, tenderedAssignments.Count);

                }
                else
                {
                    TendersCount = string.Format("{0} {1}", tenderedAssignments.Count, AppResource.Tendered);
                }
            }
        }

        /// <summary>
        /// Records the tab in the App flag, applies the tab styling, shows the select grid, and
        /// then runs OnTenderedClicked, which refreshes the list.
        /// </summary>
        private void OnTenderedTabClickedCommandMethod()
        {
            App.IsOfferedTabSelected = true;
            HighlightTenderTab();
            IsSelectGridVisible = true;
            OnTenderedClicked();
        }

        /// <summary>
        /// Mirror of the tendered handler: it hides the select grid and refreshes the accepted
        /// list.
        /// </summary>
        private void OnAcceptedTabClickedCommandMethod()
        {
            App.IsOfferedTabSelected = false;
            HighlightAcceptTab();
            IsSelectGridVisible = false;
            OnAcceptedTabClicked();
        }


        /// <summary>
        /// Prepares the hamburger menu.
        /// </summary>
        private void PrepareHamburgerMenu()
        {
            // Menu order: monthly tenders, any configured carrier web pages, terms, help, logout
            // and change key. An exception is logged and leaves the list with whatever items were
            // added before it.
            try
            {
                ItemTapped = new TrackCommand(this, async (obj) => await ExecuteItemTapped(obj));
                ClickCommand = new TrackCommand(this, OnClickIcon);
                MenuItemsListView = new List<IHamburgerMenuItem>();

                MenuItemsListView.Add(new HamburgerMenuItemModel
                {
                    ImageSource = ImageConstants.CompletedTripsIcon,
                    MenuItem = TransportResource.Rx("Monthly_Tender_Offers"),
                    AutomationID = "AID_MonthlyTenders"
                });

                // ContainsValue compares whole strings with the default comparer, so an entry
                // qualifies only if one of its values is exactly "carrier".
                webviewPages = App.platformServices.WorkflowConfiguration?.WebviewPages?.Where(x => x.ContainsValue("Carrier".ToLower()))?.ToList();
                if (webviewPages != null)
                {
                    foreach (Dictionary<string, string> item in webviewPages)
                    {
                        MenuItemsListView.Add(GenericHelper.CreateCustomWebPageMenuItem(item));
                    }
                }

                MenuItemsListView.Add(new HamburgerMenuItemModel
                {
                    ImageSource = ImageConstants.TermsAndConditionsIcon,
                    MenuItem = TransportResource.Rx("UserProfile_TermsAndConditions"),
                    AutomationID = "AID_TermsAndCond"
                });

                MenuItemsListView.Add(new HamburgerMenuItemModel
                {
                    ImageSource = ImageConstants.TermsAndConditionsIcon,
                    MenuItem = TransportResource.Rx("UserProfile_Help"),
                    AutomationID = "AID_Help"
                });

                MenuItemsListView.Add(new HamburgerMenuItemModel
                {
                    ImageSource = ImageConstants.LogOutIcon,
                    MenuItem = TransportResource.Rx("UserProfile_Logout"),
                    AutomationID = "AID_Logout"
                });


                MenuItemsListView.Add(new HamburgerMenuItemModel
                {
                    ImageSource = ImageConstants.LogOutIcon,
                    MenuItem = TransportResource.Rx("Change_Customer_Key"),
                    AutomationID = "AID_Clear_Key"
                });
            }
            catch (Exception ex)
            {

                _logWriter?.LogException(ex, null);
            }
        }

        /// <summary>
        /// Called on menu close clicked.
        /// </summary>
        private void OnMenuCloseClicked()
        {
            // Hides the hamburger menu.
            ShowHamburgerMenu = false;
        }

        /// <summary>
        /// Called on menu icon click
        /// </summary>
        /// <param name="obj">Object.</param>
        private void OnClickIcon(object obj)
        {

            // The same menu icon both opens and closes the menu.
            ShowHamburgerMenu = !ShowHamburgerMenu;

        }


        /// <summary>
        /// Method to invoke when any item is tapped inside menu.
        /// </summary>
        /// <returns>The item tapped.</returns>
        /// <param name="obj">Object of item which has been tapped.</param>
        async Task ExecuteItemTapped(object obj)
        {
            // Routing uses only the tapped item's title text, which NavigateToSelectedPage
            // compares against the localized menu titles.
            var ev = obj as ItemTappedEventArgs;
            var item = ev.Item as HamburgerMenuItemModel;
            await NavigateToSelectedPage(item?.MenuItem);

        }
        /// <summary>
        /// Navigates to selected page.
        /// </summary>
        public async Task NavigateToSelectedPage(string tappedItem)
        {
            // When offline, an alert is shown and the menu stays open. The titles compared below
            // must come from the same resource keys that PrepareHamburgerMenu uses, or no branch
            // will match.
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();

                return;
            }

            ShowHamburgerMenu = false;

            if (tappedItem == TransportResource.Rx("UserProfile_PageTitle"))
            {
            }
            else if (tappedItem == TransportResource.Rx("Monthly_Tender_Offers"))
            {
                CarrierMonthlyTendersPage page = IocHelper.Resolve<CarrierMonthlyTendersPage>();
                await App.navigationService.PushAsync(page, null);
            }
            else if (tappedItem == TransportResource.Rx("UserProfile_TermsAndConditions"))
            {
                CarrierTermsAndConditionsPage page = IocHelper.Resolve<CarrierTermsAndConditionsPage>();
                await App.navigationService.PushAsync(page, null);
            }
            else if (tappedItem == TransportResource.Rx("UserProfile_Logout"))
            {
                // If either SSO flag is set, logout goes through the OAuth sign-out; otherwise the
                // plain logout runs.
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
            else if (tappedItem == TransportResource.Rx("UserProfile_Help"))
            {
                CarrierHelpPage page = IocHelper.Resolve<CarrierHelpPage>();
                await App.navigationService.PushAsync(page, null);
            }
            else
            {
                // A title that matches no fixed item is looked up among the configured web pages.
                // The first entry with a value equal to the title opens a WebviewPage built from
                // its pageLink and pageName, and a title with no match does nothing.
                foreach (Dictionary<string, string> item in webviewPages)
                {
                    if (item.ContainsValue(tappedItem))
                    {
                        WebviewPage customPage = new WebviewPage(GenericHelper.GetValueByKey<string>(item, "pageLink"), GenericHelper.GetValueByKey<string>(item, "pageName"));
                        await App.navigationService.PushAsync(customPage, null);
                        return;
                    }
                }
            }                
        }

        /// <summary>
        /// Stores the tapped item in static Config fields that the detail navigation reads. The id
        /// is LoadID when it is non-empty and TripID otherwise; for example, an empty LoadID with
        /// TripID "T9" stores "T9".
        /// </summary>
        private void AssignDataToGlobalVariables(Assignment assignment)
        {
            Config.CurrentLoadOrTrip = assignment.Entity;
            Config.CurrentLoadType = assignment.EntityType;
            Config.CurrentLoadOrTripId = !string.IsNullOrEmpty(assignment.Entity?.LoadID) ? assignment.Entity.LoadID : assignment.Entity.TripID;
        }

        /// <summary>
        /// Depends on AssignDataToGlobalVariables having run first, since it branches on
        /// Config.CurrentLoadType. The load page and the trip page receive the same three values
        /// under different key names.
        /// </summary>
        private async Task NavigateToDetailPage(Assignment assignment)
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();

                return;
            }

            if (Config.CurrentLoadType.AreEqual("Load"))
            {
                CarrierLoadDetailsPage page = IocHelper.Resolve<CarrierLoadDetailsPage>();
                var param = new Dictionary<string, object>()
                {
                    { "EntityId", Config.CurrentLoadOrTripId},
                    { "DetailType", Config.CarrierTripDetailType},
                    { "Operational_Status", assignment.Entity?.CurrentOperationalStatus}
                };
                await App.navigationService.PushAsync(page, param);
            }
            else
            {
                CarrierTripDetailsPage page = IocHelper.Resolve<CarrierTripDetailsPage>();
                var param = new Dictionary<string, object>()
                {
                    { "LoadOrTripID", Config.CurrentLoadOrTripId},
                    { "AcceptedOrTenderedTrip", Config.CarrierTripDetailType},
                    { "OperationalStatus", assignment.Entity?.CurrentOperationalStatus}
                };
                await App.navigationService.PushAsync(page, param);
            }
        }

       

        /// <summary>
        /// The detail type is set before navigating because it is passed to the detail page in the
        /// parameter dictionary.
        /// </summary>
        async Task OnTenderedItemSelected(Assignment assignment)
        {
            if (assignment == null)
                return;

            Config.CarrierTripDetailType = "Tendered";

            AssignDataToGlobalVariables(assignment);
            await NavigateToDetailPage(assignment);
        }

        async Task OnAcceptedItemSelected(Assignment assignment)
        {
            if (assignment == null)
                return;

            Config.CarrierTripDetailType = "Accepted";

            AssignDataToGlobalVariables(assignment);
            await NavigateToDetailPage(assignment);
        }

        /// <summary>
        /// Gets the data on appearing.
        /// </summary>
        public void GetDataOnAppearing()
        {
            // Always refreshes the tendered list and the notification count, whichever tab is
            // active.
            HighlightTendered(App.IsOfferedTabSelected);
            TenderedTripsRefreshed.Execute(null);
            NotificationCountCommand.Execute(null);
        }

        /// <summary>
        /// Highlights the tendered.
        /// </summary>
        /// <param name="value">If set to <c>true</c> value.</param>
        void HighlightTendered(bool value)
        {
            // Besides switching the tabs, it resets the bar to show Select rather than Clear and
            // hides both empty messages.
            IsTenderedHighlight = value;
            IsTenderedVisible = value;
            IsAcceptedVisible = !value;
            IsAcceptedHighlight = !value;
            IsSelectVisible = true;
            IsClearVisible = !IsSelectVisible;
            IsNoTenderedTextVisible = false;
            IsNoAcceptedTextVisible = false;
            NoAssignmentText = null;
        }


        /// <summary>
        /// Hides the select grid and the accept/decline bar, since bulk actions apply only to
        /// tendered items, then reloads the accepted list.
        /// </summary>
        public void OnAcceptedTabClicked()
        {

            IsTenderedVisible = false;
            IsAcceptedVisible = true;
            IsTenderedHighlight = false;
            IsAcceptedHighlight = true;
            IsSelectGridVisible = false;
            ShowAcceptDecline = false;
            App.IsOfferedTabSelected = false;
            AcceptedTripsRefreshed.Execute(null);
        }

        /// <summary>
        /// This method is used for the update of tender page when it is clicking from the tab.
        /// </summary>
        public void OnTenderedClicked()
        {
            IsTenderedVisible = true;
            IsAcceptedVisible = false;
            IsAcceptedHighlight = false;
            IsTenderedHighlight = true;
            App.IsOfferedTabSelected = true;
            TenderedTripsRefreshed.Execute(null);
        }

        /// <summary>
        /// Enters selection mode only when there are tendered items. Each assignment raises a
        /// property change so its template redraws with the checkbox visible.
        /// </summary>
        private void OnSelectTapped()
        {
            if (TenderedAssignments != null && TenderedAssignments.Any())
            {
                IsSelectVisible = false;
                IsClearVisible = true;
                ShowAcceptDecline = true;
                foreach (var ele in TenderedAssignments)
                {
                   
                    ele.Entity.IsSelectVisible = true;
                    ele.OnPropertyChanged();
                }

            }
        }



        /// <summary>
        /// Leaves selection mode and unchecks every item. The header counter is not recomputed
        /// here; the next tendered reload resets it.
        /// </summary>
        private void OnClearTapped()
        {
            IsSelectVisible = true;
            IsClearVisible = false;
            ShowAcceptDecline = false;
            if (TenderedAssignments != null && TenderedAssignments.Any())
            {
                foreach (var ele in TenderedAssignments)
                {
                    ele.Entity.IsSelectVisible = false;
                    ele.Entity.IsChecked = false;
                    ele.OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Fetches accepted offers and stores them through the AcceptedLoad setter. The empty
        /// message appears only while the accepted tab is highlighted, and the accepted list is
        /// then hidden.
        /// </summary>
        private async Task GetAcceptedOffer()
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();

                return;
            }

            IsListRefreshing = true;
            IsNoTenderedTextVisible = false;
            IsNoAcceptedTextVisible = false;

            // The entity code is null when no persona data is loaded.
            TenderModel res = await _carrierHomePageDataAccess.GetAcceptedOffers(App.UserPersonaData?.EntityCode);
            AcceptedLoad = res;

            if (AcceptedLoad != null)
            {
                SetAutomationIdsToOfferLoads(AcceptedLoad);

                // Emptiness is judged by the model's Count rather than by the length of its
                // assignment list.
                if (AcceptedLoad.Count <= 0)
                {
                    IsNoAcceptedTextVisible = IsAcceptedHighlight;
                    NoAssignmentText = TransportResource.Rx("No_Record_Found");
                    IsAcceptedVisible = false;
                }
            }

            IsListRefreshing = false;
        }

        /// <summary>
        /// Gets the tendered loads
        /// </summary>
        /// <returns>The tendered loads.</returns>
        public async Task GetTenderedLoads()
        {
            // The counter is cleared while loading; the TenderedLoad setter then writes the new
            // count.
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();

                return;
            }

            IsNoTenderedTextVisible = false;
            IsNoAcceptedTextVisible = false;
            IsListRefreshing = true;
            TendersCount = null;

            TenderModel res = await _carrierHomePageDataAccess.GetTenderedOffers(App.UserPersonaData?.EntityCode);
            TenderedLoad = res;

            if (TenderedLoad != null)
            {                
                // Two empty cases are separated here. With no assignments, the offered section is
                // hidden as well; with assignments present but a Count of zero or less, only the
                // empty message is shown.
                if (TenderedLoad?.Assignments?.Count > 0)
                {
                    SetAutomationIdsToOfferLoads(TenderedLoad);

                    if (TenderedLoad.Count <= 0)
                    {        
                        ShowNoAssignmentsTextMessage();
                    }
                    else
                    {                        
                        // The select grid shows only while the tendered tab is highlighted, so a
                        // refresh that runs while the accepted tab is open does not reveal it.
                        IsSelectGridVisible = IsTenderedHighlight;
                    }
                }
                else
                {
                    ShowOfferedAssignments = false;
                    ShowNoAssignmentsTextMessage();
                }
            }

            // Every tendered reload ends in the default, non-selecting state with Select shown and
            // the accept/decline bar hidden.
            IsListRefreshing = false;
            IsClearVisible = false;
            IsSelectVisible = true;
            ShowAcceptDecline = false;
        }

        /// <summary>
        /// Hides the tendered list and the select grid. The message text and its visibility are
        /// applied only while the tendered tab is highlighted.
        /// </summary>
        void ShowNoAssignmentsTextMessage()
        {
            IsNoTenderedTextVisible = IsTenderedHighlight;
            IsSelectGridVisible = false;
            IsTenderedVisible = false;
            if (IsTenderedHighlight)
            {
                NoAssignmentText = TransportResource.Rx("No_Record_Found");
            }
        }


        /// <summary>
        /// Sets the automation ids to offer loads.
        /// </summary>
        /// <param name="tenderedLoads">Tendered loads.</param>
        void SetAutomationIdsToOfferLoads(TenderModel tenderedLoads)
        {
            try
            {
                // The counter starts at 1 and increases only for assignments that have an entity,
                // so ids stay contiguous; the third such entity gets AID_Offered_Card3. Accepted
                // loads receive the same Offered prefixes.
                int counter = 1;

                // Any exception raised while iterating or assigning ids is caught below and
                // logged.
                foreach (Assignment assignment in tenderedLoads?.Assignments)
                {
                    if (assignment?.Entity != null)
                    {
                        assignment.Entity.CardAutomationId = string.Format("AID_Offered_Card{0}", counter);
                        assignment.Entity.AID_ArrivalDate = string.Format("AID_Offered_ArrivalDate{0}", counter);
                        assignment.Entity.AID_AssignmentID = string.Format("AID_Offered{0}", counter);
                        assignment.Entity.AID_DepartureDate = string.Format("AID_Offered_DepartureDate{0}", counter);
                        assignment.Entity.AID_OriginCity = string.Format("AID_Offered_Origin{0}", counter);
                        assignment.Entity.AID_StopsCount = string.Format("AID_Offered_StopsCount{0}", counter);
                        assignment.Entity.AID_DestinationCity = string.Format("AID_Offered_Destination{0}", counter);
                        counter++;
                    }
                }
            }
            catch (Exception ex)
            {
                _logWriter?.LogException(ex, null);
            }
        }

        /// <summary>
        /// Sets IsBusy for the whole flow and clears it at the end on every path except the offline
        /// early return. With nothing checked, an alert is shown; cancelling the confirmation does
        /// nothing.
        /// </summary>
        private async Task OnDeclineClicked()
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();

                return;
            }

            IsBusy = true;

            if (TenderedAssignments != null && TenderedAssignments.Any())
            {
                // This Where query is deferred, so it is evaluated again by Any and by the loop in
                // DeclineSelectedTender against the current checked flags.
                var selectedList = TenderedAssignments.Where(x => x.Entity.IsChecked);

                if (selectedList != null && selectedList.Any())
                {                   
                    bool result = await ShowYesOrNoAlert(TransportResource.Rx("Decline_Tender"), TransportResource.Rx("Are_you_sure_decline_selected_tender"), TransportResource.Rx("CONFIRM_CAPS"), TransportResource.Rx("CANCEL_CAPS"));
                    if (result)
                    {
                        await DeclineSelectedTender(selectedList);
                    }
                }
                else
                {
                    ShowAlert(TransportResource.Rx("Alert"), TransportResource.Rx("Please_select_tender"), TransportResource.Rx("Ok"));
                }
            }

            IsBusy = false;
        }

        /// <summary>
        /// Builds one request entry per checked assignment, using LoadID when it is non-empty and
        /// TripID otherwise. A success reloads the tendered list, which also leaves selection mode;
        /// a failure shows an alert and keeps the current selection.
        /// </summary>
        private async Task DeclineSelectedTender(IEnumerable<Assignment> selectedList)
        {
            List<AcceptDeclineModel> model = new List<AcceptDeclineModel>();

            foreach (Assignment item in selectedList)
            {
                string entityId = !string.IsNullOrEmpty(item.Entity.LoadID) ? item.Entity.LoadID : item.Entity.TripID;
                AcceptDeclineModel assignmentModel = new AcceptDeclineModel
                {
                    EntityID = entityId,
                    EntityType = item.EntityType
                };
                model.Add(assignmentModel);
            }

            var response = await _carrierHomePageDataAccess.DeclineTender(model);

            if (response != null && response.IsSuccessStatusCode)
            {
                // Clears the busy state before starting the reload; the reload itself is not
                // awaited.
                IsBusy = false;
                TenderedTripsRefreshed.Execute(null);
            }
            else
            {
                ShowAlert(TransportResource.Rx("Failed"), TransportResource.Rx("Failed_to_decline"), TransportResource.Rx("Ok"));
            }
        }

        /// <summary>
        /// Same flow as OnDeclineClicked, but with the accept prompt and AcceptSelectedTender.
        /// </summary>
        private async Task OnAcceptClicked()
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();

                return;
            }

            IsBusy = true;

            if (TenderedAssignments != null && TenderedAssignments.Any())
            {
                var selectedList = TenderedAssignments.Where(x => x.Entity.IsChecked);

                if (selectedList != null && selectedList.Any())
                {
                    bool result = await ShowYesOrNoAlert(TransportResource.Rx("Accept_Tender"), TransportResource.Rx("Are_you_sure_accept_selected_tender"), TransportResource.Rx("CONFIRM_CAPS"), TransportResource.Rx("CANCEL_CAPS"));
                    if (result)
                    {
                        await AcceptSelectedTender(selectedList);
                    }
                }
                else
                {
                    ShowAlert(TransportResource.Rx("Alert"), TransportResource.Rx("Please_select_tender"), TransportResource.Rx("Ok"));
                }
            }
           
            IsBusy = false;
        }

        /// <summary>
        /// Mirrors DeclineSelectedTender and calls the accept endpoint instead.
        /// </summary>
        private async Task AcceptSelectedTender(IEnumerable<Assignment> selectedList)
        {
            List<AcceptDeclineModel> model = new List<AcceptDeclineModel>();

            foreach (Assignment item in selectedList)
            {
                string entityId = !string.IsNullOrEmpty(item.Entity.LoadID) ? item.Entity.LoadID : item.Entity.TripID;
                AcceptDeclineModel assignmentModel = new AcceptDeclineModel
                {
                    EntityID = entityId,
                    EntityType = item.EntityType
                };
                model.Add(assignmentModel);
            }

            var response = await _carrierHomePageDataAccess.AcceptTender(model);

            if (response != null && response.IsSuccessStatusCode)
            {
                IsBusy = false;
                TenderedTripsRefreshed.Execute(null);
            }
            else
            {
                ShowAlert(TransportResource.Rx("Failed"), TransportResource.Rx("Failed_to_accept"), TransportResource.Rx("Ok"));
            }
        }

        /// <summary>
        /// Called when navigated to for the view model.
        /// </summary>
        /// <param name="parameter">Parameter.</param>
        public override void NavigatedTo(object parameter = null)
        {
            // Restores the tab saved in App.IsOfferedTabSelected and refreshes it.
            // GetDataOnAppearing then reapplies the highlight and runs the tendered refresh again,
            // so on the tendered tab that list is requested twice.
            base.NavigatedTo(parameter);
            SetHeaderTitles(App.UserPersonaData?.CarrierDescription);
            IsSelectGridVisible = false;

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

        /// <summary>
        /// Returning to this page reruns the full NavigatedTo flow with the stored parameter, so
        /// the tab state and the lists are reloaded.
        /// </summary>
        public override void PopTo(object parameter = null)
        {
            base.PopTo(parameter);
            NavigatedTo(this.parameter);
        }
        #endregion
    }
}
