/*
 * Holds one attachment's bytes, file type, category and owning entity code, and tells bindings
 * when its add-button visibility or delete selection changes. The image and document flags are
 * computed from FileType. UploadedDateTime is filled from JSON.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using TransApp.Base.Enums;
using Newtonsoft.Json;

namespace TransApp.Base
{
    public class BaseEntityAttachmentModel : INotifyPropertyChanged
    {
        #region Properties

        public byte[] File { get; set; }

        public AttachmentFileType FileType { get; set; }

        public AttachmentCategory Category { get; set; }

        public AttachmentEntityType EntityType { get; set; }

        public string EntityCode { get; set; }
        public string FilePath { get; set; }

        private bool _isAddAttachVisible;

        public bool IsAddAttachVisible
        {
            get => _isAddAttachVisible;
            set
            {
                _isAddAttachVisible = value;
                OnPropertyChanged("IsAddAttachVisible");
            }
        }

        /// <summary>
        /// Exactly one of this and IsAttachmentAnDocument is true, because any FileType other than
        /// Image counts as a document.
        /// </summary>
        public bool IsAttachmentAnImage => FileType.Equals(AttachmentFileType.Image);

        public bool IsAttachmentAnDocument => !FileType.Equals(AttachmentFileType.Image);

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The setters pass their property names explicitly, so the CallerMemberName default only
        /// applies to callers that leave the name out.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private bool _isSelectedForDelete;

        public bool IsSelectedForDelete
        {
            get => _isSelectedForDelete;
            set
            {
                _isSelectedForDelete = value;
                OnPropertyChanged("IsSelectedForDelete");
            }
        }

        /// <summary>
        /// Newtonsoft.Json reads and writes this property under the key intiatedDate rather than
        /// the property name.
        /// </summary>
        [JsonProperty("intiatedDate")]
        public string UploadedDateTime { get; set; }
        #endregion
    }
}
