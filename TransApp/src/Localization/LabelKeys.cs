/*
 * Keeps language-pack keys as constants, plus labels that are looked up on every read. The three
 * constant classes only hold key strings; several keys repeat across them with the same value,
 * such as Ok in all three and Attachments, Pallets and Volume in two, so either constant finds the
 * same label. AppResources passes each property's own name through nameof to TransportResource.Rx,
 * so the property name is the key, and renaming a property changes the label it finds. A key
 * missing from the pack comes back as the key itself, e.g. "Alert".
 */
namespace TransApp.Localization
{
    /// <summary>
    /// Language-pack keys (passed to TransportResource.Rx) and the status values that share them.
    /// </summary>
    public static class Constant
    {
        /// <summary>
        /// Lookups go through a Dictionary with the default, case-sensitive comparer, so this
        /// upper-case "CREATE" and a key "Create" would find different labels.
        /// </summary>
        public const string CREATE = "CREATE";
        public const string Dropped = "Dropped";
        public const string Failed = "Failed";
        public const string MyTenders = "MyTenders";
        public const string My_Assignments = "My_Assignments";
        public const string Ok = "Ok";
        public const string Pending = "Pending";
        /// <summary>
        /// GetTranslatedOperationalStatus turns the status "Picked Up" into this key by replacing
        /// spaces with underscores, so this label is what that status shows.
        /// </summary>
        public const string Picked_Up = "Picked_Up";
        public const string Something_Went_Wrong = "Something_Went_Wrong";
    }

    /// <summary>
    /// Language-pack keys of the trip details pages.
    /// </summary>
    public static class AppStrings
    {
        public const string Attachments = "Attachments";
        public const string Commodity = "Commodity";
        /// <summary>
        /// HandleTranslationToLoadType looks up the literals "Load" and "Trip" rather than these
        /// constants, so changing the value here leaves that method unchanged.
        /// </summary>
        public const string Load = "Load";
        public const string My_Assignments = "My_Assignments";
        public const string Ok = "Ok";
        public const string OutOfRoute_Distance = "OutOfRoute_Distance";
        public const string Pallets = "Pallets";
        public const string PendingTasksCompleted = "PendingTasksCompleted";
        public const string Pieces = "Pieces";
        public const string Shipments = "Shipments";
        public const string Status = "Status";
        public const string Tractor_EquipmentType = "Tractor_EquipmentType";
        public const string Tractor_Number = "Tractor_Number";
        public const string Trailer_EquipmentType = "Trailer_EquipmentType";
        public const string Trip = "Trip";
        public const string TripDetail_Popup_AddAttachment = "TripDetail_Popup_AddAttachment";
        public const string TripDetail_Popup_Attachments = "TripDetail_Popup_Attachments";
        public const string TripDetail_Popup_Decline = "TripDetail_Popup_Decline";
        public const string TripDetail_TrailerNumbersPopupError = "TripDetail_TrailerNumbersPopupError";
        public const string TripDetail_TrailerNumbersPopupTitle = "TripDetail_TrailerNumbersPopupTitle";
        public const string TripDetail_Weight = "TripDetail_Weight";
        public const string Unloaded_Distance = "Unloaded_Distance";
        public const string Volume = "Volume";
    }

    /// <summary>
    /// Language-pack keys of the shipment pages.
    /// </summary>
    public static class LanguageManager
    {
        /// <summary>
        /// Pallets, pieces, weight and damaged quantity each have a decimal-check key; all but
        /// weight also have a not-below-zero key, while weight has a greater-than-zero key.
        /// </summary>
        public const string AddAttachments = "AddAttachments";
        public const string Attachments = "Attachments";
        public const string Collapse_Items = "Collapse_Items";
        public const string Cubic = "Cubic";
        public const string DamagedQuantity_DecimalValidation = "DamagedQuantity_DecimalValidation";
        public const string DamagedQuantity_MustNot_LessThan_Zero = "DamagedQuantity_MustNot_LessThan_Zero";
        public const string Failed = "Failed";
        public const string Message = "Message";
        public const string MyTenders = "MyTenders";
        public const string Ok = "Ok";
        public const string PODCodeRequired = "PODCodeRequired";
        public const string Pallets = "Pallets";
        public const string PalletsAndPicesGreaterThanZero = "PalletsAndPicesGreaterThanZero";
        public const string PalletsDecimalValidation = "PalletsDecimalValidation";
        public const string PalletsMustNotLessThanZero = "PalletsMustNotLessThanZero";
        public const string Pieces = "Pieces";
        public const string PiecesDecimalValidation = "PiecesDecimalValidation";
        public const string PiecesMustNotLessThanZero = "PiecesMustNotLessThanZero";
        public const string ShipmentQuantitiesUpdated = "ShipmentQuantitiesUpdated";
        public const string ShipmentQuantitiesUpdatedFailed = "ShipmentQuantitiesUpdatedFailed";
        public const string Something_Went_Wrong = "Something_Went_Wrong";
        public const string Stops = "Stops";
        public const string TripDetail_Popup_Attachments = "TripDetail_Popup_Attachments";
        public const string TripDetail_Weight = "TripDetail_Weight";
        public const string View_Items = "View_Items";
        public const string Volume = "Volume";
        public const string WeightDecimalValidation = "WeightDecimalValidation";
        public const string WeightGreaterThanZero = "WeightGreaterThanZero";
    }

    /// <summary>
    /// Labels read as text (already looked up in the language pack), for C# and for XAML's x:Static.
    /// </summary>
    public class AppResources
    {
        /// <summary>
        /// Each read calls Rx again, so C# code reading after TransportResource.UpdateResources
        /// gets the new text, while a page bound once through x:Static keeps the text it got when
        /// it loaded.
        /// </summary>
        public static string Alert => TransportResource.Rx(nameof(Alert));
        public static string ConfirmDelivery => TransportResource.Rx(nameof(ConfirmDelivery));
        /// <summary>
        /// A format: {0} selected of {1} tenders.
        /// </summary>
        public static string Selected_Tender_Count => TransportResource.Rx(nameof(Selected_Tender_Count));
        public static string Tendered => TransportResource.Rx(nameof(Tendered));
        public static string Trailer_Number_label => TransportResource.Rx(nameof(Trailer_Number_label));
        public static string Trailer_not_assigned_label => TransportResource.Rx(nameof(Trailer_not_assigned_label));
        /// <summary>
        /// nameof supplies the whole property name, Key suffix included, so the pack must hold
        /// "CarrierShipmentSortByShipmentNumberKey"; TryAgainKey below works the same way.
        /// </summary>
        public static string CarrierShipmentSortByShipmentNumberKey => TransportResource.Rx(nameof(CarrierShipmentSortByShipmentNumberKey));
        public static string CarrierShipmentFilterBy => TransportResource.Rx(nameof(CarrierShipmentFilterBy));
        public static string WithoutInternet => TransportResource.Rx(nameof(WithoutInternet));
        public static string WithoutInternetContent => TransportResource.Rx(nameof(WithoutInternetContent));
        public static string TryAgainKey => TransportResource.Rx(nameof(TryAgainKey));
        public static string CarrierShipment_NoShipmentAssigned => TransportResource.Rx(nameof(CarrierShipment_NoShipmentAssigned));
        /// <summary>
        /// When the pack lacks this key, a screen shows the raw name
        /// "CarrierShipment_NoShipmentAssingedContent" rather than a blank.
        /// </summary>
        public static string CarrierShipment_NoShipmentAssingedContent => TransportResource.Rx(nameof(CarrierShipment_NoShipmentAssingedContent));
    }

    /// <summary>
    /// The same labels under the name the view models use.
    /// </summary>
    public class AppResource : AppResources
    {
    }
}
