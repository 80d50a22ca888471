/*
 * Builds an app bar in code as a four-column grid: a start icon, a title with an optional
 * secondary title, a row of action items from ActionItems, and an overflow menu and a profile
 * picture that both sit in the last column. Nearly every visual value is bound to this control's
 * own properties. Taps on the start icon and on action items go through Execute.
 */
using LorleVo.Components.ImageComponent;
using System;
using LorleVo.Components.PopupMenuButton;
using LorleVo.Converters;
using LorleVo.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorleVo.Components.AppBarControl
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppBarComponent : BaseBYContentView
    {
        private AppBarComponent appBar;
        private ImageComponent.ImageComponent StartImage;
        private ImageComponent.ImageComponent userIcon;
        private Label titleLabel;
        private StackLayout ActionItemsLayout;
        private PopupMenuButtonComponent popupView;

        public AppBarComponent()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The start icon is the back button while IsBackButtonEnabled, else the menu icon.
        /// </summary>
        private void StartImageComponent_Tapped(object sender, EventArgs e)
        {
            if (IsBackButtonEnabled)
            {
                Execute(BackButtonTapCommand, null);
            }
            else
            {
                Execute(StartIconCommand, StartIconCommandParameter);
            }
        }

        private void ActionItem_Tapped(object sender, EventArgs e)
        {
            // Passes the tapped item's binding context, or null if that context is not an
            // AppBarActionItem.
            Execute(ActionItemSelectedCommand, ((BindableObject)sender).BindingContext as AppBarActionItem);
        }

        private static void Execute(System.Windows.Input.ICommand command, object parameter)
        {
            // A null command makes the comparison false, so nothing runs.
            if (command?.CanExecute(parameter) == true)
            {
                command.Execute(parameter);
            }
        }

        private void InitializeComponent()
        {
            var nullToBoolConverter = new NullToBoolConverter();
            var stringToBooleanConverter = new StringToBooleanConverter();
            var resources = new ResourceDictionary();
            resources.Add("nullToBoolConverter", nullToBoolConverter);
            resources.Add("stringToBooleanConverter", stringToBooleanConverter);

            appBar = this;
            Resources = resources;
            HeightRequest = 56;
            AutomationId = "appbar";
            SetBinding(BackgroundColorProperty, new Binding("BarBackgroundColor", source: this));

            var grid = new Grid
            {
                ColumnSpacing = 0,
                Margin = new Thickness(0, 0, 4, 0),
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };
            grid.Effects.Add(new ElevationEffect { Elevation = 40f });

            // Start icon: hamburger menu or back button
            StartImage = new ImageComponent.ImageComponent
            {
                AutomationId = "apb_hamburgermenu",
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(StartImage, 0);
            StartImage.SetValue(ImageComponent.ImageComponent.HeightProperty, 24d);
            StartImage.SetValue(ImageComponent.ImageComponent.WidthProperty, 24d);
            StartImage.SetBinding(ImageComponent.ImageComponent.ColorProperty, new Binding("TitleColor", source: this));
            StartImage.SetValue(Xamarin.Forms.Layout.PaddingProperty, new Thickness(16));
            StartImage.Tapped += StartImageComponent_Tapped;
            StartImage.SetBinding(ImageComponent.ImageComponent.SourceProperty, new Binding("StartIconSource", source: this));
            StartImage.SetBinding(VisualElement.IsVisibleProperty, new Binding("StartIconSource", converter: nullToBoolConverter, source: this));

            var backButtonTrigger = new DataTrigger(typeof(ImageComponent.ImageComponent))
            {
                Binding = new Binding("IsBackButtonEnabled", source: this),
                Value = "True"
            };
            backButtonTrigger.Setters.Add(new Setter { Property = Element.AutomationIdProperty, Value = "apb_back" });
            StartImage.Triggers.Add(backButtonTrigger);

            var menuButtonTrigger = new DataTrigger(typeof(ImageComponent.ImageComponent))
            {
                Binding = new Binding("IsBackButtonEnabled", source: this),
                Value = "False"
            };
            menuButtonTrigger.Setters.Add(new Setter { Property = Element.AutomationIdProperty, Value = "apb_hamburgermenu" });
            StartImage.Triggers.Add(menuButtonTrigger);

            grid.Children.Add(StartImage);

            // Title and secondary title
            var titleLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 4,
                Margin = new Thickness(16, 0, 0, 0)
            };
            Grid.SetColumn(titleLayout, 1);

            titleLabel = new Label
            {
                AutomationId = "apb_title",
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                MaxLines = 1,
                LineBreakMode = LineBreakMode.TailTruncation
            };
            titleLabel.SetBinding(Label.TextProperty, new Binding("Title", source: this));
            titleLabel.SetBinding(Label.TextColorProperty, new Binding("TitleColor", source: this));
            titleLabel.SetBinding(Label.FontAttributesProperty, new Binding("FontAttribute", source: this));
            titleLabel.SetBinding(Label.FontSizeProperty, new Binding("TitleFontSize", source: this));
            titleLabel.SetBinding(Label.HorizontalTextAlignmentProperty, new Binding("HorizontalTextAlignment", source: this));
            titleLayout.Children.Add(titleLabel);

            var secondaryTitleLabel = new Label
            {
                AutomationId = "apb_secondaryTitle",
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                MaxLines = 1,
                LineBreakMode = LineBreakMode.TailTruncation
            };
            secondaryTitleLabel.SetBinding(Label.TextProperty, new Binding("SecondaryTitle", source: this));
            secondaryTitleLabel.SetBinding(Label.TextColorProperty, new Binding("SecondaryTitleColor", source: this));
            secondaryTitleLabel.SetBinding(Label.FontAttributesProperty, new Binding("SecondaryTitleFontAttribute", source: this));
            secondaryTitleLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("SecondaryTitle", converter: stringToBooleanConverter, source: this));
            secondaryTitleLabel.SetBinding(Label.FontSizeProperty, new Binding("SecondaryTitleFontSize", source: this));
            secondaryTitleLabel.SetBinding(Label.HorizontalTextAlignmentProperty, new Binding("SecondaryTitleHorizontalTextAlignment", source: this));
            titleLayout.Children.Add(secondaryTitleLabel);

            grid.Children.Add(titleLayout);

            // Action items
            ActionItemsLayout = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(ActionItemsLayout, 2);
            ActionItemsLayout.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("ActionItems", source: this));

            BindableLayout.SetItemTemplate(ActionItemsLayout, CreateActionItemTemplate());

            grid.Children.Add(ActionItemsLayout);

            // Overflow menu
            popupView = new PopupMenuButtonComponent
            {
                VerticalOptions = LayoutOptions.Center,
                AutomationId = "apb_kebab_menu",
                HorizontalOptions = LayoutOptions.End
            };
            Grid.SetColumn(popupView, 3);
            popupView.SetValue(Xamarin.Forms.Layout.PaddingProperty, new Thickness(12, 16));
            popupView.SetValue(PopupMenuButtonComponent.IsPopupExapndedProperty, true);
            popupView.SetBinding(PopupMenuButtonComponent.OverFlowMenuColorProperty, new Binding("TitleColor", source: this));
            popupView.SetBinding(PopupMenuButtonComponent.MenuSelectedCommandProperty, new Binding("OverFlowMenuSelectedCommand", source: this));
            popupView.IsVisible = false;
            popupView.SetBinding(PopupMenuButtonComponent.MenusProperty, new Binding("OverFlowMenus", source: this));
            grid.Children.Add(popupView);

            // Profile picture
            userIcon = new ImageComponent.ImageComponent
            {
                Margin = new Thickness(8, 12)
            };
            Grid.SetColumn(userIcon, 3);
            userIcon.SetValue(ImageComponent.ImageComponent.CornerRadiusProperty, 22f);
            userIcon.SetBinding(ImageComponent.ImageComponent.SourceProperty, new Binding("ProfilePictureSource", source: this));
            userIcon.SetBinding(VisualElement.IsVisibleProperty, new Binding("ProfilePictureSource", converter: nullToBoolConverter, source: this));
            userIcon.SetBinding(ImageComponent.ImageComponent.TappedCommandProperty, new Binding("ProfilePicClickCommand", source: this));
            grid.Children.Add(userIcon);

            Content = grid;
        }
    }
}
