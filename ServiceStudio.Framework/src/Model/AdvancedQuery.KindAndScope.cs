/*
 * Describes the SQL query node kind and gives it its scope types. Kind supplies the fixed metadata
 * for the node: tag and display names, the icon, help ids, the editable properties, the runtime
 * outputs and the child collections. It also creates instances for the three creation paths
 * (loader, merge and creation in a parent). IsAllowedInKind decides which flows may contain the
 * node. The scope cache and scope entry add nothing beyond AbstractQuery; they only type their
 * owner as AdvancedQuery.
 */
using System.Collections.Generic;
using System.Drawing;
using C5;
using BridaNia.Model.Logic.Nodes;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.Serialization;
using ServiceStudio.SQLExpressions;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using static ServiceStudio.Model.Nodes;
namespace ServiceStudio.Model {
    public static partial class Nodes {
        public sealed partial class AdvancedQuery : AbstractQuery, IActionNode, ISQLNode {

            public new sealed partial class Kind : AbstractQueryKind<AdvancedQuery.Kind> {
                /// <summary>
                /// Serialized tag for this kind; saved models store it, so changing it affects how
                /// existing models are read.
                /// </summary>
                public override string TagName { get { return "Nodes.AdvancedQuery"; } }
                public override string DisplayName => "SQL";

                public override Icon Icon { get { return _icon; } }
                private static readonly Icon _icon;

                public override bool IsAdvanced { get { return true; } }

                /// <summary>
                /// The loader and merge paths both rebuild the node from an existing object key,
                /// whereas CreateInstanceInParent makes a new node attached to a parent.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key) {
                    return new AdvancedQuery(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key) {
                    return new AdvancedQuery(key);
                }

                public override AbstractNode CreateInstanceInParent(IParent<AbstractNode> parent) {
                    return new AdvancedQuery(parent, null);
                }
                /// <summary>
                /// The base check must pass and the parent must be an action flow kind that is none
                /// of the four client flow kinds listed. For example, a parent kind that is an
                /// AbstractActionFlowKind and also an AbstractClientActionFlowKind is rejected, so
                /// this node can only be placed in flows that are not client-side.
                /// </summary>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
                    return this.BaseIsAllowedInKind(parentKind) && parentKind is Flows.AbstractActionFlowKind &&
                        !(parentKind is NRFlows.AbstractClientScreenActionFlowKind) &&
                        !(parentKind is NRFlows.AbstractClientActionFlowKind) &&
                        !(parentKind is NRFlows.AbstractClientExceptionHandlingFlowKind) && 
                        !(parentKind is NRFlows.AbstractSystemClientActionKind);
                }

                /// <summary>
                /// Runs once, before the first use of Kind, so every Kind instance shares the one
                /// icon loaded from this path.
                /// </summary>
                static Kind() {
                    string imageFilename = "ServiceStudio.Framework/Images/AdvancedQuery.ico";
                    _icon = imageFilename.ToIcon();
                }

                public override string DefaultName {
                    get {
                        return "SQL";
                    }
                }

                /// <summary>
                /// Fixed help ids for the property panel and the node; their values identify
                /// entries in the help content and are not computed.
                /// </summary>
                public override int PropertyHelpId  => 9002;


                public override int HelpId { get { return 17097; } }

                public override bool IsSoftwareUnit { get { return true; } }

                public override string DocName => "SQL";

                /// <summary>
                /// The SQL property is the one picked first for this kind, and it is also the last
                /// entry yielded by Properties below.
                /// </summary>
                public sealed override PropertyDescriptor DefaultPropertyForKind => AdvancedQuery.SQLPropertyDescriptor;

                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass=> BridaNia.Model.Implementation.SoftwareUnitClass.AdvancedQuery;

                /// <summary>
                /// A lazy iterator that yields 16 descriptor and metadata pairs in a fixed order
                /// each time it is enumerated: position, disabled flag, the inherited query
                /// properties (name through last-merged date), then SQL. The order shown here is
                /// the order in which consumers receive the properties.
                /// </summary>
                public override System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Pair<PropertyDescriptor, PropertyMetadata>> Properties {
                    get {
                        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(XPropertyDescriptor, XPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(YPropertyDescriptor, YPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(IsDisabledPropertyDescriptor, IsDisabledPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractQuery.NamePropertyDescriptor, AbstractQuery.NamePropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractQuery.DescriptionPropertyDescriptor, AbstractQuery.DescriptionPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractQuery.TimeoutPropertyDescriptor, AbstractQuery.TimeoutPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractQuery.CachePropertyDescriptor, AbstractQuery.CachePropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractQuery.MaxRecordsPropertyDescriptor, AbstractQuery.MaxRecordsPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractQuery.TestMaxRecordsPropertyDescriptor, AbstractQuery.TestMaxRecordsPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractQuery.TypePropertyDescriptor, AbstractQuery.TypePropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractQuery.CreatedByPropertyDescriptor, AbstractQuery.CreatedByPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractQuery.LastModifiedByPropertyDescriptor, AbstractQuery.LastModifiedByPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractQuery.LastModifiedDatePropertyDescriptor, AbstractQuery.LastModifiedDatePropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractQuery.LastMergedByPropertyDescriptor, AbstractQuery.LastMergedByPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractQuery.LastMergedDatePropertyDescriptor, AbstractQuery.LastMergedDatePropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(AdvancedQuery.SQLPropertyDescriptor, AdvancedQuery.SQLPropertyMetadata);
                    }
                }

                /// <summary>
                /// Each triplet holds a runtime output's name, a flag and its type name. Here both
                /// outputs have the flag set to false: List of type RecordList and Count of type
                /// LongInteger.
                /// </summary>
                public override IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties {
                    get {
                        yield return BridaNia.RuntimeCommon.Triplet.Create("List", false, "RecordList");
                        yield return BridaNia.RuntimeCommon.Triplet.Create("Count", false, "LongInteger");
                    }
                }

                /// <summary>
                /// Yields five child collections (links, metadata, query parameters, output
                /// structure and arguments), in the order consumers will iterate them.
                /// </summary>
                public override System.Collections.Generic.IEnumerable<CollectionMetadata> Children {
                    get {
                        yield return LinksCollectionMetadata;
                        yield return MetadataCollectionMetadata;
                        yield return QueryParametersCollectionMetadata;
                        yield return OutputStructureCollectionMetadata;
                        yield return ArgumentsCollectionMetadata;
                    }
                }
            }
            #region Scope

            /// <summary>
            /// Adds no scope entries of its own. AddEntries only delegates to the AbstractQuery
            /// cache, so this node has the same scope as any query.
            /// </summary>
            private class AdvancedQueryScopeCache : AbstractQuery.AbstractQueryScopeCache {

                private AdvancedQuery Owner => (AdvancedQuery)this.owner;

                public AdvancedQueryScopeCache(AdvancedQuery owner) : base(owner) { }

                protected override void AddEntries() {
                    base.AddEntries();
                }
            }

            /// <summary>
            /// Only narrows Owner with a cast to AdvancedQuery; construction passes parent, context
            /// and owner straight to the AbstractQuery entry.
            /// </summary>
            private class AdvancedQueryScopeEntry : AbstractQuery.AbstractQueryScopeEntry {

                private new AdvancedQuery Owner => (AdvancedQuery)this.OwnerObject;

                public AdvancedQueryScopeEntry(global::ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, AdvancedQuery owner) : base(parent, context, owner) { }
            }
            #endregion
        }
    }
}
