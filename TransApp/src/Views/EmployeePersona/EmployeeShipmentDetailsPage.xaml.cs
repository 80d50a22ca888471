/*
 * Builds in code a pallets input row: a label, a numeric entry and an underline, stacked in a
 * grid. Bindings without a source read the row's own BindingContext, such as ReferenceNumberValue.
 * Bindings with source this read the page's view model through
 * BindingContext.IsPalletsEntryEnable. The entry ignores touches, so a tap recognizer on the grid
 * hands focus to it through DamagedQuantity_Tapped.
 */
using System.Linq;
using Xamarin.CommunityToolkit.Markup;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TransApp.Base;
using Grid = Xamarin.Forms.Grid;
using Label = Xamarin.Forms.Label;
using TransApp.Views.CustomControls;

namespace TransApp.Views.EmployeePersona
{

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmployeeShipmentDetailsPage : BaseContentPage
    {
        /// <summary>
        /// Returns a new grid on each call, so each row gets its own controls and recognizer.
        /// </summary>
        private Grid TemplateForPalletsEntry()
        {
            // There are three auto rows and three equal columns. The label spans all three
            // columns, while the entry and underline sit in column 0. RowSpacing 0 keeps the
            // underline directly beneath the entry. The grid's own IsEnabled follows the page
            // flag, and so does the underline's visibility.
            var root = new Grid
            {
                StyleId = "DamagedQuantityTemplate",
                Margin = new Thickness(0, 0, 0, 10),
                RowDefinitions = { new RowDefinition { Height = GridLength.Auto }, new RowDefinition { Height = GridLength.Auto }, new RowDefinition { Height = GridLength.Auto } },
                ColumnDefinitions = { new ColumnDefinition { Width = GridLength.Star }, new ColumnDefinition { Width = GridLength.Star }, new ColumnDefinition { Width = GridLength.Star } },
                RowSpacing = 0.0,
                Children =
                {
                    new Label
                    {
                        // This resource lookup and cast fail at construction if the key is missing
                        // or not a Thickness. The same holds for underlineBVStyle below.
                        Margin = (Thickness)Application.Current.Resources["PalletsLabelBottomMargin"],
                        VerticalTextAlignment = TextAlignment.Center,
                        HorizontalTextAlignment = TextAlignment.Start
                    }.Row(0).ColumnSpan(3)
                        .Bind(Label.TextProperty, "TranslatedReferenceNumberCode")
                        .DynamicResource(Label.TextColorProperty, "OnSurfaceColor")
                        .DynamicResource(Label.FontSizeProperty, "font14")
                        .DynamicResource(Label.FontFamilyProperty, "regularRoboto"),
                    new CustomNoUnderlineEntry()
                    {
                        StyleId = "lblReferenceNumberValue",
                        Margin = Device.RuntimePlatform == Device.iOS ? new Thickness(0, 5, 0, 0) : new Thickness(0),
                        FontSize = 18,
                        InputTransparent = true,
                        Keyboard = Keyboard.Numeric,
                        MaxLength = 12,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        HorizontalTextAlignment = TextAlignment.Start,
                        VerticalOptions = LayoutOptions.Center,
                    }.Row(1).Column(0)
                        .Bind(VisualElement.IsEnabledProperty, "BindingContext.IsPalletsEntryEnable", source: this)
                        .Bind(Entry.TextProperty, "ReferenceNumberValue", BindingMode.TwoWay)
                        .Bind(VisualElement.WidthRequestProperty, "WidthRequest", source: txtPallets)
                        .DynamicResource(Entry.TextColorProperty, "PrimaryVariantColor")
                        .DynamicResource(Entry.FontFamilyProperty, "semiBoldRoboto"),
                    new BoxView
                    {
                        Style = (Style)Application.Current.Resources["underlineBVStyle"]
                    }.Row(2).Column(0).Bind(VisualElement.IsVisibleProperty, "BindingContext.IsPalletsEntryEnable", source: this)
                }
            }.Bind(VisualElement.IsEnabledProperty, "BindingContext.IsPalletsEntryEnable", source: this);
            // One tap on any part of the grid fires the handler.
            TapGestureRecognizer touchGesture = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            // The handler casts the sender to Grid. That works only because the recognizer is
            // attached to the grid itself, not to a child.
            touchGesture.Tapped += DamagedQuantity_Tapped;
            // Without this recognizer, the input-transparent entry could never receive focus from
            // a tap.
            root.GestureRecognizers.Add(touchGesture);
            return root;
        }

        /// <summary>
        /// The row's entry ignores touches, so a tap on the row focuses it.
        /// </summary>
        private void DamagedQuantity_Tapped(object sender, System.EventArgs e)
        {
            (sender as Grid)?.Children.OfType<Entry>().FirstOrDefault()?.Focus();
        }
    }
}
