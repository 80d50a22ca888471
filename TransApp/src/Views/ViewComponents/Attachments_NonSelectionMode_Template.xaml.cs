using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TransApp.Views.ViewComponents
{
    /// <summary>
    /// Attachment row outside selection mode: document name, who added it and when, and the POD
    /// mark; bound to an AttachmentDocumentModel.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Attachments_NonSelectionMode_Template : ViewCell
    {
        public Attachments_NonSelectionMode_Template()
        {
            InitializeComponent();
        }
    }
}
