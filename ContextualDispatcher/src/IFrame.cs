/*
 * A nested frame: Start pushes it and runs its loop, and Stop closes it to new work.
 */
using System;

namespace ContextualDispatcher
{
	public interface IFrame
	{
		Guid Id { get; }

		void Start();
		void Stop();
	}
}
