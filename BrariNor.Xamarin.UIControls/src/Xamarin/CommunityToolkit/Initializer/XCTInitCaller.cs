/*
 * Wraps the Xamarin Community Toolkit's XCT.Init in an instance method, so calling CallInit runs
 * that initialization.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Graphics.Drawables;
using Android.Graphics;
using Android.Icu.Lang;

namespace Xamarin.CommunityToolkit.Initializer
{
    internal sealed class XCTInitCaller
    {
        public void CallInit() => Xamarin.CommunityToolkit.Helpers.XCT.Init();
    }
}
