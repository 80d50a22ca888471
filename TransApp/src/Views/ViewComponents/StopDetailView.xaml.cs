/*
 * Code-behind for a content view whose layout comes entirely from XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TransApp.Views.ViewComponents
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StopDetailView : ContentView
    {
        public StopDetailView()
        {
            // Builds the elements from the XAML and assigns named fields, so it must run first.
            InitializeComponent();
        }
    }
}
