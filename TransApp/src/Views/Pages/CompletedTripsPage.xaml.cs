/*
 * Builds the completed-trips page in code: a page resource dictionary of colors and styles, a
 * month/year filter bar, a message shown when there are no completed trips, and a pull-to-refresh
 * list of assignment cards under a loading overlay. Controls bind by path to the page's binding
 * context. Unfocusing either picker or pulling to refresh runs the same LoadsTripsRefreshed
 * command.
 */
using System.Reflection;
using Xamarin.Forms;

namespace TransApp.Views.Pages {
    
    
    public partial class CompletedTripsPage : global::TransApp.Base.BaseContentPage {
        
        /// <summary>
        /// Holds the page itself so that item templates can reach the page's binding context.
        /// </summary>
        private global::TransApp.Views.Pages.CompletedTripsPage deliveredAssignments;
        
        private global::TransApp.Views.CustomControls.BorderlessPicker MonthPicker;
        
        private global::TransApp.Views.CustomControls.BorderlessPicker YearPicker;
        
        /// <summary>
        /// Page resources are added before the styles, because styles such as CircleFrameStyle look
        /// up CircleFrameColor through LookupStaticResource.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private void InitializeComponent() {
            var nameScope = global::Xamarin.Forms.Internals.NameScope.GetNameScope(this) ?? new global::Xamarin.Forms.Internals.NameScope();
            global::Xamarin.Forms.Internals.NameScope.SetNameScope(this, nameScope);
            ((global::Xamarin.Forms.Internals.INameScope)nameScope).RegisterName("deliveredAssignments", this);
            if (this.StyleId == null) {
                this.StyleId = "deliveredAssignments";
            }

            var monthPicker = new global::TransApp.Views.CustomControls.BorderlessPicker();
            var yearPicker = new global::TransApp.Views.CustomControls.BorderlessPicker();
            ((global::Xamarin.Forms.Internals.INameScope)nameScope).RegisterName("MonthPicker", monthPicker);
            if (monthPicker.StyleId == null) {
                monthPicker.StyleId = "MonthPicker";
            }
            ((global::Xamarin.Forms.Internals.INameScope)nameScope).RegisterName("YearPicker", yearPicker);
            if (yearPicker.StyleId == null) {
                yearPicker.StyleId = "YearPicker";
            }
            deliveredAssignments = this;
            MonthPicker = monthPicker;
            YearPicker = yearPicker;

            var resources = new global::Xamarin.Forms.ResourceDictionary();
            this.Resources = resources;
            var inverseBool = new global::TransApp.Converters.InverseBooleanConverter();
            resources.Add("InverseBool", inverseBool);
            resources.Add("LoadIdTextColor", new global::Xamarin.Forms.Color(0.4156862795352936, 0.4156862795352936, 0.4156862795352936, 1));
            resources.Add("CircleFrameColor", new global::Xamarin.Forms.Color(0.9098039269447327, 0.95686274766922, 0.9921568632125854, 1));
            resources.Add("BottomIndividualTabIconHeight", 25d);
            resources.Add("BottomIndividualTabIconwidth", 25d);

            var loadIdLabelStyle = new global::Xamarin.Forms.Style(typeof(global::Xamarin.Forms.Label));
            loadIdLabelStyle.Setters.Add(new global::Xamarin.Forms.Setter { Property = global::Xamarin.Forms.Label.TextColorProperty, Value = new global::Xamarin.Forms.Internals.DynamicResource("OnSurfaceColor") });
            loadIdLabelStyle.Setters.Add(new global::Xamarin.Forms.Setter { Property = global::Xamarin.Forms.Label.FontSizeProperty, Value = (double)new global::Xamarin.Forms.OnIdiom<double> { Phone = (double)LookupStaticResource("font14"), Tablet = (double)LookupStaticResource("font16") } });
            loadIdLabelStyle.Setters.Add(new global::Xamarin.Forms.Setter { Property = global::Xamarin.Forms.Label.FontFamilyProperty, Value = LookupStaticResource("regularRoboto") });
            loadIdLabelStyle.Setters.Add(new global::Xamarin.Forms.Setter { Property = global::Xamarin.Forms.Label.HorizontalTextAlignmentProperty, Value = global::Xamarin.Forms.TextAlignment.Start });
            loadIdLabelStyle.Setters.Add(new global::Xamarin.Forms.Setter { Property = global::Xamarin.Forms.View.HorizontalOptionsProperty, Value = global::Xamarin.Forms.LayoutOptions.StartAndExpand });
            loadIdLabelStyle.Setters.Add(new global::Xamarin.Forms.Setter { Property = global::Xamarin.Forms.Label.VerticalTextAlignmentProperty, Value = global::Xamarin.Forms.TextAlignment.Center });
            resources.Add("LoadIDLabelStyle", loadIdLabelStyle);

            var fromAndToCityLabelStyle = new global::Xamarin.Forms.Style(typeof(global::Xamarin.Forms.Label));
            fromAndToCityLabelStyle.Setters.Add(new global::Xamarin.Forms.Setter { Property = global::Xamarin.Forms.Label.TextColorProperty, Value = new global::Xamarin.Forms.Internals.DynamicResource("OnBackgroundColor") });
            fromAndToCityLabelStyle.Setters.Add(new global::Xamarin.Forms.Setter { Property = global::Xamarin.Forms.Label.FontSizeProperty, Value = LookupStaticResource("font16") });
            fromAndToCityLabelStyle.Setters.Add(new global::Xamarin.Forms.Setter { Property = global::Xamarin.Forms.Label.FontFamilyProperty, Value = LookupStaticResource("semiBoldRoboto") });
            fromAndToCityLabelStyle.Setters.Add(new global::Xamarin.Forms.Setter { Property = global::Xamarin.Forms.Label.HorizontalTextAlignmentProperty, Value = global::Xamarin.Forms.TextAlignment.Start });
            fromAndToCityLabelStyle.Setters.Add(new global::Xamarin.Forms.Setter { Property = global::Xamarin.Forms.View.HorizontalOptionsProperty, Value = global::Xamarin.Forms.LayoutOptions.StartAndExpand });
            fromAndToCityLabelStyle.Setters.Add(new global::Xamarin.Forms.Setter { Property = global::Xamarin.Forms.Label.VerticalTextAlignmentProperty, Value = global::Xamarin.Forms.TextAlignment.Center });
            resources.Add("FromAndToCityLabelStyle", fromAndToCityLabelStyle);

            var stopsInfoFrameStyle = new global::Xamarin.Forms.Style(typeof(global::Xamarin.Forms.Frame));
            stopsInfoFrameStyle.Setters.Add(new global::Xamarin.Forms.Setter { Property = global::Xamarin.Forms.VisualElement.BackgroundColorProperty, Value = new global::Xamarin.Forms.Internals.DynamicResource("PrimaryVariantColor") });
            stopsInfoFrameStyle.Setters.Add(new global::Xamarin.Forms.Setter { Property = global::Xamarin.Forms.Layout.PaddingProperty, Value = new global::Xamarin.Forms.Thickness(0) });
            stopsInfoFrameStyle.Setters.Add(new global::Xamarin.Forms.Setter { Property = global::Xamarin.Forms.VisualElement.HeightRequestProperty, Value = 35d });
            stopsInfoFrameStyle.Setters.Add(new global::Xamarin.Forms.Setter { Property = global::Xamarin.Forms.View.HorizontalOptionsProperty, Value = global::Xamarin.Forms.LayoutOptions.Fill });
            stopsInfoFrameStyle.Setters.Add(new global::Xamarin.Forms.Setter { Property = global::Xamarin.Forms.Frame.CornerRadiusProperty, Value = 0f });
            stopsInfoFrameStyle.Setters.Add(new global::Xamarin.Forms.Setter { Property = global::Xamarin.Forms.View.VerticalOptionsProperty, Value = global::Xamarin.Forms.LayoutOptions.End });
            resources.Add("StopsInfoFrameStyle", stopsInfoFrameStyle);

            var stopsInfoLabelStyle = new global::Xamarin.Forms.Style(typeof(global::Xamarin.Forms.Label));
            stopsInfoLabelStyle.Setters.Add(new global::Xamarin.Forms.Setter { Property = global::Xamarin.Forms.Label.TextColorProperty, Value = new global::Xamarin.Forms.Internals.DynamicResource("OnPrimaryColor") });
            stopsInfoLabelStyle.Setters.Add(new global::Xamarin.Forms.Setter { Property = global::Xamarin.Forms.Label.HorizontalTextAlignmentProperty, Value = global::Xamarin.Forms.TextAlignment.Center });
            stopsInfoLabelStyle.Setters.Add(new global::Xamarin.Forms.Setter { Property = global::Xamarin.Forms.Label.FontFamilyProperty, Value = LookupStaticResource("semiBoldRoboto") });
            stopsInfoLabelStyle.Setters.Add(new global::Xamarin.Forms.Setter { Property = global::Xamarin.Forms.Label.VerticalTextAlignmentProperty, Value = global::Xamarin.Forms.TextAlignment.Center });
            stopsInfoLabelStyle.Setters.Add(new global::Xamarin.Forms.Setter { Property = global::Xamarin.Forms.View.HorizontalOptionsProperty, Value = global::Xamarin.Forms.LayoutOptions.Center });
            stopsInfoLabelStyle.Setters.Add(new global::Xamarin.Forms.Setter { Property = global::Xamarin.Forms.View.VerticalOptionsProperty, Value = global::Xamarin.Forms.LayoutOptions.Center });
            stopsInfoLabelStyle.Setters.Add(new global::Xamarin.Forms.Setter { Property = global::Xamarin.Forms.Label.FontSizeProperty, Value = LookupStaticResource("font14") });
            resources.Add("StopsInfoLabelStyle", stopsInfoLabelStyle);

            var headingStyle = new global::Xamarin.Forms.Style(typeof(global::Xamarin.Forms.Label));
            headingStyle.Setters.Add(new global::Xamarin.Forms.Setter { Property = global::Xamarin.Forms.Label.FontSizeProperty, Value = LookupStaticResource("font16") });
            resources.Add("Offered_Accepted_Heading", headingStyle);

            var circleFrameStyle = new global::Xamarin.Forms.Style(typeof(global::Xamarin.Forms.Frame));
            circleFrameStyle.Setters.Add(new global::Xamarin.Forms.Setter { Property = global::Xamarin.Forms.VisualElement.BackgroundColorProperty, Value = LookupStaticResource("CircleFrameColor") });
            circleFrameStyle.Setters.Add(new global::Xamarin.Forms.Setter { Property = global::Xamarin.Forms.Frame.BorderColorProperty, Value = new global::Xamarin.Forms.Internals.DynamicResource("PrimaryColor") });
            circleFrameStyle.Setters.Add(new global::Xamarin.Forms.Setter { Property = global::Xamarin.Forms.VisualElement.HeightRequestProperty, Value = (double)new global::Xamarin.Forms.OnIdiom<double> { Phone = 12d, Tablet = 14d } });
            circleFrameStyle.Setters.Add(new global::Xamarin.Forms.Setter { Property = global::Xamarin.Forms.VisualElement.WidthRequestProperty, Value = (double)new global::Xamarin.Forms.OnIdiom<double> { Phone = 12d, Tablet = 14d } });
            circleFrameStyle.Setters.Add(new global::Xamarin.Forms.Setter { Property = global::Xamarin.Forms.Frame.CornerRadiusProperty, Value = (float)new global::Xamarin.Forms.OnIdiom<float> { Phone = 6f, Tablet = 7f } });
            circleFrameStyle.Setters.Add(new global::Xamarin.Forms.Setter { Property = global::Xamarin.Forms.Frame.HasShadowProperty, Value = false });
            circleFrameStyle.Setters.Add(new global::Xamarin.Forms.Setter { Property = global::Xamarin.Forms.Layout.PaddingProperty, Value = new global::Xamarin.Forms.Thickness(0) });
            circleFrameStyle.Setters.Add(new global::Xamarin.Forms.Setter { Property = global::Xamarin.Forms.View.MarginProperty, Value = new global::Xamarin.Forms.Thickness(0) });
            circleFrameStyle.Setters.Add(new global::Xamarin.Forms.Setter { Property = global::Xamarin.Forms.View.VerticalOptionsProperty, Value = global::Xamarin.Forms.LayoutOptions.Center });
            resources.Add("CircleFrameStyle", circleFrameStyle);

            this.SetDynamicResource(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, "BackgroundColor");
            this.SetValue(global::Xamarin.Forms.NavigationPage.HasBackButtonProperty, false);
            var navigationBar = new global::TransApp.Views.ViewComponents.NavigationBar();
            navigationBar.Title = (string)new global::TransApp.Localization.TranslateExtension { Text = "Completed_Assignments" }.ProvideValue(null);
            navigationBar.SetValue(global::TransApp.Views.ViewComponents.NavigationBar.ShowSearchIconProperty, false);
            this.SetValue(global::Xamarin.Forms.NavigationPage.TitleViewProperty, navigationBar);

            var absolute = new global::Xamarin.Forms.AbsoluteLayout();
            var pageStack = new global::Xamarin.Forms.StackLayout();
            global::Xamarin.Forms.AbsoluteLayout.SetLayoutBounds(pageStack, new global::Xamarin.Forms.Rectangle(0, 0, 1, 1));
            pageStack.Spacing = 0d;
            global::Xamarin.Forms.AbsoluteLayout.SetLayoutFlags(pageStack, global::Xamarin.Forms.AbsoluteLayoutFlags.All);
            pageStack.Padding = new global::Xamarin.Forms.Thickness(0);

            var filterGrid = new global::Xamarin.Forms.Grid();
            filterGrid.VerticalOptions = global::Xamarin.Forms.LayoutOptions.Start;
            filterGrid.SetDynamicResource(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, "SurfaceColor");
            filterGrid.HorizontalOptions = global::Xamarin.Forms.LayoutOptions.FillAndExpand;
            filterGrid.ColumnDefinitions.Add(new global::Xamarin.Forms.ColumnDefinition { Width = new global::Xamarin.Forms.GridLength(1, global::Xamarin.Forms.GridUnitType.Star) });
            filterGrid.ColumnDefinitions.Add(new global::Xamarin.Forms.ColumnDefinition { Width = new global::Xamarin.Forms.GridLength(1, global::Xamarin.Forms.GridUnitType.Star) });

            global::Xamarin.Forms.Grid.SetColumn(monthPicker, 0);
            monthPicker.SetBinding(global::Xamarin.Forms.Picker.TitleProperty, new global::Xamarin.Forms.Binding("CurrentMonth"));
            monthPicker.SetBinding(global::Xamarin.Forms.Picker.ItemsSourceProperty, new global::Xamarin.Forms.Binding("MonthsList"));
            monthPicker.ItemDisplayBinding = new global::Xamarin.Forms.Binding("Value");
            monthPicker.SetBinding(global::Xamarin.Forms.Picker.SelectedItemProperty, new global::Xamarin.Forms.Binding("SelectedMonth"));
            monthPicker.HeightRequest = 50d;
            monthPicker.AutomationId = "AID_Month";
            monthPicker.SetDynamicResource(global::Xamarin.Forms.Picker.TitleColorProperty, "PrimaryColor");
            monthPicker.HorizontalOptions = global::Xamarin.Forms.LayoutOptions.EndAndExpand;
            monthPicker.VerticalOptions = global::Xamarin.Forms.LayoutOptions.CenterAndExpand;
            var monthUnfocusedBehavior = new global::LorleVo.Behavior.EventToCommandBehavior();
            monthUnfocusedBehavior.SetValue(global::LorleVo.Behavior.EventToCommandBehavior.EventNameProperty, "Unfocused");
            monthUnfocusedBehavior.SetBinding(global::LorleVo.Behavior.EventToCommandBehavior.CommandProperty, new global::Xamarin.Forms.Binding("LoadsTripsRefreshed"));
            monthPicker.Behaviors.Add(monthUnfocusedBehavior);
            filterGrid.Children.Add(monthPicker);

            global::Xamarin.Forms.Grid.SetColumn(yearPicker, 1);
            yearPicker.SetBinding(global::Xamarin.Forms.Picker.TitleProperty, new global::Xamarin.Forms.Binding("CurrentYear"));
            yearPicker.SetBinding(global::Xamarin.Forms.Picker.ItemsSourceProperty, new global::Xamarin.Forms.Binding("YearsList"));
            yearPicker.ItemDisplayBinding = new global::Xamarin.Forms.Binding("Value");
            yearPicker.SetBinding(global::Xamarin.Forms.Picker.SelectedItemProperty, new global::Xamarin.Forms.Binding("SelectedYear"));
            yearPicker.HeightRequest = 50d;
            yearPicker.AutomationId = "AID_Year";
            yearPicker.SetDynamicResource(global::Xamarin.Forms.Picker.TitleColorProperty, "PrimaryColor");
            yearPicker.HorizontalOptions = global::Xamarin.Forms.LayoutOptions.StartAndExpand;
            yearPicker.VerticalOptions = global::Xamarin.Forms.LayoutOptions.CenterAndExpand;
            var yearUnfocusedBehavior = new global::LorleVo.Behavior.EventToCommandBehavior();
            yearUnfocusedBehavior.SetValue(global::LorleVo.Behavior.EventToCommandBehavior.EventNameProperty, "Unfocused");
            yearUnfocusedBehavior.SetBinding(global::LorleVo.Behavior.EventToCommandBehavior.CommandProperty, new global::Xamarin.Forms.Binding("LoadsTripsRefreshed"));
            yearPicker.Behaviors.Add(yearUnfocusedBehavior);
            filterGrid.Children.Add(yearPicker);
            pageStack.Children.Add(filterGrid);

            var notCompletedLabel = new global::Xamarin.Forms.Label();
            notCompletedLabel.Text = (string)new global::TransApp.Localization.TranslateExtension { Text = "Not_Completed_Trips" }.ProvideValue(null);
            notCompletedLabel.Margin = new global::Xamarin.Forms.Thickness(0, 10, 0, 0);
            notCompletedLabel.SetDynamicResource(global::Xamarin.Forms.Label.TextColorProperty, "OnSurfaceColor");
            notCompletedLabel.FontFamily = (string)LookupStaticResource("regularRoboto");
            notCompletedLabel.FontSize = (double)LookupStaticResource("font14");
            notCompletedLabel.HorizontalOptions = global::Xamarin.Forms.LayoutOptions.Center;
            notCompletedLabel.VerticalOptions = global::Xamarin.Forms.LayoutOptions.CenterAndExpand;
            notCompletedLabel.SetBinding(global::Xamarin.Forms.VisualElement.IsVisibleProperty, new global::Xamarin.Forms.Binding("NotDeliveredMsgVisible"));
            pageStack.Children.Add(notCompletedLabel);

            var refreshView = new global::Xamarin.Forms.RefreshView();
            refreshView.SetBinding(global::Xamarin.Forms.VisualElement.IsVisibleProperty, new global::Xamarin.Forms.Binding("NotDeliveredMsgVisible", converter: (global::Xamarin.Forms.IValueConverter)LookupStaticResource("InverseBool")));
            refreshView.SetBinding(global::Xamarin.Forms.RefreshView.CommandProperty, new global::Xamarin.Forms.Binding("LoadsTripsRefreshed"));
            refreshView.SetBinding(global::Xamarin.Forms.RefreshView.IsRefreshingProperty, new global::Xamarin.Forms.Binding("IsListRefreshing"));
            refreshView.SetValue(global::Xamarin.Forms.AutomationProperties.IsInAccessibleTreeProperty, (bool?)true);

            var scroll = new global::Xamarin.Forms.ScrollView();
            var contentStack = new global::Xamarin.Forms.StackLayout();
            contentStack.HorizontalOptions = global::Xamarin.Forms.LayoutOptions.Fill;
            contentStack.VerticalOptions = global::Xamarin.Forms.LayoutOptions.FillAndExpand;
            contentStack.Padding = new global::Xamarin.Forms.Thickness(10, 10, 10, 0);

            var headerStack = new global::Xamarin.Forms.StackLayout();
            headerStack.Spacing = 10d;
            headerStack.Orientation = global::Xamarin.Forms.StackOrientation.Horizontal;

            var assignmentLabel = new global::Xamarin.Forms.Label();
            assignmentLabel.Text = (string)new global::TransApp.Localization.TranslateExtension { Text = "CompletedAssignments" }.ProvideValue(null);
            assignmentLabel.SetDynamicResource(global::Xamarin.Forms.Label.TextColorProperty, "OnBackgroundColor");
            assignmentLabel.Margin = new global::Xamarin.Forms.Thickness(0, 5);
            assignmentLabel.FontFamily = (string)LookupStaticResource("semiBoldRoboto");
            assignmentLabel.AutomationId = "AID_Landing_Delivered";
            assignmentLabel.Style = (global::Xamarin.Forms.Style)LookupStaticResource("Offered_Accepted_Heading");
            headerStack.Children.Add(assignmentLabel);

            var countFrame = new global::Xamarin.Forms.Frame();
            countFrame.SetDynamicResource(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, "PrimaryVariantColor");
            countFrame.HorizontalOptions = global::Xamarin.Forms.LayoutOptions.Center;
            countFrame.VerticalOptions = global::Xamarin.Forms.LayoutOptions.Center;
            countFrame.Padding = new global::Xamarin.Forms.Thickness(0);
            countFrame.CornerRadius = 2f;

            var deliveredCountLabel = new global::Xamarin.Forms.Label();
            deliveredCountLabel.AutomationId = "AID_AssignmentsCount";
            deliveredCountLabel.Margin = new global::Xamarin.Forms.Thickness(5);
            deliveredCountLabel.SetBinding(global::Xamarin.Forms.Label.TextProperty, new global::Xamarin.Forms.Binding("DeliveredCount"));
            deliveredCountLabel.SetDynamicResource(global::Xamarin.Forms.Label.TextColorProperty, "OnPrimaryColor");
            deliveredCountLabel.FontSize = (double)LookupStaticResource("font14");
            deliveredCountLabel.FontFamily = (string)LookupStaticResource("boldRoboto");
            deliveredCountLabel.VerticalOptions = global::Xamarin.Forms.LayoutOptions.Center;
            deliveredCountLabel.HorizontalOptions = global::Xamarin.Forms.LayoutOptions.Center;
            deliveredCountLabel.HorizontalTextAlignment = global::Xamarin.Forms.TextAlignment.Center;
            deliveredCountLabel.VerticalTextAlignment = global::Xamarin.Forms.TextAlignment.Center;
            countFrame.Content = deliveredCountLabel;
            headerStack.Children.Add(countFrame);
            contentStack.Children.Add(headerStack);

            var itemsStack = new global::Xamarin.Forms.StackLayout();
            itemsStack.SetBinding(global::Xamarin.Forms.BindableLayout.ItemsSourceProperty, new global::Xamarin.Forms.Binding("DeliveredAssignments"));
            itemsStack.Spacing = 0d;
            itemsStack.Padding = new global::Xamarin.Forms.Thickness(0, 0, 5, 0);
            itemsStack.HorizontalOptions = global::Xamarin.Forms.LayoutOptions.FillAndExpand;
            itemsStack.VerticalOptions = global::Xamarin.Forms.LayoutOptions.Fill;
            var itemTemplate = new global::Xamarin.Forms.DataTemplate(CreateDeliveredAssignmentCard);
            global::Xamarin.Forms.BindableLayout.SetItemTemplate(itemsStack, itemTemplate);
            contentStack.Children.Add(itemsStack);

            scroll.Content = contentStack;
            refreshView.Content = scroll;
            pageStack.Children.Add(refreshView);

            var loading = new global::TransApp.Views.ViewComponents.LoadingView();
            absolute.Children.Add(pageStack);
            absolute.Children.Add(loading);
            this.Content = absolute;
        }

        /// <summary>
        /// Each card's binding context is one item of DeliveredAssignments, so the labels bind to
        /// paths under Entity.
        /// </summary>
        private object CreateDeliveredAssignmentCard() {
            var loadId = new global::Xamarin.Forms.Label();
            loadId.SetBinding(global::Xamarin.Forms.Label.TextProperty, "Entity.LoadIDText");
            loadId.SetBinding(global::Xamarin.Forms.Element.AutomationIdProperty, "Entity.AID_AssignmentID");
            var route = new global::Xamarin.Forms.Label();
            route.SetBinding(global::Xamarin.Forms.Label.TextProperty, "Entity.StopsInfo");
            var dates = new global::Xamarin.Forms.Label();
            dates.SetBinding(global::Xamarin.Forms.Label.TextProperty, "Entity.ConvertedArrivalDate");
            var card = new global::TransApp.Views.CustomControls.ElevatedFrame {
                CornerRadius = 10f,
                Margin = new global::Xamarin.Forms.Thickness(10, 5),
                Content = new global::Xamarin.Forms.StackLayout { Children = { loadId, route, dates } }
            };
            card.SetDynamicResource(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, "SurfaceColor");
            var tap = new global::Xamarin.Forms.TapGestureRecognizer();
            // The page is the source here because the card's own context is the item. The command
            // therefore comes from the page's context, and it receives the item's load ID.
            tap.SetBinding(global::Xamarin.Forms.TapGestureRecognizer.CommandProperty, new global::Xamarin.Forms.Binding("BindingContext.CompletedLoadTappedCommand", source: deliveredAssignments));
            tap.SetBinding(global::Xamarin.Forms.TapGestureRecognizer.CommandParameterProperty, "Entity.LoadIDText");
            card.GestureRecognizers.Add(tap);
            return card;
        }

        /// <summary>
        /// Page keys shadow application keys. A key found in neither dictionary yields null.
        /// </summary>
        private object LookupStaticResource(string key) {
            object value;
            if (this.Resources != null && this.Resources.TryGetValue(key, out value)) {
                return value;
            }
            if (global::Xamarin.Forms.Application.Current != null && global::Xamarin.Forms.Application.Current.Resources.TryGetValue(key, out value)) {
                return value;
            }
            return null;
        }
    }
}
