/*
 * Displays a nullable date in a read-only Android EditText and opens a native DatePickerDialog to
 * change it. OnElementChanged builds and styles the EditText and hooks up click and focus
 * handlers, and OnElementPropertyChanged re-applies the text, colour, alignment or font when the
 * matching Forms property changes. Tapping or focusing the field calls ShowDatePicker, which
 * builds a new dialog each time from the element's Date, minimum, maximum and NullableDate. The
 * dialog's OK, Cancel, date-set and dismiss callbacks write the chosen date back into the element
 * and call its focus and button callbacks. The open dialog is kept in one field that Dispose
 * closes.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Text.Method;
using Android.Views;
using Android.Widget;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(CustomDatePicker), typeof(LorleVo.CustomRenderer.CustomDatePickerRenderer))]
namespace LorleVo.CustomRenderer
{
    public class CustomDatePickerRenderer : ViewRenderer<CustomDatePicker, EditText>
    {
        /// <summary>
        /// The dialog now on screen; ShowDatePicker replaces it on every open, and the date-set
        /// callback and Dispose set it to null.
        /// </summary>
        DatePickerDialog _dialog;
        /// <summary>
        /// The same EditText instance handed to SetNativeControl, so writing to baseText or to
        /// Control changes one view.
        /// </summary>
        EditText baseText;
        Android.Content.Context context;
        public CustomDatePickerRenderer(Context context) : base(context)
        {
            this.context = context;
        }

        protected override void OnElementChanged(ElementChangedEventArgs<CustomDatePicker> e)
        {
            base.OnElementChanged(e);
            // A fresh EditText is created and installed on every element change, before the null
            // check below runs.
            baseText = new EditText(Context);
            SetNativeControl(baseText);

            if (Control == null || e.NewElement == null)
                return;

            // The transparent drawable replaces EditText's default underlined background; together
            // with the zeroed margins and padding, this makes the text sit flush inside the Forms
            // layout.
            Control.Background = new ColorDrawable(Android.Graphics.Color.Transparent);
            
            var marginLayoutParameters = new ViewGroup.MarginLayoutParams(Control.LayoutParameters);

            marginLayoutParameters.SetMargins(0, 0, 0, 0);
            LayoutParameters = marginLayoutParameters;

            Control.LayoutParameters = marginLayoutParameters;

            Control.SetPadding(0, 0, 0, 0);
            SetPadding(0, 0, 0, 0);

            // Both a tap and gaining focus open the dialog, so the picker appears whether the user
            // taps the field or focus arrives some other way.
            Control.Click += OnPickerClick;

            // With no key listener, typed keys are ignored, so the text changes only through
            // SetDate and the placeholder paths.
            Control.KeyListener = null;
            Control.SetSingleLine(true);
            Control.FocusChange += OnPickerFocusChange;
            Control.Enabled = Element.IsEnabled;
            SetDate();
            UpdateFontAttributes();
            SetAutoFocus();
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            // A "Renderer" change re-applies the placeholder or text colour, the alignment and the
            // font size in a single pass through SetControlForRenderer.
            if (e.PropertyName == "Renderer")
            {
                if (Control != null)
                {
                    SetControlForRenderer();
                }
            }
            else if (e.PropertyName == DatePicker.FormatProperty.PropertyName || e.PropertyName == CustomDatePicker.NullableDateProperty.PropertyName)
            {
                SetDate();
            }
            else if (e.PropertyName == DatePicker.TextColorProperty.PropertyName)
            {
                Control.SetTextColor(Element.TextColor.ToAndroid());
            }
            else if (e.PropertyName == CustomDatePicker.PlaceholderProperty.PropertyName
                    || e.PropertyName == CustomDatePicker.PlaceholderColorProperty.PropertyName)
            {
                if (Control != null)
                {
                    // The placeholder is shown only while no date is set, so changing it never
                    // overwrites a displayed date.
                    if (!Element.NullableDate.HasValue)
                    {
                        Control.Text = Element.Placeholder;
                        Control.SetTextColor(Element.PlaceholderColor.ToAndroid());
                    }
                }
            }
            else if (e.PropertyName == CustomDatePicker.TextAlignmentProperty.PropertyName)
            {
                if (Control != null)
                {
                    // Center centres on both axes; End and every other value, Start included, stay
                    // vertically centred and are pinned to that edge.
                    switch (Element.TextAlignment)
                    {
                        case Xamarin.Forms.TextAlignment.Center:
                            Control.Gravity = GravityFlags.Center;
                            break;
                        case Xamarin.Forms.TextAlignment.End:
                            Control.Gravity = GravityFlags.CenterVertical | GravityFlags.End;
                            break;
                        default:
                            Control.Gravity = GravityFlags.CenterVertical | GravityFlags.Start;
                            break;
                    }
                }
            }
            else if (e.PropertyName == DatePicker.FontSizeProperty.PropertyName)
            {
                UpdateFontSize();
            }
            else if (e.PropertyName == DatePicker.FontAttributesProperty.PropertyName)
            {
                UpdateFontAttributes();
            }
            else if (e.PropertyName == "AutoFocus")
            {
                SetAutoFocus();
            }
        }

        void UpdateFontSize()
        {
            // Writes through baseText, which is the same view as Control.
            baseText.TextSize = (float)Element.FontSize;
        }

        void UpdateFontAttributes()
        {
            // Bold | Italic has its own case because the flags combine; a null typeface keeps the
            // current font family and changes only the style.
            switch (Element.FontAttributes)
            {
                case FontAttributes.Bold:
                    Control.SetTypeface(null, TypefaceStyle.Bold);
                    break;
                case FontAttributes.Italic:
                    Control.SetTypeface(null, TypefaceStyle.Italic);
                    break;
                case FontAttributes.Bold | FontAttributes.Italic:
                    Control.SetTypeface(null, TypefaceStyle.BoldItalic);
                    break;
                case FontAttributes.None:
                    Control.SetTypeface(null, TypefaceStyle.Normal);
                    break;
            }
        }

        /// <summary>
        /// With no date, the placeholder text and colour are shown; with a date, only the text
        /// colour is set and the existing text is left as it is.
        /// </summary>
        void SetControlForRenderer()
        {
            if (!Element.NullableDate.HasValue)
            {
                Control.Text = Element.Placeholder;
                Control.SetTextColor(Element.PlaceholderColor.ToAndroid());
            }
            else
            {
                Control.SetTextColor(Element.TextColor.ToAndroid());
            }
            switch (Element.TextAlignment)
            {
                case Xamarin.Forms.TextAlignment.Center:
                    Control.Gravity = GravityFlags.Center;
                    break;
                case Xamarin.Forms.TextAlignment.End:
                    Control.Gravity = GravityFlags.CenterVertical | GravityFlags.End;
                    break;
                default:
                    Control.Gravity = GravityFlags.CenterVertical | GravityFlags.Start;
                    break;
            }
            baseText.TextSize = (float)Element.FontSize;
        }

        void OnPickerFocusChange(object sender, FocusChangeEventArgs e)
        {
            // Only gaining focus opens the dialog; losing focus does nothing.
            if (e.HasFocus)
            {
                ShowDatePicker();
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Handlers are detached and any open dialog is hidden and disposed before the base
            // renderer tears the view down.
            if (Control != null)
            {
                Control.Click -= OnPickerClick;
                Control.FocusChange -= OnPickerFocusChange;

                if (_dialog != null)
                {
                    _dialog.Hide();
                    _dialog.Dispose();
                    _dialog = null;
                }
            }

            base.Dispose(disposing);
        }
        private void OnPickerClick(object sender, EventArgs e)
        {
            ShowDatePicker();

        }
        void SetDate()
        {
            
            // A set date wins over the placeholder; with neither a date nor a non-blank
            // placeholder, the field is cleared.
            if (Element.NullableDate != null)
            {
                if (string.IsNullOrWhiteSpace(Element.Format))
                {

                    // A blank format falls back to the current culture's short date pattern.
                    Control.Text = Element.NullableDate?.ToShortDateString();
                }
                else if (Element.Format.Contains('/'))
                {

                    // Under the invariant culture a '/' in the format prints as a literal slash,
                    // so "dd/MM" gives 15/03 even where the device culture's separator is '.',
                    // which would give 15.03.
                    Control.Text = Element.NullableDate?.ToString(Element.Format, CultureInfo.InvariantCulture);
                }
                else
                {
                    // Formats without a slash use the current culture, so month names and other
                    // separators follow the device.
                    Control.Text = Element.NullableDate?.ToString(Element.Format);
                }
                Control.SetTextColor(Element.TextColor.ToAndroid());
            }
            else if (!string.IsNullOrWhiteSpace(Element.Placeholder))
            {
                Control.Text = Element.Placeholder;
                Control.SetTextColor(Element.PlaceholderColor.ToAndroid());
            }
            else
            {
                Control.Text = "";
            }
        }

        private void ShowDatePicker()
        {
            // The element's focused callback runs before the dialog is built and shown.
            Element.CallFocussed();
            // Android months start at zero, so a Date in March (Month 3) opens the dialog on month
            // 2.
            CreateDatePickerDialog(Element.Date.Year, Element.Date.Month - 1, Element.Date.Day);
            _dialog.Show();
        }

        void CreateDatePickerDialog(int year, int month, int day)
        {
            // The element is copied into a local so the date-set callback updates the element that
            // opened the dialog.
            CustomDatePicker view = Element;

            _dialog = new DatePickerDialog(Context, (o, e) =>
            {
                // The date-set callback stores the date, clears IsFocused from the renderer side,
                // drops native focus and forgets the dialog.
                view.Date = e.Date;
                ((IElementController)view).SetValueFromRenderer(DatePicker.IsFocusedProperty, false);
                Control.ClearFocus();
                _dialog = null;

            }, year, month, day);

            if (_dialog != null) 
            { 
                _dialog.DismissEvent += _dialog_DismissEvent;
            }

            // An unset minimum (DateTime.MinValue) is skipped. Otherwise the local date is turned into
            // milliseconds since 1970-01-01 UTC; for example 1970-01-02 in a UTC zone gives 86,400,000.
            if (Element.MinimumDate != default(DateTime))
                _dialog.DatePicker.MinDate = (long)(Element.MinimumDate.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;

            if (Element.MaximumDate != DateTime.MaxValue)
                _dialog.DatePicker.MaxDate = (long)(Element.MaximumDate.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;

            // When NullableDate holds a real value, it replaces the Date-based starting point
            // passed to the constructor.
            if (Element.NullableDate != null && Element.NullableDate != default(DateTime))
                _dialog.DatePicker.DateTime = (DateTime)Element.NullableDate;

            // The OK handler reads the picker's date when it is clicked, then writes it to both
            // Date and NullableDate, unfocuses the element and calls its OK callback.
            _dialog.SetButton("Ok", (sender, e) =>
            {
                ((Element)Element).SetValueFromRenderer(DatePicker.DateProperty, _dialog.DatePicker.DateTime);
                Element.NullableDate = _dialog.DatePicker.DateTime;
                Element.Unfocus();
                Element.CallOkButtonClick();
                });

            _dialog.SetButton2("Cancel", (sender, e) =>
            {
                // Cancel only raises the element's cancel callback; the date is left unchanged.
                Element.CallCancelButtonClick();                
            });
        }

        /// <summary>
        /// Runs whenever the dialog closes, by OK, Cancel or back; it marks IsDateSelected true
        /// each time and calls the unfocused callback.
        /// </summary>
        private void _dialog_DismissEvent(object sender, EventArgs e)
        {
            if(Element != null)
            {
                Element.IsDateSelected = true;
                Element.CallUnFocussed();
            }
            
        }

        private void SetAutoFocus()
        {
            if (Element?.AutoFocus ?? false)
            {
                // Posting defers focusing until the view's message queue runs it. The element's
                // Focus then reaches the native view, whose focus handler opens the dialog.
                Control.Post(() =>
                {
                    try
                    {
                        Element.Focus();
                    }
                    catch (Exception ex)
                    {
                        System.Console.WriteLine(ex.Message, ex.StackTrace);
                    }
                });
            }
        }

    }
}
