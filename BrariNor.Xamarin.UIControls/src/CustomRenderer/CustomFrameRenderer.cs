/*
 * Customises the Android AppCompat frame renderer for CustomFrame by setting elevation from the
 * card type and per-corner radii from SidesCornerRadius. OnElementChanged applies both once a new
 * element and its native Control exist. OnElementPropertyChanged applies them again when "Type" or
 * "SidesCornerRadius" changes. Both helpers cast Element to CustomFrame and read Control, so they
 * depend on that first setup having run.
 */
using Android.Animation;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Util;
using LorleVo.CustomRenderer;
using System;
using System.ComponentModel;
using AView = Android.Views.View;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms.Platform.Android.AppCompat;

[assembly: ExportRenderer(typeof(CustomFrame), typeof(CustomFrameRenderer))]
namespace LorleVo.CustomRenderer
{
    public class CustomFrameRenderer : Xamarin.Forms.Platform.Android.AppCompat.FrameRenderer
    {

        /// <summary>
        /// Its only effect is writing one line to the console.
        /// </summary>
        public static void Initialize()
        {
            //For checking custon renderer is initialized in xamlclass . Don't remove
            Console.WriteLine("Initializing Custom Renderer");
        }

        public CustomFrameRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Frame> e)
        {
            base.OnElementChanged(e);
            // SetElevation and UpdateCornerRadius both dereference Control and the cast element,
            // so they run only when a new element is attached and the native view exists.
            if (e.NewElement != null && Control != null)
            {
                SetElevation();
                UpdateCornerRadius();

            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            CustomFrame element = (CustomFrame)Element;
            if ((e.PropertyName == "BorderWidth" || e.PropertyName == "BorderColor") && element != null)
            {
            }
            else if (e.PropertyName == "Type")
            {
                SetElevation();
            }
            else if (e.PropertyName == "SidesCornerRadius")
            {
                UpdateCornerRadius();
            }
        }
        private void SetBorderWidth(CustomFrame frame)
        {
            GradientDrawable backgroundGradient = new GradientDrawable();
            backgroundGradient.SetStroke((int)DpToPixels(Context, frame.BorderWidth), frame.BorderColor.ToAndroid());
            backgroundGradient.SetCornerRadius(DpToPixels(Context, Convert.ToSingle(frame.CornerRadius)));
        }

        /// <summary>
        /// Converts density-independent units to pixels using the display metrics of the given
        /// context. For example, at density 2.0, 8 dp returns 16 px.
        /// </summary>
        public static float DpToPixels(Context context, float valueInDp)
        {
            DisplayMetrics metrics = context.Resources.DisplayMetrics;
            return TypedValue.ApplyDimension(ComplexUnitType.Dip, valueInDp, metrics);
        }

        /// <summary>
        /// Elevated applies CustomFrame.Elevation and Outlined forces 0. Any other Type leaves the
        /// current animator and elevation as they are. An empty StateListAnimator is installed
        /// first so that no state-driven animation changes the elevation set right after it.
        /// </summary>
        private void SetElevation()
        {
            CustomFrame customFrame = (CustomFrame)Element;
            if (customFrame.Type == Enums.CardType.Elevated)
            {
                Control.StateListAnimator = new StateListAnimator();
                AndroidX.Core.View.ViewCompat.SetElevation(this, (float)customFrame.Elevation);
                AndroidX.Core.View.ViewCompat.SetElevation(Control, (float)customFrame.Elevation);
            }
            if (customFrame.Type == Enums.CardType.Outlined)
            {
                Control.StateListAnimator = new StateListAnimator();
                AndroidX.Core.View.ViewCompat.SetElevation(this, 0);
                AndroidX.Core.View.ViewCompat.SetElevation(Control, 0);

            }
        }

        /// <summary>
        /// Acts only when Control's background is a GradientDrawable. It returns early when
        /// SidesCornerRadius is unavailable or all four corners are 0, which leaves whatever radius
        /// the background already has.
        /// </summary>
        private void UpdateCornerRadius()
        {
            if (Control.Background is GradientDrawable backgroundGradient)
            {
                var formsRad = (Element as CustomFrame)?.SidesCornerRadius;

                if (!formsRad.HasValue || IsSidesCornerRadiusZero(formsRad.Value))
                {
                    return;
                }

                // Context.ToPixels converts each Forms corner value to device pixels.
                float topLeft = Context.ToPixels(formsRad.Value.TopLeft);
                float topRight = Context.ToPixels(formsRad.Value.TopRight);
                float bottomLeft = Context.ToPixels(formsRad.Value.BottomLeft);
                float bottomRight = Context.ToPixels(formsRad.Value.BottomRight);

                // SetCornerRadii expects eight values, an x/y pair per corner, in the order
                // top-left, top-right, bottom-right, bottom-left, so bottom-right comes before
                // bottom-left here. Repeating each value gives circular corners. For example,
                // TopLeft 10 at density 2 fills the first two slots with 20.
                float[] radius = new[]
                {
                    topLeft, topLeft,
                    topRight, topRight,
                    bottomRight, bottomRight,
                    bottomLeft, bottomLeft
                };

                backgroundGradient.SetCornerRadii(radius);
            }
        }

        /// <summary>
        /// True only when every corner is exactly 0. A single non-zero corner makes
        /// UpdateCornerRadius apply all four values.
        /// </summary>
        private bool IsSidesCornerRadiusZero(CornerRadius _radius)
        {
            return _radius.TopLeft == 0 && _radius.TopRight == 0
                && _radius.BottomLeft == 0 && _radius.BottomRight == 0;
        }

    }
}
