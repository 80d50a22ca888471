namespace TransApp.Model.TripDetail
{
    /// <summary>
    /// A reason offered when an offer or tender is declined; the list highlights the selected
    /// one through BackgroundColor and IconPath.
    /// </summary>
    public class DeclineReasonCodes : BindableBase
    {
        public string Code { get; set; }
        public string Description { get; set; }
        public string AIDDescription { get; set; }
        public string BackgroundColor { get; set; }
        public string IconPath { get; set; }
    }
}
