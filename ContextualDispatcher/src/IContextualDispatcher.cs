/*
 * Contract for posting work to frames by id, creating nested frames and checking whether the
 * caller is on the dispatcher task; disposal completes outstanding posts with default.
 */
using System;
using System.Threading.Tasks;

namespace ContextualDispatcher
{
	public interface IContextualDispatcher : IDisposable
	{
		string Id { get; }
		Task DispatcherTask { get; }

		Guid RootFrameId { get; }
		Guid CurrentFrameId { get; }

		event Action OperationStarted;
		event Action OperationCompleted;

		Task Post(Action action, Guid frameId, bool isFlushable = false, bool forceRunInSpecifiedFrame = false);
		Task<T> Post<T>(Func<T> func, Guid frameId, bool isFlushable = false, bool forceRunInSpecifiedFrame = false);

		IFrame CreateFrame(FrameProps props);

		bool CheckAccess();
	}
}
