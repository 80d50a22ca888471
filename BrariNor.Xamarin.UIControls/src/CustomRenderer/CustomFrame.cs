/*
 * A Frame with two bindable properties, Elevation (default 0) and Type (default
 * CardType.Elevated). Neither has a change callback here; the platform renderer reads them when it
 * draws the frame.
 */
using LorleVo.Enums;
using Xamarin.Forms;

namespace LorleVo.CustomRenderer
{
    /// <summary>
    /// A frame whose shadow depth (Elevation) and card look (Type) the platform renderer draws.
    /// </summary>
    public class CustomFrame : Frame
    {
        public static readonly BindableProperty ElevationProperty =
            BindableProperty.Create(nameof(Elevation), typeof(float), typeof(CustomFrame), 0f);

        public static readonly BindableProperty TypeProperty =
            BindableProperty.Create(nameof(Type), typeof(CardType), typeof(CustomFrame), CardType.Elevated);

        public float Elevation
        {
            get => (float)GetValue(ElevationProperty);
            set => SetValue(ElevationProperty, value);
        }

        public CardType Type
        {
            get => (CardType)GetValue(TypeProperty);
            set => SetValue(TypeProperty, value);
        }
    }
}
