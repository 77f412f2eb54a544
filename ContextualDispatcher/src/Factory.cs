/*
 * Public entry points: CreateDispatcher always starts a new loop task, while Spawn called on a
 * loop thread takes over that thread's loop.
 */
namespace ContextualDispatcher
{
	public static class Factory
	{
		public static IContextualDispatcher CreateDispatcher(string id, IDispatcherProps props)
		{
			return new ContextualDispatcher(id, props);
		}

		public static IContextualDispatcher Spawn(string id, IDispatcherProps props)
		{
			return ContextualDispatcher.Spawn(id, props);
		}
	}
}
