/*
 * A map pin type that adds the coordinate used to place and centre it.
 */
using Xamarin.Forms.BaiduMaps;

namespace TransApp.Views.CustomControls
{
    public class CustomBaiduMapPin : CustomPin
    {
        public Coordinate LocationCoOrdinates { set; get; }
    }
}
