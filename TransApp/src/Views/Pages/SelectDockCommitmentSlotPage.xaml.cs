/*
 * Lets the user pick a dock commitment slot: tapping a slot frame copies its label text and bound
 * SlotModel into the view model, then moves the highlight from the previous frame to this one. If
 * the exact-match frame is visible at construction, it counts as the first selection, so the next
 * tap clears its highlight.
 */
using System;

using TransApp.Base;
using TransApp.Views.CustomControls;
using TransApp.ViewModels;
using Xamarin.Essentials;
using TransApp.Model.DockCommitment;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Frame = Xamarin.Forms.Frame;

namespace TransApp.Views.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectDockCommitmentSlotPage : BaseContentPage
    {
        private readonly SelectDockCommitmentViewModel _viewModel;
        /// <summary>
        /// Holds the highlighted frame so the next tap can reset it.
        /// </summary>
        private Frame previousSelectedFrame;
        public SelectDockCommitmentSlotPage(SelectDockCommitmentViewModel viewModel)
        {
            // Returning here skips InitializeComponent, so _viewModel stays null and the page has
            // no controls.
            if (App.IsTestProject)
                return;

            InitializeComponent();
            BindingContext = _viewModel = viewModel;

            if (_viewModel.ExactMatchIsVisible)
            {
                previousSelectedFrame = exactMatch;
            }
        }
        private void Frame_Tapped(object sender, EventArgs e)
        {
            var frame = sender as Frame;
            if (frame != null)
            {
                // Null if the frame has no content or no child named lblSlot.
                var selectedSlot = frame?.Content?.FindByName<Label>("lblSlot")?.Text;

                _viewModel.SelectedSlot = selectedSlot;
                _viewModel.TappedSlot = frame.BindingContext as SlotModel;

                // Highlights the selected slot
                frame.BorderColor = App.PrimaryColor;
                frame.HasShadow = true;

                // When the same frame is tapped again, the reset is skipped so it stays
                // highlighted.
                if (previousSelectedFrame != null && previousSelectedFrame != frame)
                {
                    // Restores a faint black border at 10% opacity.
                    previousSelectedFrame.BorderColor = Color.FromRgba(0, 0, 0, 0.1);
                    previousSelectedFrame.HasShadow = false;
                }
                previousSelectedFrame = frame;
            }
        }
    }
}
