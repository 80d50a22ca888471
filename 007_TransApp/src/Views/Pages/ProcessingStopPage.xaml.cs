using BrariNor.Xamarin.Core.Data.Database;
using BrariNor.Xamarin.UIControls.ExtendedEntry;
using BrariNor.Xamarin.UIControls.ExtendedPicker;
using TransApp.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TransApp.Views.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProcessingStopPage : BaseContentPage
    {
    }
}
