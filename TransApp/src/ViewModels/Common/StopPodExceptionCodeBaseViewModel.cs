/*
 * Lists the POD exception codes for a stop and lets the user pick one as a single-choice list. On
 * navigation with a "Stop" entry, GetPodExceptionCodes loads the codes from the service when
 * online or from the cached duty assignment when offline. It rebuilds the bound collection on the
 * UI thread, highlights the code that matches the current selection and defaults to the first code
 * when nothing is selected. The SelectedException getter re-colors every item each time it is
 * read, which keeps the highlight and radio icon in step with the selection.
 * CarrierPodContinuClickCmd sends the chosen code as a stop-level update and, on success, returns
 * to the stop details page for the user's type.
 */
using BrariNor.Xamarin.Core.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net.Http;
using System.Threading.Tasks;
using TransApp.DataManager.Interfaces;
using TransApp.Helper;
using TransApp.Model;
using TransApp.Model.OnDuty;
using TransApp.Utility;
using TransApp.Views.CarrierPersona;
using TransApp.Views.EmployeePersona;
using Xamarin.Forms;

namespace TransApp.ViewModels.Common
{
    /// <summary>
    /// Class holding the data for the base POD exception codes viewmodel.
    /// </summary>
    public class StopPodExceptionCodeBaseViewModel : StopDetailsBaseViewModel
    {
        /// <summary>
        /// Service interfaces
        /// </summary>
        protected readonly IStopDetailsDataAccess _stopDetailPageDataAccess;
        protected readonly IOnDutyDataAccess _onDutyPageDataAccess;

        /// <summary>
        /// Backing field of SelectedException; it is internal, so code that sets it directly skips
        /// the property-changed notification.
        /// </summary>
        internal PodExceptionCodes _selectedException;
        private ObservableCollection<PodExceptionCodes> _podExceptionCodes;

        /// <summary>
        /// Command execute to Save the POD exception Codes
        /// </summary>
        public TrackCommand CarrierPodContinuClickCmd { get; private set; }

        /// <summary>
        /// Constructor and binding the Common methods
        /// </summary>
        public StopPodExceptionCodeBaseViewModel()
        {
            _stopDetailPageDataAccess = IocHelper.Resolve<IStopDetailsDataAccess>();
            _onDutyPageDataAccess = IocHelper.Resolve<IOnDutyDataAccess>();
            // The command wraps OnStopPODSelectedAsync, which needs a selected code that has a
            // non-empty Code.
            CarrierPodContinuClickCmd = new TrackCommand(this, OnStopPODSelectedAsync);
        }

        /// <summary>
        /// Property binding the codes to listview
        /// </summary>
        public ObservableCollection<PodExceptionCodes> PodExceptionCodes
        {
            get => _podExceptionCodes;
            set
            {
                SetProperty(ref _podExceptionCodes, value);
            }
        }

        /// <summary>
        /// Property containing the selected code
        /// </summary>
        public PodExceptionCodes SelectedException
        {
            // Reading the property has a side effect: when a code is selected, every item in
            // PodExceptionCodes is repainted. The selected item gets the highlight color from the
            // Equals comparison and the filled radio icon by matching Description. If
            // PodExceptionCodes is null while a selection exists, the loop throws.
            get
            {
                if (_selectedException != null)
                {
                    foreach (var code in PodExceptionCodes)
                    {
                        code.BackgroundColor = _selectedException.Equals(code) ? GenericHelper.GetHexString((Color)Application.Current.Resources["SkyBlueGradientColor"]) : GenericHelper.GetHexString((Color)Application.Current.Resources["SurfaceColor"]);
                        code.IconPath = _selectedException.Description.Equals(code.Description) ? ImageConstants.Radio_Filled : ImageConstants.Radio_Empty;
                    }
                }
                return _selectedException;
            }
            set
            {
                if (_selectedException != value)
                {
                    _selectedException = value;
                }
                // The change is raised even when the value is unchanged, so bindings read the
                // getter again and the list is re-colored.
                OnPropertyChanged(nameof(SelectedException));
            }
        }

        /// <summary>
        /// Get Pod Exception Codes
        /// </summary>
        protected async Task GetPodExceptionCodes()
        {
            try
            {
                // Stays null when the cached assignment or its StopPODCodes is missing; in that
                // case the list is left untouched and no alert is shown.
                IList<PodExceptionCodes> podExceptionCodesList = null;
                if (App.IsConnected)
                {
                    var podExceptionCode = await _stopDetailPageDataAccess.GetPodExceptionCodesList();
                    podExceptionCodesList = podExceptionCode;
                }
                else
                {
                    podExceptionCodesList = App.OnDutyAssignmentDetails?.StopPODCodes;
                }

                if (podExceptionCodesList != null)
                {
                    // The bound collection is replaced on the UI thread; the method's task
                    // completes before this work runs, so exceptions raised here are not caught by
                    // the catch below.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        PodExceptionCodes = new ObservableCollection<PodExceptionCodes>();
                        foreach (var codes1 in podExceptionCodesList)
                        {
                            // Each code is copied into a new object with only Description and
                            // Code, so colors and icons start fresh for every load.
                            var codes = new PodExceptionCodes { Description = codes1.Description, Code = codes1.Code };
                            // A previous selection is matched by Description, not by reference,
                            // because the items are new objects. For example, a selected "Damaged"
                            // code stays highlighted after a reload.
                            if (SelectedException != null && SelectedException.Description == codes1.Description)
                            {
                                codes.BackgroundColor = GenericHelper.GetHexString((Color)Application.Current.Resources["SkyBlueGradientColor"]);
                                codes.IconPath = ImageConstants.Radio_Filled;
                            }
                            else
                            {
                                codes.BackgroundColor = GenericHelper.GetHexString((Color)Application.Current.Resources["SurfaceColor"]);
                                codes.IconPath = ImageConstants.Radio_Empty;
                            }
                           
                            PodExceptionCodes.Add(codes);
                        }

                        //Set default reason code`s property
                        if (SelectedException == null && PodExceptionCodes.Count > 0 && PodExceptionCodes[0] != null)
                        {
                            PodExceptionCodes[0].BackgroundColor = GenericHelper.GetHexString((Color)Application.Current.Resources["SkyBlueGradientColor"]);
                            PodExceptionCodes[0].IconPath = ImageConstants.Radio_Filled;
                            SelectedException = PodExceptionCodes[0];
                        }
                    });
                }
            }
            catch
            {
                ShowAlert(Localization.TransportResource.Rx("Failed"), Localization.TransportResource.Rx("Something_Went_Wrong"), Localization.TransportResource.Rx("Ok"));
                IsBusy = false;
                // An empty collection is set so the list shows no items instead of stale ones.
                PodExceptionCodes = new ObservableCollection<PodExceptionCodes>();
            }
        }

        /// <summary>
        /// To Update pod exception code to carrier and   navigate to details page
        /// </summary>
        private async Task OnStopPODSelectedAsync()
        {
            try
            {
                // Without a code, the user gets a "not selected" alert and no request is sent.
                if (!string.IsNullOrEmpty(SelectedException?.Code))
                {
                    // A stop-level update: the shipment list is null and the exception code is
                    // attached to the stop itself.
                    UpdatePodStatusModel model = new UpdatePodStatusModel
                    {
                        EntityType = "Stop",
                        ShipmentsList = null,
                        StopID = CurrentStop?.StopID,
                        StopLevelExceptionCode = SelectedException?.Code,
                        UserID = App.UserPersonaData?.EntityCode
                    };

                    HttpResponseMessage response = await _onDutyPageDataAccess.UpdatePodStatus(model);
                    // A null response and a non-success status both show the same
                    // "Operation_Failed" alert.
                    if (response != null && response.IsSuccessStatusCode)
                    {
                        // Only the "Carrier" and "Employee" user types navigate; any other type
                        // stays on this page after a successful update.
                        if (App.UserPersonaData?.UserType == "Carrier")
                        {
                            await NavigationHelper.PopToPageInStack(IocHelper.Resolve<CarrierStopDetailsPage>());
                        }
                        else
                        {
                            if (App.UserPersonaData?.UserType == "Employee")
                            {
                                await NavigationHelper.PopToPageInStack(IocHelper.Resolve<EmployeeStopDetailsPage>());
                            }
                        }
                    }
                    else
                    {
                        ShowAlert(Localization.TransportResource.Rx("Failed"), Localization.TransportResource.Rx("Operation_Failed"), Localization.TransportResource.Rx("Ok"));
                    }
                }
                else
                {
                    ShowAlert(string.Empty, Localization.TransportResource.Rx("POD_Code_NotSelected"), Localization.TransportResource.Rx("Ok"));
                }
            }
            catch (Exception ex)
            {
                _logWriter.LogException(ex);
                ShowAlert(Localization.TransportResource.Rx("Failed"), Localization.TransportResource.Rx("Operation_Failed"), Localization.TransportResource.Rx("Ok"));
                IsBusy = false;
            }
        }

        #region Page Navigation
        /// <summary>
        /// called when page is navigated
        /// </summary>
        /// <param name="parameter"></param>
        public override async void NavigatedTo(object parameter = null)
        {
            // async void: the caller does not wait for the codes to load, and the method returns
            // early when there is no parameter.
            base.NavigatedTo(parameter);
            if (parameter == null)
            {
                return;
            }
            var navigationParameter = parameter as Dictionary<string, object>;

            // Only a dictionary with a "Stop" entry triggers the load; other parameters leave the
            // list unchanged.
            if (navigationParameter != null && navigationParameter.ContainsKey("Stop"))
            {
                CurrentStop = navigationParameter["Stop"] as Stop;
                await GetPodExceptionCodes();
            }

        }
        #endregion Page Navigation
    }
}
