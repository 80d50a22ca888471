/*
 * Builds the dropdown's layout in code and keeps the box's text in step with the selection. A
 * native Picker at 0.1 opacity spans the framed row, so a tap opens it while the labels and icons
 * beneath show the state. The Picker's TwoWay SelectedItem binding feeds the control's
 * SelectedItem, whose callback lands in OnSelectedItemChanged.
 */
using LorleVo.BaseControls;
using LorleVo.Converters;
using LorleVo.CustomRenderer;
using LorleVo.Enums;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace LorleVo.Components
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DropdownButtonComponent : BaseBYContentView
    {
        private DropdownButtonComponent @this;
        private LabelComponent HeaderTextLabel;
        private LabelComponent MandatoryLabel;
        private CustomFrame FrameView;
        private BYSvgCachedImage IconView;
        private LabelComponent mainLabelView;
        private BYSvgCachedImage ArrowIconView;
        private LabelComponent hintView;
        private Picker pickerView;

        public DropdownButtonComponent()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The chosen item's text replaces the header text in the box, and the header moves above it.
        /// </summary>
        private void OnSelectedItemChanged()
        {
            // When the selection is cleared to null, the box falls back to showing HeaderText
            // again.
            mainLabelView.Text = SelectedItem?.Text ?? HeaderText;
            if (SelectionChangedCommand?.CanExecute(SelectedItem) == true)
            {
                SelectionChangedCommand.Execute(SelectedItem);
            }
        }

        private void InitializeComponent()
        {
            var byColorConverter = new ByThemeColorConverter();
            var nullToBoolConverter = new NullToBoolConverter();
            var inverseBooleanConverter = new InverseBooleanConverter();

            Resources = new ResourceDictionary
            {
                { "byColorConverter", byColorConverter },
                { "nullToBoolConverter", nullToBoolConverter },
                { "inverseBooleanConverter", inverseBooleanConverter }
            };

            @this = this;
            SetBinding(AutomationIdProperty, new Binding("AutomationId", source: this));

            var grid = new Grid
            {
                ColumnSpacing = 0,
                RowSpacing = 5,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Auto }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };
            grid.SetBinding(IsEnabledProperty, new Binding("ReadOnly", converter: inverseBooleanConverter, source: this));

            // Header row: caption and required marker
            var headerStack = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal
            };
            Grid.SetRow(headerStack, 0);
            Grid.SetColumn(headerStack, 0);
            Grid.SetColumnSpan(headerStack, 3);

            HeaderTextLabel = new LabelComponent
            {
                FontSize = 14,
                HorizontalOptions = LayoutOptions.Start
            };
            HeaderTextLabel.SetBinding(IsVisibleProperty, new Binding("SelectedItem", converter: nullToBoolConverter, source: this));
            HeaderTextLabel.SetBinding(AutomationIdProperty, new Binding("AutomationId", stringFormat: "ddb_{0}_headertext", source: this));
            HeaderTextLabel.SetBinding(Label.TextProperty, new Binding("HeaderText", source: this));
            HeaderTextLabel.SetDynamicResource(Label.TextColorProperty, "hintColor");
            headerStack.Children.Add(HeaderTextLabel);

            MandatoryLabel = new LabelComponent
            {
                IsVisible = false,
                FontSize = 14,
                HorizontalOptions = LayoutOptions.Start,
                Text = "*"
            };
            Grid.SetRow(MandatoryLabel, 0);
            Grid.SetColumn(MandatoryLabel, 0);
            Grid.SetColumnSpan(MandatoryLabel, 3);
            MandatoryLabel.SetBinding(AutomationIdProperty, new Binding("AutomationId", stringFormat: "ddb_{0}_mandatory_asterisk_text", source: this));
            MandatoryLabel.SetBinding(IsVisibleProperty, new Binding("Mandatory", source: this));
            headerStack.Children.Add(MandatoryLabel);

            grid.Children.Add(headerStack);

            // Framed selector background
            FrameView = new CustomFrame
            {
                CornerRadius = 5,
                HasShadow = true
            };
            Grid.SetRow(FrameView, 1);
            Grid.SetColumn(FrameView, 0);
            Grid.SetColumnSpan(FrameView, 4);
            FrameView.SetBinding(AutomationIdProperty, new Binding("AutomationId", stringFormat: "ddb_{0}_frame", source: this));
            FrameView.SetBinding(BackgroundColorProperty, new Binding("Color", converter: byColorConverter, source: this));
            FrameView.SetValue(CustomFrame.ElevationProperty, 5);
            FrameView.Triggers.Add(new DataTrigger(typeof(Frame))
            {
                Binding = new Binding("ReadOnly", source: this),
                Value = "True",
                Setters =
                {
                    new Setter { Property = BackgroundColorProperty, Value = new DynamicResource("disabledColor") }
                }
            });
            grid.Children.Add(FrameView);

            // Leading or trailing icon
            IconView = new BYSvgCachedImage
            {
                Margin = new Thickness(10, 0, 10, 0),
                Aspect = Aspect.AspectFit,
                HeightRequest = 24,
                WidthRequest = 24
            };
            Grid.SetRow(IconView, 1);
            Grid.SetColumn(IconView, 0);
            IconView.SetBinding(BYSvgCachedImage.ImageColorProperty, new Binding("IconFillColor", converter: byColorConverter, source: this));
            IconView.SetBinding(AutomationIdProperty, new Binding("AutomationId", stringFormat: "ddb_{0}_icon", source: this));
            IconView.SetBinding(FFImageLoading.Forms.CachedImage.SourceProperty, new Binding("IconSource", source: this));
            IconView.Triggers.Add(new DataTrigger(typeof(BYSvgCachedImage))
            {
                Binding = new Binding("IconSource", source: this),
                Value = "",
                Setters =
                {
                    new Setter { Property = IsVisibleProperty, Value = false }
                }
            });
            IconView.Triggers.Add(new DataTrigger(typeof(BYSvgCachedImage))
            {
                Binding = new Binding("IconPosition", source: this),
                Value = "Trailing",
                Setters =
                {
                    new Setter { Property = Grid.ColumnProperty, Value = 3 }
                }
            });
            IconView.Triggers.Add(new DataTrigger(typeof(BYSvgCachedImage))
            {
                Binding = new Binding("IconPosition", source: this),
                Value = "None",
                Setters =
                {
                    new Setter { Property = Grid.ColumnProperty, Value = 0 },
                    new Setter { Property = IsVisibleProperty, Value = false }
                }
            });
            grid.Children.Add(IconView);

            // Selected text
            mainLabelView = new LabelComponent
            {
                Margin = new Thickness(10, 0, 10, 0),
                FontSize = 16,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                MaxLines = 1
            };
            Grid.SetRow(mainLabelView, 1);
            Grid.SetColumn(mainLabelView, 1);
            mainLabelView.SetBinding(Label.HorizontalTextAlignmentProperty, new Binding("TextPosition", source: this));
            mainLabelView.SetValue(LabelComponent.OverflowOptionsProperty, TextOverflow.Ellipse);
            mainLabelView.SetBinding(Label.TextProperty, new Binding("HeaderText", source: this));
            mainLabelView.SetBinding(AutomationIdProperty, new Binding("AutomationId", stringFormat: "ddb_{0}_maintext", source: this));
            mainLabelView.SetBinding(Label.TextColorProperty, new Binding("TextColor", converter: byColorConverter, source: this));
            grid.Children.Add(mainLabelView);

            // Down arrow
            ArrowIconView = new BYSvgCachedImage
            {
                Margin = new Thickness(10, 0, 10, 0),
                Aspect = Aspect.AspectFit,
                HeightRequest = 24,
                HorizontalOptions = LayoutOptions.End,
                Source = ImageConstants.IconArrowDown,
                WidthRequest = 24
            };
            Grid.SetRow(ArrowIconView, 1);
            Grid.SetColumn(ArrowIconView, 2);
            ArrowIconView.SetBinding(AutomationIdProperty, new Binding("AutomationId", stringFormat: "ddb_{0}_arrow_icon", source: this));
            ArrowIconView.SetBinding(BYSvgCachedImage.ImageColorProperty, new Binding("IconFillColor", converter: byColorConverter, source: this));
            grid.Children.Add(ArrowIconView);

            // Hint line
            hintView = new LabelComponent
            {
                Margin = new Thickness(0),
                FontSize = 14,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            Grid.SetRow(hintView, 2);
            Grid.SetColumn(hintView, 0);
            Grid.SetColumnSpan(hintView, 3);
            hintView.SetBinding(AutomationIdProperty, new Binding("AutomationId", stringFormat: "ddb_{0}_hinttext", source: this));
            hintView.SetBinding(Label.TextProperty, new Binding("HintText", source: this));
            hintView.SetDynamicResource(Label.TextColorProperty, "hintColor");
            hintView.Triggers.Add(new MultiTrigger(typeof(LabelComponent))
            {
                Conditions =
                {
                    new BindingCondition { Binding = new Binding("HintText", source: this), Value = "" },
                    new BindingCondition { Binding = new Binding("ErrorText", source: this), Value = "" }
                },
                Setters =
                {
                    new Setter { Property = IsVisibleProperty, Value = false }
                }
            });
            grid.Children.Add(hintView);

            // Native picker laid over the frame
            pickerView = new Picker
            {
                BackgroundColor = Xamarin.Forms.Color.Transparent,
                ItemDisplayBinding = new Binding("Text"),
                Opacity = 0.1,
                TextColor = Xamarin.Forms.Color.Transparent
            };
            Grid.SetRow(pickerView, 1);
            Grid.SetColumn(pickerView, 0);
            Grid.SetColumnSpan(pickerView, 4);
            pickerView.SetBinding(AutomationIdProperty, new Binding("AutomationId", stringFormat: "ddb_{0}_picker", source: this));
            pickerView.SetBinding(Picker.ItemsSourceProperty, new Binding("Items", source: this));
            pickerView.SetBinding(Picker.SelectedItemProperty, new Binding("SelectedItem", BindingMode.TwoWay, source: this));
            grid.Children.Add(pickerView);

            Content = grid;
        }
    }
}
