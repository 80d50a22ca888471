/*
 * Renders CustomEditor as a borderless Android editor whose soft keyboard follows the
 * "HideKeyboard" preference. OnElementChanged clears the background and padding, saves the
 * editor's real input type, and subscribes to the element's Focused and TextChanged events. When
 * the preference is true, both handlers switch the editor to a null input type and hide the
 * keyboard. When it is false, the next text change puts the saved input type back.
 */
using Android.Content;
using Android.Graphics.Drawables;
using Android.Graphics;
using Android.Views.InputMethods;
using Android.Widget;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(LorleVo.CustomRenderer.CustomEditor), typeof(LorleVo.CustomRenderer.CustomEditorRenderer))]
namespace LorleVo.CustomRenderer {
    public class CustomEditorRenderer : EditorRenderer
    {
        /// <summary>
        /// The last input type other than Null, kept so it can be restored after the keyboard has
        /// been suppressed.
        /// </summary>
        private Android.Text.InputTypes savedInputType;

        /// <summary>
        /// Only writes a line to the console.
        /// </summary>
        public static void Initialize() { Console.WriteLine("Initializing Custom Renderer"); }

        public CustomEditorRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Editor> e)
        {
            base.OnElementChanged(e);          

            if (Control != null)
            {
                this.Control.Background = new ColorDrawable(Android.Graphics.Color.Transparent);
                
                this.Control.SetPadding(0, 0, 0, 0);
                // A control that is already Null is skipped, so the saved value stays a usable
                // input type.
                if (this.Control.InputType != Android.Text.InputTypes.Null)
                    savedInputType = this.Control.InputType;
            }

            if (Element != null)
            {
                this.Element.Focused += Element_Focused;
                this.Element.TextChanged += Element_TextChanged;
            }
            
        }

        private void Element_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // The preference defaults to false when it is unset.
                if (Preferences.Get("HideKeyboard", false))
                {
                    Control.ShowSoftInputOnFocus = false;
                    Control.InputType = Android.Text.InputTypes.Null;
                    // The keyboard is hidden on a later main-thread pass, so the Control null
                    // check there guards a renderer torn down in the meantime.
                    Device.BeginInvokeOnMainThread(() =>
                    {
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
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message, ex.StackTrace);
            }
        }

        private void Element_Focused(object sender, FocusEventArgs e)
        {
            try
            {
                if (Preferences.Get("HideKeyboard", false))
                {
                    // Every change runs on the main thread. It turns soft input off on Control and
                    // on the base EditText, and hides the keyboard through the window token.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        Control.ShowSoftInputOnFocus = false;
                        Control.ShowSoftInputOnFocus = false;
                        Control.InputType = Android.Text.InputTypes.Null;
                        EditText.ShowSoftInputOnFocus = false;

                        InputMethodManager imm = (InputMethodManager)Platform.CurrentActivity.GetSystemService(Context.InputMethodService);
                        imm.HideSoftInputFromWindow(Control.ApplicationWindowToken, 0);
                    }
                        );
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message, ex.StackTrace);
            }
        }
    }
}
