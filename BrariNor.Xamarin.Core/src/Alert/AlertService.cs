using System.Threading.Tasks;
using Xamarin.Forms;

namespace BrariNor.Xamarin.Core.Alert
{
    /// <summary>
    /// Alerts on the app's main page; a null button text shows "OK".
    /// </summary>
    public class AlertService : IAlertService
    {
        public Task ShowAlert(string title, string message, string button)
        {
            return Device.InvokeOnMainThreadAsync(() => Application.Current.MainPage.DisplayAlert(title, message, button ?? "OK"));
        }
    }
}
