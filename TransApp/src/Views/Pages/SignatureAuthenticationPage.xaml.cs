/*
 * Captures a handwritten signature from the page's signature pad and hands it to the injected view
 * model as a PNG stream on submit, while a tap clears the pad.
 */
using System;

using TransApp.Base;
using TransApp.ViewModels;

using Xamarin.Forms.Xaml;

namespace TransApp.Views.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SignatureAuthenticationPage : BaseContentPage
    {
        private readonly SignatureAuthenticationViewModel _viewModel;

        public SignatureAuthenticationPage(SignatureAuthenticationViewModel viewModel)
        {
            // Under a test project the XAML and binding context are skipped, so the page can be
            // constructed without loading its UI.
            if (!App.IsTestProject)
            {
                InitializeComponent();
                BindingContext = _viewModel = viewModel;
            }
        }

        private async void BtnSubmit_Clicked(object sender, EventArgs e)
        {
            // The PNG image is awaited before the view model is called.
            var signatureImageStream = await signaturePad.GetImageStreamAsync(SignaturePad.Forms.SignatureImageFormat.Png);
            _viewModel.OnSubmitButtonClicked(signatureImageStream);
        }

        private void ClearSignature_Tapped(object sender, EventArgs e)
        {
            signaturePad.Clear();
        }
    }
}
