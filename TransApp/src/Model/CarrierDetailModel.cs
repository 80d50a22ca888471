/*
 * Deserialization target for one carrier trip or load record, with Newtonsoft JsonProperty
 * attributes mapping the service's camelCase keys onto properties. Raw values stay as strings, and
 * read-only properties derive display text from them on every read: date strings go through
 * Utils.ConvertDateTime, status and response date through GenericHelper, and labels through
 * TransportResource.Rx. LoadID decides whether the record presents itself as a load or as a trip,
 * both in LoadIDText and in the UI automation IDs. Reading CarrierTripDisplayStatus also writes
 * the shared Config.CarrierTripDetailType, so that value follows the last record whose status was
 * read.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using TransApp.Helper;
using TransApp.Localization;
using TransApp.Model.HomePage;
using TransApp.Utility;

namespace TransApp.Model
{
    public class CarrierDetailModel
    {
        [JsonProperty("loadOperationalStatus")]
        public string LoadOperationalStatus { get; set; }
        /// <summary>
        /// The JSON key currentOperationalStatus lands here under a different property name,
        /// separate from loadOperationalStatus above.
        /// </summary>
        [JsonProperty("currentOperationalStatus")]
        public string TripOperationalStatus { get; set; }
        public string TranslatedLoadOperationalStatus
        {
            get
            {
                // Computed on every read from LoadOperationalStatus by GenericHelper; nothing is
                // cached, so a later change to the raw status shows up on the next read.
                return GenericHelper.GetTranslatedOperationalStatus(LoadOperationalStatus);
            }
        }
        [JsonProperty("tripID")]
        public string TripID { get; set; }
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
        [JsonProperty("hideDeclineTender")]
        public string HideDeclineTender { get; set; }
        [JsonProperty("tenderResponseByDate")]
        public string TenderResponseByDate { get; set; }
        [JsonProperty("serviceType")]
        public string ServiceType { get; set; }
        [JsonProperty("totalFreightCharge")]
        public string TotalFreightCharge { get; set; }
        [JsonProperty("tenderAcceptanceLevel")]
        public string TenderAcceptanceLevel { get; set; }
        [JsonProperty("drivers")]
        public List<Driver> Drivers { get; set; }
        [JsonProperty("tripDetails")]
        public TripDetails TripDetails { get; set; }
        [JsonProperty("stops")]
        public List<Stop> Stops { get; set; }
        [JsonProperty("loads")]
        public List<Load> Loads { get; set; }
        [JsonProperty("trailerNumbers")]
        public List<TrailerNumbers> TrailerNumbers { get; set; }
        [JsonProperty("loadID")]
        public string LoadID { get; set; }
        [JsonProperty("numStops")]
        public string NumStops { get; set; }
        [JsonProperty("tractorNumber")]
        public string TractorNumber { get; set; }
        [JsonProperty("loadDetails")]
        public LoadDetails LoadDetails { get; set; }
        /// <summary>
        /// Unlike the string flags around it, this one is a real bool, so a missing key leaves it
        /// false.
        /// </summary>
        [JsonProperty("tenderAcceptRejectTripLevelOnly")]
        public bool TenderAcceptRejectTripLevelOnly { get; set; }
        [JsonProperty("tripDisplayStatus")]
        public string TripDisplayStatus { get; set; }
        /// <summary>
        /// Kept as a string; Load compares its copy of the same key against "true" through
        /// GenericHelper.AreEqual.
        /// </summary>
        [JsonProperty("displayAcceptRejectButtons")]
        public string DisplayAcceptRejectButtons { get; set; }
        [JsonProperty("carrDescription")]
        public string CarrierDescription { get; set; }

        public string LoadIDText
        {
            get
            {
                // An empty or null LoadID means the record is a trip: with LoadID null and TripID
                // "42" the result is the Rx "Trip" value, a space, then 42; with LoadID "L7" it is
                // the Rx "Load" value, a space, then L7.
                if (string.IsNullOrEmpty(LoadID))
                {

                    string trip = TransportResource.Rx("Trip");
                    return trip + " " + TripID;
                }
                else
                {
                    string load = TransportResource.Rx("Load");
                    return load + " " + LoadID;
                }
            }
        }

        public string ConvertedTenderResponseByDate
        {
            get
            {
                // Delegates to the same GenericHelper conversion that
                // Load.ConvertedCarrierTenderResponseByDate uses, so trip and load levels format
                // the deadline alike.
                return GenericHelper.GetConvertedTenderResponseByDate(TenderResponseByDate);
            }
        }

        public string CarrierTripDisplayStatus
        {
            get
            {
                // A null or empty status yields an empty string and leaves
                // Config.CarrierTripDetailType untouched.
                if (!string.IsNullOrEmpty(TripDisplayStatus))
                {
                    if (GenericHelper.AreEqual(TripDisplayStatus, "Tendered"))
                    {
                        // Reading the property records the status kind in the shared
                        // Config.CarrierTripDetailType; whichever record is read last decides that
                        // value.
                        Config.CarrierTripDetailType = "Tendered";
                        string tendered = TransportResource.Rx("Tendered_title");
                        return tendered;
                    }
                    else if (GenericHelper.AreEqual(TripDisplayStatus, "Accepted"))
                    {
                        Config.CarrierTripDetailType = "Accepted";
                        string tendered = TransportResource.Rx("Accepted");
                        return tendered;
                    }
                    else if (GenericHelper.AreEqual(TripDisplayStatus, "partially accepted"))
                    {
                        // Only the text "partially accepted", as AreEqual matches it, maps to the
                        // stored kind PartiallyAccepted, written without the space.
                        Config.CarrierTripDetailType = "PartiallyAccepted";
                        string tendered = TransportResource.Rx("Partially_accepted_title");
                        return tendered;
                    }
                    else
                    {
                        // Any other status is returned as received, with no Rx lookup and no write
                        // to Config.
                        return TripDisplayStatus;
                    }
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        public string ConvertedDepartureDate
        {
            get
            {
                // The empty check keeps null or empty date strings away from
                // Utils.ConvertDateTime; such dates read as an empty string.
                if (!string.IsNullOrEmpty(DepartureDate))
                {
                    return Utils.ConvertDateTime(DepartureDate);
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        public string ConvertedArrivalDate
        {
            get
            {
                // Same guard as ConvertedDepartureDate, applied to ArrivalDate.
                if (!string.IsNullOrEmpty(ArrivalDate))
                {
                    return Utils.ConvertDateTime(ArrivalDate);
                }
                else
                {
                    return string.Empty;
                }
            }
        }
        #region Automation
        /// <summary>
        /// JsonIgnore keeps the automation IDs out of serialized JSON. As in LoadIDText, an empty
        /// LoadID falls back to the trip: TripID "42" gives AID_Trip42_Status, LoadID "L7" gives
        /// AID_LoadL7_Status.
        /// </summary>
        [JsonIgnore]
        public string StatusAutomationID
        {
            get
            {
                if (string.IsNullOrEmpty(LoadID))
                {
                    return $"AID_Trip{TripID}_Status";
                }
                return $"AID_Load{LoadID}_Status";
            }
        }
        /// <summary>
        /// Same load-or-trip choice as StatusAutomationID, giving AID_LoadL7_Accept or
        /// AID_Trip42_Accept.
        /// </summary>
        [JsonIgnore]
        public string AcceptButtonAutomationID
        {
            get
            {
                if (string.IsNullOrEmpty(LoadID))
                {
                    return $"AID_Trip{TripID}_Accept";
                }
                return $"AID_Load{LoadID}_Accept";
            }
        }
        /// <summary>
        /// Same load-or-trip choice as StatusAutomationID, giving AID_LoadL7_Decline or
        /// AID_Trip42_Decline.
        /// </summary>
        [JsonIgnore]
        public string DeclineButtonAutomationID
        {
            get
            {
                if (string.IsNullOrEmpty(LoadID))
                {
                    return $"AID_Trip{TripID}_Decline";
                }
                return $"AID_Load{LoadID}_Decline";
            }
        }
        #endregion Automation
    }
}
