/*
 * A Frame with a bindable float Elevation, defaulting to 5, exposed through a plain property
 * wrapper.
 */
using Xamarin.Forms;

namespace TransApp.Views.CustomControls
{
    public class ElevatedFrame : Frame
    {
        public float Elevation
        {
            set { SetValue(ElevationProperty, value); }
            get { return (float)GetValue(ElevationProperty); }
        }
        /// <summary>
        /// The default is written as 5.0f to match the declared float type, and the getter casts
        /// straight to float.
        /// </summary>
        private static readonly BindableProperty ElevationProperty = BindableProperty.Create(
            propertyName: "Elevation",
            returnType: typeof(float),
            declaringType: typeof(ElevatedFrame),
            defaultValue: 5.0f,
            defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: null);

        public ElevatedFrame()
        {
        }
    }
}
