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

        private sealed class WeakHandler {
            private readonly WeakReference<object> target;
            private readonly MethodInfo method;

            public WeakHandler(object target, MethodInfo method) {
                this.target = new WeakReference<object>(target);
                this.method = method;
            }

            public void Invoke(object sender, PropertyChangedEventArgs e) {
                if (target.TryGetTarget(out var liveTarget)) {
                    method.Invoke(liveTarget, new[] { sender, e });
                }
            }
        }
    }
}
