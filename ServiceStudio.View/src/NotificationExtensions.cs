/*
 * Subscribes callbacks to one named property of an INotifyPropertyChanged object, given as a
 * lambda such as x => x.Name. Each Add method turns the lambda into a name with GetPropertySymbol,
 * wraps name and callback in a handler object, attaches that object's Handler to PropertyChanged
 * and returns the object as the token its Remove method needs. The context variant also takes a
 * function whose result is passed to the callback. A token must go back to the Remove method of
 * the variant that created it.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using BridaNia.FrameworkExtensions;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.View
{
    /// <summary>
    /// Combination of Lambda expressions with property changed handlers that can also pass an argument.
    /// </summary>
    public static class NotificationExtensions
    {
        #region Notification
        /// <summary>
        /// Marked as non-user code, so the debugger steps over it.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public static INotificationHandler AddOnPropertyChanged<T, R>
            (this T obj, Expression<Func<T, R>> propertyGetter, Action handler) where T : INotifyPropertyChanged
        {
            // NotificationHandler should be garbage collected when event is removed (when obj gets garbage collected)
            var wr = new NotificationHandler(obj.GetPropertySymbol(propertyGetter), handler);
            // Handler yields a new delegate on each read, but delegates over the same method and
            // target compare equal, so the later removal with a fresh delegate still detaches this
            // one.
            obj.PropertyChanged += wr.Handler;
            return wr;
        }

        /// <summary>
        /// Event remover.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public static void RemoveOnPropertyChanged<T>(this T obj, INotificationHandler handler)
            where T : INotifyPropertyChanged
        {
            // A token from the context variant, or any other INotificationHandler, fails this cast
            // with InvalidCastException.
            var handlerObject = (NotificationHandler)handler;
            obj.PropertyChanged -= handlerObject.Handler;
        }
        #endregion

        #region Extended Notification using Context
        [System.Diagnostics.DebuggerNonUserCode]
        public static INotificationHandler AddOnPropertyChangedWithContext<T, R, Context>
            (this T obj, Expression<Func<T, R>> propertyGetter, Action<Context> handler, Func<Context> contextFunc) where T : INotifyPropertyChanged
        {
            // NotificationHandler should be garbage collected when event is removed (when obj gets garbage collected)
            var wr = new NotificationHandlerWithContext<Context>(obj.GetPropertySymbol(propertyGetter), handler, contextFunc);
            obj.PropertyChanged += wr.Handler;
            return wr;
        }

        /// <summary>
        /// Event remover.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public static void RemoveOnPropertyChangedWithContext<T, Context>(this T obj, INotificationHandler handler)
            where T : INotifyPropertyChanged
        {
            // Context must be the same type argument used when adding; otherwise this cast fails
            // with InvalidCastException.
            var handlerObject = (NotificationHandlerWithContext<Context>)handler;
            obj.PropertyChanged -= handlerObject.Handler;
        }
        #endregion
    }

    /// <summary>
    /// On property changed notification handler without context..
    /// </summary>
    class NotificationHandler : INotificationHandler
    {
        private readonly Pair<string, Action> key;

        public NotificationHandler(String propertyName, Action handler)
        {
            key = Pair.Create<String, Action>(propertyName, handler);
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a notification carrying exactly the stored name, compared with string equality,
            // runs the callback.
            if (e.PropertyName == key.First)
            {
                key.Second();
            }
        }

        public PropertyChangedEventHandler Handler
        {
            get
            {
                return new PropertyChangedEventHandler(OnPropertyChanged);
            }
        }
    }

    /// <summary>
    /// Handler for the extended context version of Property Changed.
    /// </summary>
    class NotificationHandlerWithContext<Context> : INotificationHandler
    {
        private readonly Pair<string, Action<Context>> key;
        private readonly Func<Context> contextFunc;
        public NotificationHandlerWithContext(String propertyName, Action<Context> handler, Func<Context> contextFunc)
        {
            key = Pair.Create<String, Action<Context>>(propertyName, handler);
            this.contextFunc = contextFunc;
        }
        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == key.First)
            {
                // The context function runs at each matching notification rather than at
                // subscription, so the callback gets the context current at the time of the
                // change.
                key.Second(contextFunc());
            }
        }
        public PropertyChangedEventHandler Handler
        {
            get
            {
                return new PropertyChangedEventHandler(OnPropertyChanged);
            }
        }
    }
}
