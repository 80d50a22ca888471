/*
 * Code-behind for a ContentView whose layout comes from compiled XAML.
 */
using LorleVo.Components.ListViewControl;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace LorleVo.Components.ListViewControl
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CardViewCell : ContentView
    {
        public CardViewCell()
        {
            // Builds the XAML-declared children, absent before this call.
            InitializeComponent();
        }
    }
}
