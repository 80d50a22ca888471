/*
 * Carrier stop details view model that loads a stop by id and builds its "more" popup lazily
 * through a static event. The constructor sets up commands, clears IsBusy and subscribes to the
 * event. GetPageDataAsync fetches the stop and keeps the earlier display status. While PopupView
 * is still null, it raises the event and unsubscribes. It then updates section visibility,
 * shipment count and properties. PopTo replays NavigatedTo with the stored parameter.
 */
using System;
using Xamarin.Forms;
using System.Threading.Tasks;
using TransApp.Utility;
using TransApp.Helper;
using TransApp.Model;
using TransApp.DataManager.Interfaces;
using System.Runtime.CompilerServices;
using TransApp.ViewModels.Common;
using System.Diagnostics.CodeAnalysis;
using BrariNor.Xamarin.Core;
using TransApp.Views.ViewComponents;

namespace TransApp.ViewModels.CarrierPersona
{
    public class CarrierStopDetailsViewModel : CarrierAndEmployeeStopDetailsBaseViewModel
    {
        /// <summary>
        /// Static event: every constructed instance subscribes, and removes its handler once its
        /// popup has been built.
        /// </summary>
        public static event EventHandler<string> LoadMorePopupEvent;

        #region Constructor
        public CarrierStopDetailsViewModel(IStopDetailsDataAccess stopDetailsDataAccess, IOnDutyDataAccess onDutyDataAccess) :
            base(stopDetailsDataAccess, onDutyDataAccess)
        {
            InitializeStopDetailsPageCommands();
            IsBusy = false;
            LoadMorePopupEvent += LoadMorePopup;
        }
        #endregion

        #region Event handlers
        /// <summary>
        /// Because the event is static, this handler runs on every subscribed instance. It builds
        /// the popup and hooks the close handler on the sender, then copies the handling instance's
        /// own Popup into its PopupView.
        /// </summary>
        void LoadMorePopup(object viewModel, string stopType)
        {
            if (viewModel is CarrierStopDetailsViewModel carrierViewModel)
            {
                LoadStopDetailsPageMorePopup(carrierViewModel);
                carrierViewModel.Popup.CloseIconClicked += carrierViewModel.CloseIconClicked;
                PopupView = Popup;
            }
        }
        #endregion

        #region Public Methods
        public override async Task GetPageDataAsync(string stopId)
        {
            // Read before the fetch, because the fetched stop replaces CurrentStop and its
            // DisplayStatus is restored from this value. CurrentStop must be non-null on entry.
            var stopStatus = CurrentStop.DisplayStatus;
            // Sets IsBusy to true only when it is false; the finally block clears it even if the
            // fetch throws.
            if (!IsBusy)
                IsBusy = !IsBusy;
            try
            {
                CurrentStop = await _stopDetailsDataAccess.GetStopDetailsByStopId(stopId);
                CurrentStop.DisplayStatus = stopStatus;
                SetAddressFields();

                if (PopupView == null)
                {
                    //Set Only when needed. 
                    LoadMorePopupEvent?.Invoke(this, CurrentStop?.StopType);
                    // Removes only this instance's handler, so later loads skip popup building
                    // once PopupView is set.
                    LoadMorePopupEvent -= LoadMorePopup;
                }

                await CheckStopSectionsVisibility();
                ShipmentsCount = GetShipmentsCount(CurrentStop);
                SetDockCommitmentSectionVisibility();
                InitAllProperties(CurrentStop);
            }
            finally
            {
                if (IsBusy) IsBusy = !IsBusy;
            }
        }

        public override void NavigatedTo(object parameter = null)
        {
            base.NavigatedTo(parameter);
            OnNavigatedToStopDetailsPage(parameter);
        }

        public override void PopTo(object parameter = null)
        {
            base.PopTo(parameter);
            // Replays navigation with the base-held parameter, so the stop reloads after a page
            // above is popped.
            NavigatedTo(this.parameter);
        }
        #endregion
    }
}
