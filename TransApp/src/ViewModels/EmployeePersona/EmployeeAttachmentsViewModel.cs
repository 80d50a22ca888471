/*
 * Employee attachments view model that, when constructed, routes App.FilesSelectedEvent
 * notifications into the inherited OnFilesSelected handler.
 */
namespace TransApp.ViewModels.EmployeePersona
{
    using Xamarin.Forms;
    using ViewModels.Common;
    public class EmployeeAttachmentsViewModel : AttachmentsBaseViewModel
    {
        #region Constructor
        public EmployeeAttachmentsViewModel()
        {
            App.FilesSelectedEvent += OnFilesSelected;
        }
        #endregion
    }
}
