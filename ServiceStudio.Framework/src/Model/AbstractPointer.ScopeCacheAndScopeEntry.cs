/*
 * Provides the scope-cache and scope-entry types for AbstractPointer nodes. Each is a thin
 * subclass of its AbstractNode counterpart that casts the stored owner back to AbstractPointer.
 * The cache's AddEntries only defers to the base, so a pointer contributes the same entries an
 * ordinary node does.
 */
using BridaNia.ObjectKeys;
using ServiceStudio.Merge;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Import;
using BridaNia.Model.Implementation;
using Action = System.Action;

namespace ServiceStudio.Model
{
	public static partial class ScriptNodes
	{
		public abstract partial class AbstractPointer : AbstractNode
		{
			protected partial class AbstractPointerScopeCache : AbstractNode.AbstractNodeScopeCache
			{
				private AbstractPointer Owner
				{
					// The cast holds because the only constructor passes an AbstractPointer to the
					// base.
					get { return (AbstractPointer)owner; }
				}

				public AbstractPointerScopeCache(AbstractPointer owner)
					: base(owner)
				{ }


				protected override void AddEntries()
				{
					base.AddEntries();
				}
			}
			protected partial class AbstractPointerScopeEntry : AbstractNode.AbstractNodeScopeEntry
			{
				private AbstractPointer Owner
				{
					get { return (AbstractPointer)OwnerObject; }
				}

				public AbstractPointerScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, AbstractPointer owner)
					: base(parent, context, owner)
				{ }
			}
		}
	}
}
