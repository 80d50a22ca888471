/*
 * Lets the user pick a dock slot by tapping its frame. The tap writes the slot's text and model
 * into the view model and moves the highlight from the previous frame to the tapped one.
 */
using System;
using TransApp.Base;
using TransApp.ViewModels.CarrierPersona;
using TransApp.Model.DockCommitment;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TransApp.Views.CarrierPersona
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CarrierSelectDockCommitmentSlotPage : BaseContentPage
    {
        private readonly CarrierSelectDockCommitmentViewModel _viewModel;
        /// <summary>
        /// The frame currently drawn as selected. It starts as the exact-match frame when that
        /// frame is shown, so the first tap elsewhere clears its highlight.
        /// </summary>
        private Frame previousSelectedFrame;

        public CarrierSelectDockCommitmentSlotPage(CarrierSelectDockCommitmentViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = _viewModel = viewModel;
            if (_viewModel.ExactMatchIsVisible)
            {
                previousSelectedFrame = exactMatch;
            }
        }

        /// <summary>
        /// The tapped slot becomes the selection and its frame is outlined; the previous one is cleared.
        /// </summary>
        private void Frame_Tapped(object sender, EventArgs e)
        {
            if (sender is Frame frame)
            {
                // Reads the label named lblSlot inside the frame; if that label is absent,
                // SelectedSlot becomes null.
                _viewModel.SelectedSlot = frame.Content?.FindByName<Label>("lblSlot")?.Text;
                _viewModel.TappedSlot = frame.BindingContext as SlotModel;
                frame.BorderColor = App.PrimaryColor;
                frame.HasShadow = true;
                // Tapping the same frame again skips the reset, so that frame keeps its highlight.
                if (previousSelectedFrame != null && previousSelectedFrame != frame)
                {
                    previousSelectedFrame.BorderColor = Color.FromRgba(0, 0, 0, 0.1);
                    previousSelectedFrame.HasShadow = false;
                }
                previousSelectedFrame = frame;
            }
        }
    }
}
