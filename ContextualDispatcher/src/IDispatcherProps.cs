/*
 * Host hook that wraps the blocking wait when a frame is started off the dispatcher task.
 */
using System;

namespace ContextualDispatcher
{
	public interface IDispatcherProps
	{
		void DoWhilePushingFrame(Action action);
	}
}
