/*
 * A floating action button view whose look and behaviour come from bindable properties: icon
 * source, icon fill colour, text, text colour, type, a read-only flag, and a click command with
 * its parameter. These properties keep their values in the BindableObject store through GetValue
 * and SetValue, so they can be set from XAML or bound, and they bind one way by default. A change
 * to Position passes through the OnPropertyChanged override into SetPosition. SetPosition writes
 * AbsoluteLayout attached flags and bounds onto the control itself, placing it at one of eight
 * proportional spots.
 */
using LorleVo.Enums;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorleVo.Components
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FloatingActionButtonComponent : BaseBYContentView
    {
        /// <summary>
        /// The assembly full name holds spaces and commas, so it is escaped before going into the
        /// resource URI query; the icon is looked up in the assembly that declares
        /// FilledIconButtonComponent.
        /// </summary>
        private static string defaultImageSource = $"resource://LorleVo.Images.love.svg?assembly={Uri.EscapeUriString(typeof(FilledIconButtonComponent).Assembly.FullName)}";

        /// <summary>
        /// Static field initializers run in textual order, so defaultImageSource must stay declared
        /// above this field; if it moved below, it would still be null when it is read here as the
        /// default value.
        /// </summary>
        public static readonly BindableProperty IconSourceProperty = BindableProperty.Create(
            propertyName: "IconSource",
            returnType: typeof(string),
            declaringType: typeof(FloatingActionButtonComponent),
            defaultValue: defaultImageSource,
            defaultBindingMode: BindingMode.OneWay);

        public static readonly BindableProperty IconFillColorProperty = BindableProperty.Create(
            propertyName: "IconFillColor",
            returnType: typeof(Color),
            declaringType: typeof(FloatingActionButtonComponent),
            defaultValue: Color.Red,
            defaultBindingMode: BindingMode.OneWay);

        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(
            propertyName: "TextColor",
            returnType: typeof(Color),
            declaringType: typeof(FloatingActionButtonComponent),
            defaultValue: Color.Black,
            defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// Storing the default value raises no property change, and neither does setting a value
        /// equal to the current one, so SetPosition first runs when Position is given a different
        /// value.
        /// </summary>
        public static readonly BindableProperty PositionProperty = BindableProperty.Create(
            propertyName: "Position",
            returnType: typeof(FloatingActionButtonPositionEnum),
            declaringType: typeof(FloatingActionButtonComponent),
            defaultValue: FloatingActionButtonPositionEnum.BottomRight,
            defaultBindingMode: BindingMode.OneWay);

        public static readonly BindableProperty TypeProperty = BindableProperty.Create(
            propertyName: "Type",
            returnType: typeof(FloatingActionButtonTypeEnum),
            declaringType: typeof(FloatingActionButtonComponent),
            defaultValue: FloatingActionButtonTypeEnum.Icon,
            defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// The default is an empty string rather than null, so a control with no Text set reads
        /// back "".
        /// </summary>
        public static readonly BindableProperty TextProperty = BindableProperty.Create(
            propertyName: "Text",
            returnType: typeof(string),
            declaringType: typeof(FloatingActionButtonComponent),
            defaultValue: "",
            defaultBindingMode: BindingMode.OneWay);

        public static readonly BindableProperty ReadOnlyProperty = BindableProperty.Create(
            propertyName: "ReadOnly",
            returnType: typeof(bool),
            declaringType: typeof(FloatingActionButtonComponent),
            defaultValue: false,
            defaultBindingMode: BindingMode.OneWay);

        public static readonly BindableProperty ClickedCommandProperty = BindableProperty.Create(
            propertyName: nameof(ClickedCommand),
            returnType: typeof(ICommand),
            declaringType: typeof(FloatingActionButtonComponent),
            defaultValue: default(ICommand),
            defaultBindingMode: BindingMode.OneWay);

        public static readonly BindableProperty ClickedCommandParameterProperty = BindableProperty.Create(
            nameof(ClickedCommandParameter),
            typeof(object),
            typeof(FloatingActionButtonComponent),
            default(object),
            BindingMode.OneWay);

        public event EventHandler<EventArgs> Clicked;
        public Action ValidateForm { get; set; }
        public string IconSource
        {
            get { return (string)GetValue(IconSourceProperty); }
            set { SetValue(IconSourceProperty, value); }
        }

        public Color TextColor
        {
            get { return (Color)GetValue(TextColorProperty); }
            set { SetValue(TextColorProperty, value); }
        }

        public Color IconFillColor
        {
            get { return (Color)GetValue(IconFillColorProperty); }
            set { SetValue(IconFillColorProperty, value); }
        }

        public FloatingActionButtonPositionEnum Position
        {
            get { return (FloatingActionButtonPositionEnum)GetValue(PositionProperty); }
            set { SetValue(PositionProperty, value); }
        }

        public FloatingActionButtonTypeEnum Type
        {
            get { return (FloatingActionButtonTypeEnum)GetValue(TypeProperty); }
            set { SetValue(TypeProperty, value); }
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public bool ReadOnly
        {
            get { return (bool)GetValue(ReadOnlyProperty); }
            set { SetValue(ReadOnlyProperty, value); }
        }

        /// <summary>
        /// command to be execute when a control is click
        /// </summary>
        public ICommand ClickedCommand
        {
            get { return (ICommand)GetValue(ClickedCommandProperty); }
            set { SetValue(ClickedCommandProperty, value); }
        }

        /// <summary>
        /// to bind with a command
        /// </summary>
        public object ClickedCommandParameter { get => GetValue(ClickedCommandParameterProperty); set => SetValue(ClickedCommandParameterProperty, value); }

        public FloatingActionButtonComponent()
        {
            // InitializeComponent loads the XAML compiled for this partial class, so elements
            // named in the markup exist only after this call returns.
            InitializeComponent();
        }

        /// <summary>
        /// The base call raises PropertyChanged for listeners and bindings before layout is
        /// touched. Xamarin.Forms calls this method for every bindable property that changes, so
        /// the name check limits the layout work to Position.
        /// </summary>
        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == nameof(Position))
            {
                SetPosition();
            }
        }

        /// <summary>
        /// Every branch uses PositionProportional with AutoSize width and height, so only the X and
        /// Y fractions differ: 0.05 hugs the start edge, 0.5 centres, and 0.95 hugs the end edge.
        /// The attached values take effect only when the parent is an AbsoluteLayout. A Position
        /// that matches none of the eight branches leaves any earlier bounds in place.
        /// </summary>
        private void SetPosition()
        {
            if (Position == FloatingActionButtonPositionEnum.BottomRight)
            {
                AbsoluteLayout.SetLayoutFlags(this, AbsoluteLayoutFlags.PositionProportional);
                // With proportional position, x = (parent width − control width) × 0.95. For a
                // 400-wide parent and a 60-wide button, x = 340 × 0.95 = 323, which leaves 17
                // units of margin on the right; y follows the same formula with heights.
                AbsoluteLayout.SetLayoutBounds(this, new Rectangle(0.95, 0.95, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            }
            else if (Position == FloatingActionButtonPositionEnum.TopRight)
            {
                AbsoluteLayout.SetLayoutFlags(this, AbsoluteLayoutFlags.PositionProportional);
                // The same 0.95 horizontal fraction as BottomRight, but y = 0.05 × (parent height
                // − control height), which puts a small gap above the button instead of below it.
                AbsoluteLayout.SetLayoutBounds(this, new Rectangle(0.95, 0.05, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            }
            else if (Position == FloatingActionButtonPositionEnum.TopLeft)
            {
                AbsoluteLayout.SetLayoutFlags(this, AbsoluteLayoutFlags.PositionProportional);
                AbsoluteLayout.SetLayoutBounds(this, new Rectangle(0.05, 0.05, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            }
            else if (Position == FloatingActionButtonPositionEnum.BottomLeft)
            {
                AbsoluteLayout.SetLayoutFlags(this, AbsoluteLayoutFlags.PositionProportional);
                AbsoluteLayout.SetLayoutBounds(this, new Rectangle(0.05, 0.95, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            }
            else if (Position == FloatingActionButtonPositionEnum.TopCenter)
            {
                AbsoluteLayout.SetLayoutFlags(this, AbsoluteLayoutFlags.PositionProportional);
                // 0.5 centres the button horizontally: with a 400-wide parent and a 60-wide
                // button, x = 340 × 0.5 = 170, which leaves 170 units on each side.
                AbsoluteLayout.SetLayoutBounds(this, new Rectangle(0.5, 0.05, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            }
            else if (Position == FloatingActionButtonPositionEnum.CenterLeft)
            {
                AbsoluteLayout.SetLayoutFlags(this, AbsoluteLayoutFlags.PositionProportional);
                // This mirrors TopCenter on the other axis: x uses the 0.05 edge fraction and y
                // uses 0.5, which centres the button vertically.
                AbsoluteLayout.SetLayoutBounds(this, new Rectangle(0.05, 0.5, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            }
            else if (Position == FloatingActionButtonPositionEnum.CenterRight)
            {
                AbsoluteLayout.SetLayoutFlags(this, AbsoluteLayoutFlags.PositionProportional);
                AbsoluteLayout.SetLayoutBounds(this, new Rectangle(0.95, 0.5, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            }
            else if (Position == FloatingActionButtonPositionEnum.BottomCenter)
            {
                AbsoluteLayout.SetLayoutFlags(this, AbsoluteLayoutFlags.PositionProportional);
                // BottomCenter uses the same 0.95 vertical fraction as the bottom corners, so all
                // three bottom positions sit on one baseline and differ only in their horizontal
                // fraction.
                AbsoluteLayout.SetLayoutBounds(this, new Rectangle(0.5, 0.95, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            }
        }
    }
}
