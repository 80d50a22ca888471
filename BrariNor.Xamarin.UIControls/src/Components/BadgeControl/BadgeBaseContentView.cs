/*
 * When the Style property changes, copies each style setter's value straight onto the public
 * property of the same name on this view, looking the properties up by reflection on ContentView
 * and its base types.
 */
using System.Linq;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace LorleVo.Components.BadgeControl
{
    public class BadgeBaseContentView : ContentView
    {
        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if(propertyName == nameof(Style))
            {
                SetStylePropertiesForBase();
            }
        }

        private void SetStylePropertiesForBase()
        {
            foreach (var item in Style.Setters)
            {
                SetBasePropertyForSetter(item);
            }
        }

        private void SetBasePropertyForSetter(Setter item)
        {
            // Setters whose property name matches no public ContentView property are skipped by
            // the null-conditional call.
            typeof(ContentView).GetProperties().FirstOrDefault(x => x.Name == item.Property.PropertyName)?.SetValue(this, item.Value);
        }
    }
}
