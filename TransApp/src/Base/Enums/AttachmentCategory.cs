/*
 * Attachment categories backed by int, numbered from SIGN = 0 to OTHER = 5.
 */
namespace TransApp.Base.Enums
{
    public enum AttachmentCategory : int
    {
        SIGN,
        DRVR_IMG,
        POD_IMG,
        POD_FILE,
        DOCK_RCPT,
        OTHER
    }
}
