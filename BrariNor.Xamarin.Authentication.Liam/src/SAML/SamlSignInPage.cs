/*
 * Collects a username and password, calls the supplied sign-in function and turns the user's
 * outcome into a one-shot Completion task. The function returns null on success or else a reason,
 * which is shown in the red label. Every exit path resolves Completion with TrySetResult, so only
 * the first outcome counts.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace BrariNor.Xamarin.Authentication.SAML
{
    /// <summary>
    /// The identity provider's sign-in form. Completion is true once signed in, false when the
    /// user leaves.
    /// </summary>
    internal class SamlSignInPage : ContentPage
    {
        private readonly TaskCompletionSource<bool> _completion = new TaskCompletionSource<bool>();
        private readonly Func<string, string, Task<string>> _signIn;
        private readonly Entry _username = new Entry { Placeholder = "Username" };
        private readonly Entry _password = new Entry { Placeholder = "Password", IsPassword = true };
        private readonly Button _signInButton = new Button { Text = "Sign in" };
        private readonly Label _message = new Label { TextColor = Color.Red };

        public SamlSignInPage(Func<string, string, Task<string>> signIn)
        {
            _signIn = signIn;
            Title = "Sign in";
            var cancel = new Button { Text = "Cancel" };
            cancel.Clicked += (sender, e) => _completion.TrySetResult(false);
            _signInButton.Clicked += OnSignInClicked;
            Content = new StackLayout { Padding = 20, Children = { _username, _password, _signInButton, cancel, _message } };
        }

        public Task<bool> Completion => _completion.Task;

        private async void OnSignInClicked(object sender, EventArgs e)
        {
            // Disabled while the request runs, so a second tap cannot start another sign-in.
            _signInButton.IsEnabled = false;
            // Empty fields are passed as empty strings, never as null.
            var failure = await _signIn(_username.Text ?? string.Empty, _password.Text ?? string.Empty);
            _signInButton.IsEnabled = true;
            if (failure == null)
            {
                _completion.TrySetResult(true);
            }
            else
            {
                _message.Text = failure;
            }
        }

        protected override bool OnBackButtonPressed()
        {
            _completion.TrySetResult(false);
            // Returning true keeps the platform from popping the page; the caller pops it after
            // Completion resolves.
            return true;
        }

        protected override void OnDisappearing()
        {
            // Covers any other way the page leaves the screen; after a success this TrySetResult
            // has no effect.
            _completion.TrySetResult(false);
            base.OnDisappearing();
        }
    }
}
