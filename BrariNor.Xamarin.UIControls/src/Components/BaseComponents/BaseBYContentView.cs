using LorleVo.Components.BaseComponents;
using Xamarin.Forms;

namespace LorleVo.Components
{
    /// <summary>
    /// Base view of the library's ContentView controls.
    /// </summary>
    public class BaseBYContentView : ContentView, IBaseView
    {
        /// <summary>
        /// Context
        /// </summary>
        public object Context { get; set; }
    }
}
