/*
 * Code-behind for a page that shows load or trip attachments. The constructor loads the XAML
 * layout and binds it to the supplied view model. Header taps are passed to that view model as the
 * tapped attachment group.
 */
using System;
using TransApp.Base;
using TransApp.Model;
using TransApp.Views.ViewComponents;
using TransApp.ViewModels.EmployeePersona;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TransApp.Views.EmployeePersona
{
    public partial class EmployeeLoadOrTripAttachmentPage : BaseContentPage
    {
        private readonly EmployeeLoadOrTripAttachmentViewModel _viewModel;
        private EmployeeLoadOrTripAttachmentPage @this;
        private NavigationBar NavBar;
        private AttachmentsTopNavBar attachmentsTopBar;
        private StackLayout RootLayout;
        private Label lblTotalDistance;
        private ContentView bottomAttachmentsView;

        public EmployeeLoadOrTripAttachmentPage(EmployeeLoadOrTripAttachmentViewModel viewModel)
        {
            InitializeComponent();
            // The same instance is stored in the field so the tap handler can call into it.
            BindingContext = _viewModel = viewModel;
        }

        public void Handle_HeaderSelectTapped(object sender, EventArgs e)
        {
            // The tapped StackLayout's binding context is expected to be an AttachmentGroup. If it
            // is something else, null is forwarded. A sender that is not a StackLayout throws
            // NullReferenceException.
            var attGroup = (sender as StackLayout).BindingContext as AttachmentGroup;
            _viewModel.OnHeaderSelectClicked(attGroup);
        }
    }
}
