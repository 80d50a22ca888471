using BrariNor.Xamarin.Core.Analytics;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TransApp.Base;
using TransApp.DataManager.Interfaces;
using TransApp.Localization;
using TransApp.Model.Carrier;

namespace TransApp.ViewModels.Common
{
    /// <summary>
    /// Class holding the data for Tender Charges details
    /// </summary>
    public class TenderedBaseViewModel : BaseViewModel
    {
        protected readonly IFreightChargesDataAccess _FreightChargesDataAccess;

        /// <summary>
        /// instance for logging error/messages in Appcenter
        /// </summary>
        private readonly IAnalyticsFactory _LogWriter;

        /// <summary>
        /// Data containing the freight charges
        /// </summary>
        private TenderedModel model;

        //This is a parent viewmodel class where we write all the common binding logic.
        private string _loadId;
        private string _titleText;

        /// <summary>
        /// Constructor performing all the bindings
        /// </summary>
        public TenderedBaseViewModel(IFreightChargesDataAccess _freightChargesDataAccess, IAnalyticsFactory logWriter)
        {
            _FreightChargesDataAccess = _freightChargesDataAccess;
            _LogWriter = logWriter;
        }

        /// <summary>
        /// Property holding the viewmodle data of TenderedModel
        /// </summary>
        public TenderedModel Model
        {
            get => model;
            set
            {
                SetProperty(ref model, value);
            }
        }

        /// <summary>
        /// Property containing the load id in string format
        /// </summary>
        public string LoadID
        {
            get => _loadId;
            set
            {
                SetProperty(ref _loadId, value);
            }
        }

        /// <summary>
        /// Property containing the Title of the page in string format
        /// </summary>
        public string TitleText
        {
            get => _titleText;
            set
            {
                SetProperty(ref _titleText, value);
            }
        }

        /// <summary>
        /// To get Freight Charges of a ShipmentID
        /// </summary>
        public async Task GetCharges(string loadId)
        {
            try
            {
                Model = await _FreightChargesDataAccess.GetFreightCharges(loadId);
                // The display label is the Config.Load prefix and the ID joined by a space, e.g.
                // prefix "Load" and ID 123 give "Load 123". A null result from the service throws
                // here and is handled below as a failure.
                Model.LoadId = $"{Config.Load} {loadId}";
            }
            catch (Exception ex)
            {
                ShowAlert(TransportResource.Rx("Alert"), TransportResource.Rx("something_went_wrong_label"), TransportResource.Rx("Ok"));
                // An empty model replaces a failed result so the bindings have an object to read.
                Model = new TenderedModel();
                _LogWriter.LogException(ex);
            }
        }

        #region Page Navigation

        /// <summary>
        /// To perfrom action on Page Navigation
        /// </summary>
        /// <param name="parameter">Data used on page navigation</param>
        public override void NavigatedTo(object parameter = null)
        {
            base.NavigatedTo(parameter);
            if (parameter == null)
            {
                return;
            }
            var data = parameter as Dictionary<string, object>;
            if (data != null)
            {
                IsBusy = true;
                // The load is queued on the UI thread; LoadID and TitleText are set from inside it,
                // and GetCharges runs even when no LoadID was passed.
                Xamarin.Forms.Device.BeginInvokeOnMainThread(async () =>
                {
                    if (data.ContainsKey("LoadID"))
                    {
                        LoadID = data["LoadID"] as string;
                    }
                    if (data.ContainsKey("TitleText"))
                    {
                        TitleText = data["TitleText"] as string;
                    }

                    await GetCharges(LoadID);
                    IsBusy = false;
                });
            }
        }

        #endregion Page Navigation
    }
}
