/*
 * Displays driver assignments as tappable cards, asks for more items when the last one scrolls
 * into view, and opens the matching detail page for a tapped card. The host binds ItemsSource and
 * LoadItemsCommand. The view's own BindingContext is mirrored into ParentContext, which is read as
 * a DriverBasicSearchViewModel when a card is tapped. A tap passes a connectivity check and a
 * click-count gate, then finds the assignment by the card's load label text and plays a short
 * scale animation. It then sets shared Config values (title, load or trip id, type, flags) before
 * pushing the page chosen by the assignment's localized status.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using BrariNor.Xamarin.Core.DependencyInjection;
using TransApp.Localization;
using TransApp.Model;
using TransApp.ViewModels;
using TransApp.Views.CustomControls;
using TransApp.Views.Pages;
using Xamarin.Forms;

namespace TransApp.Views.ViewComponents
{
    public partial class DriverSearchItemsListView : ContentView
    {
        /// <summary>
        /// Setting this forwards the value to the inner SearchList through
        /// OnItemsSourcePropertyChanged; the getter returns only what was set here, not
        /// SearchList's current source.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create("ItemsSource", typeof(IEnumerable), typeof(DriverSearchItemsListView), default, BindingMode.OneWay, propertyChanged: OnItemsSourcePropertyChanged);
        /// <summary>
        /// OneWayToSource: values flow from this view to the bound source and never back.
        /// </summary>
        public static readonly BindableProperty SelectedItemProperty =
            BindableProperty.Create("SelectedItem", typeof(object), typeof(DriverSearchItemsListView), default, BindingMode.OneWayToSource);
        /// <summary>
        /// Run by SearchList_ItemAppearing with a null parameter when the last item appears.
        /// </summary>
        public static readonly BindableProperty LoadItemsCommandProperty =
            BindableProperty.Create("LoadItemsCommand", typeof(ICommand), typeof(DriverSearchItemsListView), default, BindingMode.OneWay);
        public static readonly BindableProperty DetailsCommandProperty =
            BindableProperty.Create("DetailsCommand", typeof(ICommand), typeof(DriverSearchItemsListView), default, BindingMode.OneWay);
        public static readonly BindableProperty IsFromSearchViewModelProperty =
            BindableProperty.Create("IsFromSearchViewModel", typeof(bool), typeof(DriverSearchItemsListView), default, BindingMode.OneWay);
        /// <summary>
        /// Bound in the constructor to this view's own BindingContext, so it follows whatever
        /// context the view inherits or is given.
        /// </summary>
        public static readonly BindableProperty ParentContextProperty =
            BindableProperty.Create("ParentContext", typeof(object), typeof(DriverSearchItemsListView), default, BindingMode.OneWay, propertyChanged: OnParentContextPropertyChanged);

        /// <summary>
        /// Items source changed.
        /// </summary>
        /// <param name="bindable">Bindable.</param>
        /// <param name="oldValue">Old value.</param>
        /// <param name="newValue">New value.</param>
        private static void OnItemsSourcePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var customView = (DriverSearchItemsListView)bindable;
            // A null source is ignored, so SearchList keeps showing its previous items rather than
            // clearing.
            if (newValue != null)
            {
                customView.SearchList.ItemsSource = newValue as System.Collections.IEnumerable;
            }
        }

        public ICommand LoadItemsCommand
        {
            get => (ICommand)GetValue(LoadItemsCommandProperty);
            set => SetValue(LoadItemsCommandProperty, value);
        }

        public ICommand DetailsCommand
        {
            get => (ICommand)GetValue(DetailsCommandProperty);
            set => SetValue(DetailsCommandProperty, value);
        }

        public bool IsFromSearchViewModel
        {
            get => (bool)GetValue(IsFromSearchViewModelProperty);
            set => SetValue(IsFromSearchViewModelProperty, value);
        }

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        public object ParentContext
        {
            get
            {
                return GetValue(ParentContextProperty);
            }
            set
            {
                SetValue(ParentContextProperty, value);
            }
        }

        private static void OnParentContextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (newValue != oldValue && newValue != null)
            {
                (bindable as DriverSearchItemsListView).ParentContext = newValue;
            }
        }

        public DriverSearchItemsListView()
        {
            InitializeComponent();
            // The binding source is this view itself, so ParentContext tracks BindingContext
            // changes; SelectedItem_Tapped relies on it holding a DriverBasicSearchViewModel.
            SetBinding(ParentContextProperty, new Binding("BindingContext", source: this));
            // Wires incremental loading: every item that scrolls into view is checked against the
            // last item.
            SearchList.ItemAppearing += SearchList_ItemAppearing;
        }

        /// <summary>
        /// SearchList itemAppearing event handler.
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event args</param>
        private void SearchList_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            // Incremental loading works only when the source is an
            // ObservableCollection<Assignment>; any other source type yields null and nothing is
            // loaded.
            var items = SearchList.ItemsSource as ObservableCollection<Assignment>;
            // An empty collection returns early, which also keeps items[items.Count - 1] below
            // from indexing -1.
            if (items?.Count == 0)
            {
                return;
            }

            // Triggers only for the last element by reference: with 20 items, the item at index 19
            // appearing runs LoadItemsCommand, while items 0 to 18 do nothing.
            if (items != null && e.Item == items[items.Count - 1])
            {
                LoadItemsCommand?.Execute(null);
            }
        }

        /// <summary>
        /// Selected Item Tapped event handler.
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event args</param>
        private async void SelectedItem_Tapped(object sender, EventArgs e)
        {
            // With no connection the user gets an alert and nothing else runs, so no commands fire
            // and no Config values change.
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }
            var searchView = ParentContext as DriverBasicSearchViewModel;
            // Proceeds only while NumberofClick is 0; any other count makes the tap a no-op.
            if (searchView.NumberofClick == 0)
            {
                searchView.SelectedItemClickCommand?.Execute(null);
                searchView.SearchScreenTappedCommand?.Execute(null);

                var card = sender as Frame;

                // The card's lblLoadId label text is the key: it selects the assignment whose
                // LoadIDText equals it exactly, and later decides between trip and load titles.
                var loadIdText = card.FindByName<Label>("lblLoadId").Text;
                var selectedItemDetails = (BindingContext as DriverBasicSearchViewModel).DriverSearchLoad.Assignments?.FirstOrDefault(t => t.Entity.LoadIDText.Equals(loadIdText))?.Entity;
                // The tapped frame's own binding context supplies the Assignment used by the
                // partially completed branch.
                var selectedAssignment = (sender as ElevatedFrame).BindingContext as Assignment;

                // Navigation happens only when an assignment in DriverSearchLoad matched the label
                // text; otherwise the tap ends after the two commands above.
                if (!card.Equals(null) && selectedItemDetails != null)
                {
                    // Press feedback: the card shrinks to 95% over 35 ms, then returns to full
                    // size over 35 ms, and navigation waits until both steps finish.
                    await Task.Run(async () =>
                    {
                        await card.ScaleTo(0.95, 35, Easing.CubicOut);
                        await card.ScaleTo(1, 35, Easing.CubicIn);
                    });

                    await NavigateToNextPage(selectedItemDetails, loadIdText, selectedAssignment);
                }
            }
        }

        /// <summary>
        /// Navigate to clicked Load or Trip details page
        /// </summary>
        /// <returns>Returns navigation task</returns>
        private async Task NavigateToNextPage(Entity selectedItemDetails, string loadIdText, Assignment selectedAssignment)
        {
            // Status is matched case-insensitively against localized resource strings; a status
            // outside the three handled groups makes this method do nothing.
            if (selectedItemDetails.TranslatedDriverAssignmentStatus.Equals(TransportResource.Rx("Offered"), StringComparison.OrdinalIgnoreCase) || selectedItemDetails.TranslatedDriverAssignmentStatus.Equals(TransportResource.Rx("Accepted"), StringComparison.OrdinalIgnoreCase))
            {
                // Only Offered versus Accepted changes the title; both otherwise follow the same
                // steps.
                var isOffered = selectedItemDetails.TranslatedDriverAssignmentStatus.Equals(TransportResource.Rx("Offered"), StringComparison.OrdinalIgnoreCase);
                Config.LoadOrTripDetailPageTitle = GetNextPageTitle(loadIdText, isOffered, selectedItemDetails);
                Helper.GenericHelper.SetTeamAndRelay_WorkflowRelated_Flags(selectedItemDetails);

                await App.navigationService.PushAsync(IocHelper.Resolve<TripDetailPage>());
                // Set only after PushAsync completes, not before the page is pushed.
                Config.CanEditAttachments = false;
            }
            else if (selectedItemDetails.TranslatedDriverAssignmentStatus.Equals(TransportResource.Rx("Home_PartiallyCompletedText"), StringComparison.OrdinalIgnoreCase))
            {
                // The id source follows the assignment's EntityType: for "Load" it is LoadID, for
                // any other value TripID; a null assignment leaves both Config values null.
                Config.CurrentLoadType = selectedAssignment?.EntityType;
                Config.CurrentLoadOrTripId = Config.CurrentLoadType == "Load" ? selectedAssignment?.Entity?.LoadID : selectedAssignment?.Entity?.TripID;
                // The partially completed flags are switched on before the page is pushed.
                Helper.GenericHelper.EnableOrDisable_PartiallyCompletedAssignment_Flags(true);
                Helper.GenericHelper.SetTeamAndRelay_WorkflowRelated_Flags(selectedAssignment?.Entity);
                await App.navigationService.PushAsync(IocHelper.Resolve<PartiallyCompletedAssignmentDetailsPage>());
            }
            else if (selectedItemDetails.TranslatedDriverAssignmentStatus.Equals(TransportResource.Rx("Completed"), StringComparison.OrdinalIgnoreCase))
            {
                // Unlike the Offered and Accepted branch, attachments are editable here and
                // IsCompletedAssignment is set, the latter only after the push completes.
                Config.LoadOrTripDetailPageTitle = GetNextPageTitleForCompleted(loadIdText, selectedItemDetails);
                Config.CanEditAttachments = true;
                await App.navigationService.PushAsync(IocHelper.Resolve<TripDetailPage>());
                Config.IsCompletedAssignment = true;
            }
        }

        /// <summary>
        /// Get Next Page Title.
        /// </summary>
        /// <param name="loadOrTripId">Load Or TripId</param>
        /// <param name="isOffered">Whether load or trip is offered</param>
        private string GetNextPageTitle(string loadOrTripId, bool isOffered, Entity selectedLoadOrTrip)
        {
            try
            {
                string headerText = string.Empty;
                // The trip word is tested first, so a text containing both localized words takes
                // the trip branch; text with neither returns an empty title and leaves Config
                // unchanged.
                if (loadOrTripId.Contains(TransportResource.Rx("Trip")))
                {
                    if (isOffered)
                    {
                        headerText = TransportResource.Rx("TripDetail_OfferedTrip_PageTitle");
                    }
                    else
                    {
                        headerText = TransportResource.Rx("TripDetail_AcceptedTrip_PageTitle");
                    }

                    // Null-conditional access stores a null id when the entity is missing instead
                    // of throwing.
                    Config.CurrentLoadOrTripId = selectedLoadOrTrip?.TripID;
                    Config.CurrentLoadType = "Trip";
                }
                else if (loadOrTripId.Contains(TransportResource.Rx("Load")))
                {
                    if (isOffered)
                    {
                        headerText = TransportResource.Rx("TripDetail_OfferedLoad_PageTitle");
                    }
                    else
                    {
                        headerText = TransportResource.Rx("TripDetail_AcceptedLoad_PageTitle");
                    }

                    Config.CurrentLoadOrTripId = selectedLoadOrTrip?.LoadID;
                    Config.CurrentLoadType = "Load";
                }

                return headerText;
            }
            catch (Exception ex)
            {
                // Any exception is logged, an alert is shown without awaiting it, and null is
                // returned as the title, which the caller still assigns to Config.
                Helper.GenericHelper.LogExceptionInAppCenter(ex);
                Application.Current.MainPage.DisplayAlert(TransportResource.Rx("Message"), TransportResource.Rx("Something_Went_Wrong"), TransportResource.Rx("Ok"));
                return null;
            }
        }

        /// <summary>
        /// Get the Completed Title
        /// </summary>
        /// <returns>Title</returns>
        /// <param name="loadOrTripId">Load or TripId</param>
        private string GetNextPageTitleForCompleted(string loadOrTripId, Entity selectedLoadOrTrip)
        {
            try
            {
                string headerText = string.Empty;
                // This matches the localized words for "Trip" and "Load". A null entity throws here
                // and ends in the catch block.
                if (loadOrTripId.Contains(TransportResource.Rx("Trip")))
                {
                    headerText = TransportResource.Rx("TripDetail_CompletedTrip_PageTitle");
                    Config.CurrentLoadOrTripId = selectedLoadOrTrip.TripID;
                    Config.CurrentLoadType = "Trip";
                }
                else if (loadOrTripId.Contains(TransportResource.Rx("Load")))
                {
                    headerText = TransportResource.Rx("TripDetail_CompletedLoad_PageTitle");
                    Config.CurrentLoadOrTripId = selectedLoadOrTrip.LoadID;
                    Config.CurrentLoadType = "Load";
                }

                // Returns an empty string, as GetNextPageTitle does, when neither localized word
                // is found.
                return headerText;
            }
            catch (Exception ex)
            {
                // Same fallback as GetNextPageTitle: log, unawaited alert, null title.
                Helper.GenericHelper.LogExceptionInAppCenter(ex);
                Application.Current.MainPage.DisplayAlert(TransportResource.Rx("Message"), TransportResource.Rx("Something_Went_Wrong"), TransportResource.Rx("Ok"));
                return null;
            }
        }
    }
}
