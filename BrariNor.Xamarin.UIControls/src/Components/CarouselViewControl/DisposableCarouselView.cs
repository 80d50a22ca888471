/*
 * A carousel view that carries a callback for its platform renderer to invoke with the disposing
 * flag when disposed.
 */
using System;
using Xamarin.Forms;
namespace LorleVo.Components.CarouselViewControl
{
    public class DisposableCarouselView : CarouselView
    {
        public Action<bool> OnDispose { get; set; }
    }
}
