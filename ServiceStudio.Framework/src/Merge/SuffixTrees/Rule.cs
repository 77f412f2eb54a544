/*
 * Codes one to five for suffix-tree extension cases, with zero meaning not yet set.
 */
namespace ServiceStudio.Merge.SuffixTrees
{
	enum Rule
	{
		NotInitialized = 0,

		Rule1_EndedUpAtALeaf = 1,
		Rule2_NeedToExtendAnInternalNode = 2,
		Rule3_WouldSplitAnEdge = 3,
		Rule4_EndedUpInTheMiddleOfAnEdge = 4,
		Rule5_EndedUpAtAnInternalNode = 5
	}
}
