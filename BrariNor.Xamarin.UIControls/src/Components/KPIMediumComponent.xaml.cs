/*
 * Shows a KPI card whose five bindable properties each copy their value onto one element of the
 * XAML layout. Setting a property, in code or through a binding, stores it in the
 * bindable-property system, and its change callback then calls the matching Update method. That
 * method writes the value onto a named element built by InitializeComponent. The Update methods
 * are public, so calling one directly changes the element without changing the stored property.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorleVo.Components
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class KPIMediumComponent : BaseBYContentView
    {
        public KPIMediumComponent()
        {
            // Builds the XAML tree and assigns frBar, TitleLabel, ValueLabel, lblPrev and lblNext,
            // which every Update method uses.
            InitializeComponent(); 
        }

        /// <summary>
        /// Defaults to Transparent. Xamarin.Forms raises propertyChanged only when the value
        /// changes, so this default is never pushed to frBar, which keeps its XAML background until
        /// another color is set.
        /// </summary>
        public static BindableProperty circleBorderColorColorProperty = BindableProperty.Create("circleBorderColorColor",
            typeof(Color),
            typeof(KPIMediumComponent), Color.Transparent, BindingMode.TwoWay, propertyChanged: (bindable, oldVal, newVal) => ((KPIMediumComponent)bindable).UpdatecircleBorderColorColor());
        public Color circleBorderColorColor
        {
            get
            {
                return (Color)GetValue(circleBorderColorColorProperty);
            }
            set
            {
                SetValue(circleBorderColorColorProperty, value);
            }
        }
        public void UpdatecircleBorderColorColor()
        {
           // Reads the property back instead of taking the callback's new value; both are equal
           // when the callback fires.
           this.frBar.BackgroundColor = circleBorderColorColor;
        }

        /// <summary>
        /// Each change, including one back to null, is written to TitleLabel.
        /// </summary>
        public static BindableProperty labelTextProperty = BindableProperty.Create("labelTextProperty",
            typeof(string),
            typeof(KPIMediumComponent), null, BindingMode.TwoWay, propertyChanged: (bindable, oldVal, newVal) => ((KPIMediumComponent)bindable).UpdatelabelText((string)newVal));
        public string labelText
        {
            get
            {
                return (string)GetValue(labelTextProperty);
            }
            set
            {
                SetValue(labelTextProperty, value);
            }
        }
        public void UpdatelabelText(string text)
        {
            this.TitleLabel.Text = text;
        }

        /// <summary>
        /// Each change is written to ValueLabel.
        /// </summary>
        public static BindableProperty titleTextProperty = BindableProperty.Create("titleTextProperty",
            typeof(string),
            typeof(KPIMediumComponent), null, BindingMode.TwoWay, propertyChanged: (bindable, oldVal, newVal) => ((KPIMediumComponent)bindable).UpdatetitleText((string)newVal));
        public string titleText
        {
            get
            {
                return (string)GetValue(titleTextProperty);
            }
            set
            {
                SetValue(titleTextProperty, value);
            }
        }
        public void UpdatetitleText(string text)
        {
            this.ValueLabel.Text = text;
        }

        /// <summary>
        /// Each change is written to lblPrev.
        /// </summary>
        public static BindableProperty textTextProperty = BindableProperty.Create("textTextProperty",
            typeof(string),
            typeof(KPIMediumComponent), null, BindingMode.TwoWay, propertyChanged: (bindable, oldVal, newVal) => ((KPIMediumComponent)bindable).UpdatetextText((string)newVal));
        public string textText
        {
            get
            {
                return (string)GetValue(textTextProperty);
            }
            set
            {
                SetValue(textTextProperty, value);
            }
        }
        public void UpdatetextText(string text)
        {
            this.lblPrev.Text = text;
        }

        /// <summary>
        /// Each change is written to lblNext.
        /// </summary>
        public static BindableProperty text1TextProperty = BindableProperty.Create("text1TextProperty",
            typeof(string),
            typeof(KPIMediumComponent), null, BindingMode.TwoWay, propertyChanged: (bindable, oldVal, newVal) => ((KPIMediumComponent)bindable).Updatetext1Text((string)newVal));
        public string text1Text
        {
            get
            {
                return (string)GetValue(text1TextProperty);
            }
            set
            {
                SetValue(text1TextProperty, value);
            }
        }
        public void Updatetext1Text(string text)
        {
            this.lblNext.Text = text;
        }
    }
}
