// Stand-in for CommunityToolkit.Maui (not served by the package registry): UseMauiCommunityToolkit,
// the toolkit XAML namespace and EventToCommandBehavior, the only members the app uses.
using System.Reflection;
using System.Windows.Input;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/dotnet/2022/maui/toolkit", "CommunityToolkit.Maui.Behaviors")]

namespace CommunityToolkit.Maui
{
    public static class AppBuilderExtensions
    {
        /// <summary>
        /// Does no setup and hands the builder back unchanged, whereas the toolkit's method
        /// registers its services and handlers.
        /// </summary>
        public static MauiAppBuilder UseMauiCommunityToolkit(this MauiAppBuilder builder) => builder;
    }
}

namespace CommunityToolkit.Maui.Behaviors
{
    /// <summary>Runs Command when the attached view raises the event named EventName.</summary>
    public class EventToCommandBehavior : Behavior<VisualElement>
    {
        /// <summary>
        /// This property has no change callback, so setting EventName after the behavior is
        /// attached keeps the old handler in place; the toolkit's property registers the event
        /// again when EventName changes.
        /// </summary>
        public static readonly BindableProperty EventNameProperty =
            BindableProperty.Create(nameof(EventName), typeof(string), typeof(EventToCommandBehavior));
        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(EventToCommandBehavior));
        public static readonly BindableProperty CommandParameterProperty =
            BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(EventToCommandBehavior));
        public static readonly BindableProperty EventArgsConverterProperty =
            BindableProperty.Create(nameof(EventArgsConverter), typeof(IValueConverter), typeof(EventToCommandBehavior));

        readonly MethodInfo handlerMethod = typeof(EventToCommandBehavior).GetMethod(nameof(OnTriggerHandled), BindingFlags.Instance | BindingFlags.NonPublic)!;
        EventInfo? eventInfo;
        Delegate? handler;

        public string? EventName { get => (string?)GetValue(EventNameProperty); set => SetValue(EventNameProperty, value); }
        public ICommand? Command { get => (ICommand?)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public object? CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
        public IValueConverter? EventArgsConverter { get => (IValueConverter?)GetValue(EventArgsConverterProperty); set => SetValue(EventArgsConverterProperty, value); }

        protected override void OnAttachedTo(VisualElement bindable)
        {
            base.OnAttachedTo(bindable);
            SetBinding(BindingContextProperty, new Binding(nameof(BindingContext), source: bindable));
            // A null or empty EventName throws here, while the toolkit returns without hooking any
            // event.
            eventInfo = bindable.GetType().GetRuntimeEvent(EventName ?? string.Empty)
                ?? throw new ArgumentException($"{nameof(EventToCommandBehavior)}: no event named '{EventName}'");
            handler = handlerMethod.CreateDelegate(eventInfo.EventHandlerType!, this);
            eventInfo.AddEventHandler(bindable, handler);
        }

        protected override void OnDetachingFrom(VisualElement bindable)
        {
            eventInfo?.RemoveEventHandler(bindable, handler);
            RemoveBinding(BindingContextProperty);
            base.OnDetachingFrom(bindable);
        }

        protected virtual void OnTriggerHandled(object? sender = null, object? eventArgs = null)
        {
            var parameter = CommandParameter ?? EventArgsConverter?.Convert(eventArgs, typeof(object), null, null!);
            if (Command?.CanExecute(parameter) == true)
                Command.Execute(parameter);
        }
    }

    /// <summary>Passes the event's arguments of type TType when no parameter or converter is set.</summary>
    public sealed class EventToCommandBehavior<TType> : EventToCommandBehavior
    {
        protected override void OnTriggerHandled(object? sender = null, object? eventArgs = null)
        {
            var parameter = CommandParameter ?? EventArgsConverter?.Convert(eventArgs, typeof(object), null, null!) ?? eventArgs;
            if (parameter is not TType)
                parameter = default(TType);
            if (Command?.CanExecute(parameter) == true)
                Command.Execute(parameter);
        }
    }
}
