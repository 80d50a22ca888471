using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TransApp.Localization
{
    /// <summary>
    /// XAML <c>{i18n:Translate Key}</c>: the label of Key from the language pack.
    /// </summary>
    [ContentProperty(nameof(Text))]
    public class TranslateExtension : IMarkupExtension
    {
        public string Text { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            return Text == null ? string.Empty : TransportResource.Rx(Text);
        }
    }
}
