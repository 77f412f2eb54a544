/*
 * Base type for record types in the model. It recomputes derived type data on init, after
 * signature deserialization, on import or merge, and when the attributes collection changes. When
 * attributes are created, deleted or moved, it walks outward through every record that has an
 * attribute referring to this one. Along the way it gathers dependent type conversions, lambda
 * arguments and object expressions, then refreshes each of them once. It also defines structural
 * subtyping by walking both records' attributes in name order. It allows implicit casts between a
 * named record and an anonymous structure whose only attribute wraps that record.
 */
namespace ServiceStudio.Model
{
    using BridaNia.Model;
    using BridaNia.Model.Types;
    using BridaNia.ObjectKeys;
    using BridaNia.RuntimeCommon;
    using global::ServiceStudio.CrashAPI;
    using BridaNia.ServiceStudio.ShortcutKeys;
    using ServiceStudio.Common;
    using ServiceStudio.Commands;
    using ServiceStudio.CopyPaste;
    using ServiceStudio.DragDrop;
    using ServiceStudio.Expressions;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.Properties;
    using ServiceStudio.Scope;
    using ServiceStudio.Verify;
    using ServiceStudio.WeakReferences;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    public abstract class AbstractRecord : AbstractURLSerializableType, ITypeSignature, IRecordTypeSignature
    {
        internal abstract global::ServiceStudio.Model.ListType Deprecated_RecordListType { get; }
        protected abstract global::ServiceStudio.Model.CollectionMetadata GetAttributesCollectionMetadata();
        public abstract global::ServiceStudio.Model.AbstractRecord GetRecordWithRecordReplaced(global::ServiceStudio.Model.AbstractNamedRecord from, global::ServiceStudio.Model.AbstractNamedRecord to);
        public abstract global::System.Collections.Generic.IEnumerable<global::ServiceStudio.Model.AbstractAttribute> GetAttributes();

        /// <summary>
        /// Attributes that do not implement IAttributeSignature are dropped here rather than
        /// reported.
        /// </summary>
        IEnumerable<IAttributeSignature> IRecordTypeSignature.Attributes => GetAttributes().OfType<IAttributeSignature>();
        internal String GetName()
        {
            return this.Name;
        }

        public override void OnAfterInit()
        {
            // The base initialisation runs first, so RefreshTypes sees a fully initialised object.
            base.OnAfterInit();

            this.RefreshTypes();
        }

        internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<String, ServiceStudio.Import.IImportAdditionalData> additionalDataGetter)
        {
            base.RefreshState(reason, wasSet, additionalDataGetter);

            // Only imported or merged objects recompute their types here; other refresh reasons
            // leave them untouched.
            if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
            {
                this.RefreshTypes();
            }
        }

        protected override void OnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
        {
            base.OnAfterCollectionUpdate(collection, reason);

            // Referers are refreshed only when the attributes collection itself gained, lost or
            // reordered a child. Edits inside an attribute, and changes to other collections, skip
            // this walk.
            if (reason.IsOneOf(UpdateReason.ChildCreated, UpdateReason.ChildDeleted, UpdateReason.ChildMoved) && collection == this.GetAttributesCollectionMetadata())
            {
                this.RefreshTypeDependentReferers();
            }

            // Runs on every collection update, whatever the collection or reason.
            OwnerESpace.InvalidateTreeElementWithTypeHierarchyRoot();
        }
        
        public override void OnAfterSignatureDeserialization()
        {
            base.OnAfterSignatureDeserialization();

            this.RefreshTypes();
        }

        internal virtual bool NeedsCompoundTypes
        {
            get { return true; }
        }
        
        /// <summary>
        /// Empty hook for subclasses that hold derived type data; it is called from init,
        /// import/merge refresh and signature deserialization.
        /// </summary>
        internal virtual void RefreshTypes()
        {
        }
        
        internal void RefreshTypeDependentReferers()
        {
            // Everything is collected into sets before any refresh runs. An object reached through
            // several records is therefore refreshed only once.
            var visitedRecords = new HashSet<AbstractRecord>();
            var objsWithTypeConversionToRefresh = new HashSet<IObjectWithTypeConversions>();
            var argumentsToRefresh = new HashSet<Argument>();
            var objExpressions = new HashSet<AbstractObjectExpression>();

            this.CollectObjectsToRefresh(visitedRecords, objsWithTypeConversionToRefresh, argumentsToRefresh, objExpressions);

            // The refreshes run in this order: owners of type conversions, then lambda arguments'
            // scope caches, then expression types.
            objsWithTypeConversionToRefresh.Apply(obj => obj.RefreshTypeConversions(false));
            argumentsToRefresh.Apply(arg => arg.InvalidateTopLevelScopeEntriesCaches());
            objExpressions.Apply(expr => expr.UpdateExpressionType(true));
        }

        private void CollectObjectsToRefresh(
            HashSet<AbstractRecord> visitedRecords,
            HashSet<IObjectWithTypeConversions> objsWithTypeConversionToRefresh,
            HashSet<Argument> argumentsToRefresh,
            HashSet<AbstractObjectExpression> objExpressions)
        {
            // The visited set stops the recursion on cycles. For example, if record A has an
            // attribute of type B and B has one of type A, the walk visits A, then B, and stops
            // when it comes back to A.
            if (visitedRecords.Contains(this))
            {
                return;
            }

            // The record is marked visited before the validity check, so a record with invalid
            // attributes is not examined again either.
            visitedRecords.Add(this);

            // skip refresh if there are invalid attributes
            if (this.GetAttributes().Any(attr => StringUtils.IsEmpty(attr.Name) || attr.NameClashPending))
            {
                // Returning here also stops propagation to records that embed this one.
                return;
            }

            // What gets refreshed is the object that owns each type conversion, not the conversion
            // itself.
            objsWithTypeConversionToRefresh.AddRange(this.ReferersOfType<TypeConversion>().Select(tc => tc.GetParent()));
            // Only arguments holding lambda expressions are queued, since only their scope caches
            // are invalidated.
            argumentsToRefresh.AddRange(this.ReferersOfType<Argument>().Where(arg => arg.IsLambdaExpression));
            objExpressions.AddRange(this.ReferersOfType<AbstractObjectExpression>());

            // Recurses into the records whose attributes refer to this record, so changes ripple
            // outward through nested record types. Each such attribute's parent is cast to
            // AbstractRecord.
            this.ReferersOfType<AbstractAttribute>()
                .Select(attr => (AbstractRecord)attr.GetParent())
                .Distinct()
                .Apply(r => r.CollectObjectsToRefresh(visitedRecords, objsWithTypeConversionToRefresh, argumentsToRefresh, objExpressions));
        }

        public IEnumerable<AbstractNamedRecord> NamedRecordsInUse
        {
            get { return this.GetNamedRecordsInUse(); }
        }

        /// <summary>
        /// Delegates to the record-specific override, so the replacement is always produced by the
        /// concrete record type.
        /// </summary>
        public override AbstractType GetTypeWithRecordReplaced(AbstractNamedRecord from, AbstractNamedRecord to)
        {
            return this.GetRecordWithRecordReplaced(from, to);
        }

        protected class AbstractRecordScopeEntry : AbstractURLSerializableTypeScopeEntry
        {
            /// <summary>
            /// By default attributes keep the order in which GetAttributes returns them.
            /// </summary>
            protected virtual bool ShouldOrderAttributesByName
            {
                get { return false; }
            }

            protected override IEnumerable<ScopeEntry> GetExtraChildren()
            {
                // Each attribute entry is created with this entry's parent and context, so
                // attributes sit beside this entry's other extra children.
                IEnumerable<ScopeEntry> attributes = this.Owner.GetAttributes().Select(attr => attr.AsScopeEntry(this.parent, this.context));
                if (this.ShouldOrderAttributesByName)
                {
                    attributes = attributes.OrderBy(e => e.Name);
                }

                // Attribute entries come before the base class's extra children.
                return attributes.Concat(base.GetExtraChildren());
            }

            private AbstractRecord Owner
            {
                get { return (AbstractRecord)this.OwnerObject; }
            }

            public AbstractRecordScopeEntry(ScopeEntry parent, AbstractObject context, AbstractRecord owner)
                : base(parent, context, owner)
            { }

            private ScopeEntry CreateScopeEntry(AbstractAttribute attr)
            {
                return attr.AsScopeEntry(this.parent, this.context);
            }
        }

        #region Verification

        /// <summary>
        /// Attributes are ordered with their default comparer, so the messages come out grouped per
        /// attribute in a stable order.
        /// </summary>
        internal virtual IEnumerable<VerifyMessage> GetMandatoryMessagesForReferer(IReferer referer, PropertyDescriptor property)
        {
            return this.GetAttributes().
                OrderBy(field => field).
                SelectMany(field => field.GetMandatoryMessagesForReferer(referer, property));
        }
        #endregion

        public override Boolean IsSubtypeOf(AbstractType other, TypeCompatibility compatibilityCriteria = TypeCompatibility.Strict)
        {
            // The base check covers cases it already accepts. The structural walk below is only a
            // fallback.
            if (base.IsSubtypeOf(other, compatibilityCriteria))  return true;

            AbstractRecord rec = other as AbstractRecord;
            if (rec != null)
            {
                // Both attribute lists are sorted by name and merged. `this` may have extra
                // attributes, but every attribute of `other` must find a same-named match whose
                // type is a subtype.
                using (IEnumerator<AbstractAttribute> aAttrs = this.GetAttributes().OrderBy(a => a.Name).GetEnumerator())
                using (IEnumerator<AbstractAttribute> bAttrs = rec.GetAttributes().OrderBy(a => a.Name).GetEnumerator())
                {
                    Boolean aHasNext = aAttrs.MoveNext();
                    Boolean bHasNext = bAttrs.MoveNext();
                    while (aHasNext && bHasNext)
                    {
                        // Worked example: this {A:Int, B:Text, C:Bool} and other {A:Int, C:Bool}.
                        // A and A give 0, so both advance. B and C give a negative result, so only
                        // this advances. C and C give 0, both lists end, and the method returns
                        // true.
                        Int32 comparison = this.CompareAttributesForSubType(aAttrs.Current, bAttrs.Current, compatibilityCriteria);
                        if (comparison == 0)
                        {
                            aHasNext = aAttrs.MoveNext();
                            bHasNext = bAttrs.MoveNext();
                        }
                        else if (comparison < 0)
                        {
                            aHasNext = aAttrs.MoveNext();
                        }
                        else if (comparison > 0)
                        {
                            // A positive result means `other` has an attribute name that `this`
                            // lacks, so `this` cannot be a subtype.
                            return false;
                        }
                    }
                    // If `other` still has attributes left after `this` ran out, some were
                    // unmatched and the result is false.
                    return !bHasNext;
                }
            }
            else
            {
                // A record is never a structural subtype of a non-record type.
                return false;
            }
        }

        private Int32 CompareAttributesForSubType(AbstractAttribute one, AbstractAttribute other, TypeCompatibility compatibilityCriteria)
        {
            // A null attribute sorts before any non-null one.
            if (one == null && other == null) return 0;
            if (one == null && other != null) return -1;
            if (one != null && other == null) return 1;

            Int32 comparison = String.Compare(one.Name, other.Name, StringComparison.InvariantCulture);
            if (comparison != 0) return comparison;
            // When the names match but the types do not, -1 is returned. The caller then advances
            // only past this attribute, and the attribute of `other` stays unmatched.
            if (!IsSubtypeOfOrNulls(one.TypeForScope, other.TypeForScope, compatibilityCriteria)) return -1;
            return 0;
        }

        private static Boolean IsSubtypeOfOrNulls(AbstractType sub, AbstractType sup, TypeCompatibility compatibilityCriteria)
        {
            // A null type matches only another null type; a non-null type is checked with the same
            // compatibility criteria.
            return sub == null ? sup == null : sub.IsSubtypeOf(sup, compatibilityCriteria);
        }

        /// <summary>
        /// It is legal to use this record in a place where 'other' record is expected. 
        /// 
        /// There are 3 cases:
        /// 
        /// 1) this and other are the SAME record - there is no need to cast them when embedding one in the order
        /// 
        /// 2) this is a named record with the same structure as a nameless structure
        /// 
        /// This is legal (implicit and explicit)
        /// 
        /// Record X = Y.GetRecord()
        /// CallActionWithInputXOfTypeY(Y.GetRecord())
        /// 
        /// 3) other is a named record with the same structure as a nameless structure
        /// 
        /// This is legal only with an explicit cast 
        /// 
        /// Record X = (Record X)(Record.GetRecord())
        /// CallsActionWithInputXOfTypeY((Record X)(Record.GetRecord()))
        /// </summary>
        public Boolean HasImplicitCastTo(AbstractRecord other)
        {
            // Case 1.
            if (this == other)
            {
                return true;
            }

            // Case 2.
            if (HasImplicitCastTo(this as AbstractNamedRecord, other as AnonymousStructure))
            {
                return true;
            }

            // Case 3.
            if (HasImplicitCastTo(other as AbstractNamedRecord, this as AnonymousStructure))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Example: an anonymous structure with exactly one attribute named "Customer", whose Type
        /// is the named record Customer itself, matches that record. Type is compared with ==, and
        /// the names must be equal.
        /// </summary>
        private static Boolean HasImplicitCastTo(AbstractNamedRecord namedRec, AnonymousStructure anonRec)
        {
            return namedRec != null && anonRec != null && anonRec.Attributes.IsSingle()
                && anonRec.Attributes.Single().Type == namedRec
                && anonRec.Attributes.Single().Name == namedRec.Name;
        }

        public abstract AbstractRecordKind AbstractRecordKind { get; }

        /// <summary>
        /// Sealed, so a record's URL-serializable kind is always its record kind.
        /// </summary>
        public sealed override AbstractURLSerializableTypeKind AbstractURLSerializableTypeKind
        {
            get { return AbstractRecordKind; }
        }
        
        /// <summary>
        /// Every record reports TypeKind.Record as its underlying runtime type.
        /// </summary>
        public override BridaNia.RuntimeCommon.TypeKind UnderlyingType
        {
            get { return BridaNia.RuntimeCommon.TypeKind.Record; }
        }

        public override Boolean SkipValidation
        {
            get { return false; }
        }

        protected class AbstractRecordScopeCache : AbstractURLSerializableTypeScopeCache
        {
            private AbstractRecord Owner
            {
                get { return (AbstractRecord)this.owner; }
            }

            public AbstractRecordScopeCache(AbstractRecord owner) : base(owner)
            { }

            protected override void AddEntries()
            {
                base.AddEntries();
            }
        }

        protected AbstractRecord(AbstractObject parent)
            : base(parent)
        {
            this.EnterWriteLock();
            try
            {
            }
            finally
            {
                this.ExitWriteLock();
            }
        }

        protected AbstractRecord(ObjectKey key)
            : base(key)
        { }

        protected internal AbstractRecord(AbstractObject parent, ObjectKey key)
            : base(parent, key)
        {
            this.EnterWriteLock();
            try
            {
            }
            finally
            {
                this.ExitWriteLock();
            }
        }

        /// <summary>
        /// Restores a record from undo data; all reading is left to the base constructor.
        /// </summary>
        protected AbstractRecord(ServiceStudio.Undo.IUndoDeserializer reader)
            : base(reader)
        { }
    }
}
