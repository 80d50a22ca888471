/*
 * Shows a stop's contact phone numbers and email, and lets the user call, text or email them.
 * NavigatedTo takes a Stop out of the navigation dictionary and hands it to LoadContactDetails.
 * That method fills the three bound contact properties and puts the localized Not_Available text
 * in place of any missing value. Each of the five commands built in the constructor checks its
 * property against empty and against that same localized text before calling ContactsHelper, and
 * shows a toast otherwise. The placeholder is therefore also the marker for "no value", so the
 * checks and the loader must keep using the same resource key. Exceptions from every contact
 * action are logged and not rethrown.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TransApp.Base;
using TransApp.DataManager.Interfaces;
using TransApp.DependencyServices;
using TransApp.Helper;
using TransApp.Model;
using TransApp.Utility;
using Xamarin.Forms;
using static TransApp.Localization.TransportResource;

namespace TransApp.ViewModels.Common
{
    /// <summary>
    /// Class for Handling the Stop Contact Calls.
    /// </summary>
    public class ContactDetailsBaseViewModel : StopDetailsBaseViewModel
    {
        #region "Private Members"
        /// <summary>
        /// After LoadContactDetails, each backing field holds either the contact's non-empty value
        /// or the localized Not_Available text.
        /// </summary>
        private string _stopContactPrimaryPhoneNumber;
        private string _stopContactSecondaryPhoneNumber;
        private string _stopContactEmailAddress;
        #endregion

        #region "Constructor"
        /// <summary>
        /// Constructor For The ViewMode
        /// </summary>
        public ContactDetailsBaseViewModel()
        {
            // CurrentLoadID is read once, when the view model is built, and is not refreshed on
            // each navigation.
            CurrentLoadID = GenericHelper.GetCurrentLoadLabel();
            // The primary call and message commands act on StopContactPrimaryPhoneNumber, the two
            // secondary ones on StopContactSecondaryPhoneNumber, and the email command on
            // StopContactEmailAddress.
            CallIconClicked = new TrackCommand(this, OnCallIconClicked);
            MessageIconClicked = new TrackCommand(this, OnMessageIconClicked);
            EmailIconClicked = new TrackCommand(this, OnEmailIconClicked);
            MessageSecondaryPhoneClicked = new TrackCommand(this, OnSecondaryMessageIconClicked);
            CallSecondaryPhoneClicked = new TrackCommand(this, OnSecondaryCallIconClicked);
        }
        #endregion

        #region "Public Properties"
        /// <summary>
        /// Command To Handle The Call Icon Clicked
        /// </summary>
        public TrackCommand CallIconClicked
        {
            get;
            protected set;
        }

        /// <summary>
        /// Command To Handle The Message Icon Clicked
        /// </summary>
        public TrackCommand MessageIconClicked
        {
            get;
            protected set;
        }

        /// <summary>
        /// Command To Handle The Email Icon Clicked
        /// </summary>
        public TrackCommand EmailIconClicked
        {
            get;
            protected set;
        }

        /// <summary>
        /// Command To Handle The Secondary Phone Message Icon Clicked
        /// </summary>
        public TrackCommand MessageSecondaryPhoneClicked
        {
            get;
            protected set;
        }

        /// <summary>
        /// Command To Handle The Secondary Phone Call Icon Clicked
        /// </summary>
        public TrackCommand CallSecondaryPhoneClicked
        {
            get;
            protected set;
        }
        /// <summary>
		/// StopContactPrimaryPhoneNumber
		/// </summary>
		public string StopContactPrimaryPhoneNumber
        {
            get
            {
                return _stopContactPrimaryPhoneNumber;
            }

            set
            {
                SetProperty(ref _stopContactPrimaryPhoneNumber, value, nameof(StopContactPrimaryPhoneNumber));
            }
        }

        /// <summary>
        ///  StopContactSecondaryPhoneNumber
        /// </summary>
        public string StopContactSecondaryPhoneNumber
        {
            get
            {
                return _stopContactSecondaryPhoneNumber;
            }

            set
            {
                SetProperty(ref _stopContactSecondaryPhoneNumber, value, nameof(StopContactSecondaryPhoneNumber));
            }
        }

        /// <summary>
        /// StopContactEmailAddress
        /// </summary>
        public string StopContactEmailAddress
        {
            get
            {
                return _stopContactEmailAddress;
            }

            set
            {
                SetProperty(ref _stopContactEmailAddress, value, nameof(StopContactEmailAddress));
            }
        }
        #endregion
        #region "Protected Methods"
        /// <summary>
        /// Method use to initlialize the stop detail to view model
        /// </summary>
        /// <param name="stopDetails">Stop Details</param>
        protected void LoadContactDetails(Stop stopDetails)
        {
            // stopDetails itself must not be null. A null Contact is handled by the
            // null-conditional checks below and gives the placeholder in all three fields.
            CurrentStopContactDetails = stopDetails.Contact;

            // Example: an empty PrimaryPhoneNumber and a null Contact both take the else branch,
            // so the property shows Not_Available instead of a blank.
            if (!string.IsNullOrEmpty(CurrentStopContactDetails?.PrimaryPhoneNumber))
            {
                StopContactPrimaryPhoneNumber = CurrentStopContactDetails.PrimaryPhoneNumber;
            }
            else
            {
                StopContactPrimaryPhoneNumber = Rx("Not_Available");
            }
            
            if (!string.IsNullOrEmpty(CurrentStopContactDetails?.SecondaryPhoneNumber))
            {
                StopContactSecondaryPhoneNumber = CurrentStopContactDetails.SecondaryPhoneNumber;
            }
            else
            {
                StopContactSecondaryPhoneNumber = Rx("Not_Available");
            }

            // The email follows the same rule as the phones: empty or missing becomes the
            // placeholder.
            if (!string.IsNullOrEmpty(stopDetails.Contact?.Email))
            {
                StopContactEmailAddress = stopDetails.Contact.Email;
            }
            else
            {
                StopContactEmailAddress = Rx("Not_Available");
            }
        }

        /// <summary>
        /// Method used to open the email app on click on email icon
        /// </summary>
        protected async Task OnEmailIconClicked()
        {
            try
            {
                // Both tests are needed. The empty test covers a property that was never loaded.
                // The placeholder test covers a contact without email, because LoadContactDetails
                // stores the placeholder text rather than null.
                if (!string.IsNullOrEmpty(StopContactEmailAddress) && StopContactEmailAddress != Rx("Not_Available"))
                {
                    List<string> recipientEmails = new List<string> { StopContactEmailAddress };
                    // The single address is the only recipient. The two leading strings and the
                    // two trailing lists are passed empty.
                    await ContactsHelper.SendEmail(string.Empty, string.Empty, recipientEmails, new List<string>(), new List<string>());
                }
                else
                {
                    ShowToast(Rx("NoEmail"));
                }
            }
            catch (Exception ex)
            {
                // A failure from the helper is logged and swallowed, so the user sees no message.
                _logWriter.LogException(ex);
            }
        }

        /// <summary>
		/// Method used to open the SMS app on click on message icon
		/// </summary>
		protected async Task OnMessageIconClicked()
        {
            try
            {
                if (!string.IsNullOrEmpty(StopContactPrimaryPhoneNumber) && StopContactPrimaryPhoneNumber != Rx("Not_Available"))
                {
                    // An empty string is passed ahead of the primary number.
                    await ContactsHelper.SendSMS(string.Empty, StopContactPrimaryPhoneNumber);
                }
                else
                {
                    ShowToast(Rx("NoPrimaryNumberToMessage"));
                }
            }
            catch (Exception ex)
            {
                _logWriter.LogException(ex);
            }
        }

        /// <summary>
		/// Method used to open the Call App on click on call icon
		/// </summary>
		protected void OnCallIconClicked()
        {
            try
            {
                if (!string.IsNullOrEmpty(StopContactPrimaryPhoneNumber) && StopContactPrimaryPhoneNumber != Rx("Not_Available"))
                {
                    // PlaceCall is not awaited, because this handler is synchronous.
                    ContactsHelper.PlaceCall(StopContactPrimaryPhoneNumber);
                }
                else
                {
                    ShowToast(Rx("NoPrimaryNumberToCall"));
                }
            }
            catch (Exception ex)
            {
                _logWriter.LogException(ex);
            }
        }

        /// <summary>
		/// Method used to open the SMS app on click on message icon
		/// </summary>
		protected async Task OnSecondaryMessageIconClicked()
        {
            try
            {
                if (!string.IsNullOrEmpty(StopContactSecondaryPhoneNumber) && StopContactSecondaryPhoneNumber != Rx("Not_Available"))
                {
                    await ContactsHelper.SendSMS(string.Empty, StopContactSecondaryPhoneNumber);
                }
                else
                {
                    // The secondary handlers show their message through IMessageService resolved
                    // from DependencyService instead of ShowToast. They use separate resource keys
                    // for the message case and the call case.
                    DependencyService.Get<IMessageService>().ShowShortToastMessage(Rx("StopContact_NoSecondaryPhone_Message"));
                }
            }
            catch (Exception ex)
            {
                _logWriter.LogException(ex);
            }
        }

        /// <summary>
		/// Method used to open the Call App on click on call icon
		/// </summary>
		protected void OnSecondaryCallIconClicked()
        {
            try
            {
                if (!string.IsNullOrEmpty(StopContactSecondaryPhoneNumber) && StopContactSecondaryPhoneNumber != Rx("Not_Available"))
                {
                    ContactsHelper.PlaceCall(StopContactSecondaryPhoneNumber);
                }
                else
                {
                    DependencyService.Get<IMessageService>().ShowShortToastMessage(Rx("StopContact_NoSecondaryPhone_Call"));
                }
            }
            catch (Exception ex)
            {
                _logWriter.LogException(ex);
            }
        }
        #endregion

        #region "Override Methods"        
        /// <summary>
		/// On Navigated To Page
		/// </summary>
		/// <param name="parameter">Navigation Parameter</param>
		public override void NavigatedTo(object parameter = null)
        {
            base.NavigatedTo(parameter);

            // With no parameter, the contact fields keep their current values.
            if (parameter == null) return;

            var param = (parameter as Dictionary<string, object>);
            if (param != null)
            {
                
                if (param.ContainsKey("Stop"))
                {
                    // If the value is not a Stop, CurrentStop becomes null and the method returns
                    // before loading, so the contact fields keep their earlier values.
                    CurrentStop = param["Stop"] as Stop;
                    if (CurrentStop == null)
                    {
                        return;
                    }

                    // LoadContactDetails always receives a non-null stop here, which is what it
                    // requires.
                    LoadContactDetails(CurrentStop);
                }
            }
        }
        #endregion    
	}
}
