using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace TransApp
{
    public partial class App : BrariNor.Xamarin.Core.AppStart.ByApplication
    {
    }
}
