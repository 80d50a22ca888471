using Xamarin.Forms;

namespace TransApp.Views.Pages
{
    public partial class ShipmentsPage : Base.BaseContentPage
    {
    }
}
