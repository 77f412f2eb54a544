/*
 * Describes the view-entity-data data set as a model kind: its tag and display name, how nodes are
 * built on load, on merge or under a parent, which parent kinds may hold one, and the properties,
 * runtime outputs and child collections it exposes. The default name and icon come from the first
 * entity used in the node's query and fall back to the base kind when there is none. Two private
 * scope classes, a cache and an entry, cast their owner to this data set type. The cache adds only
 * the base entries, and the entry hands itself out as a scope entry.
 */
using Newtonsoft.Json.Linq;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Expressions;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;

namespace ServiceStudio.Model {
    public static partial class Nodes {
        public sealed partial class ViewEntityDataDataSet {

            /// <summary>
            /// This class instance represents the kind of the Model Object supporting this part,
            /// which allows access to the Object in a non context-specific way.
            /// 
            /// Seealso: <see cref="AbstractObjectKind"/>
            /// </summary>
            public sealed partial class Kind : AbstractDataSetKind<ViewEntityDataDataSet.Kind> {

                public override string TagName {
                    get {
                        return "Nodes.ViewEntityDataDataSet";
                    }
                }

                public override string DisplayName {
                    get {
                        return ModelFrameworkConstants.DisplayNames.Nodes_ViewEntityDataDataSet;
                    }
                }

                public override bool ExcludeFromAutoDoc {
                    get {
                        return true;
                    }
                }

                /// <summary>
                /// The loader and merge paths both build the node from an existing key.
                /// CreateInstanceInParent below uses the parent constructor instead, with a null
                /// second argument.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
                    return new ViewEntityDataDataSet(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
                    return new ViewEntityDataDataSet(key);
                }

                public override AbstractNode CreateInstanceInParent(IParent<AbstractNode> parent) {
                    return new ViewEntityDataDataSet(parent, null);
                }

                /// <summary>
                /// Both tests must pass, so a parent kind that is not an AbstractEntityKind is
                /// rejected even when the base check allows it.
                /// </summary>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
                    return BaseIsAllowedInKind(parentKind) && parentKind is AbstractEntityKind;
                }

                public override bool IsCompilationUnit {
                    get {
                        return false;
                    }
                }

                public override bool IsSoftwareUnit {
                    get {
                        return false;
                    }
                }

                /// <summary>
                /// The node is neither a compilation unit nor a software unit, yet it still reports
                /// the DataSync software unit class.
                /// </summary>
                public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass {
                    get {
                        return BridaNia.Model.Implementation.SoftwareUnitClass.DataSync;
                    }
                }

                /// <summary>
                /// The pairs are yielded in a fixed order: node position and disabled flag, then
                /// query name, description, timeout, cache, record limits, type and change-tracking
                /// fields, then the client-side flag and start index. Because the getter is an
                /// iterator, each enumeration yields the sequence anew.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties {

                    get {
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.XPropertyDescriptor, AbstractNode.XPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.YPropertyDescriptor, AbstractNode.YPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.IsDisabledPropertyDescriptor, AbstractNode.IsDisabledPropertyMetadata);

                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractQuery.NamePropertyDescriptor, AbstractQuery.NamePropertyMetadata);

                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractQuery.DescriptionPropertyDescriptor, AbstractQuery.DescriptionPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractQuery.TimeoutPropertyDescriptor, AbstractQuery.TimeoutPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractQuery.CachePropertyDescriptor, AbstractQuery.CachePropertyMetadata);

                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractQuery.MaxRecordsPropertyDescriptor, AbstractQuery.MaxRecordsPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractQuery.TestMaxRecordsPropertyDescriptor, AbstractQuery.TestMaxRecordsPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractQuery.TypePropertyDescriptor, AbstractQuery.TypePropertyMetadata);

                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractQuery.CreatedByPropertyDescriptor, AbstractQuery.CreatedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractQuery.LastModifiedByPropertyDescriptor, AbstractQuery.LastModifiedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractQuery.LastModifiedDatePropertyDescriptor, AbstractQuery.LastModifiedDatePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractQuery.LastMergedByPropertyDescriptor, AbstractQuery.LastMergedByPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractQuery.LastMergedDatePropertyDescriptor, AbstractQuery.LastMergedDatePropertyMetadata);

                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractDataSet.IsClientSidePropertyDescriptor, AbstractDataSet.IsClientSidePropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractDataSet.StartIndexPropertyDescriptor, AbstractDataSet.StartIndexPropertyMetadata);
                    }
                }

                /// <summary>
                /// Each triplet holds a name, a flag and a type name. Here List has type RecordList
                /// and Count has type LongInteger, and the flag is false for both.
                /// </summary>
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties {
                    get {
                        yield return Triplet.Create("List", false, "RecordList");
                        yield return Triplet.Create("Count", false, "LongInteger");
                    }
                }

                /// <summary>
                /// These are the four child collections: links, query metadata, table and implicit
                /// parameters. The same four appear, in a different order, for IIntermediateObject
                /// in the element-selector mapping.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children {
                    get {
                        yield return LinksCollectionMetadata;
                        yield return AbstractQuery.MetadataCollectionMetadata;
                        yield return AbstractDataSet.TableCollectionMetadata;
                        yield return AbstractDataSet.ImplicitParametersCollectionMetadata;
                    }
                }

                /// <summary>
                /// This limit and AllowedOutLinks below are both zero, so these counts permit no
                /// non-comment incoming links and no outgoing links.
                /// </summary>
                public override int AllowedNonCommentInLinks {
                    get {
                        return 0;
                    }
                }

                public override int AllowedOutLinks {
                    get {
                        return 0;
                    }
                }

                public override bool AffectsParentValidity {
                    get {
                        return false;
                    }
                }

                /// <summary>
                /// For example, if the first entity used in the query is named Customer, the result
                /// is "Customer Data". With no entity, the base kind's default name is used.
                /// </summary>
                public override string GetDefaultName(AbstractObject obj) {
                    AbstractEntity entityUsedInQuery = GetEntity(obj);
                    if (entityUsedInQuery != null)
                        return entityUsedInQuery.Name + " Data";
                    return base.GetDefaultName(obj);
                }

                /// <summary>
                /// The isForObjectKind argument is not read. The node shows the icon of its first
                /// entity, or the kind's own Icon when there is no entity.
                /// </summary>
                public override Icon GetIconForObject(AbstractObject sourceObject, bool isForObjectKind = false) {
                    AbstractEntity entityUsedInQuery = GetEntity(sourceObject);
                    
                    return entityUsedInQuery == null ? Icon : entityUsedInQuery.Icon;

                }

                /// <summary>
                /// The direct cast throws InvalidCastException for any object that is not a
                /// ViewEntityDataDataSet. FirstOrDefault returns null on an empty sequence, and
                /// both callers above treat null as having no entity.
                /// </summary>
                private static AbstractEntity GetEntity(AbstractObject obj) {
                    return ((ViewEntityDataDataSet)obj).EntitiesUsedInQuery.FirstOrDefault();

                }
            }

            /// <summary>
            /// Owner casts the base owner field to this data set type.
            /// </summary>
            private class ViewEntityDataDataSetScopeCache : AbstractDataSetScopeCache {
                private ViewEntityDataDataSet Owner => (ViewEntityDataDataSet)owner;
                public ViewEntityDataDataSetScopeCache(ViewEntityDataDataSet owner) : base(owner) {
                }

                /// <summary>
                /// This override only delegates to the base, so the cache holds exactly the entries
                /// that AbstractDataSetScopeCache adds.
                /// </summary>
                protected override void AddEntries() {

                    base.AddEntries();
                }
            }

            /// <summary>
            /// The new Owner hides the base member and casts OwnerObject to this data set type. The
            /// class also implements IViewDataSourceScopeEntry.
            /// </summary>
            private class ViewEntityDataDataSetScopeEntry : AbstractDataSetScopeEntry, IViewDataSourceScopeEntry {
                private new ViewEntityDataDataSet Owner => (ViewEntityDataDataSet)OwnerObject;
                public ViewEntityDataDataSetScopeEntry(ScopeEntry parent, AbstractObject context, ViewEntityDataDataSet owner) : base(parent, context, owner) {
                }

                #region IDataSourceScopeEntry Members

                /// <summary>
                /// The entry meets the interface by returning itself, which compiles only because
                /// AbstractDataSetScopeEntry already derives from ScopeEntry.
                /// </summary>
                public ScopeEntry AsScopeEntry {
                    get {
                        return this;
                    }
                }
                #endregion
            }
        }
    }
}
