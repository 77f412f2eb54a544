/*
 * Describes the OnActivityReady process callback to the model framework and gives it scope types.
 * The nested Kind reports fixed metadata: tag and display names, documentation flags, a signature
 * index, a software unit class, the properties it shows and its child collections. It also creates
 * instances from a key on load and on merge. The scope cache and scope entry only narrow their
 * owner to OnActivityReady and add no entries of their own.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;

namespace ServiceStudio.Model {
    public static partial class Flows {

        public sealed partial class OnActivityReady : AbstractProcessCallback {

            /// <summary>
            /// Unlike OnActivityOpen.Kind, this Kind is not partial, so every member override it
            /// makes appears in this file.
            /// </summary>
            public new sealed class Kind : AbstractProcessCallbackKind<Flows.OnActivityReady.Kind> {

                public override string TagName => "Flows.OnActivityReady";

                public override string DisplayName => "On Activity Ready";

                /// <summary>
                /// True keeps this kind out of generated documentation, even though it still sets
                /// DocName and DocSummary.
                /// </summary>
                public override bool ExcludeFromAutoDoc => true;

                protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key) => new OnActivityReady(key);

                /// <summary>
                /// The merge path builds the same type as the loader path, so a merged object
                /// cannot be told apart from a loaded one by its type.
                /// </summary>
                protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key) => new OnActivityReady(key);

                /// <summary>
                /// The value is a numeric constant cast to LocalKeyValue, not a named member.
                /// </summary>
                public override BridaNia.ObjectKeys.LocalKeyValue SignatureElementIndex => ((BridaNia.ObjectKeys.LocalKeyValue)(309));

                public override string DocName => "OnActivityReady";

                public override bool DocSummary => true;

                /// <summary>
                /// Here the class is a numeric constant cast to the enum, while OnActivityOpen uses
                /// the named static member.
                /// </summary>
                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass => ((BridaNia.Model.Implementation.SoftwareUnitClass)(253));

                public override IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties {
                    get {
                        return System.Linq.Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string, bool, string>>();
                    }
                }

                /// <summary>
                /// An iterator, so the six descriptor and metadata pairs are built again each time
                /// the property is enumerated. All of them come from the shared AbstractFlow and
                /// AbstractActionFlow members, so this kind declares no property of its own.
                /// </summary>
                public override IEnumerable<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties {
                    get {
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractFlow.UserReadOnlySessionsInScreensPropertyDescriptor, AbstractFlow.UserReadOnlySessionsInScreensPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.CreatedByPropertyDescriptor, Flows.AbstractActionFlow.CreatedByPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.LastModifiedByPropertyDescriptor, Flows.AbstractActionFlow.LastModifiedByPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.LastModifiedDatePropertyDescriptor, Flows.AbstractActionFlow.LastModifiedDatePropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.LastMergedByPropertyDescriptor, Flows.AbstractActionFlow.LastMergedByPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.LastMergedDatePropertyDescriptor, Flows.AbstractActionFlow.LastMergedDatePropertyMetadata);
                    }
                }

                /// <summary>
                /// Yields four collection metadata entries lazily: three shared by all flows and
                /// the local-variables collection from standalone action flows.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children {
                    get {
                        yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        yield return AbstractFlow.MetadataCollectionMetadata;
                        yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    }
                }
            }

            private class OnActivityReadyScopeCache : AbstractProcessCallbackScopeCache {

                /// <summary>
                /// Casts the inherited owner field. It hides the base Owner only inside this class,
                /// because it is private.
                /// </summary>
                private new OnActivityReady Owner { get { return (OnActivityReady)owner; } }

                public OnActivityReadyScopeCache(OnActivityReady owner) : base(owner) { }

                /// <summary>
                /// Only calls the base method, so this cache holds exactly the entries the base
                /// callback cache adds.
                /// </summary>
                protected override void AddEntries() {
                    base.AddEntries();
                }
            }

            private class OnActivityReadyScopeEntry : AbstractProcessCallbackScopeEntry {

                private new OnActivityReady Owner { get { return (OnActivityReady)OwnerObject; } }

                /// <summary>
                /// Passes the parent, context and owner straight to the base entry and stores
                /// nothing itself.
                /// </summary>
                public OnActivityReadyScopeEntry(ScopeEntry parent, AbstractObject context, OnActivityReady owner) : base(parent, context, owner) { }
            }
        }
    }
}
