// Stand-in for Rg.Plugins.Popup.Services.PopupNavigation (package Rg.Plugins.Popup): the stack of
// popups shown above the current page; the host shows the top one.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Services
{
    public class PopupNavigation
    {
        private readonly List<PopupPage> _popupStack = new List<PopupPage>();

        public static PopupNavigation Instance { get; } = new PopupNavigation();

        /// <summary>The popups shown, the last one on top.</summary>
        public IReadOnlyList<PopupPage> PopupStack => _popupStack;

        /// <summary>
        /// Shows the page above the others. Like a page on the platform, it takes the main page as
        /// its parent (so it finds the app's resources) and gets its Appearing event.
        /// </summary>
        public Task PushAsync(PopupPage page, bool animate = true)
        {
            if (_popupStack.Contains(page))
            {
                throw new InvalidOperationException("The page has been pushed already. Pop or remove the page before to push it again");
            }

            page.Parent = Application.Current?.MainPage;
            _popupStack.Add(page);
            page.SendAppearing();
            return Task.CompletedTask;
        }

        /// <summary>Closes the popup on top; the host's back does this.</summary>
        public Task PopAsync(bool animate = true)
        {
            if (_popupStack.Count == 0)
            {
                throw new IndexOutOfRangeException("No Page in PopupStack");
            }

            var page = _popupStack[_popupStack.Count - 1];
            _popupStack.RemoveAt(_popupStack.Count - 1);
            page.SendDisappearing();
            page.Parent = null;
            return Task.CompletedTask;
        }
    }
}
