/*
 * Describes the OnActivityClose process callback kind as fixed metadata: a tag name, display and
 * doc names, a signature element index, a software-unit class, and lists of properties and child
 * collections. Kind builds OnActivityClose objects from an ObjectKey, and both its loader and
 * merge paths build them the same way. The scope cache and scope entry classes pass their
 * arguments to the process-callback base classes and add no scope entries of their own.
 * EmailPreparation is declared here with its base type and interfaces but no members.
 */
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;

namespace ServiceStudio.Model
{
    public static partial class Flows
    {
        public sealed partial class EmailPreparation : AbstractScreenPreparationFlow, BridaNia.Model.UI.Web.IPreparation, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature
        {
        }
    }

    public static partial class Flows
    {
        public sealed partial class OnActivityClose : AbstractProcessCallback, BridaNia.Model.Logic.ICallback, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature
        {
            public sealed partial class Kind : AbstractProcessCallbackKind<Kind>
            {
                public override string TagName
                {
                    get { return "Flows.OnActivityClose"; }
                }

                public override string DisplayName
                {
                    get { return "On Activity Close"; }
                }

                public override bool ExcludeFromAutoDoc
                {
                    get { return true; }
                }

                /// <summary>
                /// Builds the object from its key alone when it is loaded.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                {
                    return new OnActivityClose(key);
                }

                /// <summary>
                /// Builds the object the same way as the loader path, so a merged OnActivityClose
                /// starts out identical to a loaded one with the same key.
                /// </summary>
                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                {
                    return new OnActivityClose(key);
                }

                public override LocalKeyValue SignatureElementIndex
                {
                    // A fixed number cast to LocalKeyValue, so every OnActivityClose reports the
                    // same signature element index.
                    get { return (LocalKeyValue)312; }
                }

                public override bool IsSoftwareUnit
                {
                    get { return true; }
                }

                public override string DocName
                {
                    get { return "OnActivityClose"; }
                }

                public override bool DocSummary
                {
                    get { return true; }
                }

                public override SoftwareUnitClass SoftwareUnitClass
                {
                    // Pairs with IsSoftwareUnit returning true, which places this kind in the
                    // Flows_AbstractActivityAction unit class.
                    get { return SoftwareUnitClass.Flows_AbstractActivityAction; }
                }

                /// <summary>
                /// Yields six descriptor and metadata pairs in a fixed order. The first comes from
                /// AbstractFlow and the other five come from AbstractActionFlow. Each enumeration
                /// runs the iterator again from the start.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractFlow.UserReadOnlySessionsInScreensPropertyDescriptor, AbstractFlow.UserReadOnlySessionsInScreensPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractActionFlow.CreatedByPropertyDescriptor, AbstractActionFlow.CreatedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractActionFlow.LastModifiedByPropertyDescriptor, AbstractActionFlow.LastModifiedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractActionFlow.LastModifiedDatePropertyDescriptor, AbstractActionFlow.LastModifiedDatePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractActionFlow.LastMergedByPropertyDescriptor, AbstractActionFlow.LastMergedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractActionFlow.LastMergedDatePropertyDescriptor, AbstractActionFlow.LastMergedDatePropertyMetadata);
                    }
                }

                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                {
                    // Returns an empty sequence instead of null, so callers can enumerate it
                    // without a null check.
                    get { return Enumerable.Empty<Triplet<string, bool, string>>(); }
                }

                /// <summary>
                /// Yields four collection metadata entries: the two node collections, which split
                /// nodes by whether they are shown in the ESpace tree, the metadata collection, and
                /// the local variables collection from AbstractStandaloneActionFlow.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        yield return AbstractFlow.MetadataCollectionMetadata;
                        yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    }
                }
            }

            private class OnActivityCloseScopeCache : AbstractProcessCallbackScopeCache
            {
                /// <summary>
                /// Casts the base owner field back to OnActivityClose. The cast throws
                /// InvalidCastException if the owner is some other type.
                /// </summary>
                private OnActivityClose Owner
                {
                    get { return (OnActivityClose)owner; }
                }

                public OnActivityCloseScopeCache(OnActivityClose owner) : base(owner)
                {
                }

                /// <summary>
                /// Only calls the base method, so this cache holds the same entries as
                /// AbstractProcessCallbackScopeCache.
                /// </summary>
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            private class OnActivityCloseScopeEntry : AbstractProcessCallbackScopeEntry
            {
                private OnActivityClose Owner
                {
                    get { return (OnActivityClose)OwnerObject; }
                }

                /// <summary>
                /// Passes the parent entry, the context and the owner to the base entry unchanged.
                /// </summary>
                public OnActivityCloseScopeEntry(ScopeEntry parent, AbstractObject context, OnActivityClose owner) : base(parent, context, owner)
                {
                }
            }
        }
    }
}
