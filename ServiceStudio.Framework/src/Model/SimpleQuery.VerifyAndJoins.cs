/*
 * Verifies a simple query's records and conditions, and creates join conditions automatically when
 * records or parameters are added. InnerVerifyNode reports a missing entity, records with no
 * condition, restricted entities, mixed data sources, ambiguous joins and redundant With/Without
 * choices. ValidateMapping supplies the per-pair join-type bookkeeping for the ambiguity check.
 * The parameter overload of AddAutoJoin adds a condition of the form "attribute = parameter" and
 * may rename the query. The record overload first runs the parameter overload for every parameter,
 * then tries identifier-to-attribute and attribute-to-identifier joins, adding at most one further
 * condition. EntitiesUsedInQuery lists the entities behind the records.
 */
#pragma warning disable 162

#nullable enable annotations

using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Win32;

using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using BridaNia.Internal.Db;
using BridaNia.Model.Implementation.Enumerations;

using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using ServiceStudio.Undo;
using ServiceStudio.Commands;
using ServiceStudio.Import;
using ServiceStudio.Expressions;
using ServiceStudio.Verify;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;

using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
namespace ServiceStudio.Model
{
    public static partial class Nodes
    {
        /// <summary>
        /// Selects data of a certain Entity.
        /// </summary>
        public sealed partial class SimpleQuery : AbstractQuery, IInputParametersProvider, IReferedByName
        {
            /// <summary>
            /// Each check adds messages through addMessage. Some checks return early, so later
            /// checks run only when the earlier shape is valid.
            /// </summary>
            protected override void InnerVerifyNode(Action<VerifyMessage> addMessage)
            {
                base.InnerVerifyNode(addMessage);

                // If any record has no Record set, every later check for this query is skipped.
                if (QueryRecords.Any(
                    (record => record.Record == null)))
                {
                    return;
                }
                if (!QueryRecords.Any(
                    (record => record.Record is AbstractEntity)))
                {
                    // Either there are no active Records or none of them is an entity.
                    addMessage(new VerifyMessage(this, VerifyMessageId.InvalidQuery_NoEntity, new string[] { Name }));
                    return;
                }

                // Check if query is incomplete.
                IEnumerable<AbstractQueryRecord> entityRecords = Records.Where(
                    (record) => record.Record is AbstractEntity);
                // The cross-join and data-source checks run only when there are two or more entity
                // records.
                if (!entityRecords.IsEmptyOrSingle())
                {
                    // Only queries with more than one record must have joins.
                    // Have a particular criteria for each record.
                    foreach (AbstractQueryRecord queryRecord in entityRecords.OrderBy((r) => r.Key))
                        if (!QueryConditions.Any(
                            (QueryCondition condition) => 
                                (condition.Condition as ParsedExpression)?.ContainsReferenceToObject(queryRecord) == true
                        )) {
                            // Added once for each entity record, in Key order, that no condition
                            // mentions. A condition whose Condition is not a ParsedExpression
                            // yields null, which fails the == true test and so counts as not
                            // mentioning the record.
                            addMessage(
                                new VerifyMessage(
                                    this,
                                    VerifyMessageId.CrossJoinQuery,
                                    new string[] { queryRecord.DisplayName, Name }));
                        }

                    // Entity records are split by data source. A reference entity with a non-empty
                    // LogicalDatabase goes into the logical-database set. Every other entity,
                    // including reference entities with an empty LogicalDatabase, goes into the
                    // connection set.
                    HashSet<AbstractQueryRecord> restrictedConnectionRecords = new HashSet<AbstractQueryRecord>();
                    HashSet<AbstractQueryRecord> restrictedLogicalDatabaseRecords = new HashSet<AbstractQueryRecord>();
                    foreach (var restrictedEntityQueryRecord in entityRecords)
                    {
                        AbstractEntity restrictedEntity = ((AbstractEntity)restrictedEntityQueryRecord.Record);

                        if (restrictedEntity != null && restrictedEntity.IsRestrictedInQueries)
                        {
                            // Raised once for each entity record whose entity is restricted in
                            // queries, independent of the data-source split below.
                            addMessage(new VerifyMessage(this, VerifyMessageId.InvalidRestrictedEntityInSQL, new string[] { restrictedEntity.Name }));
                        }

                        ReferenceEntity referencedEntity = restrictedEntity as ReferenceEntity;
                        if (referencedEntity != null && !StringUtils.IsEmpty(referencedEntity.LogicalDatabase))
                        {
                            restrictedLogicalDatabaseRecords.Add(restrictedEntityQueryRecord);
                        }
                        else
                        {
                            restrictedConnectionRecords.Add(restrictedEntityQueryRecord);
                        }
                    }

                    // A single error is raised when both sets are non-empty. It lists the
                    // logical-database record names, sorted by Key and joined with ", ".
                    if (restrictedConnectionRecords.Any() && restrictedLogicalDatabaseRecords.Any()) {
                        addMessage(new VerifyMessage(this, VerifyMessageId.QueryEntitiesFromMixedConnectionsError, new string[] { Name, restrictedLogicalDatabaseRecords.OrderBy((queryRecord) => queryRecord.Key).Select((queryRecord) => queryRecord.Name).StrCat(", ") }));
                    }
                }

                // These checks need at least two conditions. The redundant With/Without check
                // below sits inside this block too, so a query with one condition never reaches
                // it.
                if (!QueryConditions.IsEmptyOrSingle())
                {
                    // Check if there are ambiguous relations between the entities included in it.
                    IDictionary<AbstractQueryRecord, IDictionary<AbstractQueryRecord, JoinType>> balancedConditionMapping =
                        new Dictionary<AbstractQueryRecord, IDictionary<AbstractQueryRecord, JoinType>>();

                    // Maps a source record to the destination records whose pair was already found
                    // ambiguous. Both directions are checked so that a flagged pair is not checked
                    // again.
                    IDictionary<AbstractQueryRecord, HashSet<AbstractQueryRecord>> duplicateJoinConditionForRecords = new Dictionary<AbstractQueryRecord, HashSet<AbstractQueryRecord>>();

                    foreach (QueryCondition condition in QueryConditions)
                    {
                        // Verify if the query join condition are valid,
                        SimpleQueryRecord sourceRecord, destRecord;
                        AbstractEntityAttribute sourceMandatoryAttribute, destMandatoryAttribute;
                        // Conditions that are not joins make AsJoinCondition return false and are
                        // skipped here.
                        if (condition.AsJoinCondition(out sourceRecord, out sourceMandatoryAttribute, out destRecord, out destMandatoryAttribute))
                        {
                            // Verify if the query join condition are duplicated from the other end of the join or if it ended ambitious by crossing with the another join.
                            // You may have only one relation between given entities.
                            if (!(duplicateJoinConditionForRecords.ContainsKey(sourceRecord) && duplicateJoinConditionForRecords[sourceRecord].Contains(destRecord)) &&
                                !(duplicateJoinConditionForRecords.ContainsKey(destRecord) && duplicateJoinConditionForRecords[destRecord].Contains(sourceRecord)))
                            {

                                // The pair is recorded in both directions with the condition's
                                // JoinType. Example: A-B With stores A→B and B→A as With. A later
                                // B-A Without then fails on (B,A), and the pair is flagged under
                                // B. A second condition between the same pair with the same
                                // JoinType passes unflagged. Because of ||, the reverse direction
                                // is not recorded when the first call fails.
                                if (!ValidateMapping(balancedConditionMapping, sourceRecord, destRecord, condition.JoinType)
                                    || !ValidateMapping(balancedConditionMapping, destRecord, sourceRecord, condition.JoinType))
                                {
                                    if (!duplicateJoinConditionForRecords.ContainsKey(sourceRecord))
                                        duplicateJoinConditionForRecords.Add(sourceRecord, new HashSet<AbstractQueryRecord>());
                                    duplicateJoinConditionForRecords[sourceRecord].Add(destRecord);
                                }
                            }

                            // Verify if the query join condition is redundant because of the nullable validation
                            bool redundantDestinationEntity = false;
                            bool redundantSourceEntity = false;
                            // The destination is redundant when the source's mandatory attribute
                            // references the destination's entity and the join is WithOut or
                            // Inner.
                            if (sourceMandatoryAttribute.IsMandatory)
                            {
                                IEntityReferenceType type = sourceMandatoryAttribute.Type as IEntityReferenceType;
                                redundantDestinationEntity = (type != null &&
                                    object.ReferenceEquals(type.Parent, destRecord.Record) &&
                                    (condition.JoinType == JoinType.WithOut || condition.JoinType == JoinType.Inner)
                                );
                            }

                            // This is the mirror case: the destination's mandatory attribute
                            // references the source's entity, and the join is With or Inner.
                            if (destMandatoryAttribute.IsMandatory)
                            {
                                IEntityReferenceType type = destMandatoryAttribute.Type as IEntityReferenceType;
                                redundantSourceEntity = (type != null &&
                                    object.ReferenceEquals(type.Parent, sourceRecord.Record) &&
                                    (condition.JoinType == JoinType.With || condition.JoinType == JoinType.Inner)
                                );
                            }

                            if (redundantDestinationEntity)
                            {
                                addMessage(
                                    new VerifyMessage(
                                        condition,
                                        condition.Properties.Single((p) => p.Name == "JoinType"),
                                        VerifyMessageId.RedundantWithWithout,
                                        new string[] { sourceRecord.DisplayName, destRecord.DisplayName, sourceMandatoryAttribute.DisplayName }));
                            }
                            
                            if (redundantSourceEntity)
                            {
                                addMessage(
                                    new VerifyMessage(
                                        condition,
                                        condition.Properties.Single((p) => p.Name == "JoinType"),
                                        VerifyMessageId.RedundantWithWithout,
                                        new string[] { sourceRecord.DisplayName, destRecord.DisplayName, destMandatoryAttribute.DisplayName }));
                            }
                        }
                    }

                    // Generate the ambiguous errors for all the duplicate joins found.
                    foreach (AbstractQueryRecord r1 in duplicateJoinConditionForRecords.Keys)
                        foreach (AbstractQueryRecord r2 in duplicateJoinConditionForRecords[r1])
                            addMessage(
                                new VerifyMessage(
                                    this,
                                    VerifyMessageId.AmbiguousRelationsQuery,
                                    new string[] { r1.DisplayName, r2.DisplayName, Name }));
                }
            }

            /// <summary>
            /// Stores the type for (source, dest) when it is absent and returns true. It returns
            /// false only when an already stored type differs from the given one, and it never
            /// overwrites a stored type.
            /// </summary>
            private bool ValidateMapping(IDictionary<AbstractQueryRecord, IDictionary<AbstractQueryRecord, JoinType>> conditionMapping, AbstractQueryRecord sourceRecord, AbstractQueryRecord destRecord, JoinType type)
            {
                if (conditionMapping.ContainsKey(sourceRecord))
                {
                    if (conditionMapping[sourceRecord].ContainsKey(destRecord))
                    {
                        if (conditionMapping[sourceRecord][destRecord] != type)
                            return false;
                    }
                    else conditionMapping[sourceRecord].Add(destRecord, type);
                }
                else
                {
                    conditionMapping.Add(sourceRecord, new Dictionary<AbstractQueryRecord, JoinType>());
                    conditionMapping[sourceRecord].Add(destRecord, type);
                }

                return true;
            }

            /// <summary>
            /// Returns the attribute joined to the parameter, or null when no condition was added.
            /// It returns early when auto joins are off, the name is empty, a condition already
            /// uses the parameter, or the parameter's type is not an entity reference.
            /// </summary>
            internal AbstractEntityAttribute AddAutoJoin(Variables.SimpleQueryParameter newQueryParameter)
            {
                if (skipAutoJoins || StringUtils.IsEmpty(newQueryParameter.Name))
                    return null;
                if (newQueryParameter.ReferersOfType<AbstractExpression>().Any(
                    (expr) => expr.GetParent() is QueryCondition))
                {
                    // Expression for the parameter already exists.
                    return null;
                }

                if (!(newQueryParameter.Type is IEntityReferenceType refEntityType))
                    return null;
                // Entity records and their attributes are scanned in order, and the first match
                // wins. An attribute matches if it is the identifier and the identifier type
                // accepts the parameter's type, or if it is an entity reference that accepts that
                // type.
                foreach (AbstractQueryRecord queryRecord in Records.Where((rec) => rec.Record is AbstractEntity))
                {
                    AbstractEntity queryEntity = (AbstractEntity)queryRecord.Record;
                    foreach (AbstractEntityAttribute attribute in queryEntity.EntityAttributes)
                    {
                        IEntityReferenceType attrRefEntityType = attribute.AttributeType as IEntityReferenceType;
                        if (((attribute == queryEntity.GetIdentifier()) && queryEntity.IdentifierType.CanReceiveAssignmentFromWithoutWarning(refEntityType)) ||
                            (attrRefEntityType != null && attrRefEntityType.CanReceiveAssignmentFromWithoutWarning(refEntityType)))
                        {
                            // Another parameter of the same type that is already used in a
                            // condition blocks the join. This test does not depend on the
                            // attribute, so when it blocks, it blocks every attribute.
                            if (!QueryParameters.Any(
                                (p) => p != newQueryParameter &&
                                    p.Type == refEntityType &&
                                    p.ReferersOfType<AbstractExpression>().Any(
                                        (expr) => expr.GetParent() is QueryCondition)
                                )
                            ){
                                QueryCondition condition = new QueryCondition(this);
                                // Example: for a parameter named ProductId, the condition text
                                // takes the form "<attribute reference> = ProductId".
                                condition.SetCondition(attribute.GetNameUsedInReference(condition) + " = " + newQueryParameter.Name);
                                // Rename only if default name
                                if (HasDefaultName() || Name == "Get" + queryEntity.GetPrettyNamePlural())
                                {
                                    if (attribute == queryEntity.GetIdentifier())
                                        SetName("Get" + queryEntity.GetPrettyName() + "By" + queryEntity.GetIdentifier().Name.ToPascalCase());
                                    else
                                        SetName("Get" + queryEntity.GetPrettyNamePlural() + "By" + attribute.Name.ToPascalCase());
                                }

                                return attribute;
                            }
                        }
                    }                   
                }
                return null;
            }

            /// <summary>
            /// Returns true only when a join condition linking the new record was added. Conditions
            /// added for parameters along the way do not affect the result.
            /// </summary>
            internal bool AddAutoJoin(SimpleQueryRecord newRecord)
            {
                // If any condition already references the new record, nothing is added.
                if (newRecord.ReferersOfType<AbstractExpression>().Select((expr) => expr.GetParent() as QueryCondition).Any(
                    (condition) => condition != null))
                {
                    // Expression for the new record already exists
                    return false;
                }

                AbstractEntity entity = newRecord.Record as AbstractEntity;
                if (entity == null) {
                    return false;
                }

                // Attributes that were just joined to a parameter are excluded from the record
                // joins below, so one attribute does not get two conditions.
                HashSet<AbstractEntityAttribute> attrsWithAutoJoins = new HashSet<AbstractEntityAttribute>();
                foreach (Variables.SimpleQueryParameter queryParam in QueryParameters) {
                    AbstractEntityAttribute attrWithAutoJoin = AddAutoJoin(queryParam);

                    if (attrWithAutoJoin != null) {
                        attrsWithAutoJoins.Add(attrWithAutoJoin);
                    }
                }

                // When the new record is the only entity record, it needs no join. The query is at
                // most renamed to "Get"+plural.
                if (QueryRecords.FirstIfSingleOrDefault((SimpleQueryRecord r) => r.Record is AbstractEntity) == newRecord)
                {
                    // Only record in the query.
                    if (HasDefaultName())
                        SetName("Get" + entity.GetPrettyNamePlural());
                    return false;
                }

                // The first strategy needs the new entity to have an identifier type.
                if (entity.IdentifierType != null)
                {
                    // Try Identifier->Attribute
                    foreach (AbstractQueryRecord queryRecord in Records.Where((rec) => rec != newRecord && rec.Record is AbstractEntity))
                    {
                        AbstractEntity targetEntity = (AbstractEntity)queryRecord.Record;
                        // Entities whose identifier attribute type equals the target's identifier
                        // type are joined identifier to record with a With join, and the method
                        // stops there.
                        if (targetEntity.IdentifierType != null && entity.GetIdentifier().AttributeType == targetEntity.IdentifierType)
                        {
                            QueryCondition.CreateJoinCondition(this, newRecord, entity.GetIdentifier(), queryRecord).JoinType = JoinType.With;
                            return true;
                        }
                        foreach (AbstractAttribute attr in queryRecord.Record.GetAttributes())
                        {
                            // The cast requires every attribute of an entity record to be an
                            // AbstractEntityAttribute.
                            AbstractEntityAttribute entAttr = (AbstractEntityAttribute)attr;

                            if (!attrsWithAutoJoins.Contains(entAttr)) {
                                // A target attribute qualifies if it is an entity reference that
                                // accepts the new entity's identifier, has no existing join on the
                                // record, and was not auto-joined to a parameter. An optional
                                // attribute gets a WithOut join.
                                if (entAttr.AttributeType is IEntityReferenceType attributeType && attributeType.CanReceiveAssignmentFromWithoutWarning(entity.IdentifierType) && !this.QueryConditions.Any((c) => c.IsJoinCondition(queryRecord, entAttr)))
                                {
                                    QueryCondition joinCondition = QueryCondition.CreateJoinCondition(this, queryRecord, entAttr, newRecord);
                                    if (!entAttr.IsMandatory)
                                    {
                                        joinCondition.JoinType = JoinType.WithOut;
                                    }
                                    return true;
                                }
                            }
                        }
                    }
                }

                // Try Attribute->Identifier
                foreach (AbstractAttribute attr in entity.GetAttributes())
                {
                    AbstractEntityAttribute entAttr = (AbstractEntityAttribute)attr;

                    if (!attrsWithAutoJoins.Contains(entAttr)) {
                        if (entAttr.AttributeType is IEntityReferenceType attributeType && !this.QueryConditions.Any((c) => c.IsJoinCondition(newRecord, entAttr)))
                        {
                            foreach (AbstractQueryRecord queryRecord in Records.Where((rec) => rec != newRecord && rec.Record is AbstractEntity))
                            {
                                AbstractEntity queryEntity = (AbstractEntity)queryRecord.Record;
                                if (queryEntity.IdentifierType != null && attributeType.CanReceiveAssignmentFromWithoutWarning(queryEntity.IdentifierType))
                                {
                                    // The join goes from the new record's attribute to the other
                                    // record. It is made WithOut when the attribute is optional,
                                    // so rows with no reference are kept.
                                    QueryCondition joinCondition = QueryCondition.CreateJoinCondition(this, newRecord, entAttr, queryRecord);
                                    if (!entAttr.IsMandatory)
                                    {
                                        joinCondition.JoinType = JoinType.WithOut;
                                    }
                                    return true;
                                }
                            }
                        }
                    }
                }
                // No attribute on either side could link the new record.
                return false;
            }

            /// <summary>
            /// Refreshes the expression of the given condition through
            /// RefreshQueryConditionExpression.
            /// </summary>
            private void RefreshConditionExpression(QueryCondition condition) { RefreshQueryConditionExpression(condition.Condition); }

            /// <summary>
            /// Gets all the entities that the query uses.
            /// </summary>
            public override IEnumerable<AbstractEntity> EntitiesUsedInQuery
            {
                get
                {
                    // Lazily projects each record to its Record and keeps only the entities.
                    // Records that hold other kinds of record are dropped.
                    return Records.Select((r) => r.Record).OfType<AbstractEntity>();
                }
            }
        }
    }
}
