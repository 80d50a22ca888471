/*
 * Styles a Label's native TextView as a tooltip bubble. It recolours the fill and 1 px stroke of
 * the ToolTipBg first_shapes layer with the theme's CardColorBrightness, applies ToolTipBg as the
 * background, centres the text and adds padding. All of this runs once, when a native control
 * exists.
 */
using Android.Content;
using Android.Graphics.Drawables;
using LorleVo.Enums;
using LorleVo.Theme;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using ACore = AndroidX.Core.Content.ContextCompat;
using AView = Android.Views.View;

namespace LorleVo.CustomRenderer
{
    public class SliderToolTip : LabelRenderer
    {
        Context context;
        public SliderToolTip(Context context) : base(context)
        {
            // Takes the context from the base renderer's Context property instead of the
            // constructor argument.
            this.context = this.Context;
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            base.OnElementChanged(e);
            if (Control != null)
            {
                // The casts require ToolTipBg to be a layer list whose first_shapes layer is a
                // GradientDrawable; any other structure throws InvalidCastException.
                var drawable = (LayerDrawable)ACore.GetDrawable(context, Resource.Drawable.ToolTipBg);
                GradientDrawable background = (GradientDrawable)drawable.FindDrawableByLayerId(Resource.Id.first_shapes);
                background.SetColor(Xamarin.Forms.Color.FromHex(BaseControl.BaseTheme[ThemeColor.CardColorBrightness]).ToAndroid());
                background.SetStroke(1, Xamarin.Forms.Color.FromHex(BaseControl.BaseTheme[ThemeColor.CardColorBrightness]).ToAndroid());
                Control.SetBackgroundResource(Resource.Drawable.ToolTipBg);
                Control.TextAlignment = Android.Views.TextAlignment.Center;
                // Padding values are raw pixels: 15 left and right, 10 top and bottom.
                Control.SetPadding(15, 10, 15, 10);
            }
        }
    }
}
