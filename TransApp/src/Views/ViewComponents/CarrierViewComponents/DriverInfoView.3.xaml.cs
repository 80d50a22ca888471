/*
 * Content view code-behind that builds its compiled XAML and registers a bindable command for a
 * driver info arrow.
 */
using System.Windows.Input;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TransApp.Views.ViewComponents.CarrierViewComponents
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DriverInfoView : ContentView
    {
        public ICommand DriverInfoArrowClickedCommand { get; set; }

        /// <summary>
        /// Null default, one-way mode: a bound command flows from the binding source into the view
        /// only.
        /// </summary>
        public static readonly BindableProperty DriverInfoArrowClickedCommandProperty = BindableProperty.Create(
            nameof(DriverInfoArrowClickedCommand), typeof(ICommand), typeof(DriverInfoView), null, BindingMode.OneWay);

        public DriverInfoView()
        {
            InitializeComponent();
        }
    }
}
