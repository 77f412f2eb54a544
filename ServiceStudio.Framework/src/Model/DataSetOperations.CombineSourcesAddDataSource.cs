/*
 * Builds and checks the source side of a data set query: this operation holds data sources, join
 * conditions, filters and sorts, and the methods here add sources and choose how they are joined.
 * AddDataSourceAndDependencies tries several strategies in order: a join where an existing source
 * refers to the new entity, a join where the new source refers to an existing entity, a bridge
 * entity joined to both, and finally a plain unjoined source. Every join is created through
 * AddJoinCondition, which stores right joins as swapped outer joins and keeps inner joins first.
 * Changes to the Sources and Joins collections invalidate the resulting type unless AddDataSource
 * has set the deferral flag. InnerVerify and ValidateCrossJoins report mixed connections,
 * conflicting joins and unjoined entities.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.Logic.Aggregates.Full;
using BridaNia.RuntimeCommon;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.Nodes.DataSet;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;

namespace ServiceStudio.Model;

public static partial class DataSetOperations
{
    public sealed partial class CombineSources : AbstractTableOperation, ICombineSourcesOperation
    {
        /// <summary>
        /// Set only while AddDataSource builds a DataSource, so the collection callback skips
        /// invalidating the resulting type; AddDataSource invalidates once itself after clearing
        /// it.
        /// </summary>
        internal bool refreshTypeOnCollectionUpdateDeferred;

        /// <summary>
        /// Whether this is the operation its data table is rooted in: the data set's main source.
        /// </summary>
        public bool IsMainDataSetSource => GetParent() is DataTable table && (object)table.RootOperation == this;
        /// <summary>
        /// A change to Sources or Joins invalidates the resulting type and notifies the consumer,
        /// passing true except when the change came from a child update. A change to Attributes
        /// bumps the view generation of each visible preview attribute. The base handler always
        /// runs last.
        /// </summary>
        protected override void OnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
        {
            if (collection.Index.IsOneOf(CollectionIndex.Sources, CollectionIndex.Joins))
            {
                if (!this.refreshTypeOnCollectionUpdateDeferred)
                {
                    this.InvalidateResultingType();
                }
                this.NotifyConsumerOfViewUpdate(reason != UpdateReason.ChildUpdated);
            }
            // The rename happens only with exactly one source that already has an operation; with
            // zero or several sources, or a single source whose SourceOperation is still null, the
            // name is left unchanged.
            if (collection.Index == CollectionIndex.Sources && this.Sources.IsSingle<DataSource>() && this.Sources.Single<DataSource>().SourceOperation != null)
            {
                this.SetName(this.Sources.Single<DataSource>().SourceOperation.NameForDataSet);
            }
            if (collection.Index == CollectionIndex.Attributes)
            {
                (from attrRef in this.PreviewAttributes
                where attrRef.IsVisible
                select attrRef).Apply(delegate (AttributeReference attrRef)
                {
                    attrRef.IncreaseViewGeneration();
                });
            }
            base.OnAfterCollectionUpdate(collection, reason);
        }

        /// <summary>
        /// Source operations of the direct sources that are AddSource, in the DataSource ordering
        /// used throughout this class; sources whose operation is of any other kind are dropped.
        /// </summary>
        private IEnumerable<AddSource> DirectChildrenAddSources
        {
            get
            {
                return (from ds in Enumerable.OrderBy(this.Sources, (DataSource src) => src)
                    select ds.SourceOperation).OfType<AddSource>();
            }
        }

        /// <summary>
        /// Adds two data-set-level checks to the base ones, both reported on the grandparent data
        /// set: entity sources that mix connections, and joins between the same pair of sources
        /// that have different join types.
        /// </summary>
        internal override void InnerVerify(Action<VerifyMessage> addMessage)
        {
            base.InnerVerify(addMessage);
            // Only sources whose operation is an AddSource take part in the connection check.
            var enumerable = from leafSource in Enumerable.Select(this.Sources, (DataSource ds) => new { DataSource = ds, SourceOp = ds.SourceOperation as AddSource })
                where leafSource.SourceOp != null
                select leafSource;
            // An AddSource without a Source ends verification here, so neither the connection
            // check nor the join check runs.
            if (enumerable.Any(leafSource => leafSource.SourceOp.Source == null))
            {
                return;
            }
            AbstractDataSet ancestor = this.Parent.Parent;
            var enumerable2 = from leafSource in enumerable
                where leafSource.SourceOp.Source is AbstractEntity
                select leafSource;
            // A mix needs two or more entity sources. Reference entities with a non-empty logical
            // database form one group and every other entity forms the second; a message is raised
            // only when both groups have members.
            if (!enumerable2.IsEmptyOrSingle())
            {
                HashSet<DataSource> hashSet = new HashSet<DataSource>();
                HashSet<DataSource> hashSet2 = new HashSet<DataSource>();
                foreach (var item in enumerable2)
                {
                    if (item.SourceOp.Source is ReferenceEntity referenceEntity && !referenceEntity.LogicalDatabase.IsEmpty())
                    {
                        hashSet2.Add(item.DataSource);
                    }
                    else
                    {
                        hashSet.Add(item.DataSource);
                    }
                }
                if (Enumerable.Any(hashSet) && Enumerable.Any(hashSet2))
                {
                    addMessage(new VerifyMessage(ancestor, VerifyMessageId.InvalidDataSet_EntitiesFromMixedConnections, ancestor.Name, AbstractDataSetKind<DataSet.Kind>.Instance.DisplayName));
                }
            }
            // Zero or one join cannot conflict with another.
            if (this.Joins.IsEmptyOrSingle())
            {
                return;
            }
            // Joins missing either side are left out of the comparison.
            List<JoinCondition> list = Enumerable.ToList(Enumerable.Where(this.Joins, (JoinCondition join) => join.LeftSource != null && join.RightSource != null));
            // Each pass takes the first remaining join, reports the first later join on the same
            // sources that has a different type, then removes every join on those sources, so each
            // pair of sources is reported at most once. Example: joins 1 A-B Inner, 2 A-B Outer, 3
            // A-B Inner give one message citing 1 and 2, after which joins 2 and 3 are removed.
            while (!list.IsEmpty())
            {
                JoinCondition join2 = list.RemoveFirst();
                JoinCondition joinCondition = Enumerable.FirstOrDefault(Enumerable.Where(list, (JoinCondition otherJoin) => otherJoin.HasSameSourcesAs(join2)), (JoinCondition otherJoin) => otherJoin.JoinType != join2.JoinType);
                if (joinCondition != null)
                {
                    // The indexes are shown one-based.
                    addMessage(new VerifyMessage(ancestor, VerifyMessageId.InvalidDataSet_AmbiguousRelations, ancestor.Name, ancestor.AbstractObjectKind.DisplayName, (join2.GetIndexInParentSequence() + 1).ToString(), (joinCondition.GetIndexInParentSequence() + 1).ToString()));
                }
                list.RemoveAll((JoinCondition otherJoin) => otherJoin.HasSameSourcesAs(join2));
            }
        }

        /// <summary>
        /// Reports a cross join on the given source when it is one of two or more entity sources
        /// and it neither appears on either side of a join nor is referenced by any filter
        /// condition. Non-entity sources, and data sets with only one entity source, are never
        /// reported.
        /// </summary>
        internal void ValidateCrossJoins(DataSource source, Action<VerifyMessage> addMessage)
        {
            IEnumerable<DataSource> enumerable = Enumerable.Where(this.Sources, (DataSource ds) => ds.ElementType is AbstractEntity);
            if (enumerable.IsEmptyOrSingle() || !enumerable.Contains(source))
            {
                return;
            }
            bool flag = Enumerable.Any(this.Joins, (JoinCondition join) => source.IsOneOf(join.LeftSource, join.RightSource));
            bool flag2 = Enumerable.Any(this.Filters, (Filter filter) => filter.Condition != null && filter.Condition.ContainsReferenceToObject(source));
            if (!flag && !flag2)
            {
                AbstractDataSet ancestor = this.Parent.Parent;
                addMessage(new VerifyMessage(source, VerifyMessageId.CrossJoinDataSet, ancestor.Name, AbstractDataSetKind<DataSet.Kind>.Instance.DisplayName, source.DisplayName));
            }
        }

        public AttributeSort AddOrderBy(string expression, bool isDynamic = false)
        {
            // IsDynamic is set in the initializer, before the expression is stored on the new
            // sort.
            AttributeSort attributeSort = new AttributeSort(this)
            {
                IsDynamic = isDynamic
            };
            attributeSort.SetOriginalAttribute(expression);
            return attributeSort;
        }

        public Filter AddFilter(string condition)
        {
            Filter filter = new Filter(this);
            filter.SetCondition(condition);
            return filter;
        }

        /// <summary>
        /// Finds each source by comparing its operation with ==; First throws
        /// InvalidOperationException when either operation has no source here.
        /// </summary>
        public JoinCondition AddJoinCondition(ITableOperation leftOp, ITableOperation rightOp, string condition, JoinType joinType)
        {
            DataSource left = Enumerable.First(this.Sources, (DataSource src) => src.SourceOperation == leftOp);
            DataSource right = Enumerable.First(this.Sources, (DataSource src) => src.SourceOperation == rightOp);
            return this.AddJoinCondition(left, right, condition, joinType);
        }

        public JoinCondition AddJoinCondition(DataSource leftSource, DataSource rightSource, string condition, JoinType joinType)
        {
            JoinCondition joinCondition = new JoinCondition(this);
            // A right join is stored as an outer join with its sides swapped: Right(A, B) becomes
            // OuterJoin with B on the left and A on the right.
            if (joinType == JoinType.Right)
            {
                joinCondition.LeftSource = rightSource;
                joinCondition.RightSource = leftSource;
                joinCondition.JoinType = JoinType.OuterJoin;
            }
            else
            {
                joinCondition.LeftSource = leftSource;
                joinCondition.RightSource = rightSource;
                joinCondition.JoinType = joinType;
            }
            joinCondition.SetCondition(condition);
            // An inner join moves to just after the leading run of inner joins, which keeps inner
            // joins ahead of the others. Example: with Joins [Inner, Inner, Outer, new], the count
            // is 2, so the new join moves to index 2, before the outer join. The count also stops
            // when it reaches the new join itself.
            if (joinType == JoinType.Inner)
            {
                int num = Enumerable.Count(Enumerable.TakeWhile(this.Joins, (JoinCondition jc) => jc.JoinType == JoinType.Inner && jc != joinCondition));
                joinCondition.MoveToNewAbsoluteIndex(num);
            }
            return joinCondition;
        }

        /// <summary>
        /// The owner of the foreign key must already be a source; the referred entity joins it on
        /// key equals identifier, for example Order.CustomerId = Customer.Id. A mandatory key gives
        /// an inner join and an optional key an outer join. Returns null when the owner is not
        /// among the sources.
        /// </summary>
        public AddSource AddReferredEntity(AbstractEntity referedEntity, AbstractAttribute outboundForeignKey)
        {
            AbstractEntity existingEntity = (AbstractEntity)outboundForeignKey.ParentRecord;
            AbstractEntity newEntity = referedEntity;
            Func<DataSource, DataSource, string> getCondition = (DataSource existingSource, DataSource newDataSource) => $"{existingSource.Name}.{outboundForeignKey.Name} = {newDataSource.Name}.{newEntity.GetIdentifier().Name}";
            JoinType joinType;
            if (outboundForeignKey.IsMandatory)
            {
                joinType = JoinType.Inner;
            }
            else
            {
                joinType = JoinType.OuterJoin;
            }
            return this.TryJoinWithExistingSource(existingEntity, newEntity, getCondition, joinType);
        }

        /// <summary>
        /// The reverse of AddReferredEntity: the entity that the key points to must already be a
        /// source, and the key's owner joins it as Existing.Id = New.Key, always as an outer join.
        /// </summary>
        public AddSource AddRefererEntity(AbstractAttribute inboundForeignKey)
        {
            AbstractEntity existingEntity = (AbstractEntity)inboundForeignKey.AttributeType.GetParent();
            AbstractEntity newEntity = (AbstractEntity)inboundForeignKey.ParentRecord;
            Func<DataSource, DataSource, string> getCondition = (DataSource existingSource, DataSource newDataSource) => $"{existingSource.Name}.{existingEntity.GetIdentifier().Name} = {newDataSource.Name}.{inboundForeignKey.Name}";
            return this.TryJoinWithExistingSource(existingEntity, newEntity, getCondition, JoinType.OuterJoin);
        }

        /// <summary>
        /// Joins to the first source, in DataSource order, whose element type is existingEntity.
        /// The new DataSource is created before the condition so that getCondition can read its
        /// Name. When no such source exists, nothing is created and null is returned.
        /// </summary>
        private AddSource TryJoinWithExistingSource(AbstractEntity existingEntity, AbstractEntity newEntity, Func<DataSource, DataSource, string> getCondition, JoinType joinType)
        {
            AddSource newSource = null;
            DataSource dataSource = Enumerable.FirstOrDefault(Enumerable.Where(Enumerable.OrderBy(this.Sources, (DataSource src) => src), (DataSource ds) => ds.ElementType == existingEntity));
            if (dataSource != null)
            {
                newSource = new AddSource(this.Parent, newEntity);
                DataSource dataSource2 = new DataSource(this, null)
                {
                    SourceOperation = newSource
                };
                this.AddJoinCondition(dataSource, dataSource2, getCondition(dataSource, dataSource2), joinType);
            }
            return newSource;
        }

        /// <summary>
        /// Adds the source without any join, named after its new AddSource operation.
        /// </summary>
        public AddSource AddSource(IDataSource newSource)
        {
            AddSource addSource = new AddSource(this.Parent, newSource);
            this.AddDataSource(addSource.Name, addSource);
            return addSource;
        }

        /// <summary>
        /// Only an entity with an identifier type takes the identifier path and the two bridge
        /// paths; any other source tries only the entity-reference join before the fallback.
        /// shouldUpdateName is applied on the direct and fallback paths, while the bridge paths
        /// rename inside TryCreateJoinBridge.
        /// </summary>
        public AddSource AddDataSourceAndDependencies(IDataSource newSource, bool shouldUpdateName)
        {
            AddSource newSourceOp;
            AbstractEntity newEntity = newSource as AbstractEntity;
            JoinCondition joinCondition;
            if (newEntity != null && newEntity.IdentifierType != null)
            {
                joinCondition = this.TryCreateJoinWithIdentifier(newEntity, out newSourceOp);
                if (joinCondition != null)
                {
                    if (shouldUpdateName)
                    {
                        this.UpdateName(newSourceOp, joinCondition, true);
                    }
                    return newSourceOp;
                }
            }
            joinCondition = this.TryCreateJoinWithEntityReference(newSource, out newSourceOp);
            if (joinCondition != null)
            {
                if (shouldUpdateName)
                {
                    this.UpdateName(newSourceOp, joinCondition, false);
                }
                return newSourceOp;
            }
            if (newEntity != null && newEntity.IdentifierType != null)
            {
                // Candidates for the first bridge are the module's data sources not already used
                // directly that may be joined and whose record has a field typed with the new
                // entity's identifier.
                IEnumerable<IDataSource> existingSources = Enumerable.Select(this.DirectChildrenAddSources, (AddSource sourceOp) => sourceOp.Source);
                IEnumerable<IDataSource> bridgeCandidates = Enumerable.Where(Enumerable.Except(this.OwnerESpace.GetAllChildrenOfType<IDataSource>(), existingSources), delegate (IDataSource ds)
                {
                    AbstractRecord record = ds.ElementType as AbstractRecord;
                    return ds.IsAllowedInJoins && record != null && Enumerable.Any(Enumerable.Where(record.GetAttributes(), (AbstractAttribute field) => field.AttributeType == newEntity.IdentifierType));
                });
                // The out argument inside the lambda writes to the captured newSourceOp, so after
                // a successful bridge it holds the new entity's operation, not the bridge's
                // operation.
                Func<JoinCondition> tryJoinBridgeAndNewSource = () => this.TryCreateJoinWithIdentifier(newEntity, out newSourceOp);
                if (this.TryCreateJoinBridge(bridgeCandidates, tryJoinBridgeAndNewSource) != null)
                {
                    return newSourceOp;
                }
                // Candidates for the second bridge are the entities that the new entity's own
                // fields reference, excluding those already used directly.
                bridgeCandidates = Enumerable.Except(Enumerable.Where(Enumerable.Select(Enumerable.OfType<IEntityReferenceType>(Enumerable.Select(newEntity.GetAttributes(), (AbstractAttribute field) => field.AttributeType)), (IEntityReferenceType entityRefType) => entityRefType.Parent), (IDataSource parent) => parent != null), existingSources);
                tryJoinBridgeAndNewSource = () => this.TryCreateJoinWithEntityReference(newSource, out newSourceOp);
                if (this.TryCreateJoinBridge(bridgeCandidates, tryJoinBridgeAndNewSource) != null)
                {
                    return newSourceOp;
                }
            }
            // Fallback: add the source without a join, then pass its DataSource to
            // TryAddExtensionEntities.
            newSourceOp = new AddSource(this.Parent, newSource);
            DataSource dataSource = this.AddDataSource(newSourceOp.Name, newSourceOp);
            if (shouldUpdateName)
            {
                this.UpdateName(newSourceOp, null, false);
            }
            this.TryAddExtensionEntities(dataSource, null);
            return newSourceOp;
        }

        /// <summary>
        /// The finally block clears the deferral flag and invalidates the type once, even when
        /// construction throws, so the flag does not stay set after this call.
        /// </summary>
        public DataSource AddDataSource(string name, ITableOperation sourceOperation)
        {
            DataSource result;
            try
            {
                this.refreshTypeOnCollectionUpdateDeferred = true;
                result = new DataSource(this, name)
                {
                    SourceOperation = sourceOperation
                };
            }
            finally
            {
                this.refreshTypeOnCollectionUpdateDeferred = false;
                this.InvalidateResultingType();
            }
            return result;
        }

        /// <summary>
        /// Takes the first candidate, in enumeration order, that can join to an existing entity
        /// source and forces that join to inner. It then runs the given join for the new entity,
        /// which can now reach the bridge, and forces that join to inner as well. On success, the
        /// operations on the far sides of the bridge are passed to UpdateName and both joins are
        /// returned; otherwise it returns null.
        /// </summary>
        private Pair<JoinCondition, JoinCondition> TryCreateJoinBridge(IEnumerable<IDataSource> bridgeCandidates, Func<JoinCondition> tryJoinBridgeAndNewSource)
        {
            JoinCondition joinCondition = null;
            AddSource newSource = null;
            foreach (IDataSource item in bridgeCandidates)
            {
                joinCondition = this.TryCreateJoinWithEntityReference(item, out newSource);
                if (joinCondition != null)
                {
                    joinCondition.JoinType = JoinType.Inner;
                    break;
                }
            }
            if (joinCondition != null)
            {
                JoinCondition joinCondition2 = tryJoinBridgeAndNewSource();
                if (joinCondition2 != null)
                {
                    joinCondition2.JoinType = JoinType.Inner;
                    // Here newSource is the bridge's operation, so these calls pick the new
                    // entity's operation and the existing operation on either side of the bridge.
                    ITableOperation other = joinCondition2.GetOtherSourceOperation(newSource);
                    ITableOperation other2 = joinCondition.GetOtherSourceOperation(newSource);
                    this.UpdateName(other, JoinType.Inner, other2, false);
                    return Pair.Create(joinCondition, joinCondition2);
                }
            }
            return null;
        }

        /// <summary>
        /// Joins the new entity to the first joinable source, in DataSource order, that has a scope
        /// entry typed with the new entity's identifier, using the first such entry.
        /// </summary>
        private JoinCondition TryCreateJoinWithIdentifier(AbstractEntity newSource, out AddSource newSourceOp)
        {
            // Gives up when the entity has no identifier, or when its identifier is borrowed from
            // another entity that has the same client flag.
            if (newSource.GetIdentifier() == null || (newSource.GetIdentifier().AttributeType is EntityIdentifierType && newSource.GetIdentifier().AttributeType.GetParent() != newSource && ((AbstractEntity)newSource.GetIdentifier().AttributeType.GetParent()).IsClientEntity == newSource.IsClientEntity))
            {
                newSourceOp = null;
                return null;
            }
            // These are fields, reached through each joinable source's scope, that are typed with
            // the new entity's identifier. The primary key itself is left out, and external new
            // entities (from an extension or an external integration) never match.
            var enumerable = Enumerable.Where(Enumerable.Select(Enumerable.Where(Enumerable.OrderBy(this.Sources, (DataSource src) => src), (DataSource ds) => ds.IsAllowedInJoins), (DataSource dataSource) => new
            {
                DataSource = dataSource,
                FieldsReferingNewEntity = Enumerable.Where(dataSource.GetScopeEntriesReferring(newSource.IdentifierType), (ScopeEntry field) => field.Name != newSource.GetIdentifier().Name && !(newSource.IsFromExtension || newSource.IsFromExternalIntegration))
            }), sourceAndFields => !sourceAndFields.FieldsReferingNewEntity.IsEmpty());
            if (!enumerable.IsEmpty())
            {
                var match = enumerable.First();
                ScopeEntry scopeEntry = match.FieldsReferingNewEntity.First<ScopeEntry>();
                newSourceOp = new AddSource(this.Parent, newSource);
                DataSource right = new DataSource(this, null)
                {
                    SourceOperation = newSourceOp
                };
                // The left side is the entry's full display name and the right side is the new
                // source's name and identifier, for example Customer.Id when the right source is
                // named Customer and its identifier is Id.
                string condition = string.Format("{0} = {1}.{2}", scopeEntry.FullDisplayName, right.Name, newSource.GetIdentifier().Name);
                // The join is inner only when the entry belongs to a mandatory attribute; any
                // other entry gives an outer join.
                JoinType joinType = (scopeEntry.OwnerObject is AbstractAttribute abstractAttribute && abstractAttribute.IsMandatory) ? JoinType.Inner : JoinType.OuterJoin;
                return this.AddJoinCondition(match.DataSource, right, condition, joinType);
            }
            newSourceOp = null;
            return null;
        }

        /// <summary>
        /// Joins a new record to the first entity source, in DataSource order, that one of the
        /// record's fields references. Fields are tried by name, so the alphabetically first
        /// matching field is used.
        /// </summary>
        private JoinCondition TryCreateJoinWithEntityReference(IDataSource newSource, out AddSource newSourceOp)
        {
            // A source that may not be joined, or that is not a record, gets no join and no
            // operation.
            if (!newSource.IsAllowedInJoins)
            {
                newSourceOp = null;
                return null;
            }
            AbstractRecord recordType = newSource as AbstractRecord;
            if (recordType == null)
            {
                newSourceOp = null;
                return null;
            }
            var enumerable = Enumerable.Where(Enumerable.Select(Enumerable.Where(Enumerable.OrderBy(this.Sources, (DataSource src) => src), (DataSource ds) => ds.ElementType is AbstractEntity), delegate (DataSource referencedSource)
            {
                AbstractEntity referencedEntity = (AbstractEntity)referencedSource.ElementType;
                // Computed for each existing source, though its value depends only on the new
                // record.
                bool isClientEntity = recordType is AbstractEntity recordTypeEntity && recordTypeEntity.IsClientEntity;
                return new
                {
                    DataSource = referencedSource,
                    ExistingEntity = referencedEntity,
                    FieldsReferingExistingEntity = Enumerable.Where(Enumerable.Where(Enumerable.OrderBy(recordType.GetAttributes(), (AbstractAttribute field) => field.Name), (AbstractAttribute referenceEntityField) => referenceEntityField.AttributeType == referencedEntity.IdentifierType), delegate (AbstractAttribute refAttr)
                    {
                        AbstractEntity newEntity = newSource as AbstractEntity;
                        // Every field is left out when the new source is an external entity (from an
                        // extension or an external integration). The attributes here are all the
                        // record's own columns, so none is an inbound one to leave out as well.
                        if (newEntity != null && (newEntity.IsFromExtension || newEntity.IsFromExternalIntegration))
                        {
                            return false;
                        }
                        // A reference field must match the new record's client-side flag. A
                        // self-identified entity (its identifier is not typed as another entity's
                        // identifier) whose client flag differs from the field's identifier type is
                        // also turned away when the field is its own identifier.
                        return (!(refAttr.AttributeType is EntityIdentifierType entityIdentifierType) || !(recordType is AbstractEntity recordEntity) || (recordEntity.GetIdentifier()?.AttributeType is EntityIdentifierType borrowedIdentifierType && borrowedIdentifierType.Parent != recordEntity) || entityIdentifierType.Parent.IsClientEntity == isClientEntity || (object)refAttr != newEntity.GetIdentifier()) && (refAttr.AttributeType is EntityIdentifierType refIdentifierType && refIdentifierType.Parent.IsClientEntity) == isClientEntity;
                    })
                };
            }), referencedSourceAndFields => !referencedSourceAndFields.FieldsReferingExistingEntity.IsEmpty());
            if (!enumerable.IsEmpty())
            {
                var match = enumerable.First();
                AbstractAttribute abstractAttribute = match.FieldsReferingExistingEntity.First<AbstractAttribute>();
                newSourceOp = new AddSource(this.Parent, newSource);
                DataSource right = new DataSource(this, null)
                {
                    SourceOperation = newSourceOp
                };
                // The condition reads existing identifier equals new field, for example
                // Customer.Id = Order.CustomerId.
                string condition = string.Format("{0}.{1} = {2}.{3}", match.DataSource.Name, match.ExistingEntity.GetIdentifier().Name, right.Name, abstractAttribute.Name);
                // A field that is the new entity's own identifier always gives an outer join;
                // otherwise a mandatory field gives an inner join and an optional field an outer
                // join.
                JoinType joinType = (newSource is AbstractEntity newSourceEntity && abstractAttribute == newSourceEntity.GetIdentifier()) ? JoinType.OuterJoin : (abstractAttribute.IsMandatory ? JoinType.Inner : JoinType.OuterJoin);
                return this.AddJoinCondition(match.DataSource, right, condition, joinType);
            }
            newSourceOp = null;
            return null;
        }
    }
}
