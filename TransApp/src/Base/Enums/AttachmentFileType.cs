/*
 * File formats for attachments: Image = 0, PDFDocument = 1, WordDocument = 2.
 */
namespace TransApp.Base.Enums
{
    public enum AttachmentFileType
    {
        Image,
        PDFDocument,
        WordDocument
    }
}
