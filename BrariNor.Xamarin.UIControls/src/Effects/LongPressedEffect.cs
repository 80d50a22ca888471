/*
 * A routing effect resolved by the name "LorleVo.LongPressedEffect" to a platform implementation.
 * Its two attached properties, Command and CommandParameter, are set on the view the effect is
 * attached to, not on the effect itself. The static Get and Set pairs read and write them on any
 * BindableObject, and both default to null.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace LorleVo.Effects
{
    /// <summary>
    /// Long press on a view: a platform effect named "LorleVo.LongPressedEffect" runs the attached
    /// Command with CommandParameter.
    /// </summary>
    public class LongPressedEffect : RoutingEffect
    {
        public LongPressedEffect() : base("LorleVo.LongPressedEffect")
        {
        }

        public static readonly BindableProperty CommandProperty =
            BindableProperty.CreateAttached("Command", typeof(ICommand), typeof(LongPressedEffect), null);

        public static readonly BindableProperty CommandParameterProperty =
            BindableProperty.CreateAttached("CommandParameter", typeof(object), typeof(LongPressedEffect), null);

        public static ICommand GetCommand(BindableObject view) => (ICommand)view.GetValue(CommandProperty);

        public static void SetCommand(BindableObject view, ICommand value) => view.SetValue(CommandProperty, value);

        public static object GetCommandParameter(BindableObject view) => view.GetValue(CommandParameterProperty);

        public static void SetCommandParameter(BindableObject view, object value) => view.SetValue(CommandParameterProperty, value);
    }
}
