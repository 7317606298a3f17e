// Stand-in for the event plumbing of Prism's behaviours: subscribes a handler to an event found by name.
using System;
using System.Reflection;

namespace Prism.Events
{
    internal static class NamedEvent
    {
        /// <summary>
        /// Adds the handler to the target's event of that name and returns the action that removes it.
        /// </summary>
        internal static Action Subscribe(object target, string eventName, Action<object, EventArgs> handler)
        {
            var eventInfo = target.GetType().GetRuntimeEvent(eventName)
                ?? throw new ArgumentException($"{target.GetType().Name} has no event named '{eventName}'.");
            var eventHandler = Delegate.CreateDelegate(eventInfo.EventHandlerType, handler.Target, handler.GetMethodInfo());
            eventInfo.AddEventHandler(target, eventHandler);
            return () => eventInfo.RemoveEventHandler(target, eventHandler);
        }
    }
}
