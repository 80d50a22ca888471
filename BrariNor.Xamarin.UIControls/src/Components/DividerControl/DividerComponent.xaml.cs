/*
 * A horizontal divider built on a custom frame, with bindable properties for indents, height,
 * width and color, and a property-change override that turns indent and width changes into layout
 * settings. Changing either indent rebuilds the horizontal Margin. A WidthRequest of zero or less
 * makes the divider fill and expand across its parent, while a positive one keeps the current
 * alignment with expansion turned off.
 */
using LorleVo.Components.BaseComponents;
using LorleVo.CustomRenderer;
using LorleVo.Enums;
using LorleVo.Theme;
using System;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorleVo.Components.DividerControl
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DividerComponent : CustomFrame, IBaseView
    {

        /// <summary>
        /// Both indents default to 0 and bind two-way; each change reaches Margin through
        /// OnPropertyChanged and OnIndentChanged.
        /// </summary>
        public static readonly BindableProperty LeadingIndentProperty =
            BindableProperty.Create(nameof(LeadingIndent), typeof(double), typeof(DividerComponent), default(double), BindingMode.TwoWay);

        public static readonly BindableProperty TrailingIndentProperty =
            BindableProperty.Create(nameof(TrailingIndent), typeof(double), typeof(DividerComponent), default(double), BindingMode.TwoWay);
        /// <summary>
        /// Height defaults to 1 and Width to -1, both bound two-way.
        /// </summary>
        public static readonly BindableProperty HeightProperty =
            BindableProperty.Create(nameof(Height), typeof(double), typeof(DividerComponent), (double)1, BindingMode.TwoWay);
        public static readonly BindableProperty WidthProperty =
            BindableProperty.Create(nameof(Width), typeof(double), typeof(DividerComponent), (double)-1, BindingMode.TwoWay);
        /// <summary>
        /// The default color is looked up once, from the base theme's divider entry, when the
        /// static fields are initialized.
        /// </summary>
        public static readonly BindableProperty ColorProperty =
            BindableProperty.Create(nameof(Color), typeof(Color), typeof(DividerComponent), Color.FromHex(BaseControl.BaseTheme[ThemeColor.DividerColor]), BindingMode.TwoWay);
        public object Context { get; set; }
        public Action ValidateForm { get; set; }
        public DividerComponent()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The base handler runs first, then the property name picks at most one of the layout
        /// rules below.
        /// </summary>
        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            // Once a renderer is attached, a divider with no positive width request is set to fill
            // its parent horizontally.
            if (propertyName.Equals("Renderer"))
            {
                if (this.WidthRequest <= 0)
                {
                    this.HorizontalOptions = LayoutOptions.FillAndExpand;
                }
                return;
            }

            if (propertyName.Equals("LeadingIndent") || propertyName.Equals("TrailingIndent"))
            {
                OnIndentChanged();
                return;
            }

            if (propertyName.Equals("WidthRequest"))
            {
                if (this.WidthRequest <= 0)
                {
                    this.HorizontalOptions = LayoutOptions.FillAndExpand;
                }
                else
                {
                    // Fill would stretch past the requested width, so it becomes Start; other
                    // alignments are kept without expansion. For example, WidthRequest 100 with
                    // FillAndExpand gives Start.
                    if (this.HorizontalOptions.Alignment == LayoutAlignment.Fill)
                        this.HorizontalOptions = new LayoutOptions(LayoutAlignment.Start,false);
                    else
                        this.HorizontalOptions = new LayoutOptions(this.HorizontalOptions.Alignment,false);
                }
            }
        }

        private void OnIndentChanged()
        {
            // Math.Abs makes negative indents act as positive ones, and top and bottom are always
            // 0: LeadingIndent -8 with TrailingIndent 4 gives Margin (8, 0, 4, 0).
            Margin = new Thickness(Math.Abs(LeadingIndent), 0, Math.Abs(TrailingIndent), 0);
        }

        public double LeadingIndent
        {
            get => (double)GetValue(LeadingIndentProperty);
            set => SetValue(LeadingIndentProperty, value);
        }

        public double TrailingIndent
        {
            get => (double)GetValue(TrailingIndentProperty);
            set => SetValue(TrailingIndentProperty, value);
        }
        public double Height
        {
            get => (double)GetValue(HeightProperty);
            set => SetValue(HeightProperty, value);
        }
        public double Width
        {
            get => (double)GetValue(WidthProperty);
            set => SetValue(WidthProperty, value);
        }
        public Color Color
        {
            get => (Color)GetValue(ColorProperty);
            set => SetValue(ColorProperty, value);
        }
    }
}
