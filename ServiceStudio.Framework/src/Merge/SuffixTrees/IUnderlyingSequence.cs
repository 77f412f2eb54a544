/*
 * Read-only, random-access sequence: a Length plus an int indexer.
 */
namespace ServiceStudio.Merge.SuffixTrees
{
	interface IUnderlyingSequence<ElementType>
	{
		int Length { get; }
		ElementType this[int index] { get; }
	}
}
