namespace TransApp.Model
{
    /// <summary>
    /// A reason code offered when the driver updates a stop's ETA; the list highlights the
    /// selected one through BackgroundColor and IconPath.
    /// </summary>
    public class UpdateEtaExceptionCodes : BindableBase
    {
        public string Code { get; set; }
        public string Description { get; set; }
        public string BackgroundColor { get; set; }
        public string IconPath { get; set; }
    }
}
