using System.Collections.Generic;
using System.Linq;
using BrariNor.Xamarin.Core.DependencyInjection;
using TransApp.Base;
using TransApp.Base.Enums;
using TransApp.Localization;
using TransApp.Model;
using TransApp.Views.Pages;
using Xamarin.Forms;
using ZXing.Net.Mobile.Forms;

namespace TransApp.Views.CustomControls
{
    /// <summary>
    /// Scanner for a delivery's QR code. A code equal to the stop's QR reference attaches proof to
    /// the stop; a code equal to a shipment's reference, number or id attaches it to that
    /// shipment. Either way the scanner closes and the QR proof page opens for that entity; any
    /// other code is reported and scanning goes on.
    /// </summary>
    public static class CustomQRScanPage
    {
        public static ZXingScannerPage QRScanPage(ProcessingStopModel model, BaseViewModel viewModel, string stopId)
        {
            var scanner = new ZXingScannerPage();
            scanner.OnScanResult += result =>
            {
                scanner.IsAnalyzing = false;
                Device.BeginInvokeOnMainThread(async () =>
                {
                    var code = result?.Text;
                    var entityType = AttachmentEntityType.STOP;
                    var entityId = stopId;
                    if (string.IsNullOrEmpty(code) || code != model?.QrReferenceNumberValue)
                    {
                        var shipment = (model?.DropShipments ?? new List<Shipment>())
                            .Concat(model?.PickShipments ?? new List<Shipment>())
                            .FirstOrDefault(s => code != null && (code == s.ReferenceNumberValue || code == s.ShipmentNumber || code == s.ShipmentId));
                        if (shipment == null)
                        {
                            viewModel?.ShowAlert(TransportResource.Rx("Message"), TransportResource.Rx("No_Record_Found"), TransportResource.Rx("Ok"));
                            scanner.IsAnalyzing = true;
                            return;
                        }
                        entityType = AttachmentEntityType.SHIPMENT;
                        entityId = shipment.ShipmentId;
                    }
                    await App.navigationService.PopAsync();
                    await App.navigationService.PushAsync(IocHelper.Resolve<QRCodePodScanPage>(), new Dictionary<string, object>
                    {
                        { "RefernceNumber", code },
                        { "EntityId", entityId },
                        { "StopId", stopId },
                        { "EntityType", entityType },
                        { "ProcessingStopModel", model }
                    });
                });
            };
            return scanner;
        }
    }
}
