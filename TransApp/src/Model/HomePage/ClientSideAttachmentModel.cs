using System.Collections.Generic;
using Plugin.FilePicker.Abstractions;
using TransApp.Base.Enums;

namespace TransApp.Model.HomePage
{
    /// <summary>
    /// What the user picked to attach (camera, gallery or files) and the entity it goes to;
    /// passed to the attachments page as "AttachmentsModel".
    /// </summary>
    public class ClientSideAttachmentModel
    {
        public string AttachmentEntityCode { get; set; }
        public AttachmentEntityType AttachmentEntityType { get; set; }
        public AttachmentFileType AttachmentFileType { get; set; }
        public MediaOption Media { get; set; }
        public List<string> FilePaths { get; set; }
        public List<FileData> FileData { get; set; }
    }
}
