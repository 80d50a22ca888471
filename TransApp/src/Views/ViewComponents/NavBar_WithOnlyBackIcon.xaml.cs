/*
 * A navigation bar whose title label follows a bindable Title property, and whose back icon pops
 * the current page when the device is online.
 */
using FFImageLoading.Svg.Forms;
using System;
using TransApp.Helper;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TransApp.Views.ViewComponents
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NavBar_WithOnlyBackIcon : ContentView
    {
        /// <summary>
        /// Defaults to "HomePage" and binds two-way; every change goes through
        /// TitlePropertyChanged.
        /// </summary>
        public static readonly BindableProperty TitleProperty =
           BindableProperty.Create("Title", typeof(string), typeof(ContentView), "HomePage", BindingMode.TwoWay, null, TitlePropertyChanged);
        /// <summary>
        /// Page Title Text.
        /// </summary>
        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set
            {
                if (Title != value)
                    SetValue(TitleProperty, value);
            }
        }

        public NavBar_WithOnlyBackIcon()
		{
			InitializeComponent ();
		}

        private static void TitlePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var uc = (NavBar_WithOnlyBackIcon)bindable;
            if (uc != null)
            {
                // The label is updated here, so it changes whether Title is set in code or through
                // a binding.
                uc.lblTitle.Text = (string)newValue;
            }
        }

        /// <summary>
        /// When offline, it shows an alert and returns before animating the icon or stopping the
        /// timer.
        /// </summary>
        private async void GoToPreviousScreen(object sender, EventArgs e)
        {
            // If no internet
            if (!App.IsConnected)
            {
                App.DisplayNotConnectedAlert();
                return;
            }

            GenericHelper.AnimateIconInResponseToClick(sender);

            TimerHelper.StopCountDownTimer();

            // It pops only when at least two pages are stacked, so the root page stays.
            if (App.Navigation.Navigation.NavigationStack.Count > 1)
            {
                await App.navigationService.PopAsync();
            }
        }
    }
}
