/*
 * Supplies static model metadata for two process-callback flow kinds, OnActivitySkip and
 * OnActivityStart, both nested in the static partial Flows class. The OnActivitySkip part answers
 * two questions as lazy sequences: which of this flow's child collections can hold objects of a
 * given element type, and which collections the flow has in all. The OnActivityStart part defines
 * its Kind descriptor, which gives the tag, display and documentation names, the signature index,
 * the software unit class, the property descriptor and metadata pairs, and the child collections.
 * It also defines a scope cache and a scope entry whose Owner properties cast the base owner back
 * to OnActivityStart.
 */
namespace ServiceStudio.Model
{
    public static partial class Flows
    {
        public sealed partial class OnActivitySkip : Flows.AbstractProcessCallback, BridaNia.Model.Logic.ICallback, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature
        {
            /// <summary>
            /// Maps the type argument Type to the child collections of an OnActivitySkip flow where
            /// objects of that type can be stored. Because this is an iterator, nothing in the body
            /// runs, not even the fallback check at the end, until the result is enumerated. Each
            /// branch tests exact equality of typeof(Type), so a derived type that is not listed by
            /// name does not match its base's branch and falls to the final else. For example,
            /// CollectionsMetadataForType&lt;Nodes.Assign&gt;() yields only
            /// NodesNotShownInESpaceTreeCollectionMetadata, while
            /// CollectionsMetadataForType&lt;AbstractNode&gt;() yields the shown-in-tree collection
            /// first and the not-shown one second.
            /// </summary>
            internal static System.Collections.Generic.IEnumerable<ServiceStudio.Model.CollectionMetadata> CollectionsMetadataForType<Type>()
            {
                // A node of any kind can sit in either node collection, so the general
                // AbstractNode case returns both, with the shown-in-tree collection first.
                if (typeof(Type) == typeof(AbstractNode))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AbstractVariable))
                {
                    // Variables live only in the local variables collection, never in the node
                    // collections.
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDestination))
                {
                    // Destinations are looked up only among the nodes that are not shown in the
                    // tree.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    // This is the only branch that yields MetadataCollectionMetadata; none of the
                    // node or variable collections is returned for this interface.
                    yield return AbstractFlow.MetadataCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
                {
                    // Change tracking can apply to nodes of both collections and to local
                    // variables, so all three are returned. The same triple is returned for
                    // metadata, properties referred by name, writable names, IReferedByName,
                    // type-hierarchy roots and IWatchable.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
                {
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithLicensedCache))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
                {
                    // Type-bearing objects are looked for in the not-shown node collection and the
                    // local variables, but not in the shown-in-tree nodes.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableLabel))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRefreshQueryTarget))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITestableObject))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITypeSuggestionsProvider))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractContentNode))
                {
                    // Content nodes, including the web, interactive web and SMS variants below,
                    // are matched only in the collection of nodes shown in the tree.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractDataSet))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractExecuteAction))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractQuery))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractWebContentNode))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AdvancedQuery))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.Assign))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.Comment))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.DataSet))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.End))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.ErrorHandler))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.ExcelToRecordList))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.ForEach))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.If))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.JSONDeserialize))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.JSONSerialize))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.QueueBulkSMS))
                {
                    // QueueBulkSMS maps to the shown-in-tree collection, while QueueInteractiveSMS
                    // in the next branch maps to the not-shown one, so these two similar nodes are
                    // found in different collections.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.QueueInteractiveSMS))
                {
                    // Most concrete node types from here to Switch map only to the not-shown
                    // collection, which keeps them out of the tree's node collection.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.RaiseError))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.RecordListToExcel))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.SimpleQuery))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.Start))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.Switch))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else
                {
                    // Any type not matched above reaches this check and the branch yields nothing,
                    // so the caller gets an empty sequence unless the check itself stops the
                    // enumeration.
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }

            /// <summary>
            /// Lists every child collection of an OnActivitySkip flow, in a fixed order: text
            /// resources, local variables, shown nodes, not-shown nodes, metadata.
            /// </summary>
            internal static System.Collections.Generic.IEnumerable<ServiceStudio.Model.CollectionMetadata> AllCollectionsMetadata()
            {
                // Text resources appear only in this full list; no type in
                // CollectionsMetadataForType maps to this collection.
                yield return AbstractObject.TextResourcesCollectionMetadata;
                yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return AbstractFlow.MetadataCollectionMetadata;
            }
        }

        public sealed partial class OnActivityStart : Flows.AbstractProcessCallback, BridaNia.Model.Logic.ICallback, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature
        {
            /// <summary>
            /// Describes the OnActivityStart flow kind to the model framework. Every member returns
            /// a constant or a fixed sequence, so all instances of this kind share the same tag,
            /// names, properties and children.
            /// </summary>
            public sealed class Kind : Flows.AbstractProcessCallbackKind<Flows.OnActivityStart.Kind>
            {
                /// <summary>
                /// The tag name carries the Flows prefix, while DocName below does not, and
                /// DisplayName adds spaces, so the three names must be kept in step by hand when
                /// renaming.
                /// </summary>
                public override string TagName { get => "Flows.OnActivityStart"; }
                public override string DisplayName { get => "On Activity Start"; }
                public override bool ExcludeFromAutoDoc { get => true; }
                /// <summary>
                /// The loader and merge factories both build the flow from the given key through
                /// the same constructor, so an object created on load and one created on merge
                /// start out alike.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key) => new Flows.OnActivityStart(key);
                protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key) => new Flows.OnActivityStart(key);
                /// <summary>
                /// The signature index is a fixed constant cast to LocalKeyValue; it identifies
                /// this kind's signature element and must not clash with other kinds.
                /// </summary>
                public override BridaNia.ObjectKeys.LocalKeyValue SignatureElementIndex { get => (BridaNia.ObjectKeys.LocalKeyValue)311; }
                /// <summary>
                /// The kind is marked as a software unit, and SoftwareUnitClass below names its
                /// class as OnActivityStart, so these two members go together.
                /// </summary>
                public override bool IsSoftwareUnit { get => true; }
                public override string DocName { get => "OnActivityStart"; }
                public override bool DocSummary { get => true; }
                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass { get => BridaNia.Model.Implementation.SoftwareUnitClass.OnActivityStart; }

                /// <summary>
                /// Yields the six property descriptor and metadata pairs of this kind, lazily and
                /// always in the same order. The first comes from AbstractFlow and the five
                /// authorship and merge-tracking ones come from AbstractActionFlow.
                /// </summary>
                public override System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, ServiceStudio.Model.PropertyMetadata>> Properties
                {
                    get
                    {
                        // Each Pair couples a descriptor with the metadata declared alongside it
                        // on the same class, so a new property needs both halves added together.
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, ServiceStudio.Model.PropertyMetadata>(AbstractFlow.UserReadOnlySessionsInScreensPropertyDescriptor, AbstractFlow.UserReadOnlySessionsInScreensPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, ServiceStudio.Model.PropertyMetadata>(Flows.AbstractActionFlow.CreatedByPropertyDescriptor, Flows.AbstractActionFlow.CreatedByPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, ServiceStudio.Model.PropertyMetadata>(Flows.AbstractActionFlow.LastModifiedByPropertyDescriptor, Flows.AbstractActionFlow.LastModifiedByPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, ServiceStudio.Model.PropertyMetadata>(Flows.AbstractActionFlow.LastModifiedDatePropertyDescriptor, Flows.AbstractActionFlow.LastModifiedDatePropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, ServiceStudio.Model.PropertyMetadata>(Flows.AbstractActionFlow.LastMergedByPropertyDescriptor, Flows.AbstractActionFlow.LastMergedByPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, ServiceStudio.Model.PropertyMetadata>(Flows.AbstractActionFlow.LastMergedDatePropertyDescriptor, Flows.AbstractActionFlow.LastMergedDatePropertyMetadata);
                    }
                }

                /// <summary>
                /// This kind exposes no runtime properties; callers get an empty sequence rather
                /// than null.
                /// </summary>
                public override System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties { get => System.Linq.Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string, bool, string>>(); }

                /// <summary>
                /// Lists the child collections this kind owns: the two node collections, metadata
                /// and local variables. Unlike the OnActivitySkip full list, text resources are not
                /// among them, and the order differs.
                /// </summary>
                public override System.Collections.Generic.IEnumerable<ServiceStudio.Model.CollectionMetadata> Children
                {
                    get
                    {
                        // Shown-in-tree nodes come first, then not-shown nodes, so consumers that
                        // walk children in order see the tree-visible nodes before the rest.
                        yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                        yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                        yield return AbstractFlow.MetadataCollectionMetadata;
                        yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    }
                }
            }

            /// <summary>
            /// Scope cache specialised for OnActivityStart. It adds no entries of its own beyond
            /// those of AbstractProcessCallbackScopeCache.
            /// </summary>
            private class OnActivityStartScopeCache : Flows.AbstractProcessCallback.AbstractProcessCallbackScopeCache
            {
                /// <summary>
                /// Casts the base class's owner back to OnActivityStart. The cast holds because the
                /// only constructor here takes an OnActivityStart.
                /// </summary>
                private Flows.OnActivityStart Owner { get => (Flows.OnActivityStart)owner; }

                /// <summary>
                /// Passes the owner to the base cache, which keeps it as the owner that the Owner
                /// property above reads.
                /// </summary>
                public OnActivityStartScopeCache(Flows.OnActivityStart owner) : base(owner) { }

                /// <summary>
                /// Overrides only to call the base, so the entries of an OnActivityStart scope are
                /// exactly those of the generic process callback scope.
                /// </summary>
                protected override void AddEntries() { base.AddEntries(); }
            }

            private partial class OnActivityStartScopeEntry : Flows.AbstractProcessCallback.AbstractProcessCallbackScopeEntry
            {
                /// <summary>
                /// Narrows OwnerObject to OnActivityStart with an explicit cast, which throws
                /// InvalidCastException if the entry's owner is of another type.
                /// </summary>
                private Flows.OnActivityStart Owner { get => (Flows.OnActivityStart)OwnerObject; }
            }
        }
    }
}
