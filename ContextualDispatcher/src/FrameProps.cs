/*
 * Options for a new frame: whether it stops taking posts aimed at its parent, and whether its push
 * forces a flush of the frame beneath.
 */
namespace ContextualDispatcher
{
	public class FrameProps
	{
		public FrameProps(bool pausesPreviousFrameExecution, bool flushPendingOperations)
		{
			PausesPreviousFrameExecution = pausesPreviousFrameExecution;
			FlushPendingOperations = flushPendingOperations;
		}
		public bool PausesPreviousFrameExecution { get; }
		public bool FlushPendingOperations { get; }
	}
}
