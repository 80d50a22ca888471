namespace TransApp.ViewModels.EmployeePersona
{
    using System;
    using Base;
    using BrariNor.Xamarin.Core.DependencyInjection;
    using DataManager.Interfaces;
    using Helper;
    using ViewModels.Common;
    using Views.EmployeePersona;
    using Localization;
    using Model;
    using Utility;
    using Views.Pages;
    using Xamarin.Forms;

    /// <summary>
    /// Employee Basic Search View Model
    /// </summary>
    public class EmployeeBasicSearchViewModel : BasicSearchBaseViewModel
    {
        #region Constructor
        public EmployeeBasicSearchViewModel()
        {
            // The command passes the tapped Assignment to OnItemSelected.
            SelectedItemClickCommand = new TrackCommand<Assignment>(this, OnItemSelected);
        }
        #endregion

        #region Events
        private void OnItemSelected(Assignment assignmentItem)
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }
            // Only the first tap since the counter was last reset navigates. Further taps are
            // ignored until numberOfTapped returns to zero.
            if (numberOfTapped == 0)
            {
                OnScreenTapped(null);
                numberOfTapped++;
                if (assignmentItem != null)
                {
                    Config.CurrentLoadOrTrip = assignmentItem.Entity;
                    // LoadID is used when present. An empty or null LoadID falls back to TripID.
                    var loadOrTripId = !string.IsNullOrEmpty(assignmentItem.Entity?.LoadID) ? assignmentItem.Entity.LoadID : assignmentItem.Entity.TripID;
                    Config.CurrentLoadOrTrip = assignmentItem.Entity;
                    var assignmentEntityType = assignmentItem.EntityType;
                    if (!string.IsNullOrEmpty(assignmentEntityType))
                    {
                        // Any entity type other than "Load" opens the trip details page.
                        if (GenericHelper.AreEqual(assignmentEntityType, "Load"))
                        {
                            Config.CurrentLoadType = "Load";
                            Config.CurrentLoadOrTripId = loadOrTripId;
                            // A NavigationalStatus other than Execution or Planned leaves
                            // CarrierTripDetailType at its previous value. That value is then sent
                            // as AcceptedOrTenderedTrip.
                            if (assignmentItem.Entity.NavigationalStatus.Equals("Execution"))
                            {
                                Config.CarrierTripDetailType = "Execution";
                            }
                            else if (assignmentItem.Entity.NavigationalStatus.Equals("Planned"))
                            {
                                Config.CarrierTripDetailType = "Planned";
                            }
                            var viewPage = IocHelper.Resolve<EmployeeLoadDetailsPage>();
                            var navigationParameters = new System.Collections.Generic.Dictionary<string, object>
                                    {
                                        { "LoadOrTripID", loadOrTripId },
                                        { "AcceptedOrTenderedTrip", Config.CarrierTripDetailType },
                                        { "OperationalStatus", assignmentItem.Entity.CurrentOperationalStatus },
                                    };
                            // The push is not awaited, so this handler returns before the page
                            // appears.
                            App.navigationService.PushAsync(viewPage, navigationParameters);
                        }
                        else
                        {
                            Config.CurrentLoadType = "Trip";
                            Config.CurrentLoadOrTripId = loadOrTripId;
                            if (assignmentItem.Entity.NavigationalStatus.Equals("Execution"))
                            {
                                Config.CarrierTripDetailType = "Execution";
                            }
                            else if (assignmentItem.Entity.NavigationalStatus.Equals("Planned"))
                            {
                                Config.CarrierTripDetailType = "Planned";
                            }
                            var viewPage = IocHelper.Resolve<EmployeeTripDetailsPage>();
                            var navigationParameters = new System.Collections.Generic.Dictionary<string, object>
                                    {
                                        { "LoadOrTripID", loadOrTripId },
                                        { "AcceptedOrTenderedTrip", Config.CarrierTripDetailType },
                                        { "OperationalStatus", assignmentItem.Entity.CurrentOperationalStatus },
                                    };
                            App.navigationService.PushAsync(viewPage, navigationParameters);
                        }
                    }
                    else
                    {
                        // With no entity type nothing navigates, so the counter is reset to accept
                        // another tap.
                        numberOfTapped = 0;
                    }
                }
            }
        }
        #endregion
    }
}
