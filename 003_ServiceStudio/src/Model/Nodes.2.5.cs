using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using System.Collections.Generic;

namespace ServiceStudio.Model
{
    public static partial class Nodes
    {
        /// <summary>
        /// Abstract node of a queue SMS content.
        /// </summary>
        public abstract partial class AbstractQueueSMSContentNode : AbstractSMSContentNode
        {
            /// <summary>
            /// Scope cache for queue SMS content, which is isolated from the surrounding scope and
            /// exposes no collection entries.
            /// </summary>
            protected class AbstractQueueSMSContentNodeScopeCache : AbstractSMSContentNodeScopeCache
            {
                private AbstractQueueSMSContentNode Owner
                {
                    get { return (AbstractQueueSMSContentNode)owner; }
                }

                public AbstractQueueSMSContentNodeScopeCache(AbstractQueueSMSContentNode owner) : base(owner)
                {
                }

                protected override void AddEntries()
                {
                    base.AddEntries();
                }

                /// <summary>
                /// Returning null cuts the lookup chain, so names from enclosing scopes never
                /// resolve inside queue SMS content.
                /// </summary>
                public override ScopeCache GetParent(AbstractObject context, PropertyDescriptor property)
                {
                    return null;
                }

                /// <summary>
                /// Rejects every collection, so the input parameter check in the SMS content cache
                /// always skips adding parameters here.
                /// </summary>
                protected override bool AvoidEntry(CollectionMetadata metadata)
                {
                    return true;
                }
            }

            protected class AbstractQueueSMSContentNodeScopeEntry : AbstractSMSContentNodeScopeEntry
            {
                private AbstractQueueSMSContentNode Owner
                {
                    get { return (AbstractQueueSMSContentNode)OwnerObject; }
                }

                public AbstractQueueSMSContentNodeScopeEntry(ScopeEntry parent, AbstractObject context, AbstractQueueSMSContentNode owner) : base(parent, context, owner)
                {
                }
            }

            /// <summary>
            /// Extends the base children with the large account object when one is set, so
            /// traversals over children also reach it.
            /// </summary>
            public override IEnumerable<AbstractObject> Children
            {
                get
                {
                    foreach (AbstractObject child in base.Children)
                    {
                        yield return child;
                    }
                    // A null large account is skipped rather than yielded, so consumers never see
                    // a null child.
                    if (_largeAccount != null)
                        yield return _largeAccount;
                }
            }
        }
    }
}
