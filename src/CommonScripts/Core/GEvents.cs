/*
 * Implements a reflection-based event bus keyed by event class. Subscribe finds an object's
 * [EventHandler] methods that take one parameter and files each under that parameter's type. Call
 * invokes every live handler for an exact event type and returns the last result. ActionEvent and
 * FuncEvent give each event class static Call helpers, and FuncEvent casts the returned value.
 * EventDescription decides whether an unhandled event is logged as an error.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;
using Object = UnityEngine.Object;

namespace GEvents
{
    public enum HandlerRequirementType
    {
        Required,
        NotRequired,
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class EventDescriptionAttribute : Attribute
    {
        public HandlerRequirementType HandlerRequirement;
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class EventHandlerAttribute : Attribute
    {
    }

    public static class EventBus
    {
        private class Handler
        {
            public object Target;
            public MethodInfo Method;
        }

        /// <summary>
        /// Handlers are stored per exact parameter type, and Call looks up the exact event type, so
        /// a handler for a base event class gets no derived events.
        /// </summary>
        private static readonly Dictionary<Type, List<Handler>> m_handlers = new Dictionary<Type, List<Handler>>();

        public static void Subscribe(object target)
        {
            // DeclaredOnly plus the walk up BaseType visits each level's methods once, and it
            // includes private methods of base classes, which GetMethods on the derived type would
            // not return.
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                foreach (var method in type.GetMethods(flags))
                {
                    var parameters = method.GetParameters();
                    if (parameters.Length != 1 || !method.IsDefined(typeof(EventHandlerAttribute), false))
                    {
                        continue;
                    }

                    List<Handler> list;
                    if (!m_handlers.TryGetValue(parameters[0].ParameterType, out list))
                    {
                        list = new List<Handler>();
                        m_handlers.Add(parameters[0].ParameterType, list);
                    }

                    // Skips a target and method that are already listed, so calling Subscribe
                    // again for the same object adds nothing.
                    if (!list.Exists(h => ReferenceEquals(h.Target, target) && h.Method == method))
                    {
                        list.Add(new Handler { Target = target, Method = method });
                    }
                }
            }
        }

        public static void Unsubscribe(object target)
        {
            foreach (var list in m_handlers.Values)
            {
                list.RemoveAll(h => ReferenceEquals(h.Target, target));
            }
        }

        public static object Call(Type eventType, object ev)
        {
            object result = null;
            var handled = false;

            List<Handler> list;
            if (m_handlers.TryGetValue(eventType, out list))
            {
                foreach (var handler in list.ToArray())
                {
                    // Destroyed Unity objects compare equal to null, so their stale entries are
                    // skipped rather than invoked, and they do not count as handling the event.
                    if (handler.Target is Object && (Object)handler.Target == null)
                    {
                        continue;
                    }

                    handled = true;
                    try
                    {
                        // Each handler overwrites result, so the caller gets the last one's return
                        // value; void handlers give null.
                        result = handler.Method.Invoke(handler.Target, new[] { ev });
                    }
                    catch (TargetInvocationException e)
                    {
                        // Rethrows the handler's own exception with its original stack trace
                        // instead of the reflection wrapper; later handlers in the list do not
                        // run.
                        ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                    }
                }
            }

            if (!handled)
            {
                // Only events marked Required log an error; events without the attribute and
                // NotRequired ones stay silent.
                var description = (EventDescriptionAttribute)Attribute.GetCustomAttribute(eventType, typeof(EventDescriptionAttribute));
                if (description != null && description.HandlerRequirement == HandlerRequirementType.Required)
                {
                    Debug.LogError(Logs.Fmt("No handler for event {0}", eventType.Name));
                }
            }

            return result;
        }
    }

    public abstract class ActionEvent<T> where T : ActionEvent<T>, new()
    {
        public static void Call(T ev)
        {
            EventBus.Call(typeof(T), ev);
        }

        public static void Call()
        {
            Call(new T());
        }
    }

    public abstract class FuncEvent<TEvent, TResult> where TEvent : FuncEvent<TEvent, TResult>, new()
    {
        public static TResult Call(TEvent ev)
        {
            var result = EventBus.Call(typeof(TEvent), ev);
            // A null result, as when no handler ran, becomes default(TResult); for example
            // GetProgressInfo with no handler returns null.
            return result == null ? default(TResult) : (TResult)result;
        }

        public static TResult Call()
        {
            return Call(new TEvent());
        }
    }
}
