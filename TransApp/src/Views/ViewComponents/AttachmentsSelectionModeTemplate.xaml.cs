/*
 * Keeps attachment check state in sync: each checkbox event sets IsChecked on the
 * AttachmentDocumentModel bound to the document-name label.
 */
namespace TransApp.Views.ViewComponents {
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Text;
    using global::TransApp.Base;
    using global::Xamarin.Forms;
    using global::Xamarin.Forms.Xaml;


    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class AttachmentsSelectionModeTemplate : global::Xamarin.Forms.ViewCell {
        
        BaseViewModel _viewModel;


        public AttachmentsSelectionModeTemplate()
        {
            InitializeComponent ();
            // Builds the XAML children first, then binds the cell to a BaseViewModel resolved from
            // the IoC container.
            BindingContext = _viewModel = BrariNor.Xamarin.Core.DependencyInjection.IocHelper.Resolve<BaseViewModel>();
        }

        private void checkbox_checked(object sender, EventArgs e)
        {
            // Requires the label's binding context to be an AttachmentDocumentModel; otherwise the
            // as-cast yields null and the next line throws.
            var Model = (this.lblDocumentName.BindingContext as TransApp.Model.TripDetail.AttachmentDocumentModel);
            Model.IsChecked = true;
        }

        private void checkbox_unChecked(object sender, EventArgs e)
        {
            // Same lookup as checkbox_checked, clearing the flag instead.
            var Model = (this.lblDocumentName.BindingContext as TransApp.Model.TripDetail.AttachmentDocumentModel);
            Model.IsChecked = false;
        }
    }
}
