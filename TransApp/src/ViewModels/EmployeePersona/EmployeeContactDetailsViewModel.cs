/*
 * Employee contact details view model; its constructor only calls the inherited SetBarView.
 */
namespace TransApp.ViewModels.EmployeePersona
{
    using ViewModels.Common;
    public class EmployeeContactDetailsViewModel : ContactDetailsBaseViewModel
    {
        #region Constructor
        public EmployeeContactDetailsViewModel()
        {
            this.SetBarView();
        }
        #endregion
    }
}
