/*
 * Describes the OnSkip callback element to the model framework: its tag and display names,
 * documentation flags, factory methods, allowed parents, and the property and child-collection
 * metadata it exposes. The loader path and the merge path both build a plain OnSkip from an object
 * key, so an instance starts the same either way. Placement is limited by IsAllowedInKind, which
 * adds a parent-kind check on top of the base rule. The scope cache and scope entry subclasses
 * only narrow the owner to OnSkip and otherwise reuse the AbstractActivityCallback scope behaviour
 * unchanged.
 */
using BridaNia.RuntimeCommon;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.ObjectKeys;
using Properties = ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Properties;
using BridaNia.Model.Implementation;

namespace ServiceStudio.Model
{
    public static partial class Flows
    {
        public sealed partial class OnSkip : Flows.AbstractActivityCallback, BridaNia.Model.Logic.ICallback, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature
        {
            public sealed partial class Kind : AbstractActivityCallbackKind<Flows.OnSkip.Kind>
            {
                public override string TagName
                {
                    get
                    {
                        return "Flows.OnSkip";
                    }
                }

                public override string DisplayName
                {
                    get
                    {
                        return "On Skip";
                    }
                }

                public override bool ExcludeFromAutoDoc {
                    get {
                        return true;
                    }
                }

                /// <summary>
                /// Both factories return the same bare OnSkip for the given key, so loading and
                /// merging cannot produce differently shaped objects.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
                {
                    return new Flows.OnSkip(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
                {
                    return new Flows.OnSkip(key);
                }
                
                /// <summary>
                /// Both conditions must hold, and the base rule runs first and short-circuits. A
                /// HumanActivity or WaitActivity parent passes only if the base check also passes.
                /// Any other parent kind returns false even when the base would allow it.
                /// </summary>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    return BaseIsAllowedInKind(parentKind) &&
                        (parentKind == ProcessNodes.AbstractNamedProcessActivityKind<ProcessNodes.HumanActivity.Kind>.Instance ||
                        parentKind == ProcessNodes.AbstractNamedProcessActivityKind<ProcessNodes.WaitActivity.Kind>.Instance);
                }
                
                /// <summary>
                /// A fixed constant, cast to the key value type that the signature API expects.
                /// </summary>
                public override BridaNia.ObjectKeys.LocalKeyValue SignatureElementIndex
                {
                    get
                    {
                        return (BridaNia.ObjectKeys.LocalKeyValue)307;
                    }
                }

                public override int HelpId { get { return 17180; } }
                public override bool IsSoftwareUnit { get { return true; } }

                public override string DocName
                {
                    get
                    {
                        return "OnSkip";
                    }
                }

                public override bool DocSummary
                {
                    get
                    {
                        return true;
                    }
                }

                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass
                {
                    get
                    {
                        return BridaNia.Model.Implementation.SoftwareUnitClass.Flows_Activity;
                    }
                }

                /// <summary>
                /// Yields six descriptor and metadata pairs in this order. All of them come from
                /// the shared statics on AbstractFlow and AbstractActionFlow, so this kind declares
                /// no property of its own here.
                /// </summary>
                public override IEnumerable<BridaNia.RuntimeCommon.Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractFlow.UserReadOnlySessionsInScreensPropertyDescriptor, AbstractFlow.UserReadOnlySessionsInScreensPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.CreatedByPropertyDescriptor, Flows.AbstractActionFlow.CreatedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.LastModifiedByPropertyDescriptor, Flows.AbstractActionFlow.LastModifiedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.LastModifiedDatePropertyDescriptor, Flows.AbstractActionFlow.LastModifiedDatePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.LastMergedByPropertyDescriptor, Flows.AbstractActionFlow.LastMergedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.LastMergedDatePropertyDescriptor, Flows.AbstractActionFlow.LastMergedDatePropertyMetadata);

                    }
                }

                /// <summary>
                /// Returns an empty sequence rather than null, so a caller enumerating it gets zero
                /// items.
                /// </summary>
                public override IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                        return Enumerable.Empty<Triplet<string, bool, string>>();
                    }
                }

                /// <summary>
                /// Yields the node, metadata and local-variable collections in this order.
                /// OnReady's GetAllChildrenCollections lists these same four plus
                /// TextResourcesCollectionMetadata.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        yield return AbstractFlow.MetadataCollectionMetadata;
                        yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    }
                }
            }

            /// <summary>
            /// AddEntries only defers to the base, so the scope cache holds no entries specific to
            /// OnSkip. The Owner cast relies on the constructor accepting only an OnSkip.
            /// </summary>
            private class OnSkipScopeCache : Flows.AbstractActivityCallback.AbstractActivityCallbackScopeCache
            {
                private Flows.OnSkip Owner
                {
                    get
                    {
                        return (Flows.OnSkip)this.owner;
                    }
                }

                public OnSkipScopeCache(Flows.OnSkip owner)
                    : base((Flows.AbstractActivityCallback)owner)
                {
                }

                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            /// <summary>
            /// The scope entry follows the same pattern as the cache, casting OwnerObject back to
            /// OnSkip.
            /// </summary>
            private class OnSkipScopeEntry : Flows.AbstractActivityCallback.AbstractActivityCallbackScopeEntry
            {
                private Flows.OnSkip Owner
                {
                    get
                    {
                        return (Flows.OnSkip)this.OwnerObject;
                    }
                }

                public OnSkipScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, Flows.OnSkip owner) : base(parent, context, (Flows.AbstractActivityCallback)owner) {}
            }
        }
    }
}
