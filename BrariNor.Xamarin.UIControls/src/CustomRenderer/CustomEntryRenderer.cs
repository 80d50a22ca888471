/*
 * Renders Entry fields as borderless Android edit boxes. The soft keyboard follows the
 * "HideKeyboard" preference, and for CustomEntry elements focus can be taken automatically.
 * OnElementChanged clears the background and padding, saves the real input type and subscribes to
 * Focused and TextChanged. It then runs SetAutoFocus, which runs again whenever "AutoFocus"
 * changes. When the preference is true, the text and focus handlers switch the field to a null
 * input type and hide the keyboard; when it is false, the next text change restores the saved
 * input type. Errors in these paths are written to the console.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views.InputMethods;
using System;
using System.ComponentModel;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(LorleVo.CustomRenderer.CustomEntry), typeof(LorleVo.CustomRenderer.CustomEntryRenderer))]
namespace LorleVo.CustomRenderer {
    public class CustomEntryRenderer : EntryRenderer
    {
        /// <summary>
        /// Only writes a line to the console.
        /// </summary>
        public static void Initialize() { Console.WriteLine("Initializing Custom Renderer"); }
        /// <summary>
        /// The constructor's context, used later to look up the input method service for showing
        /// the keyboard.
        /// </summary>
        private Context _context;
        /// <summary>
        /// The last input type other than Null, kept so typing can be restored after the keyboard
        /// was suppressed.
        /// </summary>
        private Android.Text.InputTypes savedInputType;

        public CustomEntryRenderer(Context context) : base(context)
        {
            _context = context;
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);          

            if (Control != null)
            {
                Control.Background = new ColorDrawable(Android.Graphics.Color.Transparent);

                Control.SetPadding(0, 0, 0, 0);
                if (Control.InputType != Android.Text.InputTypes.Null)
                    savedInputType = Control.InputType;
            }

            if (Element != null)
            {
                this.Element.Focused += Element_Focused;
                this.Element.TextChanged += Element_TextChanged;
                SetAutoFocus();
            }            
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            // Property changes arriving before a control or element exists, or after they are
            // gone, are ignored.
            if (Control == null || Element == null)
                return;

            try
            {
                if (e.PropertyName == "AutoFocus")
                {
                    SetAutoFocus();
                }

            }
            catch (Exception ex)
            {

                Console.WriteLine(ex.Message, ex.StackTrace);
            }
        }

        private void SetAutoFocus()
        {
            // Elements that are not CustomEntry, or that have AutoFocus unset, are skipped.
            if ((Element as CustomEntry)?.AutoFocus ?? false)
            {
                // Posting waits until the view's message queue runs, so focus is requested once
                // the view can take it.
                Control.Post(() =>
                {
                    try
                    {
                        // The keyboard is requested only if the view actually took focus; Implicit
                        // marks it as not explicitly asked for by the user.
                        if (Control.RequestFocus())
                        {
                            var inputManager = (InputMethodManager)_context.GetSystemService(Context.InputMethodService);
                            if (inputManager != null)
                            {
                                inputManager.ShowSoftInput(Control, Android.Views.InputMethods.ShowFlags.Implicit);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.Message, ex.StackTrace);
                    }
                    
                });
            }
        }

        private void Element_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // With the preference on, every text change disables the soft input and sets the
                // input type to Null, then hides the keyboard on a later main-thread pass.
                if (Preferences.Get("HideKeyboard", false))
                {
                    Control.ShowSoftInputOnFocus = false;
                    Control.InputType = Android.Text.InputTypes.Null;
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // Checked again inside the deferred action because the renderer may have
                        // lost its control before the action runs.
                        if (Control == null)
                            return;
                        InputMethodManager imm = (InputMethodManager)Platform.CurrentActivity.GetSystemService(Context.InputMethodService);
                        imm.HideSoftInputFromWindow(Control.WindowToken, 0);
                    }
                    );
                }
                else if (Control.InputType == Android.Text.InputTypes.Null)
                {
                    Control.InputType = savedInputType;
                    Control.ShowSoftInputOnFocus = true;
                }
            }
            catch (Exception e1)
            {
                Console.WriteLine(e1.Message, e1.StackTrace);
            }
        }

        private void Element_Focused(object sender, FocusEventArgs e)
        {
            try
            {
                if (Preferences.Get("HideKeyboard", false))
                {
                    // Runs later on the main thread, so Control is checked there before soft input
                    // is turned off and the keyboard is hidden through the window token.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        if (Control != null)
                        {
                            Control.ShowSoftInputOnFocus = false;
                            Control.ShowSoftInputOnFocus = false;
                            Control.InputType = Android.Text.InputTypes.Null;
                            EditText.ShowSoftInputOnFocus = false;

                            InputMethodManager imm = (InputMethodManager)Platform.CurrentActivity.GetSystemService(Context.InputMethodService);
                            imm.HideSoftInputFromWindow(Control.ApplicationWindowToken, 0);
                        }
                    }
                        );
                }
            }
            catch (Exception e1)
            {
                Console.WriteLine(e1.Message, e1.StackTrace);
            }
        }

    }
}
