/*
 * Defines the aggregate node as a DataSet class with a nested Kind that describes it to the model.
 * The Kind builds DataSet instances when loading, merging or inserting into a parent. It publishes
 * the persisted properties, the runtime outputs and the child collections a DataSet carries, and
 * it decides in which parents the node may be placed. The scope cache and scope entry classes add
 * no behaviour of their own: they narrow their owner to DataSet and defer to their base classes.
 */
using System.Collections.Generic;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Implementation;
using BridaNia.Model.Logic.Nodes;
using ServiceStudio.Commands;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio
{
    namespace Model
    {


        #region Nodes

        public static partial class Nodes
        {
            #region DataSet

            public sealed partial class DataSet : AbstractDataSet, BridaNia.Model.Logic.Nodes.IAggregateNode, ICommandTarget, ICustomCommandTarget
            {
                #region Kind

                /// <summary>
                /// Exposes the kind object obtained from the generic base's Instance property for
                /// Kind, so callers can reach the kind through the node class itself.
                /// </summary>
                public static Kind DataSetObjectKind = AbstractDataSetKind<Kind>.Instance;
                public sealed partial class Kind : AbstractDataSetKind<Kind>
                {
                    public override string TagName { get { return "Nodes.DataSet"; } }
                    public override string DisplayName { get { return  "Aggregate"; } }

                    /// <summary>
                    /// The loader and merge paths both build a bare DataSet from the key alone, so
                    /// a loaded node and a merged node start out identical.
                    /// </summary>
                    protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                    {
                        return new DataSet(key);
                    }

                    protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                    {
                        return new DataSet(key);
                    }

                    public override AbstractNode CreateInstanceInParent(IParent<AbstractNode> parent)
                    {
                        // The cast to string is needed to pick the constructor overload for a null
                        // second argument; without it the call would be ambiguous or bind to
                        // another overload.
                        return new DataSet(parent, (string)null);
                    }

                    public override string DefaultName
                    {
                        get { return "Aggregate"; }
                    }

                    public override SoftwareUnitClass SoftwareUnitClass
                    {
                        get
                        {
                            return SoftwareUnitClass.Aggregate;
                        }
                    }

                    /// <summary>
                    /// The properties are yielded lazily and in a fixed order. Node-level position
                    /// and disabled state come first, then the shared query settings and audit
                    /// fields, and last the two DataSet-specific ones, client-side and start index.
                    /// </summary>
                    public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
                    {
                        get
                        {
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
                    /// Each triplet pairs a runtime output name with a flag and a type name: List
                    /// is typed RecordList and Count is typed LongInteger, both with the flag
                    /// false.
                    /// </summary>
                    public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                    {
                        get
                        {
                            yield return Triplet.Create("List", false, "RecordList");
                            yield return Triplet.Create("Count", false, "LongInteger");
                        }
                    }

                    /// <summary>
                    /// These four collections are the children a DataSet owns: links, query
                    /// metadata, tables and implicit parameters.
                    /// </summary>
                    public override IEnumerable<CollectionMetadata> Children
                    {
                        get
                        {
                            yield return AbstractNode.LinksCollectionMetadata;
                            yield return AbstractQuery.MetadataCollectionMetadata;
                            yield return AbstractDataSet.TableCollectionMetadata;
                            yield return AbstractDataSet.ImplicitParametersCollectionMetadata;
                        }
                    }

                    /// <summary>
                    /// The node is allowed only when the base check also passes, and because of
                    /// short-circuiting the base check runs only after the client-side test
                    /// succeeds. Outside client-side code the first test alone clears it. Inside
                    /// client-side code it passes in a mobile eSpace that is not a library, or in a
                    /// reactive eSpace that is not a library and where the ReactiveOffline feature
                    /// is usable. A client-side parent in a library eSpace is therefore rejected
                    /// whatever the base would say.
                    /// </summary>
                    public override bool IsAllowedInRuntimeKind(AbstractObject parentObject)
                    {
                        return ((!parentObject.IsInsideClientSide
                                || (parentObject.OwnerESpace.IsMobileEspace && !parentObject.OwnerESpace.IsLibraryEspace)
                                    || (parentObject.OwnerESpace.IsReactiveEspace
                                        && !parentObject.OwnerESpace.IsLibraryEspace
                                        && ModelFeatures.ModelFeatures.CanBeUsedInServiceStudio(ModelFeatures.ModelFeatures.ReactiveOffline, parentObject.OwnerESpace))
                                ) && base.IsAllowedInRuntimeKind(parentObject));
                    }
                }
                #endregion

                #region Scope Cache

                /// <summary>
                /// Adds no entries of its own, since AddEntries only forwards to the base.
                /// </summary>
                private class DataSetScopeCache : AbstractDataSet.AbstractDataSetScopeCache
                {
                    /// <summary>
                    /// The cast holds for caches built here, because the constructor only accepts a
                    /// DataSet.
                    /// </summary>
                    private DataSet Owner { get { return (DataSet)owner; } }

                    public DataSetScopeCache(DataSet owner) : base(owner)
                    { }

                    protected override void AddEntries()
                    {
                        base.AddEntries();
                    }
                }

                private class DataSetScopeEntry : AbstractDataSet.AbstractDataSetScopeEntry
                {
                    /// <summary>
                    /// Narrows the owner to DataSet; the constructor takes a DataSet owner, so the
                    /// cast holds for entries created through it.
                    /// </summary>
                    private DataSet Owner { get { return (DataSet)OwnerObject; } }

                    public DataSetScopeEntry(Scope.ScopeEntry parent, AbstractObject context, DataSet owner) : base(parent, context, owner)
                    { }
                }

                #endregion
            }
            #endregion
        }
        #endregion
    }
}
