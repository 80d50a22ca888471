/*
 * Builds, in code, the header row of an attachments list: a horizontal layout holding a heading
 * label and a tappable select label, wrapped in a ViewCell. Styles and fonts come from page or
 * application resources, and the label texts and visibility come from bindings on the cell's
 * binding context.
 */
using System.Net.Http.Headers;
using TransApp.Base;
using TransApp.DependencyServices;
using TransApp.Helper;
using TransApp.Localization;
using TransApp.ViewModels.EmployeePersona;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TransApp.Views.EmployeePersona
{
    public partial class EmployeeLoadOrTripAttachmentPage : BaseContentPage
    {
        /// <summary>
        /// Looks in the page's own resources first, so a page-level entry overrides one with the
        /// same key in the application-wide dictionary.
        /// </summary>
        private object FindStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }
            return Application.Current.Resources[key];
        }

        private ViewCell CreateAttachmentsHeaderCell()
        {
            var headerLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal
            };
            // A dynamic resource, unlike a one-time lookup, lets the background follow later
            // changes to the BackgroundColor entry.
            headerLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "BackgroundColor");

            var lblAttachmentsHeading = new Label
            {
                StyleId = "lblAttachmentsHeading",
                AutomationId = "AID_AttachHeading",
                Margin = new Thickness(10),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                Style = (Style)FindStaticResource("GrayNormalLabelStyle"),
                FontFamily = (string)FindStaticResource("semiBoldRoboto"),
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            // No source is given, so the binding resolves against whatever BindingContext the cell
            // inherits.
            lblAttachmentsHeading.SetBinding(Label.TextProperty, "Heading");
            headerLayout.Children.Add(lblAttachmentsHeading);

            var selectLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Padding = new Thickness(10)
            };
            // The gesture sits on the padded layout rather than on the label, so taps in the
            // 10-unit padding also reach Handle_HeaderSelectTapped.
            var selectTap = new TapGestureRecognizer();
            selectTap.Tapped += Handle_HeaderSelectTapped;
            selectLayout.GestureRecognizers.Add(selectTap);

            var lblSelect = new Label
            {
                StyleId = "lblSelect",
                AutomationId = "AID_Attachments_Select",
                FontSize = (double)FindStaticResource("font14"),
                FontFamily = (string)FindStaticResource("boldRoboto"),
                HorizontalOptions = LayoutOptions.End
            };
            // This binding hides only the label; the surrounding layout and its tap gesture remain
            // in the row.
            lblSelect.SetBinding(VisualElement.IsVisibleProperty, "StopsShowSelectButton");
            lblSelect.SetDynamicResource(Label.TextColorProperty, "PrimaryColor");
            lblSelect.SetBinding(Label.TextProperty, "HeaderSelectText");
            selectLayout.Children.Add(lblSelect);

            headerLayout.Children.Add(selectLayout);

            return new ViewCell
            {
                View = headerLayout
            };
        }
    }
}
