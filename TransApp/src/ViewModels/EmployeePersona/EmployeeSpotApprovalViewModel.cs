/*
 * Spot approvals page model that shows a web page. The constructor reads the page URL from the
 * platform services' GenericKeys under Config.SpotApprovalURL and marks the page busy. The
 * navigated command clears the busy flag once the view reports that navigation happened. A missing
 * key leaves SpotApprovalSource null.
 */
using System;
using TransApp.Base;
using BrariNor.Xamarin.Core.BYPlatformServices;
using TransApp.Utility;
using TransApp.Localization;

namespace TransApp.ViewModels.EmployeePersona
{
    public class EmployeeSpotApprovalViewModel : BaseViewModel
    {

        private string _spotApprovalSource;
        private string _pageTitle;

        private readonly IBYPlatformServices _platformServcies;

        #region Commands

        public TrackCommand SpotApprovalPageNavigatedCommand
        {
            get;
            private set;
        }

        #endregion

        #region Properties

        public string SpotApprovalSource
        {
            get { return _spotApprovalSource; }
            set { SetProperty(ref _spotApprovalSource, value); }
        }

        public string PageTitle
        {
            get { return _pageTitle; }
            set { SetProperty(ref _pageTitle, value); }
        }

        #endregion

        public EmployeeSpotApprovalViewModel(IBYPlatformServices platformServices)
        {
            try
            {
                // The command is created first, so it exists even if the URL lookup below throws.
                SpotApprovalPageNavigatedCommand = new TrackCommand(this, OnSpotApprovalPageNavigated);

                IsBusy = true;
                PageTitle = TransportResource.Rx("Spot_Approvals_Title");
                _platformServcies = platformServices;
                // With the key present, IsBusy stays true until SpotApprovalPageNavigatedCommand
                // runs; with the key missing, nothing here clears it.
                if (_platformServcies.GenericKeys.ContainsKey(Config.SpotApprovalURL))
                {
                    string url = _platformServcies.GenericKeys[Config.SpotApprovalURL];
                    IsBusy = true;
                    SpotApprovalSource = url;
                }
                else
                {
                    SpotApprovalSource = null;
                }

            }
            catch (Exception ex)
            {
                // If the lookup throws, the error is logged and the busy flag is cleared here.
                _logWriter.LogException(ex);
                IsBusy = false;
            }

        }

        private void OnSpotApprovalPageNavigated()
        {
            IsBusy = false;
        }
    }
}
