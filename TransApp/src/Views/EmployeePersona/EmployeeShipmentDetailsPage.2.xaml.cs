/*
 * Shows a document scan popup and waits for its result, and styles and enables the sign button
 * only when Firstpodsync has SyncYN equal to "Y".
 */
using System;
using TransApp.Services;
using TransApp.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FFImageLoading;
using TransApp.Helpers;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Services;
using TransApp.Views.Shipment.OrderDetails;

namespace TransApp.Views.EmployeePersona
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmployeeShipmentDetailsPage : BaseContentPage
    {
        private async Task<bool> OpenScanPopup()
        {
            var popup = new DocumentPage();
            await PopupNavigation.Instance.PushAsync(popup);
            // Returns only once the popup completes PopupClosedTask, handing back its bool.
            return await popup.PopupClosedTask;
        }

        private void InitOnMainThread()
        {
            RefreshSignBtn();
        }

        private void RefreshSignBtn()
        {
            // A null Firstpodsync or SyncYN gives false, so the button is disabled.
            bool enabled = Firstpodsync != null && Firstpodsync.SyncYN != null && Firstpodsync.SyncYN == "Y";

            if (enabled)
            {
                SignBtn.TextColor = Color.White;
                SignBtn.BackgroundColor = FormHelper.GetActionButtonColor();
            }
            else
            {
                SignBtn.TextColor = FormHelper.GetReadOnlyTextColor();
                SignBtn.BackgroundColor = FormHelper.GetReadOnlyBackgroundColor();
            }

            // Uses the same flag as the colours, so the button's look and clickability always
            // match.
            SignBtn.IsEnabled = enabled;
        }
    }
}
