using System;
using TransApp.Base;
using TransApp.Helper;
using TransApp.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TransApp.Views.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OTPAuthenticationPage : BaseContentPage
    {
        #region Private Variables

        private readonly OTPAuthenticationViewModel _viewModel;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="OTPAuthenticationPage"/> class.
        /// </summary>
        /// <param name="viewModel"> OTP Authentication View Model.</param>
        public OTPAuthenticationPage(OTPAuthenticationViewModel viewModel)
        {
            InitializeComponent();
            this.BindingContext = _viewModel = viewModel;
            // Hours from the server parameter are turned into seconds, so "2" gives 2 * 3600 =
            // 7200 seconds. A missing persona, parameters object or value falls back to "0", which
            // starts the timer at zero. Convert.ToInt16 throws on non-numeric text, and the
            // product is computed as int, so a value above 9 hours still fits.
            TimerHelper.StartCountDownTimer(Convert.ToInt16(App.UserPersonaData?.ServerParameters?.CONFIRMATION_CD_EXPIRY_IN_HRS ?? "0") * 3600, lblCountDownTimer);
        }
        #endregion

        #region Protected Methods
        /// <summary>
        /// TxtOTPNumber1_Unfocused method.
        /// </summary>
        /// <param name="sender"> Instance of the class.</param>
        /// <param name="e">An <see cref="FocusEventArgs"/> that contains the event data.</param>
        private void TxtOTPNumber1_Unfocused(object sender, FocusEventArgs e)
        {
            // Leaving any box, whether or not a digit was typed, moves focus to the next box, so
            // the four boxes are always walked in order 1 to 4.
            txtOTPNumber2.Focus();
        }

        /// <summary>
        /// TxtOTPNumber2_Unfocused method.
        /// </summary>
        /// <param name="sender"> Instance of the class.</param>
        /// <param name="e">An <see cref="FocusEventArgs"/> that contains the event data.</param>
        private void TxtOTPNumber2_Unfocused(object sender, FocusEventArgs e)
        {
            txtOTPNumber3.Focus();
        }

        /// <summary>
        /// TxtOTPNumber3_Unfocused method.
        /// </summary>
        /// <param name="sender"> Instance of the class.</param>
        /// <param name="e">An <see cref="FocusEventArgs"/> that contains the event data.</param>
        private void TxtOTPNumber3_Unfocused(object sender, FocusEventArgs e)
        {
            txtOTPNumber4.Focus();
        }

        /// <summary>
        /// TxtOTPNumber4_Unfocused method.
        /// </summary>
        /// <param name="sender"> Instance of the class.</param>
        /// <param name="e">An <see cref="FocusEventArgs"/> that contains the event data.</param>
        private void TxtOTPNumber4_Unfocused(object sender, FocusEventArgs e)
        {
            // The last box has no next box; leaving it hands the entered digits to the view model
            // command instead.
            _viewModel.TxtOTP4UnFocused.Execute(null);
        }

        /// <summary>
        /// If you return true, the Back button press will be consumed and your application will not receive the event. 
        /// </summary>
        /// <returns><c>True</c>If you return false, the native Back button behavior will be invoked.<c>False</c>else.</returns>
        protected override bool OnBackButtonPressed()
        {
            // The timer is stopped before the page is popped so it stops updating a label that is
            // going away.
            TimerHelper.StopCountDownTimer();
            return base.OnBackButtonPressed();
        }

        /// <summary>
        /// On Disappearing method.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Stops the timer on every navigation away, not only the hardware Back button.
            TimerHelper.StopCountDownTimer();
        }
        #endregion
    }
}
