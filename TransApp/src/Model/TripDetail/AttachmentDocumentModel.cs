namespace TransApp.Model.TripDetail
{
    /// <summary>
    /// An attachment as the attachment lists show it. IsChecked marks it for deletion, and
    /// IsSelectionModeEnabled says whether this user may select it (only the uploader may).
    /// </summary>
    public class AttachmentDocumentModel : BindableBase
    {
        public string DocId { get; set; }
        public string DocName { get; set; }
        public string DocType { get; set; }
        public string CreatedBy { get; set; }
        public string CreatedOn { get; set; }
        public bool IsPod { get; set; }

        public string DisplayCreatedBy => CreatedBy;
        public string DisplayCreatedOn => CreatedOn;

        // The names the load or trip attachment page (CarrierLoadOrTripAttachmentPage) binds.
        public string TruncatedTitle => DocName;
        public string TruncatedDescription => DisplayCreatedBy + ", " + DisplayCreatedOn;
        public bool IsSelectedForDeletion { get => IsChecked; set => IsChecked = value; }

        bool _isChecked;
        public bool IsChecked
        {
            get => _isChecked;
            set
            {
                if (SetProperty(ref _isChecked, value))
                    RaiseCheckVisibility();
            }
        }

        bool _isSelectionModeEnabled;
        public bool IsSelectionModeEnabled
        {
            get => _isSelectionModeEnabled;
            set => SetProperty(ref _isSelectionModeEnabled, value);
        }

        #region Proof processing rows
        bool _isInEditMode;
        /// <summary>
        /// While a proof list is being edited, each row shows a check box instead of its arrow.
        /// </summary>
        public bool IsInEditMode
        {
            get => _isInEditMode;
            set
            {
                if (SetProperty(ref _isInEditMode, value))
                    RaiseCheckVisibility();
            }
        }

        public bool IsCheckVisible => IsInEditMode && IsChecked;
        public bool IsUncheckVisible => IsInEditMode && !IsChecked;

        bool _isAttachButtonVisible;
        /// <summary>
        /// True for the placeholder row of a proof that still has to be attached.
        /// </summary>
        public bool IsAttachButtonVisible
        {
            get => _isAttachButtonVisible;
            set => SetProperty(ref _isAttachButtonVisible, value);
        }

        double _opacity = 1;
        public double Opacity
        {
            get => _opacity;
            set => SetProperty(ref _opacity, value);
        }
        #endregion

        void RaiseCheckVisibility()
        {
            OnPropertyChanged(nameof(IsCheckVisible));
            OnPropertyChanged(nameof(IsUncheckVisible));
            OnPropertyChanged(nameof(IsSelectedForDeletion));
        }
    }
}
