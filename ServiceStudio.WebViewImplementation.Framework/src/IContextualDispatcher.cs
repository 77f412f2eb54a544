using System;
using System.Threading.Tasks;

namespace ServiceStudio.WebViewImplementation.Framework
{
    /// <summary>
    /// A control context within the dispatcher; actions are posted against a frame's Id.
    /// </summary>
    public interface IContextualDispatcherFrame
    {
        /// <summary>
        /// Unique ID that identifies the current frame with the dispatcher
        /// </summary>
        Guid Id { get; }

        /// <summary>
        /// Method to push the frame to the top of the stack
        /// </summary>
        void Push();

        /// <summary>
        /// Method to stop the frame, by removing it from the stack
        /// </summary>
        void Stop();
    }

    /// <summary>
    /// Represents a contextual dispatcher - the object managing the threads, executing asychronous actions, tracking operations and keeping track of control contexts (frames)
    /// </summary>
    public interface IContextualDispatcher : IDisposable
    {
        /// <summary>
        /// Posts an action to the dispatcher's queue
        /// </summary>
        /// <param name="action">The action to execute</param>
        /// <param name="frameId">The control frame identifier for the action to be executed in</param>
        /// <param name="isFlushable">When false this action will be executed even when the control doesn't belong to the top frame; True allows in-fly actions to be stopped</param>
        Task Post(Action action, Guid frameId, bool isFlushable = false);

        /// <summary>
        /// Posts a function to the dispatcher's queue
        /// </summary>
        /// <typeparam name="T">Type of the expected returning value</typeparam>
        /// <param name="action">The action to execute</param>
        /// <param name="frameId">The control frame identifier for the action to be executed in</param>
        /// <param name="isFlushable">When false this action will be executed even when the control doesn't belong to the top frame; True allows in-fly actions to be stopped</param>
        /// <returns>The task that allows to retrieve the result when complete</returns>
        Task<T?> Post<T>(Func<T> action, Guid frameId, bool isFlushable = false);

        /// <summary>
        /// An operation has started in some control
        /// </summary>
        event Action? OperationStarted;

        /// <summary>
        /// Last operation has completed in some control
        /// </summary>
        event Action? OperationCompleted;

        /// <summary>
        /// Creates a new dispatcher frame
        /// </summary>
        /// <param name="pausesPreviousFrameExecution">When false all previous frames are stopped from being executed and when the current frame is pushed to the top it signals the destruction of all previous frames; True the previous frames continue to run</param>
        /// <returns>The newly created frame</returns>
        IContextualDispatcherFrame CreateFrame(bool pausesPreviousFrameExecution);

        /// <summary>
        /// Current amount of frames created (including the one being currently processed)
        /// </summary>
        int FrameCount { get; }

        /// <summary>
        /// Identifier of the current frame being processed (that is, the top-level context for the tasks being processed in the dispatcher's queue)
        /// </summary>
        Guid CurrentFrameId { get; }
        /// <summary>
        /// Whether the calling thread may access the dispatcher directly.
        /// </summary>
        bool CheckAccess();
    }
}
