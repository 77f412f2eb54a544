/*
 * Describes the RefreshQuery node's kind (its names, icons, where it may be placed, its editable
 * properties and its child collections) and maps model interfaces to the child collections that
 * serve them. The Kind creates RefreshQuery instances when loading, when merging and when creating
 * inside a parent, and picks an icon according to the flow that holds the node. The scope cache
 * and scope entry classes add nothing beyond their node base classes.
 * GetCollectionsMetadataForType branches on its generic argument, returning links for metadata and
 * arguments for the other four listed interfaces.
 */
using System.Linq;

namespace ServiceStudio.Model
{
    using BridaNia.MetaModel.Enumerations;
    using BridaNia.Model;
    using Implementation = BridaNia.Model.Implementation;
    using BridaNia.RuntimeCommon;
    using MetaModel = BridaNia.MetaModel;
    using BridaNia.Model.Implementation;
    using ServiceStudio.Expressions;
    using ServiceStudio.Model;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.ModelFeatures;
    using ServiceStudio.Scope;
    using ServiceStudio.Serialization;
    using System.Collections.Generic;
    using System;
    using BridaNia.ObjectKeys;
    using System.Runtime.CompilerServices;
    using ServiceStudio;
    

    public static partial class Nodes
    {
        public sealed partial class RefreshQuery : AbstractNode, IBreakpointable
        {
            public sealed partial class Kind : AbstractNodeKind<RefreshQuery.Kind>
            {
                /// <summary>
                /// Loaded once and shared by every instance of this kind; the context-dependent
                /// icons in GetIconForObject are loaded on each call instead.
                /// </summary>
                private static readonly Icon _icon = "ServiceStudio.Framework/Images/DataSetRefresh.ico".ToIcon();

                public override string TagName { get { return "Nodes.RefreshQuery"; } }

                public override string DisplayName { get { return "Refresh Data"; } }

                public override Icon Icon { get { return _icon; } }

                /// <summary>
                /// The loader and merge factories both build the node from an existing key, while
                /// CreateInstanceInParent builds it from its parent.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                {
                    return new RefreshQuery(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                {
                    return new RefreshQuery(key);
                }

                public override AbstractNode CreateInstanceInParent(IParent<AbstractNode> parent)
                {
                    return new RefreshQuery(parent);
                }

                /// <summary>
                /// Checks run in order, so a node inside a DataScreenActionFlow gets the data
                /// action icon even if it is also on the client side; only nodes matching neither
                /// case fall back to the base icon.
                /// </summary>
                public override Icon GetIconForObject(AbstractObject sourceObject, bool isForObjectKind = false)
                {
                    if (sourceObject is NRFlows.DataScreenActionFlow)
                    {
                        return "ServiceStudio.Framework/Images/DataActionRefresh.ico".ToIcon();
                    }
                    else if (sourceObject.IsInsideClientSide)
                    {
                        return "ServiceStudio.Framework/Images/ClientDataSetRefresh.ico".ToIcon();
                    }
                    else
                    {
                        return base.GetIconForObject(sourceObject);
                    }
                }
                /// <summary>
                /// Both conditions must hold: the base rule, and a parent kind that is exactly the
                /// web screen action flow kind instance or the client screen action flow kind
                /// instance; any other parent, including other flow kinds, is rejected.
                /// </summary>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    return BaseIsAllowedInKind(parentKind) &&
                    (
                        parentKind == Flows.AbstractScreenActionFlowKind<Flows.WebScreenAction.Kind>.Instance
                        || parentKind == NRFlows.AbstractClientScreenActionFlowKind<NRFlows.ClientScreenActionFlow.Kind>.Instance
                    );
                }

                public override RuntimeKind RuntimeKind { get { return RuntimeKind.RefreshQuery; } }

                public override bool AutoOpenOnCreateByDrop { get { return true; } }

                public override bool IsSoftwareUnit { get { return true; } }

                public override string DocName { get { return "RefreshQuery"; } }

                /// <summary>
                /// Target serves as both the default property and the navigation property of this
                /// kind.
                /// </summary>
                public sealed override PropertyDescriptor DefaultPropertyForKind { get { return TargetPropertyDescriptor; } }

                public sealed override PropertyDescriptor NavigationProperty { get { return TargetPropertyDescriptor; } }

                public override SoftwareUnitClass SoftwareUnitClass { get { return SoftwareUnitClass.Node; } }

                /// <summary>
                /// Each pair binds a property descriptor to its metadata, yielded in a fixed order
                /// from position and the disabled flag through target, max records and start index.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(XPropertyDescriptor, XPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(YPropertyDescriptor, YPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(IsDisabledPropertyDescriptor, IsDisabledPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(TargetPropertyDescriptor, TargetPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(MaxRecordsPropertyDescriptor, MaxRecordsPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(StartIndexPropertyDescriptor, StartIndexPropertyMetadata);
                    }
                }

                /// <summary>
                /// No runtime properties are declared, so callers get an empty sequence rather than
                /// null.
                /// </summary>
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                {
                    get { return Enumerable.Empty<Triplet<string, bool, string>>(); }
                }

                /// <summary>
                /// Declares three child collections; GetCollectionsMetadataForType below returns
                /// links and arguments, but none of its branches return the metadata collection.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        yield return LinksCollectionMetadata;
                        yield return ArgumentsCollectionMetadata;
                        yield return MetadataCollectionMetadata;
                    }
                }
            }
            /// <summary>
            /// Casts the stored owner back to RefreshQuery for typed access; AddEntries only defers
            /// to the base, so this node contributes no scope entries of its own.
            /// </summary>
            private class RefreshQueryScopeCache : AbstractNode.AbstractNodeScopeCache
            {
                private RefreshQuery Owner { get { return (RefreshQuery)owner; } }

                public RefreshQueryScopeCache(RefreshQuery owner)
                    : base(owner)
                {
                }

                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }
            /// <summary>
            /// Mirrors the cache: typed Owner access over OwnerObject, with construction passed
            /// straight to the base entry.
            /// </summary>
            private class RefreshQueryScopeEntry : AbstractNode.AbstractNodeScopeEntry
            {
                private RefreshQuery Owner { get { return (RefreshQuery)OwnerObject; } }

                public RefreshQueryScopeEntry(ScopeEntry parent, AbstractObject context, RefreshQuery owner)
                    : base(parent, context, owner)
                {
                }
            }

            /// <summary>
            /// Lazy iterator: the branch is chosen and any type check runs only when the sequence
            /// is enumerated. For example, IReferenceableElement yields the arguments collection
            /// once, and IObjectWithMetadata yields links.
            /// </summary>
            public static global::System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsMetadataForType<Type>()
            {
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    yield return ArgumentsCollectionMetadata;
                }
                else
                {
                    // Unlike the RecordListToExcel node, which yields both metadata and links for
                    // this interface, this node yields only links.
                    if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
                    {
                        yield return LinksCollectionMetadata;
                    }
                    else
                    {
                        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
                        {
                            yield return ArgumentsCollectionMetadata;
                        }
                        else
                        {
                            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions))
                            {
                                yield return ArgumentsCollectionMetadata;
                            }
                            else
                            {
                                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
                                {
                                    yield return ArgumentsCollectionMetadata;
                                }
                                else
                                {
                                    // The type is not allowed. Did you add Nodes.RefreshQuery to a new type of model object?
                                    // In that case, you have to modify code manually in all the places
                                    // where similar ifs are done.

                                    Model.AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                                    // If the check returns, the sequence ends with no items.
                                    yield break;
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
