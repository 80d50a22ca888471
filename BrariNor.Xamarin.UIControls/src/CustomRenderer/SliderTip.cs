/*
 * Draws a filled triangle over a BoxView, pointing downward from the view's top edge, 30 px wide
 * and 20 px tall, in the theme's CardColorBrightness colour. OnElementChanged enables drawing so
 * the Draw override runs.
 */
using Android.Content;
using Android.Graphics;
using LorleVo.Enums;
using LorleVo.Theme;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using AView = Android.Views.View;

namespace LorleVo.CustomRenderer
{
    public class SliderTip : VisualElementRenderer<BoxView>
    {
        Path path;
        Paint shapePaint;
        public SliderTip(Context context) : base(context)
        {
            path = new Path();
            shapePaint = new Paint();
        }
        protected override void OnElementChanged(ElementChangedEventArgs<BoxView> e)
        {
            base.OnElementChanged(e);
            // A view group skips its own drawing by default. Clearing that flag lets Draw paint
            // the triangle, and Invalidate requests the first draw.
            SetWillNotDraw(false);
            Invalidate();
        }

        public override void Draw(Canvas canvas)
        {
            base.Draw(canvas);
            // Coordinates are raw pixels with no density scaling, giving vertices at (0,0),
            // (15,20) and (30,0).
            path.MoveTo(0, 0);
            path.LineTo(15, 20);
            path.LineTo(30, 0);
            path.Close();
            shapePaint.StrokeJoin = Paint.Join.Round;
            shapePaint.AntiAlias = true;
            shapePaint.Color = Xamarin.Forms.Color.FromHex(BaseControl.BaseTheme[ThemeColor.CardColorBrightness]).ToAndroid();
            shapePaint.SetStyle(Paint.Style.Fill);
            canvas.DrawPath(path, shapePaint);
        }
    }
}
