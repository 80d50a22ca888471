/*
 * Shows an on-duty bar whose tap, when the app is connected, asks the resolved HomeViewModel to
 * open the current stop's on-duty page and then sets the partially completed assignment flags to
 * false.
 */
using System;
using TransApp.Helper;
using TransApp.ViewModels;
using BrariNor.Xamarin.Core.DependencyInjection;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TransApp.Views.ViewComponents
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NavigationBarForOnDuty : ContentView
    {
        HomeViewModel _viewModel;
        public NavigationBarForOnDuty()
        {
            InitializeComponent();

            // One resolved instance serves both as binding context and as the tap handler's
            // navigation target.
            BindingContext = _viewModel = IocHelper.Resolve<HomeViewModel>();
        }

        private void OnDutyBarClicked(object sender, EventArgs e)
        {
            // When offline, a tap only shows the alert, so both navigation and the flag reset are
            // skipped.
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }

            _viewModel.NavigateToCurrentStopOnDutyPage();

            GenericHelper.EnableOrDisable_PartiallyCompletedAssignment_Flags(false);
        }
    }
}
