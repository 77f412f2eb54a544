/*
 * Extension that reports whether a merge action calls for a change when merging.
 */
using ServiceStudio.Commands;
using ServiceStudio.Expressions;
using ServiceStudio.Merge.LCS;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter;
using BridaNia.Model.Implementation;

namespace ServiceStudio.Merge
{
	public static class MergeActionExtension
	{
		public static bool NeedMergeAction(this MergeAction action)
		{
			// Only these four values count; any other MergeAction value yields false.
			return action == MergeAction.Create || action == MergeAction.Delete || action == MergeAction.Update || action == MergeAction.Merge;
		}
	}
}
