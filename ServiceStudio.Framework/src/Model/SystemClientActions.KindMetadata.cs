#pragma warning disable 1591

using System.Collections;
using System.Collections.Generic;

using BridaNia.RuntimeCommon;
using BridaNia.Model;
using BridaNia.Model.Logic;
using BridaNia.Model.Implementation;
using BridaNia.Internal.Db;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Model {
    public static partial class SystemClientActions {
        public sealed partial class OnApplicationReady : NRFlows.AbstractSystemClientAction, BridaNia.Model.IFlow, BridaNia.Model.IFlowSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.IObject, BridaNia.Model.Logic.ISystemEvent {
            public sealed partial class Kind : NRFlows.AbstractSystemClientActionKind<SystemClientActions.OnApplicationReady.Kind> {
                /// <summary>
                /// Yields eight pairs, each joining a property descriptor with the metadata of the
                /// same property from the same base type, for example CreatedBy's descriptor with
                /// CreatedBy's metadata. Both sides are typed only as PropertyDescriptor and
                /// PropertyMetadata, so the compiler will not catch a descriptor paired with
                /// another property's metadata.
                /// </summary>
                private static IEnumerable<BridaNia.RuntimeCommon.Pair<PropertyDescriptor, PropertyMetadata>> GetPropertiesMetadata () {
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractFlow.UserReadOnlySessionsInScreensPropertyDescriptor, AbstractFlow.UserReadOnlySessionsInScreensPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.CreatedByPropertyDescriptor, Flows.AbstractActionFlow.CreatedByPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.LastModifiedByPropertyDescriptor, Flows.AbstractActionFlow.LastModifiedByPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.LastModifiedDatePropertyDescriptor, Flows.AbstractActionFlow.LastModifiedDatePropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.LastMergedByPropertyDescriptor, Flows.AbstractActionFlow.LastMergedByPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.LastMergedDatePropertyDescriptor, Flows.AbstractActionFlow.LastMergedDatePropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(Flows.AbstractSystemAction.DescriptionPropertyDescriptor, Flows.AbstractSystemAction.DescriptionPropertyMetadata);
                    // Folder is the only pair drawn from NRFlows.AbstractSystemClientAction, the
                    // outer action's own base class; the first comes from AbstractFlow and the
                    // rest from Flows.AbstractActionFlow and Flows.AbstractSystemAction.
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(NRFlows.AbstractSystemClientAction.FolderPropertyDescriptor, NRFlows.AbstractSystemClientAction.FolderPropertyMetadata);
                }

                /// <summary>
                /// Yields seven collections: first the three AbstractFlow ones (nodes shown and not
                /// shown in the tree, then metadata), then local variables, then input parameters,
                /// output parameters and structures. Unlike the list on OnApplicationResume itself,
                /// it has no text-resources entry.
                /// </summary>
                private static IEnumerable<CollectionMetadata> GetCollectionsMetadata () {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.MetadataCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                }
            }
        }

        public sealed partial class OnApplicationResume : NRFlows.AbstractSystemClientAction, BridaNia.Model.IFlow, BridaNia.Model.IFlowSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.IObject, BridaNia.Model.Logic.ISystemEvent {
            /// <summary>
            /// This collection list sits on the action class rather than on its Kind. It holds the
            /// Kind lists' seven collections plus AbstractObject.TextResourcesCollectionMetadata,
            /// with the groups reversed: parameters and structures come before local variables, and
            /// the tree nodes and metadata come last.
            /// </summary>
            private static IEnumerable<CollectionMetadata> GetCollectionsMetadata () {
                // Text resources are yielded first, and this is the only entry in these lists
                // taken from AbstractObject.
                yield return AbstractObject.TextResourcesCollectionMetadata;
                yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return AbstractFlow.MetadataCollectionMetadata;
            }

            public sealed partial class Kind : NRFlows.AbstractSystemClientActionKind<SystemClientActions.OnApplicationResume.Kind> {
                /// <summary>
                /// Yields the same eight pairs in the same order as OnApplicationReady.Kind.
                /// Nothing is shared between the two methods, so a change meant for both Kinds must
                /// be made in both.
                /// </summary>
                private static IEnumerable<BridaNia.RuntimeCommon.Pair<PropertyDescriptor, PropertyMetadata>> GetPropertiesMetadata () {
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractFlow.UserReadOnlySessionsInScreensPropertyDescriptor, AbstractFlow.UserReadOnlySessionsInScreensPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.CreatedByPropertyDescriptor, Flows.AbstractActionFlow.CreatedByPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.LastModifiedByPropertyDescriptor, Flows.AbstractActionFlow.LastModifiedByPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.LastModifiedDatePropertyDescriptor, Flows.AbstractActionFlow.LastModifiedDatePropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.LastMergedByPropertyDescriptor, Flows.AbstractActionFlow.LastMergedByPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(Flows.AbstractActionFlow.LastMergedDatePropertyDescriptor, Flows.AbstractActionFlow.LastMergedDatePropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(Flows.AbstractSystemAction.DescriptionPropertyDescriptor, Flows.AbstractSystemAction.DescriptionPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(NRFlows.AbstractSystemClientAction.FolderPropertyDescriptor, NRFlows.AbstractSystemClientAction.FolderPropertyMetadata);
                }

                /// <summary>
                /// Matches OnApplicationReady.Kind's collection list entry for entry, with seven
                /// collections and no text resources. It differs from the OnApplicationResume list
                /// above both in order and by that one entry.
                /// </summary>
                private static IEnumerable<CollectionMetadata> GetCollectionsMetadata () {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.MetadataCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                    // Structures close this list, whereas the class-level OnApplicationResume list
                    // yields it fourth.
                    yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                }
            }
        }
    }
}

#pragma warning restore 1591
