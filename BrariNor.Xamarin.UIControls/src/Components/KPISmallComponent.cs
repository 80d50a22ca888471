using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorleVo.Components
{
    /// <summary>
    /// KPI small component.
    /// This class extends from BaseBYContentView.
    /// This class have all the declarations of the KPI small component.
    /// </summary>
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class KPISmallComponent : BaseBYContentView
    {


        /// <summary>
        /// Color border graphic frame color color property.
        /// Property used to style the color of the bar frame.
        /// </summary>
        public static BindableProperty circleBorderColorColorProperty = BindableProperty.Create(propertyName: "circleBorderColorColor", returnType: typeof(Color), declaringType: typeof(KPISmallComponent), defaultValue: Color.Transparent, defaultBindingMode: BindingMode.OneWay, validateValue: null, propertyChanged: (bindable, oldVal, newVal) =>
        {
            KPISmallComponent UI = (KPISmallComponent)bindable;
            // The new value is already stored when this callback runs, so the update can read the
            // property instead of newVal.
            UI.UpdatecircleBorderColorColor();
        }, null, null, null);

        /// <summary>
        /// Color of the bar frame.
        /// </summary>
        public Color circleBorderColorColor
        {
            get => (Color)GetValue(circleBorderColorColorProperty);
            set => SetValue(circleBorderColorColorProperty, value);
        }

        /// <summary>
        /// Updates the color border graphic frame .
        /// </summary>
        public void UpdatecircleBorderColorColor()
        {
            // The bar shows the XAML Maroon until a color other than Transparent is set: change
            // callbacks never run for the default value, and setting the default again is not a
            // change.
            frBar.BackgroundColor = circleBorderColorColor;
        }

        /// <summary>
        /// Label text property.
        /// This property is used to sets the text of the title label.        
        /// </summary>
        public static BindableProperty labelTextProperty = BindableProperty.Create(propertyName: "labelTextProperty", returnType: typeof(string), declaringType: typeof(KPISmallComponent), defaultBindingMode: BindingMode.OneWay, defaultValue: null,
                                                           validateValue: null, propertyChanged: (bindable, oldVal, newVal) =>
        {
            ((KPISmallComponent)bindable).UpdatelabelText((string)newVal);
        });
        /// <summary>
        /// Title label text.
        /// </summary>
        public string labelText
        {
            // PropertyChanged reports this property as "labelTextProperty", the name given to
            // Create.
            get => (string)GetValue(labelTextProperty);
            set => SetValue(labelTextProperty, value);
        }

        /// <summary>
        /// Updates the label text.
        /// </summary>
        /// <param name="text">Text.</param>
        public void UpdatelabelText(string text)
        {
            
            // Gray caption in row 0. A null value clears it, and it stays empty until labelText is
            // set.
            TitleLabel.Text = text; 
        }

        /// <summary>
        /// Title text property.
        /// This property is used to sets the text of the value label.        
        /// </summary>
        public static BindableProperty titleTextProperty = BindableProperty.Create(propertyName: "titleTextProperty", returnType: typeof(string), declaringType: typeof(KPISmallComponent), defaultBindingMode: BindingMode.OneWay, defaultValue: null,
                                                           validateValue: null, propertyChanged: (bindable, oldVal, newVal) =>
        {
            ((KPISmallComponent)bindable).UpdatetitleText((string)newVal);
        });
        /// <summary>
        /// Value label text.
        /// </summary>
        public string titleText
        {
            get => (string)GetValue(titleTextProperty);
            set => SetValue(titleTextProperty, value);
        }

        /// <summary>
        /// Updates the label text.
        /// </summary>
        /// <param name="text">Text.</param>
        public void UpdatetitleText(string text)
        {
            // The large value label is driven by titleText, not by labelText.
            ValueLabel.Text = text;
        }

        /// <summary>
        /// Text text property.
        /// This property is used to sets the text of the secondary label.        
        /// </summary>
        public static BindableProperty textTextProperty = BindableProperty.Create(propertyName: "textTextProperty", returnType: typeof(string), declaringType: typeof(KPISmallComponent), defaultBindingMode: BindingMode.OneWay, defaultValue: null,
                                                           validateValue: null, propertyChanged: (bindable, oldVal, newVal) =>
        {
            ((KPISmallComponent)bindable).UpdatetextText((string)newVal);
        });
        /// <summary>
        /// Secondary label text.
        /// </summary>
        public string textText
        {
            get => (string)GetValue(textTextProperty);
            set => SetValue(textTextProperty, value);
        }

        /// <summary>
        /// Updates the label text.
        /// </summary>
        /// <param name="text">Text.</param>
        public void UpdatetextText(string text)
        {
            // The small note next to the value is driven by textText.
            lblPrev.Text = text;
        }
        public KPISmallComponent()
        {
            // Must run before any property is set, since the change callbacks write to frBar and
            // the labels this call creates.
            InitializeComponent();
        }
    }
}
