/*
 * Builds a header cell for a list: a horizontal row with a heading label on the left and a
 * tappable select label on the right. Text and visibility are bound to the cell's BindingContext,
 * and colors follow resources dynamically. Fonts and styles are read once per cell through
 * FindResource, which checks page resources before application resources. Taps on the select area
 * go to Handle_HeaderSelectTapped.
 */
using Xamarin.Essentials;
using Xamarin.Forms;
using TransApp.Localization;
using Xamarin.Forms.Xaml;

namespace TransApp.Views.EmployeePersona
{
    public partial class EmployeeProofProcessingPage : Base.BaseContentPage
    {
        private DataTemplate CreateAttachmentsHeaderTemplate()
        {
            // The factory lambda runs each time a header cell is created, so every header gets its
            // own views and tap recognizer.
            return new DataTemplate(() =>
            {
                var headerLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal
                };
                // Unlike values read through FindResource, a dynamic resource follows later
                // changes to "BackgroundColor", such as a theme switch.
                headerLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "BackgroundColor");

                var lblAttachmentsHeading = new Label
                {
                    StyleId = "lblAttachmentsHeading",
                    Margin = new Thickness(10),
                    AutomationId = "AID_AttachHeading",
                    FontFamily = (string)FindResource("semiBoldRoboto"),
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    Style = (Style)FindResource("GrayNormalLabelStyle"),
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    VerticalTextAlignment = TextAlignment.Center
                };
                lblAttachmentsHeading.SetBinding(Label.TextProperty, "Heading");
                headerLayout.Children.Add(lblAttachmentsHeading);

                var selectLayout = new StackLayout
                {
                    Padding = new Thickness(10),
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                var selectTap = new TapGestureRecognizer();
                // The recognizer sits on the padded layout rather than on the label, so the
                // 10-unit padding enlarges the touch area.
                selectTap.Tapped += Handle_HeaderSelectTapped;
                selectLayout.GestureRecognizers.Add(selectTap);

                var lblSelect = new Label
                {
                    StyleId = "lblSelect",
                    AutomationId = "AID_Attachments_Select",
                    FontFamily = (string)FindResource("boldRoboto"),
                    FontSize = (double)FindResource("font14"),
                    HorizontalOptions = LayoutOptions.End
                };
                // When StopsShowSelectButton is false, only the label is hidden; the padded layout
                // and its recognizer stay in the row.
                lblSelect.SetBinding(VisualElement.IsVisibleProperty, "StopsShowSelectButton");
                lblSelect.SetBinding(Label.TextProperty, "HeaderSelectText");
                lblSelect.SetDynamicResource(Label.TextColorProperty, "PrimaryColor");
                selectLayout.Children.Add(lblSelect);

                headerLayout.Children.Add(selectLayout);

                return new ViewCell { View = headerLayout };
            });
        }

        private object FindResource(string key)
        {
            object value;
            // Page entries win: a key defined both here and in the application resources yields
            // the page's value.
            if (Resources != null && Resources.TryGetValue(key, out value))
                return value;
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            // Null when neither dictionary holds the key.
            return null;
        }
    }
}
