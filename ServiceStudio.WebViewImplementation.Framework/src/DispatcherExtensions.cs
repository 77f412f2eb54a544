using System;
using System.Threading.Tasks;
using Avalonia.Threading;

namespace ServiceStudio.WebViewImplementation
{
    /// <summary>
    /// Runs work on the UI thread: AsyncExecuteInUIThread always queues it, ExecuteInUIThread runs it at once on the UI
    /// thread and otherwise waits for it there. Declared where all its callers (the view layer) find it.
    /// </summary>
    public static class DispatcherExtensions
    {
        public static void AsyncExecuteInUIThread(this Dispatcher dispatcher, Action action, DispatcherPriority? priority = null)
        {
            dispatcher.Post(action, priority ?? DispatcherPriority.Normal);
        }

        public static void ExecuteInUIThread(this Dispatcher dispatcher, Action action, DispatcherPriority? priority = null)
        {
            if (dispatcher.CheckAccess())
            {
                action();
                return;
            }
            dispatcher.Invoke(action, priority ?? DispatcherPriority.Send);
        }

        public static T ExecuteInUIThread<T>(this Dispatcher dispatcher, Func<T> func, DispatcherPriority? priority = null)
        {
            if (dispatcher.CheckAccess())
            {
                return func();
            }
            return dispatcher.Invoke(func, priority ?? DispatcherPriority.Send);
        }

        public static Task<T> ExecuteInUIThreadAsync<T>(this Dispatcher dispatcher, Func<T> func, DispatcherPriority? priority = null)
        {
            if (dispatcher.CheckAccess())
            {
                return Task.FromResult(func());
            }
            return dispatcher.InvokeAsync(func, priority ?? DispatcherPriority.Normal).GetTask();
        }

        /// <summary>
        /// Runs the action once on the UI thread after the delay.
        /// </summary>
        public static void DelayedExecute(this Dispatcher dispatcher, Action action, TimeSpan delay)
        {
            dispatcher.Post(() => DispatcherTimer.RunOnce(action, delay));
        }

        /// <summary>
        /// Hands each exception that escapes work run on this dispatcher to the handler, and marks it handled so the
        /// UI thread keeps running.
        /// </summary>
        public static void AddUnhandledExceptionHandler(this Dispatcher dispatcher, Action<Exception> handler)
        {
            dispatcher.UnhandledException += (_, e) =>
            {
                handler(e.Exception);
                e.Handled = true;
            };
        }
    }
}
