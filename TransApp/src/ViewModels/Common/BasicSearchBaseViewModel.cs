/*
 * Runs a paged search screen in which the user picks a search-by option, types text, and gets
 * matching assignments from the injected search data access. OnSearchTapped calls
 * CheckSearchTextFormat first, which sets IsSearchable. If the text passes, PreSearchSetup clears
 * the list and resets PageIndex, and SearchListwithText fetches the next page. Drivers get a
 * LoadModel and every other user type gets a TenderModel. Each fetched page is appended to
 * SearchedAssignments. LoadItems asks for another page only while every earlier page came back
 * full, judged by comparing the item count with LIMIT times PageIndex.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using BrariNor.Xamarin.Core.DependencyInjection;
using TransApp.Base;
using TransApp.Base.Enums;
using TransApp.DataManager.Interfaces;
using TransApp.Helper;
using TransApp.Localization;
using TransApp.Model;
using TransApp.Model.Carrier;
using TransApp.Utility;
using Xamarin.Forms;

namespace TransApp.ViewModels.Common
{
    /// <summary>
    /// View-model base for the search page; it holds the bindable labels, the dropdown state and
    /// the search text, and keeps the accumulated results across paged requests.
    /// </summary>
    public class BasicSearchBaseViewModel : BaseViewModel
    {
        #region Fields
        
        /// <summary>
        /// Last tender result for non-driver users; it is replaced on every fetched page, so it
        /// only ever holds the most recent page.
        /// </summary>
        private TenderModel _searchedLoad;
        /// <summary>
        /// Last load result for driver users; like the tender result, it is replaced on each page.
        /// </summary>
        private LoadModel _driverSearchedLoad;
        /// <summary>
        /// Accumulated results across all pages fetched since the last PreSearchSetup; views bind
        /// to this.
        /// </summary>
        private ObservableCollection<Assignment> _searchedAssignments;
        private ObservableCollection<Assignment> _tempAssignments;
        private string _SearchByOptionText;
        private bool _isPresented;
        private string _selectExpandIcon;
        private string _searchEntryPlaceholder;
        private Color _entryUnderLineColor;
        private bool _isCancelVisible;
        private bool _isListRefreshing;
        private string _searchText;
        private int _pageIndex;
        private bool _isSearchable;
        private string _searchByLabel;
        private string _cancelLabel;
        private string _loadIdLabel;
        private string _tripIdLabel;
        private string _refNoLabel;
        private string _shipmentIdLabel;
        private string _startLabel;
        private string _endLabel;
        private string _roundTripLabel;
        private string _farthestcitylabel;
        private bool _isDataEmpty;
        private string _noDataFoundError;
        private string _pageTitle;
        /// <summary>
        /// Page size used only to decide whether more pages may exist; it is never sent with the
        /// request, so it must match the server's page size for LoadItems to keep paging.
        /// </summary>
        protected const int LIMIT = 20;
        /// <summary>
        /// Resolved once in the constructor through the IoC helper and used by SearchListwithText
        /// for both user-type branches.
        /// </summary>
        protected readonly ISearchDataAccess _searchDataAccess;
        /// <summary>
        /// Tap counter that IntializeClickedNumberCommand resets to 0 on every NavigatedTo; it is
        /// protected so derived view-models can count against it.
        /// </summary>
        protected int numberOfTapped;

        #endregion

        #region Public Variables

        private string _searchedEntityType;

        public ObservableCollection<Assignment> SearchedAssignments
        {
            get => _searchedAssignments;
            set => SetProperty(ref _searchedAssignments, value);
        }

        public ObservableCollection<Assignment> TempAssignment
        {
            get => _tempAssignments;
            set => SetProperty(ref _tempAssignments, value);
        }

        public TenderModel SearchLoad
        {
            // While the field is null, each read returns a fresh empty model, so callers never get
            // null, but changes made to that returned instance are not kept.
            get => _searchedLoad ?? new TenderModel();
            set
            {
                // A non-null value is written to the field before SetProperty runs; a null value
                // goes straight to SetProperty, and the getter then falls back to an empty model.
                if (value != null)
                    _searchedLoad = value;
                SetProperty(ref _searchedLoad, value);
            }
        }

        public LoadModel DriverSearchLoad
        {
            // Same null fallback as SearchLoad: each read returns a new, unsaved LoadModel while
            // the field is null.
            get => _driverSearchedLoad ?? new LoadModel();
            set
            {
                // Mirrors the SearchLoad setter: the field is pre-assigned only for non-null
                // values.
                if (value != null)
                    _driverSearchedLoad = value;
                SetProperty(ref _driverSearchedLoad, value);
            }
        }

        public string SearchByOptionText
        {
            get => _SearchByOptionText;
            set => SetProperty(ref _SearchByOptionText, value);
        }

        public bool IsPresented
        {
            get => _isPresented;
            set => SetProperty(ref _isPresented, value);
        }

        public string SelectExpandIcon
        {
            get => _selectExpandIcon;
            set => SetProperty(ref _selectExpandIcon, value);
        }

        public string SearchEntryPlaceholder
        {
            get => _searchEntryPlaceholder;
            set => SetProperty(ref _searchEntryPlaceholder, value);
        }

        public Color EntryUnderLineColor
        {
            get => _entryUnderLineColor;
            set => SetProperty(ref _entryUnderLineColor, value);
        }

        public bool IsCancelVisible
        {
            get => _isCancelVisible;
            set => SetProperty(ref _isCancelVisible, value);
        }

        public bool IsListRefreshing
        {
            get => _isListRefreshing;
            set => SetProperty(ref _isListRefreshing, value);
        }

        public bool IsSearchable
        {
            get => _isSearchable;
            set => SetProperty(ref _isSearchable, value);
        }

        public string SearchText
        {
            get => _searchText;
            set => SetProperty(ref _searchText, value);
        }

        public int PageIndex
        {
            get => _pageIndex;
            set => SetProperty(ref _pageIndex, value);
        }

        public string SearchByLabel
        {
            get => _searchByLabel;
            set => SetProperty(ref _searchByLabel, value);
        }

        public string CancelLabel
        {
            get => _cancelLabel;
            set => SetProperty(ref _cancelLabel, value);
        }

        public string LoadIDLabel
        {
            get => _loadIdLabel;
            set => SetProperty(ref _loadIdLabel, value);
        }

        public string TripIDLabel
        {
            get => _tripIdLabel;
            set => SetProperty(ref _tripIdLabel, value);
        }

        public string ReferenceNoLabel
        {
            get => _refNoLabel;
            set => SetProperty(ref _refNoLabel, value);
        }

        public string ShipmentIdLabel
        {
            get => _shipmentIdLabel;
            set => SetProperty(ref _shipmentIdLabel, value);
        }

        public string StartLabel
        {
            get => _startLabel;
            set => SetProperty(ref _startLabel, value);
        }

        public string EndLabel
        {
            get => _endLabel;
            set => SetProperty(ref _endLabel, value);
        }

        public string Farthestcitylabel
        {
            get => _farthestcitylabel;
            set => SetProperty(ref _farthestcitylabel, value);
        }

        public string RoundTripLabel
        {
            get => _roundTripLabel;
            set => SetProperty(ref _roundTripLabel, value);
        }

        public bool IsDataEmpty
        {
            get => _isDataEmpty;
            set => SetProperty(ref _isDataEmpty, value);
        }

        public string NoDataFoundError
        {
            get => _noDataFoundError;
            set => SetProperty(ref _noDataFoundError, value);
        }

        public string PageTitle
        {
            get => _pageTitle;
            set => SetProperty(ref _pageTitle, value);
        }

        public string SearchedEntityType
        {
            get => _searchedEntityType;
            set => SetProperty(ref _searchedEntityType, value);
        }

        public TrackCommand<string> SelectFromDropDownCommand { get; set; }
        public TrackCommand ExpandIconClickedCommand { get; set; }
        public TrackCommand SearchScreenTappedCommand { get; set; }
        public TrackCommand BasicEntryTextChangedCommand { get; set; }
        public TrackCommand SearchCommand { get; set; }
        public TrackCommand LoadItemsCommand { get; set; }
        public TrackCommand CancelEntryCommand { get; set; }
        public TrackCommand RefreshCommand { get; set; }
        public TrackCommand<Assignment> SelectedItemClickCommand { get; set; }
        public TrackCommand IntializeClickedNumberCommand { get; set; }
        public TrackCommand<string> UpdateSelectedID { get; set; }
        #endregion

        #region Constructor

        public BasicSearchBaseViewModel()
        {
            SelectFromDropDownCommand = new TrackCommand<string>(this, OnSelectSearchByOption);
            ExpandIconClickedCommand = new TrackCommand(this, OnExpandIconClicked);
            SearchScreenTappedCommand = new TrackCommand(this, OnScreenTapped);
            BasicEntryTextChangedCommand = new TrackCommand(this, OnBasicEntryTextChanged);
            // The async handlers are wrapped in lambdas so the command awaits them and their
            // exceptions surface inside the handler instead of being lost.
            SearchCommand = new TrackCommand(this, async () => await OnSearchTapped());
            LoadItemsCommand = new TrackCommand(this, async () => await LoadItems());
            CancelEntryCommand = new TrackCommand(this, OnCancelClicked);
            RefreshCommand = new TrackCommand(this, async () => await OnRefreshed());
            IntializeClickedNumberCommand = new TrackCommand(this, OnInitializeNumberClicked);
            UpdateSelectedID = new TrackCommand<string>(this, OnUpdatingSelectedID);
            SelectExpandIcon = ImageConstants.ExpandMoreSearchIcon;
            IsPresented = false;
            IsCancelVisible = false;
            IsDataEmpty = false;
            EntryUnderLineColor = App.OnSurfaceVariantColor;
            SearchedAssignments = new ObservableCollection<Assignment>();
            SearchByLabel = TransportResource.Rx("Search_By");
            CancelLabel = TransportResource.Rx("CANCEL_CAPS");
            LoadIDLabel = TransportResource.Rx("Load_Id_Caps");
            TripIDLabel = TransportResource.Rx("Trip_Id_Caps");
            ReferenceNoLabel = TransportResource.Rx("Reference_no_Caps");
            ShipmentIdLabel = TransportResource.Rx("Search_ShipmentID");
            StartLabel = TransportResource.Rx("Start");
            EndLabel = TransportResource.Rx("End");
            Farthestcitylabel = TransportResource.Rx("Farthest_City");
            RoundTripLabel = TransportResource.Rx("Round_Trips");
            NoDataFoundError = TransportResource.Rx("SearchResult_No_Data_Found_Error");
            PageTitle = TransportResource.Rx("UserProfile_Search");
            // The data access must be resolved here, before any command can run a search, because
            // SearchListwithText uses it without a null check.
            _searchDataAccess = IocHelper.Resolve<ISearchDataAccess>();
            // The page starts on the Load ID option, so the first placeholder reads the localized
            // "Search By" text followed by the Load ID label, and the entity type starts as load.
            SearchByOptionText = LoadIDLabel;
            SearchEntryPlaceholder = SearchByLabel + " " + SearchByOptionText;
            SearchedEntityType = SearchEntityType.load.ToString();
        }

        #endregion
        #region Private Methods

        /// <summary>
        /// Called on selecting search option
        /// </summary>
        /// <param name="SearchByOption">options for search</param>
        private void OnSelectSearchByOption(string SearchByOption)
        {
            // Switching the option discards the old text and results, so results from one option
            // are never mixed with results from another.
            SearchText = null;
            SearchedAssignments = new ObservableCollection<Assignment>();
            SearchByOptionText = SearchByOption;
            // The user's language is needed to title-case the option text; without it, the
            // placeholder keeps its previous wording.
            string Culture = App.UserPersonaData?.Language;
            if (!string.IsNullOrEmpty(Culture))
            {
                // Lowercasing first lets ToTitleCase rework all-caps labels, for example "LOAD ID"
                // becomes "load id" and then "Load Id"; without it, ToTitleCase would leave the
                // all-caps words unchanged.
                SearchByOption = new CultureInfo(Culture, false).TextInfo?.
                    ToTitleCase(SearchByOption.ToLowerInvariant());
                SearchEntryPlaceholder = SearchByLabel + " " + SearchByOption;
            }
            else
            {
                // SearchByOptionText has already been updated at this point, so only the
                // placeholder stays stale when the language is missing.
                App.displayService?.ShowAlert(TransportResource.Rx("Message"), TransportResource.Rx("Operation_Failed"), TransportResource.Rx("Ok"));
            }
            // Closes the dropdown whether or not the placeholder was updated.
            IsPresented = false;
        }

        /// <summary>
        /// Called on expand icon clicked for search
        /// </summary>
        /// <param name="obj"> parameter</param>
        private void OnExpandIconClicked(object obj)
        {
            // Toggles the dropdown, so the same expand icon both opens and closes it.
            IsPresented = !IsPresented;
        }

        /// <summary>
        /// Called on screen taped.
        /// </summary>
        /// <param name="obj">parameter</param>
        protected void OnScreenTapped(object obj)
        {
            // A tap anywhere else on the screen only closes the dropdown; the search text and
            // results are untouched.
            IsPresented = false;
        }

        /// <summary>
        /// Sets the current entity type.
        /// </summary>
        /// <param name="selectedEntityType">Selected entity type.</param>
        private void OnUpdatingSelectedID(string selectedEntityType)
        {
            // This value is passed unchanged as the entity type to both search calls; it is
            // separate from the option label shown in the placeholder.
            SearchedEntityType = selectedEntityType;
        }

        /// <summary>
        /// Changes underline color for search entry
        /// </summary>
        /// <param name="obj">parameter</param>
        private void OnBasicEntryTextChanged(object obj)
        {
            // The cancel button and the primary underline color both follow whether SearchText is
            // empty, so they always change together.
            IsCancelVisible = !string.IsNullOrEmpty(SearchText);
            EntryUnderLineColor = string.IsNullOrEmpty(SearchText) ? App.OnSurfaceVariantColor : App.PrimaryColor;
        }

        /// <summary>
        /// Initializes the clicked number command.
        /// </summary>
        private void OnInitializeNumberClicked(object obj)
        {
            // Reset on every NavigatedTo, so the count starts again each time the page is shown.
            numberOfTapped = 0;
        }

        /// <summary>
        /// Called on search tapped.
        /// </summary>
        private async Task OnSearchTapped()
        {
            // The connectivity check comes before validation, so an offline user sees only the
            // not-connected alert and no validation alerts.
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }

            // Validation sets IsSearchable, which is read right after; the search runs only when
            // every check left it true.
            CheckSearchTextFormat();
            if (IsSearchable)
            {
                // IsBusy is cleared after the await even on failure, because SearchListwithText
                // catches its own exceptions.
                IsBusy = true;
                await PreSearchSetup();
                IsBusy = false;
            }
        }

        /// <summary>
        /// Loads the data as per search
        /// </summary>
        private async Task PreSearchSetup()
        {
            // Hides the cancel button while a new search runs.
            IsCancelVisible = false;
            // PageIndex is reset to 0 because SearchListwithText increments it before the request,
            // so a new search always asks for page 1.
            PageIndex = 0;
            // The list is replaced before fetching so the new results are not appended to the
            // previous search's results.
            SearchedAssignments = new ObservableCollection<Assignment>();
            await SearchListwithText();
        }

        /// <summary>
        /// Checks the format of search text
        /// </summary>
        private void CheckSearchTextFormat()
        {
            // Starts as searchable; each failing check below sets it back to false after showing
            // its alert.
            IsSearchable = true;
            // If the parameter is missing, Convert.ToInt32 on null gives 0, so any non-empty text
            // passes the length check.
            int min_search_char = Convert.ToInt32(App.UserPersonaData?.ServerParameters?.MIN_SEARCH_CHARS);
            if (!string.IsNullOrEmpty(SearchText))
            {
                // For example, with a minimum of 3, "AB" fails with an alert and "ABC" goes on to
                // the next check.
                if (SearchText.Length < min_search_char)
                {
                    DisplayMinimumSearchTextAlert(min_search_char);
                }
                else if (SearchEntryPlaceholder.ToLowerInvariant().Contains("load") || SearchEntryPlaceholder.ToLowerInvariant().Contains("trip"))
                {
                    CheckSpecialCharacter(SearchText);
                }
                else
                {
                    IsSearchable = true;
                }
            }
            else
            {
                // Empty or null text is never searched; it only shows an alert.
                IsSearchable = false;
                App.displayService?.ShowAlert(AppResource.Alert, TransportResource.Rx("Please_provide_some_Search_Text"), TransportResource.Rx("Ok"));
            }
        }

        /// <summary>
        /// Displays minimum search text alert.
        /// </summary>
        /// <param name="min_search_char">Minimum search character.</param>
        private void DisplayMinimumSearchTextAlert(int min_search_char)
        {
            // Builds the localized message around the number, such as the minimum-characters text,
            // then 3, then the characters word.
            string message = TransportResource.Rx("Please_provide_minimum")
                + " " + min_search_char.ToString() + " " +
            TransportResource.Rx("Characters_small");
            App.displayService?.ShowAlert(AppResource.Alert, message,
                TransportResource.Rx("Ok"));

            // Blocking the search here is what stops OnSearchTapped from running the request after
            // the alert.
            IsSearchable = false;
        }

        /// <summary>
        /// Checks if there are any special characters
        /// </summary>
        /// <param name="s">Search text</param>
        private void CheckSpecialCharacter(string s)
        {
            // The index is 1-based and counts every character, so it equals the length only at the
            // last character.
            int index = 0;
            int length = s.Length;
            foreach (char c in s)
            {
                index++;
                // Letters and digits in any script pass; spaces, hyphens and other symbols fail,
                // and '%' gets its own rule below.
                if (!char.IsLetterOrDigit(c))
                {
                    if (c == '%')
                    {
                        // '%' is accepted only as the final character: "12%" passes, while "1%2"
                        // fails at index 2.
                        if (index == length)
                        {
                            IsSearchable = true;
                        }
                        else
                        {
                            string msg1 = TransportResource.Rx("Special_character_is_allowed_only_at_the_end")
                                + TransportResource.Rx("Please_modify_criteria");
                            App.displayService?.ShowAlert(AppResource.Alert, msg1, TransportResource.Rx("Ok"));

                            IsSearchable = false;
                            // Stops at the first bad character, so only one alert is shown per
                            // search attempt.
                            break;
                        }
                    }
                    else
                    {
                        string msg = TransportResource.Rx("Special_character_other_than_is_not_allowed")
                            + TransportResource.Rx("Please_modify_criteria");
                        App.displayService?.ShowAlert(AppResource.Alert, msg, TransportResource.Rx("Ok"));

                        IsSearchable = false;
                        // Any non-alphanumeric character other than '%' fails immediately, for
                        // example the '-' in "12-3".
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Search based on search text
        /// </summary>
        private async Task SearchListwithText()
        {
            try
            {
                if (App.IsConnected)
                {
                    // The page counter is advanced before the request and is not rolled back if
                    // the request fails or returns nothing.
                    PageIndex = PageIndex + 1;
                    // The user type decides which service call and result model are used; any
                    // value other than the Driver string takes the tender branch.
                    if (App.UserPersonaData?.UserType == UserType.Driver.ToString())
                    {
                        DriverSearchLoad = await _searchDataAccess.GetLoadModelSearchedResults(SearchedEntityType,
                            PageIndex.ToString(), App.UserPersonaData?.UserType, SearchText);
                        // The driver branch keeps the page in a local variable that shadows the
                        // TempAssignment property, while the other branch stores it in the
                        // property.
                        ObservableCollection<Assignment> TempAssignment = new ObservableCollection<Assignment>(DriverSearchLoad?.Assignments ?? new List<Assignment>());

                        // IsDataEmpty describes only the page just fetched, so an empty later page
                        // sets it to true even when earlier results are still listed.
                        IsDataEmpty = !TempAssignment.Any();

                        if (!IsDataEmpty)
                        {
                            // Appends to the existing list, so paged results build up in the same
                            // collection.
                            SearchedAssignments = AddRange(SearchedAssignments, TempAssignment);
                            // IDs are assigned per fetched page, starting from 1 for each page.
                            SetAutomationIdsToOfferLoads(DriverSearchLoad);
                        }
                    }
                    else
                    {
                        SearchLoad = await _searchDataAccess.GetTenderedModelSearchedResults(SearchedEntityType,
                            PageIndex.ToString(), App.UserPersonaData?.UserType, SearchText);

                        // A null result or null Assignments becomes an empty page instead of
                        // throwing.
                        TempAssignment = new ObservableCollection<Assignment>(SearchLoad?.Assignments ?? new List<Assignment>());

                        IsDataEmpty = !TempAssignment.Any();

                        if (!IsDataEmpty)
                        {
                            SearchedAssignments = AddRange(SearchedAssignments, TempAssignment);
                            SetAutomationIdsToTenderedLoads(SearchLoad);
                        }
                    }
                }
                else
                {
                    App.DisplayNotConnectedAlert();
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and reported with a generic alert; PageIndex keeps its
                // incremented value and the list keeps what it had.
                IsBusy = false;
                _logWriter?.LogException(ex);
                App.displayService?.ShowAlert(TransportResource.Rx("Message"), TransportResource.Rx("Something_Went_Wrong"), TransportResource.Rx("Ok"));
            }
        }

        /// <summary>
        /// Adds/updates search source as per new changes
        /// </summary>
        /// <param name="itemSource">Current items</param>
        /// <param name="temp">Items to add</param>
        /// <returns>The updated items</returns>
        protected ObservableCollection<Assignment> AddRange(ObservableCollection<Assignment> itemSource, ObservableCollection<Assignment> temp)
        {
            // A null source is replaced by a new collection so the method can be called before any
            // results exist.
            if (itemSource == null)
            {
                itemSource = new ObservableCollection<Assignment>();
            }

            // Items are added one at a time to the same instance, which raises a
            // collection-changed event for each one.
            foreach (var item in temp)
            {
                itemSource.Add(item);
            }
            return itemSource;
        }

        /// <summary>
        /// Load next set of data
        /// </summary>
        private async Task LoadItems()
        {
            // More pages are requested only if every page so far was full: with LIMIT 20 and
            // PageIndex 2, 40 items fetches page 3, while 35 items means the last page was short
            // and stops paging.
            if (SearchedAssignments.Count == LIMIT * PageIndex)
            {
                IsBusy = true;
                await SearchListwithText();
                IsBusy = false;
            }
        }

        /// <summary>
        /// On cancel clicked
        /// </summary>
        /// <param name="obj">parameter</param>
        private void OnCancelClicked(object obj)
        {
            // Clears only the text; the results already listed stay until the next search or
            // option change.
            SearchText = string.Empty;
            IsCancelVisible = false;
        }

        /// <summary>
        /// On pull to refresh
        /// </summary>
        private async Task OnRefreshed()
        {
            // Refresh needs a connection, the same as a normal search.
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }

            IsListRefreshing = true;
            // A refresh re-runs the search only when the list is empty; with results already
            // shown, it just toggles the refreshing flag.
            if (SearchedAssignments.Count == 0)
            {
                if (!string.IsNullOrEmpty(SearchText))
                {
                    // This path skips the length and character checks that OnSearchTapped applies
                    // through CheckSearchTextFormat.
                    await PreSearchSetup();
                }
                else
                {
                    App.displayService?.ShowAlert(AppResource.Alert, TransportResource.Rx("Please_provide_some_Search_Text"),
                        TransportResource.Rx("Ok"));
                }
            }

            // Cleared after the await so the pull-to-refresh indicator stays visible while the
            // search runs.
            IsListRefreshing = false;
        }

        /// <summary>
        /// Set Automation Id for loads
        /// In search model
        /// </summary>
        /// <param name="tenderedLoads">Tendered Load</param>
        private void SetAutomationIdsToTenderedLoads(TenderModel tenderedLoads)
        {
            try
            {
                // Numbering counts only assignments that have an entity, so the IDs stay
                // consecutive even when some entries lack one, giving for example
                // "AID_Offered_Card1" and then "AID_Offered_Card2".
                int index = 1;
                foreach (Assignment model in tenderedLoads?.Assignments)
                {
                    if (model?.Entity != null)
                    {
                        model.Entity.CardAutomationId = string.Format("AID_Offered_Card{0}", index);
                        model.Entity.AID_ArrivalDate = string.Format("AID_Offered_ArrivalDate{0}", index);
                        model.Entity.AID_AssignmentID = string.Format("AID_Offered{0}", index);
                        model.Entity.AID_DepartureDate = string.Format("AID_Offered_DepartureDate{0}", index);
                        model.Entity.AID_OriginCity = string.Format("AID_Offered_Origin{0}", index);
                        model.Entity.AID_StopsCount = string.Format("AID_Offered_StopsCount{0}", index);
                        model.Entity.AID_DestinationCity = string.Format("AID_Offered_Destination{0}", index);
                        index++;
                    }
                }
            }
            catch (Exception ex)
            {
                IsBusy = false;
                _logWriter?.LogException(ex);
                App.displayService?.ShowAlert(TransportResource.Rx("Message"), TransportResource.Rx("Something_Went_Wrong"), TransportResource.Rx("Ok"));
            }
        }

        /// <summary>
        /// Set Automation Id for driver loads
        /// In search model
        /// </summary>
        /// <param name="searchedLoad">Load</param>
        private void SetAutomationIdsToOfferLoads(LoadModel searchedLoad)
        {
            try
            {
                // Follows the same per-page numbering from 1 as the tendered version, but uses the
                // driver prefixes and sets the extra driver-only fields.
                int index = 1;
                foreach (Assignment model in searchedLoad?.Assignments)
                {
                    if (model?.Entity != null)
                    {
                        model.Entity.AID_CardHeader_Grid = string.Format("AID_Driver_CardHeader{0}", index);
                        model.Entity.AID_RelayDriver = string.Format("AID_Driver_Relay{0}", index);
                        model.Entity.AID_RoundTrip = string.Format("AID_Driver_Round{0}", index);
                        model.Entity.AID_TeamDriver = string.Format("AID_Driver_Team{0}", index);
                        model.Entity.AID_Waiting = string.Format("AID_Driver_Waiting{0}", index);
                        model.Entity.CardAutomationId = string.Format("AID_Driver_Card{0}", index);
                        model.Entity.AID_ArrivalDate = string.Format("AID_Driver_ArrivalDate{0}", index);
                        model.Entity.AID_AssignmentID = string.Format("AID_Driver{0}", index);
                        model.Entity.AID_DepartureDate = string.Format("AID_Driver_DepartureDate{0}", index);
                        model.Entity.AID_OriginCity = string.Format("AID_Driver_Origin{0}", index);
                        model.Entity.AID_StopsCount = string.Format("AID_Driver_StopsCount{0}", index);
                        model.Entity.AID_DestinationCity = string.Format("AID_Driver_Destination{0}", index);
                        model.Entity.AID_ArrivalDate_Title = string.Format("AID_Driver_ArrivalDateTitle{0}", index);
                        model.Entity.AID_DepartureDate_Title = string.Format("AID_Driver_DepartureDateTitle{0}", index);
                        index++;
                    }
                }
            }
            catch (Exception ex)
            {
                IsBusy = false;
                _logWriter?.LogException(ex);
                App.displayService?.ShowAlert(TransportResource.Rx("Message"), TransportResource.Rx("Something_Went_Wrong"), TransportResource.Rx("Ok"));
            }
        }
        #endregion
        #region Public Methods

        public override void NavigatedTo(object parameter = null)
        {
            base.NavigatedTo(parameter);
            // Executing the command resets the tap counter every time the page is shown.
            IntializeClickedNumberCommand.Execute(null);
        }
        
        public override void PopTo(object parameter = null)
        {
            base.PopTo(parameter);
            // Re-runs NavigatedTo with the stored parameter, so returning to this page resets
            // state the same way as a fresh navigation.
            NavigatedTo(this.parameter);
        }
        #endregion
    }
}
