/*
 * Connects a named event on a view to an ICommand. On attach, it finds the event by reflection,
 * turns OnEvent into a delegate of that event's handler type and subscribes it. Detach removes the
 * same delegate and clears the state.
 */
using System;
using System.Reflection;
using System.Windows.Input;
using Xamarin.Forms;

namespace LorleVo.Behavior
{
    /// <summary>
    /// Runs Command with CommandParameter when the view raises the event named EventName. The
    /// behaviour takes the view's binding context, so its bindings resolve against the page's.
    /// </summary>
    public class EventToCommandBehavior : Behavior<View>
    {
        public static readonly BindableProperty EventNameProperty =
            BindableProperty.Create(nameof(EventName), typeof(string), typeof(EventToCommandBehavior), null);

        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(EventToCommandBehavior), null);

        public static readonly BindableProperty CommandParameterProperty =
            BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(EventToCommandBehavior), null);

        /// <summary>
        /// Kept from attach so that context updates and detach act on the same view, event and
        /// delegate.
        /// </summary>
        private View view;
        private EventInfo eventInfo;
        private Delegate handler;

        public string EventName
        {
            get => (string)GetValue(EventNameProperty);
            set => SetValue(EventNameProperty, value);
        }

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }

        protected override void OnAttachedTo(View bindable)
        {
            base.OnAttachedTo(bindable);
            view = bindable;
            BindingContext = bindable.BindingContext;
            bindable.BindingContextChanged += OnViewBindingContextChanged;

            // EventName must be set before attaching; a name that the view's type does not have
            // throws ArgumentException.
            eventInfo = bindable.GetType().GetRuntimeEvent(EventName)
                ?? throw new ArgumentException($"{bindable.GetType().Name} has no event '{EventName}'");
            // CreateDelegate accepts a handler type such as EventHandler<TextChangedEventArgs>
            // because its arguments derive from EventArgs, which is what OnEvent takes.
            handler = typeof(EventToCommandBehavior).GetTypeInfo().GetDeclaredMethod(nameof(OnEvent))
                .CreateDelegate(eventInfo.EventHandlerType, this);
            eventInfo.AddEventHandler(bindable, handler);
        }

        protected override void OnDetachingFrom(View bindable)
        {
            // The null check covers a detach after an attach that threw before eventInfo was set.
            eventInfo?.RemoveEventHandler(bindable, handler);
            bindable.BindingContextChanged -= OnViewBindingContextChanged;
            BindingContext = null;
            view = null;
            base.OnDetachingFrom(bindable);
        }

        private void OnViewBindingContextChanged(object sender, EventArgs e)
        {
            BindingContext = view.BindingContext;
        }

        private void OnEvent(object sender, EventArgs e)
        {
            // Executes only when CanExecute returns true; with no Command, nothing happens.
            if (Command?.CanExecute(CommandParameter) == true)
            {
                Command.Execute(CommandParameter);
            }
        }
    }
}
