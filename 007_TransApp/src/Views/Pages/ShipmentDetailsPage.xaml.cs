using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TransApp.Base;

namespace TransApp.Views.Pages
{
    public partial class ShipmentDetailsPage : BaseContentPage
    {
    }
}
