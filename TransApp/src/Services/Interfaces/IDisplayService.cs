/*
 * Dialogs and toasts; every parameter is optional and defaults to null, and the two awaitable
 * alerts return a bool result.
 */
using System.Threading.Tasks;

namespace TransApp.Services.Interfaces
{
    public interface IDisplayService
    {
        void ShowAlert(string Title = null, string Message = null, string Button = null);

        Task<bool> ShowYesOrNoAlert(string Title = null, string Message = null,
            string Yesbutton = null, string NoButton = null);

        Task<bool> ShowOkAlert(string Title = null, string Message = null,
            string Yesbutton = null, string NoButton = null);

        void ShowToast(string Message = null);
    }
}
