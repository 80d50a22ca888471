/*
 * Data objects that Newtonsoft.Json fills from assignment responses, plus read-only getters that
 * turn the raw strings into display text and visibility flags for the UI. LoadModel holds a count,
 * a list of Assignment values and links. Entity describes one load or trip with its stops and
 * details, and Stop carries status, dock and reference data for a single stop. The getters call
 * TransportResource.Rx for localized text, Utils.ConvertDateTime for dates and helper classes for
 * units and status text, and are recomputed on every read. The remaining classes are small
 * response pieces such as contacts, appointment and dock windows, links and month/year pairs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TransApp.Helper;
using TransApp.Localization;
using TransApp.Utility;
using Newtonsoft.Json;

namespace TransApp.Model
{
    /// <summary>
    /// Count is a separate settable value, and nothing here keeps it in step with the number of
    /// items in Assignments.
    /// </summary>
    public class LoadModel
    {
        public string AssignmentType { get; set; }
        public int Count { get; set; }
        public List<Assignment> Assignments { get; set; }
        /// <summary>
        /// The property keeps its leading underscore, so it binds to a JSON key spelled the same
        /// way.
        /// </summary>
        public Links _links { get; set; }
    }

    /// <summary>
    /// One load or trip card. Whether it reads as a load or a trip follows from whether LoadID is
    /// filled (see LoadIDText), and most getters derive display strings from the raw settable
    /// fields.
    /// </summary>
    public class Entity
    {
        public string LoadID { set; get; }
        public string TripID { set; get; }
        [JsonProperty("navigationalStatus")]
        public string NavigationalStatus { set; get; }
        /// <summary>
        /// A null or empty LoadID falls back to the trip label, so LoadID null and TripID "T7" give
        /// the localized "Trip" text followed by " T7". Otherwise the load label and LoadID are
        /// shown, and TripID is ignored.
        /// </summary>
        public string LoadIDText
        {
            get
            {
                return string.IsNullOrEmpty(LoadID) ? TransportResource.Rx("Trip") + " " + TripID : TransportResource.Rx("Load") + " " + LoadID;
            }
        }
        public string OriginCity { set; get; }
        public string DestinationCity { set; get; }
        public string DepartureDate { set; get; }
        /// <summary>
        /// Null or empty dates short-circuit to an empty string, so Utils.ConvertDateTime only ever
        /// receives a non-empty value. ConvertedArrivalDate and ConvertedRespondByDate use the same
        /// guard.
        /// </summary>
        public string ConvertedDepartureDate
        {
            get
            {
                return !string.IsNullOrEmpty(DepartureDate) ? Utils.ConvertDateTime(DepartureDate) : "";
            }
        }
        public string ArrivalDate { set; get; }
        public string ConvertedArrivalDate
        {
            get
            {
                return !string.IsNullOrEmpty(ArrivalDate) ? Utils.ConvertDateTime(ArrivalDate) : "";
            }
        }
        public string TotalDistance { set; get; }
        public string NumberOfStops { set; get; }
        public string TenderResponseByDate { set; get; }

        /// <summary>
        /// Unlike the date getters above, this passes TenderResponseByDate to GenericHelper without
        /// an empty check, so the helper decides what null or empty input produces.
        /// </summary>
        public string ConvertedTenderResponseByDate
        {
            get
            {
                return GenericHelper.GetConvertedTenderResponseByDate(TenderResponseByDate);
            }
        }

        public string CurrentOperationalStatus { set; get; }

        /// <summary>
        /// Recomputed on each read from CurrentOperationalStatus. The same raw status also drives
        /// the case-insensitive Tendered checks further down.
        /// </summary>
        public string TranslatedCurrentOperationalStatus 
        {
            get
            {
                return GenericHelper.GetTranslatedOperationalStatus(CurrentOperationalStatus);
            }  
        }

        /// <summary>
        /// City names and their counts are kept as separate strings and are only joined by the
        /// WithStopCount getters below.
        /// </summary>
        public string FarthestCity { set; get; }
        public string EquipmentType { set; get; }
        public string NumberOfCities { set; get; }
        public string OriginCityCount { set; get; }
        public string DestinationCityCount { set; get; }
        public string FarthestCityCount { set; get; }
        public RefNumber RefNumber { set; get; }

        #region Properties

        /// <summary>
        /// The " : " separator is always present, even when RefNumber is null. In that case the
        /// null-conditional parts become null and concatenation treats them as empty, giving " : ".
        /// ShowRefNumber decides whether this text should appear.
        /// </summary>
        public string ReferenceNumber
        {
            get
            {
                return this.RefNumber?.ReferenceDesc + " : " + this.RefNumber?.ReferenceNumberValue;
            }
        }

        /// <summary>
        /// True only when RefNumber exists and both its description and its value have
        /// non-whitespace text. A null RefNumber makes both checks see null, which yields false.
        /// </summary>
        public bool ShowRefNumber
        {
            get
            {
                return !string.IsNullOrWhiteSpace(this.RefNumber?.ReferenceNumberValue) && !string.IsNullOrWhiteSpace(this.RefNumber?.ReferenceDesc);
            }
        }

        /// <summary>
        /// The count is appended in parentheses with no formatting, so OriginCity "Lyon" with
        /// OriginCityCount "2" gives "Lyon (2)", and a null count gives "Lyon ()". The destination
        /// and farthest variants work the same way.
        /// </summary>
        public string OriginCityWithStopCount
        {
            get
            {
                return OriginCity + " (" + OriginCityCount + ")";
            }
        }

        public string DestinationCityWithStopCount
        {
            get
            {
                return DestinationCity + " (" + DestinationCityCount + ")";
            }
        }

        public string FarthestCityWithStopCount
        {
            get
            {
                return FarthestCity + " (" + FarthestCityCount + ")";
            }
        }

        /// <summary>
        /// Cities and stops are both shown when NumberOfCities is empty or above 1. For example,
        /// "3" cities and "5" stops give "3 &lt;Cities&gt; - 5 &lt;Stops&gt;", while "1" or "0"
        /// leaves only "5 &lt;Stops&gt;". An empty NumberOfCities still takes the first branch,
        /// rendering a blank city count. A non-numeric value makes int.Parse throw a
        /// FormatException.
        /// </summary>
        public string StopsInfo
        {
            get
            {
                if (string.IsNullOrEmpty(NumberOfCities) || int.Parse(NumberOfCities) > 1) return NumberOfCities + " " + TransportResource.Rx("Cities") + " - " + NumberOfStops + " " + TransportResource.Rx("Stops");

                return NumberOfStops + " " + TransportResource.Rx("Stops");
            }
        }
        public LoadDetails LoadDetails { get; set; }
        public LoadDetails TripDetails { get; set; }
        /// <summary>
        /// Prefers LoadDetails and falls back to TripDetails, so when both are set the trip details
        /// are not returned here. The result is null only if both are null.
        /// </summary>
        public LoadDetails EntityDetails
        {
            get
            {
                return LoadDetails ?? TripDetails;
            }
        }

        public List<Stop> Stops { get; set; }

        public List<TrailerNumbers> TrailerNumbers { get; set; }

        public string RespondByDate { get; set; }
        public string ConvertedRespondByDate
        {
            get
            {
                return !string.IsNullOrEmpty(RespondByDate) ? Utils.ConvertDateTime(RespondByDate) : "";
            }
        }

        #endregion

        #region DTO Specific Properties
        public string CardAutomationId { get; set; }
        /// <summary>
        /// These four flags are plain settable values. ShowTeamDriver, ShowRelayDriver and
        /// IsCardHeaderVisible combine them.
        /// </summary>
        public bool TeamDriver { get; set; }
        public bool RoundTrip { get; set; }
        public bool RelayDriver { get; set; }
        public bool Waiting { get; set; }

        /// <summary>
        /// The team badge shows only when RelayDriver is off, and the relay badge only when
        /// TeamDriver is also on. So RelayDriver set alone shows neither badge, and at most one of
        /// the two is ever true.
        /// </summary>
        public bool ShowTeamDriver
        {
            get
            {
                return TeamDriver && !RelayDriver ? true : false;
            }
        }

        public bool ShowRelayDriver
        {
            get
            {
                return TeamDriver && RelayDriver ? true : false;
            }
        }
        /// <summary>
        /// The header shows if any one of the four flags is set. This includes RelayDriver alone,
        /// even though no relay badge appears in that case.
        /// </summary>
        public bool IsCardHeaderVisible
        {
            get
            {
                return TeamDriver || RoundTrip || RelayDriver || Waiting;
            }
        }

        /// <summary>
        /// Starts hidden. The initializer runs at construction, before Newtonsoft.Json sets
        /// properties, so a value present in the payload still overrides it.
        /// </summary>
        public bool IsSelectVisible { set; get; } = false;
        public bool IsChecked { set; get; }

        /// <summary>
        /// Visible only for a Tendered status (case-insensitive) that also has a non-empty response
        /// date. The empty checks run first, so Equals is never called on a null status.
        /// </summary>
        public bool IsTenderResponseByDateVisible
        {
            get
            {
                return !string.IsNullOrEmpty(CurrentOperationalStatus) && !string.IsNullOrEmpty(TenderResponseByDate) && CurrentOperationalStatus.Equals("Tendered", StringComparison.OrdinalIgnoreCase);
            }
        }
        /// <summary>
        /// Mirrors the tender rule. The reference number shows only for a non-empty status other
        /// than Tendered, and only when both RefNumber parts have text. Because the two rules need
        /// opposite statuses, this flag and IsTenderResponseByDateVisible are never true together.
        /// </summary>
        public bool IsRefNumberVisible
        {
            get
            {
                return !string.IsNullOrEmpty(this.CurrentOperationalStatus) && !string.IsNullOrWhiteSpace(this.RefNumber?.ReferenceNumberValue) && !string.IsNullOrWhiteSpace(this.RefNumber?.ReferenceDesc) && !this.CurrentOperationalStatus.Equals("Tendered", StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>
        /// Lets one shared container appear when either of the two mutually exclusive lines is
        /// visible.
        /// </summary>
        public bool IsSearchRefAndTenderResponseVisible
        {
            get
            {
                return this.IsRefNumberVisible || this.IsTenderResponseByDateVisible;
            }
        }

        /// <summary>
        /// Reads the JSON "status" field, which is separate from CurrentOperationalStatus.
        /// </summary>
        [JsonProperty("status")]
        public string DriverAssginmentStatus { set; get; }

        /// <summary>
        /// Known values map to resource keys, with PartiallyCompleted using the
        /// Home_PartiallyCompletedText key. Matching is exact and case-sensitive, so any other
        /// text, including null, is returned unchanged.
        /// </summary>
        public string TranslatedDriverAssignmentStatus 
        {
            get
            {
                switch (DriverAssginmentStatus)
                {
                    case "Offered":
                        return TransportResource.Rx("Offered");
                    case "Accepted":
                        return TransportResource.Rx("Accepted");
                    case "PartiallyCompleted":
                        return TransportResource.Rx("Home_PartiallyCompletedText");
                    case "Completed":
                        return TransportResource.Rx("Completed");
                    default:
                        return DriverAssginmentStatus;
                }

            }
                
        }

        /// <summary>
        /// Automation IDs for individual card elements. They are plain settable strings with no
        /// defaults or derivation.
        /// </summary>
        public string AID_TeamDriver { get; set; }
        public string AID_RelayDriver { get; set; }
        public string AID_RoundTrip { get; set; }
        public string AID_Waiting { get; set; }
        public string AID_CardHeader_Grid { get; set; }
        public string AID_ArrivalDate { get; set; }
        public string AID_ArrivalDate_Title { get; set; }
        public string AID_DepartureDate { get; set; }
        public string AID_DepartureDate_Title { get; set; }
        public string AID_DestinationCity { get; set; }
        public string AID_StopsCount { get; set; }
        public string AID_OriginCity { get; set; }
        public string AID_AssignmentID { get; set; }
        public string AID_OperationalStatus { get; set; }
        public string AID_RefNumber { get; set; }
        #endregion
    }

    /// <summary>
    /// Each entry carries its own LoadId next to the trailer number rather than relying on the
    /// Entity that holds the list.
    /// </summary>
    public class TrailerNumbers
    {
        public string LoadId { get; set; }

        public string TrailerNumber { get; set; }
    }

    /// <summary>
    /// ReferenceNumberCode is not read by Entity's reference display, which only joins
    /// ReferenceDesc and ReferenceNumberValue.
    /// </summary>
    public class RefNumber
    {
        public string ReferenceNumberCode { get; set; }

        public string ReferenceNumberValue { get; set; }

        public string ReferenceDesc { get; set; }
    }

    /// <summary>
    /// One stop within a load or trip. The getters map raw status strings from JSON to localized
    /// text, icons and visibility flags. Several of them read static App state, so the result can
    /// change with the current user or duty state, not only with the stop's own data.
    /// </summary>
    public class Stop
    {
        public string LoadID { get; set; }
        public string TripID { get; set; }
        /// <summary>
        /// The JSON keys Address1 and Address2 are exposed under the longer AddressLine property
        /// names.
        /// </summary>
        [JsonProperty("Address1")]
        public string AddressLine1 { get; set; }
        [JsonProperty("Address2")]
        public string AddressLine2 { get; set; }
        public string StopName { get; set; }
        public string StopID { get; set; }
        public string StopType { get; set; }
        /// <summary>
        /// Both "PickDrop" and "PICK_AND_DROP" map to the same PickDrop resource, so either
        /// spelling renders the same way. Unmatched values, including null, pass through unchanged.
        /// </summary>
        public string TranslatedStopType 
        {
            get
            {
                switch (StopType)
                {
                    case "Drop":
                        return TransportResource.Rx("Home_Drop");
                    case "Pick":
                        return TransportResource.Rx("Home_Pick");
                    case "PickDrop":
                        return TransportResource.Rx("PickDrop");
                    case "PICK_AND_DROP":
                        return TransportResource.Rx("PickDrop");
                    case "DropPick":
                        return TransportResource.Rx("DropPick");
                    default:
                        return StopType;
                }
            }
        }
        public string StopCity { get; set; }
        public string StopState { get; set; }
        public string StopCountry { get; set; }
        public string DockCommitmentStatus { get; set; }
        public bool? AppointmentRequired { get; set; }
        public bool? AppointmentSet { get; set; }

        public string StopStatus { get; set; }

        /// <summary>
        /// Compares against literals with underscores replaced by spaces, so the expected values
        /// are, for example, "Required and not Computed" and "Drop Pending". Returns true only when
        /// the commitment is still required and the stop awaits a drop, a pick-up or both. An empty
        /// StopStatus returns false before DockCommitmentStatus is examined. Although declared
        /// bool?, it never returns null.
        /// </summary>
        public bool? IsDockCommitmentRequired
        {
            get
            {
                return string.IsNullOrEmpty(StopStatus) ? false : DockCommitmentStatus == "Required_and_not_Computed".Replace("_", " ") && (StopStatus == "Drop_Pending".Replace("_", " ") || StopStatus == "Pick_Up_Pending".Replace("_", " ") || StopStatus == "Drop_and_Pick_Up_Pending".Replace("_", " "));
            }
        }

        /// <summary>
        /// True when the dock commitment is already "Computed" or AppointmentSet is true. A null
        /// AppointmentSet counts as not set, and AppointmentRequired is not consulted. Never
        /// returns null despite the nullable type.
        /// </summary>
        public bool? IsDockAppointmentRequired
        {
            get
            {
                return DockCommitmentStatus == "Computed" || AppointmentSet == true;
            }
        }
        public string EstimatedTimeOfArrival { get; set; }
        public string ConvertedETA
        {
            get
            {
                return !string.IsNullOrEmpty(EstimatedTimeOfArrival) ? Utils.ConvertDateTime(EstimatedTimeOfArrival) : "";
            }
        }

        public string EstimatedTimeOfDeparture { get; set; }
        public string ConvertedDeparture
        {
            get
            {
                return !string.IsNullOrEmpty(EstimatedTimeOfDeparture) ? Utils.ConvertDateTime(EstimatedTimeOfDeparture) : "";
            }
        }

        /// <summary>
        /// Uses the same empty guard as ConvertedDeparture but prefixes a localized "Departure"
        /// label. The Drop_Before variant below formats the same departure time under a different
        /// label.
        /// </summary>
        public string ConvertedDepartureWithDepartureLabel
        {
            get
            {
                return !string.IsNullOrEmpty(EstimatedTimeOfDeparture) ? TransportResource.Rx("Departure") + ": " + Utils.ConvertDateTime(EstimatedTimeOfDeparture) : "";
            }
        }

        public string ConvertedDepartureWithDropLabel
        {
            get
            {
                return !string.IsNullOrEmpty(EstimatedTimeOfDeparture) ? TransportResource.Rx("Drop_Before") + ": " + Utils.ConvertDateTime(EstimatedTimeOfDeparture) : "";
            }
        }

        public AppointmentDetails AppointmentDetails { set; get; }
        public DockCommitmentDetails DockCommitmentDetails { set; get; }
        public string NumberOfShipmentsPicked { get; set; }
        public string NumberOfShipmentsDropped { get; set; }
        public string DistanceFromPreviousStop { get; set; }
        public string DisplayStatus { get; set; }
        /// <summary>
        /// Each listed status maps to a resource key. "Pending" shows the Completed text when
        /// App.UserPersonaData.UserType is exactly "Driver", and the Pending text for any other
        /// user type. Values not listed, including null, are returned untranslated.
        /// </summary>
        public string TranslatedDisplayStatus 
        {
            get
            {
                switch (DisplayStatus)
                {
                    case "Completed":
                        return TransportResource.Rx("Completed");
                    case "Pending":
                        return App.UserPersonaData.UserType == "Driver" ? TransportResource.Rx("Completed"): TransportResource.Rx("Pending");
                    case "Current":
                        return TransportResource.Rx("Current");
                    case "Dropped":
                        return TransportResource.Rx("Dropped");
                    case "Dropped_and_Picked_Up":
                        return TransportResource.Rx("DroppedAndPickedUp");
                    case "Drop_Pending":
                        return TransportResource.Rx("DropPending");
                    case "Picked_Up":
                        return TransportResource.Rx("PickedUp");
                    case "Pick_Up_Pending":
                        return TransportResource.Rx("PickUpPending");
                    case "Skipped":
                        return TransportResource.Rx("Skipped");
                    case "Unprocessed":
                        return TransportResource.Rx("Unprocessed");
                    case "Upcoming":
                        return TransportResource.Rx("Upcoming");
                    case "UpcomingStop":
                        return TransportResource.Rx("UpcomingStop");
                    default:
                        return DisplayStatus;
                }
            }
        }

        public Contact Contact { set; get; }

        /// <summary>
        /// Joins city, state and country with ", " without skipping blanks, so a missing state
        /// gives "Paris, , France".
        /// </summary>
        public string StopLocation
        {
            get
            {
                return string.Join(", ", new string[]{ StopCity, StopState, StopCountry });
            }
        }

        #region DTO Specific Properties

        /// <summary>
        /// Delegates to GenericHelper on every read, so the result depends only on the current
        /// StopType.
        /// </summary>
        public string StopInitial 
        {
            get
            {
                return GenericHelper.GetStopTypeInitial(StopType);
            }
        }

        public string StopCardAutomationId { get; set; }
        public string StopInitialAutomationId { get; set; }
        public string StopNextIconAutomationId { get; set; }
        public string StopRequiresDockCommitAutomationId { get; set; }
        public string StopHasDockCommitAutomationId { get; set; }
        public string StopNameAutomationId { get; set; }
        public string StopLocationAutomationId { get; set; }

        /// <summary>
        /// Untranslated status key used for styling. Completed and Pending both collapse to
        /// "Completed" and UpcomingStop becomes "Upcoming"; other values are unchanged. Null or
        /// whitespace-only input gives null.
        /// </summary>
        public string StopDisplayStatus
        {
            get
            {
                if(!string.IsNullOrWhiteSpace(DisplayStatus))
                {
                    switch (DisplayStatus)
                    {
                        case "Completed":
                        case "Pending":
                            return "Completed";
                        case "UpcomingStop":
                            return "Upcoming";
                        default:
                            return DisplayStatus;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Only Completed gets the completed banner, while Pending and every other non-blank status
        /// get the upcoming banner. This differs from StatusBackgroundIcon below, where Pending
        /// counts as completed and Skipped has its own banner. Null or whitespace gives null in
        /// both getters.
        /// </summary>
        public string CarrierStatusBackgroundIcon
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(DisplayStatus))
                {
                    switch (DisplayStatus)
                    {
                        case "Completed":
                            return ImageConstants.CompletedCornerBannerIcon;
                        case "Pending":
                            return ImageConstants.UpcomingCornerBannerIcon;
                        default:
                            return ImageConstants.UpcomingCornerBannerIcon;
                    }
                }

                return null;
            }
        }

        public string StatusBackgroundIcon
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(DisplayStatus))
                {
                    switch (DisplayStatus)
                    {
                        case "Completed":
                        case "Pending":
                            return ImageConstants.CompletedCornerBannerIcon;
                        case "Skipped":
                            return ImageConstants.SkippedCornerBannerIcon;
                        default:
                            return ImageConstants.UpcomingCornerBannerIcon;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Equivalent to DisplayStatus == "Pending". Null or whitespace-only values give false.
        /// </summary>
        public bool PendingIconVisible
        {
            get
            {
                return !string.IsNullOrWhiteSpace(DisplayStatus) ? DisplayStatus == "Pending" : false;
            }
        }

        /// <summary>
        /// Hides the status when it is empty, NotApplicable in any letter case, or exactly
        /// "Unprocessed". Otherwise it shows only while App.IsDriverOnDuty or
        /// App.IsPartiallyCompletedWorkFlow is true, so the same stop can switch visibility as that
        /// static state changes.
        /// </summary>
        public bool IsStatusVisible
        {
            get
            {
                return !string.IsNullOrEmpty(DisplayStatus)
                    && DisplayStatus?.ToUpper() != "NOTAPPLICABLE"
                    && DisplayStatus != "Unprocessed"
                    && (App.IsDriverOnDuty || App.IsPartiallyCompletedWorkFlow);
            }
        }
        #endregion
        public string StopOperationalStatus { get; set; }

        [JsonProperty("pickStopReferenceNumberValue")]
        public string PickStopReferenceNumberValue { get; set; }

        [JsonProperty("pickStopReferenceNumberCode")]
        public string PickStopReferenceNumberCode { get; set; }

        [JsonProperty("dropStopReferenceNumberValue")]
        public string DropStopReferenceNumberValue { get; set; }

        [JsonProperty("dropStopReferenceNumberCode")]
        public string DropStopReferenceNumberCode { get; set; }

        [JsonProperty("bookDockDateTime")]
        public string BookDockDateTime { get; set; }

        /// <summary>
        /// Non-nullable double, so a missing JSON value leaves it at 0.
        /// </summary>
        [JsonProperty("bookDockDuration")]
        public double BookDockDuration { get; set; }

        [JsonProperty("locationID")]
        public string LocationID { get; set; }

        /// <summary>
        /// Returns "Code: Value" only when both parts are non-empty: code "PO" with value "123"
        /// gives "PO: 123". If either part is missing it returns null rather than a partial string.
        /// </summary>
        [JsonIgnore]
        public string PickReferenceCodeValue
        {
            get
            {
                return !string.IsNullOrEmpty(this.PickStopReferenceNumberCode) && !string.IsNullOrEmpty(this.PickStopReferenceNumberValue)
                    ? $"{this.PickStopReferenceNumberCode}: {this.PickStopReferenceNumberValue}"
                    : null;
            }
        }

        /// <summary>
        /// Same rule as PickReferenceCodeValue, applied to the drop-stop code and value.
        /// </summary>
        [JsonIgnore]
        public string DropReferenceCodeValue
        {
            get
            {
                return !string.IsNullOrEmpty(this.DropStopReferenceNumberCode) && !string.IsNullOrEmpty(this.DropStopReferenceNumberValue)
                    ? $"{this.DropStopReferenceNumberCode}: {this.DropStopReferenceNumberValue}"
                    : null;
            }
        }
    }

    /// <summary>
    /// One shape serves both Entity.LoadDetails and Entity.TripDetails. Quantities arrive as
    /// strings, and only weight and the two distances get unit-formatted getters.
    /// </summary>
    public class LoadDetails
    {
        [JsonProperty("trailerNumber")]
        public string TrailerNumber { get; set; }
        public string Pallets { get; set; }
        public string Weight { get; set; }
        public string Pieces { get; set; }
        public string UnloadedDistance { get; set; }
        /// <summary>
        /// The JSON key numOfShipments maps to NoOfShipments.
        /// </summary>
        [JsonProperty("numOfShipments")]
        public string NoOfShipments { get; set; }
        public string Commodity { get; set; }
        public string Volume { get; set; }
        public string OutOfRouteDistance { get; set; }
        public string TractorEquipmentType { get; set; }
        public string TrailerEquipmentType { get; set; }
        public string LadenLength { get; set; }
        public string OrderValue { get; set; }
        public string DeclaredValue { get; set; }
        public string FlexibleQuantity1 { get; set; }
        public string FlexibleQuantity2 { get; set; }
        public string FlexibleQuantity3 { get; set; }
        public string FlexibleQuantity4 { get; set; }
        public string FlexibleQuantity5 { get; set; }

        /// <summary>
        /// Null or empty weights return string.Empty without calling UserPreferencesHelper; other
        /// values go through GetWeightUOM. [JsonIgnore] keeps these display strings out of JSON
        /// serialization.
        /// </summary>
        [JsonIgnore]
        public string DisplayWeight
        {
            get
            {
                if (string.IsNullOrEmpty(this.Weight))
                    return string.Empty;

                return UserPreferencesHelper.GetWeightUOM(this.Weight);
            }
        }

        /// <summary>
        /// Same empty guard as DisplayWeight, formatted through GetDistanceUOM.
        /// DisplayOutOfRouteDistance below repeats the pattern for OutOfRouteDistance.
        /// </summary>
        [JsonIgnore]
        public string DisplayUnloadedDistance
        {
            get
            {
                if (string.IsNullOrEmpty(this.UnloadedDistance))
                    return string.Empty;

                return UserPreferencesHelper.GetDistanceUOM(this.UnloadedDistance);
            }
        }

        [JsonIgnore]
        public string DisplayOutOfRouteDistance
        {
            get
            {
                if (string.IsNullOrEmpty(this.OutOfRouteDistance))
                    return string.Empty;

                return UserPreferencesHelper.GetDistanceUOM(this.OutOfRouteDistance);
            }
        }
    }

    public class Contact
    {
        public string PrimaryPhoneNumber { get; set; }
        public string SecondaryPhoneNumber { get; set; }
        public string Email { get; set; }
    }

    /// <summary>
    /// Start, end and duration are kept as raw strings, and nothing here checks that they agree
    /// with each other. DockCommitmentDetails below works the same way.
    /// </summary>
    public class AppointmentDetails
    {
        public string AppointmentID { get; set; }

        public string AppointmentStartDateTime { get; set; }

        public string AppointmentEndDateTime { get; set; }

        public string AppointmentDurationInHours { get; set; }
    }

    public class DockCommitmentDetails
    {
        public string DockCommitmentID { get; set; }

        public string DockID { get; set; }

        public string DockCommitmentStartDateTime { get; set; }

        public string DockCommitmentEndDateTime { get; set; }

        public string DockCommitmentDurationInHours { get; set; }
    }

    /// <summary>
    /// Wraps a single Self whose Href string is the only link content LoadModel._links carries.
    /// </summary>
    public class Links
    {
        public Self Self { get; set; }
    }

    public class Self
    {
        public string Href { get; set; }
    }

    /// <summary>
    /// Pairs an integer Key with a string Value, while Year holds only a string Value.
    /// </summary>
    public class Month
    {
        public int Key { get; set; }
        public string Value { get; set; }
    }

    public class Year
    {
        public string Value { get; set; }
    }

    /// <summary>
    /// Lowercase property names bind directly to matching JSON keys, and data wraps a single
    /// assignmentComplete flag.
    /// </summary>
    public class UpdatePCAssignmentsResponse
    {
        public string message { get; set; }
        public string details { get; set; }
        public AssignmentCompleteStatus data { get; set; }
    }

    public class AssignmentCompleteStatus
    {
        public bool assignmentComplete { get; set; }
    }
}
