/*
 * Lets the user pick a dock commitment slot by tapping frames. Each tap copies the frame's slot
 * label text and bound SlotModel into the view model, then highlights that frame and clears the
 * highlight from the one tapped before. The previously selected frame is kept between taps, and
 * the constructor seeds it with the exact-match frame when that frame is shown.
 */
using System;
using TransApp.ViewModels.EmployeePersona;
using TransApp.Base;
using TransApp.Views.CustomControls;
using TransApp.Model.DockCommitment;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TransApp.Views.EmployeePersona
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmployeeSelectDockCommitmentSlotPage : TransApp.Base.BaseContentPage
    {
        /// <summary>
        /// Also the binding context, but it is assigned only outside test runs.
        /// </summary>
        private EmployeeSelectDockCommitmentViewModel _viewModel;

        /// <summary>
        /// Remembered so the next tap can restore this frame's border and shadow.
        /// </summary>
        private Frame previousSelectedFrame;
        public EmployeeSelectDockCommitmentSlotPage(EmployeeSelectDockCommitmentViewModel viewModel)
        {
            if (!App.IsTestProject)
            {
                InitializeComponent();

                BindingContext = _viewModel = viewModel;

                if (_viewModel.ExactMatchIsVisible)
                {
                    // Needed for the case where we have an exact match slot, but we do not want to select
                    // another slot. The last one clicked (after the exact match slot) would stay highlighted
                    this.previousSelectedFrame = exactMatch;
                }
            }
        }

        private void Frame_Tapped(object sender, EventArgs e)
        {
            var selectedFrame = sender as Frame;

            if (selectedFrame != null)
            {
                // Null if the frame has no label named lblSlot.
                var selectedFrameLabelText = selectedFrame?.Content?.FindByName<Label>("lblSlot")?.Text;

                _viewModel.SelectedSlot = selectedFrameLabelText;
                // Null when the frame's binding context is not a SlotModel.
                _viewModel.TappedSlot = selectedFrame.BindingContext as SlotModel;

                selectedFrame.BorderColor = Color.FromHex("#00A9E0");
                selectedFrame.HasShadow = true;

                // Tapping the same frame again keeps its highlight instead of removing it.
                if (this.previousSelectedFrame != null && this.previousSelectedFrame != selectedFrame)
                {
                    this.previousSelectedFrame.BorderColor = Color.FromRgba(0, 0, 0, 0.10f);
                    this.previousSelectedFrame.HasShadow = false;
                }
                this.previousSelectedFrame = selectedFrame;
            }
        }
    }
}
