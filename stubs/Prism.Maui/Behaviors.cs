// Stand-in for Prism (Prism.Maui): EventToCommandBehavior, written from the project's callers.
using System.Globalization;
using System.Reflection;
using System.Windows.Input;
using Microsoft.Maui.Controls;

namespace Prism.Behaviors
{
    /// <summary>
    /// Runs <see cref="Command"/> when the attached element raises the event named
    /// <see cref="EventName"/>; the command parameter is the event's arguments, passed through
    /// <see cref="EventArgsConverter"/> when one is set. The behavior takes the element's binding context.
    /// </summary>
    public class EventToCommandBehavior : Behavior<VisualElement>
    {
        public static readonly BindableProperty EventNameProperty =
            BindableProperty.Create(nameof(EventName), typeof(string), typeof(EventToCommandBehavior));

        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(EventToCommandBehavior));

        public static readonly BindableProperty EventArgsConverterProperty =
            BindableProperty.Create(nameof(EventArgsConverter), typeof(IValueConverter), typeof(EventToCommandBehavior));

        private VisualElement associatedObject;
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

        public IValueConverter EventArgsConverter
        {
            get => (IValueConverter)GetValue(EventArgsConverterProperty);
            set => SetValue(EventArgsConverterProperty, value);
        }

        protected override void OnAttachedTo(VisualElement bindable)
        {
            base.OnAttachedTo(bindable);
            associatedObject = bindable;
            BindingContext = bindable.BindingContext;
            bindable.BindingContextChanged += OnBindingContextChanged;

            eventInfo = bindable.GetType().GetRuntimeEvents().FirstOrDefault(e => e.Name == EventName)
                ?? throw new ArgumentException($"{nameof(EventToCommandBehavior)}: {bindable.GetType().Name} has no event '{EventName}'.");
            var invoke = eventInfo.EventHandlerType.GetMethod("Invoke");
            var parameters = invoke.GetParameters()
                .Select(p => System.Linq.Expressions.Expression.Parameter(p.ParameterType, p.Name))
                .ToArray();
            var body = System.Linq.Expressions.Expression.Call(
                System.Linq.Expressions.Expression.Constant(this),
                typeof(EventToCommandBehavior).GetMethod(nameof(OnEventRaised), BindingFlags.Instance | BindingFlags.NonPublic),
                parameters.Length > 1
                    ? System.Linq.Expressions.Expression.Convert(parameters[1], typeof(object))
                    : (System.Linq.Expressions.Expression)System.Linq.Expressions.Expression.Constant(null));
            handler = System.Linq.Expressions.Expression.Lambda(eventInfo.EventHandlerType, body, parameters).Compile();
            eventInfo.AddEventHandler(bindable, handler);
        }

        protected override void OnDetachingFrom(VisualElement bindable)
        {
            if (eventInfo != null && handler != null)
            {
                eventInfo.RemoveEventHandler(bindable, handler);
            }

            bindable.BindingContextChanged -= OnBindingContextChanged;
            associatedObject = null;
            eventInfo = null;
            handler = null;
            base.OnDetachingFrom(bindable);
        }

        private void OnBindingContextChanged(object sender, EventArgs e)
        {
            BindingContext = associatedObject?.BindingContext;
        }

        private void OnEventRaised(object eventArgs)
        {
            var command = Command;
            if (command == null)
            {
                return;
            }

            // Unlike Prism, this stub has no CommandParameter, EventArgsConverterParameter or
            // EventArgsParameterPath. Prism passes CommandParameter when it is set and gives the
            // converter its parameter; here the converter always gets null as its parameter, and
            // the command gets the event's arguments or their converted value.
            var parameter = EventArgsConverter != null
                ? EventArgsConverter.Convert(eventArgs, typeof(object), null, CultureInfo.CurrentUICulture)
                : eventArgs;

            if (command.CanExecute(parameter))
            {
                command.Execute(parameter);
            }
        }
    }
}
