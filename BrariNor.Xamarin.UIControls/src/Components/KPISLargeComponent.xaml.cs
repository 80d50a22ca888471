/*
 * Exposes six bindable properties on a custom content view, one colour and five strings, and
 * mirrors each onto a named element from the XAML layout. Each property's change callback passes
 * the new value to its public Update method, which writes it straight onto one frame or label. No
 * state is kept beyond the bindable values themselves, and the properties are independent of one
 * another.
 */
using Xamarin.Forms;

namespace LorleVo.Components
{
    public partial class KPISLargeComponent : BaseBYContentView
    {
        /// <summary>
        /// InitializeComponent creates frBar and the labels from the XAML, so it must run before
        /// any Update method can touch them.
        /// </summary>
        public KPISLargeComponent()
        {
            InitializeComponent();
          
        }

        /// <summary>
        /// Defaults to Color.Transparent and binds OneWay, from the source to the view only. The
        /// callback fires only when the stored value actually changes, so the default is never
        /// pushed onto frBar and the colour from the XAML stays until a different colour is
        /// assigned.
        /// </summary>
        public static BindableProperty circleBorderColorColorProperty = BindableProperty.Create(propertyName: nameof(circleBorderColorColor),
                                                                         returnType: typeof(Color),
                                                                         declaringType: typeof(KPISLargeComponent),
                                                                         defaultValue: Color.Transparent,
                                                                         defaultBindingMode: BindingMode.OneWay,
                                                                         propertyChanged: (bindable, oldVal, newVal) =>
                                                                         {
                                                                             (bindable as KPISLargeComponent).UpdatecircleBorderColorColor();
                                                                         });

        /// <summary>
        /// The getter's cast is sound because the property is declared with returnType Color, so
        /// GetValue gives the stored colour or the Transparent default.
        /// </summary>
        public Color circleBorderColorColor
        {
            get { return (Color)GetValue(circleBorderColorColorProperty); }
            set { SetValue(circleBorderColorColorProperty, value); }
        }

        /// <summary>
        /// Reads the property back rather than taking the callback's new value, and applies it as
        /// frBar's background colour, not as a border. Calling this directly just reapplies the
        /// current value.
        /// </summary>
        public void UpdatecircleBorderColorColor()
        {          
            frBar.BackgroundColor = circleBorderColorColor;
        }

        /// <summary>
        /// Registered under the field's own name, labelTextProperty. The default is null, and as
        /// with every property here, the callback only fires on a real change. So assigning null to
        /// a fresh instance leaves the XAML text on TitleLabel untouched.
        /// </summary>
        public static BindableProperty labelTextProperty = BindableProperty.Create(propertyName: nameof(labelTextProperty),
                                                                         returnType: typeof(string),
                                                                         declaringType: typeof(KPISLargeComponent),
                                                                         defaultValue: null,
                                                                         defaultBindingMode: BindingMode.OneWay,
                                                                         propertyChanged: (bindable, oldVal, newVal) =>
                                                                         {
                                                                             (bindable as KPISLargeComponent).UpdatelabelText(newVal as string);
                                                                         });

        /// <summary>
        /// Setting labelText with the same string it already holds raises no change. The label is
        /// therefore rewritten only when the text differs.
        /// </summary>
        public string labelText
        {
            get { return (string)GetValue(labelTextProperty); }
            set { SetValue(labelTextProperty, value); }
        }

        /// <summary>
        /// Writes into TitleLabel. Calling this directly changes the label without updating
        /// labelText, so the two can then disagree until the property next changes.
        /// </summary>
        public void UpdatelabelText(string text)
        {
            TitleLabel.Text=text;
        }

        /// <summary>
        /// titleText drives ValueLabel rather than TitleLabel. The newVal as string step yields the
        /// string unchanged, since the property only accepts strings.
        /// </summary>
        public static BindableProperty titleTextProperty = BindableProperty.Create(propertyName: nameof(titleTextProperty),
                                                                         returnType: typeof(string),
                                                                         declaringType: typeof(KPISLargeComponent),
                                                                         defaultValue: null,
                                                                         defaultBindingMode: BindingMode.OneWay,
                                                                         propertyChanged: (bindable, oldVal, newVal) =>
                                                                         {
                                                                             (bindable as KPISLargeComponent).UpdatetitleText(newVal as string);
                                                                         });

        public string titleText
        {
            get { return (string)GetValue(titleTextProperty); }
            set { SetValue(titleTextProperty, value); }
        }

        /// <summary>
        /// Assigns the text to ValueLabel. A null value gives the label no text.
        /// </summary>
        public void UpdatetitleText(string text)
        {
            ValueLabel.Text= text;
        }


        /// <summary>
        /// subTitle feeds lblPrev. Together with sub1Title on lblNext, it forms one pair of labels.
        /// </summary>
        public static BindableProperty subTitleProperty = BindableProperty.Create(propertyName: nameof(subTitleProperty),
                                                                         returnType: typeof(string),
                                                                         declaringType: typeof(KPISLargeComponent),
                                                                         defaultValue: null,
                                                                         defaultBindingMode: BindingMode.OneWay,
                                                                         propertyChanged: (bindable, oldVal, newVal) =>
                                                                         {
                                                                             (bindable as KPISLargeComponent).UpdatesubTitle(newVal as string);
                                                                         });

        public string subTitle
        {
            get { return (string)GetValue(subTitleProperty); }
            set { SetValue(subTitleProperty, value); }
        }

        /// <summary>
        /// Writes into lblPrev. Like the other text setters, it bypasses the bindable property when
        /// called directly.
        /// </summary>
        public void UpdatesubTitle(string text)
        {
            lblPrev.Text = text;
        }


        /// <summary>
        /// sub1Title feeds lblNext, the second label of the pair begun by subTitle.
        /// </summary>
        public static BindableProperty sub1TitleProperty = BindableProperty.Create(propertyName: nameof(sub1TitleProperty),
                                                                         returnType: typeof(string),
                                                                         declaringType: typeof(KPISLargeComponent),
                                                                         defaultValue: null,
                                                                         defaultBindingMode: BindingMode.OneWay,
                                                                         propertyChanged: (bindable, oldVal, newVal) =>
                                                                         {
                                                                             (bindable as KPISLargeComponent).Updatesub1Title(newVal as string);
                                                                         });

        public string sub1Title
        {
            get { return (string)GetValue(sub1TitleProperty); }
            set { SetValue(sub1TitleProperty, value); }
        }

        public void Updatesub1Title(string text)
        {
            lblNext.Text = text;
        }

        /// <summary>
        /// textText feeds lblPrev1, and text1Text feeds lblNext1. They form a second pair of labels
        /// parallel to subTitle and sub1Title.
        /// </summary>
        public static BindableProperty textTextProperty = BindableProperty.Create(propertyName: nameof(textTextProperty),
                                                                         returnType: typeof(string),
                                                                         declaringType: typeof(KPISLargeComponent),
                                                                         defaultValue: null,
                                                                         defaultBindingMode: BindingMode.OneWay,
                                                                         propertyChanged: (bindable, oldVal, newVal) =>
                                                                         {
                                                                             (bindable as KPISLargeComponent).UpdatetextText(newVal as string);
                                                                         });

        public string textText
        {
            get { return (string)GetValue(textTextProperty); }
            set { SetValue(textTextProperty, value); }
        }

        /// <summary>
        /// Writes into lblPrev1. Called only from the change callback of textTextProperty, unless
        /// outside code calls it directly.
        /// </summary>
        public void UpdatetextText(string text)
        {
            lblPrev1.Text = text;
        }

        /// <summary>
        /// Same shape as the other string properties: a null default, a OneWay binding, and a
        /// callback that forwards the new value to Updatetext1Text.
        /// </summary>
        public static BindableProperty text1TextProperty = BindableProperty.Create(propertyName: nameof(text1TextProperty),
                                                                        returnType: typeof(string),
                                                                        declaringType: typeof(KPISLargeComponent),
                                                                        defaultValue: null,
                                                                        defaultBindingMode: BindingMode.OneWay,
                                                                        propertyChanged: (bindable, oldVal, newVal) =>
                                                                        {
                                                                            (bindable as KPISLargeComponent).Updatetext1Text(newVal as string);
                                                                        });

        public string text1Text
        {
            get { return (string)GetValue(text1TextProperty); }
            set { SetValue(text1TextProperty, value); }
        }

        /// <summary>
        /// Writes into lblNext1, the last label. An empty string clears its text just as null does
        /// in effect, and neither value is validated.
        /// </summary>
        public void Updatetext1Text(string text)
        {
            lblNext1.Text = text;
        }
    }
}
