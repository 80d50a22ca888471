/*
 * Shows a partially completed assignment's stops in a bindable layout, each drawn as a
 * StopDetailView inside a tappable ContentView. A tap checks connectivity, reads the tapped item's
 * stop ID label and passes it to the view model.
 */
using System;
using TransApp.Base;
using TransApp.ViewModels;
using TransApp.Views.ViewComponents;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TransApp.Views.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PartiallyCompletedAssignmentDetailsPage : BaseContentPage
    {
        private readonly PartiallyCompletedAssignmentDetailsViewModel _viewModel;

        public PartiallyCompletedAssignmentDetailsPage(PartiallyCompletedAssignmentDetailsViewModel viewModel)
        {
            InitializeComponent();
            // The same view model is the binding source and handles stop taps.
            BindingContext = _viewModel = viewModel;
            // Must run after InitializeComponent, which creates stopsLayout.
            BindableLayout.SetItemTemplate(stopsLayout, CreateStopDetailTemplate());
        }

        private DataTemplate CreateStopDetailTemplate()
        {
            return new DataTemplate(() =>
            {
                var tapGesture = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
                tapGesture.Tapped += OnStopItemClicked;
                var stopDetailView = new StopDetailView { AutomationId = "AID_StopDetailView" };
                var contentView = new ContentView { Content = stopDetailView };
                // The gesture is on the wrapper, so OnStopItemClicked receives the ContentView as
                // sender.
                contentView.GestureRecognizers.Add(tapGesture);
                return contentView;
            });
        }

        private async void OnStopItemClicked(object sender, EventArgs e)
        {
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }
            var contentView = sender as ContentView;
            if (contentView == null)
            {
                return;
            }
            // If the label is not found, a null ID is still passed on.
            var lblStopID = contentView.Content?.FindByName<Label>("lblStopID")?.Text;
            await _viewModel.OnStopItemClicked(lblStopID);
        }
    }
}
