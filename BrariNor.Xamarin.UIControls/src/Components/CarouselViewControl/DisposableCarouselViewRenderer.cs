/*
 * An Android carousel renderer that, after base disposal runs, passes the disposing flag to the
 * element's OnDispose callback.
 */
using Android.Content;
using LorleVo.Components.CarouselViewControl;
using Xamarin.Forms.Platform.Android;

namespace LorleVo.Components.CarouselViewControl
{
    public class DisposableCarouselViewRenderer : CarouselViewRenderer
    {
        public DisposableCarouselViewRenderer(Context context) : base(context)
        {
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // Plain carousel elements get no notification, and a null callback is skipped.
            if (base.Element is DisposableCarouselView v)
            {
                v.OnDispose?.Invoke(disposing);
            }
        }

    }
}
