using System;

namespace ServiceStudio.WebViewImplementation.Framework.Tooltip
{
    /// <summary>
    /// Provides singleton static instance to TooltipService
    /// </summary>
    public static class TooltipServiceProvider
    {
        private static readonly object Locker = new object();
        private static ITooltipService instance;
        private static Func<ITooltipService> constructor;

        public static ITooltipService Instance
        {
            get
            {
                lock (Locker)
                {
                    // The first read after SetInstance builds the service and clears the factory,
                    // so later reads return that same instance. Before any SetInstance, this
                    // returns null.
                    if (constructor != null)
                    {
                        instance = constructor();
                        constructor = null;
                    }
                    return instance;
                }
            }
        }

        /// <summary>
        /// Allows to set the provided constructor which will be called once by the first request to Instance variable
        /// </summary>
        /// <param name="ctor">Constructor which instantiates tooltips</param>
        public static void SetInstance(Func<ITooltip> ctor)
        {
            lock (Locker)
            {
                // Only the factory is stored. Calling this again replaces the instance on the next
                // read.
                constructor = () => new TooltipService(ctor);
            }
        }
    }
}
