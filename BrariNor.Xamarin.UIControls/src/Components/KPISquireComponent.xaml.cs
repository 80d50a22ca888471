/*
 * Defines a XAML-backed view whose four bindable properties push their values straight onto
 * elements named in its markup. Each property's propertyChanged callback calls the matching Update
 * method, so setting the property in code or through a binding updates the element at once. Both
 * colour properties write the background of the same element, frBar, so whichever changed last
 * decides the colour shown.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace LorleVo.Components
{
    public partial class KPISquireComponent : BaseBYContentView
	{
		public KPISquireComponent()
		{
			// Creates the named elements from the XAML; the Update methods use frBar, TitleLabel
			// and ValueLabel, so they depend on this call having run.
			InitializeComponent();            
        }

        public Color badgeBackgroundColorColor
        {
            get => (Color)GetValue(badgeBackgroundColorColorProperty);
            set => SetValue(badgeBackgroundColorColorProperty, value);
        }
        public void UpdatebadgeBackgroundColorColor()
        {
            frBar.BackgroundColor = badgeBackgroundColorColor;
        }
        /// <summary>
        /// Defaults to Transparent; the callback runs only when the value actually changes, so
        /// frBar keeps its XAML background until a different colour is set.
        /// </summary>
        public static BindableProperty badgeBackgroundColorColorProperty = BindableProperty.Create(nameof(badgeBackgroundColorColor), typeof(Color), typeof(KPISquireComponent), Color.Transparent, propertyChanged: (bindable, oldVal, newVal) => ((KPISquireComponent)bindable).UpdatebadgeBackgroundColorColor());

        public Color circleBorderColorColor
        {
            get => (Color)GetValue(circleBorderColorColorProperty);
            set => SetValue(circleBorderColorColorProperty, value);
        }
        public void UpdatecircleBorderColorColor()
        {
            // Overwrites the same background that UpdatebadgeBackgroundColorColor sets; for
            // example, badge set to Red and then this set to Blue leaves frBar Blue.
            frBar.BackgroundColor = circleBorderColorColor;
        }
        public static BindableProperty circleBorderColorColorProperty = BindableProperty.Create(nameof(circleBorderColorColor), typeof(Color), typeof(KPISquireComponent), Color.Transparent, propertyChanged: (bindable, oldVal, newVal) => ((KPISquireComponent)bindable).UpdatecircleBorderColorColor());

        public string labelText
        {
            get => (string)GetValue(labelTextProperty);
            set => SetValue(labelTextProperty, value);
        }
        public void UpdatelabelText(string text)
        {
            // labelText is shown in TitleLabel; a null value, the default, leaves the label empty.
            TitleLabel.Text = text;
        }
        public static BindableProperty labelTextProperty = BindableProperty.Create(nameof(labelTextProperty), typeof(string), typeof(KPISquireComponent), null, propertyChanged: (bindable, oldVal, newVal) => ((KPISquireComponent)bindable).UpdatelabelText((string)newVal));

        public string titleText
        {
            get => (string)GetValue(titleTextProperty);
            set => SetValue(titleTextProperty, value);
        }
        public void UpdatetitleText(string text)
        {
            // titleText is shown in ValueLabel.
            ValueLabel.Text = text;
        }
        public static BindableProperty titleTextProperty = BindableProperty.Create(nameof(titleTextProperty), typeof(string), typeof(KPISquireComponent), null, propertyChanged: (bindable, oldVal, newVal) => ((KPISquireComponent)bindable).UpdatetitleText((string)newVal));
        
    }
}
