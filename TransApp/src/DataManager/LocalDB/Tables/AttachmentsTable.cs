using SQLite;
using TransApp.Base.Enums;

namespace TransApp.DataManager.LocalDB.Tables
{
    /// <summary>
    /// An attachment saved while offline, with the file bytes, uploaded when the device is back
    /// online.
    /// </summary>
    [Table("AttachmentsTable")]
    public class AttachmentsTable
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public AttachmentCategory Category { get; set; }
        public string EntityCode { get; set; }
        public AttachmentEntityType EntityType { get; set; }
        public byte[] FileBytes { get; set; }
        public string FilePath { get; set; }
        public AttachmentFileType FileType { get; set; }
        public string UploadedDateTime { get; set; }
    }
}
