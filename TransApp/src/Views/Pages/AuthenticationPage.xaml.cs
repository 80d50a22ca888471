/*
 * Shows the signature and confirmation-code pages as two tabs of one page by moving each page's
 * content, along with its binding context, into the signatureHost and otpHost views. Since only
 * their content appears here, the first appearance calls NavigatedTo on each hosted page's view
 * model that is a BaseViewModel, and later appearances skip it. Tapping a tab shows its host,
 * hides the other and bolds that tab's label. The back button is disabled.
 */
using System;
using TransApp.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TransApp.Views.Pages
{
    /// <summary>
    /// Delivery authentication (signature or confirmation code): hosts the content of the
    /// signature page and of the confirmation-code page, each with its own view model, under two
    /// tabs.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AuthenticationPage : BaseContentPage
    {
        private readonly Page[] _hostedPages;
        private bool _navigatedTo;

        public AuthenticationPage(SignatureAuthenticationPage signaturePage, OTPAuthenticationPage otpPage)
        {
            InitializeComponent();
            IsBackButtonDisabled = true;
            _hostedPages = new Page[] { signaturePage, otpPage };
            // The binding context is copied with the content, so the moved views keep binding to
            // their own page's view model.
            signatureHost.BindingContext = signaturePage.BindingContext;
            signatureHost.Content = signaturePage.Content;
            otpHost.BindingContext = otpPage.BindingContext;
            otpHost.Content = otpPage.Content;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (_navigatedTo)
            {
                return;
            }
            _navigatedTo = true;
            foreach (var page in _hostedPages)
            {
                (page.BindingContext as BaseViewModel)?.NavigatedTo();
            }
        }

        private void SignatureTab_Tapped(object sender, EventArgs e) => ShowTab(showSignature: true);

        private void OtpTab_Tapped(object sender, EventArgs e) => ShowTab(showSignature: false);

        private void ShowTab(bool showSignature)
        {
            signatureHost.IsVisible = showSignature;
            otpHost.IsVisible = !showSignature;
            lblSignatureTab.FontAttributes = showSignature ? FontAttributes.Bold : FontAttributes.None;
            lblOtpTab.FontAttributes = showSignature ? FontAttributes.None : FontAttributes.Bold;
        }
    }
}
