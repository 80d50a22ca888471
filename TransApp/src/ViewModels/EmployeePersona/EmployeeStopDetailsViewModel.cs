/*
 * Employee stop details screen. GetPageDataAsync reloads the stop by ID, keeps the display status
 * shown before the reload, and builds the more-options popup on first load through the static
 * event. It then refreshes section visibility, the shipment count, dock commitment visibility and
 * the remaining properties. NavigatedTo hands off to the base stop-details handling, and PopTo
 * replays it with the stored parameter field.
 */
using System;
using System.Threading.Tasks;
using TransApp.DataManager.Interfaces;
using TransApp.Helper;
using TransApp.Localization;
using TransApp.Model;
using TransApp.ViewModels.Common;
using Xamarin.Forms;
using static TransApp.ViewModels.Common.StopDetailsBaseViewModel;
using TransApp.Views.ViewComponents;

namespace TransApp.ViewModels.EmployeePersona
{
    public class EmployeeStopDetailsViewModel : CarrierAndEmployeeStopDetailsBaseViewModel
    {
        /// <summary>
        /// Static event: every instance subscribes, and removes its handler once its popup has
        /// been built.
        /// </summary>
        public static event EventHandler<string> LoadMorePopupEvent;
        public EmployeeStopDetailsViewModel(IStopDetailsDataAccess stopDetailsDataAccess, IOnDutyDataAccess onDutyDataAccess) : base(stopDetailsDataAccess, onDutyDataAccess)
        {
            InitializeStopDetailsPageCommands();           
            IsBusy = false;
            // Instances subscribe in the constructor and unsubscribe after the first load.
            LoadMorePopupEvent += LoadMorePopup;
        }

        /// <summary>
        /// This runs on every instance still subscribed whenever any instance raises the event. It
        /// builds the popup on the raising instance passed as viewModel, wires that popup's close
        /// icon, and sets this instance's PopupView to this instance's own Popup.
        /// </summary>
        void LoadMorePopup(object viewModel, string stopType)
        {
            EmployeeStopDetailsViewModel model = viewModel as EmployeeStopDetailsViewModel;
            if ( model != null)
            {
                LoadStopDetailsPageMorePopup(model);
                model.Popup.CloseIconClicked += model.CloseIconClicked;                
                PopupView = Popup;
            }
        }

        public async override Task GetPageDataAsync(string stopId)
        {
            // The status is read before the fetch because the returned stop replaces CurrentStop,
            // so CurrentStop must already be set when this is called.
            string stopStatus = CurrentStop.DisplayStatus;            

            // Busy is turned on only if it was off; the finally block turns it off whenever it is
            // on, also when the fetch fails.
            if(!IsBusy)
            {
                IsBusy = !IsBusy;
            }

            try
            {
                CurrentStop = await _stopDetailsDataAccess.GetStopDetailsByStopId(stopId);
                CurrentStop.DisplayStatus = stopStatus;
                SetAddressFields();
                // Only an instance with no popup yet raises the event, and afterwards it removes
                // only its own handler.
                if (Popup == null )
                {
                    LoadMorePopupEvent?.Invoke(this, CurrentStop?.StopType);
                    LoadMorePopupEvent -= LoadMorePopup;
                }            
                await CheckStopSectionsVisibility();                   
                ShipmentsCount = GetShipmentsCount(CurrentStop);
                SetDockCommitmentSectionVisibility();           
                InitAllProperties(CurrentStop);
            }
            finally
            {
                if (IsBusy)
                {
                    IsBusy = !IsBusy;
                }
            }
        }


        public override void NavigatedTo(object parameter = null)
        {
            base.NavigatedTo(parameter);
            OnNavigatedToStopDetailsPage(parameter);
        }

        /// <summary>
        /// Replaying NavigatedTo with the stored parameter field reloads the stop details after
        /// returning to this page.
        /// </summary>
        public override void PopTo(object parameter = null)
        {
            base.PopTo(parameter);
            NavigatedTo(this.parameter);
        }
    }
}
