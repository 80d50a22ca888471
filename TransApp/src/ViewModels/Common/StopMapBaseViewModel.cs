/*
 * Shows a map of the current stop on a page reached through navigation. NavigatedTo reads the stop
 * coordinates and the stop from the navigation dictionary and copies the coordinates into
 * currentStopLocation. It then calls ShowMapLocations, which builds the map in the background and
 * publishes it through MapView for binding. IsBusy is raised while the map is built and cleared
 * once it is ready or has failed.
 */
using BrariNor.Xamarin.Core.DependencyInjection;
using System.Collections.Generic;
using System.Threading.Tasks;
using TransApp.CustomControls;
using TransApp.DataManager.Interfaces;
using TransApp.Model;
using TransApp.Model.HomePage;
using TransApp.Utility;
using TransApp.Views.CustomControls;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace TransApp.ViewModels.Common
{
    /// <summary>
    ///  Class holding the MapData for Common Stop Map
    /// </summary>
    public class StopMapBaseViewModel : StopDetailsBaseViewModel
    {
        /// <summary>
        /// Pin source for ShowMapLocations; it must be set before that method runs, as NavigatedTo
        /// does.
        /// </summary>
        protected StopLocation currentStopLocation;
        protected View _mapView;
        protected ILogWriter logWriter;
        /// <summary>
        /// property holds Mapview of each stop/shipment
        /// </summary>
        public View MapView
        {
            get => _mapView;
            set
            {
                SetProperty(ref _mapView, value);
            }
        }

        /// <summary>
        /// Constructor for StopMapBaseViewModel
        /// </summary>
        public StopMapBaseViewModel()
        {
            // Resolved from the container so that failures inside the background map task can be
            // logged.
            logWriter = IocHelper.Resolve<ILogWriter>();
        }

        /// <summary>
        /// Show Map between stops
        /// </summary>
        protected void ShowMapLocations()
        {
            try
            {
                IsBusy = true;

                // Fire-and-forget: the method returns at once and the map is built on a
                // thread-pool thread, so this outer try only catches failures in starting the
                // task.
                Task.Run(async () =>
                  {
                    try
                    {
                        // A single red pin at the current stop, with its title as both label and
                        // address.
                        List<CustomPin> pins = new List<CustomPin>();
                        var pickUpLocation = new CustomPin
                        {
                            Label = currentStopLocation.title,
                            Address = currentStopLocation.title,
                            Position = new Position(currentStopLocation.Lat, currentStopLocation.Lon),
                            PinIconColor = Color.Red
                        };
                        pins.Add(pickUpLocation);

                        var map = await CustomMaps.GetMap(pins);
                        MapView = map;
                        // IsBusy is cleared on both the success and the failure path, so the busy
                        // indicator does not stay up after an error.
                        IsBusy = false;
                    }
                    catch (System.Exception taskEx)
                    {
                        logWriter.WriteError(taskEx, true, nameof(ShowMapLocations));
                        IsBusy = false;
                    }
                  });
            }
            catch (System.Exception ex)
            {
                logWriter.WriteError(ex, true, nameof(ShowMapLocations));
                IsBusy = false;
            }
        }   

        #region PageNavigation
        /// <summary>
        /// Page Navigation
        /// </summary>
        /// <param name="parameter">NavigationData</param>
        public override void NavigatedTo(object parameter = null)
        {
            base.NavigatedTo(parameter);
            if (parameter == null)
            {
                return;
            }
            var navigationParameter = parameter as Dictionary<string, object>;
            // Both keys are required; if either is missing, nothing is set and no map is drawn.
            if (navigationParameter.ContainsKey("StopCoordinates") && navigationParameter.ContainsKey("CurrentStop"))
            {
                CurrentStopCoOrdinates = navigationParameter["StopCoordinates"] as StopLocation;
                CurrentStop = navigationParameter["CurrentStop"] as Stop;

                // Optional flag; when it is absent, ShowEntityIdView keeps its current value.
                if (navigationParameter.ContainsKey("ShowEntityIdView"))
                {
                    ShowEntityIdView = (bool)navigationParameter["ShowEntityIdView"];
                }

                currentStopLocation = CurrentStopCoOrdinates;
                ShowMapLocations();
            }
        }

        #endregion PageNavigation
    }
}
