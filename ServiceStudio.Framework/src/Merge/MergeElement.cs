/*
 * Abstract base for merge elements: subclasses report merge-unit status, readiness, merged state
 * and the chosen MergeAction, and supply their match.
 */
using ServiceStudio.Commands;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Merge
{
	public abstract partial class MergeElement : ICommandTarget
	{
        internal abstract global::ServiceStudio.Model.ESpace GetOwnerESpace();
		public abstract bool IsMergeUnit { get; }
		public abstract bool IsHiddenMergeUnit { get; }
		public abstract bool IsReferenceMergeUnit { get; }
		public abstract Match MergeUnit { get; }
		public abstract bool HasMergedText { get; }
		public abstract bool IsReadyToMerge { get; }
		public abstract bool IsMerged { get; }
		public abstract MergeAction MergeAction { get; set; }

		public abstract Match GetMatch();

		/// <summary>
		/// Explicit implementation, so OwnerESpace is visible only through ICommandTarget; it
		/// forwards to the internal abstract GetOwnerESpace.
		/// </summary>
		ESpace ICommandTarget.OwnerESpace { get { return GetOwnerESpace(); } }
	}
}
