/*
 * Drives a bar shown while on duty. At construction its label is built from a localized title, the
 * translated on-duty load type and the on-duty load or trip id in Config. Two bindable booleans
 * show or hide the info and arrow icons through their change callbacks. A tap uses the same
 * booleans to choose between pushing the trip detail page and asking the trip details view model
 * to go to the current stop, with an offline or online call depending on App.IsConnected.
 */
using System;
using BrariNor.Xamarin.Core.DependencyInjection;
using TransApp.Helper;
using TransApp.Localization;
using TransApp.ViewModels;
using TransApp.Views.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TransApp.Views.ViewComponents
{
    public partial class OnDutyBarView : ContentView
    {
        /// <summary>
        /// Defaults to false with two-way binding; on change, ShowInfoIconPropertyChanged sets
        /// icon_info's visibility.
        /// </summary>
        private static readonly BindableProperty ShowInfoIconProperty =
            BindableProperty.Create("ShowInfoIcon", typeof(bool), typeof(ContentView), false, BindingMode.TwoWay, null, ShowInfoIconPropertyChanged);

        public bool ShowInfoIcon
        {
            get { return (bool)GetValue(ShowInfoIconProperty); }
            set
            {
                // Equal values skip SetValue, so no change callback runs.
                if (ShowInfoIcon != value)
                {
                    SetValue(ShowInfoIconProperty, value);
                }
            }
        }

        private static readonly BindableProperty ShowArrowIconProperty =
            BindableProperty.Create("ShowArrowIcon", typeof(bool), typeof(ContentView), false, BindingMode.TwoWay, null, ShowArrowIconPropertyChanged);

        public bool ShowArrowIcon
        {
            get { return (bool)GetValue(ShowArrowIconProperty); }
            set
            {
                if (ShowArrowIcon != value)
                {
                    SetValue(ShowArrowIconProperty, value);
                }
            }
        }

        public OnDutyBarView()
        {
            InitializeComponent();

            // Set only once, so later changes to the on-duty values in Config do not refresh the
            // label.
            lblPageName.Text = TransportResource.Rx("OnDuty_Title") + " - " + GenericHelper.HandleTranslationToLoadType(Config.CurrentOnDutyLoadType) + " " + Config.OnDutyLoadOrTripId;
        }

        private static void ShowInfoIconPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // Bindables that are not an OnDutyBarView are ignored.
            var onDutyBarView = bindable as OnDutyBarView;
            if (onDutyBarView != null)
            {
                onDutyBarView.icon_info.IsVisible = (bool)newValue;
            }
        }

        private static void ShowArrowIconPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var onDutyBarView = bindable as OnDutyBarView;
            if (onDutyBarView != null)
            {
                onDutyBarView.icon_arrow.IsVisible = (bool)newValue;
            }
        }

        private void OnDutyBarTapped(object sender, EventArgs e)
        {
            // The info icon is checked first, so when both flags are true only the detail page is
            // opened.
            if (ShowInfoIcon)
            {
                Config.LoadOrTripDetailPageTitle = TransportResource.Rx("Current") + " " + GenericHelper.HandleTranslationToLoadType(Config.CurrentOnDutyLoadType);
                // The on-duty id is copied into the current id before the detail page is resolved
                // and pushed.
                Config.CurrentLoadOrTripId = Config.OnDutyLoadOrTripId;
                // The push is not awaited, so the flag call below runs without waiting for
                // navigation.
                App.navigationService.PushAsync(IocHelper.Resolve<TripDetailPage>());
            }
            else if (ShowArrowIcon)
            {
                var viewModel = IocHelper.Resolve<TripDetailsViewModel>();
                // If the view model cannot be resolved, the tap navigates nowhere.
                if(viewModel != null)
                {
                    if (!App.IsConnected)
                    {
                        viewModel.NavigateToCurrentStopOnDutyPage_Offline();
                    }
                    else
                    {
                        viewModel.NavigateToCurrentStopOnDutyPage();
                    }
                }
            }
            // Runs after either branch, and also when neither icon is shown.
            GenericHelper.EnableOrDisable_PartiallyCompletedAssignment_Flags(false);
        }
    }
}
