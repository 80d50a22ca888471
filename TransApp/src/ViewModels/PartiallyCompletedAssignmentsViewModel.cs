/*
 * Lists the partially completed assignments and opens the one the user taps. NavigatedTo, and
 * PopTo through it, executes PCAssignmentsRefreshed. That fetches the list from the home page data
 * access into PartiallyCompletedAssignments and sets IsPCAssignmentsListRefreshing while waiting.
 * A tap stores the entity type and load or trip ID in Config, sets the workflow flags and pushes
 * PartiallyCompletedAssignmentDetailsPage. The details view model's constructor reads
 * Config.CurrentLoadType, so Config must be set before the push.
 */
using BrariNor.Xamarin.Core.DependencyInjection;
using System.Threading.Tasks;
using TransApp.Base;
using TransApp.Utility;
using TransApp.DataManager.Interfaces;
using TransApp.Model;
using TransApp.Helper;
using TransApp.Views.Pages;

/// <summary>
/// This class will handle all partially completed assignments
/// </summary>

namespace TransApp.ViewModels
{
    public class PartiallyCompletedAssignmentsViewModel : BaseViewModel
    {
        #region Fields

        private bool _isPCAssignmentsListRefreshing;
        private readonly IHomePageDataAccess _homeDataAccess;

        #endregion

        #region Commands
        /// <summary>
        /// TrackCommand used for calling pull to refresh on partially completed assignments list
        /// </summary>

        public TrackCommand PCAssignmentsRefreshed { get; private set; }

        #endregion

        #region Properties

        /// <summary>
        /// Boolean to Indicate if list in PartiallyCompletedAssignmentsPage is refreshing
        /// </summary>
        public bool IsPCAssignmentsListRefreshing
        {
            get => _isPCAssignmentsListRefreshing;
            set => SetProperty(ref _isPCAssignmentsListRefreshing, value);
        }

        private LoadModel _partiallyCompletedAssignments;
        /// <summary>
        /// Model used to display list of partially completed assignments
        /// </summary>
        public LoadModel PartiallyCompletedAssignments
        {
            get => _partiallyCompletedAssignments;
            set => SetProperty(ref _partiallyCompletedAssignments, value);
        }

        #endregion

        #region Constructors

        public PartiallyCompletedAssignmentsViewModel(IHomePageDataAccess homePageDataAccess)
        {
            _homeDataAccess = homePageDataAccess;
            // The same command serves pull to refresh and the automatic fetch on navigation.
            PCAssignmentsRefreshed = new TrackCommand(this, GetPartiallyCompletedAssignmentsData);
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Invoked on item tap of Assignment list item
        /// Navigate to PartiallyCompletedAssignmentDetailsPage
        /// </summary>
        internal async Task OnAssignmentTapped(Assignment selectedAssignment)
        {
            // When offline, nothing in Config changes and no page is pushed.
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }

            // A null assignment sets both the type and the ID to null and still navigates.
            Config.CurrentLoadType = selectedAssignment?.EntityType;
            // Only the type "Load" takes LoadID; any other type takes TripID. For example, a
            // "Trip" assignment stores Entity.TripID.
            if (GenericHelper.AreEqual(Config.CurrentLoadType, "Load"))
            {
                Config.CurrentLoadOrTripId = selectedAssignment?.Entity?.LoadID;
            }
            else
            {
                Config.CurrentLoadOrTripId = selectedAssignment?.Entity?.TripID;
            }

            // This is the same flag call the details view model makes in its NavigatedTo, so the
            // flags are on before that page is built.
            GenericHelper.EnableOrDisable_PartiallyCompletedAssignment_Flags(true);
            // The team and relay flags come from the tapped entity, so they change on every tap.
            GenericHelper.SetTeamAndRelay_WorkflowRelated_Flags(selectedAssignment?.Entity);

            await App.navigationService.PushAsync(IocHelper.Resolve<PartiallyCompletedAssignmentDetailsPage>(), null);
        }
        #endregion

        #region Async Helpers

        /// <summary>
        /// Method to get Partially Completed Assignments Data
        /// </summary>
        private async Task GetPartiallyCompletedAssignmentsData()
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }

            // The flag is true only around the awaited fetch, and the list is replaced with the
            // whole returned model.
            IsPCAssignmentsListRefreshing = true;
            PartiallyCompletedAssignments = await _homeDataAccess.GetPartiallyCompletedAssignments();
            IsPCAssignmentsListRefreshing = false;
        }

        #endregion

        #region Lifecycle

        public override void NavigatedTo(object parameter = null)
        {
            base.NavigatedTo(parameter);
            // The fetch goes through the command, so navigating here does the same work as a pull
            // to refresh.
            PCAssignmentsRefreshed.Execute(null);
        }

        public override void PopTo(object parameter = null)
        {
            base.PopTo(parameter);
            // A pop back to this page runs NavigatedTo again, so the list is fetched again.
            NavigatedTo(this.parameter);
        }
        #endregion
    }
}
