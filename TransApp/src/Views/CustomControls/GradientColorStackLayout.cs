/*
 * A StackLayout holding start and end colours as plain, non-bindable properties.
 */
using Xamarin.Forms;

namespace TransApp.Views.CustomControls
{
    public class GradientColorStackLayout : StackLayout
    {
        public GradientColorStackLayout()
        {
        }

        public Color StartColor { get; set; }
        public Color EndColor { get; set; }
    }
}
