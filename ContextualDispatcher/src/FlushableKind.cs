/*
 * Ordered levels, compared with <= when pending work is flushed.
 */
namespace ContextualDispatcher
{
	enum FlushableKind
	{
		Flushable,
		FlushableOnForce,
		NotFlushable
	}
}
