/*
 * Carrier variant of the attachments view model with no members of its own; all behavior comes
 * from LoadOrTripAttachmentsBaseViewModel.
 */
using FFImageLoading.Forms;
using TransApp.ViewModels.Common;
using Xamarin.Forms;
using TransApp.Utility;
using TransApp.DataManager.Interfaces;

namespace TransApp.ViewModels.CarrierPersona
{
    public class CarrierLoadOrTripAttachmentViewModel : LoadOrTripAttachmentsBaseViewModel
    {
        public CarrierLoadOrTripAttachmentViewModel(ILogWriter logWriter) { }
    }
}
