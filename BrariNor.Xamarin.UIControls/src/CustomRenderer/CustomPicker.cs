/*
 * Picker with an auto-focus flag and a plain selection marker for renderers to read.
 */
using Xamarin.Forms;

namespace LorleVo.CustomRenderer
{
    public class CustomPicker : Picker
    {
        /// <summary>
        /// A plain CLR property, so setting it raises no change notification.
        /// </summary>
        public bool IsPickerValueSelected { get; set; } = false;

        public bool AutoFocus
        {
            get { return (bool)GetValue(AutoFocusProperty); }
            set { SetValue(AutoFocusProperty, value); }
        }

        /// <summary>
        /// Bindable, default false, and two-way binding by default.
        /// </summary>
        public static readonly BindableProperty AutoFocusProperty =
            BindableProperty.Create(nameof(AutoFocus), typeof(bool), typeof(CustomPicker), false, Xamarin.Forms.BindingMode.TwoWay);

    }
}
