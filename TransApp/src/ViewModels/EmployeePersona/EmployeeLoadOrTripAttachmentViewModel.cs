/*
 * Employee attachments view model with no behavior beyond LoadOrTripAttachmentsBaseViewModel.
 */
using TransApp.ViewModels.Common;

namespace TransApp.ViewModels.EmployeePersona
{
    public class EmployeeLoadOrTripAttachmentViewModel : LoadOrTripAttachmentsBaseViewModel
    {
        public EmployeeLoadOrTripAttachmentViewModel()
        {
        }
    }
}
