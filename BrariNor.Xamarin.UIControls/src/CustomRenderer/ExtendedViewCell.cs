/*
 * View cell carrying a bindable colour for its selected state.
 */
using Xamarin.Forms;

namespace LorleVo.CustomRenderer
{
    public class ExtendedViewCell : ViewCell
    {
        public Color SelectedBackgroundColor
        {
            get { return (Color)GetValue(SelectedBackgroundColorProperty); }
            set { SetValue(SelectedBackgroundColorProperty, value); }
        }

        /// <summary>
        /// Defaults to Color.Default and binds two-way by default; nothing in this class reads it.
        /// </summary>
        public static readonly BindableProperty SelectedBackgroundColorProperty =
            BindableProperty.Create(nameof(SelectedBackgroundColor), typeof(Color), typeof(ExtendedViewCell), Color.Default, Xamarin.Forms.BindingMode.TwoWay);
    }
}
