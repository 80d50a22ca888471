/*
 * Holds the app's shared settings in one static class. It has three kinds of members: fixed text
 * constants (setting key names, status and level codes, navigation keys, date formats, message
 * texts), mutable static properties that screens and view models use to share the current load,
 * trip, stop, shipment and user, and the addresses of the server endpoints. Most addresses are
 * expression-bodied properties or methods that join App.URL with a relative path on every read, so
 * a change to App.URL shows up in the next address built. The shared properties have no locking
 * and no reset here, so a value one screen assigns stays visible to all others until something
 * overwrites it.
 */
#region NameSpaces
using System.Collections.Generic;
using System.Collections.ObjectModel;
using TransApp.Model;
using TransApp.Model.HomePage;
using TransApp.Model.OnDuty;
using Plugin.FilePicker.Abstractions;
using TransApp.Base.Enums;
#endregion

namespace TransApp
{
    public static class Config
    {
        //We are using the ApplicationJSON content type for all our HTTP request.
        public static readonly string ApplicationJson = "application/json";

        //API Key to Display Google Map
        public static readonly string GoogleMapsAPIKeyName = "GOOGLE_MAP_API_KEY";

        //API Timeout in ms
        public static readonly string ApiTimeoutKeyName = "API_TIMEOUT";

        //Driver Swap Success
        public static readonly string DriverSwapSuccess = "DRIVER_SWAP_SUCESS";

        /// <summary>
        /// A single list created when the class is first used; the setter is public, so callers can
        /// add to it or replace it, and every later reader sees either change.
        /// </summary>
        public static List<string> FilePaths { get; set; } = new List<string>();

        //Network Lost
        public static readonly string NetworkConnectionLost = "the network connection was lost";
        public static readonly string SslErrorMessage = "connection reset by peer";

        /// <summary>
        /// Matches the wording .NET uses in the UriFormatException raised when the host part of a
        /// URI can't be parsed.
        /// </summary>
        public static readonly string HostName_Error = "Invalid URI: The hostname could not be parsed.";

        /// <summary>
        /// The same text the activities view model compares CurrentOnDutyLoadType against, written
        /// there as a literal, when it chooses between the load id and the trip id.
        /// </summary>
        public static readonly string Load = "Load";
        /// <summary>
        /// A culture name in the language-region form that CultureInfo accepts.
        /// </summary>
        public static readonly string ThaiCultureName = "th-TH";

        #region On Duty Api

        /// <summary>
        /// Starts as an empty Entity rather than null, so a read before any load or trip is opened
        /// sees default members instead of a null reference.
        /// </summary>
        public static Entity CurrentLoadOrTrip { get; set; } = new Entity();
        /// <summary>
        /// CurrentLoadOrTripId and OnDutyLoadOrTripId are separate, so opening one assignment's
        /// details need not replace the id of the one on duty; the activities view model reads only
        /// the on-duty id.
        /// </summary>
        public static string CurrentLoadOrTripId { get; set; } = "";
        public static string OnDutyLoadOrTripId { get; set; } = "";
        public static List<StopLocation> CurrentLoadStopLocations { get; set; } = new List<StopLocation>();
        /// <summary>
        /// Unlike the neighbouring properties, this one and StopsList have no initializer and stay
        /// null until assigned.
        /// </summary>
        public static string CurrentLoadStatus { get; set; }
        public static List<TransApp.Model.Stop> StopsList { get; set; }
        public static string CurrentLoadType { get; set; } = "";
        /// <summary>
        /// Starts empty; the activities view model fills loadId only for "Load" and tripId only for
        /// "Trip", so with this empty start value neither id is set.
        /// </summary>
        public static string CurrentOnDutyLoadType { get; set; } = "";

        public static TransApp.Model.Stop CurrentStop { get; set; }

        public static ShipmentPodExceptionCodes SelectedShipmentPodException { get; set; }

        /// <summary>
        /// Being an ObservableCollection, a bound list follows items added to or removed from it,
        /// but replacing the whole collection through this static auto-property raises no change
        /// notification.
        /// </summary>
        public static ObservableCollection<ShipmentPodExceptionCodes> ShipmentPodExceptionCodes { get; set; }
        public static Shipment CurrentShipment { get; set; }
        //Saving Details of Stop CurrentlyOnDuty
        public static Stop OnDutyStop { get; set; }

        /// <summary>
        /// Page title texts here start empty rather than null, so they can be shown or concatenated
        /// before any page sets them.
        /// </summary>
        public static string OnDutyPageTitle { get; set; } = "";

        public static CarrierLoadStatus CurrentLoadOperationalStatus { get; set; }

        public static List<Plugin.FilePicker.Abstractions.FileData> FileDataList { get; set; }
        public static ProcessingStopModel ProcessingStop { get; set; }


        //Knowing whether stop is checked in or not
        //By default it will be false
        public static bool IsDriverCheckedIn { get; set; } = false;
        /// <summary>
        /// Without an initializer this starts false, the same as IsDriverCheckedIn.
        /// </summary>
        public static bool IsDropBtnVisible { get; set; }

        #endregion

        #region Processing Stop

        //Reply message of a call that went through
        public static readonly string SUCCESS = "SUCCESS";

        //Stop initials (Pick, Drop, Pick and Drop)
        public static readonly string P = "P";
        public static readonly string D = "D";
        /// <summary>
        /// PD marks a stop that is both pickup and drop, so a test for pickups written as equality
        /// with P alone doesn't match a PD stop.
        /// </summary>
        public static readonly string PD = "PD";

        //POD_PROOFS_COMPUTATION_LEVEL values
        public static readonly string STOP = "STOP";
        public static readonly string SHIPMENT = "SHIPMENT";

        //POD_STATUS_TRIGGER values
        public static readonly string POD_STOP_LEVEL = "POD_STOP_LEVEL";
        public static readonly string POD_WITH_SHIPMENT_ACTUALS = "POD_WITH_SHIPMENT_ACTUALS";

        //Entity type of a shipment POD update
        public static readonly string Shipment = "Shipment";

        /// <summary>
        /// Navigation parameter keys; the pages that receive them read the same texts.
        /// </summary>
        public static readonly string EntityViewModel = "EntityViewModel";
        public static readonly string ShipmentId = "ShipmentId";
        public static readonly string Stop = "Stop";

        #endregion

        #region Page Headings

        /// <summary>
        /// Like OnDutyPageTitle, these start empty and keep whatever the last page assigned.
        /// </summary>
        public static string LoadOrTripDetailPageTitle { get; set; } = "";
        public static string TrackDetailsPageTitle { get; set; } = "";

        #endregion
        /// <summary>
        /// Holds one POD status update payload shared across screens; it stays null until a screen
        /// assigns it.
        /// </summary>
        public static UpdatePodStatusModel StopPodStatusModel { get; set; }
        #region TripDetails
        /// <summary>
        /// This will contain the detail for reading trip/load details
        /// </summary>
        public static string CarrierTripDetailType { get; set; } = string.Empty;
        #endregion

        public static bool CanEditAttachments { get; set; }
        
        /// <summary>
        /// Both flags start false and are plain shared switches with no other logic here.
        /// </summary>
        public static bool IsCompletedAssignment { get; set; }

        #region Date & Time Constants
        /// <summary>
        /// The T is quoted as a literal, hours are 24-hour HH and precision stops at seconds with
        /// no fraction or offset, so a time of fourteen hours, nine minutes, seven seconds is
        /// written as ...T14:09:07 and carries no time zone.
        /// </summary>
        public static readonly string DateTimeApiFormat = "yyyy-MM-dd'T'HH:mm:ss";
        /// <summary>
        /// hh is the 12-hour clock and tt adds the AM/PM designator of the current culture, so
        /// 14:09 shows as 02:09 PM under an English culture.
        /// </summary>
        public static readonly string TimeFormatToDisplay = "hh:mm tt";
        public static readonly string DateFormatToDisplay = "yyyy-MM-dd";

        #endregion

        #region Assignments
        /// <summary>
        /// Null until assigned, unlike the lists above that start empty.
        /// </summary>
        public static List<Model.Assignment> OfferedAssignments { get; set; }
        /// <summary>
        /// True once the landing page has run TaskExecutionSerialToDOL, which it runs only before
        /// the first offer is opened.
        /// </summary>
        public static bool SerialToDOLExecuted { get; set; }
        #endregion

        #region Constants For Map

        public static readonly string BaiduMapDirectionKey = "YOUR_BAIDU_MAP_API_KEY";
        #endregion

        #region Logged In type
        public static string LoggedInUserName { get; set; }
        /// <summary>
        /// The kind of user who logged in, held beside the user name so both can be read after
        /// login.
        /// </summary>
        public static UserType UserType { get; set; }
        /// <summary>
        /// These three texts name the supported sign-in kinds and are compared as plain strings.
        /// </summary>
        public static readonly string LIAM = "LIAM";
        public static readonly string SAML = "SAML";
        public static readonly string OAUTH = "OAUTH";
        #endregion

        public static readonly string DataSynced = "TM to TMU Data sync done";
        public static readonly string DataAlreadyInSync = "Data already in sync";

        //Eg:((BU-5044) Stop is already completed and user trying to start again)
        public static readonly string TaskAlreadyCompleted = "This task is already completed";

        //Response exception message
        public static readonly string AssignmentDeleted = "OnDuty Entity was deleted"; 

        public static readonly string LocationEventCode = "CURL";

        //OTM Spot Approval URLs
        public static readonly string SpotApprovalURL = "Spot_Approval_URL";

        #region SOQP
        /// <summary>
        /// Expression-bodied but returning fixed literals: one pair for starting a stop (unloading
        /// for delivery, loading for pickup) and one pair for completing it (drop stop, pick stop).
        /// </summary>
        public static string GeneralEventForStartDelivery => "Unloading Started";
        public static string GeneralEventForStartPickup => "Loading Started";

        public static string GeneralEventForDropStop => "Unloading Complete";
        public static string GeneralEventForPickStop => "Loading Complete";

        /// <summary>
        /// Three labels for how finely shipment items are described, from summary level down to
        /// container detail.
        /// </summary>
        public static readonly string ShipmentItemSummaryLevel = "Item Summary Level";
        public static readonly string ShipmentItemDetailLevel = "Item Detail Level";
        public static readonly string ShipmentContainerDetailLevel = "Container Detail Level";
        #endregion

        #region API's


        #region OnDuty APIs

        /// <summary>
        /// Each address below is rebuilt on every read from App.URL and a path with no leading
        /// slash, so App.URL has to end with a slash for a well-formed address; if App.URL is null,
        /// the concatenation still succeeds and yields only the path.
        /// </summary>
        public static string GetPodExceptionCodes => App.URL + @"load/getShipmentPODCodes";

        public static string GetStopPodExceptionCodes => App.URL + @"load/getStopPODCodes";

        /// <summary>
        /// Builds the same address as GetPodExceptionCodes; the stop variant above differs only in
        /// its last path segment.
        /// </summary>
        public static string GetShipmentPodExceptionCodes => App.URL + @"load/getShipmentPODCodes";

        /// <summary>
        /// API to get Load Details
        /// </summary>
        public static string GetLoadDetailsByLoadIdURL(string loadID)
        {
            // The id is appended as a path segment without escaping, so a null id leaves the
            // address ending in a slash, and a / or ? inside the id changes the path or starts a
            // query.
            return App.URL + @"load/getLoadDetails/" + loadID;
        }

        /// <summary>
        /// API to get Load Tracking Details
        /// </summary>
        public static string GetLoadTrackingDetailsURL => App.URL + @"load/getTrackingDetails";

        /// <summary>
        /// API to get Trip Details
        /// </summary>
        public static string GetTripDetailsByTripIdURL(string tripID)
        {
            // Same construction as the load details method, under the trip path.
            return App.URL + @"trip/getTripDetails/" + tripID;
        }

        /// <summary>
        /// API to get Trip Tracking Details
        /// </summary>
        public static string GetTripTrackingDetailsURL => App.URL + @"trip/getTrackingDetails";
        public static string ArriveAtSkippedStop => App.URL + @"driver/arriveAtSkippedStop";
        public static string GetOfferedLoads => App.URL + @"driver/getOfferedLoads";
        public static string GetAcceptedLoads => App.URL + @"driver/getAcceptedLoads";
        public static string GetDeliveredLoads => App.URL + @"driver/getDeliveredLoad";
        public static string AcceptOffer => App.URL + @"driver/confirmOfferedLoad";
        public static string DeclineOffer => App.URL + @"driver/declineOfferedLoad";
        public static string GetDeclinedCodesList => App.URL + @"driver/getDeclinedCodesList";
        public static string StartDuty => App.URL + @"driver/startDuty";
        public static string GetUpcomingStop => App.URL + @"driver/getUpcomingStop";
        public static string ArrivedAtStop => App.URL + @"driver/arriveAtStop";
        public static string GetCurrentStopTaskStatus => App.URL + @"driver/getCurrentStopTaskStatus";
        public static string GetOndutyEntityDetails => App.URL + @"driver/getOnDutyEntityDetails";
        public static string UpdateOndutyEntityDetails => App.URL + @"driver/updateOnDutyEntityDetails";
        public static string ConfirmCurrentStop => App.URL + @"driver/completeCurrentStop";
        public static string EndAssignment => App.URL + @"driver/endTrip";
        public static string UpdateLocation => App.URL + @"driver/updateLocation";
        public static string GetStopTaskStatus => App.URL + @"driver/getStopTaskStatus";
        public static string GetPartiallyCompletedAssignmentsURL()
        {
            // Takes the entity code from the user persona; when UserPersonaData or its EntityCode
            // is null, the null-conditional gives null, which concatenation treats as empty, so
            // the address ends in getPartiallyDeliveredLoads/.
            return App.URL + @"driver/getPartiallyDeliveredLoads/" + App.UserPersonaData?.EntityCode;
        }

        public static string GetRelatedDrivers => App.URL + @"driver/getRelatedDrivers";
        public static string SwapDrivers => App.URL + @"driver/driverSwap";
        public static string UpdatePartiallyCompletedAssignment => App.URL + @"driver/updatePartiallyCompletedAssignment";
        public static string GetOndutyRecordForOffline => App.URL + @"driver/getOndutyRecordForOffline";
        public static string GetOndutyAssignmentDetails => App.URL + @"driver/getDetailsForOffline";
        /// <summary>
        /// Builds the same address as GetFreightCharges in the stop section.
        /// </summary>
        public static string GetEmployeeFreightCharges => App.URL + @"summary/getFreightCharge";
        #endregion

        #region PostTelemetryData
        /// <summary>
        /// Returns the bare base address, or an empty string instead of null when App.URL is unset.
        /// </summary>
        public static string GetWebViewCookies => App.URL ?? "";
        /// <summary>
        /// A composite format with nine slots, {0} to {8}: {0} goes before the query, {1} is put in
        /// front of ID to form that parameter's name, and the rest fill carrier, vehicle, driver,
        /// latitude, longitude and location time; string.Format throws FormatException if given
        /// fewer than nine arguments, and the values are inserted unescaped.
        /// </summary>
        public static string PostTelemetryData => "{0}?/api=AutoGeo&{1}ID={2}&Carrier={3}&Vehicle={4}&Driver={5}&CurrentLatitude={6}&CurrentLongitude={7}&CurrentLocTime={8}";
        #endregion
        #region Driver Activity APIs

        public static string GetDriverActivities => App.URL + @"activity/getActivityCodes";
        /// <summary>
        /// Ends with the query key startDate and no equals sign or value, so whatever is appended
        /// to it continues that key.
        /// </summary>
        public static string GetDriverActivityLogs => App.URL + @"activity/getDriverActivities?startDate";
        public static string GetCurrentDriverActivity => App.URL + @"activity/getCurrentDriverActivity";
        public static string PostStartDriverActivity => App.URL + @"activity/startDriverActivity";
        public static string PostEndDriverActivity => App.URL + @"activity/endDriverActivity";
        public static string PostCreateDriverActivity => App.URL + @"activity/createDriverActivity";
        public static string PostUpdateDriverActivity => App.URL + @"activity/updateDriverActivity";
        public static string PostDeleteDriverActivity => App.URL + @"activity/deleteDriverActivity";
        #endregion

        #region Stop APIs

        public static string UpdateStopETA => App.URL + @"stop/updateStopETA";
        public static string GetFreightCharges => App.URL + @"summary/getFreightCharge";
        public static string GetUpdateETACodesList => App.URL + @"stop/getUpdateETACodesList";
        public static string GetLoadStopLocations => App.URL + @"stop/fetchStopLocationsInLoad";
        public static string GetTripStopLocations => App.URL + @"stop/fetchStopsInTrip";
        public static string GetProcessingStop => App.URL + @"stop/processingStop";
        public static string StopCheckIn => App.URL + @"stop/stopCheckin";
        public static string StopCheckOut => App.URL + @"stop/stopCheckout";
        public static string StopConfirm => App.URL + @"stop/stopConfirm";
        public static string UpdatePodStatus => App.URL + @"stop/updatePODStatus";
        public static string StopStatus => App.URL + @"stop/getStopStatus";

        public static string StopLoadingUnloadingStart => App.URL + @"stop/trailerLoadingUnloadingStart";
        public static string StopLoadingUnloadingEnd => App.URL + @"stop/trailerLoadingUnloadingEnd";

        /// <summary>
        /// Expression-bodied version of the same id-in-path pattern as the load and trip detail
        /// methods, with the same unescaped id.
        /// </summary>
        public static string GetStopDetailsByStopIdURL(string stopID) => App.URL + @"stop/getStopDetails/" + stopID;
        #endregion

        #region User APIs

        /// <summary>
        /// The stop id goes into the query string unescaped; a null id leaves stopId= with an empty
        /// value.
        /// </summary>
        public static string SkipDeliveryURL(string stopID) => App.URL + @"stop/skipDelivery?stopId=" + stopID;
        public static string GetUserPersona => App.URL + @"user/getUserPersona";
        public static string GetUserProfile => App.URL + @"user/getUserProfile";
        public static string GetUsers => App.URL + @"user/getUsers";
        public static string UpdateUserProfile => App.URL + @"user/updateUserProfile";

        #endregion

        #region Attachment APIs

        public static string DeleteUserProfilePic => App.URL + @"attachment/deleteUserProfilePic";
        public static string DeleteEntityAttachments => App.URL + @"attachment/deleteEntityAttachment";
        public static string GetUserProfilePic => App.URL + @"attachment/getUserPic";
        public static string UploadUserProfilePic => App.URL + @"attachment/uploadUserPic";
        public static string GetEntityAttachments => App.URL + @"attachment/getEntityAttachment";
        public static string UploadEntityAttachments => App.URL + @"attachment/uploadEntityAttachment";
        public static string GetAttachmentContent => App.URL + @"attachment/getAttachmentContent";

        #endregion
        
        #region Shipment APIs       

        public static string GetShipmentDetail => App.URL + @"shipment/shipmentDetail";

        #endregion

        #region OTP APIs
        public static string GetOTP => App.URL + @"otp/generate";
        public static string VerifyOTP => App.URL + @"otp/verify";
        #endregion

        #region Dock commitment APIs

        public static string GetDockCommitmentDefaults => App.URL + @"dockCommitment/getDockCommitmentDefaults";
        public static string GetDockDetails => App.URL + @"dockCommitment/getDockCommitmentDetails";
        public static string CreateDock => App.URL + @"dockCommitment/createDockCommitment";
        public static string UpdateDock => App.URL + @"dockCommitment/updateDockCommitment";
        public static string DeleteDock => App.URL + @"dockCommitment/deleteDockCommitment";
        public static string FindDockSlots => App.URL + @"dockCommitment/getDockCommitmentSlots";

        #endregion

        #region Login APIs

        /// <summary>
        /// Login and logout are also built from App.URL, so App.URL has to be set before login can
        /// reach the server.
        /// </summary>
        public static string Login => App.URL + @"oauth/login";
        public static string Logout => App.URL + @"oauth/logout";

        #endregion

        #region General APIs

        public static string CreateGeneralEvent => App.URL + @"general/generalEvent";

        #endregion
        #region MapSettings APIs

        /// <summary>
        /// The only server address not built from App.URL: a Google Distance Matrix request with
        /// five format slots, origin latitude and longitude in {0} and {1}, destination in {2} and
        /// {3}, and the API key in {4}.
        /// </summary>
        public static string GetDistanceByGoogle => @"https://maps.googleapis.com/maps/api/distancematrix/json?origins={0},{1}&destinations={2},{3}&key={4}";

        #endregion

        #region Tender/Carrier/Employee
        public static string GetOfferedTenders => App.URL + @"carrier/getTenderedOffers";
        public static string GetAcceptedTenders => App.URL + @"carrier/getAcceptedOffers";
        public static string GetDeclineReasonCodes(string level)
        {
            // level is placed in the entityType query value unescaped; GetTenderRejectCodes below
            // is the same path without any query.
            return App.URL + @"tender/getTenderRejectCodes?entityType=" + level;
        }
        public static string GetExecutionAssignments => App.URL + @"employee/getExecutionAssignments";
        public static string GetPlannedAssignments => App.URL + @"employee/getPlannedAssignments";
        public static string AcceptTender => App.URL + @"tender/acceptTender";
        public static string GetTenderRejectCodes => App.URL + @"tender/getTenderRejectCodes";
        public static string RejectTender => App.URL + @"tender/rejectTender";
        public static string Search => App.URL + @"search";
        #endregion

        #region TMApp Constants
        /// <summary>
        /// A line separator is two field separators back to back, so splitting "a^^b" on the single
        /// separator alone gives a, an empty field, then b.
        /// </summary>
        public static string Seperator => "^";
        public static string LineSeperator => "^^";
        /// <summary>
        /// Fourteen digits with no separators: two for the day, two for the month, four for the
        /// year, then 24-hour hours, minutes and seconds.
        /// </summary>
        public static string DatetimeFormat => "ddMMyyyyHHmmss";
        /// <summary>
        /// These hold key names, not timestamps.
        /// </summary>
        public static string LastUploadedTimestamp => "LastUploadedTimestamp";
        public static string LastSuccessfulUploadedTimestamp => "LastSuccessfulUploadedTimestamp";
        /// <summary>
        /// Parts of an HTTP Basic authorization header: the header name, the scheme name with the
        /// trailing space that separates it from the credentials, and the colon that joins user
        /// name and password before Base64 encoding.
        /// </summary>
        public static string Authorization => "Authorization";
        public static string Basic => "Basic ";
        public static string Colon => ":";
        #endregion
        #region Push Notification
        /// <summary>
        /// Always Trip, unlike CurrentLoadType, which changes with the assignment.
        /// </summary>
        public static string EntityType => "Trip";
        public static string GetNotificationCount => App.URL + @"notification/getCurrentCount";
        public static string GetNotificationList => App.URL + @"notification/getNotificationList";
        public static string UpdateNotificationStatus => App.URL + @"notification/updateNotification";
        public static string GetEntityStatus => App.URL + @"notification/getEntityStatus";
        #endregion

        /// <summary>
        /// These addresses end in a slash so that a value can be appended directly as the last path
        /// segment.
        /// </summary>
        public static string GetMonthlyTenders => App.URL + @"carrier/getOffersByMonth/";
        public static string GetTenderedLoadData => App.URL + @"carrier/getCarrierTenderedLoadDetails/";
        public static string GetTenderedTripData => App.URL + @"carrier/getCarrierTenderedTripDetails/";
        public static string GetAcceptedLoadData => App.URL + @"carrier/getCarrierAcceptedLoadDetails/";
        public static string GetAcceptedTripData => App.URL + @"carrier/getCarrierAcceptedTripDetails/";
        public static string GetEmployeeLoadExecutionData => App.URL + @"employee/getExecutionLoadDetails/";
        public static string GetEmployeeTripExecutionData => App.URL + @"employee/getExecutionTripDetails/";
        public static string GetEmployeeLoadPlannedData => App.URL + @"employee/getPlannedLoadDetails/";
        public static string GetEmployeeTripPlannedData => App.URL + @"employee/getPlannedTripDetails/";
        /// <summary>
        /// API to update Tractor/Vehicle number for trip 
        /// </summary>
        public static string UpdateTractorNumber => App.URL + @"trip/updateTractorNumber";
        #endregion

        public static bool IsCreateDockFromStopDetail { get; set; }

        public static string GetEmployeeMonthlyTenders => App.URL + @"employee/getOffersByMonth/";

        /// <summary>
        /// An error code and its description text, kept side by side as a pair.
        /// </summary>
        public static readonly string AuthError = "AUTHENTICATION_ERROR";
        public static readonly string AuthError_Desc = "Error occured with authentication";
    }
}
