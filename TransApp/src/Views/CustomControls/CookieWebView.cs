/*
 * Two bindable properties back the control. HeaderCookies has a change handler, ApplyCookies, that
 * fills the platform cookie container. Url is a plain string with no handler here.
 */
using System.Collections.Generic;
using System.Net;
using TransApp.Model;
using Xamarin.Forms;

namespace TransApp.Views.CustomControls
{
    /// <summary>
    /// Web view that sends HeaderCookies with its requests: each cookie is put into the view's
    /// cookie container, so the page at Url opens signed in.
    /// </summary>
    public class CookieWebView : WebView
    {
        public static readonly BindableProperty HeaderCookiesProperty =
            BindableProperty.Create(nameof(HeaderCookies), typeof(List<PeldavikCookie>), typeof(CookieWebView),
                propertyChanged: (bindable, oldValue, newValue) => ((CookieWebView)bindable).ApplyCookies());

        public static readonly BindableProperty UrlProperty =
            BindableProperty.Create(nameof(Url), typeof(string), typeof(CookieWebView));

        public List<PeldavikCookie> HeaderCookies
        {
            get => (List<PeldavikCookie>)GetValue(HeaderCookiesProperty);
            set => SetValue(HeaderCookiesProperty, value);
        }

        public string Url
        {
            get => (string)GetValue(UrlProperty);
            set => SetValue(UrlProperty, value);
        }

        private void ApplyCookies()
        {
            // Setting null leaves the container as it was.
            if (HeaderCookies == null)
            {
                return;
            }
            // An existing container is reused, so cookies from earlier lists stay in it. A cookie
            // with the same name, path and domain replaces the older one.
            Cookies = Cookies ?? new CookieContainer();
            foreach (var cookie in HeaderCookies)
            {
                // A cookie with a null or empty domain makes CookieContainer.Add throw.
                Cookies.Add(new Cookie(cookie.Name, cookie.Value, cookie.Path, cookie.Domain));
            }
        }
    }
}
