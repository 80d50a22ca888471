/*
 * Shows or hides dock controls on a map page as the user drags vertically: either a
 * create-dock-commitment button with a not-authorized label, or a dock-appointment layout. The
 * constructor binds a resolved OnDutyViewModel, and the pan handler opens the controls when a drag
 * starts, then keeps or hides them depending on the last drag direction.
 */
using System;
using BrariNor.Xamarin.Core.DependencyInjection;
using TransApp.ViewModels;
using System.Linq;
using TransApp.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TransApp.Views.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OnDutyMapPage : BaseContentPage
    {
        private readonly OnDutyViewModel _viewModel;

        public OnDutyMapPage()
        {
            // In test runs this returns before InitializeComponent, so _viewModel stays null and
            // no controls exist.
            if (App.IsTestProject) return;
            InitializeComponent();
            IsBackButtonDisabled = true;
            BindingContext = _viewModel = IocHelper.Resolve<OnDutyViewModel>();
        }

        /// <summary>
        /// Holds 1 after an upward drag (negative TotalY) and -1 after a downward one; it is never
        /// reset between pans.
        /// </summary>
        int swipeDirection = 0;
        private void PanGestureRecognizer_PanUpdated(object sender, PanUpdatedEventArgs e)
        {
            switch (e.StatusType)
            {
                case GestureStatus.Started:
                    if (_viewModel.ShowDockCommitment)
                    {
                        // The button stays visible if it already was, or appears when CREATE is
                        // permitted; the label shows otherwise.
                        btnCreateDockCommit.IsVisible = btnCreateDockCommit.IsVisible || App.UserPersonaData.ServerParameters.DOCK_COMMITMENT_OPTIONS.Contains("CREATE");
                        lbl_Not_Authorized.IsVisible = !btnCreateDockCommit.IsVisible;
                    }
                    else if (_viewModel.ShowDockAppointment)
                    {
                        dockAppointmentLayout.IsVisible = true;
                    }
                    break;

                case GestureStatus.Running:

                    // Only the sign of the cumulative offset counts, so a TotalY of -30 gives 1.
                    swipeDirection = e.TotalY < 0 ? 1 : -1;

                    break;

                case GestureStatus.Completed:

                    if (_viewModel.ShowDockCommitment)
                    {
                        // An upward drag keeps the permitted control showing; a downward drag
                        // hides both the button and the label.
                        btnCreateDockCommit.IsVisible = swipeDirection > 0 && App.UserPersonaData.ServerParameters.DOCK_COMMITMENT_OPTIONS.Contains("CREATE");
                        lbl_Not_Authorized.IsVisible = swipeDirection > 0 && !btnCreateDockCommit.IsVisible;
                    }
                    else if (_viewModel.ShowDockAppointment)
                    {
                        dockAppointmentLayout.IsVisible = swipeDirection > 0;
                    }
                    break;

            }
        }
    }
}
