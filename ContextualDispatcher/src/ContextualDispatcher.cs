/*
 * Runs posted work on one long-running task per dispatcher, using a stack of nested frames that
 * each own a blocking queue. Post searches the frames from the top of the stack down and queues a
 * wrapped delegate. The returned task completes with the delegate's result, its exception, or
 * default if the dispatcher is disposed first. Starting a frame on the dispatcher task pushes it
 * and first runs selected pending work of the frame beneath. It then runs a nested event loop,
 * which pops the frame once the frame is stopped and drained. Starting a frame from another thread
 * posts the push instead and waits for it.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace ContextualDispatcher
{
	sealed class ContextualDispatcher : IContextualDispatcher
	{
		/// <summary>
		/// A nesting level of the loop: its queue accepts work until Stop, and the loop keeps
		/// taking from it until the queue is also empty.
		/// </summary>
		private sealed class Frame : IFrame
		{
			public event Action OperationStarted;
			public event Action OperationCompleted;

			private readonly ContextualDispatcher dispatcher;
			private readonly BlockingCollection<FrameAction> queue = new BlockingCollection<FrameAction>();
			/// <summary>
			/// Id of the frame that was current when this one was created; Guid.Empty for the root
			/// frame.
			/// </summary>
			private readonly Guid parentFrameId;
			private readonly FrameProps props;
			private bool isDisposed;

			public Frame(ContextualDispatcher dispatcher, Guid parentFrameId, FrameProps props)
			{
				this.dispatcher = dispatcher;
				this.parentFrameId = parentFrameId;
				this.props = props;
				Id = Guid.NewGuid();
			}

			public void TriggerOperationStarted()
			{
				OperationStarted?.Invoke();
			}

			public void TriggerOperationCompleted()
			{
				OperationCompleted?.Invoke();
			}

			public Guid Id { get; }

			/// <summary>
			/// On the dispatcher task this call blocks in a nested loop until the frame is stopped
			/// and popped.
			/// </summary>
			public void Start()
			{
				dispatcher.PushFrame(this);
			}

			/// <summary>
			/// True only if flushing is enabled and the frame is pushed directly over the frame it
			/// was created from.
			/// </summary>
			public bool ShouldFlushPendingOperations(Guid currentFrameId)
			{
				return props.FlushPendingOperations && parentFrameId == currentFrameId;
			}

			/// <summary>
			/// A post aimed at the parent is also accepted by this child, unless the child pauses
			/// its parent or the post is forced to its exact target frame.
			/// </summary>
			public bool CanQueue(Guid targetFrameId, bool forceRunInSpecifiedFrame)
			{
				if (Id == targetFrameId)
				{
					return true;
				}
				if (forceRunInSpecifiedFrame)
				{
					return false;
				}
				return parentFrameId == targetFrameId && !props.PausesPreviousFrameExecution;
			}

			public bool IsStopped => isDisposed || queue.IsCompleted;

			public bool TryQueueOperation(Action action, FlushableKind flushableLevel)
			{
				// Checking and adding under one lock keeps Stop or Dispose from completing the
				// queue between the check and Add, which would make Add throw.
				lock (this)
				{
					if (!IsAddingCompletedOrStopped)
					{
						queue.Add(new FrameAction() { Action = action, Flushable = flushableLevel, IsCompleted = false });
						return true;
					}
				}

				return false;
			}

			public IEnumerable<FrameAction> GetActionsByFlushableLevel(FlushableKind kind)
			{
				// Returns a snapshot and removes nothing from the queue.
				return queue.Where(e => e.Flushable <= kind).ToArray();
			}

			public bool TryTakeOperation(out FrameAction action, int millisecondsTimeout)
			{
				return queue.TryTake(out action, millisecondsTimeout);
			}

			public void Stop()
			{
				lock (this)
				{
					if (!IsAddingCompletedOrStopped)
					{
						// Further posts are refused, but items already queued still run before
						// IsStopped turns true and the loop pops this frame.
						queue.CompleteAdding();
					}
				}
			}

			public void Dispose()
			{
				lock (this)
				{
					if (!isDisposed)
					{
						queue.Dispose();

						isDisposed = true;
					}
				}
			}

			private bool IsAddingCompletedOrStopped => IsStopped || queue.IsAddingCompleted;
		}

		/// <summary>
		/// Shared by all dispatchers, so ids such as a_1 and a_2 stay distinct within the process.
		/// </summary>
		private static long counter;
		/// <summary>
		/// Set per thread by Run and Spawn; the static loop methods read it on every iteration, so
		/// Spawn can hand a running loop to a new dispatcher.
		/// </summary>
		[ThreadStatic]
		private static ContextualDispatcher currentDispatcher;

		/// <summary>
		/// Cancelled by Dispose, which completes every still-registered posted task with default.
		/// </summary>
		private readonly CancellationTokenSource cts = new CancellationTokenSource();
		/// <summary>
		/// Top is the current frame and bottom is the root; enumeration starts at the top, so Last
		/// and LastOrDefault give the root.
		/// </summary>
		private readonly Stack<Frame> frames = new Stack<Frame>();
		private readonly IDispatcherProps props;

		public ContextualDispatcher(string prefixId, IDispatcherProps props) : this(prefixId, props, null)
		{
			// The private constructor is given no task, so the loop is started here after
			// construction.
			DispatcherTask = StartLoop(this);
		}

		private ContextualDispatcher(string prefixId, IDispatcherProps props, Task dispatcherTask)
		{
			this.props = props;
			DispatcherTask = dispatcherTask;
			Id = prefixId + "_" + Interlocked.Increment(ref counter);
			// Root frame: its parent is Guid.Empty, it pauses nothing and it allows forced
			// flushes.
			frames.Push(new Frame(this, Guid.Empty, new FrameProps(pausesPreviousFrameExecution: false, flushPendingOperations: true)));
			Events.RaiseContextualDispatcherCreated(this);
		}

		public IFrame CreateFrame(FrameProps props)
		{
			return new Frame(this, CurrentFrameId, props);
		}

		/// <summary>
		/// Handlers attach to the root frame only, so they fire only for actions run in the root
		/// frame.
		/// </summary>
		public event Action OperationStarted
		{
			add
			{
				lock(frames)
				{
					var frame = frames.LastOrDefault();
					if (frame != null)
					{
						frame.OperationStarted += value;
					}
				}
			}

			remove
			{
				lock (frames)
				{
					var frame = frames.LastOrDefault();
					if (frame != null)
					{
						frame.OperationStarted -= value;
					}
				}
			}
		}

		public event Action OperationCompleted
		{
			add
			{
				lock (frames)
				{
					var frame = frames.LastOrDefault();
					if (frame != null)
					{
						frame.OperationCompleted += value;
					}
				}
			}

			remove
			{
				lock (frames)
				{
					var frame = frames.LastOrDefault();
					if (frame != null)
					{
						frame.OperationCompleted -= value;
					}
				}
			}
		}
 
        public event Action FramePushed;

		public string Id { get; }

		private Frame GetRootFrame()
		{
			lock (frames)
			{
				return frames.Any() ? frames.Last() : null;
			}
		}

		private Frame GetCurrentFrame()
		{
			lock (frames)
			{
				return frames.Any() ? frames.Peek() : null;
			}
		}

		public Guid RootFrameId => GetRootFrame()?.Id ?? Guid.Empty;

		public Guid CurrentFrameId => GetCurrentFrame()?.Id ?? Guid.Empty;

		public Task DispatcherTask { get; private set; }

		public bool CheckAccess()
		{
			// Task.CurrentId is null outside any task and task ids are never zero, so this is true
			// only inside the dispatcher task.
			return DispatcherTask.Id == (Task.CurrentId ?? 0);
		}

		public Task Post(Action action, Guid frameId, bool isFlushable = false, bool forceRunInSpecifiedFrame = false)
		{
			// Wraps the action as a function that returns null, so both overloads share one path.
			return Post<object>(() => { action(); return null; }, frameId, isFlushable, forceRunInSpecifiedFrame);
		}


		public Task<T> Post<T>(Func<T> func, Guid frameId, bool isFlushable = false, bool forceRunInSpecifiedFrame = false)
		{
			var taskCompletionSource = new TaskCompletionSource<T>();
			// Failures are reported through Events.RaiseUnhandledException; observing them here keeps
			// fire-and-forget posts from being reported again as unobserved task exceptions.
			taskCompletionSource.Task.ContinueWith(t => _ = t.Exception, CancellationToken.None,
				TaskContinuationOptions.OnlyOnFaulted | TaskContinuationOptions.ExecuteSynchronously, TaskScheduler.Default);

			lock (frames)
			{
				// If the dispatcher is disposed before the action runs, the task completes with
				// default(T) instead of staying pending.
				var tokenRegistration = cts.Token.Register(() => taskCompletionSource.SetResult(default(T)));
				// Frames are tried from the top. The first frame whose CanQueue accepts the target
				// and whose queue is open takes the work. If none does, the first open frame from
				// the top takes it regardless of target. The wrapper rethrows after faulting the
				// task, so Execute also reports the exception.
				var frame = frames.FirstOrDefault(f => f.CanQueue(frameId, forceRunInSpecifiedFrame) && f.TryQueueOperation(() =>
				{
					tokenRegistration.Dispose();
					try { taskCompletionSource.SetResult(func()); }
					catch (Exception e) { taskCompletionSource.TrySetException(e); throw; }
				}, GetFlushableLevelForAction(isFlushable, forceRunInSpecifiedFrame))) ?? frames.FirstOrDefault(f => f.TryQueueOperation(() =>
				{
					tokenRegistration.Dispose();
					try { taskCompletionSource.SetResult(func()); }
					catch (Exception e) { taskCompletionSource.TrySetException(e); throw; }
				}, GetFlushableLevelForAction(isFlushable, forceRunInSpecifiedFrame)));
				// No frame accepted the work, so the cancellation callback is released.
				if (frame == null)
				{
					tokenRegistration.Dispose();
				}
			}

			return taskCompletionSource.Task;
		}

		/// <summary>
		/// Forced posts are never flushed; other flushable posts run on any flush, and the rest
		/// only on a forced flush.
		/// </summary>
		private static FlushableKind GetFlushableLevelForAction(bool isFlushable, bool forceRunInSpecifiedFrame)
		{
			if (forceRunInSpecifiedFrame)
				return FlushableKind.NotFlushable;
			return isFlushable ? FlushableKind.Flushable : FlushableKind.FlushableOnForce;
		}

		public int FrameCount => frames.Count;

		private void PushFrame(Frame frame)
		{
			if (CheckAccess())
			{
				// Checked before the push, while the creating frame may still be on top.
				var forceFlushPendingOperations = frame.ShouldFlushPendingOperations(CurrentFrameId);

				lock (frames)
				{
					frames.Push(frame);
				}

				// Runs selected work of the frame now beneath the new one before the new frame
				// starts taking its own work.
				FlushPendingOperations(forceFlushPendingOperations);

				Events.RaiseContextualDispatcherFramePush(this);
				// Blocks until this frame stops; the loop then pops it and control returns here.
				RunEventLoop();
			}
			else
			{
				// Off the dispatcher task, the push is posted to the current frame and the caller
				// blocks until that frame's nested loop ends.
				var currentFrame = GetCurrentFrame();

				if (currentFrame != null)
					props.DoWhilePushingFrame(() => Post(() => PushFrame(frame), currentFrame.Id).Wait());
			}
		}

		private static Task StartLoop(ContextualDispatcher dispatcher)
		{
			return Task.Factory.StartNew(() => Run(dispatcher), TaskCreationOptions.LongRunning);
		}

		private static void Run(ContextualDispatcher dispatcher)
		{
			currentDispatcher = dispatcher;

			RunEventLoop();
		}

		private static void RunEventLoop()
		{
			try
			{
				// FramePushed is raised only for nested loops, not for the root loop started by
				// Run.
				if (currentDispatcher.frames.Count > 1)
				{
					currentDispatcher.FramePushed?.Invoke();
				}
				while (true)
				{
					var currentFrame = currentDispatcher.GetCurrentFrame();
					if (currentFrame == null)
						return;

					if (currentFrame.IsStopped)
						break;

					// An infinite timeout blocks until an item arrives or the queue is completed
					// and empty; in that case it returns false and IsStopped ends the loop.
					if (currentFrame.TryTakeOperation(out var frameAction, -1))
					{
						Execute(currentFrame, frameAction);
					}
				}

				// Pops and disposes the top frame once its loop has stopped.
				lock (currentDispatcher.frames)
				{
					if (currentDispatcher.frames.Any())
					{
						currentDispatcher.frames.Pop().Dispose();
						Events.RaiseContextualDispatcherFramePop(currentDispatcher);
					}
				}
			}
			catch (Exception e)
			{
				// A failure here ends this loop without popping a frame; it is only reported.
				Events.RaiseUnhandledException(e);
			}
		}

		private static void Execute(Frame frame, FrameAction frameAction)
		{
			// Flushed actions stay queued, so the loop skips them here when it takes them later.
			if (frameAction.IsCompleted)
				return;

			try
			{
				frame.TriggerOperationStarted();
				// Marked before running, so an action that throws or re-enters is never run twice.
				frameAction.IsCompleted = true;
				frameAction.Action();
			}
			catch (Exception e)
			{
				Events.RaiseUnhandledException(e);
			}
			finally
			{
				// Raised even when the action throws.
				frame.TriggerOperationCompleted();
			}
		}

		internal static IContextualDispatcher Spawn(string id, IDispatcherProps props)
		{
			// When called on a dispatcher's loop thread, the new dispatcher takes over that
			// thread's running loop and task, and the previous dispatcher gets a new loop task.
			if (currentDispatcher != null)
			{
				var previousDispatcher = currentDispatcher;
				// Sharing the task makes CheckAccess true for the new dispatcher on this thread,
				// and the running loop picks the new dispatcher up on its next iteration.
				currentDispatcher = new ContextualDispatcher(id, props, previousDispatcher.DispatcherTask);
				previousDispatcher.DispatcherTask = StartLoop(previousDispatcher);
				Events.RaiseContextualDispatcherSpawned(previousDispatcher, currentDispatcher);
				return currentDispatcher;
			}

			var dispatcher = new ContextualDispatcher(id, props);
			Events.RaiseContextualDispatcherSpawned(null, dispatcher);
			return dispatcher;
		}

		private void FlushPendingOperations(bool forceFlushPendingOperations)
		{
			// Index 1 is the frame just beneath the newly pushed one.
			var frame = frames.ElementAt(1);
			// The enum is ordered, so a forced flush at FlushableOnForce runs Flushable and
			// FlushableOnForce items, while an unforced flush runs only Flushable items.
			var flushableLevel = forceFlushPendingOperations ? FlushableKind.FlushableOnForce : FlushableKind.Flushable; 

			foreach (var action in frame.GetActionsByFlushableLevel(flushableLevel))
			{
				Execute(frame, action);
			}
		}

		public void Dispose()
		{
			lock(frames)
			{
				// Cancelling completes still-waiting posted tasks with default before their
				// frames' queues are disposed.
				cts.Cancel();

				foreach (var frame in frames)
				{
					// Frames are disposed, not popped, and IsStopped becomes true for each.
					frame.Dispose();
				}
			}

			Events.RaiseContextualDispatcherDisposed(this);
		}
	}
}
