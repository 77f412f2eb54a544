/*
 * Holds a record literal field's state: a reference to an attribute, a previous-name placeholder
 * kept while that reference is lost, a single value expression, and a collection of metadata
 * children. Each property setter records the change through Operations.CreateChangeField under the
 * write lock and then raises a property update. The attribute setter also keeps referer lists and
 * the placeholder in step, and the placeholder setter registers it with the owner eSpace as a
 * named reference, which Rebind and InnerRefreshState later use to bind an attribute by its old
 * name. Undo, binary and XML serialization all read and write the same fields. Merge methods copy
 * the fields from the matched foreign field, and a refresh after import or merge tries to resolve
 * a still-lost reference.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.Expressions;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.DragDrop;
using ServiceStudio.Scope;
using ServiceStudio.Verify;
using ServiceStudio.Import;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;
using global::BridaNia.MetaModel.ModelFeatures;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Merge;
using ServiceStudio.Hashes;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Common.FeatureManagement;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
    public sealed partial class RecordLiteralField :
        IObjectWithPropertiesReferedByName,
        IParent<AbstractMetadata>
    {
        /// <summary>
        /// The bound attribute, or null while unset or lost. SetAttribute normally changes it.
        /// LoadPropertyAttributes and CleanupReferences assign it directly, without referer or
        /// placeholder bookkeeping.
        /// </summary>
        AbstractAttribute _attribute;

#region Getter and Setters Attribute 
        /// <summary>
        /// A static getter and setter pair that SetAttribute hands to Operations.CreateChangeField.
        /// The instance is passed in, so one pair serves every field.
        /// </summary>
        private static readonly Func<RecordLiteralField, AbstractAttribute> _attributeGetter = obj => obj._attribute;
        private static readonly Action<RecordLiteralField, AbstractAttribute> _attributeSetter = (obj, val) =>  { obj._attribute = val; };
#endregion
        /// <summary>
        /// The previous name of a lost attribute reference. SetAttribute creates it only when the
        /// attribute becomes null for SetReason.ReferenceReplaced, and clears it whenever a
        /// non-null attribute is assigned.
        /// </summary>
        PreviousValue _previousAttributeValue;

#region Getter and Setters PreviousAttributeValue 
        private static readonly Func<RecordLiteralField, PreviousValue> _previousAttributeValueGetter = obj => obj._previousAttributeValue;
        private static readonly Action<RecordLiteralField, PreviousValue> _previousAttributeValueSetter = (obj, val) =>  { obj._previousAttributeValue = val; };
#endregion

        /// <summary>
        /// Starts as the shared empty sequence rather than null, so Any, Count and IsEmpty work
        /// without null checks. AddChild or InitializeCollectionDuringLoad replace it with a real
        /// sequence.
        /// </summary>
        ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();

#region Getter and Setters Metadata 
        private static readonly Func<RecordLiteralField, ISSSequence<AbstractMetadata>> _metadataGetter = obj => obj._metadata;
        private static readonly Action<RecordLiteralField, ISSSequence<AbstractMetadata>> _metadataSetter = (obj, val) =>  { obj._metadata = val; };
#endregion

        /// <summary>
        /// The single expression child, null when the field has no value. The public Value property
        /// is read-only; AddExpression, RemoveExpression and merge change it through SetValue.
        /// </summary>
        ServiceStudio.Expressions.AbstractExpression _value;

        /// <summary>
        /// These lazily built static caches are shared by every instance. Properties and
        /// SpecificPropertyCollection fill them on first use.
        /// </summary>
        private static PropertyDescriptor[] properties;
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        private static List<IPropertyDescriptor> propertyCollection;

#region Metadata

        /// <summary>
        /// Represents the CollectionMetadata for the property Metadata
        /// </summary>
        public static readonly CollectionMetadata MetadataCollectionMetadata = new CollectionMetadata(CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);
#endregion

        private static readonly Func<RecordLiteralField, ServiceStudio.Expressions.AbstractExpression> _valueGetter = obj => obj._value;
        private static readonly Action<RecordLiteralField, ServiceStudio.Expressions.AbstractExpression> _valueSetter = (obj, val) =>  { obj._value = val; };

        /// <summary>
        /// Represents the CollectionMetadata for the property Value
        /// </summary>
        public static readonly CollectionMetadata ValueCollectionMetadata = new CollectionMetadata(CollectionIndex.Value, "Value", false, false, false, true, false, false, false, null, null, false, typeof(AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);

        /// <summary>
        /// Casts the expression to its IParent&lt;RecordLiteralField&gt; role so that construction
        /// always goes through the general constructor below.
        /// </summary>
        public RecordLiteralField(RecordLiteralExpression parent) : this((IParent<RecordLiteralField>)parent)
        {
        }

        /// <summary>
        /// Runs OnAfterInit while holding the write lock. The finally block releases the lock even
        /// if initialization throws.
        /// </summary>
        public RecordLiteralField(IParent<RecordLiteralField> parent) : base(parent.AsAbstractObject)
        {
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
        /// Used by Kind to create bare instances while loading or merging. All fields keep their
        /// defaults until LoadPropertyAttributes or the merge methods fill them.
        /// </summary>
        private RecordLiteralField(ObjectKey key) : base(key)
        {
        }

        /// <summary>
        /// Reads the fields in a fixed order: attribute, previous value, value, then metadata.
        /// </summary>
        public RecordLiteralField(IUndoDeserializer reader) : base(reader)
        {
            reader.Read(out _attribute);
            reader.Read(out _previousAttributeValue);
            reader.Read(out _value);
            reader.Read(out _metadata);
            // A null metadata sequence from the reader is replaced by the empty sequence, keeping
            // _metadata non-null.
            if (_metadata == null)
            {
                _metadata = Collections.EmptySequence<AbstractMetadata>();
            }
        }

        /// <summary>
        /// Does nothing when the same reference is assigned again. Otherwise it records the change,
        /// swaps the field, moves the referer registration from the old attribute to the new one,
        /// updates the placeholder, and only then raises the event.
        /// </summary>
        private void SetAttribute(AbstractAttribute value, SetReason reason)
        {
            if (_attribute != value)
            {
                EnterWriteLock();
                try
                {
                    var oldAttribute = _attribute;
                    // Recorded before the assignment so that the change operation sees the old
                    // attribute.
                    Operations.CreateChangeField(this, _attributeGetter, _attributeSetter, AttributePropertyDescriptor.PropertyCSharpType);
                    _attribute = value;
                    if (_attribute != null)
                    {
                        _attribute.AddReferer(this);
                    }
                    if (oldAttribute != null)
                    {
                        oldAttribute.RemoveReferer(this);
                    }
                    // Clearing the attribute keeps its name only when the reason is
                    // ReferenceReplaced and the field is not a zombie. Example:
                    // ReplaceReferences(oldAttr, null) leads to SetAttribute(null,
                    // ReferenceReplaced), so PreviousAttributeValue records oldAttr's name.
                    // Clearing through the public setter (PropertyChanged) or through merge leaves
                    // any existing placeholder untouched.
                    if (value == null)
                    {
                        if (reason == SetReason.ReferenceReplaced && !IsZombie)
                        {
                            IReferedByName previousAttribute = oldAttribute;
                            PreviousAttributeValue = new PreviousValue(this, previousAttribute);
                        }
                    }
                    else
                    {
                        // A bound attribute makes the placeholder meaningless, so it is dropped
                        // here. This also unregisters it from the eSpace.
                        PreviousAttributeValue = null;
                    }
                    OnPropertyUpdate(AttributePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Keeps the eSpace's named-reference registration in step with the field: the old
        /// placeholder is unregistered before the change and the new one is registered after it. A
        /// null value only unregisters.
        /// </summary>
        private void SetPreviousAttributeValue(PreviousValue value, SetReason reason)
        {
            if (_previousAttributeValue != value)
            {
                EnterWriteLock();
                try
                {
                    if (_previousAttributeValue != null)
                    {
                        OwnerESpace.UnregisterNamedReference(this, _previousAttributeValue);
                    }
                    Operations.CreateChangeField(this, _previousAttributeValueGetter, _previousAttributeValueSetter, PreviousAttributeValuePropertyDescriptor.PropertyCSharpType);
                    _previousAttributeValue = value;
                    if (_previousAttributeValue != null)
                    {
                        OwnerESpace.RegisterNamedReference(this, _previousAttributeValue);
                    }
                    OnPropertyUpdate(PreviousAttributeValuePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// The change is always recorded. SkipPropertyUpdate(value) can suppress only the
        /// ValuePropertyMetadata event.
        /// </summary>
        private void SetValue(ServiceStudio.Expressions.AbstractExpression value, SetReason reason)
        {
            if (_value != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _valueGetter, _valueSetter, ValuePropertyDescriptor.PropertyCSharpType);
                    _value = value;
                    if (!SkipPropertyUpdate(value))
                    {
                        OnPropertyUpdate(ValuePropertyMetadata);
                    }
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// The attribute of the record that this field assigns.
        /// </summary>
        public AbstractAttribute Attribute
        {
            get { return _attribute; }
            // Uses SetReason.PropertyChanged, so setting null through this property never creates
            // a previous-name placeholder.
            set { SetAttribute(value, SetReason.PropertyChanged); }
        }

        /// <summary>
        /// The name of the attribute when the reference to it was lost.
        /// </summary>
        public PreviousValue PreviousAttributeValue
        {
            get { return _previousAttributeValue; }
            // Private, so outside code changes the placeholder only through the Attribute
            // property, merge, refresh or Rebind.
            private set { SetPreviousAttributeValue(value, SetReason.PropertyChanged); }
        }

        /// <summary>
        /// The record literal expression that contains this field.
        /// </summary>
        public RecordLiteralExpression Parent
        {
            // The cast holds because Kind.IsAllowedInKind accepts only RecordLiteralExpression as
            // a parent kind.
            get { return (RecordLiteralExpression)GetParent(); }
        }

        /// <inheritdoc/>
        public sealed override void Execute(ParentDependentAction action)
        {
            action.Execute<RecordLiteralField>(Parent, this);
        }

        /// <inheritdoc/>
        [DebuggerNonUserCode]
        public sealed override void Accept(Visitor visitor)
        {
            visitor.Visit(this);
        }

        /// <inheritdoc/>
        [DebuggerNonUserCode]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
        {
            return visitor.OnEnter(this);
        }

        /// <inheritdoc/>
        [DebuggerNonUserCode]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
        {
            visitor.OnExit(this);
        }

        /// <inheritdoc/>
        public override IEnumerable<PropertyDescriptor> Properties
        {
            get
            {
                // Built once per type from the base descriptors followed by Attribute,
                // PreviousAttributeValue and Value, then reused for every instance.
                if (properties == null)
                {
                    properties = base.Properties.Concat(new PropertyDescriptor[] { AttributePropertyDescriptor, PreviousAttributeValuePropertyDescriptor, ValuePropertyDescriptor }).ToArray();
                }
                return properties;
            }
        }

        /// <inheritdoc/>
        public override PropertyDescriptor GetPropertyByName(string name)
        {
            // This type's three descriptors are matched by exact name before the base lookup is
            // used.
            if (name == AttributePropertyDescriptor.Name)
            {
                return AttributePropertyDescriptor;
            }
            if (name == PreviousAttributeValuePropertyDescriptor.Name)
            {
                return PreviousAttributeValuePropertyDescriptor;
            }
            if (name == ValuePropertyDescriptor.Name)
            {
                return ValuePropertyDescriptor;
            }
            return base.GetPropertyByName(name);
        }

        /// <inheritdoc/>
        protected override void ValidateProperties(Action<VerifyMessage> addMessage)
        {
            // The attribute reference is checked as mandatory, while the value expression goes
            // through its descriptor's own validation.
            base.ValidateProperties(addMessage);
            AttributePropertyDescriptor.ValidateMandatory(this, addMessage);
            ValuePropertyDescriptor.Validate(this, addMessage);
        }

        /// <inheritdoc/>
        [DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
        {
            // Only the IIntermediateObject query yields a collection, and that collection is
            // Metadata. Any other type just goes through
            // CheckIfTypeIsInTypesForESpaceElementSelector and yields nothing. Because this is an
            // iterator, the check runs only when the result is enumerated.
            if (typeof(Type) == typeof(Interfaces.IIntermediateObject))
            {
                yield return MetadataCollectionMetadata;
                yield break;
            }
            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        /// <inheritdoc/>
        [DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
        {
            // Same rule as GetCollectionsThatMayHaveChildrenOfType. Metadata is the only
            // collection that can hold IIntermediateObject children directly.
            if (typeof(Type) == typeof(Interfaces.IIntermediateObject))
            {
                yield return MetadataCollectionMetadata;
                yield break;
            }
            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        /// <summary>
        /// The private setter records a change only when the sequence reference differs. It raises
        /// no event, so its callers raise OnCollectionUpdate themselves.
        /// </summary>
        public ISSSequence<AbstractMetadata> Metadata
        {
            get
            {
              return _metadata;
            }
            private set
            {
                if (_metadata != value)
                {
                    Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
                    _metadata = value;
                }
            }
        }


        /// <summary>
        /// Reorders the local metadata to follow the foreign field's order. ChildMoved is raised
        /// only when MergeOrderWith returns true, and nothing happens when the merge skips this
        /// collection.
        /// </summary>
        internal override void MergeSequencesOrder()
        {
            base.MergeSequencesOrder();
            var foreignRecordLiteralField = (RecordLiteralField)Match.ForeignObject;
            if (!Match.SkipProperty(MetadataCollectionMetadata.CollectionIndex) && Metadata != null && Metadata.MergeOrderWith(foreignRecordLiteralField.Metadata))
            {
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved);
            }
        }

        /// <summary>
        /// All child collections in this object
        /// </summary>
        public sealed override IEnumerable<CollectionMetadata> ChildCollections
        {
            // Lists text resources, metadata and value in that fixed order.
            get
            {
                yield return TextResourcesCollectionMetadata;
                yield return MetadataCollectionMetadata;
                yield return ValueCollectionMetadata;
            }
        }





        /// <inheritdoc/>
        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
        {
            // The Metadata slot accepts only metadata kinds and the Value slot only expression
            // kinds. Both also require the kind's own IsAllowedIn(this) to agree.
            if (collectionIndex == CollectionIndex.Metadata)
            {
                return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
            }
            if (collectionIndex == ValuePropertyDescriptor.CollectionIndex)
            {
                return childKind is AbstractExpressionKind && childKind.IsAllowedIn(this);
            }
            return base.AcceptsKindInCollection(collectionIndex, childKind);
        }

        /// <summary>
        /// Tries to get a child collection from this object
        /// </summary>
        /// <param name="collectionIndex">The collection index</param>
        /// <param name="skipUnloadedObjects">Used while saving</param>
        /// <returns>Null if the object does not have that child collection</returns>
        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects = false)
        {
            // Metadata is returned as the live sequence. The single Value expression is wrapped
            // into a sequence by Collections.ToSSSequence.
            if (collectionIndex == CollectionIndex.Metadata)
            {
                return _metadata;
            }
            if (collectionIndex == ValuePropertyDescriptor.CollectionIndex)
            {
                return Collections.ToSSSequence(Value);
            }
            return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
        }

        /// <summary>
        /// Before loading children, the existing metadata sequence must be read-only, or, when the
        /// feature flag is on, may contain system objects. An empty sequence is replaced by a new
        /// one sized to capacity. Otherwise the existing items must all come from the system
        /// structure and are copied first. Example: 2 system items and capacity 5 give a new
        /// sequence of capacity 7 that already holds those 2 items.
        /// </summary>
        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
        {
            if (collectionIndex == CollectionIndex.Metadata)
            {
                if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                {
                    _metadata.IsReadOnly.MustBeTrue();
                }
                else
                {
                    (_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                }
                if (Collections.IsEmpty(_metadata))
                {
                    _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                }
                else
                {
                    _metadata.All(x => x.FromSystemStructure).MustBeTrue();
                    var currentCollection = _metadata;
                    _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + currentCollection.Count);
                    _metadata.AddAll(currentCollection);
                }
                return;
            }
            base.InitializeCollectionDuringLoad(collectionIndex, capacity);
        }


        /// <summary>
        /// Checks if the given child metadata collection is empty.
        /// </summary>
        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
        {
            // Value counts as a one-slot collection that is empty exactly when Value is null.
            if (collectionIndex == MetadataCollectionMetadata.CollectionIndex)
            {
                return Collections.IsEmpty(Metadata);
            }
            if (collectionIndex == ValuePropertyDescriptor.CollectionIndex)
            {
                return (Value == null);
            }
            return base.ChildCollectionIsEmpty(collectionIndex);
        }

        /// <summary>
        /// Collections.Initialize swaps the empty placeholder for a real owned sequence before the
        /// add. Both steps run inside DoModelChangeAffectingScopeCaches, and AndCheckResult asserts
        /// that the add succeeded. The child-added hook and the collection event follow after the
        /// change.
        /// </summary>
        void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, ()=>
            {
                Metadata = Collections.Initialize(Metadata, this, MetadataCollectionMetadata);
                Metadata.Add(child).AndCheckResult();
            });
            OnAfterChildAdded(child);
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
        }

        void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
        {
            // The index is taken before removal because OnAfterChildRemoved receives the child's
            // former position. AndCheckResult asserts that the child was present.
            var indexInParent = Metadata.IndexOf(child).AndCheckResult();
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, ()=> Metadata.RemoveAt(indexInParent));
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }

        /// <summary>
        /// Any metadata child change is reported as an update of the whole Metadata collection,
        /// carrying the original change's metadata and owner through.
        /// </summary>
        void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata = null, AbstractObject originalChangeMetadataOwner = null, bool ignoreChangeTracking = false)
        {
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        /// <summary>
        /// This is the only child collection served through IParent&lt;AbstractMetadata&gt;. The
        /// assertion runs in debug builds only.
        /// </summary>
        CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
        {
            System.Diagnostics.Debug.Assert(Metadata.Contains(child));

            return MetadataCollectionMetadata;

        }

        ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child)
        {
            System.Diagnostics.Debug.Assert(Metadata.Contains(child));
            return Metadata;
        }

        /// <summary>
        /// Retrieves the child collection that accepts children of a given kind.
        /// If more than one child collection accepts children of the kind given as argument, the first collection in document order is preferred.
        /// </summary>
        /// <param name="kind">The child kind</param>
        /// <returns>The child collection</returns>
        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
        {
            // Metadata kinds go to the Metadata collection, and all other kinds are resolved by
            // the base class.
            if (kind is AbstractMetadataKind)
            {
                return MetadataCollectionMetadata;
            }
            return base.GetChildCollectionMetadataForKind(kind);
        }
        /// <summary>
        /// Read-only from outside. Only the expression add and remove paths and merge replace it.
        /// </summary>
        public ServiceStudio.Expressions.AbstractExpression Value { get { return _value; } }

        /// <summary>
        /// Sets the value of this field from its text representation.
        /// </summary>
        public void SetValue(string value)
        {
            // Parses the text into an expression through the Value descriptor. This overload takes
            // a string and is distinct from the private SetValue that takes an expression and a
            // reason.
            AbstractExpression.SetExpression(this, ValuePropertyDescriptor, value);
        }




        /// <inheritdoc/>
        public sealed override IEnumerable<CollectionMetadata> Expressions
        {
            get
            {
                // Value is the only expression slot this class adds.
                yield return ValueCollectionMetadata;
            }
        }

        /// <inheritdoc/>
        public sealed override AbstractExpression GetExpression(CollectionIndex expressionIndex)
        {
            // Maps the Value slot's collection index to the current expression, which may be null.
            if (expressionIndex == ValuePropertyDescriptor.CollectionIndex)
            {
                return Value;
            }
            return base.GetExpression(expressionIndex);
        }

        /// <inheritdoc/>
        protected sealed override void AddExpression(AbstractExpression child)
        {
            // The Value slot holds at most one expression, so adding asserts that it is empty
            // before storing the child and running the child-added hook.
            if (child.AssociatedProperty.AsPropertyDescriptor == ValuePropertyDescriptor)
            {
                Value.MustNotBeSet();
                SetValue(child, SetReason.PropertyChanged);
                OnAfterChildAdded(child);
                return;
            }
            base.AddExpression(child);
        }

        /// <inheritdoc/>
        protected sealed override void RemoveExpression(AbstractExpression child)
        {
            // Removing asserts that a value is present and then sets it to null. No child-removed
            // hook is called on this path.
            if (child.AssociatedProperty.AsPropertyDescriptor == ValuePropertyDescriptor)
            {
                Value.MustBeSet();
                SetValue(null, SetReason.PropertyChanged);
                return;
            }
            base.RemoveExpression(child);
        }

        /// <inheritdoc/>
        protected sealed override CollectionMetadata GetExpressionCollectionId(AbstractExpression child)
        {
            // Expressions bound to the Value descriptor report ValueCollectionMetadata as their
            // collection.
            if (child.AssociatedProperty.AsPropertyDescriptor == ValuePropertyDescriptor)
            {
                return ValueCollectionMetadata;
            }
            return base.GetExpressionCollectionId(child);
        }

        /// <summary>
        /// Narrows the required type of the Value expression to the attribute's TypeForScope, but
        /// only when both the attribute and that type are non-null. Otherwise the caller's result
        /// is left unchanged.
        /// </summary>
        private void GetRequiredExpressionTypesOverride(IExpressionPropertyDescriptor exprProperty, ref RequiredTypes result)
        {
            if (exprProperty == ValuePropertyDescriptor && Attribute != null && Attribute.TypeForScope != null)
            {
                result = new RequiredTypes(Attribute.TypeForScope);
            }
        }

        /// <inheritdoc/>
        public sealed override RequiredTypes GetRequiredExpressionTypes(IExpressionPropertyDescriptor exprProperty)
        {
            // Value starts from RequiredTypes.Any and is then narrowed. Example: with no attribute
            // bound, Value accepts any type; with an attribute whose TypeForScope is T, the result
            // becomes RequiredTypes(T).
            RequiredTypes result;
            if (exprProperty.AsPropertyDescriptor == ValuePropertyDescriptor)
            {
                result = RequiredTypes.Any;
            }
            else
            {
                result = base.GetRequiredExpressionTypes(exprProperty);
            }
            GetRequiredExpressionTypesOverride(exprProperty, ref result);
            return result;
        }

        /// <inheritdoc/>
        public override void Serialize(IBinarySerializer writer)
        {
            // Each field is written only when the writer asks for it, in the order attribute,
            // previous value, value, metadata.
            base.Serialize(writer);
            if (writer.ShouldSerialize(AttributePropertyMetadata))
            {
                writer.Write((ISSSerializable)_attribute);
            }
            if (writer.ShouldSerialize(PreviousAttributeValuePropertyMetadata))
            {
                writer.Write(_previousAttributeValue);
            }
            if (writer.ShouldSerialize(ValuePropertyMetadata))
            {
                writer.Write((ISSSerializable)_value);
            }
            if (writer.ShouldSerialize(MetadataCollectionMetadata))
            {
                writer.Write<AbstractMetadata>(Metadata);
            }
        }

        /// <inheritdoc/>
        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);
            // The attribute is resolved through the loader's reference lookup. When Value is not
            // stored as an element, its text is parsed with SetValue(string) inside
            // ExecuteDuringLoadOrImport. When it is stored as an element, InnerLoadChildren loads
            // it instead.
            _attribute = loader.LoadReference<AbstractAttribute>(this, AttributePropertyMetadata);
            _previousAttributeValue = loader.GetPreviousValue(PreviousAttributeValuePropertyMetadata);
            if (!loader.LoadExpressionOrSQLExpressionAsElement(ValuePropertyMetadata))
            {
                ExecuteDuringLoadOrImport(() => SetValue(loader.GetString(ValuePropertyMetadata)));
            }
        }

        /// <inheritdoc/>
        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);
            if (saver.ShouldSave(this, AttributePropertyMetadata))
            {
                // Both the attribute and placeholder metadata are passed so the saver can handle
                // the reference together with its previous name.
                saver.SaveReference(this, AttributePropertyMetadata, PreviousAttributeValuePropertyMetadata, _attribute);
            }
            // The placeholder is written only while no attribute is bound, because a bound
            // attribute already identifies the target.
            if (saver.ShouldSave(this, PreviousAttributeValuePropertyMetadata) && _previousAttributeValue != null && _attribute == null)
            {
                saver.AddAttribute(PreviousAttributeValuePropertyMetadata, _previousAttributeValue);
            }
            // Value is written as attribute text only when it is not saved as an element.
            // SaveChildren covers the element case, so exactly one of the two paths applies.
            if (!saver.SaveExpressionOrSQLExpressionAsElement(ValuePropertyMetadata) && saver.ShouldSave(this, ValuePropertyMetadata))
            {
                saver.AddAttribute(ValuePropertyMetadata, _value);
            }
        }

        /// <inheritdoc/>
        protected override void InnerLoadChildren(IXmlDeserializer loader)
        {
            base.InnerLoadChildren(loader);
            // Mirrors LoadPropertyAttributes: the value expression is loaded here only in element
            // form, and metadata only when the loader asks for it.
            if (loader.LoadExpressionOrSQLExpressionAsElement(ValuePropertyMetadata))
            {
                loader.LoadChildren(this, ValuePropertyDescriptor.CollectionIndex);
            }
            if (loader.ShouldLoad(MetadataCollectionMetadata))
            {
                loader.LoadChildren(this, MetadataCollectionMetadata.CollectionIndex);
            }
        }

        /// <inheritdoc/>
        public override void SaveChildren(IXmlSerializer saver)
        {
            base.SaveChildren(saver);
            // The element form of Value is saved here, which is the complement of the text form
            // saved in SavePropertyAttributes.
            if (saver.SaveExpressionOrSQLExpressionAsElement(ValuePropertyMetadata) && saver.ShouldSave(this, ValuePropertyMetadata))
            {
                saver.SaveChild(ValuePropertyMetadata, ValuePropertyDescriptor.CollectionIndex, Value);
            }
            if (saver.ShouldSave(this, MetadataCollectionMetadata))
            {
                saver.SaveChildren<AbstractMetadata>(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
            }
        }

        /// <inheritdoc/>
        public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
        {
            // Uses SetReason.ReferenceReplaced so that a null replacement keeps the old
            // attribute's name as a placeholder. A replacement that is not an AbstractAttribute
            // becomes null through the as cast.
            base.ReplaceReferences(previousObject, newObject);
            if (_attribute != null && previousObject == _attribute)
            {
                SetAttribute(newObject as AbstractAttribute, SetReason.ReferenceReplaced);
            }
        }

        /// <inheritdoc/>
        public override void CleanupReferences(AbstractObject previousObject)
        {
            base.CleanupReferences(previousObject);
            // Requires change tracking to be off. The field is then cleared directly, with no
            // change record, referer update, placeholder or event.
            OwnerESpace.TrackChanges.MustBeFalse();
            if (_attribute != null && previousObject == _attribute)
            {
                _attribute = null;
            }
        }

        /// <inheritdoc/>
        public override IEnumerable<AbstractObject> ReferedObjects
        {
            get
            {
                // Yields the base class's references first, then the attribute when one is bound.
                foreach (AbstractObject referedObject in base.ReferedObjects)
                {
                    yield return referedObject;
                }
                if (_attribute != null)
                {
                    yield return _attribute;
                }
            }
        }

        /// <summary>
        /// Returns true when there is nothing to rebind: no placeholder, or the renamed object's
        /// name differs case-insensitively from the previous name. It returns false when the name
        /// matches but the object is not an attribute, the name used in the reference differs, the
        /// descriptor rejects it, or the attribute's parent is not the literal's record type.
        /// Example: placeholder "Name" and a renamed attribute "name" of the right record are
        /// bound.
        /// </summary>
        bool IObjectWithPropertiesReferedByName.Rebind(IReferedByName renamedObj)
        {
            bool result = true;
            string nameUsedInReference = ((Interfaces.IObject)renamedObj).AsAbstractObject.GetNameUsedInReference(this);
            string name = ((Interfaces.IObject)renamedObj).AsAbstractObject.Name;
            if (PreviousAttributeValue != null && BridaNia.RuntimeCommon.StringUtils.EqualsIgnoreCase(name, PreviousAttributeValue.PreviousName))
            {
                var renamedAttribute = renamedObj as AbstractAttribute;
                if (renamedAttribute == null)
                {
                    result = false;
                }
                else if (BridaNia.RuntimeCommon.StringUtils.EqualsIgnoreCase(nameUsedInReference, PreviousAttributeValue.PreviousNameUsedInReference)
                    && AttributePropertyDescriptor.IsValid(this, renamedObj)
                    && IsValidValueForPropertyRebind(AttributePropertyDescriptor, renamedObj))
                {
                    Attribute = renamedAttribute;
                    // SetAttribute has already cleared the placeholder for a non-null attribute,
                    // so this assignment finds an equal value and does nothing.
                    PreviousAttributeValue = null;
                    OnAfterRebind();
                }
                else
                {
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// Keeps at most one field per attribute after a rebind. If another field already has a
        /// value, this field is deleted and the method returns. Otherwise the other, empty field is
        /// deleted and this one stays.
        /// </summary>
        private void OnAfterRebind()
        {
            var duplicatedField = Parent.Fields.FirstOrDefault(f => f != this && f.Attribute == Attribute);
            if (duplicatedField != null)
            {
                if (duplicatedField.Value != null)
                {
                    Delete();
                    return;
                }
                duplicatedField.Delete();
            }
        }

        /// <summary>
        /// Yields at most one name: the placeholder's previous name while the reference is unbound.
        /// </summary>
        IEnumerable<string> IObjectWithPropertiesReferedByName.UnboundReferencesNames
        {
            get
            {
                if (PreviousAttributeValue != null)
                {
                    yield return PreviousAttributeValue.PreviousName;
                }
            }
        }

        /// <inheritdoc/>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            // Raises one property update for each of the three properties the merge reported as
            // set, in declaration order.
            base.CallEventsForMergedProperties(wasSet);
            if (wasSet(AttributePropertyMetadata))
            {
                OnPropertyUpdate(AttributePropertyMetadata);
            }
            if (wasSet(PreviousAttributeValuePropertyMetadata))
            {
                OnPropertyUpdate(PreviousAttributeValuePropertyMetadata);
            }
            if (wasSet(ValuePropertyMetadata))
            {
                OnPropertyUpdate(ValuePropertyMetadata);
            }
        }

        /// <summary>
        /// The placeholder is merged before the attribute. The foreign attribute is mapped to its
        /// local counterpart, and a zombie counterpart counts as missing. If the foreign field had
        /// an attribute with no live local match, a placeholder is built from it.
        /// SetAttribute(null, SetReason.Merge) then keeps that placeholder, while a non-null local
        /// attribute clears it.
        /// </summary>
        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);
            var foreignRecordLiteralField = (RecordLiteralField)Match.ForeignObject;
            if (Match.SkipProperty(PreviousAttributeValuePropertyMetadata))
            {
                skippedProperties.Add(PreviousAttributeValuePropertyMetadata);
            }
            else
            {
                SetPreviousAttributeValue(foreignRecordLiteralField.PreviousAttributeValue, SetReason.Merge);
            }
            if (Match.SkipProperty(AttributePropertyMetadata))
            {
                skippedProperties.Add(AttributePropertyMetadata);
                // When the attribute is skipped, the method returns here and leaves the attribute
                // and the mapped placeholder untouched.
                return;
            }
            var foreignAttribute = foreignRecordLiteralField.Attribute;
            var localAttribute = foreignAttribute == null ? null : (AbstractAttribute)MatchTree.ForeignToLocal(foreignAttribute);
            if (localAttribute != null && localAttribute.IsZombie)
            {
                localAttribute = null;
            }
            if (localAttribute == null && foreignAttribute != null)
            {
                IReferedByName previousAttribute = foreignAttribute;
                PreviousAttributeValue = new PreviousValue(this, previousAttribute);
            }
            SetAttribute(localAttribute, SetReason.Merge);
        }

        /// <summary>
        /// Copies the foreign value expression, mapping foreign objects inside it to local ones.
        /// The null-conditional allows for a missing foreign field when checking whether to skip.
        /// </summary>
        internal override void MergeExpressionsAndSQLExpressions(HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeExpressionsAndSQLExpressions(skippedProperties);
            var foreignRecordLiteralField = (RecordLiteralField)Match.ForeignObject;
            if (Match.SkipProperty(ValuePropertyMetadata, foreignRecordLiteralField?.Value))
            {
                skippedProperties.Add(ValuePropertyMetadata);
                return;
            }
            AbstractExpression.SetExpression(this, ValuePropertyDescriptor, foreignRecordLiteralField.Value, obj => MatchTree.ForeignToLocal(obj));
            if (foreignRecordLiteralField.Value != null)
            {
                // After the copy, the local Value takes over the foreign expression's Match, and
                // that Match's LocalObject is pointed back at the local Value.
                Value.Match = foreignRecordLiteralField.Value.Match;
                Value.Match.LocalObject = Value;
            }
        }

        /// <summary>
        /// The value expression's text resources are visited only when it exists and its kind
        /// reports translation resources for "Value".
        /// </summary>
        internal override void ApplyToTextResources(VisitTextResource action)
        {
            base.ApplyToTextResources(action);
            if (Value != null && AbstractObjectKind.HasTranslationResources(this, default(TextResourceType), "Value", Value))
            {
                Value.ApplyToTextResources(action);
            }
        }

        /// <inheritdoc/>
        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
        {
            // Scope lookups see this field through its own nested entry type.
            return new RecordLiteralFieldScopeEntry(parent, context, this);
        }

        /// <inheritdoc/>
        protected override ScopeCache CreateTopLevelScopeEntriesCache()
        {
            // The top-level scope cache is the nested cache below, which adds only the base
            // entries.
            return new RecordLiteralFieldScopeCache(this);
        }

        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            base.InnerRefreshState(reason, wasSet, additionalDataGetter);
            // Runs only after an import or merge, and only for a live field that still has a
            // placeholder. An already valid attribute simply drops the placeholder. Otherwise the
            // attribute is looked up by the previous value: when found, the placeholder is
            // dropped; when not, the placeholder is registered so a later rename can bind it. Both
            // success paths call OnAfterRebind to remove duplicates.
            if ((reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject) && PreviousAttributeValue != null && !IsZombie)
            {
                if (Attribute != null && AttributePropertyDescriptor.IsValid(this, Attribute))
                {
                    PreviousAttributeValue = null;
                    OnAfterRebind();
                }
                else
                {
                    Attribute = AttributePropertyDescriptor.GetValueByPreviousValue(this, PreviousAttributeValue);
                    if (Attribute == null)
                    {
                        // The placeholder value did not change here, so the registration that
                        // SetPreviousAttributeValue would perform did not happen. It is therefore
                        // done explicitly.
                        OwnerESpace.RegisterNamedReference(this, PreviousAttributeValue);
                    }
                    else
                    {
                        PreviousAttributeValue = null;
                        OnAfterRebind();
                    }
                }
            }
            if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
            {
                // Coercion runs on every import or merge refresh, including when no placeholder
                // was pending.
                AttributePropertyDescriptor.CoerceValueAndKeepPrevious(this);
            }
        }

        /// <summary>
        /// The Attribute, Value and a Metadata wrapper are the only properties listed.
        /// PreviousAttributeValue is not part of this collection.
        /// </summary>
        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                if (specificProperties == null)
                {
                    specificProperties = new List<IPropertyDescriptor>
                    {
                        AttributePropertyDescriptor,
                        ValuePropertyDescriptor,
                        new ChildrenWrapperPropertyDescriptor(MetadataCollectionMetadata.CollectionIndex, "Metadata")
                    };
                }
                return specificProperties;
            }
        }

        protected override List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                // Locks on the type so that concurrent first calls build a single list. Because
                // inheritedProperties is always empty here, the result is the specific properties
                // reordered by CustomizePropertiesOrder.
                lock (typeof(RecordLiteralField))
                {
                    if (inheritedProperties == null)
                    {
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

        /// <summary>
        /// Reports the ElementsMetadata feature when any metadata child's kind has a null feature
        /// or a feature other than ElementsMetadata. With no metadata children, nothing is
        /// reported.
        /// </summary>
        protected override void InnerAddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptor> addUsage)
        {
            base.InnerAddModelFeaturesUsages(addUsage);
            if (Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ModelFeatures.ModelFeatures.ElementsMetadata))
            {
                addUsage(ModelFeatures.ModelFeatures.ElementsMetadata, null);
            }
        }

        /// <summary>
        /// Its AddEntries contributes only the base class entries.
        /// </summary>
        private class RecordLiteralFieldScopeCache : AbstractObjectScopeCache
        {
            private RecordLiteralField Owner
            {
                get { return (RecordLiteralField)owner; }
            }

            public RecordLiteralFieldScopeCache(RecordLiteralField owner) : base(owner)
            {
            }

            protected override void AddEntries()
            {
                base.AddEntries();
            }
        }

        /// <summary>
        /// Owner exposes the owning object cast back to RecordLiteralField.
        /// </summary>
        private class RecordLiteralFieldScopeEntry : AbstractObjectScopeEntry
        {
            private RecordLiteralField Owner
            {
                get { return (RecordLiteralField)OwnerObject; }
            }

            public RecordLiteralFieldScopeEntry(ScopeEntry parent, AbstractObject context, RecordLiteralField owner) : base(parent, context, owner)
            {
            }
        }
    }
}
