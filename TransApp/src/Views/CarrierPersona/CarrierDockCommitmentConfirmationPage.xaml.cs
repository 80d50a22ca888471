/*
 * Builds a dock-commitment confirmation screen in code, binding the stop header, chosen date, time
 * and dock name, and the done, cancel and edit buttons to the view model. A LoadingView is layered
 * over the content inside an AbsoluteLayout.
 */
using FFImageLoading.Svg.Forms;
using TransApp.Base;
using TransApp.Helper;
using TransApp.Localization;
using TransApp.ViewModels.CarrierPersona;
using TransApp.Views.ViewComponents;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TransApp.Views.CarrierPersona
{
    public partial class CarrierDockCommitmentConfirmationPage : BaseContentPage
    {
        private NavigationBar NavBar;

        public CarrierDockCommitmentConfirmationPage(CarrierDockCommitmentConfirmationViewModel viewModel)
        {
            InitializeComponent();
            // Bindings created in InitializeComponent resolve once this context is assigned.
            BindingContext = viewModel;
        }

        private void InitializeComponent()
        {
            NavigationPage.SetHasBackButton(this, false);
            SetDynamicResource(BackgroundColorProperty, "BackgroundColor");

            NavBar = new NavigationBar
            {
                StyleId = "NavBar",
                Title = Translate("Create_Dock_Commitment")
            };
            NavBar.SetBinding(NavigationBar.DeleteIconClickedCommandProperty, "NavBarDeleteIconClicked");
            NavBar.SetBinding(NavigationBar.ShowDeleteIconProperty, "IsDeleteVisible");
            NavBar.SetBinding(NavigationBar.ShowBackIconProperty, "OnEdit");
            NavigationPage.SetTitleView(this, NavBar);

            var mainStack = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            AbsoluteLayout.SetLayoutBounds(mainStack, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(mainStack, AbsoluteLayoutFlags.All);
            mainStack.SetDynamicResource(BackgroundColorProperty, "SurfaceColor");

            var entityIdView = new EntityIdView();
            entityIdView.SetBinding(HeightRequestProperty, new Binding(".", source: AppConstants.LoadIdHeightRequest));
            entityIdView.SetBinding(TranslationYProperty, new Binding(".", source: AppConstants.LoadIdTranslationY));
            entityIdView.SetBinding(IsVisibleProperty, "ShowEntityIdView");
            mainStack.Children.Add(entityIdView);

            // Stop header
            var stopHeader = new StackLayout
            {
                VerticalOptions = LayoutOptions.Start
            };
            stopHeader.SetDynamicResource(BackgroundColorProperty, "SurfaceColor");

            var stopRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(10, 5, 10, 5)
            };

            var stopInfo = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };

            var stopTypeFrame = new Frame
            {
                HeightRequest = 30,
                WidthRequest = 30,
                CornerRadius = 15,
                Padding = new Thickness(0),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            stopTypeFrame.SetDynamicResource(BackgroundColorProperty, "PrimaryVariantColor");

            var stopTypeLabel = new Label
            {
                AutomationId = "AID_StopDetailPage_StopType",
                FontSize = (double)GetStaticResource("font14"),
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            stopTypeLabel.SetDynamicResource(Label.TextColorProperty, "OnPrimaryColor");
            stopTypeLabel.SetBinding(Label.TextProperty, "CurrentStop.StopInitial");
            stopTypeFrame.Content = stopTypeLabel;
            stopInfo.Children.Add(stopTypeFrame);

            var stopTexts = new StackLayout
            {
                Spacing = 3
            };

            var stopNameLabel = new Label
            {
                TextColor = (Color)GetStaticResource("OnBackgroundColor"),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center,
                FontSize = (double)GetStaticResource("font14"),
                FontFamily = (string)GetStaticResource("regularRoboto")
            };
            stopNameLabel.SetBinding(Label.TextProperty, "CurrentStop.StopName");
            stopTexts.Children.Add(stopNameLabel);

            var stopLocationLabel = new Label
            {
                TextColor = (Color)GetStaticResource("OnBackgroundColor"),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center,
                FontSize = (double)GetStaticResource("font14"),
                FontFamily = (string)GetStaticResource("regularRoboto")
            };
            stopLocationLabel.SetBinding(Label.TextProperty, "CurrentStop.StopLocation");
            stopTexts.Children.Add(stopLocationLabel);

            stopInfo.Children.Add(stopTexts);
            stopRow.Children.Add(stopInfo);

            var stopsCountStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.End
            };

            var stopsCountLabel = new Label
            {
                TextColor = (Color)GetStaticResource("OnSurfaceVariantColor"),
                FontSize = (double)GetStaticResource("font14"),
                HorizontalOptions = LayoutOptions.End,
                HorizontalTextAlignment = TextAlignment.End,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            stopsCountLabel.SetBinding(Label.TextProperty, "StopsCount");
            stopsCountStack.Children.Add(stopsCountLabel);

            stopRow.Children.Add(stopsCountStack);
            stopHeader.Children.Add(stopRow);
            mainStack.Children.Add(stopHeader);

            var separator = new BoxView
            {
                Margin = new Thickness(0, 0, 0, 0)
            };
            separator.SetBinding(HeightRequestProperty, new Binding(".", source: AppConstants.BoxviewHeightRequest));
            separator.SetDynamicResource(BackgroundColorProperty, "BackgroundColor");
            mainStack.Children.Add(separator);

            // Confirmation details
            var confirmationStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Spacing = 0
            };

            var doneImage = new SvgCachedImage
            {
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 0, 0, 20),
                VerticalOptions = LayoutOptions.Center,
                Aspect = Aspect.AspectFit,
                AutomationId = "AID_StopSummary_CheckInSelect",
                HeightRequest = 34,
                WidthRequest = 34
            };
            doneImage.SetBinding(SvgCachedImage.SourceProperty, new Binding(".", converter: (IValueConverter)GetStaticResource("imagetosvg"), source: ImageConstants.DoneIcon));
            doneImage.SetBinding(IsVisibleProperty, new Binding("IsEdit", converter: (IValueConverter)GetStaticResource("inverter")));
            confirmationStack.Children.Add(doneImage);

            var confirmedLabel = new Label
            {
                Text = Translate("Dock_Commitment_Confirmed"),
                Margin = new Thickness(0, 0, 0, 5),
                FontSize = 14,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            confirmedLabel.SetBinding(IsVisibleProperty, new Binding("IsEdit", converter: (IValueConverter)GetStaticResource("inverter")));
            confirmedLabel.SetDynamicResource(Label.TextColorProperty, "OnSurfaceColor");
            confirmedLabel.SetDynamicResource(Label.FontFamilyProperty, "regularRoboto");
            confirmationStack.Children.Add(confirmedLabel);

            var dateLabel = new Label
            {
                Margin = new Thickness(0, 0, 0, 5),
                FontSize = 24,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            dateLabel.SetBinding(Label.TextProperty, "SelectedDate");
            dateLabel.SetDynamicResource(Label.TextColorProperty, "OnBackgroundColor");
            dateLabel.SetDynamicResource(Label.FontFamilyProperty, "semiBoldRoboto");
            confirmationStack.Children.Add(dateLabel);

            var timeLabel = new Label
            {
                FontSize = 24,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            timeLabel.SetBinding(Label.TextProperty, "SelectedTime");
            timeLabel.SetDynamicResource(Label.TextColorProperty, "OnBackgroundColor");
            timeLabel.SetDynamicResource(Label.FontFamilyProperty, "semiBoldRoboto");
            confirmationStack.Children.Add(timeLabel);

            var dockNameTitleLabel = new Label
            {
                Text = Translate("Dock_Name"),
                Margin = new Thickness(0, 40, 0, 5),
                FontSize = 14,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            dockNameTitleLabel.SetDynamicResource(Label.TextColorProperty, "OnBackgroundColor");
            dockNameTitleLabel.SetDynamicResource(Label.FontFamilyProperty, "regularRoboto");
            confirmationStack.Children.Add(dockNameTitleLabel);

            var dockNameLabel = new Label
            {
                FontSize = 18,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            dockNameLabel.SetBinding(Label.TextProperty, "DockName");
            dockNameLabel.SetDynamicResource(Label.TextColorProperty, "OnBackgroundColor");
            dockNameLabel.SetDynamicResource(Label.FontFamilyProperty, "regularRoboto");
            confirmationStack.Children.Add(dockNameLabel);

            mainStack.Children.Add(confirmationStack);

            // Actions
            var doneButton = new Button
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.EndAndExpand,
                HeightRequest = 45,
                Margin = new Thickness(10, 0, 10, 10),
                CornerRadius = 22,
                Text = Translate("DONE_CAPS")
            };
            doneButton.SetBinding(IsVisibleProperty, "ShowDoneButton");
            doneButton.SetDynamicResource(BackgroundColorProperty, "PrimaryColor");
            doneButton.SetDynamicResource(Button.TextColorProperty, "OnPrimaryColor");
            doneButton.SetBinding(Button.CommandProperty, "DoneClicked");
            mainStack.Children.Add(doneButton);

            var editActions = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(10, 5, 10, 5)
            };
            editActions.SetBinding(IsVisibleProperty, "OnEdit");

            var cancelButton = new Button
            {
                Text = Translate("CANCEL_CAPS"),
                HeightRequest = 45,
                Padding = new Thickness(10, 5, 10, 5),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BorderWidth = 1
            };
            cancelButton.SetBinding(Button.CommandProperty, "CancelClicked");
            cancelButton.SetDynamicResource(BackgroundColorProperty, "BackgroundColor");
            cancelButton.SetDynamicResource(Button.TextColorProperty, "PrimaryColor");
            cancelButton.SetDynamicResource(Button.BorderColorProperty, "PrimaryColor");
            cancelButton.FontAttributes = FontAttributes.Bold;
            cancelButton.SetDynamicResource(Button.FontFamilyProperty, "boldRoboto");
            cancelButton.SetValue(Button.FontProperty, Font.SystemFontOfSize(14));
            cancelButton.CornerRadius = 22;
            editActions.Children.Add(cancelButton);

            var editButton = new Button
            {
                Text = Translate("EDIT_CAPS"),
                Padding = new Thickness(10, 5, 10, 5),
                HeightRequest = 45,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            editButton.SetDynamicResource(BackgroundColorProperty, "PrimaryColor");
            editButton.SetBinding(Button.CommandProperty, "EditClicked");
            editButton.SetDynamicResource(Button.TextColorProperty, "OnPrimaryColor");
            editButton.CornerRadius = 22;
            editButton.SetDynamicResource(Button.FontFamilyProperty, "boldRoboto");
            editButton.FontAttributes = FontAttributes.Bold;
            editButton.SetValue(Button.FontProperty, Font.SystemFontOfSize(14));
            editActions.Children.Add(editButton);

            mainStack.Children.Add(editActions);

            var root = new AbsoluteLayout();
            root.Children.Add(mainStack);
            root.Children.Add(new LoadingView());

            Content = root;
        }

        /// <summary>
        /// Page resources are checked first; otherwise the application dictionary indexer is used,
        /// which throws for an unknown key.
        /// </summary>
        private object GetStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }
            return Application.Current.Resources[key];
        }

        private static string Translate(string key)
        {
            // The translation is resolved immediately, with no service provider.
            return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
        }
    }
}
