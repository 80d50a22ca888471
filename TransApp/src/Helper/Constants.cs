namespace TransApp.Helper
{
    /// <summary>
    /// Keys of the navigation parameters between the carrier pages, and the values they carry.
    /// </summary>
    public static class Constants
    {
        public const string ENTITYID = "EntityId";
        public const string DETAILTYPE = "DetailType";
        public const string LOADORTRIPID = "LoadOrTripID";
        public const string ACCEPTEDTENDEREDTRIP = "AcceptedOrTenderedTrip";
        public const string OPERATIONALSTATUS = "OperationalStatus";
        public const string STOP = "Stop";
        public const string TENDERED = "Tendered";
        public const string LOAD = "Load";
        public const string TRIP = "Trip";
    }
}
