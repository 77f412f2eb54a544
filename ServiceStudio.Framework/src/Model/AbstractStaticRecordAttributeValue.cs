/*
 * Models the value a static record stores for one entity attribute, held as a single expression in
 * the Value slot. That slot is exposed both as a property descriptor and as a one-item expression
 * collection, so property, child-collection, verification, undo, XML, binary and merge code all
 * reach the same _value field. Writes go through the private SetValue, which records an undo
 * change under the write lock before raising the property-update event. Verification requires the
 * value to be a constant literal within the attribute's text length. After a value change,
 * RefreshState invalidates dependent previews and keeps the entity's highest identifier in step,
 * and pasting records can renumber an identifier or raise that maximum.
 */
using CollectionIndex = BridaNia.Model.Implementation.CollectionIndex;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Expressions;
using ServiceStudio.Expressions.ExpressionElements;
using ServiceStudio.Import;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using System.Collections.Generic;
using System.Linq;
using BridaNia.MetaModel;
using ServiceStudio.Merge;
using ServiceStudio.ModelFeatures;

namespace ServiceStudio.Model {
    /// <summary>
    /// Concrete subclasses supply only the kind through AbstractStaticRecordAttributeValueKind.
    /// Several methods assume the parent chain runs from this value to an AbstractStaticRecord and
    /// then to an AbstractEntity, and they cast GetParent results to those types.
    /// </summary>
    public abstract class AbstractStaticRecordAttributeValue : AbstractAttributeValue
    {
        /// <summary>
        /// Per-instance cache for Properties, built on first read as the base descriptors plus
        /// ValuePropertyDescriptor.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        /// <summary>
        /// Type-wide caches shared by every instance; each is built lazily once and then reused.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        /// <summary>
        /// Filled under a lock on the type in PropertyCollection, in the order set by
        /// CustomizePropertiesOrder.
        /// </summary>
        private static List<IPropertyDescriptor> propertyCollection;

        public sealed override PropertyDescriptor GetValuePropertyDescriptor() {
            return ValuePropertyDescriptor;
        }

        internal override void InnerVerify(System.Action<VerifyMessage> addMessage) {
            base.InnerVerify(addMessage);
            AbstractAttribute attribute = GetAttribute();
            AbstractEntityAttribute attributeEntity = attribute as AbstractEntityAttribute;

            // The mandatory check is skipped only for auto-number entity attributes, since their
            // values are generated. A mandatory attribute that is not an AbstractEntityAttribute
            // is still checked.
            if (attribute.IsMandatory && 
                (attributeEntity is null || !attributeEntity.GetIsAutoNumber())) 
            {
                ValuePropertyDescriptor.ValidateMandatory(this, addMessage);
            }
        }

        public override bool ValidateExpressionExtra(IExpressionPropertyDescriptor exprProperty,
            ExpressionTypeReference expressionType, ExpressionElement rootExpressionElement, System.Action<VerifyMessage> addMessage) {
            // Any expression that is not a constant in this object's scope is rejected here. When
            // that happens, neither the length check nor the base checks run.
            if ((exprProperty == ValuePropertyDescriptor) && (!rootExpressionElement.IsValidConstant(Scope))) {
                addMessage(new VerifyMessage(this, exprProperty.AsPropertyDescriptor,
                    VerifyMessageId.InvalidPropertyValue_NotLiteral,
                    GetParent().DisplayName,
                    GetAttribute().DisplayName,
                    GetAttribute().AttributeType.DisplayName
                    ));

                return false;
            }

            // Also verify if the length of the value is longer than the maximum allowed
            int? maxlength = GetAttribute().Length.AsIntegerLiteral();

            // A null or non-positive Length fails the maxlength comparison, so no limit applies,
            // and only non-null text literals are measured. Example: with Length 5, the literal
            // abcdef (6 characters) adds PropNoMore with the attribute name and "5", then returns
            // false.
            if ((GetAttribute().AttributeType != null) && (GetAttribute().AttributeType.UnderlyingType == TypeKind.Text) && 
                (maxlength > 0) && 
                    (rootExpressionElement as TextLiteral)?.Value != null &&
                    ((TextLiteral)rootExpressionElement).Value.Length > maxlength) {

                addMessage(new VerifyMessage(this, exprProperty.AsPropertyDescriptor,
                    VerifyMessageId.InvalidPropertyValue_PropNoMore,
                    GetAttribute().Name,
                    maxlength.ToString()
                    ));

                return false;
            }

            // Reached only when both local checks pass.
            return base.ValidateExpressionExtra(exprProperty, expressionType, rootExpressionElement, addMessage);
        }

        internal override void RefreshState(RefreshReason reason, System.Func<PropertyMetadata, bool> wasSet, System.Func<string, IImportAdditionalData> additionalDataGetter) {
            base.RefreshState(reason, wasSet, additionalDataGetter);

            // When the object becomes a zombie or the eSpace is loading this refresh isn't meant to be executed
            if (IsZombie || OwnerESpace.IsLoading || ESpaceInstances.IsUnregisteredESpace(OwnerESpace)) {
                return;
            }

            // If the Value is now a zombie, then we shouldn't execute the refresh (because the attribute is being deleted)
            if (Value != null && Value.IsZombie) {
                return;
            }


            // The remaining work runs only when the Value property itself was set in this refresh,
            // not for other properties.
            if (!wasSet(ValuePropertyMetadata)) {
                return;
            }

            AbstractStaticRecord staticRecord = (AbstractStaticRecord)GetParent();
            AbstractEntity entity = (AbstractEntity) staticRecord.GetParent();

            // The record's view, the entity's scope children generation and any combo boxes that
            // list the entity all depend on record values, so they are refreshed first.
            staticRecord.ForceViewRefresh(true);
            entity.IncreaseScopeEntryChildrenGeneration();
            IncreasePreviewOnComboBoxesForStaticEntity(entity);

            staticRecord.InvalidateDependentExpressionPreviews();
            AbstractAttribute thisAttribute = GetAttribute();
            thisAttribute.InvalidateDependentExpressionPreviews();
            // The entity's own previews depend on this attribute only when it orders the records.
            // The label attribute stands in when no order-by attribute is set.
            AbstractEntityAttribute orderBy = entity.GetOrderBy() ?? entity.GetLabel();
            if (thisAttribute == orderBy) {
                entity.InvalidateDependentExpressionPreviews();
            }

            AbstractAttribute entityIdentifier = entity.GetIdentifier();
            // Only a direct value change on an integer or long identifier moves the maximum ID.
            // For example, setting the identifier to 42 calls SetMaxIdValueForRecords(42, false)
            // on an Entity, while a value that yields no long leaves the maximum alone.
            if (ReferenceEquals(thisAttribute, entityIdentifier) && reason == RefreshReason.ValueChanged && thisAttribute.AttributeType.IsIntegerOrLong()) {
                long? valueAsLong = Value.AsLongLiteral();
                if (valueAsLong.HasValue && entity is Entity) {
                    ((Entity)entity).SetMaxIdValueForRecords(valueAsLong.Value, false);
                }
            }
        }

        internal override void FixOnImport(Importer importer, IImportTarget target) {
            base.FixOnImport(importer, target);

            // Applies only to paste imports that bring no Entity with them, meaning records pasted
            // into an existing entity, and only for integer or long attributes.
            if (importer.IsPasteImporter && !importer.ImportedObjects.Any(o => o is Entity) && GetAttribute().AttributeType.IsIntegerOrLong()) {
                Entity entity = ((AbstractStaticRecord)GetParent()).GetParent() as Entity;

                long? value = Value.AsLongLiteral();
                // Only the identifier attribute of an Entity parent is adjusted, and only when its
                // value is a long literal.
                if (value.HasValue && entity != null && GetAttribute() == entity.GetIdentifier()) {
                    var feature = ServiceStudio.ModelFeatures.ModelFeatures.StaticEntitiesHighestId;

                    // A pasted ID that could collide is replaced by the next free ID when the
                    // entity auto-fills IDs. Otherwise a higher ID raises the entity's maximum,
                    // provided the highest-ID feature can be loaded. Example: with a current max
                    // of 10 and a highest-ever of 15, a pasted 12 is renumbered when auto-fill is
                    // on, and a pasted 20 sets the maximum to 20.
                    if (NeedsToUpdateRecordValue(value, entity) && entity.ShouldAutoFillIds()) {
                        SetValue(entity.CalculateNextIdForRecord().ToString());
                    } else if (NeedsToUpdateLocalMaxValue(value, entity) && feature.CanBeLoaded()) {
                        entity.SetMaxIdValueForRecords(value.Value, false);
                    }
                }
            }
        }

        /// <summary>
        /// True when the value is at or below the current maximum ID, or at or below
        /// HighestIdEverUsed when that is not its default. A null value compares false.
        /// </summary>
        private bool NeedsToUpdateRecordValue(long? value, Entity entity) {
            return (value <= entity.GetCurrentMaxId() || (entity.HighestIdEverUsed != default && value <= entity.HighestIdEverUsed));
        }

        /// <summary>
        /// Mirrors NeedsToUpdateRecordValue with strict greater-than. A value lying between the
        /// current maximum and HighestIdEverUsed satisfies both methods.
        /// </summary>
        private bool NeedsToUpdateLocalMaxValue(long? value, Entity entity) {
            return (value > entity.GetCurrentMaxId() || (entity.HighestIdEverUsed != default && value > entity.HighestIdEverUsed));
        }

        /// <summary>
        /// Auto-number attributes have generated values, so their Value cannot be edited.
        /// InnerVerify applies the same rule when it skips the mandatory check.
        /// </summary>
        public static bool ValuePropertyIsReadonly(AbstractEntityAttribute attribute) {
            return attribute.GetIsAutoNumber();
        }

        internal override bool PropertyIsReadOnly(PropertyDescriptor prop) {
            if (base.PropertyIsReadOnly(prop)) {
                return true;
            }

            // The cast requires the attribute to be an AbstractEntityAttribute whenever the Value
            // descriptor is queried.
            if (prop == GetValuePropertyDescriptor() && ValuePropertyIsReadonly((AbstractEntityAttribute)GetAttribute())) {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Finds anonymous structure attributes that refer to the entity, then combo boxes that
        /// refer to those attributes. Each combo box then has its children preview generation
        /// increased.
        /// </summary>
        private static void IncreasePreviewOnComboBoxesForStaticEntity(AbstractEntity staticEntity)
        {
            staticEntity.ReferersOfType<AnonymousStructureAttribute>()
                .SelectMany(anons => anons.ReferersOfType<global::ServiceStudio.Model.WebWidgets.ComboBox>())
                .Apply(comboBox => comboBox.IncreasePreviewGeneration(ContentObjectChangeType.Children));
        }


        protected override void OnStartingToDelete() {
            base.OnStartingToDelete();
            // Deleting a record value changes what those combo boxes list, so they are refreshed
            // as deletion starts. The grandparent is cast to AbstractEntity.
            IncreasePreviewOnComboBoxesForStaticEntity((AbstractEntity) GetParent().GetParent());
        }


        protected override void InnerOnPropertyUpdate(PropertyMetadata metadata)
        {
            base.InnerOnPropertyUpdate(metadata);

            // Gated by a feature flag. With the flag off, a value pointing at another entity's
            // attribute is kept.
            if (FeaturesProvider.Values.RemoveStaticRecordAttributeValuesFromDifferentParentEntity)
            {
                if (metadata == GetAttributePropertyMetadata())
                {
                    AbstractAttribute attribute = GetAttribute();
                    // The record's parent is the entity. When a newly assigned attribute belongs
                    // to a different parent, this value deletes itself; a null attribute is left
                    // alone.
                    if (attribute != null && !Equals(GetParent().GetParent(), attribute.AsAbstractObject().GetParent()))
                    {
                        Delete();
                    }
                }    
            }
        }

        public abstract AbstractStaticRecordAttributeValueKind AbstractStaticRecordAttributeValueKind { get; }

        /// <summary>
        /// Routes the base kind query to the subclass's more specific kind.
        /// </summary>
        public sealed override AbstractAttributeValueKind AbstractAttributeValueKind => AbstractStaticRecordAttributeValueKind;

        // // In-memory value
        private AbstractExpression _value;
        public AbstractExpression Value => _value;

        // // Property sets the expression and records the change in the undo stack

        private void SetValue(AbstractExpression value, SetReason reason) {
            // Assigning the same reference does nothing, so no undo entry or update event is
            // produced.
            if (_value != value) {

                EnterWriteLock();
                try {
                    // The undo change is recorded before the field is overwritten. It uses the
                    // getter and setter delegates so undo can restore the previous expression.
                    Operations.CreateChangeField(this, _valueGetter, _valueSetter, ValuePropertyDescriptor.PropertyCSharpType);
                    _value = value;
                    // SkipPropertyUpdate can suppress the notification for some values, but the
                    // field is still assigned.
                    if (!SkipPropertyUpdate(value))
                        OnPropertyUpdate(ValuePropertyMetadata);
                } finally {
                    // Releases the lock even if recording or notification throws.
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// String entry point, used by FixOnImport and deferred loading; it hands the text to
        /// AbstractExpression.SetExpression for this descriptor rather than assigning _value
        /// directly.
        /// </summary>
        public void SetValue(string value) {
            AbstractExpression.SetExpression(this, ValuePropertyDescriptor, value);
        }

        public override System.Collections.Generic.IEnumerable<PropertyDescriptor> Properties {
            get {
                // Built once per instance and materialized with ToArray, so later reads return the
                // same array.
                if (properties == null) {
                    properties = base.Properties.Concat(new PropertyDescriptor[] {
                        ValuePropertyDescriptor
                    }).ToArray();
                }

                return properties;
            }
        }

        public override PropertyDescriptor GetPropertyByName(string name) {
            // Checks the descriptor name before falling back to the base lookup, so a base
            // property with the same name is shadowed.
            if (name == ValuePropertyDescriptor.Name)
                return ValuePropertyDescriptor;

            return base.GetPropertyByName(name);
        }

        protected override void ValidateProperties(System.Action<VerifyMessage> addMessage) {
            base.ValidateProperties(addMessage);
            ValuePropertyDescriptor.Validate(this, addMessage);
        }
        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind) {
            if (collectionIndex == ValuePropertyDescriptor.CollectionIndex) {
                // The Value slot accepts only expression kinds that themselves allow this object
                // as their parent.
                return childKind is AbstractExpressionKind && childKind.IsAllowedIn(this);
            }
            return base.AcceptsKindInCollection(collectionIndex, childKind);
        }

        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects) {
            // The Value slot is presented as a sequence built from the current Value.
            if (collectionIndex == ValuePropertyDescriptor.CollectionIndex)
                return Collections.ToSSSequence(Value);

            return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
        }

        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex) {
            // Empty exactly when no expression is assigned.
            if (collectionIndex == ValuePropertyDescriptor.CollectionIndex)
                return Value == null;

            return base.ChildCollectionIsEmpty(collectionIndex);
        }

        /// <summary>
        /// Metadata key used for wasSet checks, serialization, XML save and load, merging and
        /// update events on Value.
        /// </summary>
        public static PropertyMetadata ValuePropertyMetadata = new PropertyMetadata(nameof(Value), nameof(Value), true, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false);

        /// <summary>
        /// Delegates handed to the undo system so it can read and restore _value without going
        /// through the notifying setter.
        /// </summary>
        protected static System.Func<AbstractStaticRecordAttributeValue, AbstractExpression> _valueGetter = obj => obj._value;
        protected static System.Action<AbstractStaticRecordAttributeValue, AbstractExpression> _valueSetter = (obj, val) => obj._value = val;
        /// <summary>
        /// Describes the Value slot as a child collection restricted to AbstractExpressionKind; it
        /// is the only entry Expressions yields.
        /// </summary>
        public static CollectionMetadata ValueCollectionMetadata = new CollectionMetadata(CollectionIndex.Value, nameof(Value), false, false, false, true, false, false, false, null, null, false, typeof(AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);

        public override System.Collections.Generic.IEnumerable<CollectionMetadata> Expressions {
            get {
                yield return ValueCollectionMetadata;
            }
        }

        public override AbstractExpression GetExpression(CollectionIndex expressionIndex) {
            if (expressionIndex == ValuePropertyDescriptor.CollectionIndex)
                return Value;

            return base.GetExpression(expressionIndex);
        }

        protected override void AddExpression(AbstractExpression child) {
            if (child.AssociatedProperty.AsPropertyDescriptor == ValuePropertyDescriptor) {
                // MustNotBeSet requires the slot to be empty, so the existing value expression
                // must be removed before another is added.
                Value.MustNotBeSet();
                SetValue(child, SetReason.PropertyChanged);
                OnAfterChildAdded(child);
                return;
            }

            base.AddExpression(child);
        }

        protected override void RemoveExpression(AbstractExpression child) {
            if (child.AssociatedProperty.AsPropertyDescriptor == ValuePropertyDescriptor) {
                // Mirrors AddExpression: the slot must hold an expression and is cleared through
                // SetValue, which records undo.
                Value.MustBeSet();
                SetValue(null, SetReason.PropertyChanged);
                return;
            }

            base.RemoveExpression(child);
        }

        protected override CollectionMetadata GetExpressionCollectionId(AbstractExpression child) {
            if (child.AssociatedProperty.AsPropertyDescriptor == ValuePropertyDescriptor)
                return ValueCollectionMetadata;

            return base.GetExpressionCollectionId(child);
        }


        /// <summary>
        /// Narrows the required type to the attribute's own type for the Value descriptor; other
        /// descriptors keep the result passed in.
        /// </summary>
        private void GetRequiredExpressionTypesOverride(IExpressionPropertyDescriptor exprProperty, ref RequiredTypes result) {
            if (exprProperty == ValuePropertyDescriptor) {
                result = new RequiredTypes(GetAttribute().AttributeType);
            }
        }

        public override RequiredTypes GetRequiredExpressionTypes(IExpressionPropertyDescriptor exprProperty) {
            RequiredTypes result;
            // Value starts as Any and is then narrowed by the override below, so the final
            // requirement for Value is the attribute type. Other properties use the base result.
            if (exprProperty.AsPropertyDescriptor == ValuePropertyDescriptor) {
                result = RequiredTypes.Any;
            } else {
                result = base.GetRequiredExpressionTypes(exprProperty);
            }

            GetRequiredExpressionTypesOverride(exprProperty, ref result);
            return result;
        }

        /// <summary>
        /// Single descriptor shared by all instances. It reads through Value and is bound to
        /// CollectionIndex.Value and ValuePropertyMetadata.
        /// </summary>
        public static DefaultValuePropertyDescriptor<AbstractStaticRecordAttributeValue> ValuePropertyDescriptor = new DefaultValuePropertyDescriptor<AbstractStaticRecordAttributeValue>(
            new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Expression, nameof(Value), nameof(Value), null, null, false, false, false, true, true, true, false, _ => null, null),
            _ => ValuePropertyMetadata,
            obj => obj.Value,
            null,
            null,
            CollectionIndex.Value, ValuePropertyMetadata);


        protected AbstractStaticRecordAttributeValue(AbstractObject parent) : base(parent) {
            EnterWriteLock();
            try {
            } finally {
                ExitWriteLock();
            }
        }
        protected AbstractStaticRecordAttributeValue(ObjectKey key) : base(key) { }
        /// <summary>
        /// Undo deserialization restores _value directly, bypassing SetValue, so no undo entry or
        /// event is produced.
        /// </summary>
        protected AbstractStaticRecordAttributeValue(IUndoDeserializer reader) : base(reader) {
            reader.Read(out _value);
        }

        // Serialization & deserialization
        public override void Serialize(IBinarySerializer writer) {
            base.Serialize(writer);

            // Value is written only when the serializer asks for it; the undo reader reads it back
            // in the constructor.
            if (writer.ShouldSerialize(ValuePropertyMetadata))
                writer.Write(_value);
        }
        // // Attributes
        public override void LoadPropertyAttributes(IObjectAttributeReader loader) {
            base.LoadPropertyAttributes(loader);

            // The value is stored either as an element, which InnerLoadChildren loads, or as an
            // attribute string. The string form is applied later, during load or import.
            if (!loader.LoadExpressionOrSQLExpressionAsElement(ValuePropertyMetadata)) {
                // Somehow the value could have been set by the SQL,
                // so we have to delay its load
                ExecuteDuringLoadOrImport(() => SetValue(loader.GetString(ValuePropertyMetadata)));
            }
        }
        public override void SavePropertyAttributes(IXmlSerializer saver) {
            base.SavePropertyAttributes(saver);

            // Saved as an attribute only when the element form is not chosen. SaveChildren handles
            // the element form, so at most one of the two writes the value.
            if (!saver.SaveExpressionOrSQLExpressionAsElement(ValuePropertyMetadata) &&
                    saver.ShouldSave(this, ValuePropertyMetadata)) {
                saver.AddAttribute(ValuePropertyMetadata, _value);
            }
        }
        // // Child nodes
        protected override void InnerLoadChildren(IXmlDeserializer loader) {
            base.InnerLoadChildren(loader);

            // Counterpart of the element branch in LoadPropertyAttributes.
            if (loader.LoadExpressionOrSQLExpressionAsElement(ValuePropertyMetadata)) {
                loader.LoadChildren(this, ValuePropertyDescriptor.CollectionIndex);
            }
        }

        public override void SaveChildren(IXmlSerializer saver) {
            base.SaveChildren(saver);

            if (saver.SaveExpressionOrSQLExpressionAsElement(ValuePropertyMetadata) &&
                saver.ShouldSave(this, ValuePropertyMetadata)) {
                saver.SaveChild(ValuePropertyMetadata, ValuePropertyDescriptor.CollectionIndex, Value);
            }
        }

        protected override void CallEventsForMergedProperties(System.Func<PropertyMetadata, bool> wasSet) {
            base.CallEventsForMergedProperties(wasSet);

            // After a merge, a Value that was set raises the same update event as a local edit.
            if (wasSet(ValuePropertyMetadata)) {
                OnPropertyUpdate(ValuePropertyMetadata);
            }
        }

        internal override void MergeExpressionsAndSQLExpressions(HashSet<PropertyMetadata> skippedProperties) {
            base.MergeExpressionsAndSQLExpressions(skippedProperties);

            var foreign = (AbstractStaticRecordAttributeValue)Match.ForeignObject;

            // When the merge keeps the local value, the metadata is added to skippedProperties for
            // the caller.
            if (Match.SkipProperty(ValuePropertyMetadata, foreign?.Value)) {
                skippedProperties.Add(ValuePropertyMetadata);
            } else {
                // Copies the foreign expression, mapping its references from the foreign tree to
                // local objects. It then links the new local value to the foreign value's match
                // entry.
                AbstractExpression.SetExpression(this, ValuePropertyDescriptor, foreign.Value, obj => MatchTree.ForeignToLocal(obj));
                if (foreign.Value != null) {
                    Value.Match = foreign.Value.Match;
                    Value.Match.LocalObject = Value;
                }
            }
        }

        internal override void ApplyToTextResources(global::BridaNia.Model.Implementation.VisitTextResource action) {
            base.ApplyToTextResources(action);

            // Text resources are visited only when a value exists and the kind reports
            // translatable text for this property.
            if (Value != null && this.AbstractObjectKind.HasTranslationResources(this, global::BridaNia.Model.Implementation.TextResourceType.Property, ValuePropertyMetadata.Name, Value)) {
                Value.ApplyToTextResources(action);
            }
        }
        protected override List<IPropertyDescriptor> SpecificPropertyCollection {
            get {
                // Lazily built type-wide list containing only ValuePropertyDescriptor.
                if (specificProperties == null) {
                    specificProperties = new List<IPropertyDescriptor>() {
                        ValuePropertyDescriptor
                    };
                }

                return specificProperties;
            }
        }

        protected override List<IPropertyDescriptor> PropertyCollection {
            get {
                // The type lock makes the one-time build of propertyCollection atomic across
                // threads, and all instances then share the same list.
                lock (typeof(AbstractStaticRecordAttributeValue)) {
                    //Properties inherited from parent
                    if (inheritedProperties == null) {
                        inheritedProperties = new List<IPropertyDescriptor>();
                    }

                    if (propertyCollection == null) {
                        propertyCollection = new List<IPropertyDescriptor>();
                        propertyCollection.AddRange(inheritedProperties);
                        propertyCollection.AddRange(SpecificPropertyCollection);

                        CustomizePropertiesOrder(propertyCollection);
                    }
                    return propertyCollection;
                }
            }
        }
        private AbstractObject ForeignToLocalObject(AbstractObject obj) { return MatchTree.ForeignToLocal(obj); }

        protected class AbstractStaticRecordAttributeValueScopeCache : AbstractAttributeValue.AbstractAttributeValueScopeCache {
            public override ScopeCache GetParent(AbstractObject context, PropertyDescriptor property) {
                // Returns null for every context and property, so this cache supplies no parent
                // cache.
                return null;
            }


            protected override void AddExtraEntries() {
                base.AddExtraEntries();
                // Adds one aggregated entry listing entities. It is named MetaEntities when the
                // record's parent is a meta object and Entities otherwise, and the eSpace setting
                // is passed on for duplicate scope entries.
                Add(owner.GetParent().IsMetaObject ? "MetaEntities" : "Entities", ScopeLookupKind.NotFunction,
                    (parent, context) => new EntitiesAggregatorScopeEntry(parent, context),
                    owner.OwnerESpace.IsIgnoringDuplicateScopeEntries);
            }

            private AbstractStaticRecordAttributeValue Owner { get { return (AbstractStaticRecordAttributeValue)owner; } }
            public AbstractStaticRecordAttributeValueScopeCache(AbstractStaticRecordAttributeValue owner)
                : base(owner) {
            }

            protected override void AddEntries() {
                base.AddEntries();
            }
        }

        /// <summary>
        /// Scope entry whose only addition over the base entry is a typed Owner accessor.
        /// </summary>
        protected class AbstractStaticRecordAttributeValueScopeEntry : AbstractAttributeValue.AbstractAttributeValueScopeEntry {
            private AbstractStaticRecordAttributeValue Owner { get { return (AbstractStaticRecordAttributeValue)OwnerObject; } }
            public AbstractStaticRecordAttributeValueScopeEntry(ScopeEntry parent, AbstractObject context, AbstractStaticRecordAttributeValue owner) : base(parent, context, owner) { }
        }
    }
}
