/*
 * Builds the nested scope cache and scope entry classes for several flow types, and gives the
 * Activity action its kind metadata. Each cache overrides AddEntries and calls the base version
 * first, so entries pile up down the inheritance chain. The standalone action flow cache is the
 * one level here that adds entries of its own: its owner's local variables. Every nested class
 * reaches its flow through an Owner property that casts the stored owner to the flow type its
 * constructor took. Activity.Kind tells loading and merging code how to create Activity objects,
 * where they may sit, and which properties and child collections they carry.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;

using BridaNia.ObjectKeys;

using ServiceStudio.CopyPaste;
using ServiceStudio.Commands;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using System.Collections;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Model
{
    public static partial class Flows
    {
        public abstract partial class AbstractStandaloneActionFlow : AbstractActionFlow
        {
            #region Scope Cache

            /// <summary>
            /// Scope cache for standalone action flows; caches that derive from it, such as the
            /// activity action cache, inherit the local variables it adds through the chained
            /// AddEntries.
            /// </summary>
            protected class AbstractStandaloneActionFlowScopeCache : AbstractActionFlowScopeCache
            {
                /// <summary>
                /// Casts the base class's owner back to the type the constructor accepted, so
                /// AddEntries can reach LocalVariables directly.
                /// </summary>
                private AbstractStandaloneActionFlow Owner => (AbstractStandaloneActionFlow)owner;

                public AbstractStandaloneActionFlowScopeCache(AbstractStandaloneActionFlow owner) : base(owner)
                {
                }

                protected override void AddEntries()
                {
                    // Calling the base first puts the action-flow entries into the cache before
                    // any local variables are added.
                    base.AddEntries();

                    // AvoidEntry is asked with the local-variables collection metadata; when it
                    // returns true, no local variable is added at all, and an empty LocalVariables
                    // collection adds nothing either.
                    if (!AvoidEntry(AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata))
                    {
                        // One Add call per local variable, in the collection's own order.
                        Owner.LocalVariables.Apply(obj => Add(obj));
                    }
                }
            }
            #endregion

            #region Scope Entry

            /// <summary>
            /// Scope entry counterpart of the cache above; it hands parent, context and owner
            /// unchanged to the action-flow entry and keeps no state of its own.
            /// </summary>
            protected class AbstractStandaloneActionFlowScopeEntry : AbstractActionFlowScopeEntry
            {
                private AbstractStandaloneActionFlow Owner => (AbstractStandaloneActionFlow)OwnerObject;

                public AbstractStandaloneActionFlowScopeEntry(ScopeEntry parent, AbstractObject context, AbstractStandaloneActionFlow owner) : base(parent, context, owner)
                {
                }
            }
            #endregion
        }

        public sealed partial class Activity : AbstractActivityNodeAction
        {
            public sealed partial class Kind : AbstractActivityNodeActionKind<Kind>
            {
                /// <summary>
                /// TagName, DisplayName and the doc flags are fixed per kind; ExcludeFromAutoDoc
                /// returns true for every Activity.
                /// </summary>
                public override string TagName { get { return "Flows.Activity"; } }
                public override string DisplayName { get { return "Activity"; } }
                public override bool ExcludeFromAutoDoc { get { return true; } }


                /// <summary>
                /// Loading and merging both construct a plain Activity from the given key, so
                /// objects made either way start out alike.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                {
                    return new Activity(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                {
                    return new Activity(key);
                }

                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    // Both checks must pass: the base kind rules, and the parent kind being
                    // exactly the ProcessNodes Activity kind instance, compared by reference;
                    // under any other parent kind this returns false.
                    return BaseIsAllowedInKind(parentKind) && parentKind == ProcessNodes.Activity.Kind.Instance;
                }

                public override string DocName => "ActivityAction";

                /// <summary>
                /// The flags are combined with bitwise OR, so this kind is at once a function,
                /// callable from the client and carrying logic.
                /// </summary>
                public override SoftwareUnitClass SoftwareUnitClass => 
                    SoftwareUnitClass.Function | SoftwareUnitClass.CanBeCalledFromClient | SoftwareUnitClass.HasLogic;

                /// <summary>
                /// Yields six descriptor and metadata pairs lazily, in this fixed order, each time
                /// the sequence is enumerated.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(UserReadOnlySessionsInScreensPropertyDescriptor, UserReadOnlySessionsInScreensPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CreatedByPropertyDescriptor, CreatedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastModifiedByPropertyDescriptor, LastModifiedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastModifiedDatePropertyDescriptor, LastModifiedDatePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastMergedByPropertyDescriptor, LastMergedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastMergedDatePropertyDescriptor, LastMergedDatePropertyMetadata);
                    }
                }

                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                        // No runtime properties: callers get an empty sequence rather than null,
                        // so they can enumerate without a null check.
                        return Enumerable.Empty<Triplet<string, bool, string>>();
                    }
                }

                /// <summary>
                /// Child collections in this order: nodes shown in the tree, nodes not shown,
                /// metadata, then local variables, the same collection the standalone cache
                /// consults in AvoidEntry.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        yield return NodesShownInESpaceTreeCollectionMetadata;
                        yield return NodesNotShownInESpaceTreeCollectionMetadata;
                        yield return MetadataCollectionMetadata;
                        yield return LocalVariablesCollectionMetadata;
                    }
                }

            }

            #region Scope Cache

            /// <summary>
            /// Cache for Activity objects; it derives from the activity node action cache, so its
            /// entries come entirely from that chain.
            /// </summary>
            private class ActivityScopeCache : AbstractActivityNodeActionScopeCache
            {
                private Activity Owner => (Activity)owner;

                public ActivityScopeCache(Activity owner) : base(owner)
                {
                }

                protected override void AddEntries()
                {
                    // Only forwards to the base, so Activity scopes hold exactly what the base
                    // caches add.
                    base.AddEntries();
                }
            }
            #endregion

            #region Scope Entry

            /// <summary>
            /// Entry for Activity scopes; it passes its arguments to the activity node action entry
            /// and adds no state.
            /// </summary>
            private class ActivityScopeEntry : AbstractActivityNodeActionScopeEntry
            {
                private Activity Owner => (Activity)OwnerObject;

                public ActivityScopeEntry(ScopeEntry parent, AbstractObject context, Activity owner) : base(parent, context, owner)
                {
                }
            }
            #endregion

        }

        public abstract partial class AbstractActivityAction : AbstractStandaloneActionFlow
        {
            #region Scope Cache

            /// <summary>
            /// Derives from the standalone action flow cache, so activity actions get their local
            /// variables into scope through the inherited AddEntries.
            /// </summary>
            protected class AbstractActivityActionScopeCache : AbstractStandaloneActionFlowScopeCache
            {
                private AbstractActivityAction Owner => (AbstractActivityAction)owner;

                public AbstractActivityActionScopeCache(AbstractActivityAction owner) : base(owner)
                {
                }

                protected override void AddEntries()
                {
                    // Forwarding to the base is what brings in the local variables added one level
                    // up.
                    base.AddEntries();
                }
            }
            #endregion

            #region Scope Entry

            /// <summary>
            /// Entry for activity actions, layered on the standalone entry with no state of its
            /// own.
            /// </summary>
            protected class AbstractActivityActionScopeEntry : AbstractStandaloneActionFlowScopeEntry
            {
                private AbstractActivityAction Owner => (AbstractActivityAction)OwnerObject;

                public AbstractActivityActionScopeEntry(ScopeEntry parent, AbstractObject context, AbstractActivityAction owner) : base(parent, context, owner)
                {
                }
            }
            #endregion
        }

        public abstract partial class AbstractContentNodeActionFlow : AbstractActionFlow
        {
            #region Scope Cache

            /// <summary>
            /// Derives from the action-flow cache rather than the standalone one, so no local
            /// variables are added at this level.
            /// </summary>
            protected class AbstractContentNodeActionFlowScopeCache : AbstractActionFlowScopeCache
            {
                private AbstractContentNodeActionFlow Owner => (AbstractContentNodeActionFlow)owner;

                public AbstractContentNodeActionFlowScopeCache(AbstractContentNodeActionFlow owner) : base(owner)
                {
                }

                protected override void AddEntries()
                {
                    // Adds nothing beyond the action-flow cache's entries.
                    base.AddEntries();
                }
            }
            #endregion

            #region Scope Entry

            /// <summary>
            /// Entry for content node action flows; arguments pass straight to the action-flow
            /// entry.
            /// </summary>
            protected class AbstractContentNodeActionFlowScopeEntry : AbstractActionFlowScopeEntry
            {
                private AbstractContentNodeActionFlow Owner => (AbstractContentNodeActionFlow)OwnerObject;

                public AbstractContentNodeActionFlowScopeEntry(ScopeEntry parent, AbstractObject context, AbstractContentNodeActionFlow owner) : base(parent, context, owner)
                {
                }
            }
            #endregion
        }
    
        public abstract partial class AbstractServerScreenFlow : AbstractScreenFlow
        {
            #region Scope

            #region Scope Cache

            /// <summary>
            /// Cache for server screen flows, chained onto the screen flow cache.
            /// </summary>
            protected class AbstractServerScreenFlowScopeCache : AbstractScreenFlowScopeCache
            {
                private AbstractServerScreenFlow Owner => (AbstractServerScreenFlow)owner;

                public AbstractServerScreenFlowScopeCache(AbstractServerScreenFlow owner) : base(owner)
                {
                }

                protected override void AddEntries()
                {
                    // Forwards only, so the scope holds what the screen flow cache adds.
                    base.AddEntries();
                }
            }
            #endregion

            #region Scope Entry

            /// <summary>
            /// Entry for server screen flows; arguments pass straight to the screen flow entry.
            /// </summary>
            protected class AbstractServerScreenFlowScopeEntry : AbstractScreenFlowScopeEntry
            {
                private AbstractServerScreenFlow Owner => (AbstractServerScreenFlow)OwnerObject;

                public AbstractServerScreenFlowScopeEntry(ScopeEntry parent, AbstractObject context, AbstractServerScreenFlow owner) : base(parent, context, owner)
                {
                }
            }
            #endregion

            #endregion
        }

        public abstract partial class AbstractSMSPreparationFlow : AbstractPreparationFlow
        {
            #region Scope Cache

            /// <summary>
            /// Cache for SMS preparation flows, chained onto the preparation flow cache.
            /// </summary>
            protected class AbstractSMSPreparationFlowScopeCache : AbstractPreparationFlowScopeCache
            {
                private AbstractSMSPreparationFlow Owner => (AbstractSMSPreparationFlow)owner;

                public AbstractSMSPreparationFlowScopeCache(AbstractSMSPreparationFlow owner) : base(owner)
                {
                }

                protected override void AddEntries()
                {
                    // Forwards only; entries come from the preparation flow cache.
                    base.AddEntries();
                }
            }
            #endregion

            #region Scope Entry

            /// <summary>
            /// Entry for SMS preparation flows; arguments pass straight to the preparation flow
            /// entry.
            /// </summary>
            protected class AbstractSMSPreparationFlowScopeEntry : AbstractPreparationFlowScopeEntry
            {
                private AbstractSMSPreparationFlow Owner => (AbstractSMSPreparationFlow)OwnerObject;

                public AbstractSMSPreparationFlowScopeEntry(ScopeEntry parent, AbstractObject context, AbstractSMSPreparationFlow owner) : base(parent, context, owner)
                {
                }
            }
            #endregion
        }

        public sealed partial class EntityDiagram : AbstractFlow,
            IObjectWithChangeTracking, IObjectWithDescription, IObjectWithWritableName, IObjectWithModelFolder, IReferer
        {
            #region Collection meta data.

            #endregion

        }
    }
}
