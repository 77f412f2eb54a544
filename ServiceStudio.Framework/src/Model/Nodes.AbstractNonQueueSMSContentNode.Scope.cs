/*
 * Scope support for non-queue SMS content nodes is a cache and an entry type layered on the SMS
 * content node scope classes. Neither adds entries of its own, so a non-queue node's scope holds
 * exactly what the SMS content level builds.
 */
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Model
{
    public static partial class Nodes
    {
        /// <summary>
        /// Abstract node of a non-queue SMS content.
        /// </summary>
        public abstract partial class AbstractNonQueueSMSContentNode : AbstractSMSContentNode, INodeWithScreenActions, IScreenFlowNode
        {
            protected class AbstractNonQueueSMSContentNodeScopeCache : AbstractSMSContentNodeScopeCache
            {
                /// <summary>
                /// Typed view of the base owner field; the cast throws InvalidCastException if that
                /// field holds another kind of object.
                /// </summary>
                private AbstractNonQueueSMSContentNode Owner
                {
                    get { return (AbstractNonQueueSMSContentNode)owner; }
                }

                public AbstractNonQueueSMSContentNodeScopeCache(AbstractNonQueueSMSContentNode owner) : base(owner)
                {
                }

                /// <summary>
                /// This only delegates, so the entries are the base's: the content node entries
                /// followed by the input parameters.
                /// </summary>
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            protected class AbstractNonQueueSMSContentNodeScopeEntry : AbstractSMSContentNodeScopeEntry
            {
                /// <summary>
                /// Typed view of OwnerObject; the cast throws InvalidCastException if the entry's
                /// owner is another kind of object.
                /// </summary>
                private AbstractNonQueueSMSContentNode Owner
                {
                    get { return (AbstractNonQueueSMSContentNode)OwnerObject; }
                }

                public AbstractNonQueueSMSContentNodeScopeEntry(ScopeEntry parent, AbstractObject context, AbstractNonQueueSMSContentNode owner) : base(parent, context, owner)
                {
                }
            }
        }
    }
}
