/*
 * Builds the scope for SMS content nodes by extending the content node scope cache. After the
 * inherited entries are added, each of the node's input parameters is added as its own entry,
 * unless AvoidEntry excludes the input parameter collection. The matching scope entry type only
 * forwards its parent, context and owner to the content node entry.
 */
using ServiceStudio.Commands;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.UserSettings;
using ServiceStudio.WeakReferences;
using System.Collections.Generic;

namespace ServiceStudio.Model
{
    public static partial class Nodes
    {
        /// <summary>
        /// Abstract node of a SMS Content(Queue or NonQueue).
        /// </summary>
        public abstract partial class AbstractSMSContentNode : AbstractContentNode, ITopLevelSMSWidgetParent
        {
            protected class AbstractSMSContentNodeScopeCache : AbstractContentNodeScopeCache
            {
                private AbstractSMSContentNode Owner
                {
                    get { return (AbstractSMSContentNode)owner; }
                }

                public AbstractSMSContentNodeScopeCache(AbstractSMSContentNode owner) : base(owner)
                {
                }

                protected override void AddEntries()
                {
                    // Inherited entries go first, so input parameters follow them in the cache.
                    base.AddEntries();
                    // When AvoidEntry returns true for the input parameter collection, no
                    // parameter is added at all.
                    if (!AvoidEntry(InputParametersCollectionMetadata))
                    {
                        // Parameters are added one at a time in collection order, and an empty
                        // collection adds nothing.
                        Owner.InputParameters.Apply(obj => Add(obj));
                    }
                }
            }

            protected class AbstractSMSContentNodeScopeEntry : AbstractContentNodeScopeEntry
            {
                private AbstractSMSContentNode Owner
                {
                    get { return (AbstractSMSContentNode)OwnerObject; }
                }

                public AbstractSMSContentNodeScopeEntry(ScopeEntry parent, AbstractObject context, AbstractSMSContentNode owner) : base(parent, context, owner)
                {
                }
            }
        }
    }
}
