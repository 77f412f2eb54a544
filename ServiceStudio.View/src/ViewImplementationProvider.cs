using System;

namespace ServiceStudio.View
{
    /// <summary>
    /// Holds the view implementation of the process (the UI factory that the presenters call through
    /// Instance), set at start with SetInstance, and the flag and events of the UI's start.
    /// </summary>
    public static class ViewImplementationProvider
    {
        private static readonly object Locker = new object();
        private static IViewImplementationProvider instance;
        private static Func<IViewImplementationProvider> constructor;

        /// <summary>
        /// Runs the pending constructor once, on the first read after SetInstance, and keeps its result.
        /// </summary>
        public static IViewImplementationProvider Instance
        {
            get
            {
                lock (Locker)
                {
                    if (constructor != null)
                    {
                        instance = constructor();
                        constructor = null;
                    }
                    return instance;
                }
            }
        }

        public static void SetInstance(Func<IViewImplementationProvider> ctor)
        {
            lock (Locker)
            {
                constructor = ctor;
            }
        }

        /// <summary>
        /// Set by the view implementation while its UI runs (between its Start and Stop).
        /// </summary>
        public static bool HasStarted { get; set; }

        /// <summary>
        /// Raised by the view implementation when its UI starts.
        /// </summary>
        public static event Action Starting;

        /// <summary>
        /// Raised for each exception that the UI threads did not handle.
        /// </summary>
        public static event Action<Exception> UnhandledException;

        public static void RaiseStarting()
        {
            Starting?.Invoke();
        }

        /// <summary>
        /// Hands an exception that the UI did not handle to the UnhandledException listeners.
        /// </summary>
        public static void TriggerUnhandledExceptionEventHandler(Exception exception)
        {
            UnhandledException?.Invoke(exception);
        }
    }
}
