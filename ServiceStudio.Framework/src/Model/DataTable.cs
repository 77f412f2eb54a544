/*
 * Models one table of a data set as a tree of table operations: sources, combined sources with
 * joins, filters and sorts, and group-bys. Adding a source, join, filter or sort routes the change
 * to the operation under any group-by, then simplifies the tree and marks the cached record type
 * stale. The Type getter recomputes that type lazily from the root operation, and every
 * invalidation also reaches the parent data set. References to the type and the master source keep
 * the old name when their target goes away, so a later rename, import or merge can bind them
 * again. Every property also takes part in undo, binary and XML serialization, and merge.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Commands;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Expressions;
using ServiceStudio.Scope;
using ServiceStudio.Undo;
using static ServiceStudio.Undo.Operations;
using ServiceStudio.Verify;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.DragDrop;
using BridaNia.ObjectKeys;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Plugins;
using BridaNia.RuntimeCommon;
using ServiceStudio.Clone;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using PropertyType = BridaNia.MetaModel.Enumerations.PropertyType;
using JoinType = BridaNia.Model.Implementation.Enumerations.JoinType;
using IObject = ServiceStudio.Model.Interfaces.IObject;

namespace ServiceStudio.Model
{
    /// ${DataTable.TagName}<summary>Represents the <c>${AbstractElement.DisplayName}</c>. DataTables hold the definition of their data set, i.e. of all its columns (a.k.a. attributes, properties or fields) and their references (i.e. foreign keys). Even when a DataTable uses joins with other tables, it can only reference attributes directly, and not transitively.</summary>
    /// ${DataTable.TagName}<remarks>Relevant properties:<ul>
    /// <li><see cref="AbstractDataTable.MetadataCollection">Attributes</see></li>
    /// <li><see cref="AbstractDataTable.DataSourceUsages">DataSourceUsages</see></li>
    /// <li><see cref="Type">Type</see></li>
    /// <li><see cref="TableOperations">TableOperations</see></li>
    /// <li><see cref="RootOperation">RootOperation</see></li>
    /// <li><see cref="PreviewAttributes">PreviewAttributes</see></li>
    /// </ul></remarks>
    public sealed partial class DataTable : AbstractDataTable, IReferedInScope, IReferedByName, ITableOperationConsumer, IObjectWithPropertiesReferedByName, IParent<AbstractTableOperation>
    {
        /// <summary>
        /// Set only while ReduceOperationTree runs. OnAfterCollectionUpdate reads it to stop
        /// inferring a root and master source from a collection that is still being reshaped.
        /// </summary>
        private bool isReducingOperationTree;
        /// <summary>
        /// Cached record type of the table. It is stale while _typeValueIsValid is false, and it is
        /// refreshed through the Type getter from the root operation's resulting type.
        /// </summary>
        private AbstractType _type;
        /// <summary>
        /// Holds the name of a type that was cleared by reference replacement or merge. It stays
        /// registered with the owner eSpace, so a rename to that name can bind the reference again.
        /// </summary>
        private PreviousValue _previousTypeValue;
        /// <summary>
        /// Top of the operation tree. Its ResultingType is the table's type, and the table is
        /// registered as one of its referers.
        /// </summary>
        private ITableOperation _rootOperation;
        /// <summary>
        /// First live AddSource in the operation collection, filled in by OnAfterCollectionUpdate
        /// when it is missing. It is never reported as user visible.
        /// </summary>
        private DataSetOperations.AddSource _masterSource;
        /// <summary>
        /// Name of a master source that was cleared by reference replacement or merge. It works
        /// like the previous type value.
        /// </summary>
        private PreviousValue _previousMasterSourceValue;
        private string _createdBy;
        private string _lastModifiedBy;
        private DateTime _lastModifiedDate;
        private string _lastMergedBy;
        private DateTime _lastMergedDate;
        /// <summary>
        /// Starts as the shared empty placeholder. AddChild or InitializeCollectionDuringLoad
        /// replace it with a real collection before the first operation is stored.
        /// </summary>
        private ISSCollection<AbstractTableOperation> _tableOperations = Collections.EmptyCollection<AbstractTableOperation>();
        /// <summary>
        /// False means _type must be recomputed before use. It is flipped through the
        /// TypeValueIsValid property, so the change is undoable, except on load, where the field is
        /// written directly.
        /// </summary>
        private bool _typeValueIsValid;
        /// <summary>
        /// Field-level accessors, assigned in the static constructor, that read and write the
        /// backing fields directly. They are passed to Operations.CreateChangeField so an undo
        /// change can capture and restore a field without going through the property setters again.
        /// </summary>
        private static readonly Func<DataTable, AbstractType> _typeGetter;
        private static readonly Func<DataTable, PreviousValue> _previousTypeValueGetter;
        private static readonly Func<DataTable, ITableOperation> _rootOperationGetter;
        private static readonly Func<DataTable, DataSetOperations.AddSource> _masterSourceGetter;
        private static readonly Func<DataTable, PreviousValue> _previousMasterSourceValueGetter;
        private static readonly Func<DataTable, string> _createdByGetter;
        private static readonly Func<DataTable, string> _lastModifiedByGetter;
        private static readonly Func<DataTable, DateTime> _lastModifiedDateGetter;
        private static readonly Func<DataTable, string> _lastMergedByGetter;
        private static readonly Func<DataTable, DateTime> _lastMergedDateGetter;
        private static readonly Func<DataTable, ISSCollection<AbstractTableOperation>> _tableOperationsGetter;
        private static readonly Func<DataTable, bool> _typeValueIsValidGetter;
        private static readonly Action<DataTable, AbstractType> _typeSetter;
        private static readonly Action<DataTable, PreviousValue> _previousTypeValueSetter;
        private static readonly Action<DataTable, ITableOperation> _rootOperationSetter;
        private static readonly Action<DataTable, DataSetOperations.AddSource> _masterSourceSetter;
        private static readonly Action<DataTable, PreviousValue> _previousMasterSourceValueSetter;
        private static readonly Action<DataTable, string> _createdBySetter;
        private static readonly Action<DataTable, string> _lastModifiedBySetter;
        private static readonly Action<DataTable, DateTime> _lastModifiedDateSetter;
        private static readonly Action<DataTable, string> _lastMergedBySetter;
        private static readonly Action<DataTable, DateTime> _lastMergedDateSetter;
        private static readonly Action<DataTable, ISSCollection<AbstractTableOperation>> _tableOperationsSetter;
        private static readonly Action<DataTable, bool> _typeValueIsValidSetter;
        /// <summary>
        /// Metadata objects identify each property in update events, serializer and saver checks,
        /// and merge skip checks. Comparisons against them use reference identity, as in
        /// InnerOnPropertyUpdate.
        /// </summary>
        public static readonly PropertyMetadata TypePropertyMetadata;
        /// <summary>
        /// Has no field or descriptor. It exists only as an XML attribute written when the type is
        /// not saved, and LoadPropertyAttributes inverts it into _typeValueIsValid.
        /// </summary>
        public static readonly PropertyMetadata TypeWasSkippedPropertyMetadata;
        public static readonly PropertyMetadata PreviousTypeValuePropertyMetadata;
        public static readonly PropertyMetadata RootOperationPropertyMetadata;
        public static readonly PropertyMetadata MasterSourcePropertyMetadata;
        public static readonly PropertyMetadata PreviousMasterSourceValuePropertyMetadata;
        public static readonly PropertyMetadata CreatedByPropertyMetadata;
        public static readonly PropertyMetadata LastModifiedByPropertyMetadata;
        public static readonly PropertyMetadata LastModifiedDatePropertyMetadata;
        public static readonly PropertyMetadata LastMergedByPropertyMetadata;
        public static readonly PropertyMetadata LastMergedDatePropertyMetadata;
        public static readonly CollectionMetadata TableOperationsCollectionMetadata;
        /// <summary>
        /// Descriptors tie each property's metadata to getters and setters that go through the
        /// public properties. Validation, coercion and rebind use them.
        /// </summary>
        public static readonly TypePropertyDescriptor<DataTable, AbstractType> TypePropertyDescriptor;
        public static readonly PreviousValuePropertyDescriptor<DataTable> PreviousTypeValuePropertyDescriptor;
        public static readonly SourceOperationPropertyDescriptor<DataTable> RootOperationPropertyDescriptor;
        public static readonly ReferedByNamePropertyDescriptor<DataTable, DataSetOperations.AddSource> MasterSourcePropertyDescriptor;
        public static readonly PreviousValuePropertyDescriptor<DataTable> PreviousMasterSourceValuePropertyDescriptor;
        public static readonly StringPropertyDescriptor<DataTable> CreatedByPropertyDescriptor;
        public static readonly StringPropertyDescriptor<DataTable> LastModifiedByPropertyDescriptor;
        public static readonly DateTimePropertyDescriptor<DataTable> LastModifiedDatePropertyDescriptor;
        public static readonly StringPropertyDescriptor<DataTable> LastMergedByPropertyDescriptor;
        public static readonly DateTimePropertyDescriptor<DataTable> LastMergedDatePropertyDescriptor;
        /// <summary>
        /// Per-instance cache of the property descriptor array, built on the first read of
        /// Properties.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        /// <summary>
        /// These three static lists are shared by all instances. They are built lazily under the
        /// type lock in PropertyCollection.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        private static List<IPropertyDescriptor> propertyCollection;
        /// <summary>
        /// Exposing RootOperation as the consumed operation lets ReplaceInInternalConsumers find
        /// this table among an operation's consumers, like any other consumer.
        /// </summary>
        ServiceStudio.Model.Interfaces.ITableOperation ITableOperationConsumer.SourceOperation
        {
            get { return RootOperation; }
        }

        /// <summary>
        /// Raised when the source operation's view changes. Only a change to child collections
        /// bumps this table's view generation, so a property-only change leaves views alone.
        /// </summary>
        public void OnSourceOperationViewUpdate(Boolean childCollectionsChanged)
        {
            if (childCollectionsChanged)
            {
                IncreaseChildCollectionsViewGeneration();
            }
        }

        /// <summary>
        /// Assumes Type is a ListType. Any other type makes this property throw a
        /// NullReferenceException.
        /// </summary>
        public AbstractType ElementType
        {
            get { return (Type as ListType).ElementType; }
        }

        /// <summary>
        /// Keeps the table consistent after its operation collection changes. A deletion triggers a
        /// reduction of the tree. An empty collection deletes the table itself. Otherwise the root
        /// and master source are filled in when they are missing.
        /// </summary>
        protected override void OnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
        {
            // Only changes to the operation collection are handled here. Updates to other
            // collections go straight to the base class.
            if (collection.Index == CollectionIndex.TableOperations)
            {
                if (reason == UpdateReason.ChildDeleted)
                {
                    // The reduction runs before the emptiness check, so a reduction that removes
                    // the last remaining operation also ends with the table deleting itself.
                    ReduceOperationTree();
                }
                if (TableOperations.IsEmpty())
                {
                    this.Delete();
                }
                else
                {
                    // While a reduction is running, the collection passes through intermediate
                    // states, so the root and master source are not guessed from it.
                    if (!isReducingOperationTree)
                    {
                        // The root is inferred only when exactly one operation exists. With
                        // several operations it is ambiguous which one should be the root.
                        if (RootOperation == null && TableOperations.IsSingle())
                        {
                            // For example, after the first operation is added to an empty table,
                            // IsSingle holds and that operation becomes the root. A later second
                            // operation leaves an existing root untouched.
                            RootOperation = TableOperations.Single();
                        }
                        if (MasterSource == null)
                        {
                            // The first AddSource that is not a zombie becomes the master source.
                            // Zombies are skipped so the table never points at a deleted source.
                            MasterSource = TableOperations.OfType<DataSetOperations.AddSource>().Where(op => !op.IsZombie).FirstOrDefault();
                        }
                    }
                }
            }
            // The base handler runs after the local fix-ups, so it sees the inferred root and
            // master source.
            base.OnAfterCollectionUpdate(collection, reason);
        }

        /// <summary>
        /// The flag guards against re-entry. Deleting operations during the reduction raises
        /// ChildDeleted collection updates, and those updates would otherwise start a second
        /// reduction. The flag is not reset if an exception is thrown.
        /// </summary>
        internal void ReduceOperationTree()
        {
            if (!isReducingOperationTree)
            {
                isReducingOperationTree = true;
                // The walk starts at the current root. A null root matches no operation type in
                // the private overload, so nothing is reduced.
                ReduceOperationTree(RootOperation);
                isReducingOperationTree = false;
            }
        }

        /// <summary>
        /// Simplifies the tree from the given node downward. A CombineSources with no calculated
        /// attributes, joins, filters or sorts is removed when it has no sources. When it has
        /// exactly one source, it is collapsed into that source's operation, but only if the source
        /// still has its default calculated name. A CombineSources that wraps another
        /// CombineSources is merged into that child. A GroupBy with nothing to group or aggregate
        /// is removed. Any other operation type stops the walk.
        /// </summary>
        private void ReduceOperationTree(ITableOperation op)
        {
            // The walk stops at an AddSource, at any unhandled operation type, and at null. Only
            // CombineSources and GroupBy nodes are changed.
            if (op is DataSetOperations.CombineSources)
            {
                var combineOp = (DataSetOperations.CombineSources)op;
                // Any calculated attribute, join, filter or sort makes the CombineSources
                // meaningful, so the empty and single-source cases below are skipped and only
                // nesting is merged.
                if (combineOp.CalculatedAttributes.IsEmpty() && combineOp.Joins.IsEmpty() && combineOp.Filters.IsEmpty() && combineOp.Sorts.IsEmpty())
                {
                    if (combineOp.Sources.IsEmpty())
                    {
                        // The delete raises ChildDeleted on this table. The re-entry flag makes
                        // that update skip a nested reduction and skip root inference.
                        combineOp.Delete();
                        return;
                    }
                    else if (combineOp.Sources.IsSingle())
                    {
                        DataSource ds = combineOp.Sources.Single();
                        // dsOp is null when the source operation is not an ITableOperation. The
                        // recursion below then does nothing.
                        ITableOperation dsOp = ds.SourceOperation as ITableOperation;
                        // A DataSource that the user renamed is an alias that expressions may use,
                        // so the wrapper is kept and only the subtree below it is reduced.
                        if (ds.HasDefaultCalculatedName())
                        {
                            // Consumers and expressions are repointed before the delete, so
                            // nothing is left referring to the deleted operation.
                            ReplaceInInternalConsumers(combineOp, dsOp);
                            ReplaceInInternalExpressions(ds, dsOp);
                            combineOp.Delete();
                        }
                        // The recursion runs whether or not the wrapper was removed, so the
                        // subtree under a renamed single source is still simplified.
                        ReduceOperationTree(dsOp);
                        return;
                    }
                }
                // Only the first nested CombineSources is merged per call. The recursion on the
                // merged child then handles any further nesting.
                DataSource childCombineOpDS = combineOp.Sources.Where(ds => ds.SourceOperation is DataSetOperations.CombineSources).FirstOrDefault();
                // For example, an outer CombineSources with sources A and B and filter F, where
                // B's operation is an inner CombineSources, has A and F moved into the inner one.
                // The outer node is then deleted, and the walk continues from the inner node.
                if (childCombineOpDS != null)
                {
                    // The children other than the surviving child CombineSources are copied to an
                    // array first, because each MoveObject call changes DirectChildren while the
                    // loop runs.
                    var childrenExceptChildCombineOpDS = combineOp.DirectChildren.Where(child => child != childCombineOpDS).ToArray(); //this trickiness is because the move operation modifies the collection we're iterating over
                    // The surviving DataSource is left out of the move, so it is deleted together
                    // with combineOp.
                    ITableOperation childCombineOp = (ITableOperation)childCombineOpDS.SourceOperation;
                    foreach (AbstractObject obj in childrenExceptChildCombineOpDS)
                    {
                        // Each object keeps its identity and only changes parent, so expressions
                        // that refer to a moved join, filter or source still resolve.
                        ObjectCloner.MoveObject(obj, childCombineOp, null, false);
                    }
                    // After the move, anything that consumed this operation is pointed at the
                    // child that now holds the moved joins, filters and sorts.
                    ReplaceInInternalConsumers(combineOp, childCombineOp);
                    combineOp.Delete();
                    // The merged child may itself wrap another CombineSources, so it is reduced in
                    // turn.
                    ReduceOperationTree(childCombineOp);
                    return;
                }
                // Reached only when no source is a nested CombineSources. Each source's subtree is
                // then reduced independently.
                foreach (DataSource ds in combineOp.Sources)
                {
                    ReduceOperationTree(ds.SourceOperation);
                }
                return;
            }
            // A GroupBy is handled alone. The CombineSources beneath it is reached through the
            // recursion on its source operation.
            if (op is DataSetOperations.GroupBy)
            {
                var groupByOp = (DataSetOperations.GroupBy)op;
                // A GroupBy that has lost its source cannot produce rows, so it is deleted.
                // Execution then still falls through to the recursion below with a null operation,
                // where no type check matches and nothing happens.
                if (groupByOp.SourceOperation == null)
                {
                    groupByOp.Delete();
                }
                else if (groupByOp.GroupByAttributes.IsEmpty() && groupByOp.AggregateAttributes.IsEmpty())
                {
                    // The child is read before the delete, because the deleted GroupBy can no
                    // longer be asked for its source.
                    var childOp = groupByOp.SourceOperation;
                    groupByOp.Delete();
                    ReduceOperationTree(childOp);
                    return;
                }
                // Reached for a GroupBy that still groups or aggregates, and also after a GroupBy
                // with no source was deleted, in which case the argument is null.
                ReduceOperationTree(groupByOp.SourceOperation);
                return;
            }
        }
        
        #region type related

        /// <summary>
        /// When there is no root, or the root has no resolved type yet, the result is a list of the
        /// unknown record type. The type is therefore never null after a refresh.
        /// </summary>
        private AbstractType CalculateType()
        {
            if (RootOperation == null || RootOperation.ResultingType == null)
            {
                // For example, a new table with no operations reads as a list of the owner
                // eSpace's unknown record type, never as null.
                return OwnerESpace.GetListType(BasicTypes.GetUnknownRecordType(OwnerESpace));
            }
            else
            {
                return RootOperation.ResultingType;
            }
        }

        #endregion



        /// <summary>
        /// Hides the table from the scope of its own descendants and of its parent data set's own
        /// table, so it cannot refer to itself.
        /// </summary>
        public override bool ExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition)
        {
            // A null context has no ancestry to test, so the table stays visible.
            if (context == null)
            {
                return false;
            }
            // Parent.Table is compared with this table, so the table is hidden wherever the parent
            // data set's table is this one.
            return context.IsChildOf(this) || Parent.Table == this;
        }

        protected override void InnerOnPropertyUpdate(PropertyMetadata metadata)
        {
            base.InnerOnPropertyUpdate(metadata);
            // The type is invalidated whenever the root changes. If the new root is missing or has
            // no resulting type, the next recalculation falls back to the unknown record type.
            if (ReferenceEquals(metadata, RootOperationPropertyMetadata))
            {
                InvalidateType();
            }
        }

        /// <summary>
        /// Every public add method below goes through AddDetailsThing, so each one reduces the tree
        /// and invalidates the type after the addition.
        /// </summary>
        public DataSetOperations.AddSource AddSource(IDataSource newSource)
        {
            return AddDetailsThing(op => op.AddSource(newSource));
        }

        /// <summary>
        /// The data set's name is taken from the root operation. RootOperation must be set at that
        /// point, which happens when AddDetailsThing creates the operation and reduces the tree.
        /// </summary>
        public DataSetOperations.AddSource AddDataSourceAndDependencies(IDataSource newSource, bool shouldUpdateName)
        {
            // The operation is created and the tree reduced before the name is read, so
            // NameForDataSet reflects the final root.
            var res = AddDetailsThing(op => op.AddDataSourceAndDependencies(newSource, shouldUpdateName));
            if (shouldUpdateName)
            {
                Parent.SetNameIfDefault(RootOperation.NameForDataSet);
            }
            return res;
        }

        public DataSetOperations.AddSource AddReferredEntity(AbstractEntity referedEntity, AbstractAttribute outboundForeignKey)
        {
            return AddDetailsThing(op => op.AddReferredEntity(referedEntity, outboundForeignKey));
        }

        public DataSetOperations.AddSource AddRefererEntity(AbstractAttribute inboundForeignKey)
        {
            return AddDetailsThing(op => op.AddRefererEntity(inboundForeignKey));
        }

        public Filter AddFilter(String condition)
        {
            return AddDetailsThing(op => op.AddFilter(condition));
        }

        public Filter AddGroupByFilter(string condition)
        {
            // The only add method that targets the group-by rather than the details tree. It does
            // not reduce the tree or invalidate the type.
            return AddGroupByThing(op => op.AddFilter(condition));
        }

        public JoinCondition AddJoinCondition(ITableOperation leftOp, ITableOperation rightOp, String condition, JoinType joinType)
        {
            // leftOp and rightOp are passed through unchanged. The join condition is added to the
            // details root, not to either side.
            return AddDetailsThing(op => op.AddJoinCondition(leftOp, rightOp, condition, joinType));
        }

        public AttributeSort AddOrderBy(String expression, bool isDynamic = false)
        {
            return AddDetailsThing(op => op.AddOrderBy(expression, isDynamic));
        }

        /// <summary>
        /// Adds a join, filter, sort or source to the CombineSources under any group-by, creating
        /// that CombineSources when it is missing. Afterwards the tree is reduced and the type is
        /// recomputed, because the addition can change both the tree shape and the record type.
        /// </summary>
        private T AddDetailsThing<T>(Func<DataSetOperations.CombineSources, T> createThing)
        {
            // Read before any creation, so an existing group-by is kept on top and the new item
            // goes under it.
            ITableOperation detailsRootOp = DetailsRootOperation;
            if (detailsRootOp == null)
            {
                detailsRootOp = new DataSetOperations.CombineSources(this);
                // The new CombineSources is expected to become DetailsRootOperation as soon as it
                // is constructed. MustBe checks that expectation.
                detailsRootOp.MustBe(DetailsRootOperation);
            }
            // The item is created against the details root. Its returned value is kept even if the
            // reduction that follows removes or merges the node it was added to.
            T thing = detailsRootOp.AddLocal(createThing);
            // For example, a table whose details root is a bare CombineSources with one
            // default-named source is collapsed here into that source's operation.
            ReduceOperationTree();
            // Invalidation always happens, even when nothing in the tree changed shape, because
            // the added item may change the record type.
            InvalidateType();
            return thing;
        }

        /// <summary>
        /// Group-by filters go on the GroupBy operation itself, not on the details tree. The call
        /// fails with the given message when no group-by exists yet. RootOperation must not be null
        /// here.
        /// </summary>
        private T AddGroupByThing<T>(Func<DataSetOperations.CombineSources, T> addT)
        {
            // A null RootOperation throws here before the assertion runs. A null result from the
            // lookup is caught by MustBeSet with the message below.
            DataSetOperations.GroupBy groupByOp = RootOperation.TryGetLocalScopeGroupByOperation();
            groupByOp.MustBeSet("You can't add group filters without having made a group by first");
            // The callback is wrapped in a new lambda that forwards the operation it receives.
            return groupByOp.AddLocal(op => addT(op));

        }

        /// ${DataTable.TagName}<summary>All operations tree which constitutes this table.</summary>
        public ITableOperation DetailsRootOperation
        {
            // When a group-by exists, returns the operation beneath it, since row-level joins,
            // filters and sorts belong before the grouping. Otherwise returns the root. Returns
            // null when there is no root.
            get
            {
                if (RootOperation == null)
                {
                    return null;
                }
                DataSetOperations.GroupBy groupBy = RootOperation.TryGetLocalScopeGroupByOperation();
                if (groupBy != null)
                {
                    return groupBy.SourceOperation;
                }
                else
                {
                    return RootOperation;
                }
            }
        }

        #region attributes

        /// <summary>
        /// Walks the expressions that refer to a changed attribute. Sort and group-by references
        /// are re-verified so that scope visibility is checked again. Calculated, group-by and
        /// aggregate attributes that build on the changed attribute are then handled recursively,
        /// so the change spreads along chains of attributes. An attribute whose expression refers
        /// to itself is skipped, so a self-reference does not loop forever.
        /// </summary>
        internal static void OnAttributeExpressionDefinitionChanged(AbstractObject attribute)
        {
            // Only referers that are already loaded are visited. Each match on a calculated,
            // group-by or aggregate attribute recurses, so the depth follows the length of the
            // attribute chain.
            foreach (ParsedExpression referingExpression in attribute.LoadedReferersOfType<ParsedExpression>())
            {
                if (referingExpression.AssociatedProperty.IsOneOf(AttributeSort.OriginalAttributePropertyDescriptor, GroupByAttribute.OriginalAttributePropertyDescriptor))
                {
                    // If an expression is referencing this attribute in an AttributeSort or a GroupBy, it needs to be resolved again to make sure the referenced attribute is still visible in the scope
                    referingExpression.InvalidateSelfVerifyCache();
                }
                // Sorts are not in this list. A sort is only re-verified above and does not pass
                // the change on, since nothing builds on a sort.
                if (referingExpression.AssociatedProperty.IsOneOf(CalculatedAttribute.ValuePropertyDescriptor, GroupByAttribute.OriginalAttributePropertyDescriptor, AggregateAttribute.OriginalAttributePropertyDescriptor))
                {
                    AbstractObject referingAttribute = referingExpression.GetParent();
                    if (referingAttribute != attribute)
                    {
                        // invalidate and resolve all setters for calculated attributes of this table which referenced the renamed attribute
                        OnAttributeExpressionDefinitionChanged(referingAttribute);
                    }
                }
            }
        }

        /// <summary>
        /// The list of referers is copied with ToArray because deleting the parents changes that
        /// list while it is being enumerated.
        /// </summary>
        internal static void OnDeleteOriginalAttributeDependency(AbstractObject obj)
        {
            foreach (ParsedExpression referingExpression in obj.LoadedReferersOfType<ParsedExpression>().ToArray())
            {
                // Only sorts, aggregates and group-by attributes are removed. A calculated
                // attribute whose expression names the deleted attribute is left in place.
                if (referingExpression.AssociatedProperty.IsOneOf(AttributeSort.OriginalAttributePropertyDescriptor,
                                                                  AggregateAttribute.OriginalAttributePropertyDescriptor,
                                                                  GroupByAttribute.OriginalAttributePropertyDescriptor))
                {
                    // if the attribute is being deleted, the attribute sort needs to go
                    referingExpression.GetParent().Delete();
                }
            }
        }

        internal static void ReplaceInInternalExpressions(global::ServiceStudio.Model.Interfaces.IObject fromObject, global::ServiceStudio.Model.Interfaces.IObject toObject)
        {
            // The referers are copied before the loop because ReplaceReferences removes each
            // expression from the referer list of fromObject.
            foreach (ParsedExpression pe in fromObject.Object.ReferersOfType<ParsedExpression>().ToArray())
            {
                // Both arguments are unwrapped to their abstract objects, so a table operation and
                // a data source can be swapped for each other.
                pe.ReplaceReferences(fromObject.AsAbstractObject, toObject.AsAbstractObject);
            }
        }

        /// <summary>
        /// Redirects everything that consumes fromOp to toOp. A null toOp clears those references.
        /// A DataTable whose root is an AddSource has its root replaced directly, using the
        /// ReferenceReplaced reason. A consumer that lives inside toOp is skipped, so toOp is never
        /// made to consume itself.
        /// </summary>
        internal static void ReplaceInInternalConsumers(ITableOperation fromOp, ITableOperation toOp)
        {
            // fromOp must not be null. toOp may be null, and then the consumers' references are
            // cleared.
            fromOp.MustBeSet();
            AbstractObject toAbstractObject = toOp == null ? null : toOp.AsAbstractObject;
            //TableOperations and OperationConsumers both have to be fixed
            foreach (IReferer consumer in fromOp.AsAbstractObject.Referers.OfType<ITableOperationConsumer>().Cast<IReferer>().ToArray())
            {
                DataTable datatable = consumer as DataTable;
                // A DataTable consumer with a different kind of fromOp falls to the general branch
                // below and is redirected through ReplaceReferences.
                if (datatable != null && fromOp is DataSetOperations.AddSource)
                {
                    // A table that refers to an AddSource only as its master source, and not as
                    // its root, is left unchanged here.
                    if (datatable.RootOperation == fromOp)
                    {
                        // DataTable is the sole refer of this source, we need to adjust it
                        datatable.SetRootOperation(toOp, SetReason.ReferenceReplaced);
                    }
                }
                else if (((IImportTarget)consumer).Object.FindParentOrSelf<ITableOperation>() != toOp)
                {
                    consumer.ReplaceReferences(fromOp.AsAbstractObject, toAbstractObject);
                }
            }
        }

        internal override bool PropertyIsUserVisible(PropertyDescriptor prop)
        {
            // The master source is kept internal. Every other property keeps the visibility
            // decided by the base class.
            if (prop == MasterSourcePropertyDescriptor)
            {
                return false;
            }
            return base.PropertyIsUserVisible(prop);
        }

        /// <summary>
        /// The alias is the name of the first DataSource that refers to the operation. When there
        /// is none, the name of the underlying source is used instead.
        /// </summary>
        public string GetAlias(DataSetOperations.AddSource op)
        {
            DataSource ds = op.ReferersOfType<DataSource>().FirstOrDefault();
            // For example, a DataSource named Buyer over entity Customer gives Buyer. An AddSource
            // with no referring DataSource, or one whose name is null, gives Customer.
            return (ds == null ? null : ds.Name) ?? op.Source.AsAbstractObject.Name;
        }

        /// <summary>
        /// When the same source is added more than once, the operation whose alias matches the
        /// source's own name, or has no alias, is preferred. Otherwise the first operation on that
        /// source is returned. Returns null when the source is not in this table.
        /// </summary>
        public DataSetOperations.AddSource GetAddSourceOperation(IDataSource source)
        {
            // The query is lazy and is evaluated again by each FirstOrDefault below, calling
            // GetAlias again for each candidate.
            var ops = from op in TableOperations.OfType<DataSetOperations.AddSource>().Where(op => op.Source == source) select new Pair<DataSetOperations.AddSource, string>(op, GetAlias(op));
            // For example, with two AddSource operations on Customer aliased Buyer and Customer,
            // the Customer one is returned whatever its position. An operation with a null alias
            // also qualifies.
            var op1 = ops.FirstOrDefault(p => p.First.Source == source && (p.Second == null || p.Second == source.AsAbstractObject.Name));
            if (op1 != null)
            {
                return op1.First;
            }
            else
            {
                // The fallback takes the first operation on the source in collection order,
                // whatever its alias.
                var op2 = ops.FirstOrDefault(p => p.First.Source == source);
                if (op2 != null)
                {
                    return op2.First;
                }
            }
            return null;
        }

        /// <summary>
        /// Finds the source that was joined through a given foreign key. A join qualifies when its
        /// left side has the key's record type, its right side is the foreign entity, and its
        /// condition text contains the aliased key name. For example, an alias of Order and a key
        /// named CustomerId give the text "Order.CustomerId".
        /// </summary>
        public DataSetOperations.AddSource GetAddSourceOperationForForeignEntity(AbstractEntity foreignEntity, AbstractAttribute foreignKey)
        {
            // Only joins whose two sides are both AddSource operations qualify. The element-type
            // checks tie the left side to the key's owning record and the right side to the
            // foreign entity.
            foreach (JoinCondition join in this.GetAllChildrenOfType<JoinCondition>().Where(jc => jc.LeftSource != null && jc.LeftSource.SourceOperation is DataSetOperations.AddSource && jc.LeftSource.ElementType == foreignKey.ParentRecord
                                                                            && jc.RightSource != null && jc.RightSource.SourceOperation is DataSetOperations.AddSource && jc.RightSource.ElementType == foreignEntity))
            {
                // The alias comes from the left side, since the foreign key is an attribute of
                // that side's record.
                DataSetOperations.AddSource leftSide = (DataSetOperations.AddSource)join.LeftSource.SourceOperation;
                if (join.Condition.GetText().Contains(PrefixWithAlias(leftSide, foreignKey.Name)))
                {
                    return (DataSetOperations.AddSource)join.RightSource.SourceOperation;
                }
            }
            return null;
        }

        public DataSetOperations.AddSource GetAddSourceOperation(IDataSource source, string alias)
        {
            // Alias equality is exact and case-sensitive. A null alias matches only an operation
            // whose alias is null.
            var op = TableOperations.OfType<DataSetOperations.AddSource>().Where(op => op.Source == source).Select(op => new Pair<DataSetOperations.AddSource, string>(op, GetAlias(op))).FirstOrDefault(p => p.First.Source == source && p.Second == alias);
            if (op != null)
            {
                return op.First;
            }
            return null;
        }

        /// <summary>
        /// An empty alias yields the bare expression, with no leading dot. For example, alias
        /// "Order" and "Id" give "Order.Id", while an empty alias and "Id" give "Id".
        /// </summary>
        public string PrefixWithAlias(DataSetOperations.AddSource sourceOp, string expression)
        {
            string alias = GetAlias(sourceOp); //null will mean this is actually the master source
            // A null alias also counts as empty here, so it yields the bare expression as well.
            return (alias.IsEmpty() ? "" : alias + ".") + expression;
        }

        public string PrefixWithAlias(IDataSource source, string expression)
        {
            // GetAddSourceOperation returns null when the source is not in this table, and that
            // null is passed on to GetAlias.
            DataSetOperations.AddSource sourceOp = GetAddSourceOperation(source);
            return PrefixWithAlias(sourceOp, expression);
        }

        public IEnumerable<AttributeReference> PreviewAttributes
        {
            get
            {
                // A table with no root previews nothing, rather than failing.
                return RootOperation != null ? RootOperation.PreviewAttributes : Enumerable.Empty<AttributeReference>();
            }
        }

        public void MakeAttributesInUseVisible()
        {
            // Applies to every AddSource directly in the operation collection, each choosing its
            // own default set of attributes.
            TableOperations.OfType<DataSetOperations.AddSource>().Apply(op => op.SetDefaultAttributesInPreview());
        }

        public void MakeAllAttributesVisible()
        {
            // The counterpart of the method above: every attribute of every direct AddSource is
            // shown.
            TableOperations.OfType<DataSetOperations.AddSource>().Apply(op => op.ShowAllAttributesInPreview());
        }

        /// <summary>
        /// Adds the filter "Alias.IsActiveAttr = True" to the source operation only when the source
        /// is an entity that has an is-active attribute. Otherwise nothing is added and null is
        /// returned.
        /// </summary>
        public Filter TryAddIsActiveFilter(DataSetOperations.AddSource sourceOp)
        {
            AbstractEntity table = sourceOp.Source as AbstractEntity;
            if (table != null && table.GetIsActive() != null)
            {
                // For example, alias Customer and an is-active attribute named IsActive give
                // "Customer.IsActive = True".
                string condition = PrefixWithAlias(sourceOp, table.GetIsActive().Name) + " = True";
                // The filter goes on the source operation itself, not on the details root, and no
                // tree reduction or type invalidation follows.
                return sourceOp.AddLocal(op => op.AddFilter(condition));
            }
            return null;
        }

        #endregion

        #region cache

        public void InvalidateTopLevelScopeEntriesCachesOfPossibleReferers()
        {
        }

        #endregion

        #region properties

        public sealed override AbstractDataTableKind AbstractDataTableKind
        {
            // Every DataTable reports the same shared kind instance.
            get { return ServiceStudio.Model.AbstractDataTableKind<DataTable.Kind>.Instance; }
        }

        /// <summary>
        /// Each setter follows the same order. It takes the write lock, records an undo change,
        /// then swaps the field and the referer links, adding the new referer before removing the
        /// old one. It then updates the previous-value record and raises the property update.
        /// </summary>
        private void SetType(AbstractType value, SetReason reason)
        {
            // Reference comparison, so assigning the current type again records no undo change and
            // raises no event.
            if (_type != value)
            {
                EnterWriteLock();
                try
                {
                    // The type-change actions are computed before the field changes, because they
                    // need both the old and the new type. They run only after the property update
                    // has been raised.
                    IEnumerable<Action> typeChangeActions = AbstractType.HandleTypeChange(this, _type, value);
                    AbstractType previousType = _type;
                    // The undo change is recorded before the field is overwritten, so it captures
                    // the old value through the field getter.
                    Operations.CreateChangeField(this, _typeGetter, _typeSetter, TypePropertyDescriptor.PropertyCSharpType);
                    _type = value;
                    if (_type != null)
                    {
                        _type.AddReferer(this);
                    }
                    if (previousType != null)
                    {
                        previousType.RemoveReferer(this);
                    }
                    // A type is cleared by ReferenceReplaced only when its target is deleted.
                    // Storing the old name lets a later object with the same name be rebound. A
                    // clear with any other reason leaves the stored value unchanged.
                    if (value == null)
                    {
                        if (reason == SetReason.ReferenceReplaced && !IsZombie)
                        {
                            PreviousTypeValue = new PreviousValue((IReferer)this, (IReferedByName)previousType);
                        }
                    }
                    else
                    {
                        // Setting a real type discards the stored previous name, which also
                        // unregisters it from the owner eSpace through SetPreviousTypeValue.
                        PreviousTypeValue = null;
                    }
                    OnPropertyUpdate(TypePropertyMetadata);
                    if (typeChangeActions != null)
                    {
                        // The actions run inside the write lock, after listeners have seen the new
                        // type.
                        typeChangeActions.Apply(action => action());
                    }
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// The named reference is registered with the eSpace, so that a rename of a matching object
        /// calls Rebind on this table.
        /// </summary>
        private void SetPreviousTypeValue(PreviousValue value, SetReason reason)
        {
            if (_previousTypeValue != value)
            {
                EnterWriteLock();
                try
                {
                    // The old record is unregistered before the new one is registered, so the
                    // owner eSpace does not keep an entry for a value that was replaced.
                    if (_previousTypeValue != null)
                    {
                        OwnerESpace.UnregisterNamedReference((IObjectWithPropertiesReferedByName)this, _previousTypeValue);
                    }
                    Operations.CreateChangeField(this, _previousTypeValueGetter, _previousTypeValueSetter, PreviousTypeValuePropertyDescriptor.PropertyCSharpType);
                    _previousTypeValue = value;
                    if (_previousTypeValue != null)
                    {
                        OwnerESpace.RegisterNamedReference((IObjectWithPropertiesReferedByName)this, _previousTypeValue);
                    }
                    OnPropertyUpdate(PreviousTypeValuePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Unlike the type and master source, no previous value is kept for the root, so clearing
        /// it by reference replacement leaves nothing to rebind by name.
        /// </summary>
        private void SetRootOperation(ITableOperation value, SetReason reason)
        {
            if (_rootOperation != value)
            {
                EnterWriteLock();
                try
                {
                    ITableOperation previousRootOperation = _rootOperation;
                    Operations.CreateChangeField(this, _rootOperationGetter, _rootOperationSetter, RootOperationPropertyDescriptor.PropertyCSharpType);
                    _rootOperation = value;
                    if (_rootOperation != null)
                    {
                        _rootOperation.AsAbstractObject.AddReferer(this);
                    }
                    if (previousRootOperation != null)
                    {
                        previousRootOperation.AsAbstractObject.RemoveReferer(this);
                    }
                    // InnerOnPropertyUpdate reacts to this same metadata by invalidating the type,
                    // so any change of root makes the next Type read recompute.
                    OnPropertyUpdate(RootOperationPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Follows the same steps as SetType, including keeping the old name when the source is
        /// cleared by ReferenceReplaced on a live table.
        /// </summary>
        private void SetMasterSource(DataSetOperations.AddSource value, SetReason reason)
        {
            if (_masterSource != value)
            {
                EnterWriteLock();
                try
                {
                    DataSetOperations.AddSource previousMasterSource = _masterSource;
                    Operations.CreateChangeField(this, _masterSourceGetter, _masterSourceSetter, MasterSourcePropertyDescriptor.PropertyCSharpType);
                    _masterSource = value;
                    if (_masterSource != null)
                    {
                        _masterSource.AddReferer(this);
                    }
                    if (previousMasterSource != null)
                    {
                        previousMasterSource.RemoveReferer(this);
                    }
                    if (value == null)
                    {
                        if (reason == SetReason.ReferenceReplaced && !IsZombie)
                        {
                            PreviousMasterSourceValue = new PreviousValue((IReferer)this, (IReferedByName)previousMasterSource);
                        }
                    }
                    else
                    {
                        PreviousMasterSourceValue = null;
                    }
                    OnPropertyUpdate(MasterSourcePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        private void SetPreviousMasterSourceValue(PreviousValue value, SetReason reason)
        {
            if (_previousMasterSourceValue != value)
            {
                EnterWriteLock();
                try
                {
                    if (_previousMasterSourceValue != null)
                    {
                        OwnerESpace.UnregisterNamedReference((IObjectWithPropertiesReferedByName)this, _previousMasterSourceValue);
                    }
                    // The field is written only after the old registration is dropped, and the new
                    // one is registered right after, so registration and field never disagree on
                    // exit.
                    Operations.CreateChangeField(this, _previousMasterSourceValueGetter, _previousMasterSourceValueSetter, PreviousMasterSourceValuePropertyDescriptor.PropertyCSharpType);
                    _previousMasterSourceValue = value;
                    if (_previousMasterSourceValue != null)
                    {
                        OwnerESpace.RegisterNamedReference((IObjectWithPropertiesReferedByName)this, _previousMasterSourceValue);
                    }
                    OnPropertyUpdate(PreviousMasterSourceValuePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        private void SetCreatedBy(string value, SetReason reason)
        {
            // An empty value, or one that differs only by newlines, is normalized before the
            // comparison, so it does not record a change with no effect.
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            if (_createdBy != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _createdByGetter, _createdBySetter, CreatedByPropertyDescriptor.PropertyCSharpType);
                    _createdBy = value;
                    OnPropertyUpdate(CreatedByPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        private void SetLastModifiedBy(string value, SetReason reason)
        {
            // Normalized like CreatedBy, so the comparison below ignores differences that
            // normalization removes.
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            if (_lastModifiedBy != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _lastModifiedByGetter, _lastModifiedBySetter, LastModifiedByPropertyDescriptor.PropertyCSharpType);
                    _lastModifiedBy = value;
                    OnPropertyUpdate(LastModifiedByPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        private void SetLastModifiedDate(DateTime value, SetReason reason)
        {
            // DateTime values compare by value, and they are not normalized before the comparison.
            if (_lastModifiedDate != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _lastModifiedDateGetter, _lastModifiedDateSetter, LastModifiedDatePropertyDescriptor.PropertyCSharpType);
                    _lastModifiedDate = value;
                    OnPropertyUpdate(LastModifiedDatePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        private void SetLastMergedBy(string value, SetReason reason)
        {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            if (_lastMergedBy != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _lastMergedByGetter, _lastMergedBySetter, LastMergedByPropertyDescriptor.PropertyCSharpType);
                    _lastMergedBy = value;
                    OnPropertyUpdate(LastMergedByPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        private void SetLastMergedDate(DateTime value, SetReason reason)
        {
            if (_lastMergedDate != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _lastMergedDateGetter, _lastMergedDateSetter, LastMergedDatePropertyDescriptor.PropertyCSharpType);
                    _lastMergedDate = value;
                    OnPropertyUpdate(LastMergedDatePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        public AbstractType Type
        {
            get
            {
                // The lazy type refresh runs only when the eSpace allows it and the global Command
                // lock can be taken without waiting. If the lock is busy, the current cached value
                // is returned, even if it is stale, so the getter never blocks.
                if (OwnerESpace.CanRefreshCachePropertiesNow && System.Threading.Monitor.TryEnter(typeof(Command)))
                {
                    try
                    {
                        RefreshCacheProperties();
                    }
                    finally
                    {
                        System.Threading.Monitor.Exit(typeof(Command));
                    }
                }
                // Returns whatever is cached. When the refresh was skipped, or the flag was still
                // valid, this may be a value computed before later edits.
                return _type;
            }
            // Private, so only code in this class assigns the type: refresh, rebind, import state
            // refresh and the delegates used by the descriptor.
            private set { SetType(value, SetReason.PropertyChanged); }
        }

        public PreviousValue PreviousTypeValue
        {
            get { return _previousTypeValue; }
            private set { SetPreviousTypeValue(value, SetReason.PropertyChanged); }
        }

        public ITableOperation RootOperation
        {
            get { return _rootOperation; }
            // Public, and any assignment invalidates the type through InnerOnPropertyUpdate.
            set { SetRootOperation(value, SetReason.PropertyChanged); }
        }

        public DataSetOperations.AddSource MasterSource
        {
            get { return _masterSource; }
            // Callers may set the master source directly, and OnAfterCollectionUpdate also fills
            // it when it is null.
            set { SetMasterSource(value, SetReason.PropertyChanged); }
        }

        public PreviousValue PreviousMasterSourceValue
        {
            get { return _previousMasterSourceValue; }
            private set { SetPreviousMasterSourceValue(value, SetReason.PropertyChanged); }
        }

        public string CreatedBy
        {
            get { return _createdBy; }
            set { SetCreatedBy(value, SetReason.PropertyChanged); }
        }

        public string LastModifiedBy
        {
            get { return _lastModifiedBy; }
            set { SetLastModifiedBy(value, SetReason.PropertyChanged); }
        }

        public DateTime LastModifiedDate
        {
            get { return _lastModifiedDate; }
            set { SetLastModifiedDate(value, SetReason.PropertyChanged); }
        }

        public string LastMergedBy
        {
            get { return _lastMergedBy; }
            set { SetLastMergedBy(value, SetReason.PropertyChanged); }
        }

        public DateTime LastMergedDate
        {
            get { return _lastMergedDate; }
            set { SetLastMergedDate(value, SetReason.PropertyChanged); }
        }

        public override bool IsUserVisible
        {
            // The table is never shown as a user-visible object itself, whatever the base class
            // reports.
            get { return false; }
        }

        public Nodes.AbstractDataSet Parent
        {
            // The cast assumes the parent is a data set. Kind.IsAllowedInKind only allows
            // DataTable under data-set kinds.
            get { return (Nodes.AbstractDataSet)GetParent(); }
        }

        public sealed override void Execute(ParentDependentAction action)
        {
            action.Execute<DataTable>(Parent, this);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override void Accept(Visitor visitor)
        {
            visitor.Visit(this);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
        {
            return visitor.OnEnter(this);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
        {
            visitor.OnExit(this);
        }

        public override IEnumerable<PropertyDescriptor> Properties
        {
            get
            {
                if (properties == null)
                {
                    // Base descriptors come first, then the ten local ones, including both
                    // previous-value descriptors. The result is stored as an array, so later reads
                    // reuse it.
                    properties = base.Properties.Concat(new PropertyDescriptor[] {
                        TypePropertyDescriptor,
                        PreviousTypeValuePropertyDescriptor,
                        RootOperationPropertyDescriptor,
                        MasterSourcePropertyDescriptor,
                        PreviousMasterSourceValuePropertyDescriptor,
                        CreatedByPropertyDescriptor,
                        LastModifiedByPropertyDescriptor,
                        LastModifiedDatePropertyDescriptor,
                        LastMergedByPropertyDescriptor,
                        LastMergedDatePropertyDescriptor }).ToArray();
                }
                return properties;
            }
        }

        public override PropertyDescriptor GetPropertyByName(string name)
        {
            // Names are compared exactly. An unknown name falls through to the base class, which
            // handles inherited properties.
            if (name == TypePropertyDescriptor.Name)
            {
                return TypePropertyDescriptor;
            }
            if (name == PreviousTypeValuePropertyDescriptor.Name)
            {
                return PreviousTypeValuePropertyDescriptor;
            }
            if (name == RootOperationPropertyDescriptor.Name)
            {
                return RootOperationPropertyDescriptor;
            }
            if (name == MasterSourcePropertyDescriptor.Name)
            {
                return MasterSourcePropertyDescriptor;
            }
            if (name == PreviousMasterSourceValuePropertyDescriptor.Name)
            {
                return PreviousMasterSourceValuePropertyDescriptor;
            }
            if (name == CreatedByPropertyDescriptor.Name)
            {
                return CreatedByPropertyDescriptor;
            }
            if (name == LastModifiedByPropertyDescriptor.Name)
            {
                return LastModifiedByPropertyDescriptor;
            }
            if (name == LastModifiedDatePropertyDescriptor.Name)
            {
                return LastModifiedDatePropertyDescriptor;
            }
            if (name == LastMergedByPropertyDescriptor.Name)
            {
                return LastMergedByPropertyDescriptor;
            }
            if (name == LastMergedDatePropertyDescriptor.Name)
            {
                return LastMergedDatePropertyDescriptor;
            }
            return base.GetPropertyByName(name);
        }

        protected override void ValidateProperties(Action<VerifyMessage> addMessage)
        {
            base.ValidateProperties(addMessage);
            // Type and root are both reported when missing. Type is read through its getter here,
            // so a refresh may run before the check.
            TypePropertyDescriptor.ValidateMandatory(this, addMessage);
            RootOperationPropertyDescriptor.ValidateMandatory(this, addMessage);
            if (PreviousMasterSourceValue != null && PropertyIsUserVisible(MasterSourcePropertyDescriptor))
            {
                // Asserts that a master source with a stored previous name is itself unset.
                DebugExtensions.MustNotBeSet(MasterSource);
                addMessage(new VerifyMessage((IObject)this, (PropertyDescriptor)MasterSourcePropertyDescriptor, VerifyMessageId.InvalidOptionalPropertyValue_PropertyIn_WithPrevious,
                    new string[] { MasterSourcePropertyDescriptor.GetDisplayName(this), PreviousMasterSourceValue.PreviousNameUsedInReference }));
            }
        }

        #endregion

        #region children

        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
        {
            // Lists the collections where descendants of the given kind may appear at any depth.
            // Sorts, joins, filters and data sources live inside operations, so they point to
            // TableOperations.
            if (typeof(Type) == typeof(AttributeReference))
            {
                yield return TableOperationsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AttributeSort))
            {
                yield return TableOperationsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(DataSetOperations.AddSource))
            {
                yield return TableOperationsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(DataSource))
            {
                yield return TableOperationsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Filter))
            {
                yield return TableOperationsCollectionMetadata;
                yield break;
            }
            // Intermediate objects can come from both collections, so both are yielded, metadata
            // first.
            if (typeof(Type) == typeof(IIntermediateObject))
            {
                yield return AbstractDataTable.MetadataCollectionMetadata;
                yield return TableOperationsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithCalculatedName))
            {
                yield return TableOperationsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithMetadata))
            {
                yield return TableOperationsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
            {
                yield return TableOperationsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithWritableName))
            {
                yield return TableOperationsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IReferedByName))
            {
                yield return TableOperationsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ITableOperation))
            {
                yield return TableOperationsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(JoinCondition))
            {
                yield return TableOperationsCollectionMetadata;
                yield break;
            }
            // A type with no match yields nothing. The call only checks the type against the
            // eSpace element selector.
            AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
        {
            // The direct variant leaves out sorts, filters, joins, data sources and attribute
            // references, which appear only deeper inside operations.
            if (typeof(Type) == typeof(DataSetOperations.AddSource))
            {
                yield return TableOperationsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IIntermediateObject))
            {
                yield return AbstractDataTable.MetadataCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithMetadata))
            {
                yield return TableOperationsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
            {
                yield return TableOperationsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithWritableName))
            {
                yield return TableOperationsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IReferedByName))
            {
                yield return TableOperationsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ITableOperation))
            {
                yield return TableOperationsCollectionMetadata;
                yield break;
            }
            AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        public ISSCollection<AbstractTableOperation> TableOperations
        {
            get { return _tableOperations; }
            private set
            {
                if (_tableOperations != value)
                {
                    // Only an undo change is recorded. No property event is raised, and callers
                    // raise the collection update themselves.
                    Operations.CreateChangeField(this, _tableOperationsGetter, _tableOperationsSetter);
                    _tableOperations = value;
                }
            }
        }

        public sealed override IEnumerable<CollectionMetadata> ChildCollections
        {
            get
            {
                // Operations are listed before the inherited metadata collection.
                yield return TableOperationsCollectionMetadata;
                yield return AbstractDataTable.MetadataCollectionMetadata;
            }
        }

        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
        {
            if (collectionIndex == CollectionIndex.TableOperations)
            {
                // A child is accepted only when it is a table-operation kind that also allows this
                // table as its parent.
                return childKind is AbstractTableOperationKind && childKind.IsAllowedIn(this);
            }
            return base.AcceptsKindInCollection(collectionIndex, childKind);
        }

        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
        {
            if (collectionIndex == CollectionIndex.TableOperations)
            {
                // The field is returned as it is, including the shared empty placeholder before
                // the first add.
                return _tableOperations;
            }
            return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
        }

        /// <summary>
        /// During load, the collection may already hold system-structure operations. A new
        /// collection is created with room for both those operations and the loaded ones, and the
        /// system operations are copied into it first, so they are kept.
        /// </summary>
        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
        {
            if (collectionIndex == CollectionIndex.TableOperations)
            {
                // Which assertion applies depends on a feature flag. Either way, the collection
                // being replaced is expected to be read-only, or, with the flag on, one that may
                // hold system objects.
                if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                {
                    DebugExtensions.MustBeTrue(_tableOperations.IsReadOnly);
                }
                else
                {
                    DebugExtensions.MustBeTrue(_tableOperations.IsReadOnly || ModelExtensions.MayContainSystemObjects(collectionIndex));
                }
                // When no system operations are present, the collection is simply allocated with
                // the loaded capacity.
                if (_tableOperations.IsEmpty())
                {
                    _tableOperations = Collections.CreateSSCollection<AbstractTableOperation>(this, TableOperationsCollectionMetadata, capacity);
                    return;
                }
                DebugExtensions.MustBeTrue(_tableOperations.All(x => x.FromSystemStructure));
                ISSCollection<AbstractTableOperation> systemOperations = _tableOperations;
                // For example, two system operations and a loaded capacity of five give a
                // collection sized for seven.
                _tableOperations = Collections.CreateSSCollection<AbstractTableOperation>(this, TableOperationsCollectionMetadata, capacity + systemOperations.Count);
                ((C5.IExtensible<AbstractTableOperation>)_tableOperations).AddAll(systemOperations);
                return;
            }
            base.InitializeCollectionDuringLoad(collectionIndex, capacity);
        }

        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
        {
            if (collectionIndex == CollectionIndex.TableOperations)
            {
                // Goes through the property, so the placeholder also reports empty.
                return TableOperations.IsEmpty();
            }
            return base.ChildCollectionIsEmpty(collectionIndex);
        }

        /// <summary>
        /// The empty placeholder collection is replaced with a real collection on the first add.
        /// The add runs inside the scope-cache change wrapper, and the Created event is raised
        /// after OnAfterChildAdded.
        /// </summary>
        void IParent<AbstractTableOperation>.AddChild(AbstractTableOperation child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                // Initialize is given the current collection, which lets it swap the placeholder
                // for a real collection. The TableOperations setter records that swap for undo.
                TableOperations = Collections.Initialize<AbstractTableOperation>(TableOperations, this, TableOperationsCollectionMetadata, null);
                // AndCheckResult asserts that the add reported success.
                DebugExtensions.AndCheckResult(((C5.ICollection<AbstractTableOperation>)TableOperations).Add(child));
            });
            OnAfterChildAdded(child);
            // This ChildCreated update is the one OnAfterCollectionUpdate reacts to, inferring a
            // root and master source once the operation is in place.
            OnCollectionUpdate(TableOperationsCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
        }

        /// <summary>
        /// ChildDeleted is raised before OnAfterChildRemoved. That event is what starts the tree
        /// reduction and the self-delete in OnAfterCollectionUpdate.
        /// </summary>
        void IParent<AbstractTableOperation>.RemoveChild(AbstractTableOperation child)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
            {
                DebugExtensions.AndCheckResult(((C5.ICollection<AbstractTableOperation>)TableOperations).Remove(child));
            });
            OnCollectionUpdate(TableOperationsCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
            OnAfterChildRemoved(child, -1);
        }

        void IParent<AbstractTableOperation>.OnChildUpdate(AbstractTableOperation child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            // A change inside any operation is reported as an update of the whole operation
            // collection, with the original change passed along.
            OnCollectionUpdate(TableOperationsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<AbstractTableOperation>.GetChildCollectionMetadata(AbstractTableOperation child)
        {
            // Every operation child belongs to the single TableOperations collection, whatever the
            // child is.
            return TableOperationsCollectionMetadata;
        }

        ISSCollection<AbstractTableOperation> IParent<AbstractTableOperation>.GetChildCollection(AbstractTableOperation child)
        {
            return TableOperations;
        }

        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
        {
            // Any table-operation kind maps to the operation collection. Other kinds are resolved
            // by the base class.
            if (kind is AbstractTableOperationKind)
            {
                return TableOperationsCollectionMetadata;
            }
            return base.GetChildCollectionMetadataForKind(kind);
        }

        #endregion

        #region construction

        static DataTable()
        {
            // These delegates touch the fields directly and are kept for undo. The later local
            // delegates go through the properties instead.
            _typeGetter = obj => obj._type;
            _typeSetter = (obj, val) => obj._type = val;
            _previousTypeValueGetter = obj => obj._previousTypeValue;
            _previousTypeValueSetter = (obj, val) => obj._previousTypeValue = val;
            _rootOperationGetter = obj => obj._rootOperation;
            _rootOperationSetter = (obj, val) => obj._rootOperation = val;
            _masterSourceGetter = obj => obj._masterSource;
            _masterSourceSetter = (obj, val) => obj._masterSource = val;
            _previousMasterSourceValueGetter = obj => obj._previousMasterSourceValue;
            _previousMasterSourceValueSetter = (obj, val) => obj._previousMasterSourceValue = val;
            _createdByGetter = obj => obj._createdBy;
            _createdBySetter = (obj, val) => obj._createdBy = val;
            _lastModifiedByGetter = obj => obj._lastModifiedBy;
            _lastModifiedBySetter = (obj, val) => obj._lastModifiedBy = val;
            _lastModifiedDateGetter = obj => obj._lastModifiedDate;
            _lastModifiedDateSetter = (obj, val) => obj._lastModifiedDate = val;
            _lastMergedByGetter = obj => obj._lastMergedBy;
            _lastMergedBySetter = (obj, val) => obj._lastMergedBy = val;
            _lastMergedDateGetter = obj => obj._lastMergedDate;
            _lastMergedDateSetter = (obj, val) => obj._lastMergedDate = val;

            // The first argument of each metadata is the property name used when saving and
            // loading. TypeWasSkipped only ever appears as a saved attribute.
            TypePropertyMetadata = new PropertyMetadata("Type", null, false, string.Empty, true, true, true, true, false, true, false, true, false, false, false, false, false, true, null);
            TypeWasSkippedPropertyMetadata = new PropertyMetadata("TypeWasSkipped", null, false, string.Empty, false, false, false, false, true, false, true, false, true, true, false, true, false, true, null);
            PreviousTypeValuePropertyMetadata = new PropertyMetadata("PreviousTypeValue", "", false, string.Empty, true, false, false, false, true, false, true, false, false, false, false, false, false, true, null);
            RootOperationPropertyMetadata = new PropertyMetadata("RootOperation", "RootOperation", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
            MasterSourcePropertyMetadata = new PropertyMetadata("MasterSource", null, false, string.Empty, true, false, false, false, true, false, false, false, false, false, false, false, false, false, null);
            PreviousMasterSourceValuePropertyMetadata = new PropertyMetadata("PreviousMasterSourceValue", "", false, string.Empty, true, false, false, false, true, false, true, false, false, false, false, false, false, true, null);
            CreatedByPropertyMetadata = new PropertyMetadata("CreatedBy", "CreatedBy", false, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            LastModifiedByPropertyMetadata = new PropertyMetadata("LastModifiedBy", "LastModifiedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            LastModifiedDatePropertyMetadata = new PropertyMetadata("LastModifiedDate", "LastModifiedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            LastMergedByPropertyMetadata = new PropertyMetadata("LastMergedBy", "LastMergedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            LastMergedDatePropertyMetadata = new PropertyMetadata("LastMergedDate", "LastMergedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);

            _tableOperationsGetter = obj => obj._tableOperations;
            _tableOperationsSetter = (obj, val) => obj._tableOperations = val;
            // The collection metadata names the operation collection and restricts its items to
            // AbstractTableOperationKind.
            TableOperationsCollectionMetadata = new CollectionMetadata(CollectionIndex.TableOperations, "TableOperations", false, false, false, false, false, false, false, "Table Operations", "All", false, typeof(AbstractTableOperationKind), false, false, false, false, false, false, false, false, false, false);

            _typeValueIsValidGetter = obj => obj._typeValueIsValid;
            _typeValueIsValidSetter = (obj, val) => obj._typeValueIsValid = val;

            // These delegates go through the public properties, so assignments made through a
            // descriptor take the write lock, record undo and raise events.
            Func<DataTable, AbstractType> typeGetter = obj => obj.Type;
            Action<DataTable, AbstractType> typeSetter = (obj, val) => obj.Type = val;
            Func<DataTable, PreviousValue> previousTypeValueGetter = obj => obj.PreviousTypeValue;
            Action<DataTable, PreviousValue> previousTypeValueSetter = (obj, val) => obj.PreviousTypeValue = val;
            Func<DataTable, ITableOperation> rootOperationGetter = obj => obj.RootOperation;
            Action<DataTable, ITableOperation> rootOperationSetter = (obj, val) => obj.RootOperation = val;
            Func<DataTable, DataSetOperations.AddSource> masterSourceGetter = obj => obj.MasterSource;
            Action<DataTable, DataSetOperations.AddSource> masterSourceSetter = (obj, val) => obj.MasterSource = val;
            Func<DataTable, PreviousValue> previousMasterSourceValueGetter = obj => obj.PreviousMasterSourceValue;
            Action<DataTable, PreviousValue> previousMasterSourceValueSetter = (obj, val) => obj.PreviousMasterSourceValue = val;
            Func<DataTable, string> createdByGetter = obj => obj.CreatedBy;
            Action<DataTable, string> createdBySetter = (obj, val) => obj.CreatedBy = val;
            Func<DataTable, string> lastModifiedByGetter = obj => obj.LastModifiedBy;
            Action<DataTable, string> lastModifiedBySetter = (obj, val) => obj.LastModifiedBy = val;
            Func<DataTable, DateTime> lastModifiedDateGetter = obj => obj.LastModifiedDate;
            Action<DataTable, DateTime> lastModifiedDateSetter = (obj, val) => obj.LastModifiedDate = val;
            Func<DataTable, string> lastMergedByGetter = obj => obj.LastMergedBy;
            Action<DataTable, string> lastMergedBySetter = (obj, val) => obj.LastMergedBy = val;
            Func<DataTable, DateTime> lastMergedDateGetter = obj => obj.LastMergedDate;
            Action<DataTable, DateTime> lastMergedDateSetter = (obj, val) => obj.LastMergedDate = val;

            TypePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.TypePropertyDescriptor<DataTable, AbstractType>(
                new PropertyDescriptorInfo(PropertyType.Reference, "Type", "Type", null, null, true, false, true, false, false, false, false, obj => null, null),
                o => TypePropertyMetadata, typeGetter, typeSetter, previousTypeValueGetter, previousTypeValueSetter);
            // Each previous-value descriptor is linked to the descriptor of the reference it
            // backs.
            PreviousTypeValuePropertyDescriptor = new PreviousValuePropertyDescriptor<DataTable>(
                new PropertyDescriptorInfo(PropertyType.PreviousValue, "PreviousTypeValue", "PreviousTypeValue", null, null, true, false, false, false, false, false, false, obj => null, null),
                o => PreviousTypeValuePropertyMetadata, previousTypeValueGetter, TypePropertyDescriptor);
            RootOperationPropertyDescriptor = new SourceOperationPropertyDescriptor<DataTable>(
                new PropertyDescriptorInfo(PropertyType.Reference, "RootOperation", "RootOperation", null, null, false, false, false, true, true, false, false, obj => null, null),
                o => RootOperationPropertyMetadata, rootOperationGetter, rootOperationSetter);
            // The master source uses a by-name descriptor that also gets the previous-value
            // accessors, while the root's descriptor gets only its getter and setter.
            MasterSourcePropertyDescriptor = new ReferedByNamePropertyDescriptor<DataTable, DataSetOperations.AddSource>(
                new PropertyDescriptorInfo(PropertyType.Reference, "MasterSource", "MasterSource", null, null, false, false, false, true, true, true, false, obj => null, null),
                o => MasterSourcePropertyMetadata, masterSourceGetter, masterSourceSetter, previousMasterSourceValueGetter, previousMasterSourceValueSetter);
            PreviousMasterSourceValuePropertyDescriptor = new PreviousValuePropertyDescriptor<DataTable>(
                new PropertyDescriptorInfo(PropertyType.PreviousValue, "PreviousMasterSourceValue", "PreviousMasterSourceValue", null, null, true, false, false, false, false, false, false, obj => null, null),
                o => PreviousMasterSourceValuePropertyMetadata, previousMasterSourceValueGetter, MasterSourcePropertyDescriptor);
            CreatedByPropertyDescriptor = new StringPropertyDescriptor<DataTable>(
                new PropertyDescriptorInfo(PropertyType.CreatedBy, "CreatedBy", "Created By", null, null, false, false, false, false, false, true, false, obj => null, null),
                o => CreatedByPropertyMetadata, createdByGetter, createdBySetter, false);
            LastModifiedByPropertyDescriptor = new StringPropertyDescriptor<DataTable>(
                new PropertyDescriptorInfo(PropertyType.LastModifiedBy, "LastModifiedBy", "Last Modified By", null, null, false, false, false, false, false, true, false, obj => null, null),
                o => LastModifiedByPropertyMetadata, lastModifiedByGetter, lastModifiedBySetter, false);
            // The default for each date descriptor is default(DateTime).
            LastModifiedDatePropertyDescriptor = new DateTimePropertyDescriptor<DataTable>(
                new PropertyDescriptorInfo(PropertyType.LastModifiedDate, "LastModifiedDate", "Last Modified Date", null, null, false, false, false, false, false, true, false, obj => default(DateTime), null),
                o => LastModifiedDatePropertyMetadata, lastModifiedDateGetter, lastModifiedDateSetter);
            LastMergedByPropertyDescriptor = new StringPropertyDescriptor<DataTable>(
                new PropertyDescriptorInfo(PropertyType.LastMergedBy, "LastMergedBy", "Last Merged By", null, null, false, false, false, false, false, true, false, obj => null, null),
                o => LastMergedByPropertyMetadata, lastMergedByGetter, lastMergedBySetter, false);
            LastMergedDatePropertyDescriptor = new DateTimePropertyDescriptor<DataTable>(
                new PropertyDescriptorInfo(PropertyType.LastMergedDate, "LastMergedDate", "Last Merged Date", null, null, false, false, false, false, false, true, false, obj => default(DateTime), null),
                o => LastMergedDatePropertyMetadata, lastMergedDateGetter, lastMergedDateSetter);
        }

        /// <summary>
        /// Forwards to the IParent constructor, so the data set passed in must also serve as a
        /// parent of DataTable.
        /// </summary>
        public DataTable(Nodes.AbstractDataSet parent) : this((IParent<DataTable>)parent)
        {
        }

        public override void OnAfterInit()
        {
            base.OnAfterInit();
            // Invalidating every cache property here leaves the type stale, so the first read
            // computes it. The parent data set's type is invalidated as well.
            InvalidateAllCacheProperties();
        }

        public DataTable(IParent<DataTable> parent) : base(parent.AsAbstractObject)
        {
            _tableOperations = Collections.EmptyCollection<AbstractTableOperation>();
            // Initialization runs under the write lock because invalidation records undo changes
            // and notifies the owner eSpace.
            EnterWriteLock();
            try
            {
                OnAfterInit();
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Used by the kind when loading or merging. No initialization runs, and fields are filled
        /// afterwards by LoadPropertyAttributes or the merge.
        /// </summary>
        private DataTable(ObjectKey key) : base(key)
        {
            _tableOperations = Collections.EmptyCollection<AbstractTableOperation>();
        }

        /// <summary>
        /// Fields are read in the same order that Serialize writes them, with _typeValueIsValid
        /// included only for undo. Any change in either method must be matched in the other.
        /// </summary>
        public DataTable(IUndoDeserializer reader) : base(reader)
        {
            // The placeholder is set first, so the field is valid even before the stream is read.
            _tableOperations = Collections.EmptyCollection<AbstractTableOperation>();
            reader.Read<AbstractType>(out _type);
            reader.Read(out _typeValueIsValid);
            reader.Read(out _previousTypeValue);
            reader.Read<ITableOperation>(out _rootOperation);
            reader.Read<DataSetOperations.AddSource>(out _masterSource);
            reader.Read(out _previousMasterSourceValue);
            reader.Read(out _createdBy);
            reader.Read(out _lastModifiedBy);
            reader.Read(out _lastModifiedDate);
            reader.Read(out _lastMergedBy);
            reader.Read(out _lastMergedDate);
            // A null collection from the stream is replaced with the empty collection, so
            // TableOperations is never null.
            reader.Read<ISSCollection<AbstractTableOperation>>(out _tableOperations);
            if (_tableOperations == null)
            {
                _tableOperations = Collections.EmptyCollection<AbstractTableOperation>();
            }
        }

        #endregion

        #region serialization

        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);
            // Each property is written only if the writer asks for its metadata. The undo
            // constructor reads every field in this order.
            if (writer.ShouldSerialize(TypePropertyMetadata))
            {
                writer.Write((ISSSerializable)_type);
                // The validity flag is written only into undo streams, right after the type.
                if (writer.ForUndo)
                {
                    writer.Write(_typeValueIsValid);
                }
            }
            if (writer.ShouldSerialize(PreviousTypeValuePropertyMetadata))
            {
                writer.Write(_previousTypeValue);
            }
            if (writer.ShouldSerialize(RootOperationPropertyMetadata))
            {
                writer.Write((ISSSerializable)_rootOperation);
            }
            if (writer.ShouldSerialize(MasterSourcePropertyMetadata))
            {
                writer.Write((ISSSerializable)_masterSource);
            }
            if (writer.ShouldSerialize(PreviousMasterSourceValuePropertyMetadata))
            {
                writer.Write(_previousMasterSourceValue);
            }
            if (writer.ShouldSerialize(CreatedByPropertyMetadata))
            {
                writer.Write(_createdBy);
            }
            if (writer.ShouldSerialize(LastModifiedByPropertyMetadata))
            {
                writer.Write(_lastModifiedBy);
            }
            if (writer.ShouldSerialize(LastModifiedDatePropertyMetadata))
            {
                writer.Write(_lastModifiedDate);
            }
            if (writer.ShouldSerialize(LastMergedByPropertyMetadata))
            {
                writer.Write(_lastMergedBy);
            }
            if (writer.ShouldSerialize(LastMergedDatePropertyMetadata))
            {
                writer.Write(_lastMergedDate);
            }
            if (writer.ShouldSerialize(TableOperationsCollectionMetadata))
            {
                // Operations are written as one collection, after every scalar property.
                writer.Write<AbstractTableOperation>(TableOperations);
            }
        }

        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);
            // References are resolved through the loader with this table as the referer.
            _type = loader.LoadReference<AbstractType>(this, TypePropertyMetadata);
            // The saved attribute records that the type was skipped, so its inverse means the
            // cached type is valid.
            _typeValueIsValid = !loader.GetBoolean(TypeWasSkippedPropertyMetadata);
            _previousTypeValue = loader.GetPreviousValue(PreviousTypeValuePropertyMetadata);
            _rootOperation = loader.LoadReference<ITableOperation>(this, RootOperationPropertyMetadata);
            _masterSource = loader.LoadReference<DataSetOperations.AddSource>(this, MasterSourcePropertyMetadata);
            _previousMasterSourceValue = loader.GetPreviousValue(PreviousMasterSourceValuePropertyMetadata);
            _createdBy = loader.GetString(CreatedByPropertyMetadata);
            _lastModifiedBy = loader.GetString(LastModifiedByPropertyMetadata);
            _lastModifiedDate = loader.GetDateTime(LastModifiedDatePropertyMetadata);
            _lastMergedBy = loader.GetString(LastMergedByPropertyMetadata);
            _lastMergedDate = loader.GetDateTime(LastMergedDatePropertyMetadata);
        }

        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);
            if (saver.ShouldSave(this, TypePropertyMetadata))
            {
                // The previous-value metadata is passed along with the reference, so the saver can
                // work with both.
                saver.SaveReference(this, TypePropertyMetadata, PreviousTypeValuePropertyMetadata, _type);
            }
            else
            {
                // When the type is not saved, the attribute records the skip, and
                // LoadPropertyAttributes turns it into an invalid cached type.
                saver.AddAttribute(TypeWasSkippedPropertyMetadata, true);
            }
            // A previous value is saved only while the reference itself is unset. Once the
            // reference is resolved, the previous value is redundant.
            if (saver.ShouldSave(this, PreviousTypeValuePropertyMetadata) && _previousTypeValue != null && _type == null)
            {
                saver.AddAttribute(PreviousTypeValuePropertyMetadata, _previousTypeValue);
            }
            if (saver.ShouldSave(this, RootOperationPropertyMetadata))
            {
                // The root is saved without previous-value metadata, matching the root having no
                // previous value.
                saver.SaveReference(this, RootOperationPropertyMetadata, null, _rootOperation == null ? null : _rootOperation.AsAbstractObject);
            }
            if (saver.ShouldSave(this, MasterSourcePropertyMetadata))
            {
                saver.SaveReference(this, MasterSourcePropertyMetadata, PreviousMasterSourceValuePropertyMetadata, _masterSource);
            }
            if (saver.ShouldSave(this, PreviousMasterSourceValuePropertyMetadata) && _previousMasterSourceValue != null && _masterSource == null)
            {
                saver.AddAttribute(PreviousMasterSourceValuePropertyMetadata, _previousMasterSourceValue);
            }
            if (saver.ShouldSave(this, CreatedByPropertyMetadata))
            {
                saver.AddAttribute(CreatedByPropertyMetadata, _createdBy);
            }
            if (saver.ShouldSave(this, LastModifiedByPropertyMetadata))
            {
                saver.AddAttribute(LastModifiedByPropertyMetadata, _lastModifiedBy);
            }
            if (saver.ShouldSave(this, LastModifiedDatePropertyMetadata))
            {
                saver.AddAttribute(LastModifiedDatePropertyMetadata, _lastModifiedDate);
            }
            if (saver.ShouldSave(this, LastMergedByPropertyMetadata))
            {
                saver.AddAttribute(LastMergedByPropertyMetadata, _lastMergedBy);
            }
            if (saver.ShouldSave(this, LastMergedDatePropertyMetadata))
            {
                saver.AddAttribute(LastMergedDatePropertyMetadata, _lastMergedDate);
            }
        }

        protected override void InnerLoadChildren(IXmlDeserializer loader)
        {
            base.InnerLoadChildren(loader);
            if (loader.ShouldLoad(TableOperationsCollectionMetadata))
            {
                // Operations are loaded into the TableOperations collection, where
                // InitializeCollectionDuringLoad has already prepared room for them.
                loader.LoadChildren(this, CollectionIndex.TableOperations);
            }
        }

        public override void SaveChildren(IXmlSerializer saver)
        {
            base.SaveChildren(saver);
            if (saver.ShouldSave(this, TableOperationsCollectionMetadata))
            {
                // Operations are saved ordered by key, so the output is stable no matter what
                // order they were inserted in.
                saver.SaveChildren<AbstractTableOperation>(this, TableOperationsCollectionMetadata, TableOperations.OrderBy(o => o.Key), TableOperations.Count);
            }
        }

        #endregion

        #region references

        public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
        {
            base.ReplaceReferences(previousObject, newObject);
            // For example, when the current type is deleted and replaced with null, SetType runs
            // with ReferenceReplaced and keeps the old name for a rebind. A replacement that is
            // not an AbstractType takes the same path, because the cast yields null.
            if (_type != null && previousObject == _type)
            {
                SetType(newObject as AbstractType, SetReason.ReferenceReplaced);
            }
            // The root is matched through its abstract object, since the field is held through the
            // operation interface.
            if (_rootOperation != null && previousObject == _rootOperation.AsAbstractObject)
            {
                SetRootOperation(newObject as ITableOperation, SetReason.ReferenceReplaced);
            }
            if (_masterSource != null && previousObject == _masterSource)
            {
                SetMasterSource(newObject as DataSetOperations.AddSource, SetReason.ReferenceReplaced);
            }
        }

        /// <summary>
        /// Clears fields directly, without undo records or events. For that reason this must only
        /// run while change tracking is off, which the assertion checks.
        /// </summary>
        public override void CleanupReferences(AbstractObject previousObject)
        {
            base.CleanupReferences(previousObject);
            DebugExtensions.MustBeFalse(OwnerESpace.TrackChanges);
            if (_type != null && previousObject == _type)
            {
                _type = null;
            }
            if (_rootOperation != null && previousObject == _rootOperation.AsAbstractObject)
            {
                _rootOperation = null;
            }
            if (_masterSource != null && previousObject == _masterSource)
            {
                _masterSource = null;
            }
        }

        public override IEnumerable<AbstractObject> ReferedObjects
        {
            get
            {
                // Yields base references first, then type, root and master source, skipping any
                // that are null.
                foreach (AbstractObject referedObject in base.ReferedObjects)
                {
                    yield return referedObject;
                }
                if (_type != null)
                {
                    yield return _type;
                }
                if (_rootOperation != null)
                {
                    yield return _rootOperation.AsAbstractObject;
                }
                if (_masterSource != null)
                {
                    yield return _masterSource;
                }
            }
        }

        /// <summary>
        /// Rebinds a dangling type or master-source reference when an object is renamed to its
        /// previous name. Names are compared without regard to case. The rebind succeeds only if
        /// the name used in the reference also matches and the descriptor accepts the object.
        /// Returns false when a previous name matched but the rebind could not be done.
        /// </summary>
        bool IObjectWithPropertiesReferedByName.Rebind(IReferedByName renamedObj)
        {
            bool rebound = true;
            string nameUsedInReference = renamedObj.AsAbstractObject.GetNameUsedInReference(this);
            string name = renamedObj.AsAbstractObject.Name;
            // For example, a previous name of Customer matches an object renamed to customer,
            // because the comparison ignores case.
            if (PreviousTypeValue != null && StringUtils.EqualsIgnoreCase(name, PreviousTypeValue.PreviousName))
            {
                AbstractType renamedType = renamedObj as AbstractType;
                if (renamedType == null)
                {
                    rebound = false;
                }
                else if (StringUtils.EqualsIgnoreCase(nameUsedInReference, PreviousTypeValue.PreviousNameUsedInReference) && TypePropertyDescriptor.IsValid(this, renamedObj) && IsValidValueForPropertyRebind(TypePropertyDescriptor, renamedObj))
                {
                    // Assigning through the property records undo and raises events. Clearing the
                    // previous value then unregisters it from the owner eSpace.
                    Type = renamedType;
                    PreviousTypeValue = null;
                }
                else
                {
                    rebound = false;
                }
            }
            // Checked separately from the type, so one rename can rebind both references in the
            // same call.
            if (PreviousMasterSourceValue != null && StringUtils.EqualsIgnoreCase(name, PreviousMasterSourceValue.PreviousName))
            {
                DataSetOperations.AddSource renamedSource = renamedObj as DataSetOperations.AddSource;
                if (renamedSource == null)
                {
                    rebound = false;
                }
                else if (StringUtils.EqualsIgnoreCase(nameUsedInReference, PreviousMasterSourceValue.PreviousNameUsedInReference) && MasterSourcePropertyDescriptor.IsValid(this, renamedObj) && IsValidValueForPropertyRebind(MasterSourcePropertyDescriptor, renamedObj))
                {
                    MasterSource = renamedSource;
                    PreviousMasterSourceValue = null;
                }
                else
                {
                    rebound = false;
                }
            }
            return rebound;
        }

        IEnumerable<string> IObjectWithPropertiesReferedByName.UnboundReferencesNames
        {
            get
            {
                if (PreviousTypeValue != null)
                {
                    // Lists only names still waiting for a rebind, type first, then master source.
                    yield return PreviousTypeValue.PreviousName;
                }
                if (PreviousMasterSourceValue != null)
                {
                    yield return PreviousMasterSourceValue.PreviousName;
                }
            }
        }

        #endregion

        #region merge

        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            // Raises one property update for each property the merge reports as set, in
            // declaration order.
            base.CallEventsForMergedProperties(wasSet);
            if (wasSet(TypePropertyMetadata))
            {
                OnPropertyUpdate(TypePropertyMetadata);
            }
            if (wasSet(PreviousTypeValuePropertyMetadata))
            {
                OnPropertyUpdate(PreviousTypeValuePropertyMetadata);
            }
            if (wasSet(RootOperationPropertyMetadata))
            {
                OnPropertyUpdate(RootOperationPropertyMetadata);
            }
            if (wasSet(MasterSourcePropertyMetadata))
            {
                OnPropertyUpdate(MasterSourcePropertyMetadata);
            }
            if (wasSet(PreviousMasterSourceValuePropertyMetadata))
            {
                OnPropertyUpdate(PreviousMasterSourceValuePropertyMetadata);
            }
            if (wasSet(CreatedByPropertyMetadata))
            {
                OnPropertyUpdate(CreatedByPropertyMetadata);
            }
            if (wasSet(LastModifiedByPropertyMetadata))
            {
                OnPropertyUpdate(LastModifiedByPropertyMetadata);
            }
            if (wasSet(LastModifiedDatePropertyMetadata))
            {
                OnPropertyUpdate(LastModifiedDatePropertyMetadata);
            }
            if (wasSet(LastMergedByPropertyMetadata))
            {
                OnPropertyUpdate(LastMergedByPropertyMetadata);
            }
            if (wasSet(LastMergedDatePropertyMetadata))
            {
                OnPropertyUpdate(LastMergedDatePropertyMetadata);
            }
        }

        /// <summary>
        /// The previous values are merged before their properties. That way, a reference the merge
        /// cannot map to a live local object can still record the foreign object's name.
        /// </summary>
        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);
            // The matched foreign object must itself be a DataTable.
            DataTable foreign = (DataTable)Match.ForeignObject;
            if (MergeExtensions.SkipProperty(Match, PreviousTypeValuePropertyMetadata))
            {
                skippedProperties.Add(PreviousTypeValuePropertyMetadata);
            }
            else
            {
                // Previous values are copied as they are from the foreign table, unless the match
                // says to skip them.
                SetPreviousTypeValue(foreign.PreviousTypeValue, SetReason.Merge);
            }
            if (MergeExtensions.SkipProperty(Match, PreviousMasterSourceValuePropertyMetadata))
            {
                skippedProperties.Add(PreviousMasterSourceValuePropertyMetadata);
            }
            else
            {
                SetPreviousMasterSourceValue(foreign.PreviousMasterSourceValue, SetReason.Merge);
            }
            if (MergeExtensions.SkipProperty(Match, TypePropertyMetadata))
            {
                skippedProperties.Add(TypePropertyMetadata);
            }
            else
            {
                AbstractType foreignType = foreign.Type;
                // The foreign type is mapped to its local counterpart, and a mapped object that is
                // a zombie is treated as unmapped.
                AbstractType localType = foreignType == null ? null : (AbstractType)MatchTree.ForeignToLocal(foreignType);
                if (localType != null && localType.IsZombie)
                {
                    localType = null;
                }
                // The foreign object had no living local match, so its name is kept to allow a
                // later rebind by name.
                if (localType == null && foreignType != null)
                {
                    PreviousTypeValue = new PreviousValue((IReferer)this, (IReferedByName)foreignType);
                }
                // With the Merge reason, setting null does not overwrite the name just stored.
                // Setting a live local type clears it instead.
                SetType(localType, SetReason.Merge);
            }
            if (MergeExtensions.SkipProperty(Match, RootOperationPropertyMetadata))
            {
                skippedProperties.Add(RootOperationPropertyMetadata);
            }
            else
            {
                ITableOperation foreignRootOperation = foreign.RootOperation;
                ITableOperation localRootOperation = foreignRootOperation == null ? null : (ITableOperation)MatchTree.ForeignToLocal(foreignRootOperation.AsAbstractObject);
                if (localRootOperation != null && localRootOperation.AsAbstractObject.IsZombie)
                {
                    localRootOperation = null;
                }
                // A root with no live local match becomes null, with no previous name kept.
                SetRootOperation(localRootOperation, SetReason.Merge);
            }
            if (MergeExtensions.SkipProperty(Match, MasterSourcePropertyMetadata))
            {
                skippedProperties.Add(MasterSourcePropertyMetadata);
            }
            else
            {
                DataSetOperations.AddSource foreignMasterSource = foreign.MasterSource;
                DataSetOperations.AddSource localMasterSource = foreignMasterSource == null ? null : (DataSetOperations.AddSource)MatchTree.ForeignToLocal(foreignMasterSource);
                if (localMasterSource != null && localMasterSource.IsZombie)
                {
                    localMasterSource = null;
                }
                if (localMasterSource == null && foreignMasterSource != null)
                {
                    PreviousMasterSourceValue = new PreviousValue((IReferer)this, (IReferedByName)foreignMasterSource);
                }
                SetMasterSource(localMasterSource, SetReason.Merge);
            }
            if (MergeExtensions.SkipProperty(Match, CreatedByPropertyMetadata))
            {
                skippedProperties.Add(CreatedByPropertyMetadata);
            }
            else
            {
                // String properties are normalized by their setters, exactly as on a user edit.
                SetCreatedBy(foreign.CreatedBy, SetReason.Merge);
            }
            if (MergeExtensions.SkipProperty(Match, LastModifiedByPropertyMetadata))
            {
                skippedProperties.Add(LastModifiedByPropertyMetadata);
            }
            else
            {
                SetLastModifiedBy(foreign.LastModifiedBy, SetReason.Merge);
            }
            if (MergeExtensions.SkipProperty(Match, LastModifiedDatePropertyMetadata))
            {
                skippedProperties.Add(LastModifiedDatePropertyMetadata);
            }
            else
            {
                SetLastModifiedDate(foreign.LastModifiedDate, SetReason.Merge);
            }
            if (MergeExtensions.SkipProperty(Match, LastMergedByPropertyMetadata))
            {
                skippedProperties.Add(LastMergedByPropertyMetadata);
            }
            else
            {
                SetLastMergedBy(foreign.LastMergedBy, SetReason.Merge);
            }
            if (MergeExtensions.SkipProperty(Match, LastMergedDatePropertyMetadata))
            {
                skippedProperties.Add(LastMergedDatePropertyMetadata);
            }
            else
            {
                SetLastMergedDate(foreign.LastMergedDate, SetReason.Merge);
            }
        }

        #endregion

        #region scope and cache properties

        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
        {
            // Scope entries expose the table's element type, through DataTableScopeEntry.
            return new DataTableScopeEntry(parent, context, this);
        }

        protected override ScopeCache CreateTopLevelScopeEntriesCache()
        {
            // The cache class adds no entries beyond the base ones.
            return new DataTableScopeCache(this);
        }

        private bool TypeValueIsValid
        {
            get { return _typeValueIsValid; }
            // Every invalidation notifies the eSpace, even when the flag is already false. The
            // undo change is recorded only on an actual transition.
            set
            {
                if (!value)
                {
                    // Notifying the owner eSpace on every false assignment, even a repeated one,
                    // keeps the eSpace aware of the pending refresh.
                    OwnerESpace.OnCachePropertyInvalidation(this);
                }
                if (value != _typeValueIsValid)
                {
                    Operations.CreateChangeField(this, _typeValueIsValidGetter, _typeValueIsValidSetter, typeof(bool));
                    _typeValueIsValid = value;
                }
            }
        }

        /// <summary>
        /// The parent data set derives its own type from this table, so it is invalidated in turn.
        /// </summary>
        private void AfterInvalidateType()
        {
            // Parent must be set when the type is invalidated, since the parent data set is
            // invalidated unconditionally.
            Parent.InvalidateType();
        }

        internal void InvalidateType()
        {
            // The flag is cleared first, and the parent is told afterwards.
            TypeValueIsValid = false;
            AfterInvalidateType();
        }

        internal override void InvalidateAllCacheProperties()
        {
            base.InvalidateAllCacheProperties();
            InvalidateType();
        }

        internal override bool HasInvalidCacheProperties
        {
            // The table reports invalid cache properties while its type is stale, in addition to
            // whatever the base class reports.
            get { return base.HasInvalidCacheProperties || !TypeValueIsValid; }
        }

        internal override void RefreshCacheProperties()
        {
            base.RefreshCacheProperties();
            // The flag is set before the calculation. Reads of Type made during CalculateType then
            // return the cached value instead of starting the refresh again.
            if (!TypeValueIsValid)
            {
                TypeValueIsValid = true;
                // The result is stored through the private Type setter, so the change is undoable
                // and raises the type update.
                Type = CalculateType();
            }
        }

        internal override void OnAfterLoad()
        {
            // Runs after base load handling, and leaves the type valid regardless of the skip
            // attribute read earlier.
            base.OnAfterLoad();
            // A freshly loaded type is trusted until something invalidates it. The backing field
            // is assigned directly so that no undo record is created.
            _typeValueIsValid = true;
        }

        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            // Imported and merged objects first drop their cached type. They then try to resolve
            // dangling references by their previous names, and register the ones that still cannot
            // be resolved so a later rename can fix them.
            if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
            {
                // The invalidation happens before the base refresh, so the Type read below can
                // recompute from the imported or merged tree.
                InvalidateAllCacheProperties();
            }
            base.InnerRefreshState(reason, wasSet, additionalDataGetter);
            if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
            {
                if (PreviousTypeValue != null && !IsZombie)
                {
                    // For example, an imported table whose recomputed type is valid simply drops
                    // its previous name. Otherwise it looks for an object by that name, and on
                    // failure registers the name for a later rename.
                    if (Type != null && TypePropertyDescriptor.IsValid(this, Type))
                    {
                        PreviousTypeValue = null;
                    }
                    else
                    {
                        Type = TypePropertyDescriptor.GetValueByPreviousValue(this, PreviousTypeValue);
                        if (Type == null)
                        {
                            OwnerESpace.RegisterNamedReference((IObjectWithPropertiesReferedByName)this, PreviousTypeValue);
                        }
                        else
                        {
                            PreviousTypeValue = null;
                        }
                    }
                }
                if (PreviousMasterSourceValue != null && !IsZombie)
                {
                    if (MasterSource != null && MasterSourcePropertyDescriptor.IsValid(this, MasterSource))
                    {
                        PreviousMasterSourceValue = null;
                    }
                    else
                    {
                        // The lookup result is assigned before the check, so a successful lookup
                        // both binds the source and clears the previous name.
                        MasterSource = MasterSourcePropertyDescriptor.GetValueByPreviousValue(this, PreviousMasterSourceValue);
                        if (MasterSource == null)
                        {
                            OwnerESpace.RegisterNamedReference((IObjectWithPropertiesReferedByName)this, PreviousMasterSourceValue);
                        }
                        else
                        {
                            PreviousMasterSourceValue = null;
                        }
                    }
                }
            }
            if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
            {
                // Coercion runs last, after any rebind by previous name, and is applied to all
                // three reference properties.
                TypePropertyDescriptor.CoerceValueAndKeepPrevious(this);
                RootOperationPropertyDescriptor.CoerceValueAndKeepPrevious(this);
                MasterSourcePropertyDescriptor.CoerceValueAndKeepPrevious(this);
            }
        }

        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                if (specificProperties == null)
                {
                    // The list leaves out the previous-value descriptors, and ends with a wrapper
                    // that exposes the operation collection as a property.
                    specificProperties = new List<IPropertyDescriptor>() {
                        TypePropertyDescriptor,
                        RootOperationPropertyDescriptor,
                        MasterSourcePropertyDescriptor,
                        CreatedByPropertyDescriptor,
                        LastModifiedByPropertyDescriptor,
                        LastModifiedDatePropertyDescriptor,
                        LastMergedByPropertyDescriptor,
                        LastMergedDatePropertyDescriptor,
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.TableOperations, "TableOperations") };
                }
                return specificProperties;
            }
        }

        protected override List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                // Locking on the type makes the shared static property lists be built only once
                // across threads.
                lock (typeof(DataTable))
                {
                    if (inheritedProperties == null)
                    {
                        // inheritedProperties is created empty here, so the combined list holds
                        // the specific descriptors in the order that CustomizePropertiesOrder
                        // leaves them.
                        inheritedProperties = new List<IPropertyDescriptor>();
                    }
                    if (propertyCollection == null)
                    {
                        propertyCollection = new List<IPropertyDescriptor>();
                        propertyCollection.AddRange(inheritedProperties);
                        propertyCollection.AddRange(SpecificPropertyCollection);
                        CustomizePropertiesOrder(propertyCollection);
                    }
                    return propertyCollection;
                }
            }
        }

        #endregion

        /// <summary>
        /// Scope entry for the table. It overrides only the type that scope resolution sees.
        /// </summary>
        private class DataTableScopeEntry : AbstractDataTable.AbstractDataTableScopeEntry
        {
            /// <summary>
            /// Inside scope, the table stands for a single record, so the element type of the list
            /// is exposed instead of the list itself.
            /// </summary>
            public override AbstractType Type
            {
                get { return Owner.ElementType; }
            }

            private DataTable Owner
            {
                // The owner object is always the DataTable that created this entry in
                // AsScopeEntry.
                get { return (DataTable)OwnerObject; }
            }

            public DataTableScopeEntry(ScopeEntry parent, AbstractObject context, DataTable owner) : base(parent, context, owner)
            {
            }
        }

        /// <summary>
        /// Kind descriptor shared by every DataTable. It names the tag, display and doc names,
        /// creates instances for load and merge, and limits where tables may be placed.
        /// </summary>
        public sealed class Kind : AbstractDataTableKind<DataTable.Kind>
        {
            public override string TagName
            {
                get { return "DataTable"; }
            }

            public override string DisplayName
            {
                get { return "DataTable"; }
            }

            public override bool ExcludeFromAutoDoc
            {
                // Tables are left out of generated documentation.
                get { return true; }
            }

            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                // Loading and merging both use the key constructor, which skips initialization.
                return new DataTable(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new DataTable(key);
            }

            public override bool IsAllowedInKind(AbstractObjectKind parentKind)
            {
                // A table is allowed only when the base rules pass and the parent kind is a
                // data-set kind.
                return BaseIsAllowedInKind(parentKind) && parentKind is Nodes.AbstractDataSetKind;
            }

            public override string DocName
            {
                get { return "DataTable"; }
            }

            public override SoftwareUnitClass SoftwareUnitClass
            {
                get { return SoftwareUnitClass.DataTable; }
            }

            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
            {
                get
                {
                    // Eight pairs are listed. Previous-value properties are not part of the kind's
                    // declared properties.
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DataTable.TypePropertyDescriptor, DataTable.TypePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DataTable.RootOperationPropertyDescriptor, DataTable.RootOperationPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DataTable.MasterSourcePropertyDescriptor, DataTable.MasterSourcePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DataTable.CreatedByPropertyDescriptor, DataTable.CreatedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DataTable.LastModifiedByPropertyDescriptor, DataTable.LastModifiedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DataTable.LastModifiedDatePropertyDescriptor, DataTable.LastModifiedDatePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DataTable.LastMergedByPropertyDescriptor, DataTable.LastMergedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DataTable.LastMergedDatePropertyDescriptor, DataTable.LastMergedDatePropertyMetadata);
                }
            }

            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
            {
                // The kind declares no runtime properties.
                get { return Enumerable.Empty<Triplet<string, bool, string>>(); }
            }

            public override IEnumerable<CollectionMetadata> Children
            {
                get
                {
                    // Here the metadata collection is listed before the operations, the reverse of
                    // the instance's ChildCollections order.
                    yield return AbstractDataTable.MetadataCollectionMetadata;
                    yield return DataTable.TableOperationsCollectionMetadata;
                }
            }
        }

        /// <summary>
        /// Scope cache for the table, created by CreateTopLevelScopeEntriesCache. It adds nothing
        /// of its own.
        /// </summary>
        private class DataTableScopeCache : AbstractDataTable.AbstractDataTableScopeCache
        {
            private DataTable Owner
            {
                get { return (DataTable)owner; }
            }

            public DataTableScopeCache(DataTable owner) : base(owner)
            {
            }

            protected override void AddEntries()
            {
                // Only the entries of the base data-table cache are added.
                base.AddEntries();
            }
        }
    }
}
