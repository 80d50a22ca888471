/*
 * Shows the current stop contact's phone number and email in masked form, then checks the
 * four-part one-time code the user enters. NavigatedTo reads the contact from Config.OnDutyStop
 * and fills OTPPhone and OTPEmail through GetPhoneAndEmailLabels. When the fourth box loses focus,
 * OTP4Unfocused joins the four boxes and stops the countdown timer. It then calls
 * _authenticationDataAccess.VerifyOTP with the code and the user's entity code. A match submits
 * the stop POD status and pops back to StopProcessingSummaryPage; a mismatch clears all four boxes
 * so the user can type again.
 */
using BrariNor.Xamarin.Core.DependencyInjection;
using System.Threading.Tasks;
using TransApp.Base;
using TransApp.Helper;
using TransApp.Localization;
using TransApp.Utility;
using Xamarin.Essentials;
using TransApp.DataManager.Interfaces;
using System;

namespace TransApp.ViewModels
{
    public class OTPAuthenticationViewModel : AuthenticationBaseViewModel
    {
        #region Fields
        private string _otpPhone;
        private string _otpEmail;

        private string _otp4Text;
        private string _otp3Text;
        private string _otp2Text;
        private string _otp1Text;
        #endregion

        #region Constructor
        public OTPAuthenticationViewModel(IOnDutyDataAccess onDutyDataAccess, IGeneralEventDataAccess generalEventDataAccess) : base(onDutyDataAccess, generalEventDataAccess)
        {
            // Resending is wired to OnOtpButtonClicked; verification runs only on the fourth box's
            // unfocus command.
            ResendOTPClicked = new TrackCommand(this, OnOtpButtonClicked);
            TxtOTP4UnFocused = new TrackCommand(this, OTP4Unfocused);
        }

        #endregion

        #region Commands
        public TrackCommand ResendOTPClicked { get; set; }
        public TrackCommand TxtOTP1UnFocused { get; set; }
        public TrackCommand TxtOTP2UnFocused { get; set; }
        public TrackCommand TxtOTP3UnFocused { get; set; }
        public TrackCommand TxtOTP4UnFocused { get; set; }
        #endregion

        #region Properties
        public string OTPPhone
        {
            get { return _otpPhone; }
            set { SetProperty(ref _otpPhone, value); }
        }
        public string OTPEmail
        {
            get { return _otpEmail; }
            set { SetProperty(ref _otpEmail, value); }
        }
        public string OTP1Text
        {
            get { return _otp1Text; }
            set { SetProperty(ref _otp1Text, value); }
        }
        public string OTP2Text
        {
            get { return _otp2Text; }
            set { SetProperty(ref _otp2Text, value); }
        }
        public string OTP3Text
        {
            get { return _otp3Text; }
            set { SetProperty(ref _otp3Text, value); }
        }
        public string OTP4Text
        {
            get { return _otp4Text; }
            set { SetProperty(ref _otp4Text, value); }
        }
        #endregion

        #region Helpers

        /// <summary>
        /// This method will take driver phone and email as input and construct otp phone and otp email
        /// by masking few numbers in Phone and few letters in email
        /// </summary>
        private void GetPhoneAndEmailLabels(string PhoneNumber, string Email)
        {
            // Starts empty, so a null phone number gives OTPPhone an empty string rather than
            // leaving the old value in place.
            var MaskedPhoneNumber = "";

            var PhoneNumberArray = PhoneNumber?.ToCharArray();

            if (PhoneNumberArray != null)
                for (int i = 0; i < PhoneNumberArray.Length; i++)
                {
                    // Every character except the last four becomes '*'. For example, "12345678"
                    // has length 8, so indices 0 to 3 are masked, giving "****5678". A number of
                    // four or fewer characters is shown unmasked.
                    if (i < PhoneNumberArray.Length - 4)
                        MaskedPhoneNumber += "*";
                    else
                        MaskedPhoneNumber += PhoneNumberArray[i].ToString();
                }
            OTPPhone = MaskedPhoneNumber;
            // A null or blank email leaves OTPEmail at its previous value.
            if (!string.IsNullOrWhiteSpace(Email))
            {
                string[] EmailArray = Email.Split('@');
                OTPEmail = new string('*', EmailArray[0].Length);
                OTPEmail = OTPEmail + (EmailArray.Length > 1 ? "@" + EmailArray[1] : "");
            }
        }

        #endregion

        #region Lifecycle

        /// <summary>
        /// This method will take all four digits of otp, verify them, if verified will navigate to stopprocessingsummary page, otherwise form will be reset
        /// </summary>
        private async Task OTP4Unfocused()
        {
            // When offline, the method returns before reading the boxes, so the entered digits and
            // the running timer are left as they are.
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }

            // Nothing happens until all four boxes hold text, so unfocusing the last box early is
            // ignored.
            if (!string.IsNullOrEmpty(OTP1Text) && !string.IsNullOrEmpty(OTP2Text) && !string.IsNullOrEmpty(OTP3Text)
                    && !string.IsNullOrEmpty(OTP4Text))
            {
                var finalOtp = OTP1Text + OTP2Text + OTP3Text + OTP4Text;
                // The timer is stopped before the server call, whatever the result.
                TimerHelper.StopCountDownTimer();

                // If there is no persona data, the entity code passed is null.
                if (await _authenticationDataAccess.VerifyOTP(finalOtp, App.UserPersonaData?.EntityCode))
                {
                    ShowToast(TransportResource.Rx("ValidOTP"));
                    // The stop POD status is submitted and awaited before the pop, so it is sent
                    // before the page is left.
                    await SubmitStopPodStatus();
                    await NavigationHelper.PopToPageInStack(IocHelper.Resolve<TransApp.Views.Pages.StopProcessingSummaryPage>(), null);
                }
                else
                {
                    ShowToast(TransportResource.Rx("WrongOTP"));
                    // The chained assignment clears all four boxes in one statement.
                    OTP1Text = OTP2Text = OTP3Text = OTP4Text = string.Empty;
                }
            }
        }

        public override void NavigatedTo(object parameter)
        {
            base.NavigatedTo(parameter);

            // Set otp labels with phone number and email
            GetPhoneAndEmailLabels(Config.OnDutyStop?.Contact?.PrimaryPhoneNumber, Config.OnDutyStop?.Contact?.Email);

        }



        #endregion

    }
}
