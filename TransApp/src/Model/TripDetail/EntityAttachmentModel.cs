namespace TransApp.Model.TripDetail
{
    /// <summary>
    /// An attachment of a load, trip, stop or shipment as the attachment API lists it; Category
    /// "POD_FILE" or "POD_IMG" marks a proof of delivery.
    /// </summary>
    public class EntityAttachmentModel
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string FileType { get; set; }
        public string Category { get; set; }
        public string CreatedBy { get; set; }
        public string CreatedDate { get; set; }
    }

    /// <summary>
    /// Asks for the attachments of one entity.
    /// </summary>
    public class EntityAttachmentRequestModel
    {
        public string EntityCode { get; set; }
        public string EntityType { get; set; }
        public string UserId { get; set; }
    }

    /// <summary>
    /// Body of the attachment upload call; no caller fills it yet.
    /// </summary>
    public class UploadAttachmentsRequestModel
    {
    }
}
