/*
 * Implements a tappable radio button whose bindable properties drive a checked or unchecked SVG
 * image and its tint. Changes to IsChecked, IsReadOnly or Color reach OnPropertyChanged, which
 * swaps the image URI and recolors it through UpdateRadioColors. A tap checks the button only if
 * it is neither checked nor read-only. It then searches the container that holds the button and
 * unchecks the other RadioComponents with the same GroupName, and finally runs the bound command
 * and raises ElementSelected. A tap never unchecks a button; only selecting another one in its
 * group, or setting IsChecked in code, does.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using LorleVo.BaseControls;
using LorleVo.Enums;
using LorleVo.Theme;
using LorleVo.Utils;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TextType = LorleVo.Enums.TextType;

namespace LorleVo.Components
{
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class RadioComponent : BaseBYContentView
    {
		public Action ValidateForm { get; set; }

		public static readonly BindableProperty TextProperty =
		    BindableProperty.Create(
                propertyName: "Text",
	            returnType: typeof(string),
	            declaringType: typeof(RadioComponent),
                defaultValue: string.Empty,
                defaultBindingMode: BindingMode.OneWay);

		public static readonly BindableProperty IsCheckedProperty =
            BindableProperty.Create(
                propertyName: "IsChecked",
                returnType: typeof(bool),
                declaringType: typeof(RadioComponent),
                defaultValue: default(bool),
                defaultBindingMode: BindingMode.OneWay);

		/// <summary>
		/// The default is read from the theme once, when the type is initialised, so later theme
		/// changes do not affect it.
		/// </summary>
		public static readonly BindableProperty TextColorProperty =
		    BindableProperty.Create(
                propertyName: "TextColor",
	            returnType: typeof(Color),
	            declaringType: typeof(RadioComponent),
                defaultValue: Color.FromHex(BaseControl.BaseTheme[ThemeColor.CardColorBrightness]),
                defaultBindingMode:BindingMode.OneWay);

		public static readonly BindableProperty FontSizeProperty =
            BindableProperty.Create(
                propertyName: "FontSize",
                returnType: typeof(double),
                declaringType: typeof(RadioComponent),
                defaultValue: 14d,
                defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// Tint of the image while checked; the unchecked and read-only tints come from the theme
        /// instead.
        /// </summary>
        public static readonly BindableProperty ColorProperty =
		    BindableProperty.Create(
                propertyName: "Color",
	            returnType: typeof(Color),
	            declaringType: typeof(RadioComponent),
                defaultValue: ThemeColor.PrimaryColor.ToFormsColor(),
                defaultBindingMode: BindingMode.OneWay);

		/// <summary>
		/// Executed only when a tap newly checks this button, not when it is unchecked by a sibling
		/// or when IsChecked is set in code.
		/// </summary>
		public static readonly BindableProperty CheckedChangedCommandProperty =
            BindableProperty.Create(
                propertyName: "CheckedChangedCommand",
                returnType: typeof(ICommand),
                declaringType: typeof(RadioComponent),
                defaultValue: null,
                defaultBindingMode: BindingMode.OneWay);

		public static readonly BindableProperty CheckedChangedCommandParameterProperty =
            BindableProperty.Create(
                propertyName: "CheckedChangedCommandParameter",
                returnType: typeof(object),
                declaringType: typeof(RadioComponent),
                defaultValue: null,
                defaultBindingMode: BindingMode.OneWay);

		/// <summary>
		/// Holds a resource URI string rather than an image object, and is overwritten whenever
		/// IsChecked, IsReadOnly or Color changes.
		/// </summary>
		public static readonly BindableProperty ImageSourceProperty =
            BindableProperty.Create(
                propertyName: "ImageSource",
                returnType: typeof(string),
                declaringType: typeof(RadioComponent),
                defaultValue: null,
                defaultBindingMode: BindingMode.OneWay);

		/// <summary>
		/// Buttons in the same container with equal GroupName exclude each other; with the empty
		/// default, all ungrouped buttons there share one group.
		/// </summary>
		public static readonly BindableProperty GroupNameProperty =
            BindableProperty.Create(
                propertyName: "GroupName",
                returnType: typeof(string),
                declaringType: typeof(RadioComponent),
                defaultValue: string.Empty,
                defaultBindingMode: BindingMode.OneWay);


		/// <summary>
		/// Blocks tap selection and greys the image, but IsChecked can still be changed in code.
		/// </summary>
		public static readonly BindableProperty IsReadOnlyProperty =
            BindableProperty.Create(
                propertyName: "IsReadOnly",
                returnType: typeof(bool),
                declaringType: typeof(RadioComponent),
                defaultValue: default(bool),
                defaultBindingMode: BindingMode.OneWay);

        public static readonly BindableProperty TextTypeProperty =
        BindableProperty.Create(
            propertyName: "TextType",
            returnType: typeof(TextType),
            declaringType: typeof(RadioComponent),
            defaultValue: TextType.Text,
            defaultBindingMode: BindingMode.OneWay);

        public static readonly BindableProperty FontAttributeProperty =
        BindableProperty.Create(
            propertyName: "FontAttributes",
            returnType: typeof(FontAttributes),
            declaringType: typeof(RadioComponent),
            defaultValue: FontAttributes.None,
            defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// Builds an embedded-resource URI that loads the SVG from the assembly containing
        /// TextFieldComponent, with its full name escaped for use in the query.
        /// </summary>
        private static string _radioCheckedImage = "resource://" + "LorleVo.Images.radio_button_checked.svg?assembly=" + Uri.EscapeUriString(typeof(TextFieldComponent).Assembly.FullName);
        private static string _radioUncheckedImage = "resource://" + "LorleVo.Images.radio_button_unchecked.svg?assembly=" + Uri.EscapeUriString(typeof(TextFieldComponent).Assembly.FullName);
        private string abbrevation = "rb";

        public event EventHandler<RadioItemSelectedEventArgs> ElementSelected;

        public RadioComponent()
        {
            // Must run before UpdateRadioColors, which uses RadioImage created by the XAML.
            InitializeComponent();
            UpdateRadioColors();
            // IsChecked still holds its default false here, so the unchecked image is shown until
            // a binding or setter changes it.
            ImageSource = IsChecked ? _radioCheckedImage : _radioUncheckedImage;
        }

        /// <summary>
        /// Read-only takes precedence over the checked state: it disables the image and uses the
        /// disabled colour whether or not the button is checked.
        /// </summary>
        void UpdateRadioColors()
        {
            if (IsReadOnly)
            {
                RadioImage.IsEnabled = false;
                RadioImage.ImageColor = Color.FromHex(BaseControl.BaseTheme[ThemeColor.DisabledColor]);
                return;
            }

            RadioImage.IsEnabled = true;
            RadioImage.ImageColor = IsChecked ? Color : Color.FromHex(BaseControl.BaseTheme[ThemeColor.HintColor]);
        }

        protected override void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            // Only these three properties affect the image URI or its tint; all others pass
            // through unchanged.
            if (propertyName.Equals("IsChecked") || propertyName.Equals("IsReadOnly") || propertyName.Equals("Color"))
            {
                ImageSource = IsChecked ? _radioCheckedImage : _radioUncheckedImage;
                UpdateRadioColors();
            }
        }

        private void CheckedChanged_Tapped(object sender, EventArgs e)
        {
            // The tapped view is expected to be a direct child of the RadioComponent, so element
            // is the radio itself and parent is the container holding its group.
            var element = (sender as View).Parent;
            var parent = (sender as View).Parent.Parent;
            if (parent == null || element == null)
                return;

            // Taps on an already-checked button do nothing, so the command and event are not
            // repeated.
            if (!IsChecked && !IsReadOnly)
            {
                TouchEffect(RadioImage);
                // Goes through OnPropertyChanged, which swaps this button's image and colour.
                IsChecked = true;
                if (element is RadioComponent rb)
                {
                    foreach (var radioButton in GetRadioComponents(parent as View))
                    {
                        // Matching is by Text, not reference: this excludes rb itself, but a group
                        // member whose Text equals rb's also stays checked, e.g. two buttons both
                        // labelled "Yes".
                        if (radioButton.Text != rb.Text && radioButton.GroupName == rb.GroupName)
                        {
                            radioButton.IsChecked = false;
                        }
                    }
                }

                // The command runs before ElementSelected, and both run after the siblings have
                // been unchecked.
                CheckedChangedCommand?.Execute(CheckedChangedCommandParameter);
                // The event carries only this button's Text, so handlers tell buttons apart by
                // their label.
                ElementSelected?.Invoke(this, new RadioItemSelectedEventArgs (Text));
            }
        }

        /// <summary>
        /// Depth-first and lazy: a RadioComponent is yielded without descending into it, a
        /// ContentView is followed through its Content, and a Layout&lt;View&gt; through each
        /// child. Any other view, including null content, yields nothing.
        /// </summary>
        IEnumerable<RadioComponent> GetRadioComponents(View view)
        {
            if (view is RadioComponent rb)
                yield return rb;

            else if (view is ContentView cv)
            {
                foreach (var item in GetRadioComponents(cv.Content))
                    yield return item;
            }
            else if (view is Layout<View> lv)
            {
                foreach (var child in lv.Children)
                    foreach (var item in GetRadioComponents(child))
                        yield return item;
            }
        }

        /// <summary>
        /// Gives tap feedback by dimming the image at once and restoring full opacity about 100 ms
        /// later; the restore is marshalled back to the UI thread.
        /// </summary>
        void TouchEffect(BYSvgCachedImage tappedImage)
        {
            tappedImage.Opacity = 0.7;
            System.Threading.Tasks.Task.Run(async () => { await System.Threading.Tasks.Task.Delay(100); Device.BeginInvokeOnMainThread(() => { tappedImage.Opacity = 1; return; }); });
        }

        #region Public Properties
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set
            {
                SetValue(TextProperty, value);
            }
        }

        /// <summary>
        /// Setting an unchanged value through SetValue raises no property change, so the image is
        /// refreshed only on a real change.
        /// </summary>
        public bool IsChecked
        {
            get { return (bool)GetValue(IsCheckedProperty); }
            set
            {
                SetValue(IsCheckedProperty, value);
            }
        }

        public Color TextColor
        {
            get { return (Color)GetValue(TextColorProperty); }
            set { SetValue(TextColorProperty, value); }
        }

        public double FontSize
        {
            get { return (double)GetValue(FontSizeProperty); }
            set { SetValue(FontSizeProperty, value); }
        }

        public Color Color
        {
            get { return (Color)GetValue(ColorProperty); }
            set { SetValue(ColorProperty, value); }
        }

        public ICommand CheckedChangedCommand
        {
            get { return (ICommand)GetValue(CheckedChangedCommandProperty); }
            set { SetValue(CheckedChangedCommandProperty, value); }
        }

        public object CheckedChangedCommandParameter
        {
            get { return GetValue(CheckedChangedCommandParameterProperty); }
            set { SetValue(CheckedChangedCommandParameterProperty, value); }
        }

        /// <summary>
        /// Bound by the XAML image; setting it from outside lasts only until the next IsChecked,
        /// IsReadOnly or Color change.
        /// </summary>
        public string ImageSource
        {
            get { return (string)GetValue(ImageSourceProperty); }
            set { SetValue(ImageSourceProperty, value); }
        }

        public string GroupName
        {
            get { return (string)GetValue(GroupNameProperty); }
            set { SetValue(GroupNameProperty, value); }
        }

        public bool IsReadOnly
        {
            get { return (bool)GetValue(IsReadOnlyProperty); }
            set { SetValue(IsReadOnlyProperty, value); }
        }

        public TextType TextType
        {
            get => (TextType)GetValue(TextTypeProperty);
            set => SetValue(TextTypeProperty, value);
        }

        public FontAttributes FontAttributes
        {
            get => (FontAttributes)GetValue(FontAttributeProperty);
            set => SetValue(FontAttributeProperty, value);
        }
        #endregion
    }
}
