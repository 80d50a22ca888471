// Stand-in for the Xamarin.CommunityToolkit.Markup fluent extensions (package
// Xamarin.CommunityToolkit.Markup) that the app's code-built views call.
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.Markup
{
    public static class BindableObjectExtensions
    {
        /// <summary>Binds the property to the path, on the binding context or on the given source.</summary>
        public static TBindable Bind<TBindable>(this TBindable bindable, BindableProperty targetProperty, string path = ".",
            BindingMode mode = BindingMode.Default, IValueConverter converter = null, object converterParameter = null,
            string stringFormat = null, object source = null) where TBindable : BindableObject
        {
            // The toolkit's Bind also takes a target-null and a fallback value; this stub has
            // neither, so its bindings get none.
            bindable.SetBinding(targetProperty, new Binding(path, mode, converter, converterParameter, stringFormat, source));
            return bindable;
        }
    }

    public static class ElementExtensions
    {
        public static TElement DynamicResource<TElement>(this TElement element, BindableProperty property, string key)
            where TElement : Element
        {
            element.SetDynamicResource(property, key);
            return element;
        }
    }

    public static class ViewInGridExtensions
    {
        public static TBindable Row<TBindable>(this TBindable bindable, int row) where TBindable : BindableObject
        {
            bindable.SetValue(Grid.RowProperty, row);
            return bindable;
        }

        public static TBindable Column<TBindable>(this TBindable bindable, int column) where TBindable : BindableObject
        {
            bindable.SetValue(Grid.ColumnProperty, column);
            return bindable;
        }

        public static TBindable ColumnSpan<TBindable>(this TBindable bindable, int span) where TBindable : BindableObject
        {
            bindable.SetValue(Grid.ColumnSpanProperty, span);
            return bindable;
        }
    }
}
