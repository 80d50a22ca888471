/*
 * Code-behind for another ContentView whose layout comes from compiled XAML.
 */
using LorleVo.Components.ListViewControl;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorleVo.Components.ListViewControl
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MaterialViewCell : ContentView
    {
        public MaterialViewCell()
        {
            // Creates the children declared in XAML.
            InitializeComponent();
        }
    }
}
