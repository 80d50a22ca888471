/*
 * Shows the carrier's shipments page, bound to a new CarrierShipmentsViewModel; tapping retry
 * while online hides the retry control, shows a loading indicator for two seconds, then reveals
 * the data view.
 */
using System.Threading.Tasks;
using TransApp.Base;
using TransApp.ViewModel.CarrierPersona;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TransApp.Views.CarrierPersona
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CarrierShipmentsPage : BaseContentPage
    {
        public CarrierShipmentsPage()
        {
            InitializeComponent();
            BindingContext = new CarrierShipmentsViewModel();
        }

        /// <summary>
        /// Retry connection
        /// </summary>
        private void RetryConnection_Tapped(object sender, System.EventArgs e)
        {
            // When offline the tap does nothing and the retry control stays visible.
            if (IsInternetConnected())
            {
                retry_con.IsVisible = false;
                app_indicator.IsVisible = true;
                Task.Run(async () =>
                {
                    await Task.Delay(2000);
                    // The delay runs on a thread-pool task, so the visibility changes are posted
                    // back to the main thread.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        app_indicator.IsVisible = false;
                        data_view.IsVisible = true;
                    });
                });
            }
        }
    }
}
