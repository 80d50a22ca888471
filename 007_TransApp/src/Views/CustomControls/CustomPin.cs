using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace TransApp.Views.CustomControls
{
    /// <summary>
    /// A place to mark on the map: where it is, its label and address, and the colour of its pin.
    /// </summary>
    public class CustomPin
    {
        public string Label { get; set; }

        public string Address { get; set; }

        public Position Position { get; set; }

        public Color PinIconColor { get; set; }
    }
}
