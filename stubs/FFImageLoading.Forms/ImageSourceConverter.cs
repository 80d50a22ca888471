// Stand-in for FFImageLoading.Forms.ImageSourceConverter (package FFImageLoading.Forms): turns an
// address, a file name or a resource:// address into an ImageSource.
using System;
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    public class ImageSourceConverter : TypeConverter
    {
        /// <summary>
        /// "resource://name?assembly=..." names an embedded resource, "file://" and plain names a
        /// file, any other absolute address a download.
        /// </summary>
        public override object ConvertFromInvariantString(string value)
        {
            if (value == null)
            {
                return null;
            }

            if (Uri.TryCreate(value, UriKind.Absolute, out Uri uri))
            {
                if (uri.Scheme.Equals("resource", StringComparison.OrdinalIgnoreCase))
                {
                    return new EmbeddedResourceImageSource(uri);
                }

                if (uri.Scheme.Equals("file", StringComparison.OrdinalIgnoreCase))
                {
                    return ImageSource.FromFile(uri.LocalPath);
                }

                return ImageSource.FromUri(uri);
            }

            if (!string.IsNullOrWhiteSpace(value))
            {
                return ImageSource.FromFile(value);
            }

            throw new InvalidOperationException($"Cannot convert \"{value}\" into {typeof(ImageSource)}");
        }
    }

    /// <summary>An image held as an embedded resource of an assembly, named by a resource:// address.</summary>
    public class EmbeddedResourceImageSource : ImageSource
    {
        public EmbeddedResourceImageSource(Uri uri)
        {
            Uri = uri;
        }

        public Uri Uri { get; }
    }
}
