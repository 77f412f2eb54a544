/*
 * A queued delegate, its flush level, and whether it has already run.
 */
using System;

namespace ContextualDispatcher
{
	internal class FrameAction
	{
		public Action Action { get; set; }
		public FlushableKind Flushable { get; set; }
		public bool IsCompleted { get; set; }
	}
}
