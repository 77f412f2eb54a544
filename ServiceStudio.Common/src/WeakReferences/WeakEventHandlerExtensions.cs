using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace ServiceStudio.Common.WeakReferences {
    /// <summary>
    /// Event handlers that do not keep their subscriber alive: the handler's target is held through a weak reference,
    /// and once it is collected the handler does nothing.
    /// </summary>
    public static class WeakEventHandlerExtensions {
        private static readonly ConditionalWeakTable<object, Dictionary<MethodInfo, PropertyChangedEventHandler>> Handlers = new();

        /// <summary>
        /// The weak form of the handler. The same target and method always give the same delegate, so the handler can
        /// be removed with `-= handler.Weak()` after being added with `+= handler.Weak()`. A static handler holds no
        /// target and is returned as it is.
        /// </summary>
        public static PropertyChangedEventHandler Weak(this PropertyChangedEventHandler handler) {
            if (handler?.Target == null) {
                return handler;
            }
            var byMethod = Handlers.GetOrCreateValue(handler.Target);
            lock (byMethod) {
                if (!byMethod.TryGetValue(handler.Method, out var weakHandler)) {
                    weakHandler = new WeakHandler(handler.Target, handler.Method).Invoke;
                    byMethod.Add(handler.Method, weakHandler);
                }
                return weakHandler;
            }
        }

        private static readonly ConditionalWeakTable<object, Dictionary<MethodInfo, Delegate>> ActionHandlers = new();

        /// <summary>
        /// The weak form of the action, as for <see cref="Weak(PropertyChangedEventHandler)"/>.
        /// </summary>
        public static Action Weak(this Action handler) {
            return (Action)GetWeak(handler, weak => new Action(() => weak.Call()));
        }

        /// <summary>
        /// The weak form of the action, as for <see cref="Weak(PropertyChangedEventHandler)"/>.
        /// </summary>
        public static Action<T> Weak<T>(this Action<T> handler) {
            return (Action<T>)GetWeak(handler, weak => new Action<T>(argument => weak.Call(argument)));
        }

        /// <summary>
        /// The weak form of the action, as for <see cref="Weak(PropertyChangedEventHandler)"/>.
        /// </summary>
        public static Action<T1, T2> Weak<T1, T2>(this Action<T1, T2> handler) {
            return (Action<T1, T2>)GetWeak(handler, weak => new Action<T1, T2>((first, second) => weak.Call(first, second)));
        }

        private static Delegate GetWeak(Delegate handler, Func<WeakHandler, Delegate> create) {
            if (handler?.Target == null) {
                return handler;
            }
            var byMethod = ActionHandlers.GetOrCreateValue(handler.Target);
            lock (byMethod) {
                if (!byMethod.TryGetValue(handler.Method, out var weakHandler)) {
                    weakHandler = create(new WeakHandler(handler.Target, handler.Method));
                    byMethod.Add(handler.Method, weakHandler);
                }
                return weakHandler;
            }
        }

        private sealed class WeakHandler {
            private readonly WeakReference<object> target;
            private readonly MethodInfo method;

            public WeakHandler(object target, MethodInfo method) {
                this.target = new WeakReference<object>(target);
                this.method = method;
            }

            public void Invoke(object sender, PropertyChangedEventArgs e) {
                Call(sender, e);
            }

            public void Call(params object[] arguments) {
                if (target.TryGetTarget(out var liveTarget)) {
                    method.Invoke(liveTarget, arguments);
                }
            }
        }
    }
}
