/*
 * Exposes three bindable properties on a small KPI view and copies each new value onto a named
 * XAML element: a color onto frBar's background and two strings onto TitleLabel and ValueLabel.
 * Each property-changed callback calls the matching Update method, so values set by binding or by
 * setter reach the UI.
 */
using Xamarin.Forms;

namespace LorleVo.Components
{
    public partial class KPIXSmallComponent : BaseBYContentView
    {
        public KPIXSmallComponent()
        {
            // Must run before any Update method, because those methods write to frBar, TitleLabel
            // and ValueLabel.
            InitializeComponent();
        }

        /// <summary>
        /// The callback fires only when the value changes, so a control left at the Transparent
        /// default never touches frBar.
        /// </summary>
        public static BindableProperty circleBorderColorColorProperty = BindableProperty.Create(nameof(circleBorderColorColor), typeof(Color), typeof(KPIXSmallComponent), Color.Transparent, Xamarin.Forms.BindingMode.TwoWay, null, (bindable, oldValue, newValue) =>
        {
            (bindable as KPIXSmallComponent).UpdatecircleBorderColorColor();
        }, null, null);
        public Color circleBorderColorColor
        {
            get { return (Color)GetValue(circleBorderColorColorProperty); }
            set { SetValue(circleBorderColorColorProperty, value); }
        }
        /// <summary>
        /// Reads the stored property, which already holds the new value when the callback runs.
        /// </summary>
        public void UpdatecircleBorderColorColor()
        {
            frBar.BackgroundColor = circleBorderColorColor;
        }

        public static BindableProperty labelTextProperty = BindableProperty.Create("labelTextProperty", typeof(string), typeof(KPIXSmallComponent), null, Xamarin.Forms.BindingMode.TwoWay, null, (bindable, oldValue, newValue) =>
        {
            (bindable as KPIXSmallComponent).UpdatelabelText((string)newValue);
        }, null, null);
        public string labelText {
            get { return (string)GetValue(labelTextProperty); }
            set { SetValue(labelTextProperty, value); }
        }
        /// <summary>
        /// labelText is shown in TitleLabel.
        /// </summary>
        public void UpdatelabelText(string text)
        {
            TitleLabel.Text = text;
        }

        public static BindableProperty titleTextProperty = BindableProperty.Create("titleTextProperty", typeof(string), typeof(KPIXSmallComponent), null, Xamarin.Forms.BindingMode.TwoWay, null, (bindable, oldValue, newValue) =>
        {
            (bindable as KPIXSmallComponent).UpdatetitleText((string)newValue);
        }, null, null);
        public string titleText
        {
            get { return (string)GetValue(titleTextProperty); }
            set { SetValue(titleTextProperty, value); }
        }
        /// <summary>
        /// titleText is shown in ValueLabel, not TitleLabel.
        /// </summary>
        public void UpdatetitleText(string text)
        {
            ValueLabel.Text = text;
        }
    }
}
