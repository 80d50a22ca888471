/*
 * Builds the page's whole view tree in code: a gradient stack with the navigation bar, two tabs
 * and two bound assignment lists, with a hamburger menu and loading view added after it.
 */
using System.Linq;
using System.Windows.Input;
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using TransApp.Base;
using TransApp.Helper;
using TransApp.Localization;
using TransApp.ViewModels.EmployeePersona;
using TransApp.Views.CustomControls;
using TransApp.Views.ViewComponents;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using AndroidListView = Xamarin.Forms.PlatformConfiguration.AndroidSpecific.ListView;

namespace TransApp.Views.EmployeePersona
{
    public partial class EmployeeLandingPage : BaseContentPage
    {
        /// <summary>
        /// Children added later to the absolute layout draw above earlier ones, so the menu and
        /// loading view sit over the lists.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ResourceDictionary();

            var loadIdLabelStyle = new Style(typeof(Label));
            loadIdLabelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("OnSurfaceColor") });
            loadIdLabelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = new DynamicResource(Device.Idiom == TargetIdiom.Tablet ? "font16" : "font14") });
            loadIdLabelStyle.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = Application.Current.Resources["regularRoboto"] });
            loadIdLabelStyle.Setters.Add(new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Start });
            loadIdLabelStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.StartAndExpand });
            loadIdLabelStyle.Setters.Add(new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center });
            resources.Add("LoadIDLabelStyle", loadIdLabelStyle);

            var cityLabelStyle = new Style(typeof(Label));
            cityLabelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("OnBackgroundColor") });
            cityLabelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = new DynamicResource("font16") });
            cityLabelStyle.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = Application.Current.Resources["semiBoldRoboto"] });
            cityLabelStyle.Setters.Add(new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Start });
            cityLabelStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.StartAndExpand });
            cityLabelStyle.Setters.Add(new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center });
            cityLabelStyle.Setters.Add(new Setter { Property = Label.FontAttributesProperty, Value = Device.RuntimePlatform == Device.iOS ? FontAttributes.Bold : FontAttributes.None });
            resources.Add("FromAndToCityLabelStyle", cityLabelStyle);

            var iconStyle = new Style(typeof(SvgCachedImage));
            iconStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Start });
            iconStyle.Setters.Add(new Setter { Property = CachedImage.AspectProperty, Value = Aspect.AspectFit });
            iconStyle.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = Device.Idiom == TargetIdiom.Tablet ? 28d : 24d });
            iconStyle.Setters.Add(new Setter { Property = VisualElement.WidthRequestProperty, Value = Device.Idiom == TargetIdiom.Tablet ? 28d : 24d });
            resources.Add("IconStyle", iconStyle);

            this.@this = this;
            NavigationPage.SetHasNavigationBar(this, false);
            SetDynamicResource(BackgroundColorProperty, "PrimaryColor");
            Resources = resources;

            var rootLayout = new AbsoluteLayout();

            stack_gradient = new GradientColorStackLayout { Padding = new Thickness(10) };
            AbsoluteLayout.SetLayoutBounds(stack_gradient, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(stack_gradient, AbsoluteLayoutFlags.All);

            var navigationBar = new NavigationBar();
            navigationBar.SetBinding(NavigationBar.ShowNotificationIconProperty, "IsBellIconVisible");
            navigationBar.SetValue(NavigationBar.ShowBackIconProperty, false);
            navigationBar.SetValue(NavigationBar.ShowTitleProperty, false);
            navigationBar.SetValue(NavigationBar.ShowUserPicProperty, true);
            navigationBar.SetValue(NavigationBar.ShowSearchIconProperty, true);
            navigationBar.SetBinding(NavigationBar.BellIconClickedCommandProperty, "BellIconClicked");
            navigationBar.SetDynamicResource(BackgroundColorProperty, "PrimaryColor");
            navigationBar.SetBinding(NavigationBar.MenuIconClickedCommandProperty, "NavBarMenuIconClicked");
            navigationBar.SetBinding(NavigationBar.UserNameProperty, "UserNameTitle", BindingMode.TwoWay);
            navigationBar.SetBinding(NavigationBar.UserDetailProperty, "UserDescriptionTitle", BindingMode.TwoWay);
            stack_gradient.Children.Add(navigationBar);

            var tabGrid = new Grid
            {
                Padding = new Thickness(0, 0, 0, 10),
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            tabGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            tabGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            var tenderedTabStack = new StackLayout
            {
                Spacing = 5,
                Orientation = StackOrientation.Vertical,
                AutomationId = "AID_Landing_Stack_Tendered",
                Padding = new Thickness(0, 10, 0, 10)
            };
            Grid.SetColumn(tenderedTabStack, 0);
            var tenderedTabTap = new TapGestureRecognizer();
            tenderedTabTap.SetBinding(TapGestureRecognizer.CommandProperty, "TenderedTabClickedCommand");
            tenderedTabStack.GestureRecognizers.Add(tenderedTabTap);

            lbl_Tendered_Tab = new Label
            {
                Text = (string)((IMarkupExtension)new TranslateExtension { Text = "EXECUTION" }).ProvideValue(null),
                FontFamily = (string)Application.Current.Resources["semiBoldRoboto"],
                AutomationId = "AID_Landing_lbl_Tendered",
                HorizontalOptions = LayoutOptions.Center
            };
            lbl_Tendered_Tab.SetDynamicResource(Label.TextColorProperty, "OnPrimaryColor");
            lbl_Tendered_Tab.SetBinding(Label.FontSizeProperty, "TenderedTabFontSize");
            lbl_Tendered_Tab.SetBinding(Label.FontAttributesProperty, "TenderedTabFontAttributes");
            tenderedTabStack.Children.Add(lbl_Tendered_Tab);

            var tenderedHighlight = new BoxView { AutomationId = "AID_Landing_box_Tendered" };
            tenderedHighlight.SetBinding(HeightRequestProperty, new Binding(".", source: AppConstants.BoxviewHeightRequest));
            tenderedHighlight.SetBinding(IsVisibleProperty, "IsExecutedHighlight");
            tenderedHighlight.SetDynamicResource(BoxView.ColorProperty, "OnPrimaryColor");
            tenderedTabStack.Children.Add(tenderedHighlight);
            tabGrid.Children.Add(tenderedTabStack);

            var acceptedTabStack = new StackLayout
            {
                Spacing = 5,
                Orientation = StackOrientation.Vertical,
                AutomationId = "AID_Landing_Stack_Accepted",
                Padding = new Thickness(0, 10, 0, 10)
            };
            Grid.SetColumn(acceptedTabStack, 1);
            var acceptedTabTap = new TapGestureRecognizer();
            acceptedTabTap.SetBinding(TapGestureRecognizer.CommandProperty, "AcceptedTabClickedCommand");
            acceptedTabStack.GestureRecognizers.Add(acceptedTabTap);

            lbl_Accpeted_Tab = new Label
            {
                Text = (string)((IMarkupExtension)new TranslateExtension { Text = "PLANNING" }).ProvideValue(null),
                FontFamily = (string)Application.Current.Resources["semiBoldRoboto"],
                AutomationId = "AID_Landing_lbl_Accepted",
                HorizontalOptions = LayoutOptions.Center
            };
            lbl_Accpeted_Tab.SetDynamicResource(Label.TextColorProperty, "OnPrimaryColor");
            lbl_Accpeted_Tab.SetBinding(Label.FontSizeProperty, "AccpetedTabFontSize");
            lbl_Accpeted_Tab.SetBinding(Label.FontAttributesProperty, "AccpetedTabFontAttributes");
            acceptedTabStack.Children.Add(lbl_Accpeted_Tab);

            var acceptedHighlight = new BoxView { AutomationId = "AID_Landing_box_Accepted" };
            acceptedHighlight.SetBinding(HeightRequestProperty, new Binding(".", source: AppConstants.BoxviewHeightRequest));
            acceptedHighlight.SetBinding(IsVisibleProperty, "IsAcceptedHighlight");
            acceptedHighlight.SetDynamicResource(BoxView.ColorProperty, "OnPrimaryColor");
            acceptedTabStack.Children.Add(acceptedHighlight);
            tabGrid.Children.Add(acceptedTabStack);

            stack_gradient.Children.Add(tabGrid);

            stack_main = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            var noPlannedLabel = new Label
            {
                FontFamily = (string)Application.Current.Resources["regularRoboto"],
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                AutomationId = "AID_NoPlannedAssignments",
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            noPlannedLabel.SetBinding(IsVisibleProperty, "IsNoPlannedAssignmentTextVisible");
            noPlannedLabel.SetBinding(Label.TextProperty, "NoAssignmentText");
            noPlannedLabel.SetDynamicResource(Label.TextColorProperty, "OnPrimaryColor");
            noPlannedLabel.SetDynamicResource(Label.FontSizeProperty, "font16");
            stack_main.Children.Add(noPlannedLabel);

            var noExecutionLabel = new Label
            {
                FontFamily = (string)Application.Current.Resources["regularRoboto"],
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                AutomationId = "AID_NoExecutionAssignments",
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            noExecutionLabel.SetBinding(IsVisibleProperty, "IsNoExecutionAssignmentTextVisible");
            noExecutionLabel.SetBinding(Label.TextProperty, "NoAssignmentText");
            noExecutionLabel.SetDynamicResource(Label.TextColorProperty, "OnPrimaryColor");
            noExecutionLabel.SetDynamicResource(Label.FontSizeProperty, "font16");
            stack_main.Children.Add(noExecutionLabel);

            var tenderedList = new ListView(ListViewCachingStrategy.RecycleElement)
            {
                BackgroundColor = Color.Transparent,
                SeparatorVisibility = SeparatorVisibility.None,
                HasUnevenRows = true,
                IsPullToRefreshEnabled = true,
                SelectionMode = ListViewSelectionMode.None,
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                AutomationId = "AID_Landing_Tendered_AssignmentsList"
            };
            tenderedList.SetBinding(IsVisibleProperty, "IsTenderedVisible");
            tenderedList.SetBinding(ListView.ItemsSourceProperty, "TenderedAssignments");
            tenderedList.ItemAppearing += ExecutionAssignmentsList_ItemAppearing;
            tenderedList.SetValue(AndroidListView.IsFastScrollEnabledProperty, true);
            tenderedList.SetBinding(ListView.RefreshCommandProperty, "TenderedTripsRefreshed");
            tenderedList.SetBinding(ListView.IsRefreshingProperty, "IsListRefreshing");
            AutomationProperties.SetIsInAccessibleTree(tenderedList, true);
            tenderedList.ItemTemplate = CreateAssignmentTemplate("TenderedItemClickCmd");
            stack_main.Children.Add(tenderedList);

            var acceptedList = new ListView(ListViewCachingStrategy.RecycleElement)
            {
                BackgroundColor = Color.Transparent,
                SeparatorVisibility = SeparatorVisibility.None,
                HasUnevenRows = true,
                SelectionMode = ListViewSelectionMode.None,
                IsPullToRefreshEnabled = true,
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                Margin = new Thickness(0, 10, 0, 0),
                AutomationId = "AID_Landing_Accept_AssignmentsList"
            };
            acceptedList.SetBinding(IsVisibleProperty, "IsAcceptedVisible");
            acceptedList.SetBinding(ListView.ItemsSourceProperty, "AcceptedAssignments");
            acceptedList.ItemAppearing += PlanningAssignmentsList_ItemAppearing;
            acceptedList.SetValue(AndroidListView.IsFastScrollEnabledProperty, true);
            AutomationProperties.SetIsInAccessibleTree(acceptedList, true);
            acceptedList.SetBinding(ListView.RefreshCommandProperty, "AcceptedTripsRefreshed");
            acceptedList.SetBinding(ListView.IsRefreshingProperty, "IsListRefreshing");
            acceptedList.ItemTemplate = CreateAssignmentTemplate("AcceptedItemClickCmd");
            stack_main.Children.Add(acceptedList);

            stack_gradient.Children.Add(stack_main);
            rootLayout.Children.Add(stack_gradient);

            HamburgerControl = new PeldavikHamburgerMenuControlView
            {
                ControlPanelAlignment = TransApp.Base.Enums.HamburgerMenuAlignment.Left,
                ControlMenuBackgroundColor = (Color)Application.Current.Resources["SurfaceColor"],
                ControlMenuItemTextColor = (Color)Application.Current.Resources["OnBackgroundColor"],
                ControlMenuItemFontSize = (double)Application.Current.Resources["font16"],
                ControlMenuItemFontFamily = (string)Application.Current.Resources["semiBoldRoboto"],
                ControlMenuItemHeight = 60d
            };
            AbsoluteLayout.SetLayoutBounds(HamburgerControl, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(HamburgerControl, AbsoluteLayoutFlags.All);
            HamburgerControl.SetBinding(PeldavikHamburgerMenuControlView.ControlIsPresentedProperty, "ShowHamburgerMenu", BindingMode.TwoWay);
            HamburgerControl.SetBinding(PeldavikHamburgerMenuControlView.ControlMenuItemsSourceProperty, "MenuItemsListView");
            HamburgerControl.SetBinding(PeldavikHamburgerMenuControlView.ItemTappedCommandProperty, "ItemTapped");
            rootLayout.Children.Add(HamburgerControl);

            rootLayout.Children.Add(new LoadingView());

            Content = rootLayout;
        }
    }
}
