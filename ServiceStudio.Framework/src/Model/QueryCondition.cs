/*
 * Gives QueryCondition its behavior as a condition of a simple query: a factory for equality join
 * conditions, its icon and display name, and the detection of whether its expression is a join.
 * AsQueryEntityAndAttribute and AsJoinCondition recognise record.attribute = record.attribute
 * between two different entity records; CheckJoinCondition turns that into LeftTable, RightTable
 * and JoinType, and stores the old values in the Previous* properties when the condition stops
 * being a join. RefreshState calls CheckJoinCondition whenever Condition was set, then clears a
 * join that lost a table and refreshes dependent views. The nested Kind describes the type to the
 * model, and the scope cache nests name lookups under the parent query's scope.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using C5;
using ServiceStudio.CopyPaste;
using ServiceStudio.Expressions;
using ServiceStudio.Expressions.ExpressionElements;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Scope;
using static ServiceStudio.Scope.BuiltinFunctions;
using ServiceStudio.Serialization;
using ServiceStudio.Verify;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Expressions;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel.ModelFeatures;
using ServiceStudio.WeakReferences;
using ServiceStudio.Hashes;

namespace ServiceStudio.Model
{
    public sealed partial class QueryCondition : AbstractObject
    {
        /// <summary>
        /// Joins against the right record's identifier attribute; the cast throws
        /// InvalidCastException when the right record is not an entity.
        /// </summary>
        public static QueryCondition CreateJoinCondition(Nodes.SimpleQuery query, AbstractQueryRecord leftRecord, AbstractAttribute leftAttr, AbstractQueryRecord rightRecord)
        {
            var rightEntity = (AbstractEntity)rightRecord.Record;
            return CreateJoinCondition(query, leftRecord, leftAttr, rightRecord, rightEntity.GetIdentifier());
        }

        /// <summary>
        /// Builds the condition text from record display names and attribute names and parses it
        /// with SetCondition. Example: records shown as Order and Customer with attributes
        /// CustomerId and Id give "Order.CustomerId = Customer.Id". Join properties are not set
        /// here; CheckJoinCondition derives them later.
        /// </summary>
        public static QueryCondition CreateJoinCondition(Nodes.SimpleQuery query, AbstractQueryRecord leftRecord, AbstractAttribute leftAttr, AbstractQueryRecord rightRecord, AbstractAttribute rightAttr)
        {
            var condition = new QueryCondition(query);
            string conditionText = leftRecord.DisplayName + "." + leftAttr.Name + " = " + rightRecord.DisplayName + "." + rightAttr.Name;
            condition.SetCondition(conditionText);
            return condition;
        }

        /// <summary>
        /// The join icon for any join kind; for a non-join, the search icon when a search parameter
        /// is used, otherwise the kind's icon.
        /// </summary>
        public override Icon Icon
        {
            get
            {
                if (JoinType == JoinType.None)
                {
                    if (UsesSearchParameter)
                        return ModelExtensions.ToIcon("ServiceStudio.Framework/Images/SearchCondition.ico");
                    return base.Icon;
                }
                return ModelExtensions.ToIcon("ServiceStudio.Framework/Images/QueryConditionJoin.ico");
            }
        }

        /// <summary>
        /// The condition text without newlines, plus a suffix for Left, Right and Full joins.
        /// Example: a Left join with LeftTable Customer and RightTable Order shows the text
        /// followed by " (Customer with or without Order)". Falls back to base when the condition
        /// is missing, has no text or is a zombie.
        /// </summary>
        public sealed override string DisplayName
        {
            get
            {
                if (Condition != null && Condition.GetText() != null && !Condition.IsZombie)
                {
                    string joinSuffix = JoinType == JoinType.None || JoinType == JoinType.Inner
                        ? string.Empty
                        : " (" + GetJoinTypeDisplayName(JoinType) + ")";
                    return BridaNia.RuntimeCommon.StringUtils.RemoveNewLines(Condition.GetText()) + joinSuffix;
                }
                return base.DisplayName;
            }
        }

        /// <summary>
        /// Asserts that both tables are set before reading their display names.
        /// </summary>
        public string GetJoinTypeDisplayName(JoinType joinType)
        {
            LeftTable.MustBeSet();
            RightTable.MustBeSet();
            return GetJoinTypeDisplayName(joinType, LeftTable.DisplayName, RightTable.DisplayName);
        }

        /// <summary>
        /// "?" takes the place of a previous table that is null.
        /// </summary>
        public string GetPreviousJoinTypeDisplayName(JoinType joinType)
        {
            return GetJoinTypeDisplayName(joinType,
                PreviousLeftTable != null ? PreviousLeftTable.DisplayName : "?",
                PreviousRightTable != null ? PreviousRightTable.DisplayName : "?");
        }

        /// <summary>
        /// Left is the destination record and right is the source record, as assigned in
        /// CheckJoinCondition. Left keeps all rows of the left table and Right keeps all
        /// rows of the right table. JoinType.None reaches the default branch and throws.
        /// </summary>
        internal static string GetJoinTypeDisplayName(JoinType joinType, string leftTableDisplayName, string rightTableDisplayName)
        {
            // Inner and Full put the right record's name first. Example: left A and right B give
            // "Only B with A", "A with or without B", "B with or without A" and "Both B and A".
            switch (joinType)
            {
                case JoinType.Inner:
                    return "Only " + rightTableDisplayName + " with " + leftTableDisplayName;
                case JoinType.Left:
                    return leftTableDisplayName + " with or without " + rightTableDisplayName;
                case JoinType.Right:
                    return rightTableDisplayName + " with or without " + leftTableDisplayName;
                case JoinType.Full:
                    return "Both " + rightTableDisplayName + " and " + leftTableDisplayName;
                default:
                    throw new InvalidOperationException("There's a case missing in this switch");
            }
        }

        /// <summary>
        /// Only a ParsedExpression is inspected; true when any SimpleQueryParameter it refers to
        /// has IsSearchParam set.
        /// </summary>
        public bool UsesSearchParameter
        {
            get
            {
                var parsedExpression = Condition as ParsedExpression;
                if (parsedExpression != null)
                {
                    return parsedExpression.ReferedObjects.OfType<Variables.SimpleQueryParameter>().Any(param => param.IsSearchParam);
                }
                return false;
            }
        }

        /// <summary>
        /// Derives the join properties from Condition; a null Condition leaves every join property
        /// unchanged.
        /// </summary>
        internal void CheckJoinCondition()
        {
            if (Condition != null)
            {
                SimpleQueryRecord sourceRecord;
                AbstractEntityAttribute sourceAttr;
                SimpleQueryRecord dstRecord;
                AbstractEntityAttribute dstAttr;
                if (AsJoinCondition(out sourceRecord, out sourceAttr, out dstRecord, out dstAttr))
                {
                    // A table moves into its Previous* slot only when it actually changes and was
                    // set, so a null never overwrites a remembered table.
                    if (dstRecord != LeftTable && LeftTable != null)
                        PreviousLeftTable = LeftTable;
                    LeftTable = dstRecord;
                    if (sourceRecord != RightTable && RightTable != null)
                        PreviousRightTable = RightTable;
                    RightTable = sourceRecord;

                    // An existing JoinType is kept, so editing the condition of a Left, Right or
                    // Full join does not reset it; only a condition that had no join kind picks up
                    // PreviousJoinType or Inner.
                    if (JoinType == JoinType.None)
                        if (PreviousJoinType != JoinType.None)
                        {
                            // When the tables have swapped sides relative to the remembered join,
                            // the outer direction is mirrored so the same table stays preserved.
                            // For example, a previous Left join that comes back with the
                            // sides swapped becomes Right. Inner and Full are symmetric and
                            // stay as they are.
                            if ((PreviousLeftTable == RightTable && RightTable != null) || (PreviousRightTable == LeftTable && LeftTable != null))
                                JoinType = PreviousJoinType == JoinType.Left ? JoinType.Right :
                                           PreviousJoinType == JoinType.Right ? JoinType.Left :
                                           PreviousJoinType;
                            else
                                JoinType = PreviousJoinType;
                        }
                        else
                            JoinType = JoinType.Inner;
                }
                else
                {
                    // Not a join: an active join's kind and its non-zombie tables are saved in the
                    // Previous* slots before clearing, so a later edit back to a join can restore
                    // them. Nothing is saved when JoinType is already None, which keeps the
                    // earlier memory.
                    if (JoinType != JoinType.None)
                    {
                        PreviousJoinType = JoinType;
                        PreviousLeftTable = LeftTable == null || LeftTable.IsZombie ? null : LeftTable;
                        PreviousRightTable = RightTable == null || RightTable.IsZombie ? null : RightTable;
                    }
                    LeftTable = null;
                    RightTable = null;
                    JoinType = JoinType.None;
                }
            }
        }

        /// <summary>
        /// Hides JoinType in the property grid while the condition is not a join.
        /// </summary>
        internal override bool PropertyIsVisibleInProperties(PropertyDescriptor prop)
        {
            if (!base.PropertyIsVisibleInProperties(prop))
                return false;
            return prop != JoinTypePropertyDescriptor || JoinType != JoinType.None;
        }

        /// <summary>
        /// After the base checks, rejects a condition whose type is known and not Boolean, then one
        /// whose root element is not an operation; each failure adds one message and stops. An
        /// unknown type skips the first test.
        /// </summary>
        public override bool ValidateExpressionExtra(IExpressionPropertyDescriptor exprProperty, ExpressionTypeReference expressionType, ExpressionElement rootExpressionElement, Action<VerifyMessage> addMessage)
        {
            if (!base.ValidateExpressionExtra(exprProperty, expressionType, rootExpressionElement, addMessage))
                return false;

            if (rootExpressionElement.Type != null && rootExpressionElement.Type.Type.UnderlyingType != TypeKind.Boolean)
            {
                addMessage(new VerifyMessage(this, exprProperty.AsPropertyDescriptor, VerifyMessageId.InvalidQuery_BadCondition, GetParent().DisplayName));
                return false;
            }

            if (!rootExpressionElement.IsOperation)
            {
                addMessage(new VerifyMessage(this, exprProperty.AsPropertyDescriptor, VerifyMessageId.ExpressionNotBooleanQueryCondition, Parent.AbstractNodeKind.DisplayName, AbstractObjectKind.DisplayName));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Merge identity is the position in Parent.QueryConditions, so reordering the conditions
        /// changes which ones are paired during a merge.
        /// </summary>
        protected override MergeId InnerGetMergeId()
        {
            int index = Parent.QueryConditions.IndexOf(this);
            return new MergeId(this, index);
        }

        #region Original Join stuff

        /* Call this for a query condition that is known to be a join condition to the QueryRecord 'sourceRecord' with source attribute 'sourceAttr'.
         * It will tell if the condition applies to that source attribute, not that matters for things like updating the model when an attribute is deleted.
         */
        public bool IsJoinCondition(AbstractQueryRecord sourceRecord, AbstractEntityAttribute sourceAttr)
        {
            // The out order of AsJoinCondition puts the source first, so rightTable and rightAttr
            // receive the source record and attribute that are compared here.
            if (RightTable != sourceRecord)
                return false;

            SimpleQueryRecord rightTable, leftTable;
            AbstractEntityAttribute rightAttr, leftAttr;
            if (!AsJoinCondition(out rightTable, out rightAttr, out leftTable, out leftAttr))
                return false;

            return rightAttr == sourceAttr;
        }

        /// <summary>
        /// Recognises Record.Attribute, optionally wrapped in a single-argument call by name such
        /// as F(Record.Attribute). Both outputs start null; record is reset when it is not an
        /// entity, but may remain set if the attribute part then fails, so callers read the outputs
        /// only on true.
        /// </summary>
        private bool AsQueryEntityAndAttribute(ExpressionElement expr, out SimpleQueryRecord record, out AbstractEntityAttribute attr)
        {
            record = null;
            attr = null;

            var ce = expr as CallFunction;
            if (ce != null)
            {
                if (ce.Reference is ExpressionElementReferenceByName && ce.Arguments.Count() == 1)
                    expr = ce.Arguments.Single().ArgumentExpressionElement;
            }

            var operand = expr as CompoundIdentifier;
            if (operand == null)
                return false;

            record = operand.ReferedObject as SimpleQueryRecord;
            if (record == null)
                return false;

            if (!(record.Record is AbstractEntity))
            {
                record = null;
                return false;
            }

            var identifier = operand.Rest as Identifier;
            if (identifier == null)
                return false;
            attr = identifier.ReferedObject as AbstractEntityAttribute;
            if (attr == null)
                return false;

            return true;
        }

        /// <summary>
        /// Recognises an equality between attributes of two different entity records. Example: with
        /// CustomerId typed as Customer's identifier, "Order.CustomerId = Customer.Id" takes the
        /// first branch and "Customer.Id = Order.CustomerId" the second, and both give source
        /// Order.CustomerId and destination Customer.Id.
        /// </summary>
        internal bool AsJoinCondition(out SimpleQueryRecord sourceRecord, out AbstractEntityAttribute sourceAttr, out SimpleQueryRecord destRecord, out AbstractEntityAttribute destAttr)
        {
            sourceRecord = null;
            sourceAttr = null;
            destRecord = null;
            destAttr = null;

            if (Condition == null)
                return false;

            var exprElement = Condition.RootExpressionElement as BinaryOperation;
            if (exprElement == null || exprElement.Operator != BinaryOperator.Eq)
                return false;

            SimpleQueryRecord leftQueryRecord, rightQueryRecord;
            AbstractEntityAttribute leftAttr, rightAttr;
            if (!AsQueryEntityAndAttribute(exprElement.LeftSide, out leftQueryRecord, out leftAttr) ||
                !AsQueryEntityAndAttribute(exprElement.RightSide, out rightQueryRecord, out rightAttr))
                return false;

            if (leftQueryRecord == rightQueryRecord)
                return false;

            var leftEntity = (AbstractEntity) leftQueryRecord.Record;
            var rightEntity = (AbstractEntity) rightQueryRecord.Record;
            var leftKey = leftEntity.GetIdentifier();
            var rightKey = rightEntity.GetIdentifier();

            // Check if the comparison is between compatible types
            if (AbstractType.ImplicitCasting(leftAttr.Type, rightAttr.Type) == default(TypeCastResult) ||
                AbstractType.ImplicitCasting(rightAttr.Type, leftAttr.Type) == default(TypeCastResult))
            {
                if (rightAttr == rightKey && leftAttr.Type is EntityIdentifierType)
                {
                    // Right attribute is the key of the right entity and the left attribute is an Entity Identifier
                    sourceRecord = leftQueryRecord;
                    sourceAttr = leftAttr;
                    destRecord = rightQueryRecord;
                    destAttr = rightAttr;
                }
                else
                {
                    sourceRecord = rightQueryRecord;
                    sourceAttr = rightAttr;
                    destRecord = leftQueryRecord;
                    destAttr = leftAttr;
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// After the base refresh, recomputes the join when Condition was set, then makes sure a
        /// join never stays active without both tables: the kind moves to PreviousJoinType and each
        /// non-zombie table to its Previous* slot. When a table or the join kind was set, the
        /// parent's record views are refreshed and verify caches invalidated.
        /// </summary>
        internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            base.RefreshState(reason, wasSet, additionalDataGetter);

            if (wasSet(ConditionPropertyMetadata))
            {
                CheckJoinCondition();
            }

            if (JoinType != JoinType.None && (LeftTable == null || RightTable == null))
            {
                PreviousJoinType = JoinType;
                JoinType = JoinType.None;
                if (LeftTable != null && !LeftTable.IsZombie)
                {
                    PreviousLeftTable = LeftTable;
                    LeftTable = null;
                }
                if (RightTable != null && !RightTable.IsZombie)
                {
                    PreviousRightTable = RightTable;
                    RightTable = null;
                }
            }

            if (wasSet(LeftTablePropertyMetadata) || wasSet(RightTablePropertyMetadata) || wasSet(JoinTypePropertyMetadata))
            {
                Parent.QueryRecords.Apply(qr => qr.ForceViewRefresh());

                // Walks from the parent query to the ParsedExpressions that refer to it, to their
                // composite widgets, to the expressions referring to those widgets, and
                // invalidates the self-verify cache of the inputs and combo boxes that hold them.
                Parent.ReferersOfType<ParsedExpression>()
                    .Select(expr => expr.GetParent() as ICompositeWidget)
                    .Where(compositeWidget => compositeWidget != null)
                    .SelectMany(compositeWidget => compositeWidget.AsAbstractObject.ReferersOfType<ParsedExpression>())
                    .Where(expr => expr.GetParent() is global::ServiceStudio.Model.WebWidgets.AbstractInput || expr.GetParent() is global::ServiceStudio.Model.WebWidgets.ComboBox)
                    .Apply(expr => expr.GetParent().InvalidateSelfVerifyCache());
            }
        }

        /// <summary>
        /// Refreshes every record view of the parent query when deletion starts, as RefreshState
        /// does after join changes.
        /// </summary>
        protected override void OnStartingToDelete()
        {
            base.OnStartingToDelete();

            Parent.QueryRecords.Apply(qr => qr.ForceViewRefresh());
        }
        #endregion

        #region Kind
        /// <summary>
        /// Describes the QueryCondition type to the model: its tag and display names, key-based
        /// creation for load and merge, SimpleQuery as its only parent kind, and Condition as its
        /// default property.
        /// </summary>
        public new sealed class Kind : AbstractObjectKind<QueryCondition.Kind>
        {
            private static readonly Icon _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/QueryCondition.ico");

            public override string TagName
            {
                get { return "QueryCondition"; }
            }

            public override string DisplayName
            {
                get { return "Query Condition"; }
            }

            public override Icon Icon
            {
                get { return _icon; }
            }

            public override bool ExcludeFromAutoDoc
            {
                get { return true; }
            }

            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new QueryCondition(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
                return new QueryCondition(key);
            }

            protected override string ESpaceTreeFolder { get { return "Conditions"; } }

            /// <summary>
            /// Requires both the base check and a SimpleQuery parent kind.
            /// </summary>
            public override bool IsAllowedInKind(AbstractObjectKind parentKind)
            {
                return BaseIsAllowedInKind(parentKind) && (parentKind == Nodes.SimpleQuery.Kind.Instance);
            }

            public override string DocName
            {
                get { return "QueryCondition"; }
            }

            public sealed override PropertyDescriptor DefaultPropertyForKind
            {
                get
                {
                    return QueryCondition.ConditionPropertyDescriptor;
                }
            }

            public override SoftwareUnitClass SoftwareUnitClass
            {
                get
                {
                    return SoftwareUnitClass.UIInterfaceSnapshot;
                }
            }

            /// <summary>
            /// The same twelve descriptor and metadata pairs, in the same order, as the
            /// instance-side property lists.
            /// </summary>
            public override IEnumerable<Pair<PropertyDescriptor,PropertyMetadata>> Properties
            {
                get
                {
                    yield return Pair.Create((PropertyDescriptor)QueryCondition.ConditionPropertyDescriptor, QueryCondition.ConditionPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)QueryCondition.JoinTypePropertyDescriptor, QueryCondition.JoinTypePropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)QueryCondition.PreviousJoinTypePropertyDescriptor, QueryCondition.PreviousJoinTypePropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)QueryCondition.LeftTablePropertyDescriptor, QueryCondition.LeftTablePropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)QueryCondition.PreviousLeftTablePropertyDescriptor, QueryCondition.PreviousLeftTablePropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)QueryCondition.RightTablePropertyDescriptor, QueryCondition.RightTablePropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)QueryCondition.PreviousRightTablePropertyDescriptor, QueryCondition.PreviousRightTablePropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)QueryCondition.CreatedByPropertyDescriptor, QueryCondition.CreatedByPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)QueryCondition.LastModifiedByPropertyDescriptor, QueryCondition.LastModifiedByPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)QueryCondition.LastModifiedDatePropertyDescriptor, QueryCondition.LastModifiedDatePropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)QueryCondition.LastMergedByPropertyDescriptor, QueryCondition.LastMergedByPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)QueryCondition.LastMergedDatePropertyDescriptor, QueryCondition.LastMergedDatePropertyMetadata);
                }
            }

            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
            {
                get
                {
                    return Enumerable.Empty<Triplet<string, bool, string>>();
                }
            }

            /// <summary>
            /// Lists only Metadata; Condition is reached as an expression slot instead.
            /// </summary>
            public override IEnumerable<CollectionMetadata> Children
            {
                get
                {
                    yield return QueryCondition.MetadataCollectionMetadata;
                }
            }
        }
        #endregion
        #region Scope Caches
        /// <summary>
        /// Wraps this condition as a scope entry under the given parent and context.
        /// </summary>
        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
        {
            return new QueryConditionScopeEntry(parent, context, this);
        }

        protected override ScopeCache CreateTopLevelScopeEntriesCache()
        {
            return new QueryConditionScopeCache(this);
        }

        /// <summary>
        /// Scope cache whose parent is the enclosing query's TopLevelScopeEntriesInsideQueryCache,
        /// so names inside the condition resolve through the query's scope.
        /// </summary>
        private class QueryConditionScopeCache : AbstractObjectScopeCache
        {
            private QueryCondition Owner => (QueryCondition)owner;

            public QueryConditionScopeCache(QueryCondition owner)
                : base(owner)
            { }

            protected override void AddEntries()
            {
                base.AddEntries();
            }

            public override ScopeCache GetParent(AbstractObject context, PropertyDescriptor property)
            {
                return Owner.Parent.TopLevelScopeEntriesInsideQueryCache;
            }

            protected override void AddExtraEntries()
            {
                base.AddExtraEntries();
                // Adds an Entities aggregator and each built-in function; functions use
                // NonGlobalFunction lookup on the new runtime and FunctionWithReference otherwise.
                Add("Entities", ScopeLookupKind.NotFunction, (parent, context) => new EntitiesAggregatorScopeEntry(parent, context), Owner.OwnerESpace.IsIgnoringDuplicateScopeEntries);
                Functions.Apply(fn => Add(fn.Name, Owner.OwnerESpace.IsNewRuntime ? ScopeLookupKind.NonGlobalFunction : ScopeLookupKind.FunctionWithReference, fn.Constructor, owner.OwnerESpace.IsIgnoringDuplicateScopeEntries));
            }
        }

        private class QueryConditionScopeEntry : AbstractObjectScopeEntry
        {
            private QueryCondition Owner => (QueryCondition) OwnerObject;

            public QueryConditionScopeEntry(ScopeEntry parent, AbstractObject context, QueryCondition owner) : base(parent, context, owner)
            {
            }
        }
        #endregion
    }
}
