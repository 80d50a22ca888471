/*
 * Builds this text field's view tree in code: a header with a mandatory marker, an entry, an
 * underline, and a footer with hint and counter, all bound to its own properties and theme colors.
 */
using System;
using LorleVo.Components.BaseComponents;
using LorleVo.Converters;
using LorleVo.CustomRenderer;
using LorleVo.Enums;
using LorleVo.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorleVo.Components
{
    public partial class TextFieldComponent : ContentView, IBaseView
    {
        private void InitializeComponent()
        {
            var colorConverter = new ByThemeColorConverter();
            var keyboardTypeConverter = new CustomKeyboardTypeConverter();
            var mandatoryTextConverter = new MandatoryTextConverter();

            Resources = new ResourceDictionary
            {
                { "InverseBoolConverter", new InverseBooleanConverter() },
                { "StringToBoolConverter", new StringToBooleanConverter() },
                { "InverseStringToBoolConverter", new InverseStringToBoolConverter() },
                { "CustomKeyboardTypeConverter", keyboardTypeConverter },
                { "BYColorConverter", colorConverter },
                { "MandatoryTextConverter", mandatoryTextConverter }
            };

            BYTextField = this;
            if (StyleId == null)
            {
                StyleId = "BYTextField";
            }

            ParentGrid = new Grid
            {
                StyleId = "ParentGrid",
                ColumnSpacing = 0,
                RowSpacing = 2,
                Margin = new Thickness(0),
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = new GridLength(2) },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };

            // Header
            HeaderLabel = new Label
            {
                StyleId = "HeaderLabel",
                MaxLines = 1,
                LineBreakMode = LineBreakMode.TailTruncation,
                FontSize = 12,
                IsVisible = false
            };
            Grid.SetColumn(HeaderLabel, 1);
            HeaderLabel.SetBinding(Label.TextColorProperty, new Binding(".", converter: colorConverter, source: ThemeColor.HintColor));
            HeaderLabel.SetBinding(Label.TextProperty, new Binding("HeaderText", source: this));
            HeaderLabel.Margin = Device.RuntimePlatform == Device.Android
                ? new Thickness(0, -3, 0, 0)
                : Device.RuntimePlatform == Device.iOS
                    ? new Thickness(0, -2, 0, 0)
                    : new Thickness(0);

            var headerSpan = new Span();
            headerSpan.SetBinding(Span.TextProperty, new Binding("HeaderText", source: this));
            var mandatorySpan = new Span { TextColor = Color.Red };
            mandatorySpan.SetBinding(Span.TextProperty, new Binding("IsMandatory", converter: mandatoryTextConverter, source: this));
            var headerText = new FormattedString();
            headerText.Spans.Add(headerSpan);
            headerText.Spans.Add(mandatorySpan);
            HeaderLabel.FormattedText = headerText;

            HeaderLabel.SetBinding(Element.AutomationIdProperty, CreateAutomationIdBinding("animated_text"));
            ParentGrid.Children.Add(HeaderLabel);

            // Entry
            EntryGrid = new Grid
            {
                StyleId = "EntryGrid",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                ColumnSpacing = 0,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };
            Grid.SetColumn(EntryGrid, 1);

            EntryField = new CustomEntry
            {
                StyleId = "EntryField",
                FontSize = 14,
                MaxLength = 100
            };
            Grid.SetColumn(EntryField, 1);
            EntryField.SetBinding(Entry.TextProperty, new Binding("Text", source: this));
            EntryField.SetBinding(Entry.PlaceholderColorProperty, new Binding(".", converter: colorConverter, source: ThemeColor.HintColor));
            EntryField.SetBinding(Entry.TextColorProperty, new Binding(".", converter: colorConverter, source: ThemeColor.CardColorBrightness));
            EntryField.HorizontalOptions = LayoutOptions.FillAndExpand;
            EntryField.ClearButtonVisibility = ClearButtonVisibility.WhileEditing;
            EntryField.SetBinding(InputView.KeyboardProperty, new Binding("KeyboardType", converter: keyboardTypeConverter, source: this));
            EntryField.Margin = new Thickness(0, 18, 0, 5);
            EntryField.SetBinding(Element.AutomationIdProperty, CreateAutomationIdBinding("input_text"));
            EntryGrid.Children.Add(EntryField);
            ParentGrid.Children.Add(EntryGrid);

            // Underline
            BottomBorder = new BoxView
            {
                StyleId = "BottomBorder",
                HeightRequest = 1,
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            BottomBorder.SetBinding(VisualElement.BackgroundColorProperty, new Binding(".", converter: colorConverter, source: ThemeColor.HintColor));
            Grid.SetRow(BottomBorder, 1);
            Grid.SetColumn(BottomBorder, 0);
            Grid.SetColumnSpan(BottomBorder, 2);
            BottomBorder.SetBinding(Element.AutomationIdProperty, CreateAutomationIdBinding("underline"));
            ParentGrid.Children.Add(BottomBorder);

            // Hint, error and counter
            var footerGrid = new Grid
            {
                ColumnSpacing = 10,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto }
                },
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(footerGrid, 2);
            Grid.SetColumn(footerGrid, 0);
            Grid.SetColumnSpan(footerGrid, 2);
            CompressedLayout.SetIsHeadless(footerGrid, true);

            HintOrErrorLabel = new Label
            {
                StyleId = "HintOrErrorLabel",
                FontSize = 12,
                MaxLines = 1
            };
            if (Device.RuntimePlatform == Device.iOS)
            {
                HintOrErrorLabel.HeightRequest = 12;
            }
            HintOrErrorLabel.LineBreakMode = LineBreakMode.TailTruncation;
            HintOrErrorLabel.VerticalTextAlignment = TextAlignment.Center;
            HintOrErrorLabel.SetBinding(Element.AutomationIdProperty, CreateAutomationIdBinding("hint_error_text"));
            footerGrid.Children.Add(HintOrErrorLabel);

            CharacterHelperLabel = new Label
            {
                StyleId = "CharacterHelperLabel",
                FontSize = 12,
                MaxLines = 1,
                LineBreakMode = LineBreakMode.TailTruncation
            };
            Grid.SetColumn(CharacterHelperLabel, 1);
            CharacterHelperLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("CounterLabelIsEnforced", source: this));
            CharacterHelperLabel.SetBinding(Label.TextColorProperty, new Binding(".", converter: colorConverter, source: ThemeColor.HintColor));
            CharacterHelperLabel.VerticalTextAlignment = TextAlignment.Center;
            CharacterHelperLabel.HorizontalOptions = LayoutOptions.EndAndExpand;
            CharacterHelperLabel.SetBinding(Element.AutomationIdProperty, CreateAutomationIdBinding("counter_text"));
            footerGrid.Children.Add(CharacterHelperLabel);

            ParentGrid.Children.Add(footerGrid);

            Content = ParentGrid;
        }

        private MultiBinding CreateAutomationIdBinding(string suffix)
        {
            // The two bindings below fill {0} and {1}, so Abbreviation "ab" and AutomationId "id"
            // give "ab_id_input_text".
            var binding = new MultiBinding { StringFormat = "{0}_{1}_" + suffix };
            binding.Bindings.Add(new Binding("Abbreviation", source: this));
            binding.Bindings.Add(new Binding("AutomationId", source: this));
            return binding;
        }
    }
}
