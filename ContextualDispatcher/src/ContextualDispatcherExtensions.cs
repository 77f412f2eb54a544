/*
 * Helpers that run an action on a dispatcher, either in its current frame or forced into its root
 * frame. They run the action inline when already on the dispatcher task, or else post it and
 * optionally block until the posted task finishes.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;

namespace ContextualDispatcher
{
	public static class ContextualDispatcherExtensions
	{
		[DebuggerNonUserCode]
		public static void ExecuteInContext(this IContextualDispatcher contextualDispatcher, Action action, bool executeSynchronously, bool forceRunInRootFrame)
		{
			// Running inline needs both conditions: being on the dispatcher task and asking for
			// synchronous execution; otherwise the action is posted.
			if (contextualDispatcher.CheckAccess() && executeSynchronously)
			{
				action();
			}
			else
			{
				var task = contextualDispatcher.ExecuteInContext(action, forceRunInRootFrame);

				if (executeSynchronously)
				{
					// Wait rethrows a failure of the action wrapped in an AggregateException.
					task.Wait();
				}
			}
		}

		[DebuggerNonUserCode]
		public static Task ExecuteInContext(this IContextualDispatcher contextualDispatcher, Action action, bool forceRunInRootFrame)
		{
			return contextualDispatcher.Post(action, forceRunInRootFrame ? contextualDispatcher.RootFrameId : contextualDispatcher.CurrentFrameId, forceRunInSpecifiedFrame: forceRunInRootFrame);
		}
	}
}
