/*
 * Code-behind for a page listing attachment groups and documents, where group-header taps go to
 * the resolved view model and document check state is flipped on the tapped item itself.
 */
using System;
using Xamarin.Forms;
using TransApp.ViewModels.CarrierPersona;
using BrariNor.Xamarin.Core.DependencyInjection;
using TransApp.Model;
using TransApp.Model.TripDetail;
using TransApp.Base;

namespace TransApp.Views.CarrierPersona
{
    public partial class CarrierLoadOrTripAttachmentPage : BaseContentPage
    {
		CarrierLoadOrTripAttachmentViewModel _viewModel;

		public CarrierLoadOrTripAttachmentPage()
		{

            // In a test project the XAML is not loaded and no view model is resolved, so
            // _viewModel stays null.
            if (!App.IsTestProject)
            {
                InitializeComponent();
                // One resolved instance is both the binding context and the target of the tap
                // handlers.
                this.BindingContext = _viewModel = IocHelper.Resolve<CarrierLoadOrTripAttachmentViewModel>();
            }
        }

        public void Handle_HeaderSelectTapped(object sender, EventArgs e)
        {
            // The header's StackLayout carries its AttachmentGroup as binding context, which
            // identifies the tapped group.
            var attachment = (sender as Xamarin.Forms.StackLayout).BindingContext as AttachmentGroup;
            _viewModel.OnHeaderSelectClicked(attachment);
        }

        /// <summary>
        /// A tapped group header selects its group; a tapped document in selection mode is checked
        /// or unchecked.
        /// </summary>
        private void Handle_Tapped(object sender, EventArgs e)
        {
            // A null sender or binding context matches neither branch, so the tap is ignored.
            var item = (sender as BindableObject)?.BindingContext;
            if (item is AttachmentGroup group)
            {
                _viewModel.OnHeaderSelectClicked(group);
            }
            else if (item is AttachmentDocumentModel document && document.IsSelectionModeEnabled)
            {
                // Documents are toggled on the model directly; the view model is not called for
                // them.
                document.IsChecked = !document.IsChecked;
            }
        }
    }
}
