/*
 * Renders CustomTimePicker as a non-typeable EditText that opens an Android TimePickerDialog when
 * tapped or focused. The text shows either the formatted NullableTime or the placeholder.
 * OnElementChanged builds and strips the EditText, wires its handlers and applies time, font and
 * auto-focus. Choosing a time in the dialog writes Time and NullableTime. A Time change mirrors
 * itself into NullableTime, and a NullableTime change runs SetTime, which redraws the text, raises
 * the selection command and event, and unfocuses the element. Dismissing the dialog marks
 * IsTimeSelected and calls CallUnFocussed. Dispose unhooks the native handlers and disposes any
 * dialog still held.
 */
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Text.Method;
using Android.Views;
using Android.Widget;
using LorleVo.CustomRenderer;
using LorleVo.Enums;
using System;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(CustomTimePicker), typeof(CustomTimePickerRenderer))]
namespace LorleVo.CustomRenderer
{
    public class CustomTimePickerRenderer : ViewRenderer<CustomTimePicker, EditText>
    {

        /// <summary>
        /// Holds the most recently created dialog. It is replaced on each open, cleared after a
        /// time is set, and disposed in Dispose.
        /// </summary>
        TimePickerDialog _dialog;
        /// <summary>
        /// Refers to the same EditText as Control and is used for font size updates.
        /// </summary>
        EditText editText;
        Context context;
        public CustomTimePickerRenderer(Context context) : base(context)
        {
            this.context = context;
        }

        protected override void OnElementChanged(ElementChangedEventArgs<CustomTimePicker> e)
        {
            base.OnElementChanged(e);
            editText = new EditText(Context);
            SetNativeControl(editText);
            if (Control == null || e.NewElement == null)
            {
                return;
            }
            // A transparent background removes the EditText's default underline box.
            Control.Background = new ColorDrawable(Android.Graphics.Color.Transparent);
            //Setting Margin and Padding to zero
            ViewGroup.MarginLayoutParams margin = new ViewGroup.MarginLayoutParams(Control.LayoutParameters);
            margin.SetMargins(0, 0, 0, 0);
            LayoutParameters = margin;
            Control.LayoutParameters = margin;
            Control.SetPadding(0, 0, 0, 0);
            Control.SetSingleLine(true);
            this.SetPadding(0, 0, 0, 0);
            Control.Click += OnPickerClick;

            SetTime();

            // Without a key listener the keyboard cannot change the text, so only SetTime and the
            // placeholder code write it.
            Control.KeyListener = null;
            Control.FocusChange += OnPickerFocusChange;
            Control.Enabled = Element.IsEnabled;
            Element.Unfocused += Element_Unfocused;
            Element.Focused += Element_Focused;
            UpdateFontAttributes();
            SetAutoFocus();
        }

        private void Element_Unfocused(object sender, FocusEventArgs e)
        {
            Console.WriteLine("Test2");
        }

        private void Element_Focused(object sender, FocusEventArgs e)
        {
            Console.WriteLine("Test1");
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            // Only reapplied when the native control exists.
            if (e.PropertyName == "Renderer")
            {
                // the ViewRenderer will help us track the time property so editing the property
                // and updating it via our XAML binding will update the view
                if (Control != null)
                {
                    SetControlForRenderer();
                }
            }
            else if (e.PropertyName == Xamarin.Forms.TimePicker.TimeProperty.PropertyName ||
                     e.PropertyName == Xamarin.Forms.TimePicker.FormatProperty.PropertyName)
            {
                // Copying Time into NullableTime raises the NullableTime branch below, so the text
                // is redrawn through SetTime. SetTime formats by TimeFormat, not by Format.
                Element.NullableTime = Element.Time;
            }
            else if (e.PropertyName == CustomTimePicker.NullableTimeProperty.PropertyName ||
                     e.PropertyName == CustomTimePicker.TimeFormatProperty.PropertyName)
            {
                SetTime();
            }
            else if (e.PropertyName == CustomTimePicker.PlaceholderProperty.PropertyName ||
                     e.PropertyName == CustomTimePicker.PlaceholderColorProperty.PropertyName)
            {
                // The placeholder replaces the text only while no time is set; an existing time
                // stays visible.
                if (Control != null && Element.NullableTime == null)
                {
                    Control.Text = Element.Placeholder;

                    Control.SetTextColor(Element.PlaceholderColor.ToAndroid());
                }
            }
            else if (e.PropertyName == Xamarin.Forms.TimePicker.FontAttributesProperty.PropertyName)
            {
                UpdateFontAttributes();
            }
            else if (e.PropertyName == CustomTimePicker.TextAlignmentProperty.PropertyName)
            {
                // Uses the same mapping as SetControlForRenderer, so a change to one switch needs
                // the same change in the other. Unrecognised values fall through to Start.
                if (Control != null)
                    switch (Element.TextAlignment)
                    {
                        default:
                        case Xamarin.Forms.TextAlignment.Start:
                            Control.Gravity = GravityFlags.Start | GravityFlags.CenterVertical;
                            break;
                        case Xamarin.Forms.TextAlignment.Center:
                            Control.Gravity = GravityFlags.Center;
                            break;
                        case Xamarin.Forms.TextAlignment.End:
                            Control.Gravity = GravityFlags.End | GravityFlags.CenterVertical;
                            break;
                    }
            }
            else if (e.PropertyName == Xamarin.Forms.TimePicker.FontSizeProperty.PropertyName)
            {
                // EditText.TextSize treats the value as scaled pixels.
                editText.TextSize = (float)Element.FontSize;
            }
            else if (e.PropertyName == "AutoFocus")
            {
                SetAutoFocus();
            }
        }

        /// <summary>
        /// When a time is set, this restores only TextColor and leaves the current text, plus
        /// gravity and font size, as they are.
        /// </summary>
        private void SetControlForRenderer()
        {
            if (Element.NullableTime == null)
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
                default:
                case Xamarin.Forms.TextAlignment.Start:
                    Control.Gravity = GravityFlags.Start | GravityFlags.CenterVertical;
                    break;
                case Xamarin.Forms.TextAlignment.Center:
                    Control.Gravity = GravityFlags.Center;
                    break;
                case Xamarin.Forms.TextAlignment.End:
                    Control.Gravity = GravityFlags.End | GravityFlags.CenterVertical;
                    break;
            }
            editText.TextSize = (float)Element.FontSize;
        }

        /// <summary>
        /// Only gaining focus opens the dialog; losing focus does nothing.
        /// </summary>
        void OnPickerFocusChange(object sender, FocusChangeEventArgs e)
        {
            if (e.HasFocus)
            {
                ShowDatePicker();
            }
        }

        /// <summary>
        /// Passing a null typeface keeps the default font family and applies only the style. Bold
        /// and Italic together map to BoldItalic.
        /// </summary>
        void UpdateFontAttributes()
        {
            switch (Element.FontAttributes)
            {
                case FontAttributes.Bold:
                    Control.SetTypeface(null, Android.Graphics.TypefaceStyle.Bold);
                    break;
                case FontAttributes.Italic:
                    Control.SetTypeface(null, Android.Graphics.TypefaceStyle.Italic);
                    break;
                case FontAttributes.Bold | FontAttributes.Italic:
                    Control.SetTypeface(null, Android.Graphics.TypefaceStyle.BoldItalic);
                    break;
                case FontAttributes.None:
                    Control.SetTypeface(null, Android.Graphics.TypefaceStyle.Normal);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Handlers are removed and any held dialog is hidden and disposed before the base renderer
        /// disposes.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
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

        void OnPickerClick(object sender, EventArgs e)
        {
            ShowDatePicker();
        }

        /// <summary>
        /// With TwentyFour, 14:05 is shown as "14:05". Otherwise the span is added to
        /// DateTime.MinValue and formatted with "hh:mm tt", which gives "02:05 PM" in an English
        /// culture. A null time shows the placeholder in PlaceholderColor, or empty text when the
        /// placeholder is blank or whitespace.
        /// </summary>
        void SetTime()
        {
            if (Element.NullableTime != null)
            {
                if (Element.TimeFormat == TimeFormatType.TwentyFour)
                {
                    Control.Text = Element.NullableTime?.ToString("hh\\:mm");
                }
                else
                {
                    DateTime? time = Element.NullableTime == null ? (DateTime?)null :
                    DateTime.MinValue + Element.NullableTime.Value;
                    Control.Text = time?.ToString("hh:mm tt");
                }
                Control.SetTextColor(Element.TextColor.ToAndroid());
            }
            else if (!String.IsNullOrWhiteSpace(Element.Placeholder))
            {
                Control.Text = Element.Placeholder;
                Control.SetTextColor(Element.PlaceholderColor.ToAndroid());
            }
            else
            {
                Control.Text = "";
            }

            // The command and OnTimeSelected fire on every SetTime call, with a possibly null
            // time. That includes initial setup in OnElementChanged and TimeFormat changes, not
            // only dialog picks.
            if (Element.TimeSelectedCommand != null)
            {
                Element.TimeSelectedCommand.Execute(Element.NullableTime);
            }
            Element.SendOnTimeSelected(Element.NullableTime);

            Element.Unfocus();
        }

        void ShowDatePicker()
        {

            // The dialog opens at Element.Time rather than NullableTime, so with no time chosen it
            // starts at whatever Time currently holds.
            Element.CallFocussed();
            CreateTimePickerDialog(Element.Time.Hours, Element.Time.Minutes);
            _dialog.Show();
        }
        //timeFormatType to change date format eg: 24 or 12
        void CreateTimePickerDialog(int hours, int minutes)
        {
            var view = Element;
            bool timeformat = false;
            // The dialog uses 24-hour mode only for TwentyFour; every other format uses 12-hour
            // mode.
            if (Element.TimeFormat == TimeFormatType.TwentyFour)
            {
                timeformat = true;
            }

            // On a pick, IsFocused is set to false from the renderer and native focus is cleared.
            // Because the dialog opens when focus is gained, clearing focus lets the next focus
            // open it again.
            _dialog = new TimePickerDialog(Context, (o, e) =>
            {
                view.Time = new TimeSpan(e.HourOfDay, e.Minute, 0);
                view.NullableTime = view.Time;
                ((IElementController)view).SetValueFromRenderer(VisualElement.IsFocusedProperty, false);
                Control.ClearFocus();
                _dialog = null;
            }, hours, minutes, timeformat);

            // DismissEvent fires after a time is set and also after Cancel, so IsTimeSelected
            // becomes true in both cases.
            _dialog.DismissEvent += _dialog_DismissEvent;

            // SetButton2 adds the negative button. Its empty handler relies on the dialog
            // dismissing itself when the button is clicked.
            _dialog.SetButton2("Cancel", (sender, e) => { });
        }

        private void _dialog_DismissEvent(object sender, EventArgs e)
        {
            Element.IsTimeSelected = true;
            Element.CallUnFocussed();
        }

        //Adding focus to Control
        private void SetAutoFocus()
        {
            // Follows the same posted, exception-logging focus request as the picker renderer.
            if (Element?.AutoFocus == true)
            {
                Control.Post(() =>
                {
                    try
                    {
                        Element.Focus();        //Thrown an exception if cannot Focus control in UI   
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
