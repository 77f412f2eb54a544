/*
 * Process-wide static events that report dispatcher creation, spawning and disposal, frame pushes
 * and pops, and exceptions thrown by posted actions or by a loop. Handlers run synchronously on
 * the thread that raises the event, and each raise method does nothing when no handler is
 * attached.
 */
using System;

namespace ContextualDispatcher
{
	public static class Events
	{
		internal static void RaiseUnhandledException(Exception exception)
		{
			UnhandledException?.Invoke(exception);
		}

		internal static void RaiseContextualDispatcherCreated (IContextualDispatcher dispatcher)
		{
			ContextualDispatcherCreated?.Invoke(dispatcher);
		}

		internal static void RaiseContextualDispatcherDisposed (IContextualDispatcher dispatcher)
		{
			ContextualDispatcherDisposed?.Invoke(dispatcher);
		}

		internal static void RaiseContextualDispatcherSpawned (IContextualDispatcher previousDispatcher, IContextualDispatcher currentDispatcher)
		{
			ContextualDispatcherSpawned?.Invoke(previousDispatcher, currentDispatcher);
		}

		internal static void RaiseContextualDispatcherFramePush (IContextualDispatcher dispatcher)
		{
			ContextualDispatcherFramePush?.Invoke(dispatcher);
		}

		internal static void RaiseContextualDispatcherFramePop (IContextualDispatcher dispatcher)
		{
			ContextualDispatcherFramePop?.Invoke(dispatcher);
		}

		/// <summary>
		/// Receives exceptions from posted actions after their tasks are faulted, and failures that
		/// end a loop.
		/// </summary>
		public static event Action<Exception> UnhandledException;

		public static event Action<IContextualDispatcher> ContextualDispatcherCreated;
		public static event Action<IContextualDispatcher> ContextualDispatcherDisposed;

		/// <summary>
		/// The previous dispatcher is null when Spawn was not called on a loop thread.
		/// </summary>
		public static event Action<IContextualDispatcher, IContextualDispatcher> ContextualDispatcherSpawned;
		public static event Action<IContextualDispatcher> ContextualDispatcherFramePush;
		public static event Action<IContextualDispatcher> ContextualDispatcherFramePop;
	}
}
