/*
 * Replaces the Android slider's thumb and track drawables and keeps CustomSlider.ThumbBoundsLeft
 * updated with the thumb's position. On attach it records the thumb's left bound, installs the
 * custom_thumb drawable and a recoloured slider_background track, and turns off the split track.
 * Each Value change then stores the thumb's left bound again, converted to density-independent
 * units, so a tooltip can be placed over the thumb.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Widget;
using LorleVo.CustomRenderer;
using LorleVo.Theme;
using System;
using System.ComponentModel;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using AView = Android.Views.View;

[assembly: ExportRenderer(typeof(CustomSlider), typeof(CustomSliderRenderer))]
namespace LorleVo.CustomRenderer
{
    public class CustomSliderRenderer : SliderRenderer
    {
        CustomSlider customSlider;
        Context contex;
        public CustomSliderRenderer(Context context) : base(context)
        {
            contex = context;
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Slider> e)
        {
            base.OnElementChanged(e);
            customSlider = (CustomSlider)e.NewElement;
            if (Control != null && customSlider != null)
            {
                // Read from the thumb the control had before SetThumb replaces it below.
                customSlider.ThumbBoundsLeft = Control.Thumb.Bounds.Left;
                Control.SetThumb(Xamarin.Essentials.Platform.CurrentActivity.GetDrawable(Resource.Drawable.custom_thumb));
                Control.ProgressDrawable = GetThemedColorDrawable();
                // Draws the track unbroken underneath the thumb instead of leaving a gap around
                // it.
                Control.SplitTrack = false;
            }
        }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            // The pixel bound is divided by screen density and then rounded by Convert.ToInt32.
            // For example, a left bound of 91 px at density 3.0 gives 30.33, which is stored as
            // 30.
            if (Control != null && e.PropertyName.Equals(Slider.ValueProperty.PropertyName))
            {
                //When value property updated i need to update the thumb percentage (left) value to place tooltip on the thumb's centre.
                customSlider.ThumbBoundsLeft = Convert.ToInt32(Control.Thumb.Bounds.Left / contex.Resources.DisplayMetrics.Density);
            }
        }
        /// <summary>
        /// Loads the slider_background layer list, colours its background layer gray and its
        /// progress layer blue. The progress layer is a ClipDrawable wrapping a GradientDrawable.
        /// Mutate is called before each SetColor so the change applies to this instance and not to
        /// other drawables sharing the same resource state. The casts require the resource to have
        /// exactly these layer types; any other structure throws InvalidCastException.
        /// </summary>
        private Drawable GetThemedColorDrawable()
        {
            LayerDrawable progressdrawabl = (LayerDrawable)Xamarin.Essentials.Platform.CurrentActivity.GetDrawable(Resource.Drawable.slider_background);
            GradientDrawable backgoundDrawable = (GradientDrawable)progressdrawabl.FindDrawableByLayerId(Android.Resource.Id.Background);
            backgoundDrawable.Mutate();
            backgoundDrawable.SetColor(Xamarin.Forms.Color.Gray.ToAndroid());

            ClipDrawable clipDrawable = (ClipDrawable)progressdrawabl.FindDrawableByLayerId(Android.Resource.Id.Progress);
            clipDrawable.Mutate();

            GradientDrawable gradientdrawable = (GradientDrawable)clipDrawable.Drawable;
            gradientdrawable.Mutate();
            gradientdrawable.SetColor(Xamarin.Forms.Color.Blue.ToAndroid());
            return progressdrawabl;
        }
    }
}
