// Stand-in for ZXing.Net.Mobile.Forms' ZXingScannerPage (and ZXing.Mobile's scanning options): off a
// device there is no camera, so the host stand-in "scans" a code by calling RaiseScanResult.
using System.Collections.Generic;
using Xamarin.Forms;
using ZXing.Mobile;

namespace ZXing.Mobile
{
    public class MobileBarcodeScanningOptions
    {
        /// <summary>The formats looked for; empty means any.</summary>
        public List<BarcodeFormat> PossibleFormats { get; set; } = new List<BarcodeFormat>();
    }
}

namespace ZXing.Net.Mobile.Forms
{
    public delegate void ScanResultDelegate(Result result);

    public class ZXingScannerPage : ContentPage
    {
        readonly MobileBarcodeScanningOptions options;

        public ZXingScannerPage(MobileBarcodeScanningOptions options = null, View customOverlay = null)
        {
            this.options = options ?? new MobileBarcodeScanningOptions();
            Content = customOverlay;
        }

        public event ScanResultDelegate OnScanResult;

        public bool IsScanning { get; set; } = true;

        /// <summary>While false, codes in view are not decoded (callers turn it off after a scan).</summary>
        public bool IsAnalyzing { get; set; } = true;

        /// <summary>
        /// The host's camera sees a code: raises OnScanResult if the page is scanning and analyzing
        /// and the code's format is one looked for. True if the result was delivered.
        /// </summary>
        public bool RaiseScanResult(Result result)
        {
            var wanted = options.PossibleFormats.Count == 0 || options.PossibleFormats.Contains(result.BarcodeFormat);
            if (!IsScanning || !IsAnalyzing || !wanted)
            {
                return false;
            }
            OnScanResult?.Invoke(result);
            return true;
        }
    }
}
