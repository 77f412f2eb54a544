/*
 * Defines the scope cache and scope entry types for QueueInteractiveSMS, both built on the
 * AbstractNode versions. The cache adds no entries of its own, since AddEntries only calls the
 * base, and both constructors pass their arguments straight through. Each Owner property casts the
 * stored owner back to QueueInteractiveSMS for typed access.
 */
namespace ServiceStudio.Model
{
    using C5;
    using BridaNia.Internal.Db;
    using BridaNia.ObjectKeys;
    using ServiceStudio.Common;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Scope;
    using ServiceStudio.Serialization;
    using ServiceStudio.Undo;
    using ServiceStudio.WeakReferences;

    public static partial class Nodes
    {
    public sealed partial class QueueInteractiveSMS
        {
            private class QueueInteractiveSMSScopeCache : AbstractNode.AbstractNodeScopeCache
            {
                /// <summary>
                /// The cast throws if the cache was built for any other node type; the constructor
                /// only accepts a QueueInteractiveSMS.
                /// </summary>
                private QueueInteractiveSMS Owner { get { return (QueueInteractiveSMS)this.owner; } }

                public QueueInteractiveSMSScopeCache(QueueInteractiveSMS owner)
                    : base(owner) 
                {
               }

                /// <summary>
                /// Only the base entries are registered; entries specific to this node would go
                /// after the base call.
                /// </summary>
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            private class QueueInteractiveSMSScopeEntry : AbstractNode.AbstractNodeScopeEntry
            {
                private QueueInteractiveSMS Owner { get { return (QueueInteractiveSMS)this.OwnerObject; } }

                public QueueInteractiveSMSScopeEntry(ScopeEntry parent, AbstractObject context, QueueInteractiveSMS owner) : base(parent, context, owner)
                {
                }
            }
        }
    }

}
