/*
 * Builds the shipments page in code: a title bar, a current-stop header, and pick and drop
 * shipment lists bound to the view model, with popup and loading overlays.
 */
using System.Linq;
using TransApp.Base;
using TransApp.Helper;
using TransApp.Localization;
using TransApp.ViewModels.EmployeePersona;
using TransApp.Views.ViewComponents;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TransApp.Views.EmployeePersona
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmployeeShipmentsPage : BaseContentPage
    {
        private EmployeeShipmentsPage @this;

        public EmployeeShipmentsPage(EmployeeShipmentsViewModel viewModel)
        {
            InitializeComponent();
            // The bindings made in InitializeComponent are by path, so they resolve only once this
            // view model becomes the context.
            BindingContext = viewModel;
        }

        private void InitializeComponent()
        {
            @this = this;
            NavigationPage.SetHasBackButton(this, false);
            this.SetDynamicResource(BackgroundColorProperty, "BackgroundColor");

            var navigationBar = new NavigationBar();
            navigationBar.Title = (string)new TranslateExtension { Text = "Shipments" }.ProvideValue(null);
            navigationBar.SetValue(NavigationBar.ShowBackIconProperty, true);
            navigationBar.SetValue(NavigationBar.ShowMoreIconProperty, true);
            navigationBar.SetBinding(NavigationBar.MoreIconClickedCommandProperty, new Binding("NavBarMoreClicked"));
            navigationBar.TitleLabelFontAttributes = FontAttributes.Bold;
            NavigationPage.SetTitleView(this, navigationBar);

            var rootLayout = new AbsoluteLayout();

            var mainLayout = new StackLayout { Spacing = 0 };
            AbsoluteLayout.SetLayoutBounds(mainLayout, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(mainLayout, AbsoluteLayoutFlags.All);
            mainLayout.SetDynamicResource(BackgroundColorProperty, "SurfaceColor");

            var entityIdView = new EntityIdView();
            entityIdView.SetBinding(HeightRequestProperty, new Binding(".", source: AppConstants.LoadIdHeightRequest));
            entityIdView.SetBinding(TranslationYProperty, new Binding(".", source: AppConstants.LoadIdTranslationY));
            entityIdView.SetBinding(IsVisibleProperty, new Binding("ShowEntityIdView"));
            mainLayout.Children.Add(entityIdView);

            var scrollView = new ScrollView
            {
                Orientation = ScrollOrientation.Vertical,
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            var contentLayout = new StackLayout();

            // Current stop header
            var stopHeaderLayout = new StackLayout { VerticalOptions = LayoutOptions.Start };
            stopHeaderLayout.SetDynamicResource(BackgroundColorProperty, "SurfaceColor");

            var stopRowLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(10, 10, 10, 10)
            };

            var stopInfoLayout = new StackLayout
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

            var stopTypeLabel = new Label { AutomationId = "AID_StopDetailPage_StopType" };
            stopTypeLabel.SetDynamicResource(Label.TextColorProperty, "OnPrimaryColor");
            stopTypeLabel.FontSize = (double)Application.Current.Resources["font14"];
            stopTypeLabel.SetBinding(Label.TextProperty, new Binding("CurrentStop.StopInitial"));
            stopTypeLabel.FontAttributes = FontAttributes.Bold;
            stopTypeLabel.HorizontalOptions = LayoutOptions.Center;
            stopTypeLabel.VerticalOptions = LayoutOptions.Center;
            stopTypeFrame.Content = stopTypeLabel;
            stopInfoLayout.Children.Add(stopTypeFrame);

            var stopTextLayout = new StackLayout { Spacing = 3 };

            var stopNameLabel = new Label();
            stopNameLabel.SetBinding(Label.TextProperty, new Binding("CurrentStop.StopName"));
            stopNameLabel.AutomationId = "AID_StopDetailPage_StopName";
            stopNameLabel.SetDynamicResource(Label.TextColorProperty, "OnBackgroundColor");
            stopNameLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
            stopNameLabel.HorizontalTextAlignment = TextAlignment.Start;
            stopNameLabel.VerticalTextAlignment = TextAlignment.Center;
            stopNameLabel.VerticalOptions = LayoutOptions.Center;
            stopNameLabel.FontSize = (double)Application.Current.Resources["font14"];
            stopNameLabel.FontFamily = (string)Application.Current.Resources["regularRoboto"];
            stopTextLayout.Children.Add(stopNameLabel);

            var stopLocationLabel = new Label();
            stopLocationLabel.SetBinding(Label.TextProperty, new Binding("CurrentStop.StopLocation"));
            stopLocationLabel.AutomationId = "AID_StopDetailPage_StopLocation";
            stopLocationLabel.SetDynamicResource(Label.TextColorProperty, "OnBackgroundColor");
            stopLocationLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
            stopLocationLabel.HorizontalTextAlignment = TextAlignment.Start;
            stopLocationLabel.VerticalTextAlignment = TextAlignment.Center;
            stopLocationLabel.VerticalOptions = LayoutOptions.Center;
            stopLocationLabel.FontSize = (double)Application.Current.Resources["font14"];
            stopLocationLabel.FontFamily = (string)Application.Current.Resources["regularRoboto"];
            stopTextLayout.Children.Add(stopLocationLabel);

            stopInfoLayout.Children.Add(stopTextLayout);
            stopRowLayout.Children.Add(stopInfoLayout);

            var stopsCountLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.End
            };

            var stopsCountLabel = new Label();
            stopsCountLabel.SetBinding(Label.TextProperty, new Binding("StopsCount"));
            stopsCountLabel.AutomationId = "AID_StopdCountLabel";
            stopsCountLabel.SetDynamicResource(Label.TextColorProperty, "OnSurfaceColor");
            stopsCountLabel.FontSize = (double)Application.Current.Resources["font14"];
            stopsCountLabel.HorizontalOptions = LayoutOptions.End;
            stopsCountLabel.HorizontalTextAlignment = TextAlignment.End;
            stopsCountLabel.VerticalOptions = LayoutOptions.Center;
            stopsCountLabel.VerticalTextAlignment = TextAlignment.Center;
            stopsCountLayout.Children.Add(stopsCountLabel);

            stopRowLayout.Children.Add(stopsCountLayout);
            stopHeaderLayout.Children.Add(stopRowLayout);
            contentLayout.Children.Add(stopHeaderLayout);

            // Pick shipments
            var pickHeaderLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(10)
            };
            pickHeaderLayout.SetDynamicResource(BackgroundColorProperty, "BackgroundColor");
            pickHeaderLayout.SetBinding(IsVisibleProperty, new Binding("IsPickShipmentVisible_ShipmentsPage"));

            var pickTitleLabel = new Label();
            pickTitleLabel.Text = (string)new TranslateExtension { Text = "Pick_Shipments" }.ProvideValue(null);
            pickTitleLabel.AutomationId = "AID_Total_Shipments_Label";
            pickTitleLabel.SetDynamicResource(Label.TextColorProperty, "OnSurfaceColor");
            pickTitleLabel.SetDynamicResource(Label.FontSizeProperty, "font14");
            pickTitleLabel.SetDynamicResource(Label.FontFamilyProperty, "semiBoldRoboto");
            pickTitleLabel.HorizontalOptions = LayoutOptions.Start;
            pickHeaderLayout.Children.Add(pickTitleLabel);

            var pickCountLabel = new Label();
            pickCountLabel.SetBinding(Label.TextProperty, new Binding("PickShipmentsCount"));
            pickCountLabel.AutomationId = "AID_Total_Shipments_Value";
            pickCountLabel.SetDynamicResource(Label.TextColorProperty, "OnBackgroundColor");
            pickCountLabel.SetDynamicResource(Label.FontSizeProperty, "font14");
            pickCountLabel.SetDynamicResource(Label.FontFamilyProperty, "semiBoldRoboto");
            pickCountLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
            pickHeaderLayout.Children.Add(pickCountLabel);

            contentLayout.Children.Add(pickHeaderLayout);

            var pickShipmentsLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.Fill,
                Spacing = 10
            };
            pickShipmentsLayout.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("CurrentProcessingStop.PickShipments"));
            pickShipmentsLayout.SetBinding(IsVisibleProperty, new Binding("IsPickShipmentVisible_ShipmentsPage"));
            BindableLayout.SetItemTemplate(pickShipmentsLayout, new DataTemplate(LoadShipmentItemTemplate));
            contentLayout.Children.Add(pickShipmentsLayout);

            // Drop shipments
            var dropHeaderLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(10)
            };
            dropHeaderLayout.SetDynamicResource(BackgroundColorProperty, "BackgroundColor");
            dropHeaderLayout.SetBinding(IsVisibleProperty, new Binding("IsDropShipmentVisible_ShipmentsPage"));

            var dropTitleLabel = new Label();
            dropTitleLabel.Text = (string)new TranslateExtension { Text = "Drop_Shipments" }.ProvideValue(null);
            dropTitleLabel.AutomationId = "AID_Total_Shipments_Label";
            dropTitleLabel.SetDynamicResource(Label.TextColorProperty, "OnSurfaceColor");
            dropTitleLabel.SetDynamicResource(Label.FontSizeProperty, "font14");
            dropTitleLabel.SetDynamicResource(Label.FontFamilyProperty, "semiBoldRoboto");
            dropTitleLabel.HorizontalOptions = LayoutOptions.Start;
            dropHeaderLayout.Children.Add(dropTitleLabel);

            var dropCountLabel = new Label();
            dropCountLabel.SetBinding(Label.TextProperty, new Binding("DropShipmentsCount"));
            dropCountLabel.AutomationId = "AID_Total_Shipments_Value";
            dropCountLabel.SetDynamicResource(Label.TextColorProperty, "OnBackgroundColor");
            dropCountLabel.SetDynamicResource(Label.FontSizeProperty, "font14");
            dropCountLabel.SetDynamicResource(Label.FontFamilyProperty, "semiBoldRoboto");
            dropCountLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
            dropHeaderLayout.Children.Add(dropCountLabel);

            contentLayout.Children.Add(dropHeaderLayout);

            var dropShipmentsLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 10
            };
            dropShipmentsLayout.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("CurrentProcessingStop.DropShipments"));
            dropShipmentsLayout.SetBinding(IsVisibleProperty, new Binding("IsDropShipmentVisible_ShipmentsPage"));
            BindableLayout.SetItemTemplate(dropShipmentsLayout, new DataTemplate(LoadShipmentItemTemplate));
            contentLayout.Children.Add(dropShipmentsLayout);

            scrollView.Content = contentLayout;
            mainLayout.Children.Add(scrollView);
            rootLayout.Children.Add(mainLayout);

            var popupView = new ContentView { AutomationId = "AID_StopDetail_Popup" };
            popupView.SetBinding(ContentView.ContentProperty, new Binding("Popup", BindingMode.TwoWay));
            popupView.SetBinding(IsVisibleProperty, new Binding("ShowPopup", BindingMode.TwoWay));
            popupView.VerticalOptions = LayoutOptions.FillAndExpand;
            AbsoluteLayout.SetLayoutBounds(popupView, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(popupView, AbsoluteLayoutFlags.All);
            rootLayout.Children.Add(popupView);

            var loadingView = new LoadingView();
            rootLayout.Children.Add(loadingView);

            Content = rootLayout;
        }
    }
}
