/*
 * Builds the monthly tenders page in code. It adds the page's styles and resources, a month and
 * year picker pair, an empty-state label, and a pull-to-refresh tender list whose grid is shown
 * only when that label is hidden. Controls bind to binding-context property names and take colors
 * from dynamic resource keys. The helpers below translate text, read application resources, pick
 * phone or tablet sizes, and register named elements.
 */
using System.Linq;
using LorleVo.Behavior;
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using TransApp.Base;
using TransApp.Converters;
using TransApp.Localization;
using TransApp.ViewModels.EmployeePersona;
using TransApp.Views.CustomControls;
using TransApp.Views.ViewComponents;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace TransApp.Views.EmployeePersona
{
    public partial class EmployeeMonthlyTendersPage : BaseContentPage
    {
        private void InitializeComponent()
        {
            var resources = new ResourceDictionary();
            var circleFrameColor = Color.FromHex("#E8F4FD");
            resources.Add("LoadIdTextColor", Color.Black);
            resources.Add("CircleFrameColor", circleFrameColor);

            var loadIdLabelStyle = new Style(typeof(Label));
            loadIdLabelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("OnBackgroundColor") });
            loadIdLabelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = new DynamicResource(ByIdiom("font14", "font16")) });
            loadIdLabelStyle.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = AppResource("regularRoboto") });
            loadIdLabelStyle.Setters.Add(new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Start });
            loadIdLabelStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.StartAndExpand });
            loadIdLabelStyle.Setters.Add(new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center });
            resources.Add("LoadIDLabelStyle", loadIdLabelStyle);

            var cityLabelStyle = new Style(typeof(Label));
            cityLabelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("OnBackgroundColor") });
            cityLabelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = new DynamicResource("font16") });
            cityLabelStyle.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = AppResource("semiBoldRoboto") });
            cityLabelStyle.Setters.Add(new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Start });
            cityLabelStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.StartAndExpand });
            cityLabelStyle.Setters.Add(new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center });
            resources.Add("FromAndToCityLabelStyle", cityLabelStyle);

            var circleFrameStyle = new Style(typeof(Frame));
            circleFrameStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = circleFrameColor });
            circleFrameStyle.Setters.Add(new Setter { Property = Frame.BorderColorProperty, Value = new DynamicResource("PrimaryColor") });
            circleFrameStyle.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = ByIdiom(12d, 14d) });
            circleFrameStyle.Setters.Add(new Setter { Property = VisualElement.WidthRequestProperty, Value = ByIdiom(12d, 14d) });
            circleFrameStyle.Setters.Add(new Setter { Property = Frame.CornerRadiusProperty, Value = ByIdiom(6f, 7f) });
            circleFrameStyle.Setters.Add(new Setter { Property = Frame.HasShadowProperty, Value = false });
            circleFrameStyle.Setters.Add(new Setter { Property = Xamarin.Forms.Layout.PaddingProperty, Value = new Thickness(0) });
            circleFrameStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0) });
            circleFrameStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });
            resources.Add("CircleFrameStyle", circleFrameStyle);

            var iconStyle = new Style(typeof(SvgCachedImage));
            iconStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Start });
            iconStyle.Setters.Add(new Setter { Property = CachedImage.AspectProperty, Value = Aspect.AspectFit });
            iconStyle.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = ByIdiom(24d, 28d) });
            iconStyle.Setters.Add(new Setter { Property = VisualElement.WidthRequestProperty, Value = ByIdiom(24d, 28d) });
            resources.Add("IconStyle", iconStyle);

            var inverseBool = new InverseBooleanConverter();
            resources.Add("InverseBool", inverseBool);
            resources.Add("BottomIndividualTabIconHeight", 25d);
            resources.Add("BottomIndividualTabIconwidth", 25d);

            var stopsInfoFrameStyle = new Style(typeof(Frame));
            stopsInfoFrameStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = new DynamicResource("PrimaryVariantColor") });
            stopsInfoFrameStyle.Setters.Add(new Setter { Property = Xamarin.Forms.Layout.PaddingProperty, Value = new Thickness(0) });
            stopsInfoFrameStyle.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 35d });
            stopsInfoFrameStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Fill });
            stopsInfoFrameStyle.Setters.Add(new Setter { Property = Frame.CornerRadiusProperty, Value = 0f });
            stopsInfoFrameStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.End });
            resources.Add("StopsInfoFrameStyle", stopsInfoFrameStyle);

            var stopsInfoLabelStyle = new Style(typeof(Label));
            stopsInfoLabelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("OnPrimaryColor") });
            stopsInfoLabelStyle.Setters.Add(new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center });
            stopsInfoLabelStyle.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = AppResource("semiBoldRoboto") });
            stopsInfoLabelStyle.Setters.Add(new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center });
            stopsInfoLabelStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Center });
            stopsInfoLabelStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });
            stopsInfoLabelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = AppResource("font14") });
            resources.Add("StopsInfoLabelStyle", stopsInfoLabelStyle);

            var headingStyle = new Style(typeof(Label));
            headingStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = AppResource("font16") });
            resources.Add("Offered_Accepted_Heading", headingStyle);

            var nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);
            RegisterElementName(nameScope, "employeeMonthlyTenders", this);
            employeeMonthlyTenders = this;

            Resources = resources;
            SetDynamicResource(VisualElement.BackgroundColorProperty, "BackgroundColor");
            NavigationPage.SetHasBackButton(this, false);

            var navigationBar = new NavigationBar();
            navigationBar.Title = Translate("Monthly_Schedule");
            navigationBar.SetValue(NavigationBar.ShowSearchIconProperty, false);
            NavigationPage.SetTitleView(this, navigationBar);

            var rootLayout = new AbsoluteLayout();

            var contentStack = new StackLayout { Spacing = 0, Padding = new Thickness(0) };
            AbsoluteLayout.SetLayoutBounds(contentStack, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(contentStack, AbsoluteLayoutFlags.All);

            var pickerGrid = new Grid
            {
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            pickerGrid.SetDynamicResource(VisualElement.BackgroundColorProperty, "SurfaceColor");
            pickerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            pickerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var monthPicker = new BorderlessPicker
            {
                AutomationId = "AID_MonthPicker",
                HeightRequest = 50,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetColumn(monthPicker, 0);
            monthPicker.SetBinding(Picker.TitleProperty, "CurrentMonth");
            monthPicker.SetBinding(Picker.ItemsSourceProperty, "MonthsList");
            monthPicker.ItemDisplayBinding = new Binding("Value");
            monthPicker.SetBinding(Picker.SelectedItemProperty, "SelectedMonth");
            monthPicker.SetDynamicResource(Picker.TitleColorProperty, "PrimaryColor");
            monthPicker.Behaviors.Add(CreateUnfocusedBehavior("MonthPickerUnfocused"));
            pickerGrid.Children.Add(monthPicker);

            var yearPicker = new BorderlessPicker
            {
                AutomationId = "AID_YearPicker",
                HeightRequest = 50,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetColumn(yearPicker, 1);
            yearPicker.SetBinding(Picker.TitleProperty, "CurrentYear");
            yearPicker.SetBinding(Picker.ItemsSourceProperty, "YearsList");
            yearPicker.ItemDisplayBinding = new Binding("Value");
            yearPicker.SetBinding(Picker.SelectedItemProperty, "SelectedYear");
            yearPicker.SetDynamicResource(Picker.TitleColorProperty, "PrimaryColor");
            yearPicker.Behaviors.Add(CreateUnfocusedBehavior("YearPickerUnfocused"));
            pickerGrid.Children.Add(yearPicker);

            contentStack.Children.Add(pickerGrid);

            var noOffersLabel = new Label
            {
                Text = Translate("NoMonthlyOffers_Tendered"),
                Margin = new Thickness(0, 10, 0, 0),
                FontFamily = (string)AppResource("regularRoboto"),
                FontSize = (double)AppResource("font14"),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            noOffersLabel.SetDynamicResource(Label.TextColorProperty, "OnSurfaceColor");
            noOffersLabel.SetBinding(VisualElement.IsVisibleProperty, "NoMonthlyOffersVisible");
            contentStack.Children.Add(noOffersLabel);

            var tendersGrid = new Grid();
            AutomationProperties.SetIsInAccessibleTree(tendersGrid, true);
            tendersGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("NoMonthlyOffersVisible", converter: inverseBool));

            var tendersStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(10, 10, 10, 0)
            };

            var headerStack = new StackLayout { Spacing = 10, Orientation = StackOrientation.Horizontal };

            var headingLabel = new Label
            {
                Text = Translate("MonthlyTenders_Tenders"),
                Margin = new Thickness(0, 0, 0, 5),
                FontFamily = (string)AppResource("semiBoldRoboto"),
                AutomationId = "AID_Landing_Delivered",
                Style = headingStyle
            };
            headingLabel.SetDynamicResource(Label.TextColorProperty, "OnBackgroundColor");
            headerStack.Children.Add(headingLabel);

            var countLayout = new AbsoluteLayout();

            var countBox = new BoxView
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 25,
                WidthRequest = 25,
                CornerRadius = new CornerRadius(2)
            };
            AbsoluteLayout.SetLayoutBounds(countBox, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(countBox, AbsoluteLayoutFlags.All);
            countBox.SetDynamicResource(VisualElement.BackgroundColorProperty, "PrimaryVariantColor");
            countLayout.Children.Add(countBox);

            var countLabel = new Label
            {
                FontSize = (double)AppResource("font14"),
                FontFamily = (string)AppResource("boldRoboto"),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            AbsoluteLayout.SetLayoutBounds(countLabel, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(countLabel, AbsoluteLayoutFlags.All);
            countLabel.SetBinding(Label.TextProperty, "TenderedOffersCount");
            countLabel.SetDynamicResource(Label.TextColorProperty, "OnPrimaryColor");
            countLayout.Children.Add(countLabel);

            headerStack.Children.Add(countLayout);
            tendersStack.Children.Add(headerStack);

            var tendersList = new ListView(ListViewCachingStrategy.RecycleElement)
            {
                IsPullToRefreshEnabled = true,
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.None,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Fill
            };
            tendersList.SetBinding(ListView.ItemsSourceProperty, "MonthlyTenderedAssignments");
            tendersList.SetBinding(ListView.RefreshCommandProperty, "PageRefreshed");
            tendersList.SetBinding(ListView.IsRefreshingProperty, "IsListRefreshing");
            AutomationProperties.SetIsInAccessibleTree(tendersList, true);

            tendersList.ItemTemplate = CreateTenderTemplate();
            tendersStack.Children.Add(tendersList);

            tendersGrid.Children.Add(tendersStack);
            contentStack.Children.Add(tendersGrid);

            rootLayout.Children.Add(contentStack);
            rootLayout.Children.Add(new LoadingView());

            RegisterElementName(nameScope, "MonthPicker", monthPicker);
            RegisterElementName(nameScope, "YearPicker", yearPicker);
            RegisterElementName(nameScope, "listView", tendersGrid);
            MonthPicker = monthPicker;
            YearPicker = yearPicker;
            listView = tendersGrid;

            Content = rootLayout;
        }

        private static void RegisterElementName(INameScope nameScope, string name, Element element)
        {
            nameScope.RegisterName(name, element);
            // An existing StyleId is kept, so only unnamed elements take the registered name.
            if (element.StyleId == null)
            {
                element.StyleId = name;
            }
        }

        private static EventToCommandBehavior CreateUnfocusedBehavior(string commandPath)
        {
            var behavior = new EventToCommandBehavior();
            // When a picker loses focus, its Unfocused event runs the command found at
            // commandPath.
            behavior.SetValue(EventToCommandBehavior.EventNameProperty, "Unfocused");
            behavior.SetBinding(EventToCommandBehavior.CommandProperty, commandPath);
            return behavior;
        }

        private static string Translate(string key)
        {
            // Runs the markup extension directly, without XAML, passing no service provider.
            return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
        }

        private static object AppResource(string key)
        {
            // Callers cast this result to string or double, so each stored value must have that
            // type.
            return Application.Current.Resources[key];
        }

        private static T ByIdiom<T>(T phone, T tablet)
        {
            // Every idiom other than Tablet gets the phone value, so ByIdiom(12d, 14d) returns 12
            // on a phone and 14 on a tablet.
            return Device.Idiom == TargetIdiom.Tablet ? tablet : phone;
        }
    }
}
