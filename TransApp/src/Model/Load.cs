/*
 * Bindable model for one load, filled from JSON and shown in carrier views. Raw service fields
 * stay as strings, and read-only properties turn them into labels, Rx-based text and visibility
 * flags on every read. Several flags feed each other: IsCarrierOperationalStatusVisible gates both
 * the accept/decline buttons and the respond bar, and both are also switched off whenever
 * TenderAcceptRejectTripLvlOnly is true. JsonIgnore properties hold view state (driver picture,
 * selection and check marks, tooltips, detail cards, automation IDs) that callers set through
 * SetProperty and that stays out of serialized output.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Newtonsoft.Json;
using TransApp.Helper;
using Xamarin.Forms;
using TransApp.Localization;
using TransApp.Model.HomePage;
using TransApp.Utility;
using TransApp.Base.Enums;

namespace TransApp.Model
{
    public class Load : BindableBase
    {
        [JsonProperty("loadID")]
        public string LoadID { get; set; }
        [JsonProperty("originCity")]
        public string OriginCity { get; set; }
        [JsonProperty("destinationCity")]
        public string DestinationCity { get; set; }
        [JsonProperty("departureDate")]
        public string DepartureDate { get; set; }
        [JsonProperty("arrivalDate")]
        public string ArrivalDate { get; set; }
        [JsonProperty("totalDistance")]
        public string TotalDistance { get; set; }
        [JsonProperty("numStops")]
        public string NumStops { get; set; }
        [JsonProperty("serviceType")]
        public string ServiceType { get; set; }
        [JsonProperty("totalFreightCharge")]
        public string TotalFreightCharge { get; set; }
        [JsonProperty("tractorNumber")]
        public string TractorNumber { get; set; }
        [JsonProperty("tenderResponseByDate")]
        public string TenderResponseByDate { get; set; }
        [JsonProperty("displayAcceptRejectButtons")]
        public string DisplayAcceptRejectButtons { get; set; }
        [JsonProperty("loadDetails")]
        public LoadDetails LoadDetails { get; set; }
        [JsonProperty("stops")]
        public List<Stop> Stops { get; set; }
        [JsonProperty("drivers")]
        public List<Driver> Drivers { get; set; }
        [JsonProperty("trailerNumbers")]
        public List<TrailerNumbers> TrailerNumbers { get; set; }
        [JsonProperty("loadOperationalStatus")]
        public string LoadOperationalStatus { get; set; }
        /// <summary>
        /// The JSON key displayDeclineTender is kept as a raw string under this differently named
        /// property.
        /// </summary>
        [JsonProperty("displayDeclineTender")]
        public string IsDeclineCheckboxEnabled { get; set; }
        [JsonProperty("tenderedLevel")]
        public string LoadTenderedLevel { get; set; }

        /// <summary>
        /// Has no JsonProperty attribute and starts false; while it is false the accept/decline and
        /// respond-bar flags can show, and once it is true both read false.
        /// </summary>
        public bool TenderAcceptRejectTripLvlOnly { get; set; } = false;

        public string ConvertedCarrierTenderResponseByDate
        {
            get
            {
                return GenericHelper.GetConvertedTenderResponseByDate(TenderResponseByDate);
            }
        }

        public string ConvertedLoadId
        {
            get
            {
                // LoadID "123" with NumStops "3" gives the Rx "Load" value, " 123 - 3 ", then the
                // Rx "Stops" value; with NumStops empty it is the Rx "Load" value followed
                // directly by 123 with no space; with no LoadID it is an empty string.
                if (!string.IsNullOrEmpty(LoadID) && !string.IsNullOrEmpty(NumStops))
                {
                    string loadid = TransportResource.Rx("Load");
                    string stops = TransportResource.Rx("Stops");
                    return loadid + " " + LoadID + " - " + NumStops + " " + stops;
                }
                else if (!string.IsNullOrEmpty(LoadID))
                {
                    string loadid = TransportResource.Rx("Load");
                    return loadid + LoadID;
                }
                else
                    return "";
            }
        }

        public bool IsCarrierAcceptDeclineVisible
        {
            get
            {
                // True only when all of these hold: the trip-level-only flag is false,
                // DisplayAcceptRejectButtons matches "true" by GenericHelper.AreEqual, and
                // IsCarrierOperationalStatusVisible is false, which means the status is null or
                // Tendered. A load with status "Accepted" therefore never shows the buttons,
                // whatever the flag string says.
                if (!TenderAcceptRejectTripLvlOnly)
                {
                    if (!string.IsNullOrEmpty(DisplayAcceptRejectButtons) && !IsCarrierOperationalStatusVisible)
                    {
                        if (GenericHelper.AreEqual(DisplayAcceptRejectButtons, "true"))
                            return true;
                        else
                            return false;
                    }
                    else
                        return false;
                }
                else
                    return false;
            }
        }

        public string CarrierTrailerNumberLabel
        {
            get
            {
                // The label, the number and IsCarrierTrailerWithInfoVisible all test the same
                // LoadDetails?.TrailerNumber, so they switch together; the null-conditional makes
                // a missing LoadDetails count as no trailer.
                if (!string.IsNullOrEmpty(LoadDetails?.TrailerNumber))
                    return AppResource.Trailer_Number_label;
                else
                    return AppResource.Trailer_not_assigned_label;
            }
        }

        public string CarrierTrailerNumber
        {
            get
            {
                if (!string.IsNullOrEmpty(LoadDetails?.TrailerNumber))
                    return LoadDetails.TrailerNumber;
                else
                    return string.Empty;
            }
        }
        public bool IsCarrierTrailerWithInfoVisible
        {
            get
            {
                if (!string.IsNullOrEmpty(LoadDetails?.TrailerNumber))
                    return true;
                else
                    return false;
            }
        }

        public bool IsCarrierFreightChargesVisible
        {
            get
            {
                // Any non-empty string counts, even one that is not a number.
                if (!string.IsNullOrEmpty(TotalFreightCharge))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        public bool IsMoreCarrierTrailersExist
        {
            get
            {
                // True only for two or more entries; a single trailer, an empty list or a null
                // list gives false.
                if (TrailerNumbers != null)
                {
                    if (TrailerNumbers.Count > 0)
                    {
                        if (TrailerNumbers.Count > 1)
                            return true;
                        else
                            return false;
                    }
                    else
                        return false;
                }
                else
                    return false;
            }
        }

        public bool IsCarrierOperationalStatusVisible
        {
            get
            {
                // Compares case-insensitively against the name of CarrierLoadStatus.Tendered:
                // "TENDERED" or "tendered" give false, "Accepted" gives true, null gives false,
                // and an empty string gives true because it differs from that name.
                if (LoadOperationalStatus != null)
                {
                    if (LoadOperationalStatus.ToLowerInvariant() != CarrierLoadStatus.Tendered.ToString().ToLowerInvariant())
                    {
                        return true;
                    }
                    else
                        return false;
                }
                else
                {
                    return false;
                }
            }
        }

        public bool IsCarrierRespondBarVisible
        {
            get
            {
                // True only for a tender still awaiting an answer: trip-level flag false, a
                // non-empty TenderResponseByDate, and a null or Tendered status. It mirrors
                // IsCarrierAcceptDeclineVisible but keys on the response date instead of
                // DisplayAcceptRejectButtons.
                if (!TenderAcceptRejectTripLvlOnly)
                {
                    if (!string.IsNullOrEmpty(TenderResponseByDate))
                    {
                        if (IsCarrierOperationalStatusVisible)
                        {
                            return false;
                        }
                        else
                        {
                            return true;
                        }
                    }
                    else
                        return false;
                }
                else
                    return false;
            }
        }

        public string CarrierDriverName
        {
            get
            {
                // Only the first driver is read and further entries in Drivers are ignored; a null
                // list, an empty list or a null name each yield an empty string.
                if (Drivers != null)
                {
                    if (Drivers.Count > 0)
                    {
                        if (Drivers[0].DriverName != null)
                        {
                            return Drivers[0].DriverName;
                        }
                        else
                        {
                            return string.Empty;
                        }
                    }
                    else
                        return string.Empty;
                }
                else
                    return string.Empty;
            }
        }

        public string DriverImageText
        {
            get
            {
                // Derived from CarrierDriverName, so a load with no first driver name passes an
                // empty string to GenericHelper.GetDriverImageText.
                return GenericHelper.GetDriverImageText(CarrierDriverName);
            }
        }


        /// <summary>
        /// Backing flag for IsPicAvailable; the DriverPic setter also writes it.
        /// </summary>
        bool _isPicAvailable;
        public bool IsPicAvailable
        {
            get { return _isPicAvailable; }
            set { SetProperty(ref _isPicAvailable, value); }

        }
        ImageSource _driverPic;
        public ImageSource DriverPic
        {
            get { return _driverPic; }
            set
            {
                SetProperty(ref _driverPic, value);
                // Runs after the new picture is stored, so IsPicAvailable follows it: assigning
                // null turns the flag off and any ImageSource turns it on.
                IsPicAvailable = _driverPic != null;
            }

        }
        public string CarrierDriverImage
        {
            get
            {
                // Returns the first driver's LicNum when it is non-empty; a null list, an empty
                // list, or a null or empty LicNum all fall back to ImageConstants.ProfileIcon.
                if (Drivers != null)
                {
                    if (Drivers.Count > 0)
                    {
                        if (Drivers[0].LicNum != null)
                        {
                            if (!string.IsNullOrEmpty(Drivers[0].LicNum))
                            {
                                return Drivers[0].LicNum;
                            }
                            else
                            {
                                return ImageConstants.ProfileIcon;
                            }
                        }
                        else
                        {
                            return ImageConstants.ProfileIcon;
                        }
                    }
                    else
                    {
                        return ImageConstants.ProfileIcon;
                    }
                }
                else
                {
                    return ImageConstants.ProfileIcon;
                }
            }
        }

        public bool IsCarrierDriverWithInfoVisible
        {
            get
            {
                // True exactly when CarrierDriverName is non-empty, through the same first-driver
                // checks.
                if (Drivers != null)
                {
                    if (Drivers.Count > 0)
                    {
                        if (Drivers[0].DriverName != null)
                        {
                            if (!string.IsNullOrEmpty(Drivers[0].DriverName))
                            {
                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                        return false;
                }
                else
                    return false;
            }
        }

        #region Accept or Decline

        /// <summary>
        /// Selection state for bulk accept or decline lives only in the app: JsonIgnore keeps it
        /// out of serialized JSON and changes go through SetProperty.
        /// </summary>
        bool _isSelectionModeEnabled;
        [JsonIgnore]
        public bool IsSelectionModeEnabled
        {
            get => _isSelectionModeEnabled;
            set => SetProperty(ref _isSelectionModeEnabled, value);
        }
        bool _isChecked;
        [JsonIgnore]
        public bool IsChecked
        {
            get => _isChecked;
            set => SetProperty(ref _isChecked, value);
        }
        /// <summary>
        /// LoadID "123" gives AID_CheckIcon_Load123; an empty LoadID gives AID_CheckIcon_Load,
        /// shared by every load without an ID.
        /// </summary>
        [JsonIgnore]
        public string CheckAutomationID => $"AID_CheckIcon_Load{LoadID}";
        [JsonIgnore]
        public string UncheckAutomationID => $"AID_UncheckIcon_Load{LoadID}";
        #endregion

        /// <summary>
        /// Backing fields for the two tooltip flags below; both hold view state only and are
        /// excluded from JSON.
        /// </summary>
        bool _isDateTooltipVisible;
        bool _isWarningTooltipVisible;
        [JsonIgnore]
        public bool IsDateTooltipVisible
        {
            get { return _isDateTooltipVisible; }
            set
            {
                SetProperty(ref _isDateTooltipVisible, value);

            }
        }
        [JsonIgnore]
        public bool IsWarningTooltipVisible
        {
            get { return _isWarningTooltipVisible; }
            set
            {
                SetProperty(ref _isWarningTooltipVisible, value);

            }
        }
        
        /// <summary>
        /// Setting the property swaps the whole collection through SetProperty; cards added to or
        /// removed from it are reported by the ObservableCollection itself.
        /// </summary>
        ObservableCollection<ItemModel> _loadDetailCards;
        [JsonIgnore]
        public ObservableCollection<ItemModel> LoadDetailCards
        {
            get { return _loadDetailCards; }
            set { SetProperty(ref _loadDetailCards, value); }

        }
        #region Automation
        [JsonIgnore]
        public string StatusAutomationID
        {
            get
            {
                // Unlike CarrierDetailModel there is no trip fallback: an empty LoadID yields the
                // fixed AID_Load_Status, so all such loads share one automation ID; LoadID "123"
                // gives AID_Load123_Status.
                if (string.IsNullOrEmpty(LoadID))
                {
                    return $"AID_Load_Status";
                }
                return $"AID_Load{LoadID}_Status";
            }
        }
        [JsonIgnore]
        public string AcceptButtonAutomationID
        {
            get
            {
                // Same rule as StatusAutomationID: AID_Load_Accept without a LoadID,
                // AID_Load123_Accept for LoadID "123".
                if (string.IsNullOrEmpty(LoadID))
                {
                    return $"AID_Load_Accept";
                }
                return $"AID_Load{LoadID}_Accept";
            }
        }
        [JsonIgnore]
        public string DeclineButtonAutomationID
        {
            get
            {
                // Same rule as StatusAutomationID: AID_Load_Decline without a LoadID,
                // AID_Load123_Decline for LoadID "123".
                if (string.IsNullOrEmpty(LoadID))
                {
                    return $"AID_Load_Decline";
                }
                return $"AID_Load{LoadID}_Decline";
            }
        }
        #endregion Automation

    }
}
