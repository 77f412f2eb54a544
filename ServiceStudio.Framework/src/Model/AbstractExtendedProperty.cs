/*
 * Abstract model object for one named attribute on a parent element: an AttributeName string plus
 * a single Value expression, held in the Value child slot. Setters take the object's write lock,
 * record an undo change through Operations.CreateChangeField, assign the field, then raise
 * OnPropertyUpdate. RefreshState and OnAfterDelete react to those updates by bumping the preview
 * generation on the parent widget or widget owner. The two fields are persisted four ways: binary
 * undo serialization, XML attributes or child elements, and merge from a matched foreign object.
 * Descriptor lists in the Identity region are static, built lazily and shared by every instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.CopyPaste;
using ServiceStudio.Expressions;
using ServiceStudio.Hashes;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
    public abstract partial class AbstractExtendedProperty : AbstractObject, IPropertyThatCanAffectPreview, ServiceStudio.PluginAPI.Model.IExtendedProperty, IIntermediateObject
    {
        private string _attributeName;
        private AbstractExpression _value;
        private IEnumerable<PropertyDescriptor> properties;
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        private static List<IPropertyDescriptor> propertyCollection;
        /// <summary>
        /// Answers true whatever forceShowHiddenProperties is, so this object's properties are
        /// always offered through the intermediate-object path.
        /// </summary>
        bool IIntermediateObject.ContributesWithProperties(bool forceShowHiddenProperties)
        {
            return true;
        }

        /// <summary>
        /// True only when the name is empty by the IsEmpty extension and no Value expression
        /// exists; a property that has a Value but no name is not empty.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                return AttributeName.IsEmpty() && Value == null;
            }
        }

        /// <summary>
        /// Base refresh runs first, then a single InvalidatePreview is issued if either tracked
        /// property changed. Because AffectsPreview is constant true, any set of Value or
        /// AttributeName invalidates. The prevAffectsPreview branch covers a rename where the value
        /// captured before the change said the preview was affected.
        /// </summary>
        internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            base.RefreshState(reason, wasSet, additionalDataGetter);
            bool invalidate = false;
            if (wasSet(ValuePropertyMetadata) && AffectsPreview) invalidate = true;
            if (wasSet(AttributeNamePropertyMetadata))
            {
                if (AffectsPreview) invalidate = true;
                else if (prevAffectsPreview) invalidate = true;
                // Cleared after every name refresh so a capture from one rename cannot trigger an
                // invalidation on a later one.
                prevAffectsPreview = false;
            }
            if (invalidate) InvalidatePreview();
        }

        protected override void OnAfterDelete()
        {
            base.OnAfterDelete();
            // A deleted attribute no longer appears on the rendered element, so the preview is
            // refreshed after base deletion handling.
            if (AffectsPreview) InvalidatePreview();
        }

        /// <summary>
        /// Constant true, so every AffectsPreview check in this class passes.
        /// </summary>
        public bool AffectsPreview
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Bumps the preview generation on the parent, trying IHtmlElementWidget first and
        /// IWebWidgetOwner second; a parent of neither type leaves the preview untouched. GetParent
        /// is called again for the second cast.
        /// </summary>
        internal void InvalidatePreview()
        {
            IHtmlElementWidget parentWidget = GetParent() as IHtmlElementWidget;
            if (parentWidget != null) parentWidget.IncreasePreviewGeneration(ContentObjectChangeType.Self);
            else
            {
                IWebWidgetOwner owner = GetParent() as IWebWidgetOwner;
                if (owner != null) owner.IncreasePreviewGeneration(ContentObjectChangeType.Self);
            }
        }

        /// <summary>
        /// When the lookup over the parent's collection, filtered by equal AttributeName, yields
        /// null, the base merge id is used; otherwise the id is keyed by the attribute name. For
        /// example, a property named "class" matches itself and gets MergeId(this, "class"), so
        /// both sides of a merge pair properties by name.
        /// </summary>
        protected override MergeId InnerGetMergeId()
        {
            if (CollectionMetadata.GetCollection(GetParent()).Cast<AbstractExtendedProperty>().FirstIfSingleOrDefault(prop => prop.AttributeName == AttributeName) == null)
                return base.InnerGetMergeId();
            else
                return new MergeId(this, AttributeName);
        }

        internal override void InnerVerify(Action<VerifyMessage> addMessage)
        {
            base.InnerVerify(addMessage);
            // Value is mandatory only for eSpaces on the new runtime; ValidateProperties
            // separately runs the descriptor's general Value validation.
            if (OwnerESpace.IsNewRuntime) ValuePropertyDescriptor.ValidateMandatory(this, addMessage);
        }

        /// <summary>
        /// Plugin consumers see AttributeName as the property's name.
        /// </summary>
        string ServiceStudio.PluginAPI.Model.IExtendedProperty.Name
        {
            get
            {
                return AttributeName;
            }
        }

        #region Metatype

        /// <summary>
        /// Each concrete subclass supplies its kind here, and the sealed overrides below return it
        /// both as AbstractObjectKind and as IntermediateObjectKind.
        /// </summary>
        public abstract AbstractExtendedPropertyKind AbstractExtendedPropertyKind { get; }

        public sealed override AbstractObjectKind AbstractObjectKind
        {
            get
            {
                return AbstractExtendedPropertyKind;
            }
        }

        IIntermediateObjectKind IIntermediateObject.IntermediateObjectKind
        {
            get
            {
                return AbstractExtendedPropertyKind;
            }
        }

        #endregion

        #region Attribute name

        /// <summary>
        /// Direct accessors to the backing field, handed to CreateChangeField so the undo operation
        /// can read and restore it.
        /// </summary>
        private static readonly Func<AbstractExtendedProperty, string> _attributeNameGetter = (obj) => { return obj._attributeName; };

        private static readonly Action<AbstractExtendedProperty, string> _attributeNameSetter = (obj, val) => { obj._attributeName = val; };

        /// <summary>
        /// Key for this property in wasSet checks, serialization, XML save and merge.
        /// </summary>
        public static readonly PropertyMetadata AttributeNamePropertyMetadata = new PropertyMetadata("AttributeName", "Name", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

        /// <summary>
        /// The value is normalized before comparing, so a value that normalizes to the current one
        /// is a no-op: no lock, no undo record, no event. Inside the lock, the pre-change capture
        /// runs first, then the undo record is created while the field still holds the old value,
        /// and only then is the field assigned and the update raised. The lock is released in
        /// finally even if a step throws.
        /// </summary>
        private void SetAttributeName(string value, SetReason reason)
        {
            value = value.FixEmptyStringAndRemoveNewLines();
            if (_attributeName != value)
            {
                EnterWriteLock();
                try
                {
                    // Only user edits capture prevAffectsPreview; merges pass SetReason.Merge and
                    // skip it.
                    if (reason == SetReason.PropertyChanged) ValidateAttributeNameChange(ref value);
                    Operations.CreateChangeField<AbstractExtendedProperty, string>(this, _attributeNameGetter, _attributeNameSetter, AttributeNamePropertyDescriptor.PropertyCSharpType);
                    _attributeName = value;
                    OnPropertyUpdate(AttributeNamePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Set just before a user rename and consumed, then cleared, by RefreshState.
        /// </summary>
        private bool prevAffectsPreview;

        private void ValidateAttributeNameChange(ref string newValue)
        {
            // Records the current AffectsPreview so RefreshState can compare against the state
            // before the rename.
            prevAffectsPreview = AffectsPreview;
        }

        /// <summary>
        /// Reads return the raw field; writes go through SetAttributeName as a user change.
        /// </summary>
        public string AttributeName
        {
            get
            {
                return _attributeName;
            }
            set
            {
                SetAttributeName(value, SetReason.PropertyChanged);
            }
        }

        #endregion

        #region IsUserVisible

        /// <summary>
        /// Constant false: extended properties are hidden from the user.
        /// </summary>
        public override bool IsUserVisible
        {
            get
            {
                return false;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Built once per instance on first read: the base descriptors followed by AttributeName
        /// and Value. ToArray materializes the sequence so later reads return the same array.
        /// </summary>
        public override IEnumerable<PropertyDescriptor> Properties
        {
            get
            {
                if (properties == null)
                {
                    properties = base.Properties.
                        Concat(new PropertyDescriptor[]
                {
                    AttributeNamePropertyDescriptor,
                    ValuePropertyDescriptor,
                }).
                        ToArray();
                }
                return properties;
            }
        }

        /// <summary>
        /// Checks the name descriptor, then the Value descriptor, and falls back to base for any
        /// other name.
        /// </summary>
        public override PropertyDescriptor GetPropertyByName(string name)
        {
            if (name == AttributeNamePropertyDescriptor.Name) return AttributeNamePropertyDescriptor;
            else if (name == ValuePropertyDescriptor.Name) return ValuePropertyDescriptor;
            else return base.GetPropertyByName(name);
        }

        /// <summary>
        /// After base checks, the name is checked for presence and validity and Value goes through
        /// its descriptor's validation.
        /// </summary>
        protected override void ValidateProperties(Action<VerifyMessage> addMessage)
        {
            base.ValidateProperties(addMessage);
            AttributeNamePropertyDescriptor.ValidateMandatory(this, addMessage);
            AttributeNamePropertyDescriptor.ValidateValue(this, addMessage);
            ValuePropertyDescriptor.Validate(this, addMessage);
        }

        #endregion

        #region Parent Child

        /// <summary>
        /// The Value slot accepts only expression kinds that also report being allowed in this
        /// object; other slots defer to base.
        /// </summary>
        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
        {
            if (collectionIndex == ValuePropertyDescriptor.CollectionIndex)
                return (childKind is AbstractExpressionKind) && childKind.IsAllowedIn(this);
            else
                return base.AcceptsKindInCollection(collectionIndex, childKind);
        }

        /// <summary>
        /// Exposes the single Value as the Value slot's collection; skipUnloadedObjects is only
        /// forwarded for other slots.
        /// </summary>
        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
        {
            if (collectionIndex == ValuePropertyDescriptor.CollectionIndex)
                return Value.ToSSSequence();
            else
                return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
        }

        /// <summary>
        /// The Value slot counts as empty exactly when Value is null.
        /// </summary>
        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
        {
            if (collectionIndex == ValuePropertyDescriptor.CollectionIndex)
                return Value == null;
            else
                return base.ChildCollectionIsEmpty(collectionIndex);
        }

        #endregion

        #region Value

        public static readonly PropertyMetadata ValuePropertyMetadata = new PropertyMetadata("Value", "Value", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

        private static readonly Func<AbstractExtendedProperty, AbstractExpression> _valueGetter = (obj) => { return obj._value; };

        private static readonly Action<AbstractExtendedProperty, AbstractExpression> _valueSetter = (obj, val) => { obj._value = val; };

        /// <summary>
        /// Uses reference equality, so a distinct expression instance always records a change even
        /// if it looks the same. The undo record is taken before assignment; SkipPropertyUpdate may
        /// suppress the update event, but the field change and undo record still happen.
        /// </summary>
        private void SetValue(AbstractExpression value, SetReason reason)
        {
            if (!object.ReferenceEquals(_value, value))
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField<AbstractExtendedProperty, AbstractExpression>(this, _valueGetter, _valueSetter, ValuePropertyDescriptor.PropertyCSharpType);
                    _value = value;
                    if (!SkipPropertyUpdate(value))
                        OnPropertyUpdate(ValuePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Read-only in public; the slot changes only through SetValue, AddExpression,
        /// RemoveExpression or merge.
        /// </summary>
        public AbstractExpression Value
        {
            get
            {
                return _value;
            }
        }

        /// <summary>
        /// Delegates to AbstractExpression.SetExpression for the Value descriptor rather than
        /// assigning the field directly.
        /// </summary>
        public void SetValue(string value)
        {
            AbstractExpression.SetExpression(this, ValuePropertyDescriptor, value);
        }


        /// <summary>
        /// Yields a single collection, since this class holds one expression.
        /// </summary>
        public override IEnumerable<CollectionMetadata> Expressions
        {
            get
            {
                yield return ValueCollectionMetadata;
            }
        }

        /// <summary>
        /// Returns Value for the Value index and leaves every other index to base.
        /// </summary>
        public override AbstractExpression GetExpression(CollectionIndex expressionIndex)
        {
            if (expressionIndex == ValuePropertyDescriptor.CollectionIndex)
                return Value;
            else
                return base.GetExpression(expressionIndex);
        }

        /// <summary>
        /// Precondition: the slot is empty. The child is stored first and OnAfterChildAdded runs
        /// afterward, so handlers already see it as Value. Children tied to other descriptors go to
        /// base.
        /// </summary>
        protected override void AddExpression(AbstractExpression child)
        {
            if (child.AssociatedProperty.AsPropertyDescriptor == ValuePropertyDescriptor)
            {
                Value.MustNotBeSet();
                SetValue(child, SetReason.PropertyChanged);
                OnAfterChildAdded(child);
            }
            else
                base.AddExpression(child);
        }

        /// <summary>
        /// Precondition: Value is set; removal clears it to null through the same undo-recording
        /// setter.
        /// </summary>
        protected override void RemoveExpression(AbstractExpression child)
        {
            if (child.AssociatedProperty.AsPropertyDescriptor == ValuePropertyDescriptor)
            {
                DebugExtensions.MustBeSet(Value);
                SetValue(null, SetReason.PropertyChanged);
            }
            else
                base.RemoveExpression(child);
        }

        /// <summary>
        /// Maps a child bound to the Value descriptor to ValueCollectionMetadata; any other child
        /// is resolved by base.
        /// </summary>
        protected override CollectionMetadata GetExpressionCollectionId(AbstractExpression child)
        {
            if (child.AssociatedProperty.AsPropertyDescriptor == ValuePropertyDescriptor)
                return ValueCollectionMetadata;
            else
                return base.GetExpressionCollectionId(child);
        }

        /// <summary>
        /// Describes the Value slot at CollectionIndex.Value, typed to AbstractExpressionKind; the
        /// same index is what every branch above compares against.
        /// </summary>
        public static readonly CollectionMetadata ValueCollectionMetadata = new CollectionMetadata(CollectionIndex.Value, "Value", false, false, false, true, false, false, false, null, null, false, typeof(AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);

        /// <summary>
        /// The Value expression must be of Text type in the owning eSpace; other expression
        /// properties use base requirements.
        /// </summary>
        public override RequiredTypes GetRequiredExpressionTypes(IExpressionPropertyDescriptor exprProperty)
        {
            RequiredTypes r;
            if (exprProperty.AsPropertyDescriptor == ValuePropertyDescriptor)
                r = new RequiredTypes(OwnerESpace, TypeKind.Text);
            else
                r = base.GetRequiredExpressionTypes(exprProperty);
            return r;
        }



        #endregion

        #region Property descriptors

        /// <summary>
        /// Identifier-typed descriptor whose setter goes through the public AttributeName property,
        /// so edits made through the descriptor also get normalization, locking, undo and events.
        /// </summary>
        public static readonly IdentifierPropertyDescriptor<AbstractExtendedProperty> AttributeNamePropertyDescriptor =
            new IdentifierPropertyDescriptor<AbstractExtendedProperty>(new PropertyDescriptorInfo(PropertyType.Identifier, "AttributeName", "Property", null, null, false, false, false, true, true, false, false, obj => null, null),
                o => AttributeNamePropertyMetadata,
                (AbstractExtendedProperty obj) => obj.AttributeName,
            (AbstractExtendedProperty obj, string val) => obj.AttributeName = val);

        /// <summary>
        /// Expression descriptor with a getter only, bound to CollectionIndex.Value and
        /// ValuePropertyMetadata; changes to Value arrive as child expressions rather than through
        /// a setter.
        /// </summary>
        public static readonly ExpressionPropertyDescriptor<AbstractExtendedProperty> ValuePropertyDescriptor =
            new ExpressionPropertyDescriptor<AbstractExtendedProperty>(
                new PropertyDescriptorInfo(
                    PropertyType.Expression,
                    "Value",
                    "Value",
                    null, null, false, false, false, true, true, true, false, obj => null, null),
                o => ValuePropertyMetadata,
                (AbstractExtendedProperty obj) => obj.Value,
                null,
                null,
                CollectionIndex.Value,
                ValuePropertyMetadata,
                false);

        #endregion

        #region Ctor

        /// <summary>
        /// Creates a new object under parent; both fields start null until set.
        /// </summary>
        protected AbstractExtendedProperty(AbstractObject parent)
            : base(parent)
        {
            EnterWriteLock();
            try
            {
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Creates an object from an existing key; fields stay at their defaults until loaded.
        /// </summary>
        protected AbstractExtendedProperty(ObjectKey key)
            : base(key)
        {
        }

        #endregion

        #region Constructor and Serializer

        /// <summary>
        /// Reads the name and then the value, matching the order in which Serialize writes them
        /// after base state.
        /// </summary>
        protected AbstractExtendedProperty(IUndoDeserializer reader)
            : base(reader)
        {
            reader.Read(out _attributeName);
            reader.Read(out _value);
        }

        /// <summary>
        /// Base state goes first, then name, then value, each subject to ShouldSerialize.
        /// </summary>
        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);

            if (writer.ShouldSerialize(AttributeNamePropertyMetadata))
                writer.Write(_attributeName);
            if (writer.ShouldSerialize(ValuePropertyMetadata))
                writer.Write(_value);
        }

        #endregion

        #region Loader and Saver

        /// <summary>
        /// The name is read straight into the field, bypassing the lock, undo and events. When
        /// Value is not stored as an element it is read from its attribute string and set through
        /// ExecuteDuringLoadOrImport; the element form is handled in InnerLoadChildren.
        /// </summary>
        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);
            _attributeName = loader.GetString(AttributeNamePropertyMetadata);

            if (!loader.LoadExpressionOrSQLExpressionAsElement(ValuePropertyMetadata))
                this.ExecuteDuringLoadOrImport(() => SetValue(loader.GetString(ValuePropertyMetadata)));
        }

        /// <summary>
        /// Mirrors loading: the name as an attribute, and Value as an attribute only when it is not
        /// saved as an element.
        /// </summary>
        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);

            if (saver.ShouldSave(this, AttributeNamePropertyMetadata))
                saver.AddAttribute(AttributeNamePropertyMetadata, _attributeName);
            if (!saver.SaveExpressionOrSQLExpressionAsElement(ValuePropertyMetadata))
                if (saver.ShouldSave(this, ValuePropertyMetadata))
                    saver.AddAttribute(ValuePropertyMetadata, _value);
        }

        /// <summary>
        /// For the element form, Value is loaded as a child into the Value slot after base
        /// children.
        /// </summary>
        protected override void InnerLoadChildren(IXmlDeserializer loader)
        {
            base.InnerLoadChildren(loader);
            if (loader.LoadExpressionOrSQLExpressionAsElement(ValuePropertyMetadata))
                loader.LoadChildren(this, ValuePropertyDescriptor.CollectionIndex);
        }

        /// <summary>
        /// For the element form, Value is written as a child element when ShouldSave allows it.
        /// </summary>
        public override void SaveChildren(IXmlSerializer saver)
        {
            base.SaveChildren(saver);
            if (saver.SaveExpressionOrSQLExpressionAsElement(ValuePropertyMetadata))
                if (saver.ShouldSave(this, ValuePropertyMetadata))
                    saver.SaveChild(ValuePropertyMetadata, ValuePropertyDescriptor.CollectionIndex, Value);
        }
        #endregion

        #region Merge

        /// <summary>
        /// After a merge, raises an update for each of the two properties the merge actually set.
        /// </summary>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            base.CallEventsForMergedProperties(wasSet);
            if (wasSet(AttributeNamePropertyMetadata))
                OnPropertyUpdate(AttributeNamePropertyMetadata);
            if (wasSet(ValuePropertyMetadata))
                OnPropertyUpdate(ValuePropertyMetadata);
        }

        /// <summary>
        /// Takes the name from the matched foreign object unless the match says to skip it, in
        /// which case it is recorded in skippedProperties. SetReason.Merge means no
        /// prevAffectsPreview capture.
        /// </summary>
        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);
            AbstractExtendedProperty merged = (AbstractExtendedProperty)Match.ForeignObject;
            if (Match.SkipProperty(AttributeNamePropertyMetadata))
            { skippedProperties.Add(AttributeNamePropertyMetadata); /* Don't Merge */}
            else
                SetAttributeName(merged.AttributeName, SetReason.Merge);
        }

        /// <summary>
        /// Copies the foreign Value through ForeignToLocal mapping unless skipped. The foreign
        /// match is then moved onto the new local Value and its LocalObject pointed at it, so the
        /// match tree references the local copy instead of the foreign one.
        /// </summary>
        internal override void MergeExpressionsAndSQLExpressions(HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeExpressionsAndSQLExpressions(skippedProperties);
            AbstractExtendedProperty merged = (AbstractExtendedProperty)Match.ForeignObject;
            if (Match.SkipProperty(ValuePropertyMetadata, merged?.Value))
            { skippedProperties.Add(ValuePropertyMetadata); /* Don't Merge */}
            else
            {
                AbstractExpression.SetExpression(this, ValuePropertyDescriptor, merged.Value, (obj) => MatchTree.ForeignToLocal(obj));
                if (merged.Value != null) { Value.Match = merged.Value.Match; Value.Match.LocalObject = Value; }
            }
        }

        /// <summary>
        /// Visits Value's text resources only when Value exists and the kind reports translation
        /// resources for its "Value" property.
        /// </summary>
        internal override void ApplyToTextResources(VisitTextResource action)
        {
            base.ApplyToTextResources(action);

            if (Value != null && AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, "Value", Value))
                Value.ApplyToTextResources(action);
        }
        #endregion

        #region Scope

        /// <summary>
        /// Scope entry that only adds a typed view of its owner.
        /// </summary>
        protected class AbstractExtendedPropertyScopeEntry : AbstractObjectScopeEntry
        {
            private AbstractExtendedProperty Owner { get { return (AbstractExtendedProperty)OwnerObject; } }
            public AbstractExtendedPropertyScopeEntry(ScopeEntry parent, AbstractObject context, AbstractExtendedProperty owner) : base(parent, context, owner) { }
        }

        /// <summary>
        /// Scope cache that adds no entries beyond base.
        /// </summary>
        protected class AbstractExtendedPropertyScopeCache : AbstractObjectScopeCache
        {
            private AbstractExtendedProperty Owner { get { return (AbstractExtendedProperty)owner; } }

            public AbstractExtendedPropertyScopeCache(AbstractExtendedProperty owner) : base(owner) { }

            protected override void AddEntries()
            {
                base.AddEntries();
            }
        }
        #endregion

        #region Identity

        /// <summary>
        /// Shared static list of this class's own descriptors, name then Value, created on first
        /// read.
        /// </summary>
        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                if (specificProperties == null) specificProperties = new List<IPropertyDescriptor>() {
                    AttributeNamePropertyDescriptor,
                    ValuePropertyDescriptor};
                return specificProperties;
            }
        }

        /// <summary>
        /// Built once under a lock on the type and shared statically: the inherited list (created
        /// empty here), then the specific descriptors, then reordered by CustomizePropertiesOrder.
        /// Later reads return the same list.
        /// </summary>
        protected override List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                lock (typeof(AbstractExtendedProperty))
                {
                    if (inheritedProperties == null) inheritedProperties = new List<IPropertyDescriptor>();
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
    }
}
