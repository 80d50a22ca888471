using System.Windows.Input;
using TransApp.Helpers.Constants;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TransApp.Views.ViewComponents.CarrierViewComponents {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DriverInfoView : ContentView {
        /// <summary>
        /// Registered under the wrapper's name so XAML can bind to it; the command stays null until
        /// the hosting screen sets one.
        /// </summary>
        public static readonly BindableProperty DriverInfoArrowClickedCommandProperty =
            BindableProperty.Create(nameof(DriverInfoArrowClickedCommand), typeof(ICommand), typeof(DriverInfoView));
        public DriverInfoView() {
            InitializeComponent();
        }

        public ICommand DriverInfoArrowClickedCommand {
            set { SetValue(DriverInfoArrowClickedCommandProperty, value); }
            get { return (ICommand)GetValue(DriverInfoArrowClickedCommandProperty); }
        }
    }
}
