using System.Collections.ObjectModel;
using System.ComponentModel;
using TransApp.Model.TripDetail;

namespace TransApp.Model
{
    /// <summary>
    /// The attachments of one entity (load, trip, stop or shipment) under a heading in a grouped
    /// list; ObjectId is the id of that entity.
    /// </summary>
    public class AttachmentGroup : ObservableCollection<AttachmentDocumentModel>
    {
        public string ObjectId { get; set; }
        public string Heading { get; set; }
        public string AttachmentTitle => Heading;

        string _headerSelectText;
        /// <summary>
        /// The header's "Select"/"Clear" text, toggled when the user taps it.
        /// </summary>
        public string HeaderSelectText
        {
            get => _headerSelectText;
            set
            {
                _headerSelectText = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(HeaderSelectText)));
            }
        }

        bool _stopsShowSelectButton;
        public bool StopsShowSelectButton
        {
            get => _stopsShowSelectButton;
            set
            {
                _stopsShowSelectButton = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(StopsShowSelectButton)));
            }
        }
    }
}
