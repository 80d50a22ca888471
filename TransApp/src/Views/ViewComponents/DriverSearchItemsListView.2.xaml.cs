/*
 * Code-behind for a Xamarin.Forms content view whose XAML layout is compiled at build time.
 */
using TransApp.ViewModels.Driver;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TransApp.Views.ViewComponents
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DriverSearchItemsListView : ContentView
    {
        public DriverSearchItemsListView()
        {
            // Builds the XAML-declared children; named elements are unset until this runs.
            InitializeComponent();
        }
    }
}
