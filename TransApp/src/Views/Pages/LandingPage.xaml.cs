/*
 * Code-behind for a landing page with Offered and Accepted tabs. Each tap handler enlarges and
 * bolds the chosen tab label, shrinks the other, stores the choice in App.IsOfferedTabSelected and
 * hands the switch to HomeViewModel. OnAppearing awaits the view model's in-progress activity,
 * then restyles the labels from that stored flag so the selection survives navigation.
 * GetNextPageTitle picks a detail-page title and writes the current load or trip status, id and
 * type into shared Config fields. OnSizeAllocated swaps between a gradient and a flat background
 * by orientation.
 */
using System;
using BrariNor.Xamarin.Core.Analytics;
using BrariNor.Xamarin.Core.DependencyInjection;
using TransApp.Base;
using TransApp.Localization;
using TransApp.Model;
using TransApp.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TransApp.Views.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LandingPage : BaseContentPage
    {
        // Holds the view model for the page
        private readonly HomeViewModel _viewModel;
        public LandingPage(HomeViewModel viewModel)
        {
            // In a test project the page skips XAML initialisation and leaves _viewModel unset.
            if (!App.IsTestProject)
            {
                InitializeComponent();
                IsBackButtonDisabled = true;
                BindingContext = _viewModel = viewModel;
                // Popup activities are loaded before Popup is read on the next line and placed
                // into popupView.
                _viewModel.LoadPopupActivities();
                popupView.Content = _viewModel.Popup;
            }
        }

        /// <summary>
        /// Returns the page title of the next on the basis of the load/trip
        /// </summary>
        /// <returns></returns>
        private string GetNextPageTitle(string loadOrTripId, bool isOffered, Entity selectedLoadOrTrip)
        {
            // Returned unchanged when the id contains neither localized marker, so the caller gets
            // an empty title and Config is not touched.
            string page = string.Empty;
            try
            {
                // The trip marker is checked first, so an id containing both markers takes the
                // trip branch. For example, an id containing the localized "Trip" text with
                // isOffered true yields the offered-trip title, status "Offered", type "Trip" and
                // the entity's TripID.
                if (loadOrTripId.Contains(TransportResource.Rx("Trip")))
                {
                    if (isOffered)
                    {
                        page = TransportResource.Rx("TripDetail_OfferedTrip_PageTitle");
                        Config.CurrentLoadStatus = "Offered";
                    }
                    else
                    {
                        page = TransportResource.Rx("TripDetail_AcceptedTrip_PageTitle");
                        Config.CurrentLoadStatus = "Accepted";
                    }
                    // A null selectedLoadOrTrip stores a null id rather than throwing.
                    Config.CurrentLoadOrTripId = selectedLoadOrTrip?.TripID;
                    Config.CurrentLoadType = "Trip";
                }
                else if (loadOrTripId.Contains(TransportResource.Rx("Load")))
                {
                    if (isOffered)
                    {
                        page = TransportResource.Rx("TripDetail_OfferedLoad_PageTitle");
                        Config.CurrentLoadStatus = "Offered";
                    }
                    else
                    {
                        page = TransportResource.Rx("TripDetail_AcceptedLoad_PageTitle");
                        Config.CurrentLoadStatus = "Accepted";
                    }
                    Config.CurrentLoadOrTripId = selectedLoadOrTrip?.LoadID;
                    Config.CurrentLoadType = "Load";
                }
            }
            catch (Exception ex)
            {
                // A null loadOrTripId makes Contains throw, which lands here: the exception is
                // logged if an analytics factory resolves, and the method returns null instead of
                // a title.
                IocHelper.Resolve<IAnalyticsFactory>()?.LogException(ex, null);
                return null;
            }
            return page;
        }

        /// <summary>
        /// Invoked when the Accepted Tab is clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Accepted_Tab_Tapped(object sender, EventArgs e)
        {
            // Kept on App so OnAppearing can restore this tab's styling when the page is shown
            // again.
            App.IsOfferedTabSelected = false;
            //Accepted tab is selected,
            //Increase the font size and make it bold
            lbl_Accpeted_Tab.FontSize = (double)Application.Current.Resources["font18"];
            lbl_Accpeted_Tab.FontAttributes = FontAttributes.Bold;

            //Offered tab is not selected,
            //Decrease the font size and make it regular
            lbl_Offered_Tab.FontSize = (double)Application.Current.Resources["font16"];
            lbl_Offered_Tab.FontAttributes = FontAttributes.None;
            _viewModel.OnAcceptedTabClicked();
        }

        /// <summary>
        /// Invoked when the Offered Tab is clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Offered_Tab_Tapped(object sender, EventArgs e)
        {
            App.IsOfferedTabSelected = true;
            //Offered tab is selected,
            //Increase the font size and make it bold
            lbl_Offered_Tab.FontSize = (double)Application.Current.Resources["font18"];
            lbl_Offered_Tab.FontAttributes = FontAttributes.Bold;

            //Accepted tab is not selected,
            //Decrease the font size and make it regular
            lbl_Accpeted_Tab.FontSize = (double)Application.Current.Resources["font16"];
            lbl_Accpeted_Tab.FontAttributes = FontAttributes.None;
            _viewModel.OnOfferedTabClicked();
        }
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            // Awaited first, so the tab styling and the duty and data calls below run only after
            // the in-progress activity lookup finishes.
            await _viewModel.GetInProgressDriverActivity();
            if (App.IsOfferedTabSelected)
            {
                //Populate offered tab
                lbl_Accpeted_Tab.FontSize = (double)Application.Current.Resources["font16"];
                lbl_Accpeted_Tab.FontAttributes = FontAttributes.None;
                lbl_Offered_Tab.FontSize = (double)Application.Current.Resources["font18"];
                lbl_Offered_Tab.FontAttributes = FontAttributes.Bold;
            }
            else
            {
                //Populate Accepted tab
                lbl_Accpeted_Tab.FontSize = (double)Application.Current.Resources["font18"];
                lbl_Accpeted_Tab.FontAttributes = FontAttributes.Bold;
                lbl_Offered_Tab.FontSize = (double)Application.Current.Resources["font16"];
                lbl_Offered_Tab.FontAttributes = FontAttributes.None;
            }
            _viewModel.CheckDriverOnDuty();
            _viewModel.GetDataOnAppearing();

            // The two icons are set as opposites, so exactly one shows, chosen by the view model's
            // flag after the calls above.
            NavBar.ShowActivityIcon = _viewModel.flag;
            NavBar.ShowInactiveActivityIcon = !_viewModel.flag;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            //Offered tab is disselected,
            //Decrease the font size and make it regular
            lbl_Offered_Tab.FontSize = (double)Application.Current.Resources["font16"];
            lbl_Offered_Tab.FontAttributes = FontAttributes.None;
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            // Equal width and height count as portrait. For example, 800 by 400 is landscape,
            // giving a transparent gradient over a flat primary background.
            if (width > height)
            {
                // Landscape
                stack_gradient.StartColor = Color.Transparent;
                stack_gradient.EndColor = Color.Transparent;
                stack_main.BackgroundColor = App.PrimaryColor;
            }
            else
            {
                // Portrait
                stack_gradient.StartColor = App.PrimaryColor;
                stack_gradient.EndColor = App.PrimaryVariantColor;
                stack_main.BackgroundColor = Color.Transparent;
            }
        }

    }
}
