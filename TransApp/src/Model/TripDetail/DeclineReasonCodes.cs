using TransApp.Localization;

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

        /// <summary>
        /// The language pack's label for the code, else the description the server sent.
        /// </summary>
        public string TranslatedDescription => TransportResource.GetResource(Code) ?? Description;
        public string AIDDescription { get; set; }
        public string BackgroundColor { get; set; }
        public string IconPath { get; set; }
    }
}
