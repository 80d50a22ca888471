/*
 * Builds, in code, styles for labels and icons and a pull-to-refresh list bound to
 * IsListRefreshing and RefreshCommand, which shows each result as a SearchItemsView and passes
 * tapped items to SelectedItemClickCommand.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Internals;
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using TransApp.Views.CustomControls;

namespace TransApp.Views.ViewComponents.EmployeeViewComponents
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmployeeSearchItemsListView : ContentView
    {
        /// <summary>
        /// Set to this same instance during InitializeComponent.
        /// </summary>
        private EmployeeSearchItemsListView EmployeeSearchListView;
        private ListView EmpSearchList;

        private void InitializeComponent()
        {
            EmployeeSearchListView = this;
            EmpSearchList = new ListView(ListViewCachingStrategy.RecycleElement);

            //
            //Resource dictionary of listview
            // 
            var resources = new ResourceDictionary();

            var loadIdLabelStyle = new Style(typeof(Label));
            loadIdLabelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("OnSurfaceColor") });
            // 
            // Font size for phones and tablets
            // 
            DynamicResource loadIdFontSize = new OnIdiom<DynamicResource> { Phone = new DynamicResource("font14"), Tablet = new DynamicResource("font16") };
            loadIdLabelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = loadIdFontSize });
            loadIdLabelStyle.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = Application.Current.Resources["regularRoboto"] });
            loadIdLabelStyle.Setters.Add(new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Start });
            loadIdLabelStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.StartAndExpand });
            loadIdLabelStyle.Setters.Add(new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center });
            resources.Add("LoadIDLabelStyle", loadIdLabelStyle);

            // 
            // Employee From And To City value Label Style
            // 
            var fromAndToCityLabelStyle = new Style(typeof(Label));
            fromAndToCityLabelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("OnBackgroundColor") });
            fromAndToCityLabelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = new DynamicResource("font16") });
            fromAndToCityLabelStyle.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = Application.Current.Resources["semiBoldRoboto"] });
            fromAndToCityLabelStyle.Setters.Add(new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Start });
            fromAndToCityLabelStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.StartAndExpand });
            fromAndToCityLabelStyle.Setters.Add(new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center });
            fromAndToCityLabelStyle.Setters.Add(new Setter { Property = Label.FontAttributesProperty, Value = Device.RuntimePlatform == Device.iOS ? FontAttributes.Bold : FontAttributes.None });
            resources.Add("FromAndToCityLabelStyle", fromAndToCityLabelStyle);

            // 
            //Employee From And To City Icon Style
            // 
            var iconStyle = new Style(typeof(SvgCachedImage));
            iconStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Start });
            iconStyle.Setters.Add(new Setter { Property = CachedImage.AspectProperty, Value = Aspect.AspectFit });
            double iconHeight = new OnIdiom<double> { Phone = 24, Tablet = 28 };
            iconStyle.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = iconHeight });
            double iconWidth = new OnIdiom<double> { Phone = 24, Tablet = 28 };
            iconStyle.Setters.Add(new Setter { Property = VisualElement.WidthRequestProperty, Value = iconWidth });
            resources.Add("IconStyle", iconStyle);

            this.Resources = resources;

            /////
            //Main page of employee search list view
            ///// 
            EmpSearchList.BackgroundColor = Color.Transparent;
            EmpSearchList.SeparatorVisibility = SeparatorVisibility.None;
            EmpSearchList.HasUnevenRows = true;
            AutomationProperties.SetIsInAccessibleTree(EmpSearchList, true);
            EmpSearchList.IsPullToRefreshEnabled = true;
            EmpSearchList.VerticalScrollBarVisibility = ScrollBarVisibility.Never;
            EmpSearchList.HorizontalScrollBarVisibility = ScrollBarVisibility.Default;
            EmpSearchList.Margin = new Thickness(0, 10, 0, 10);
            EmpSearchList.AutomationId = "AID_Employee_SearchList";
            EmpSearchList.SetBinding(ListView.IsRefreshingProperty, "IsListRefreshing");
            EmpSearchList.SelectionMode = ListViewSelectionMode.None;
            EmpSearchList.SetBinding(ListView.RefreshCommandProperty, "RefreshCommand");
            EmpSearchList.ItemTemplate = new DataTemplate(LoadDataTemplate);
            // A tapped result opens through the search view model the list is shown for.
            EmpSearchList.ItemTapped += (sender, e) => (ParentContext as ViewModels.Common.BasicSearchBaseViewModel)?.SelectedItemClickCommand?.Execute(e.Item);

            this.Content = EmpSearchList;
        }

        /// <summary>
        /// Each search result shows as an assignment card.
        /// </summary>
        private object LoadDataTemplate() => new SearchItemsView();
    }
}
