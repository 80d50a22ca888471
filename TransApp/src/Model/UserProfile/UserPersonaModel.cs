namespace TransApp.Model.UserProfile
{
    /// <summary>
    /// Who is logged in: UserType ("Driver", "Carrier" or "Employee") picks the persona, and
    /// EntityCode is the code the transport API knows the user by. Date, time and unit settings
    /// shape what the pages show; ServerParameters switches features on and off.
    /// </summary>
    public class UserPersonaModel
    {
        public string userId { get; set; }
        public string UserType { get; set; }
        public string EntityCode { get; set; }
        public string DriverCode { get; set; }
        public string Name { get; set; }
        public string Language { get; set; }
        public string CarrierDescription { get; set; }
        public string DivisionDescription { get; set; }
        public string DateFormat { get; set; }
        public string DateFormatSeparator { get; set; }
        public string TimeFormatSeparator { get; set; }
        public string DateTimeFormatSeparator { get; set; }
        public string DistanceUom { get; set; }
        public string WeightUom { get; set; }
        public string LengthUom { get; set; }
        public ServerParameters ServerParameters { get; set; }
    }

    /// <summary>
    /// The customer's feature switches, sent as text ("TRUE"/"FALSE", enum names, numbers).
    /// </summary>
    public class ServerParameters
    {
        public string HIDE_OFFERED_ASSIGNMENTS { get; set; }
        public string STOP_CONFIRMATION_WORKFLOW { get; set; }
        public string INCLUDE_LOADING_UNLOADING_DETAILS { get; set; }
        public string POD_STATUS_TRIGGER { get; set; }
        public string POD_PROOFS_COMPUTATION_LEVEL { get; set; }
        public string POD_ATTACHMENT_MANDATORY_BEFORE_CHECKOUT { get; set; }
        public string DLVY_AUTHENTICATION { get; set; }
        public string CONFIRMATION_CD_EXPIRY_IN_HRS { get; set; }
        public string ENABLE_DLVY_QR_SCAN { get; set; }
        /// <summary>
        /// The allowed dock actions, e.g. "VIEW,CREATE,UPDATE,DELETE".
        /// </summary>
        public string DOCK_COMMITMENT_OPTIONS { get; set; }
        public string HIDE_SKIP_DELIVERY { get; set; }
        public string AUTO_TRANSMIT_GEO_DATA { get; set; }
        public string AUTO_TRANSMIT_GEO_DATA_INTERVAL_IN_MIN { get; set; }
        /// <summary>
        /// Minutes between two telemetry uploads.
        /// </summary>
        public double TimeIntervalForAutoTransmissionOfGeoData { get; set; }
        public string DISPLAY_CALCULATED_ETA { get; set; }
        public string DRVR_ACTIVITY_PAST_DAYS_EDITABLE { get; set; }
        public string PAGE_SIZE { get; set; }
        public string MIN_SEARCH_CHARS { get; set; }
        public string LOAD_HEADER_DETAIL_OPTIONS { get; set; }
        public string TRIP_HEADER_DETAIL_OPTIONS { get; set; }
        public string LOAD_TENDER_DETAIL_OPTIONS { get; set; }
    }
}
