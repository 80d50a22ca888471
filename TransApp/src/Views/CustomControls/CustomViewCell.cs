/*
 * A ViewCell carrying a bindable SelectedItemBackgroundColor property. The cell itself only stores
 * the colour and draws nothing with it.
 */
using Xamarin.Forms;

namespace TransApp.Views.CustomControls
{
    public class CustomViewCell : ViewCell
    {
        /// <summary>
        /// The two-way default binding mode pushes changes made on the cell back to the bound
        /// source.
        /// </summary>
        public static readonly BindableProperty SelectedItemBackgroundColorProperty =
BindableProperty.Create(propertyName: nameof(SelectedItemBackgroundColor),
                  returnType: typeof(Color),
                  declaringType: typeof(CustomViewCell),
                  defaultValue: null,
                  defaultBindingMode: BindingMode.TwoWay);

        public Color SelectedItemBackgroundColor
        {
            get { return (Color)GetValue(SelectedItemBackgroundColorProperty); }
            set { SetValue(SelectedItemBackgroundColorProperty, value); }
        }
    }
}
