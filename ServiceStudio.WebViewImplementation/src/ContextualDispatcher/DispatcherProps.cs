using System;
using System.Threading.Tasks;
using Avalonia.Threading;
using ContextualDispatcher;

namespace ServiceStudio.WebViewImplementation.ContextualDispatcher
{
    /// <summary>
    /// The props that the view layer hands to every contextual dispatcher it creates. A frame pushed
    /// from the Avalonia UI thread waits for the dispatcher loop while the UI thread keeps running
    /// its own queue, so that work the loop posts back to the UI thread can still run.
    /// </summary>
    internal sealed class DispatcherProps : IDispatcherProps
    {
        public static readonly DispatcherProps Instance = new DispatcherProps();

        private DispatcherProps()
        {
        }

        public void DoWhilePushingFrame(Action action)
        {
            if (!Dispatcher.UIThread.CheckAccess())
            {
                action();
                return;
            }

            var frame = new DispatcherFrame();
            var task = Task.Run(action);
            task.ContinueWith(_ => frame.Continue = false, TaskScheduler.Default);
            Dispatcher.UIThread.PushFrame(frame);
            task.GetAwaiter().GetResult();
        }
    }
}
