/*
 * Declares which property collections and properties two flow node types expose to the model
 * framework, and defines the kind descriptor for the web go-to-destination node. ForEach lists its
 * shared collections plus its loop collections, a runtime-only subset, and its enumerated
 * properties. GoToWebDestination.Kind gives the node's identity, icon, help and doc ids, factory
 * methods and placement rule, and says which destinations are valid. The nested scope cache and
 * scope entry classes add nothing of their own and rely on their base classes.
 */
using System.Collections.Generic;
using System.Linq;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;

namespace ServiceStudio.Model {

    public static partial class Nodes {

        public sealed partial class ForEach : AbstractNode, BridaNia.Model.Logic.Nodes.IForEachNode, BridaNia.Model.Logic.Nodes.IActionNode, IBreakpointable, IObjectWithWritableLabel, IObjectWithProfilerMetrics {
            /// <summary>
            /// Yields the three shared collections (text resources, metadata, links) first, then
            /// the three loop collections. The `new` modifier hides the base member, so which list
            /// a caller gets depends on the static type it calls through.
            /// </summary>
            internal new IEnumerable<CollectionMetadata> AllPropertiesCollections {
                get {
                    yield return TextResourcesCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                    yield return LinksCollectionMetadata;
                    
                    yield return RecordListCollectionMetadata;
                    yield return StartIndexCollectionMetadata;
                    yield return MaximumCollectionMetadata;
                }
            }
            /// <summary>
            /// Holds only the loop collections, without the shared text resources, metadata and
            /// links.
            /// </summary>
            internal new IEnumerable<CollectionMetadata> AllRuntimePropertiesCollections {
                get {
                    yield return RecordListCollectionMetadata;
                    yield return StartIndexCollectionMetadata;
                    yield return MaximumCollectionMetadata;
                }
            }
            /// <summary>
            /// Only the record list and the label are enumerated, in that order.
            /// </summary>
            internal new IEnumerable<PropertyDescriptor> AllEnumeratedProperties {
                get {
                    yield return RecordListPropertyDescriptor;
                    yield return LabelPropertyDescriptor;
                }
            }
    
        }

        public sealed partial class GoToWebDestination : AbstractGoToDestinationNode, IWebDestination, IObjectWithPropertiesReferedByName {

            public sealed partial class Kind : AbstractGoToDestinationNodeKind<GoToWebDestination.Kind> {
                /// <summary>
                /// Built once, when the type is first used, and shared by every Kind instance.
                /// </summary>
                private static readonly Icon _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/WebLink.ico");

                public override string TagName {
                    get { return "Nodes.GoToWebDestination"; }
                }
                public override string DisplayName {
                    get { return "Go To Destination"; }
                }
                public override Icon Icon {
                    get { return _icon; }
                }
                /// <summary>
                /// The loader and merge factories both build the node from an existing ObjectKey.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
                    return new GoToWebDestination(key);
                }
                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
                    return new GoToWebDestination(key);
                }
                /// <summary>
                /// Unlike the key-based factories, this one builds a new node attached to the given
                /// parent.
                /// </summary>
                public override AbstractNode CreateInstanceInParent(IParent<AbstractNode> parent) {
                    return new GoToWebDestination(parent);
                }
                public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
                    // Both checks must pass. The parent kind is matched by reference against the
                    // single WebFlow kind instance, so any other flow kind is rejected even if the
                    // base check allows it.
                    return BaseIsAllowedInKind(parentKind) && ReferenceEquals(parentKind, Flows.AbstractServerScreenFlowKind<Flows.WebFlow.Kind>.Instance);
                }
                public override BridaNia.MetaModel.Enumerations.RuntimeKind RuntimeKind {
                    get { return BridaNia.MetaModel.Enumerations.RuntimeKind.Web; }
                }
                public override int HelpId {
                    get { return 4012; }
                }
                public override string DocName {
                    get { return "GoToDestination"; }
                }
                /// <summary>
                /// The default property and the navigation property are both Destination.
                /// </summary>
                public sealed override PropertyDescriptor DefaultPropertyForKind {
                    get { return DestinationPropertyDescriptor; }
                }
                public sealed override PropertyDescriptor NavigationProperty {
                    get { return DestinationPropertyDescriptor; }
                }
                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass {
                    get { return BridaNia.Model.Implementation.SoftwareUnitClass.GoToWebDestination; }
                }
                /// <summary>
                /// Yields the shared position and disabled-state pairs from AbstractNode first,
                /// then the Destination pair specific to this node.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties {
                    get {
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.XPropertyDescriptor, AbstractNode.XPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.YPropertyDescriptor, AbstractNode.YPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.IsDisabledPropertyDescriptor, AbstractNode.IsDisabledPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DestinationPropertyDescriptor, DestinationPropertyMetadata);
                    }
                }
                /// <summary>
                /// Returns an empty sequence, so this node has no runtime properties.
                /// </summary>
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties {
                    get { return Enumerable.Empty<Triplet<string, bool, string>>(); }
                }
                /// <summary>
                /// Links come from AbstractNode and metadata from AbstractGoToDestinationNode.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children {
                    get {
                        yield return AbstractNode.LinksCollectionMetadata;
                        yield return AbstractGoToDestinationNode.MetadataCollectionMetadata;
                    }
                }
                /// <summary>
                /// Only destinations that implement IWebDestinationWithUrl are accepted. A null
                /// destination fails the `is` test and yields false.
                /// </summary>
                public override bool IsValidDestination(IDestination destination) {
                    return destination is IWebDestinationWithUrl;
                }
                public Kind() {
                }
            }

            /// <summary>
            /// Owner casts the base `owner` field back to GoToWebDestination. The cast only holds
            /// because the constructor accepts nothing but a GoToWebDestination.
            /// </summary>
            private class GoToWebDestinationScopeCache : AbstractGoToDestinationNode.AbstractGoToDestinationNodeScopeCache {
                private GoToWebDestination Owner {
                    get { return (GoToWebDestination)owner; }
                }
                public GoToWebDestinationScopeCache(GoToWebDestination owner) : base(owner) {
                }
                /// <summary>
                /// Only calls the base, so the cache holds exactly the entries the base
                /// go-to-destination cache adds.
                /// </summary>
                protected override void AddEntries() {
                    base.AddEntries();
                }
            }

            /// <summary>
            /// Owner casts OwnerObject in the same way, which relies on the constructor having
            /// received a GoToWebDestination.
            /// </summary>
            private class GoToWebDestinationScopeEntry : AbstractGoToDestinationNode.AbstractGoToDestinationNodeScopeEntry {
                private GoToWebDestination Owner {
                    get { return (GoToWebDestination)OwnerObject; }
                }
                public GoToWebDestinationScopeEntry(ScopeEntry parent, AbstractObject context, GoToWebDestination owner) : base(parent, context, owner) {
                }
            }

            /// <summary>
            /// Unlike ForEach, this node has only the three shared collections and no extra ones.
            /// </summary>
            internal new IEnumerable<CollectionMetadata> AllPropertiesCollections {
                get {
                    yield return TextResourcesCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                    yield return LinksCollectionMetadata;
                }
            }
            /// <summary>
            /// Destination is the only enumerated property.
            /// </summary>
            internal new IEnumerable<PropertyDescriptor> AllEnumeratedProperties {
                get {
                    yield return DestinationPropertyDescriptor;
                }
            }
        }

    }
}
