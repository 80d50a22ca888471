using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BrariNor.Xamarin.Core.DependencyInjection;
using TransApp.Base;
using Xamarin.Forms;
using Xunit;

namespace TransApp.Tests
{
    /// <summary>
    /// Every page the app registers loads its layout with its view model, resolved through the app's own
    /// registration on the UI thread of the program started as the host starts it, signed in against the
    /// server stand-in.
    /// </summary>
    [Collection("Device state")]
    public class PageLoadTests
    {
        [Fact]
        public void EveryRegisteredPageLoadsItsLayoutWithItsViewModel()
        {
            Environment.SetEnvironmentVariable("TRANSAPP_DATA_DIR", Path.Combine(Path.GetTempPath(), "TransApp.PageLoadTests." + Guid.NewGuid().ToString("N")));
            using (var server = new ServerStandIn())
            {
                var session = Host.Program.Start(server.Url);
                session.Show();
                session.Do("type 2 TRANSDEMO");
                session.Do("tap 3");
                session.Do("type txtUsername driver1");
                session.Do("type txtPassword Drive#2026");
                Assert.Contains("== LandingPage ==", session.Do("tap btnLogin"));

                var app = typeof(App).Assembly;
                var pages = IocHelper.ServiceCollection.Select(d => d.ServiceType)
                    .Where(t => t.Assembly == app && t.Name.EndsWith("Page") && t != typeof(BaseContentPage)).Distinct().ToList();
                Assert.Contains(typeof(Views.Pages.LandingPage), pages);
                var failures = pages.Select(page => Device.InvokeOnMainThreadAsync(() => Load(page)).Result).Where(f => f != null).ToList();
                session.Show();

                Assert.True(failures.Count == 0, string.Join(Environment.NewLine, failures));
            }
        }

        /// <summary>What is wrong with the page as the container gives it, or null.</summary>
        private static string Load(Type type)
        {
            try
            {
                // A page its callers make with new from plain values (an address, a picture) is made so; the rest come from the container.
                var constructor = type.GetConstructors()[0];
                var values = constructor.GetParameters().Select(p => p.ParameterType == typeof(string) ? (object)"page"
                    : p.ParameterType == typeof(ImageSource) ? ImageSource.FromFile("page.png") : null).ToArray();
                var page = (ContentPage)(values.Any(v => v != null) ? constructor.Invoke(values) : Resolve(type));
                if (page == null)
                {
                    return type.Name + ": not resolved";
                }
                if (page.Content == null)
                {
                    return type.Name + ": no layout";
                }
                if (HasViewModel(type) && !(page.BindingContext is BaseViewModel))
                {
                    return type.Name + ": BindingContext is " + (page.BindingContext?.GetType().Name ?? "null") + ", not a view model";
                }
                return null;
            }
            catch (Exception ex)
            {
                var inner = ex;
                while (inner.InnerException != null)
                {
                    inner = inner.InnerException;
                }
                return type.Name + ": " + inner.GetType().Name + ": " + inner.Message + " " + inner.StackTrace?.Split('\n').FirstOrDefault()?.Trim();
            }
        }

        private static object Resolve(Type type) => typeof(IocHelper).GetMethod(nameof(IocHelper.Resolve)).MakeGenericMethod(type).Invoke(null, null);

        /// <summary>Whether the page takes a view model in its constructor or one is named after it.</summary>
        private static bool HasViewModel(Type page)
        {
            var stem = page.Name.Substring(0, page.Name.Length - "Page".Length);
            return page.GetConstructors().SelectMany(c => c.GetParameters()).Any(p => typeof(BaseViewModel).IsAssignableFrom(p.ParameterType))
                || page.Assembly.GetTypes().Any(t => typeof(BaseViewModel).IsAssignableFrom(t) && (t.Name == stem + "ViewModel" || t.Name == stem + "PageViewModel"));
        }
    }
}
