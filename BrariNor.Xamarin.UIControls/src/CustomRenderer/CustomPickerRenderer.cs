/*
 * Adjusts the AppCompat picker's native control so it has no background, margins or padding, stays
 * on one line and ends overflowing text with an ellipsis. It also keeps the automation content
 * description and auto-focus in step with the CustomPicker. The one-time setup in OnElementChanged
 * runs the automation and focus helpers once. OnElementPropertyChanged runs them again on
 * "AutomationId" and "AutoFocus" changes, and marks the picker as having a selection whenever
 * SelectedItem changes.
 */
using Android.Content;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Views;
using LorleVo.CustomRenderer;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms.Platform.Android.AppCompat;

[assembly: ExportRenderer(typeof(CustomPicker), typeof(CustomPickerRenderer))]
namespace LorleVo.CustomRenderer
{
    public class CustomPickerRenderer : Xamarin.Forms.Platform.Android.AppCompat.PickerRenderer
    {
        Context context;
        public CustomPickerRenderer(Context context) : base(context)
        {
            this.context = context;
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Picker> e)
        {
            base.OnElementChanged(e);
            // Runs only on first attach, when no old element is being replaced, so the layout
            // changes are not repeated for a swapped element.
            if (e.OldElement == null && Control != null)
            {
                Control.Background = null;

                //Setting Margin and Padding to zero
                ViewGroup.MarginLayoutParams margin = new ViewGroup.MarginLayoutParams(Control.LayoutParameters);
                margin.SetMargins(0, 0, 0, 0);
                // The same zero-margin params object is given to both the renderer and Control, so
                // neither adds outer spacing.
                LayoutParameters = margin;
                Control.LayoutParameters = margin;
                Control.SetPadding(0, 0, 0, 0);
                Control.SetSingleLine(true);
                Control.Ellipsize = TextUtils.TruncateAt.End;
                this.SetPadding(0, 0, 0, 0);
                // Clears any accessibility delegate on the automation view before its content
                // description is set from AutomationId.
                ControlUsedForAutomation.SetAccessibilityDelegate(null);
                SetAutomationIdForSelectedComponent();
                SetAutoFocus();
            }
        }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            // Any SelectedItem change, including one to null, sets IsPickerValueSelected to true.
            // Nothing in this renderer sets it back to false.
            if (e.PropertyName == Picker.SelectedItemProperty.PropertyName)
            {
                ((CustomPicker)Element).IsPickerValueSelected = true;
            }
            else if (string.Equals(e.PropertyName, "AutomationId"))
            {
                SetAutomationIdForSelectedComponent();
            }
            else if (e.PropertyName == "AutoFocus")
            {
                SetAutoFocus();
            }
        }
        private void SetAutomationIdForSelectedComponent()
        {

            // A null or empty AutomationId leaves the existing content description unchanged.
            if (!string.IsNullOrEmpty(Element.AutomationId))
            {
                ControlUsedForAutomation.ContentDescription = Element.AutomationId ?? "";
            }
        }

        /// <summary>
        /// Focus is requested inside Control.Post, so it runs after the current UI pass. A failure
        /// is written to the console instead of propagating.
        /// </summary>
        private void SetAutoFocus()
        {
            if (((CustomPicker)Element)?.AutoFocus == true)
            {
                Control.Post(() =>
                {
                    //Thrown an exception if cannot Focus control in UI   
                    try
                    {
                        Element.Focus();
                    }
                    catch (System.Exception exc)
                    {
                        System.Console.WriteLine(exc.Message, exc.StackTrace);
                    }
                });
            }
        }
    }
}
