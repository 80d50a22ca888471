using System;
using System.Windows.Input;
using BrariNor.Xamarin.Core.DependencyInjection;
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using FFImageLoading.Transformations;
using TransApp.Helper;
using TransApp.Localization;
using TransApp.Views.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TransApp.Views.ViewComponents
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NavigationBar : ContentView
    {
        private StackLayout imgBack, imgCancel, imgDone, slUserPic;
        private SvgCachedImage imgMenu, imgSearch, imgActivity, inactiveimgActivity, imgMore, imgAdd, imgTeaBreak, imgDelete, ImgAddActivity, imgQRScan;
        private Button btnHamburger, BtnActivityLog;
        private Label lblUserName, lblUserDetail, lblTitle;
        private Grid imgNotifications;
        private Frame FrameAlertCount;

        public NavigationBar()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            var imageToSvg = (IValueConverter)Application.Current.Resources["imagetosvg"];
            var boldRoboto = (string)Application.Current.Resources["boldRoboto"];
            var regularRoboto = (string)Application.Current.Resources["regularRoboto"];

            Binding SvgSource(string image) => new Binding(".", converter: imageToSvg, source: image);

            void SetBounds(BindableObject view, double x)
            {
                AbsoluteLayout.SetLayoutBounds(view, new Rectangle(x, 0.5, 1, 1));
                AbsoluteLayout.SetLayoutFlags(view, AbsoluteLayoutFlags.All);
            }

            MinimumHeightRequest = 50;

            // Left side: back, cancel and done
            var backImage = new SvgCachedImage
            {
                Aspect = Aspect.AspectFit,
                AutomationId = "AID_Nav_Back",
                HeightRequest = 16,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 16
            };
            backImage.SetBinding(CachedImage.SourceProperty, SvgSource(ImageConstants.BackIcon));
            imgBack = new StackLayout
            {
                Padding = new Thickness(5),
                IsVisible = true,
                Children = { backImage }
            };
            var backTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            backTap.Tapped += GoToPreviousScreen;
            imgBack.GestureRecognizers.Add(backTap);

            var cancelImage = new SvgCachedImage
            {
                Aspect = Aspect.AspectFit,
                AutomationId = "AID_Nav_Cancel",
                HeightRequest = 16,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 16
            };
            cancelImage.SetBinding(CachedImage.SourceProperty, SvgSource(ImageConstants.CloseIcon_White));
            imgCancel = new StackLayout
            {
                Padding = new Thickness(5),
                IsVisible = false,
                Children = { cancelImage }
            };

            var doneImage = new SvgCachedImage
            {
                Aspect = Aspect.AspectFit,
                AutomationId = "AID_Nav_Back",
                HeightRequest = 16,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 16
            };
            doneImage.SetBinding(CachedImage.SourceProperty, SvgSource(ImageConstants.DoneIconWhite));
            imgDone = new StackLayout
            {
                Padding = new Thickness(5),
                IsVisible = false,
                Children = { doneImage }
            };

            var leftStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Start,
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Children = { imgBack, imgCancel, imgDone }
            };
            SetBounds(leftStack, 0);

            // Menu and driver details
            imgMenu = new SvgCachedImage
            {
                Aspect = Aspect.AspectFit,
                AutomationId = "AID_HamburgerMenu",
                HeightRequest = 30,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 30
            };
            imgMenu.SetBinding(CachedImage.SourceProperty, SvgSource(ImageConstants.MenuIcon));
            btnHamburger = new Button
            {
                HeightRequest = 30,
                WidthRequest = 30,
                AutomationId = "AID_HamburgerMenu_Btn",
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = Color.Transparent
            };
            var menuGrid = new Grid
            {
                Children = { imgMenu, btnHamburger }
            };

            lblUserName = new Label
            {
                AutomationId = "AID_Nav_DriverName",
                FontFamily = boldRoboto,
                LineBreakMode = LineBreakMode.TailTruncation
            };
            lblUserName.SetDynamicResource(Label.FontSizeProperty, "font18");
            lblUserName.SetBinding(Label.TextProperty, "DriverName");
            lblUserName.SetDynamicResource(Label.TextColorProperty, "OnPrimaryColor");

            lblUserDetail = new Label
            {
                AutomationId = "AID_Nav_DriverID",
                FontFamily = regularRoboto,
                LineBreakMode = LineBreakMode.TailTruncation
            };
            lblUserDetail.SetDynamicResource(Label.FontSizeProperty, "font14");
            lblUserDetail.SetDynamicResource(Label.TextColorProperty, "OnPrimaryColor");

            var userDetailStack = new StackLayout
            {
                Spacing = 0,
                WidthRequest = new OnIdiom<double> { Phone = 300, Tablet = 500 },
                Children = { lblUserName, lblUserDetail }
            };

            slUserPic = new StackLayout
            {
                IsVisible = false,
                Orientation = StackOrientation.Horizontal,
                Children = { menuGrid, userDetailStack }
            };
            SetBounds(slUserPic, 0);

            // Page title
            lblTitle = new Label
            {
                AutomationId = "AID_PageTitle",
                FontFamily = boldRoboto,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                IsVisible = true,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            SetBounds(lblTitle, 0.5);
            lblTitle.SetBinding(Label.FontAttributesProperty, new Binding("TitleLabelFontAttributes", source: this));
            lblTitle.SetDynamicResource(Label.FontSizeProperty, "font18");
            lblTitle.SetDynamicResource(Label.TextColorProperty, "OnPrimaryColor");

            // Right side actions
            imgSearch = new SvgCachedImage
            {
                Margin = new Thickness(5, 0),
                AutomationId = "AID_Nav_Search",
                HeightRequest = 24,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                IsVisible = false,
                WidthRequest = 24
            };
            imgSearch.SetBinding(CachedImage.SourceProperty, SvgSource(ImageConstants.SearchIcon));
            var searchTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            searchTap.Tapped += SearchIcon_Clicked;
            imgSearch.GestureRecognizers.Add(searchTap);

            imgActivity = new SvgCachedImage
            {
                Margin = new Thickness(0),
                AutomationId = "AID_Nav_Activity",
                HeightRequest = 24,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                IsVisible = false,
                WidthRequest = 24
            };
            imgActivity.SetBinding(CachedImage.SourceProperty, SvgSource(ImageConstants.ActiveDriverActivityIcon));

            inactiveimgActivity = new SvgCachedImage
            {
                Margin = new Thickness(0),
                AutomationId = "AID_Nav_Activity",
                HeightRequest = 24,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                IsVisible = false,
                WidthRequest = 24
            };
            inactiveimgActivity.SetBinding(CachedImage.SourceProperty, SvgSource(ImageConstants.InactiveDriverActivityIcon));

            var bellImage = new SvgCachedImage
            {
                AutomationId = "AID_Nav_Alerts",
                HeightRequest = 24,
                WidthRequest = 24
            };
            bellImage.SetBinding(CachedImage.SourceProperty, SvgSource(ImageConstants.NotificationBellIcon));
            var bellStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Children = { bellImage }
            };

            var alertCountLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center
            };
            alertCountLabel.SetDynamicResource(Label.FontSizeProperty, "font10");
            alertCountLabel.SetBinding(Label.TextProperty, "NotificationCount");

            FrameAlertCount = new Frame
            {
                Padding = new Thickness(0),
                Margin = new Thickness(20, 0, 0, 0),
                BackgroundColor = Color.OrangeRed,
                CornerRadius = 11,
                HasShadow = false,
                HeightRequest = 22,
                WidthRequest = 22,
                VerticalOptions = LayoutOptions.Start,
                Content = alertCountLabel
            };
            FrameAlertCount.SetBinding(VisualElement.IsVisibleProperty, "IsShowAlertNotification");

            imgNotifications = new Grid
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                IsVisible = false,
                Children = { bellStack, FrameAlertCount }
            };

            imgMore = new SvgCachedImage
            {
                Margin = new Thickness(5, 0),
                AutomationId = "AID_Nav_More",
                HeightRequest = 30,
                HorizontalOptions = LayoutOptions.End,
                IsVisible = false,
                WidthRequest = 40
            };
            imgMore.SetBinding(CachedImage.SourceProperty, SvgSource(ImageConstants.MoreIcon));

            imgAdd = new SvgCachedImage
            {
                Margin = new Thickness(10, 0),
                AutomationId = "AID_Nav_Add",
                HeightRequest = 18,
                HorizontalOptions = LayoutOptions.End,
                IsVisible = false,
                WidthRequest = 18
            };
            imgAdd.SetBinding(CachedImage.SourceProperty, SvgSource(ImageConstants.PlusIcon));

            imgTeaBreak = new SvgCachedImage
            {
                Margin = new Thickness(5, 0),
                AutomationId = "AID_Nav_Break",
                HeightRequest = 30,
                HorizontalOptions = LayoutOptions.End,
                IsVisible = false,
                WidthRequest = 30
            };
            SetBounds(imgTeaBreak, 1);
            imgTeaBreak.SetBinding(CachedImage.SourceProperty, SvgSource(ImageConstants.CupIcon));
            imgTeaBreak.Transformations.Add(new TintTransformation { EnableSolidColor = true, HexColor = "#ffffff" });

            imgDelete = new SvgCachedImage
            {
                Margin = new Thickness(10, 0),
                AutomationId = "AID_Nav_Delete",
                HeightRequest = 24,
                HorizontalOptions = LayoutOptions.End,
                IsVisible = false,
                WidthRequest = 24
            };
            SetBounds(imgDelete, 1);
            imgDelete.SetBinding(CachedImage.SourceProperty, SvgSource(ImageConstants.DeleteIcon));

            BtnActivityLog = new Button
            {
                Margin = new Thickness(10, 0),
                AutomationId = "AID_Nav_Delete",
                BackgroundColor = Color.Transparent,
                FontSize = 12,
                HeightRequest = 35,
                HorizontalOptions = LayoutOptions.End,
                IsVisible = false,
                Text = (string)((IMarkupExtension)new TranslateExtension { Text = "Activity_Log" }).ProvideValue(null),
                WidthRequest = 100
            };
            SetBounds(BtnActivityLog, 1);
            BtnActivityLog.Clicked += BtnActivityLog_OnClicked;
            BtnActivityLog.SetDynamicResource(Button.TextColorProperty, "OnPrimaryColor");

            ImgAddActivity = new SvgCachedImage
            {
                Margin = new Thickness(5, 0, 15, 0),
                AutomationId = "AID_Nav_Alerts",
                HeightRequest = 16,
                HorizontalOptions = LayoutOptions.End,
                IsVisible = false,
                WidthRequest = 16
            };
            ImgAddActivity.SetBinding(CachedImage.SourceProperty, SvgSource(ImageConstants.PlusIcon));

            imgQRScan = new SvgCachedImage
            {
                Margin = new Thickness(10, 0),
                AutomationId = "AID_Nav_QRScan",
                HeightRequest = 24,
                HorizontalOptions = LayoutOptions.End,
                IsVisible = false,
                Source = (ImageSource)new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("resource://TransApp.Resources.QRScan.svg"),
                WidthRequest = 24
            };
            SetBounds(imgQRScan, 1);
            imgQRScan.Transformations.Add(new TintTransformation { EnableSolidColor = true, HexColor = "#ffffff" });

            var rightStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    imgSearch,
                    imgActivity,
                    inactiveimgActivity,
                    imgNotifications,
                    imgMore,
                    imgAdd,
                    imgTeaBreak,
                    imgDelete,
                    BtnActivityLog,
                    ImgAddActivity,
                    imgQRScan
                }
            };
            SetBounds(rightStack, 1);

            Content = new AbsoluteLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children = { leftStack, slUserPic, lblTitle, rightStack }
            };
        }

        private async void GoToPreviousScreen(object sender, EventArgs e)
        {
            await App.navigationService.PopAsync();
        }

        /// <summary>
        /// The search icon has no command of its own; the page that shows it listens for this
        /// message.
        /// </summary>
        private void SearchIcon_Clicked(object sender, EventArgs e)
        {
            MessagingCenter.Send(this, "LaunchSearchNavBarCommand");
        }

        private async void BtnActivityLog_OnClicked(object sender, EventArgs e)
        {
            await App.navigationService.PushAsync(IocHelper.Resolve<ActivityLogPage>());
        }

        /// <summary>
        /// Makes a tap on the icon run the command; a null command leaves the icon inert.
        /// </summary>
        private static void SetTapCommand(View icon, ICommand command)
        {
            icon.GestureRecognizers.Clear();
            if (command != null)
            {
                icon.GestureRecognizers.Add(new TapGestureRecognizer { Command = command });
            }
        }

        private static NavigationBar Bar(BindableObject bindable) => (NavigationBar)bindable;

        private static void TitleBackgroundColorPropertyChanged(BindableObject b, object o, object n) => Bar(b).BackgroundColor = (Color)n;
        private static void TitlePropertyChanged(BindableObject b, object o, object n) => Bar(b).lblTitle.Text = (string)n;
        private static void ShowTitlePropertyChanged(BindableObject b, object o, object n) => Bar(b).lblTitle.IsVisible = (bool)n;
        private static void ShowBackIconPropertyChanged(BindableObject b, object o, object n) => Bar(b).imgBack.IsVisible = (bool)n;
        private static void ShowUserPicPropertyChanged(BindableObject b, object o, object n) => Bar(b).slUserPic.IsVisible = (bool)n;
        private static void UserNamePropertyChanged(BindableObject b, object o, object n) => Bar(b).lblUserName.Text = (string)n;
        private static void UserDetailPropertyChanged(BindableObject b, object o, object n) => Bar(b).lblUserDetail.Text = (string)n;
        private static void ShowNotificationIconPropertyChanged(BindableObject b, object o, object n) => Bar(b).imgNotifications.IsVisible = (bool)n;
        private static void ShowSearchIconPropertyChanged(BindableObject b, object o, object n) => Bar(b).imgSearch.IsVisible = (bool)n;
        private static void ShowAddIconPropertyChanged(BindableObject b, object o, object n) => Bar(b).imgAdd.IsVisible = (bool)n;
        private static void ShowMoreIconPropertyChanged(BindableObject b, object o, object n) => Bar(b).imgMore.IsVisible = (bool)n;
        private static void ShowDeleteIconPropertyChanged(BindableObject b, object o, object n) => Bar(b).imgDelete.IsVisible = (bool)n;
        private static void ShowCancelIconPropertyChanged(BindableObject b, object o, object n) => Bar(b).imgCancel.IsVisible = (bool)n;
        private static void ShowDoneIconPropertyChanged(BindableObject b, object o, object n) => Bar(b).imgDone.IsVisible = (bool)n;
        private static void ShowTeaBreakIconPropertyChanged(BindableObject b, object o, object n) => Bar(b).imgTeaBreak.IsVisible = (bool)n;
        private static void ShowActivityIconPropertyChanged(BindableObject b, object o, object n) => Bar(b).imgActivity.IsVisible = (bool)n;
        private static void ShowInactiveActivityIconPropertyChanged(BindableObject b, object o, object n) => Bar(b).inactiveimgActivity.IsVisible = (bool)n;
        private static void ShowActivityLogIconPropertyChanged(BindableObject b, object o, object n) => Bar(b).BtnActivityLog.IsVisible = (bool)n;
        private static void ShowAddActivityIconPropertyChanged(BindableObject b, object o, object n) => Bar(b).ImgAddActivity.IsVisible = (bool)n;
        private static void ShowQRScanIconPropertyChanged(BindableObject b, object o, object n) => Bar(b).imgQRScan.IsVisible = (bool)n;

        private static void MoreIconClickedCommandUpdated(BindableObject b, object o, object n) => SetTapCommand(Bar(b).imgMore, (ICommand)n);
        private static void DeleteIconClickedCommandUpdated(BindableObject b, object o, object n) => SetTapCommand(Bar(b).imgDelete, (ICommand)n);
        private static void AddIconClickedCommandUpdated(BindableObject b, object o, object n) => SetTapCommand(Bar(b).imgAdd, (ICommand)n);
        private static void CancelIconClickedCommandUpdated(BindableObject b, object o, object n) => SetTapCommand(Bar(b).imgCancel, (ICommand)n);
        private static void DoneIconClickedCommandUpdated(BindableObject b, object o, object n) => SetTapCommand(Bar(b).imgDone, (ICommand)n);
        private static void QRScanIconClickedCommandUpdated(BindableObject b, object o, object n) => SetTapCommand(Bar(b).imgQRScan, (ICommand)n);
        private static void AddActivityIconClickedCommandUpdated(BindableObject b, object o, object n) => SetTapCommand(Bar(b).ImgAddActivity, (ICommand)n);
        private static void BellIconClickedCommandUpdated(BindableObject b, object o, object n) => SetTapCommand(Bar(b).imgNotifications, (ICommand)n);
        private static void MenuIconClickedCommandUpdated(BindableObject b, object o, object n) => Bar(b).btnHamburger.Command = (ICommand)n;

        private static void ActivityIconClickedCommandUpdated(BindableObject b, object o, object n)
        {
            SetTapCommand(Bar(b).imgActivity, (ICommand)n);
            SetTapCommand(Bar(b).inactiveimgActivity, (ICommand)n);
        }
    }
}
