/*
 * Builds the login screen in code: a logo row above a rounded card that holds the username and
 * password fields, a login button and a version footer. Every control binds by property path to
 * the page's binding context, which must supply LoginName, Password, LoginClicked and the focus
 * and error flags. Colors, fonts and styles come from dynamic resources. Helper methods translate
 * fixed text, apply margins on one platform only, send focus events to commands, and blank
 * placeholders while a field has focus. A loading view is layered over everything in an absolute
 * layout.
 */
using LorleVo.Behavior;
using FFImageLoading.Forms;
using TransApp.Localization;
using TransApp.Views.CustomControls;
using TransApp.Views.ViewComponents;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TransApp.Views.Pages {
    public partial class LoginPage : TransApp.Base.BaseContentPage {
        private Label UsernameLabel;
        private CustomUnderlinedLoginEntry UsernameEntry;
        private Label UsernameErrorLabel;
        private Label PasswordLabel;
        private CustomUnderlinedLoginEntry PasswordEntry;
        private Label PasswordErrorLabel;
        private Button LoginButton;
        private ScrollView loginScroll;

        /// <summary>
        /// Grid rows split the height 3:7 between the logo and the card, and the card's -15 bottom
        /// margin pushes it past the grid's lower edge. The password entry's return key runs the
        /// same LoginClicked command as the button.
        /// </summary>
        private void InitializeComponent() {
            NavigationPage.SetHasNavigationBar(this, false);

            var logoImage = new CachedImage {
                AutomationId = "AID_Peldavik_Icon",
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HeightRequest = 100,
                WidthRequest = 200,
                Aspect = Aspect.AspectFit
            };
            logoImage.SetBinding(CachedImage.SourceProperty, "LogoURL");

            var logoLayout = new StackLayout {
                BackgroundColor = Color.Transparent,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetRow(logoLayout, 0);
            logoLayout.Children.Add(logoImage);

            UsernameLabel = new Label();
            UsernameLabel.SetBinding(VisualElement.IsVisibleProperty, "ShowUserNameLabel");
            UsernameLabel.Text = Translate("LoginPage_Username");
            UsernameLabel.SetDynamicResource(Label.TextColorProperty, "OnSurfaceVariant");
            UsernameLabel.Margin = PlatformMargin(Device.Android, new Thickness(4, 0, 0, 0));

            UsernameEntry = new CustomUnderlinedLoginEntry { AutomationId = "txtUsername" };
            UsernameEntry.SetBinding(VisualElement.IsFocusedProperty, "IsUsernameFocused", BindingMode.TwoWay);
            UsernameEntry.Placeholder = Translate("LoginPage_Username");
            UsernameEntry.SetDynamicResource(Entry.PlaceholderColorProperty, "OnSurfaceColor");
            UsernameEntry.Margin = PlatformMargin(Device.iOS, new Thickness(0, 5, 0, 0));
            UsernameEntry.SetBinding(Entry.TextProperty, "LoginName", BindingMode.TwoWay);
            UsernameEntry.BackgroundColor = Color.Transparent;
            UsernameEntry.SetDynamicResource(Entry.TextColorProperty, "OnBackgroundColor");
            UsernameEntry.SetDynamicResource(Entry.FontSizeProperty, "font20");
            UsernameEntry.SetDynamicResource(VisualElement.StyleProperty, "regularTextPrimeryStyleTheme");
            AddFocusBehaviors(UsernameEntry, "UserNameFocusedCommand");
            AddPlaceholderTriggers(UsernameEntry, "LoginPage_Username");

            UsernameErrorLabel = new Label();
            UsernameErrorLabel.Margin = PlatformMargin(Device.iOS, new Thickness(0, 10, 0, 0));
            UsernameErrorLabel.SetBinding(VisualElement.IsVisibleProperty, "IsUsernameError", BindingMode.TwoWay);
            UsernameErrorLabel.Text = Translate("Username_Error");
            UsernameErrorLabel.SetDynamicResource(Label.TextColorProperty, "ErrorColor");
            UsernameErrorLabel.SetDynamicResource(VisualElement.StyleProperty, "regularTextPrimeryStyleTheme");
            UsernameErrorLabel.SetDynamicResource(Label.FontSizeProperty, "font12");

            var usernameLayout = new StackLayout {
                Spacing = 0,
                Orientation = StackOrientation.Vertical
            };
            usernameLayout.Children.Add(UsernameLabel);
            usernameLayout.Children.Add(UsernameEntry);
            usernameLayout.Children.Add(UsernameErrorLabel);

            PasswordLabel = new Label();
            PasswordLabel.SetBinding(VisualElement.IsVisibleProperty, "ShowPasswordLabel");
            PasswordLabel.Text = Translate("LoginPage_Password");
            PasswordLabel.SetDynamicResource(Label.TextColorProperty, "OnSurfaceVariant");
            PasswordLabel.Margin = PlatformMargin(Device.Android, new Thickness(4, 0, 0, 0));

            PasswordEntry = new CustomUnderlinedLoginEntry { AutomationId = "txtPassword" };
            PasswordEntry.SetBinding(VisualElement.IsFocusedProperty, "IsPasswordFocused", BindingMode.TwoWay);
            PasswordEntry.Placeholder = Translate("LoginPage_Password");
            PasswordEntry.SetDynamicResource(Entry.PlaceholderColorProperty, "OnSurfaceColor");
            PasswordEntry.Margin = PlatformMargin(Device.iOS, new Thickness(0, 5, 0, 0));
            PasswordEntry.BackgroundColor = Color.Transparent;
            PasswordEntry.SetBinding(Entry.TextProperty, "Password", BindingMode.TwoWay);
            PasswordEntry.SetDynamicResource(Entry.FontSizeProperty, "font20");
            PasswordEntry.SetDynamicResource(Entry.TextColorProperty, "OnBackgroundColor");
            PasswordEntry.IsPassword = true;
            PasswordEntry.SetBinding(Entry.ReturnCommandProperty, "LoginClicked");
            PasswordEntry.SetDynamicResource(VisualElement.StyleProperty, "regularTextPrimeryStyleTheme");
            AddPlaceholderTriggers(PasswordEntry, "LoginPage_Password");
            AddFocusBehaviors(PasswordEntry, "PasswordFocusedCommand");

            PasswordErrorLabel = new Label();
            PasswordErrorLabel.Margin = PlatformMargin(Device.iOS, new Thickness(0, 10, 0, 0));
            PasswordErrorLabel.SetBinding(VisualElement.IsVisibleProperty, "IsPasswordError", BindingMode.TwoWay);
            PasswordErrorLabel.Text = Translate("Password_Error");
            PasswordErrorLabel.SetDynamicResource(Label.TextColorProperty, "ErrorColor");
            PasswordErrorLabel.SetDynamicResource(VisualElement.StyleProperty, "regularTextPrimeryStyleTheme");
            PasswordErrorLabel.SetDynamicResource(Label.FontSizeProperty, "font12");

            var passwordLayout = new StackLayout {
                Spacing = 0,
                Orientation = StackOrientation.Vertical
            };
            passwordLayout.Children.Add(PasswordLabel);
            passwordLayout.Children.Add(PasswordEntry);
            passwordLayout.Children.Add(PasswordErrorLabel);

            LoginButton = new Button {
                AutomationId = "btnLogin",
                CornerRadius = 20,
                HeightRequest = 45
            };
            LoginButton.Text = Translate("LoginPage_Login");
            LoginButton.SetDynamicResource(Button.TextColorProperty, "OnPrimaryColor");
            LoginButton.VerticalOptions = LayoutOptions.Start;
            LoginButton.HorizontalOptions = LayoutOptions.FillAndExpand;
            LoginButton.SetBinding(Button.CommandProperty, "LoginClicked");
            LoginButton.SetBinding(VisualElement.IsEnabledProperty, "IsLoginButtonEnabled");
            LoginButton.SetDynamicResource(VisualElement.StyleProperty, "buttonPositiveStyle");
            LoginButton.SetDynamicResource(VisualElement.BackgroundColorProperty, "PrimaryColor");

            var buttonLayout = new StackLayout {
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            buttonLayout.Children.Add(LoginButton);

            var formLayout = new StackLayout {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 25
            };
            formLayout.Children.Add(usernameLayout);
            formLayout.Children.Add(passwordLayout);
            formLayout.Children.Add(buttonLayout);

            var copyrightLabel = new Label();
            copyrightLabel.SetDynamicResource(VisualElement.StyleProperty, "infoTextRegularSecondryStyle");
            copyrightLabel.FontSize = 8;
            copyrightLabel.SetBinding(Label.TextProperty, "CopyrightInfo");
            copyrightLabel.SetDynamicResource(Label.TextColorProperty, "OnSurfaceVariant");
            copyrightLabel.VerticalOptions = LayoutOptions.End;

            var versionLabel = new Label();
            versionLabel.SetBinding(Label.TextProperty, "AppVersion");
            versionLabel.SetDynamicResource(Label.TextColorProperty, "OnSurfaceColor");
            versionLabel.SetDynamicResource(Label.FontSizeProperty, "font12");
            versionLabel.Margin = new Thickness(10);
            versionLabel.HorizontalTextAlignment = TextAlignment.Center;
            versionLabel.VerticalTextAlignment = TextAlignment.Center;
            var versionTap = new TapGestureRecognizer();
            versionTap.SetBinding(TapGestureRecognizer.CommandProperty, "AppVersionTapped");
            versionLabel.GestureRecognizers.Add(versionTap);

            var footerLayout = new StackLayout {
                VerticalOptions = LayoutOptions.EndAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            footerLayout.Children.Add(copyrightLabel);
            footerLayout.Children.Add(versionLabel);

            var cardLayout = new StackLayout { Spacing = 20 };
            cardLayout.Children.Add(formLayout);
            cardLayout.Children.Add(footerLayout);

            var cardFrame = new Frame {
                HasShadow = false,
                CornerRadius = 20f
            };
            Grid.SetRow(cardFrame, 1);
            cardFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "SurfaceColor");
            cardFrame.Margin = new Thickness(2, 0, 2, -15);
            cardFrame.HorizontalOptions = LayoutOptions.FillAndExpand;
            cardFrame.VerticalOptions = LayoutOptions.FillAndExpand;
            cardFrame.Padding = new Thickness(30);
            cardFrame.Content = cardLayout;

            var mainGrid = new Grid {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                RowSpacing = 0
            };
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(3, GridUnitType.Star) });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(7, GridUnitType.Star) });
            mainGrid.Children.Add(logoLayout);
            mainGrid.Children.Add(cardFrame);

            var backgroundLayout = new StackLayout {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            backgroundLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "PrimaryColor");
            AbsoluteLayout.SetLayoutBounds(backgroundLayout, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(backgroundLayout, AbsoluteLayoutFlags.All);
            backgroundLayout.Children.Add(mainGrid);

            var rootLayout = new AbsoluteLayout {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            rootLayout.Children.Add(backgroundLayout);
            rootLayout.Children.Add(new LoadingView());

            loginScroll = new ScrollView { Content = rootLayout };
            Content = loginScroll;
        }

        private static string Translate(string key) {
            // ProvideValue gets no service provider, and the cast means a result that is not a
            // string would throw.
            return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
        }

        private static Thickness PlatformMargin(string platform, Thickness margin) {
            // On other platforms the margin is zero; for example, the 4-unit left indent on the
            // labels applies only on Android.
            return Device.RuntimePlatform == platform ? margin : new Thickness(0);
        }

        /// <summary>
        /// Focused and Unfocused events are bound to the same command path, so one command handles
        /// both gaining and losing focus.
        /// </summary>
        private static void AddFocusBehaviors(Entry entry, string commandPath) {
            var focusedBehavior = new EventToCommandBehavior();
            focusedBehavior.SetValue(EventToCommandBehavior.EventNameProperty, "Focused");
            focusedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, commandPath);
            entry.Behaviors.Add(focusedBehavior);

            var unfocusedBehavior = new EventToCommandBehavior();
            unfocusedBehavior.SetValue(EventToCommandBehavior.EventNameProperty, "Unfocused");
            unfocusedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, commandPath);
            entry.Behaviors.Add(unfocusedBehavior);
        }

        private static void AddPlaceholderTriggers(Entry entry, string placeholderKey) {
            // While the entry has focus its placeholder is empty; the second trigger puts the
            // translated text back when focus leaves.
            var focusedTrigger = new DataTrigger(typeof(Entry)) {
                Binding = new Binding("IsFocused", source: entry),
                Value = "True"
            };
            focusedTrigger.Setters.Add(new Setter { Property = Entry.PlaceholderProperty, Value = "" });
            entry.Triggers.Add(focusedTrigger);

            var unfocusedTrigger = new DataTrigger(typeof(Entry)) {
                Binding = new Binding("IsFocused", source: entry),
                Value = "False"
            };
            unfocusedTrigger.Setters.Add(new Setter { Property = Entry.PlaceholderProperty, Value = Translate(placeholderKey) });
            entry.Triggers.Add(unfocusedTrigger);
        }
    }
}
