/*
 * Shows an alert with a title, a message and one dismiss button.
 */
using System.Threading.Tasks;

namespace BrariNor.Xamarin.Core.Alert
{
    public interface IAlertService
    {
        Task ShowAlert(string title, string message, string button);
    }
}
