/*
 * Makes a templated view whose template is a single TControl. When the template adds that control
 * as a child, the view keeps it, hands it once to the subclass through OnControlInitialized, and
 * from then on copies its own BindingContext onto it.
 */
using Xamarin.Forms;

namespace LorleVo.Components.BaseComponents
{
    public abstract class BaseTemplatedView<TControl> : Xamarin.Forms.TemplatedView
        where TControl : View, new()
    {
        protected abstract void OnControlInitialized(TControl control);

        protected TControl Control { get; private set; }

        protected BaseTemplatedView()
        {
            ControlTemplate = new ControlTemplate(typeof(TControl));
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            if (Control != null)
            {
                Control.BindingContext = BindingContext;
            }
        }

        protected override void OnChildAdded(Element child)
        {
            // Only the first TControl child is captured, so later children of that type don't run
            // OnControlInitialized again.
            if (Control == null && child is TControl control)
            {
                Control = control;
                OnControlInitialized(Control);
            }

            base.OnChildAdded(child);
        }
    }
}
