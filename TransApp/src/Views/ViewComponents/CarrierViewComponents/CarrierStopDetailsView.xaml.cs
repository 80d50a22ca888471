/*
 * Xamarin.Forms view whose visual layout is declared in XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TransApp.Views.ViewComponents.CarrierViewComponents {
    public partial class CarrierStopDetailsView : ContentView {

        public CarrierStopDetailsView()
        {
            // Loads the XAML layout; named elements exist only after this call.
            InitializeComponent();
        }
    }
}
