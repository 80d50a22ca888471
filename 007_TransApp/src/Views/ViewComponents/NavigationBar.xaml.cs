using System;
using System.Threading.Tasks;
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using FFImageLoading.Transformations;
using Microsoft.Extensions.DependencyInjection;
using TransApp.Common;
using TransApp.Common.Helpers;
using TransApp.Custom;
using TransApp.Helper;
using TransApp.Interface;
using TransApp.Localization;
using TransApp.Provider;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FileManager = TransApp.Common.FileManager;
using Device = Xamarin.Forms.Device;

namespace TransApp.Views.ViewComponents
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NavigationBar : ContentView
    {
        public NavigationBar()
        {
            IDatabaseContext dbContext = DependencyService.Get<IDatabaseContext>();
            InitializeComponent();
            bool lstSetting = dbContext.IsLastShpSetting();
            btnHamburger.IsVisible = lstSetting;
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


        private void GoToPreviousScreen(object sender, EventArgs e)
        {
            INavigationService navigationService = DependencyService.Get<INavigationService>();
            if (FileManager.IsExtraNavgationStackExist)
            {
                
                string IntentFrom = Settings.CurrentViewFromIntent;
                                
                if (!string.IsNullOrEmpty(IntentFrom))
                {
                    Settings.CurrentViewFromIntent = "";
                    INavigationService _navService = DependencyService.Get<INavigationService>();
                    GetDataForNavigation(IntentFrom, _navService);

                }
                else
                if (CrossPlatformCommonTemplate.BackHandlingId == 1 || CrossPlatformCommonTemplate.ProcessPendingDialogOkButtonTapped)
                {
                    navigationService.GoToPreviousScreen(CommonFunc.GetPageType(NavigationService.CurrentPage));
                    navigationService.GoToPreviousScreen(CommonFunc.GetPageType(NavigationService.CurrentPage));
                }


                else
                {
                    navigationService.GoToPreviousScreen(CommonFunc.GetPageType(NavigationService.CurrentPage));
                }
                
            }
            else
            {
                if (CrossPlatformCommonTemplate.BackHandlingId == 1 || CrossPlatformCommonTemplate.ProcessPendingDialogOkButtonTapped)
                {
                    navigationService.GoToPreviousScreen(CommonFunc.GetPageType(NavigationService.CurrentPage));
                    navigationService.GoToPreviousScreen(CommonFunc.GetPageType(NavigationService.CurrentPage));
                }
                else
                {
                    navigationService.GoToPreviousScreen(CommonFunc.GetPageType(NavigationService.CurrentPage));
                }
            }
        }

        private void GetDataForNavigation(string IntentFrom, INavigationService _navService)
        {
            if (IntentFrom == AppConstants.PendingShipments)
            {
                ModelHandling.RenderPendingShipments(false);
                _navService.NavigationToPage(PageTypes.PendingShipments, Settings.PendingShipmetsList);
            }
            else
            if (IntentFrom == AppConstants.HistoryShipments)
            {
                ModelHandling.RenderHistoryShipments(false);
                _navService.NavigationToPage(PageTypes.HistoryShipments, Settings.HistoryShipmetsList);
            }
        }

        private async void Hamburger_Clicked(System.Object sender, System.EventArgs e)
        {
            CrossPlatformCommonTemplate.BackHandlingId = 1;
            INavigationService navigationService = DependencyService.Get<INavigationService>();
            if (slUserPic.IsVisible)
            {
                if (Device.RuntimePlatform == Device.Android && MasterDetailPageNavigation.DashboardPage != null && (NavigationService.CurrentPage == PageTypes.Dashboard || NavigationService.CurrentPage == PageTypes.PendingShipments || NavigationService.CurrentPage == PageTypes.HistoryShipments))
                {
                    MasterDetailPageNavigation.DashboardPage.ShowAndroidMenu();
                }
                else if (MasterDetailPageNavigation.DetailPage != null && MasterDetailPageNavigation.DetailPage.Detail != null && (NavigationService.CurrentPage == PageTypes.Dashboard || NavigationService.CurrentPage == PageTypes.PendingShipments || NavigationService.CurrentPage == PageTypes.HistoryShipments))
                {
                    MasterDetailPageNavigation.MasterPage.IsPresented = !MasterDetailPageNavigation.MasterPage.IsPresented;
                }
                else
                {
                    navigationService.GoToPreviousScreen();
                }
            }
            else
            {
                await navigationService.NavigationToPage(PageTypes.Dashboard);
                if (Device.RuntimePlatform == Device.Android && MasterDetailPageNavigation.DashboardPage != null)
                {
                    MasterDetailPageNavigation.DashboardPage.ShowAndroidMenu();
                }
                else if (MasterDetailPageNavigation.MasterPage != null && MasterDetailPageNavigation.MasterPage.Master != null)
                {
                    MasterDetailPageNavigation.MasterPage.IsPresented = !MasterDetailPageNavigation.MasterPage.IsPresented;
                }
            }
        }

        /// <summary>
        /// Remove Unsync Data from Sqlite Database
        /// </summary>
        private void ClearUnSyncData()
        {
            Shipment shipment = new Shipment
            {
                ShipmentId = 0,
                ShipmentStatusId = 0,
                ShipmentBranchId = 0
            };

            ShipmentTransactionStatus transactionStatus = new ShipmentTransactionStatus
            {
                ShipmentTranStatusId = 0,
                ShipmentTranStatusReasonId = 0,
                ShipmentTransID = 0,
                UploadStatus = false,
                UploadValue = AppConstants.AddNew,
                CreatedDate = Settings.GetDateTime
            };

            Task.Run(() => Utilities.DependencyContainer.Resolve<IShipmentRepository>().ClearAllUnSyncShipment());
            Task.Run(() => Utilities.DependencyContainer.Resolve<IShipmentRepository>().SaveShipment(shipment));
            Task.Run(() => Utilities.DependencyContainer.Resolve<IShipmentTransactionStatusRepository>().DeleteAndSaveUnSyncStatus(transactionStatus));
            Task.Run(() => Utilities.DependencyContainer.Resolve<IShipmentPickupRepository>().DeleteAndSaveUnSyncShipmentAssignedUnits());
            Task.Run(() => Utilities.DependencyContainer.Resolve<ISettingRepository>().DeleteSetting());
        }

        /// <summary>
        /// Remove Subscription and Statuses , Unlock Subscribtion demo Mode
        /// </summary>
        private void UnlockSubscribtionDemo()
        {
            FileManager.SubscriptionDemo.IsLock = false;
            FileManager.SubscriptionDemo.StatusesList.Clear();
            FileManager.SubscriptionDemo.SubscriptionList = null;
        }


        private void OnPageUnloaded()
        {
            ClearUnSyncData();
            UnlockSubscribtionDemo();
            this.GetTopParent().Navigation.PopAsync();
            INavigationService navigationService = DependencyService.Get<INavigationService>();
            navigationService.GoToPreviousScreen();
        }

        private void SearchIcon_Clicked(object sender, EventArgs e)
        {
            INavigationService navigationService = DependencyService.Get<INavigationService>();
            int PageType = (int)CommonFunc.GetPageType(NavigationService.CurrentPage);
            FileManager.IsSearchClickFromNav = true;
            if (PageType == 4)
            {
                MessagingCenter.Send(typeof(DashboardPage), AppConstants.LaunchSearchNavBarCommand);
            }
            else if (PageType == 13)
            {
                MessagingCenter.Send(typeof(PendingShipmentsPage), AppConstants.LaunchSearchNavBarCommand);
            }
            else if (PageType == 14)
            {
                MessagingCenter.Send(typeof(HistoryShipmentsPage), AppConstants.LaunchSearchNavBarCommand);
            }
        }

        private async void ImgActivity_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (Device.RuntimePlatform == Device.Android)
                {
                    await MasterDetailPageNavigation.MasterPage.ViewModel.GoToMyActivity().ConfigureAwait(false);
                    MasterDetailPageNavigation.RootPage.CloseMasterDetailAndNavigate(AppConstants.MyActivity);
                }
                else if (Device.RuntimePlatform == Device.iOS)
                {
                    await MasterDetailPageNavigation.MasterPage.ViewModel.GoToMyActivity().ConfigureAwait(false);
                    if (MasterDetailPageNavigation.MasterPage != null)
                        MasterDetailPageNavigation.MasterPage.IsPresented = false;
                    if (MasterDetailPageNavigation.DetailPage != null && MasterDetailPageNavigation.DetailPage.CurrentPage != null)
                        this.GetTopParent().Navigation.PopAsync();
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }


        private void InactiveImgActivity_Tapped(object sender, EventArgs e)
        {
            INavigationService navigationService = DependencyService.Get<INavigationService>();
            IUserDialogs userDialogs = DependencyService.Get<IUserDialogs>();
            userDialogs.LongAlert(StringConstants.MsgCC11ActivityMobile);
            return;
        }

        private void ImgNotifications_Tapped(object sender, EventArgs e)
        {

            NotifyNumber();
            INavigationService navigationService = DependencyService.Get<INavigationService>();
            if (FileManager.IsExtraNavgationStackExist && Application.Current.MainPage!=null)
            {
                if (Application.Current.MainPage is IndependentNavPage)
                {
                    Utilities.NotificationHandling.HandlePendingNotify(false,true);
                }
                else
                {
                    Utilities.NotificationHandling.HandlePendingNotify(true, true);
                }                
            }
            else
            {
                Utilities.NotificationHandling.HandlePendingNotify(false, true);
            }

        }

        async void NotifyNumber()
        {
            var status = await Permissions.RequestAsync<Permissions.Notification>();
            if (status == Xamarin.Essentials.PermissionStatus.Granted)
            {
                MessagingCenter.Send(typeof(NotificationDashboardPage), AppConstants.RemoveNotificationNumber);
            }
        }
        private async void FrameAlertCount_Tapped(object sender, EventArgs e)
        {
            if(Device.RuntimePlatform == Device.iOS)
            {
                switch (NavigationService.CurrentPage)
                {
                    case PageTypes.MasterDashboard:
                    case PageTypes.Dashboard:
                        if (MasterDetailPageNavigation.MasterPage != null)
                            MasterDetailPageNavigation.MasterPage.IsPresented = false;
                        if (MasterDetailPageNavigation.DetailPage != null && MasterDetailPageNavigation.DetailPage.CurrentPage != null)
                            this.GetTopParent().Navigation.PopModalAsync();
                        break;
                    default:
                        await MasterDetailPageNavigation.DetailPage.CurrentPage.Navigation.PopModalAsync();
                        break;
                }
            }
            else
            {
                CrossPlatformCommonTemplate.BackHandlingId = 1;
                Utilities.NotificationHandling.HandlePendingNotify(true, true);
            }
        }

        private void ImgMore_Tapped(object sender, EventArgs e)
        {
            CrossPlatformCommonTemplate.BackHandlingId = 1;
            MoreOptionsSheetVisibility();
        }           

        private void BtnGoBack_OnClicked(object sender, EventArgs e)
        {
            CrossPlatformCommonTemplate.BackHandlingId = 1;
        }
        

        private async void BtnActivityLog_OnClicked(object sender, EventArgs e)
        {
            CrossPlatformCommonTemplate.BackHandlingId = 1;
            try
            {

#if APPLE
                if (MasterDetailPageNavigation.MasterPage != null)
                    MasterDetailPageNavigation.MasterPage.IsPresented = false;
                if (MasterDetailPageNavigation.DetailPage != null && MasterDetailPageNavigation.DetailPage.CurrentPage != null)
#else
                ShipmentSatatusTrackerPage shipmentSatatusTrackerPage = new ShipmentSatatusTrackerPage();
                MasterDetailPageNavigation.RootPage.IsPresented = false;
                INavigationService navigationService = DependencyService.Get<INavigationService>();
                Application.Current.MainPage.Navigation.InsertPageBefore(shipmentSatatusTrackerPage, Application.Current.MainPage.Navigation.NavigationStack[0]);
                await Task.Delay(100);
                await navigationService.GoToPreviousScreen();
#endif
                IApiService apiService = DependencyService.Get<IApiService>();
                var shipmentTran = await apiService.GetShipmentStatusTrack().ConfigureAwait(false);

            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }



        private async void AddIcon_Clicked(object sender, EventArgs e)
        {
            CrossPlatformCommonTemplate.BackHandlingId = 1;
            INavigationService navigationService = DependencyService.Get<INavigationService>();
            await navigationService.NavigationToPage(PageTypes.AddNewShipment, FileManager.ShipmentDetail);
        }

       
        private void TeaBreak_OnClicked(object sender, EventArgs e)
        {
            CrossPlatformCommonTemplate.BackHandlingId = 1;
            SetTeabreakDropdown();
        }

        private void Delete_OnClicked(object sender, EventArgs e)
        {
            CrossPlatformCommonTemplate.BackHandlingId = 1;
            SetDeleteDropdown();
        }
       
        private void MoreOptionsSheetVisibility()
        {
           
            var stackGrid = this.GetTopParent().GetType().GetField("_allOptionDropDownStackGrid", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)?.GetValue(this.GetTopParent()) as Grid;
            if (stackGrid == null) return;
            if (Settings.ListOptions == null) return;
            if (Settings.ListOptions.Count > 0)
            {
                if (stackGrid.IsVisible)
                {
                    SetAllDropDownInvisible();
                }
                else
                {
                    SetAllDropDownInvisible();
                    stackGrid.IsVisible = !stackGrid.IsVisible;
                }
            }
            else
            {
                SetAllDropDownInvisible();
            }
        }

      

        private void QRScanIcon_Clicked(object sender, EventArgs e)
        {

            CrossPlatformCommonTemplate.BackHandlingId = 1;
            if (CrossPlatformCommonTemplate.ProcessPendingDialogOkButtonTapped || CrossPlatformCommonTemplate.IsPendingTransactionRunning ||
                !CrossPlatformCommonTemplate.transactionType.Equals(StringConstants.PendingToDelivery)) return;
            DependencyService.Get<IUserDialogs>()
                .Alert(StringConstants.ActivityLogScanQRAlert, StringConstants.IUserDialogTitle, StringConstants.OkText);
            Utilities.BiometricMAMPolicy.SetBiometricRequired();

        }
    }
}
