/*
 * Shows a text message with optional info, done and error icons, exposed as four bindable
 * properties. Each property's change callback copies the new value straight onto a named child
 * element from the XAML: the message goes to the label's Text, and each flag goes to one image's
 * IsVisible. The three icon flags are set separately, so any combination can be shown at once. All
 * four bind two-way by default.
 */
using TransApp.Helper;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TransApp.Views.ViewComponents
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class InfoPopupFromTop : ContentView
  {
    /// <summary>
    /// Defaults to an empty string. The change callback runs only when the value actually changes,
    /// so until then the label keeps the text set in the markup.
    /// </summary>
    public static readonly BindableProperty MessageProperty =
                BindableProperty.Create("Message", typeof(string), typeof(ContentView), "",
                BindingMode.TwoWay, null, MessagePropertyChanged);

    public static readonly BindableProperty ShowInfoIconProperty =
                BindableProperty.Create("ShowInfoIcon", typeof(bool), typeof(ContentView), false,
                BindingMode.TwoWay, null, ShowInfoIconPropertyChanged);

    public static readonly BindableProperty ShowDoneIconProperty =
                BindableProperty.Create("ShowDoneIcon", typeof(bool), typeof(ContentView), false,
                BindingMode.TwoWay, null, ShowDoneIconPropertyChanged);

    public static readonly BindableProperty ShowErrorIconProperty =
                BindableProperty.Create("ShowErrorIcon", typeof(bool), typeof(ContentView), false,
                BindingMode.TwoWay, null, ShowErrorIconPropertyChanged);

    public string Message
    {
      get { return (string)GetValue(MessageProperty); }
      set { if (Message != value) SetValue(MessageProperty, value); }
    }

    public bool ShowInfoIcon
    {
      get { return (bool)GetValue(ShowInfoIconProperty); }
      set { if (ShowInfoIcon != value) SetValue(ShowInfoIconProperty, value); }
    }

    public bool ShowDoneIcon
    {
      get { return (bool)GetValue(ShowDoneIconProperty); }
      set { if (ShowDoneIcon != value) SetValue(ShowDoneIconProperty, value); }
    }
    public bool ShowErrorIcon
    {
      get { return (bool)GetValue(ShowErrorIconProperty); }
      set { if (ShowErrorIcon != value) SetValue(ShowErrorIconProperty, value); }
    }

    public InfoPopupFromTop()
    {
      // Creates the named children that the change callbacks write to, so it must run before any
      // of these properties is set.
      InitializeComponent();
    }
    private static void MessagePropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
      // The cast filters out any bindable that is not this control, and for those the change is
      // ignored.
      InfoPopupFromTop control = bindable as InfoPopupFromTop;
      if (control != null)
      {
        control.lblInfo.Text = (string)newValue;
      }
    }
    private static void ShowDoneIconPropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
      InfoPopupFromTop control = bindable as InfoPopupFromTop;
      if (control != null)
      {
        control.imgDoneIcon.IsVisible = (bool)newValue;
      }
    }
    private static void ShowInfoIconPropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
      InfoPopupFromTop control = bindable as InfoPopupFromTop;
      if (control != null)
      {
        control.imgInfoIcon.IsVisible = (bool)newValue;
      }
    }
    private static void ShowErrorIconPropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
      InfoPopupFromTop control = bindable as InfoPopupFromTop;
      if (control != null)
      {
        control.imgErrorIcon.IsVisible = (bool)newValue;
      }
    }
  }
}
