/*
 * Builds a registration screen in code from an entry, a Register button and a red message label. A
 * tap checks the key, passes it to the shared IBYPlatformServices and awaits PerformRegistration.
 * On success, the page given to the constructor replaces this one on the stack. Otherwise the
 * message shown comes from CodeTexts, the server, a default text or an exception.
 */
using System;
using System.Collections.Generic;
using BrariNor.Xamarin.Core.BYPlatformServices;
using BrariNor.Xamarin.Core.DependencyInjection;
using Xamarin.Forms;

namespace BrariNor.Xamarin.Core.View.Pages
{
    /// <summary>
    /// Asks for the customer key and registers the device; on success the next page takes its
    /// place.
    /// </summary>
    public class RegistrationPage : ContentPage
    {
        /// <summary>
        /// Texts for the codes that PerformRegistration puts in place of the server's message.
        /// </summary>
        private static readonly Dictionary<string, string> CodeTexts = new Dictionary<string, string>
        {
            ["CustomerKeyDeletedOrNotExists"] = "This customer key does not exist.",
            ["NotAllowedToRegister"] = "The application is not available on this device."
        };

        private readonly Page _nextPage;
        private readonly Entry _customerKey = new Entry { Placeholder = "Customer key" };
        private readonly Button _register = new Button { Text = "Register" };
        private readonly Label _message = new Label { TextColor = Color.Red };

        public RegistrationPage(Page nextPage)
        {
            _nextPage = nextPage;
            Title = "Registration";
            _register.Clicked += OnRegisterClicked;
            Content = new StackLayout
            {
                Padding = 20,
                Children = { new Label { Text = "Enter your customer key" }, _customerKey, _register, _message }
            };
        }

        /// <summary>
        /// This is an async void event handler, so every exception is caught inside it and none
        /// reaches the UI thread.
        /// </summary>
        private async void OnRegisterClicked(object sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(_customerKey.Text))
            {
                _message.Text = "Enter the customer key.";
                return;
            }

            // The button stays off while the call runs, so repeat taps start no second
            // registration; finally turns it back on on every path, including after the success
            // navigation.
            _register.IsEnabled = false;
            _message.Text = string.Empty;
            try
            {
                var platformServices = IocHelper.Resolve<IBYPlatformServices>();
                // The key is passed through a property of the singleton, so it has to be set
                // before PerformRegistration is called.
                platformServices.CustomerKey = _customerKey.Text;
                var response = await platformServices.PerformRegistration();
                if (response != null && response.Success)
                {
                    // The stack [..., this] becomes [..., next, this], and popping then leaves
                    // [..., next], so Back cannot return to this page.
                    Navigation.InsertPageBefore(_nextPage, this);
                    await Navigation.PopAsync();
                    return;
                }
                // A null response gives the default text. A known code such as
                // "NotAllowedToRegister" becomes its CodeTexts entry, and any other message is
                // shown as it is.
                var message = response?.Message ?? "Registration failed.";
                _message.Text = CodeTexts.TryGetValue(message, out var text) ? text : message;
            }
            catch (Exception ex)
            {
                _message.Text = ex.Message;
            }
            finally
            {
                _register.IsEnabled = true;
            }
        }
    }
}
