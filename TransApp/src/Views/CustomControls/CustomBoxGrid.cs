/*
 * Builds a two-column grid from an enumerable. When Source changes, BuildRows clears every row and
 * child, then adds one auto-height row per item. Each row holds a label bound to the item's Name
 * in the star-width left column and an end-aligned label bound to its Value in the auto-width
 * right column.
 */
using System.Collections;
using Xamarin.Forms;

namespace TransApp.Views.CustomControls
{
    /// <summary>
    /// Two-column grid with one row per item of Source: the item's Name on the left and its Value
    /// on the right.
    /// </summary>
    public class CustomBoxGrid : Grid
    {
        public static readonly BindableProperty SourceProperty =
            BindableProperty.Create(nameof(Source), typeof(IEnumerable), typeof(CustomBoxGrid),
                propertyChanged: (bindable, oldValue, newValue) => ((CustomBoxGrid)bindable).BuildRows());

        public IEnumerable Source
        {
            get => (IEnumerable)GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }

        public CustomBoxGrid()
        {
            ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
        }

        /// <summary>
        /// Runs only when Source is assigned a different value, so items later added to or removed
        /// from the same collection do not show up. Clearing first makes a new Source replace the
        /// old rows, and a null Source leaves the grid empty.
        /// </summary>
        private void BuildRows()
        {
            Children.Clear();
            RowDefinitions.Clear();
            if (Source == null)
            {
                return;
            }
            var row = 0;
            foreach (var item in Source)
            {
                RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                var name = new Label { BindingContext = item };
                name.SetBinding(Label.TextProperty, "Name");
                var value = new Label { BindingContext = item, HorizontalTextAlignment = TextAlignment.End };
                value.SetBinding(Label.TextProperty, "Value");
                Children.Add(name, 0, row);
                Children.Add(value, 1, row);
                row++;
            }
        }
    }
}
