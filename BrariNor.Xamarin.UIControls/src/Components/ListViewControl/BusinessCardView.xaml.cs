/*
 * Code-behind for a XAML-defined view with no logic of its own.
 */
using Xamarin.Forms;

namespace LorleVo.Components.ListViewControl
{
    public partial class BusinessCardView : ContentView
    {
        public BusinessCardView()
        {
            // Builds the XAML layout; named elements are null before this call.
            InitializeComponent();
        }
    }
}
