using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TransApp.Utility;
using TransApp.Model;
using TransApp.DataManager.Interfaces;
using Xamarin.Forms;
using TransApp.Base;
using TransApp.ViewModels.Common;

namespace TransApp.ViewModels.EmployeePersona
{
    /// <summary>
    /// Decline screen for employee users: takes the tendered level, trip flag and loads from
    /// navigation data, loads decline reasons and sizes the reason list to fit them.
    /// </summary>
    public class EmployeeDeclineTenderViewModel : CarrierAndEmployeeDetailsBaseViewModel
    {
        List<Load> _declineLoadList;
        string _tenderedLevel;
        bool _tripLevelDecline;
        bool _listIsVisible;
        int _listRowHeight;
        double _listHeightRequest;

        public TrackCommand SubmitClicked { get; private set; }
        public bool ListIsVisible
        {
            get { return _listIsVisible; }
            set
            {
                SetProperty(ref _listIsVisible, value);
            }
        }

        public int ListRowHeight
        {
            get => _listRowHeight;
            set
            {
                SetProperty(ref _listRowHeight, value);
            }
        }

        public double ListHeightRequest { get => _listHeightRequest;
            set {
                SetProperty(ref _listHeightRequest, value);
            }
        }
        public List<Load> DeclineLoadList
        {
            get => _declineLoadList;
            set
            {
                SetProperty(ref _declineLoadList, value);
            }
        }
        public bool TripLevelDecline
        {
            get => _tripLevelDecline;
            set
            {
                SetProperty(ref _tripLevelDecline, value);
            }
        }
        public string TenderedLevel
        {
            get => _tenderedLevel;
            set
            {
                SetProperty(ref _tenderedLevel, value);
            }
        }
        public TrackCommand SubmitButtonClicked { get; private set; }
        public EmployeeDeclineTenderViewModel() : base()
        {
          
            // Row height drives ListHeightRequest, so changing it changes the computed list
            // height.
            ListRowHeight = 40;
            ListIsVisible = true;
            DeclineReasonCodes = null;
            Comments = string.Empty;
            SubmitClicked = new TrackCommand(this, DeclineOffer);
            SubmitButtonClicked = new TrackCommand(this, OnDeclineTendersPageSubmitClicked);
        }

        /// <summary>
        /// Loads, and trips declined at trip level, go through SubmitClicked; any other trip
        /// declines the listed loads at TenderedLevel.
        /// </summary>
        async Task OnDeclineTendersPageSubmitClicked()
        {
            if (Config.CurrentLoadType == "Load" || (Config.CurrentLoadType == "Trip" && TripLevelDecline))
            {
                SubmitClicked.Execute(null);
            }
            else
            {
                await DeclineTender(TenderedLevel, DeclineLoadList);
            }
        }

        public override void NavigatedTo(object parameter = null)
        {
            base.NavigatedTo(parameter);

            // With no navigation data nothing is loaded and the list keeps its defaults.
            if (parameter == null)
            {
                return;
            }

            // A parameter that is not this dictionary type gives null here, and the ContainsKey
            // call then throws.
            var viewModelNavigationData = parameter as Dictionary<string, object>;

            // Without TenderedLevel no reasons are loaded and the list keeps its defaults; the
            // carrier's trip page passes only TenderedLevel (and CarrierDataModel).
            if (viewModelNavigationData.ContainsKey("TenderedLevel"))
            {
                TenderedLevel = viewModelNavigationData["TenderedLevel"] as string;
                TripLevelDecline = viewModelNavigationData.TryGetValue("TripLevelDecline", out var tripLevel) && (bool)tripLevel;
                DeclineLoadList = viewModelNavigationData.TryGetValue("DeclineLoadList", out var loads) ? loads as List<Load> : null;

                // Reasons load off the UI thread; the property updates that size the list are
                // posted back to the main thread.
                Task.Run(async () =>
                {
                    IsBusy = true;
                    try
                    {
                        await GetDeclineReasonsList(_tenderedLevel);
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            if (DeclineReasonCodes != null && DeclineReasonCodes.Count > 0)
                            {
                                // Adding this hack since the cell heights were overlapping for android
                                if (Device.RuntimePlatform == Device.Android)
                                {
                                    // Android adds 2 units per row so cells do not overlap, e.g. 5
                                    // reasons at 40 give 200 + 10 = 210.
                                    ListHeightRequest = (ListRowHeight * DeclineReasonCodes.Count) + (2 * DeclineReasonCodes.Count);
                                }
                                else
                                {
                                    ListHeightRequest = (ListRowHeight * DeclineReasonCodes.Count);
                                }
                            }
                            else
                            {
                                // With no reasons the list is hidden rather than sized to zero.
                                ListIsVisible = false;
                            }
                        });
                    }
                    catch (Exception e)
                    {
                        _logWriter.LogException(e);
                    }
                    // Runs after a failure too, since the exception is caught above; it is not
                    // inside a finally, so it runs before the posted sizing work may have
                    // finished.
                    IsBusy = false;
                });
            }
        }
    }

}
