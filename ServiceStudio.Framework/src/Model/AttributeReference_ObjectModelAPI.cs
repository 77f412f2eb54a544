/*
 * Generated half of AttributeReference. It stores one bound data source attribute, the previous
 * value that keeps that attribute's old name while the reference is unbound, a display order, a
 * visibility flag, and a Metadata child collection. The static constructor builds the field
 * delegates, the property metadata and the descriptors once for the whole class. Each public
 * setter goes through a private Set method that takes the write lock, calls the undo layer, writes
 * the field and raises a property update; the attribute setter also moves referer links and keeps
 * the previous value in step. Loading, undo reading and binary serialization read and write the
 * raw fields directly. Merge copies values from Match.ForeignObject, and InnerRefreshState and
 * Rebind later turn a leftover previous value back into a bound attribute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using C5;
using BridaNia.RuntimeCommon;
using ServiceStudio.Hashes;
using ServiceStudio.CopyPaste;
using ServiceStudio.Undo;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.DragDrop;
using ServiceStudio.Serialization;
using ServiceStudio.Import;
using ServiceStudio.Verify;
using ServiceStudio.ModelFeatures;
using BridaNia.MetaModel;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model;
using BridaNia.ObjectKeys;
using System.Diagnostics;
using BridaNia.Model.Implementation;
using ServiceStudio.Model;
using ServiceStudio.Merge;
using ServiceStudio.WeakReferences;
using C5;
using BridaNia.Model.Concurrency;
using IObject = ServiceStudio.Model.Interfaces.IObject;

#region Generated

namespace ServiceStudio.Model
{
    /// <summary>
    /// Do not change this class. This is auto-generated code.
    /// </summary>
    public sealed partial class AttributeReference : AbstractObject, IParent<AbstractMetadata>
    {
        /// <summary>
        /// The bound target, or null while the reference is unbound. After any non-null set through
        /// SetAttribute, _previousAttributeValue is null, so at most one of the two describes the
        /// target at a time.
        /// </summary>
        private IDataSourceAttribute _attribute;
        /// <summary>
        /// Holds the old name of a lost target. While non-null and set through
        /// SetPreviousAttributeValue, it is registered with OwnerESpace as a named reference so
        /// that a later rename can reach Rebind.
        /// </summary>
        private PreviousValue _previousAttributeValue;
        /// <summary>
        /// The raw value starts at 0, but new instances get int.MaxValue from
        /// InitializeDefaultValues. int.MaxValue is the value that OnAfterInit and ToString treat
        /// as not yet placed.
        /// </summary>
        private int _displayOrder;
        private bool _isVisible;
        /// <summary>
        /// Starts as the shared empty placeholder sequence. It is swapped for a real sequence on
        /// the first AddChild or when a load initializes the collection.
        /// </summary>
        private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();

        /// <summary>
        /// These delegates read and assign the raw fields, not the properties. Handing them to
        /// CreateChangeField therefore lets a field be restored without running the Set methods and
        /// their referer or registry bookkeeping.
        /// </summary>
        private static readonly Func<AttributeReference, IDataSourceAttribute> _attributeGetter;
        private static readonly Action<AttributeReference, IDataSourceAttribute> _attributeSetter;
        private static readonly Func<AttributeReference, PreviousValue> _previousAttributeValueGetter;
        private static readonly Action<AttributeReference, PreviousValue> _previousAttributeValueSetter;
        private static readonly Func<AttributeReference, int> _displayOrderGetter;
        private static readonly Action<AttributeReference, int> _displayOrderSetter;
        private static readonly Func<AttributeReference, bool> _isVisibleGetter;
        private static readonly Action<AttributeReference, bool> _isVisibleSetter;
        private static readonly Func<AttributeReference, ISSSequence<AbstractMetadata>> _metadataGetter;
        private static readonly Action<AttributeReference, ISSSequence<AbstractMetadata>> _metadataSetter;

        /// <summary>
        /// Metadata objects act as keys. Serialization checks them through ShouldSerialize and
        /// ShouldSave, merge and refresh test them through wasSet, and they are passed to
        /// OnPropertyUpdate to name the changed property.
        /// </summary>
        public static readonly ServiceStudio.Model.PropertyMetadata AttributePropertyMetadata;
        public static readonly ServiceStudio.Model.PropertyMetadata PreviousAttributeValuePropertyMetadata;
        public static readonly ServiceStudio.Model.PropertyMetadata DisplayOrderPropertyMetadata;
        public static readonly ServiceStudio.Model.PropertyMetadata IsVisiblePropertyMetadata;
        public static readonly CollectionMetadata MetadataCollectionMetadata;

        /// <summary>
        /// Descriptors expose the properties to property grids and validation. The Attribute
        /// descriptor refers by name, so it works together with the previous-value descriptor
        /// declared after it.
        /// </summary>
        public static readonly ReferedByNamePropertyDescriptor<AttributeReference, IDataSourceAttribute> AttributePropertyDescriptor;
        public static readonly PreviousValuePropertyDescriptor<AttributeReference> PreviousAttributeValuePropertyDescriptor;
        public static readonly IntegerPropertyDescriptor<AttributeReference> DisplayOrderPropertyDescriptor;
        public static readonly BooleanPropertyDescriptor<AttributeReference> IsVisiblePropertyDescriptor;

        /// <summary>
        /// Lazily built caches shared by every instance of the class. They are filled on first use
        /// by Properties, SpecificPropertyCollection and PropertyCollection.
        /// </summary>
        private static ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor[] properties;
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        private static List<IPropertyDescriptor> propertyCollection;

        /// <summary>
        /// Runs once per type. The order matters only where a constructor argument is an
        /// already-built object: the previous-value descriptor receives
        /// AttributePropertyDescriptor, so it has to come after it.
        /// </summary>
        static AttributeReference()
        {
            _attributeGetter = obj => obj._attribute;
            _attributeSetter = (obj, val) => obj._attribute = val;
            _previousAttributeValueGetter = obj => obj._previousAttributeValue;
            _previousAttributeValueSetter = (obj, val) => obj._previousAttributeValue = val;
            _displayOrderGetter = obj => obj._displayOrder;
            _displayOrderSetter = (obj, val) => obj._displayOrder = val;
            _isVisibleGetter = obj => obj._isVisible;
            _isVisibleSetter = (obj, val) => obj._isVisible = val;

            AttributePropertyMetadata = new ServiceStudio.Model.PropertyMetadata("Attribute", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
            PreviousAttributeValuePropertyMetadata = new ServiceStudio.Model.PropertyMetadata("PreviousAttributeValue", "", false, string.Empty, true, false, false, false, true, false, true, false, false, false, false, false, false, true, null);
            // The declared defaults "int.MaxValue" here and "true" for IsVisible below match
            // DisplayOrderDefaultValue and IsVisibleDefaultValue further down.
            DisplayOrderPropertyMetadata = new ServiceStudio.Model.PropertyMetadata("DisplayOrder", null, false, "int.MaxValue", true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);
            IsVisiblePropertyMetadata = new ServiceStudio.Model.PropertyMetadata("IsVisible", null, false, "true", true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);

            _metadataGetter = obj => obj._metadata;
            _metadataSetter = (obj, val) => obj._metadata = val;

            MetadataCollectionMetadata = new CollectionMetadata(CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);

            // Unlike the field delegates above, these go through the public properties. A
            // descriptor that writes through them therefore gets the full setter behavior,
            // including undo, referer links and update events.
            Func<AttributeReference, IDataSourceAttribute> getAttribute = obj => obj.Attribute;
            Action<AttributeReference, IDataSourceAttribute> setAttribute = (obj, val) => obj.Attribute = val;
            Func<AttributeReference, PreviousValue> getPreviousAttributeValue = obj => obj.PreviousAttributeValue;
            Action<AttributeReference, PreviousValue> setPreviousAttributeValue = (obj, val) => obj.PreviousAttributeValue = val;
            Func<AttributeReference, int> getDisplayOrder = obj => obj.DisplayOrder;
            Action<AttributeReference, int> setDisplayOrder = (obj, val) => obj.DisplayOrder = val;
            Func<AttributeReference, bool> getIsVisible = obj => obj.IsVisible;
            Action<AttributeReference, bool> setIsVisible = (obj, val) => obj.IsVisible = val;

            // Besides its own getter and setter, the Attribute descriptor receives the
            // previous-value getter and setter. This lets it read or replace the old name when it
            // resolves a value by name.
            AttributePropertyDescriptor = new ReferedByNamePropertyDescriptor<AttributeReference, IDataSourceAttribute>(
                new PropertyDescriptorInfo(PropertyType.ObjectReference, "Attribute", "Attribute", (string)null, (string)null, false, false, false, true, true, true, false, (IObject obj) => null, (ModelFeature)null),
                o => AttributePropertyMetadata, getAttribute, setAttribute, getPreviousAttributeValue, setPreviousAttributeValue);
            // AttributePropertyDescriptor is passed in as the linked reference property. Swapping
            // the order of these two statements would pass null here.
            PreviousAttributeValuePropertyDescriptor = new PreviousValuePropertyDescriptor<AttributeReference>(
                new PropertyDescriptorInfo(PropertyType.PreviousValue, "PreviousAttributeValue", "PreviousAttributeValue", (string)null, (string)null, true, false, false, false, false, false, false, (IObject obj) => null, (ModelFeature)null),
                o => PreviousAttributeValuePropertyMetadata, getPreviousAttributeValue, AttributePropertyDescriptor);
            // The default-value lambda reads DisplayOrderDefaultValue from the instance, which is
            // int.MaxValue. The IsVisible descriptor below does the same with true.
            DisplayOrderPropertyDescriptor = new IntegerPropertyDescriptor<AttributeReference>(
                new PropertyDescriptorInfo(PropertyType.Integer, "DisplayOrder", "DisplayOrder", (string)null, (string)null, false, false, false, false, false, false, false, (IObject obj) => ((AttributeReference)obj).DisplayOrderDefaultValue, (ModelFeature)null),
                o => DisplayOrderPropertyMetadata, getDisplayOrder, setDisplayOrder);
            IsVisiblePropertyDescriptor = new BooleanPropertyDescriptor<AttributeReference>(
                new PropertyDescriptorInfo(PropertyType.Boolean, "IsVisible", "IsVisible", (string)null, (string)null, false, false, false, false, false, false, false, (IObject obj) => ((AttributeReference)obj).IsVisibleDefaultValue, (ModelFeature)null),
                o => IsVisiblePropertyMetadata, getIsVisible, setIsVisible);
        }

        private void InitializeDefaultValues()
        {
            // The raw defaults (0 and false) are replaced with the declared defaults int.MaxValue
            // and true. A stored 0 or false is therefore indistinguishable from unset at this
            // point.
            if (DisplayOrder == 0)
            {
                // The assignment goes through the public setter, so CreateChangeField and
                // OnPropertyUpdate run just as they would for a later edit.
                DisplayOrder = DisplayOrderDefaultValue;
            }
            // A new object's _isVisible is false at this point, so this branch always runs for
            // objects built through the public constructor, and the flag becomes true.
            if (!IsVisible)
            {
                IsVisible = IsVisibleDefaultValue;
            }
        }

        /// <summary>
        /// Creates a AttributeReference added as a child of the received parent.
        /// </summary>
        public AttributeReference(DataSetOperations.AddSource parent) : this((IParent<AttributeReference>)parent)
        {
        }
        /// <summary>
        /// Creates a AttributeReference added as a child of the received parent.
        /// </summary>
        public AttributeReference(CalculatedAttribute parent) : this((IParent<AttributeReference>)parent)
        {
        }
        /// <summary>
        /// Creates a AttributeReference added as a child of the received parent.
        /// </summary>
        public AttributeReference(GroupByAttribute parent) : this((IParent<AttributeReference>)parent)
        {
        }
        /// <summary>
        /// Creates a AttributeReference added as a child of the received parent.
        /// </summary>
        public AttributeReference(AggregateAttribute parent) : this((IParent<AttributeReference>)parent)
        {
        }

        /// <summary>
        /// All four typed constructors land here. InitializeDefaultValues must run before
        /// OnAfterInit, because OnAfterInit in this class compares DisplayOrder with int.MaxValue
        /// to move a new reference to the end of the preview order. With the order reversed, that
        /// check would see 0 and skip the move. The finally block releases the write lock even if
        /// either step throws.
        /// </summary>
        public AttributeReference(IParent<AttributeReference> parent) : base(parent.AsAbstractObject)
        {
            // The placeholder is put in place before any code that might read Metadata runs.
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            EnterWriteLock();
            try
            {
                InitializeDefaultValues();
                OnAfterInit();
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        //  Called only by the loader (deserializer).
        /// </summary>
        private AttributeReference(ObjectKey key) : base(key)
        {
            // The collection starts as the shared empty sequence and is replaced by a real one
            // only when a child is first added or a load starts.
            _metadata = Collections.EmptySequence<AbstractMetadata>();
        }

        /// <summary>
        /// Called during Undo/Redo (deserialization)
        /// </summary>
        public AttributeReference(IUndoDeserializer reader) : base(reader)
        {
            // The field is given a value first, then overwritten by the read below. A null read is
            // caught after all reads finish.
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            // Fields are read in the same order Serialize writes them: attribute, previous value,
            // order, visibility, metadata.
            reader.Read(out _attribute);
            reader.Read(out _previousAttributeValue);
            reader.Read(out _displayOrder);
            reader.Read(out _isVisible);
            reader.Read(out _metadata);

            // This is necessary for the import process. Ideally, we want to always read collections when they are transmitted through
            // XML serialization/deserialization.
            // This is the way to fix that, presently trying to fix the import of messages.
            if (_metadata == null)
            {
                _metadata = Collections.EmptySequence<AbstractMetadata>();
            }
        }

        /// <summary>
        /// Returns the single shared Kind instance. Parent checks such as IsAllowedInKind therefore
        /// compare kinds by reference.
        /// </summary>
        public sealed override AbstractObjectKind AbstractObjectKind
        {
            get { return ServiceStudio.Model.AbstractObjectKind<AttributeReference.Kind>.Instance; }
        }

        /// <summary>
        /// Swaps the referer registration from the old target to the new one. When the attribute is
        /// cleared because its target was replaced, the old name is kept as a previous value so it
        /// can be rebound later.
        /// </summary>
        private void SetAttribute(IDataSourceAttribute value, SetReason reason)
        {
            // Setting the same target again is a no-op: no undo entry, no referer change and no
            // update event.
            if (_attribute != value)
            {
                EnterWriteLock();
                try
                {
                    // The old target is kept so its referer link can be dropped below, and so a
                    // ReferenceReplaced clear can build a PreviousValue from it.
                    IDataSourceAttribute oldAttribute = _attribute;
                    // The undo entry is recorded before the field changes, so undo restores the
                    // old reference.
                    ServiceStudio.Undo.Operations.CreateChangeField(this, _attributeGetter, _attributeSetter, AttributePropertyDescriptor.PropertyCSharpType);
                    _attribute = value;

                    if (_attribute != null)
                    {
                        // The new target learns of this referer before the old one forgets it. The
                        // != check above means the two are never the same object here.
                        _attribute.AsAbstractObject.AddReferer(this);
                    }
                    if (oldAttribute != null)
                    {
                        oldAttribute.AsAbstractObject.RemoveReferer(this);
                    }

                    // Clearing to null and setting a value affect the previous value differently.
                    // The two branches below keep the invariant that a bound attribute and a
                    // previous value are not both set.
                    if (value == null)
                    {
                        // Only a replacement on a live object records a previous value. An
                        // explicit clear to null keeps whatever previous value already exists.
                        if (reason == SetReason.ReferenceReplaced && !IsZombie)
                        {
                            PreviousAttributeValue = new PreviousValue(this, oldAttribute);
                        }
                    }
                    else
                    {
                        // A bound attribute and a previous value never coexist after a non-null
                        // set.
                        PreviousAttributeValue = null;
                    }
                    // The update is raised only after both the attribute and any previous-value
                    // change are done, so listeners see a settled state.
                    OnPropertyUpdate(AttributePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Keeps the eSpace named-reference registry in step with the field: the old value is
        /// unregistered and the new one registered, so a rename can find this object through
        /// Rebind.
        /// </summary>
        private void SetPreviousAttributeValue(PreviousValue value, SetReason reason)
        {
            // Identity, not equality, decides here. A new PreviousValue carrying the same name
            // still replaces and re-registers the old one.
            if (!ReferenceEquals(_previousAttributeValue, value))
            {
                EnterWriteLock();
                try
                {
                    if (_previousAttributeValue != null)
                    {
                        // The old value is unregistered before the field changes, because the
                        // registry call needs the value that was registered.
                        OwnerESpace.UnregisterNamedReference(this, _previousAttributeValue);
                    }
                    ServiceStudio.Undo.Operations.CreateChangeField(this, _previousAttributeValueGetter, _previousAttributeValueSetter, PreviousAttributeValuePropertyDescriptor.PropertyCSharpType);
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
        /// This follows the same pattern as the other setters: an early return when unchanged, then
        /// lock, undo entry, field write and update event, with the lock released in finally.
        /// </summary>
        private void SetDisplayOrder(int value, SetReason reason)
        {
            if (_displayOrder != value)
            {
                EnterWriteLock();
                try
                {
                    // The undo layer is called before the field is written, so it sees the old
                    // order.
                    ServiceStudio.Undo.Operations.CreateChangeField(this, _displayOrderGetter, _displayOrderSetter, DisplayOrderPropertyDescriptor.PropertyCSharpType);
                    _displayOrder = value;
                    OnPropertyUpdate(DisplayOrderPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// This is the same pattern for visibility. RefreshState in the other part of the class
        /// reacts to this property and tells the parent table operation to rebuild its views.
        /// </summary>
        private void SetIsVisible(bool value, SetReason reason)
        {
            if (_isVisible != value)
            {
                EnterWriteLock();
                try
                {
                    // Like the order setter, this calls the undo layer while the old flag is still
                    // in the field.
                    ServiceStudio.Undo.Operations.CreateChangeField(this, _isVisibleGetter, _isVisibleSetter, IsVisiblePropertyDescriptor.PropertyCSharpType);
                    _isVisible = value;
                    OnPropertyUpdate(IsVisiblePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// The public setter passes PropertyChanged. Clearing Attribute to null this way therefore
        /// leaves any existing previous value untouched, since only ReferenceReplaced creates one.
        /// </summary>
        public IDataSourceAttribute Attribute
        {
            get { return _attribute; }
            set { SetAttribute(value, SetReason.PropertyChanged); }
        }

        /// <summary>
        /// The setter is private, so the previous value changes only through SetAttribute, Rebind,
        /// merge and InnerRefreshState in this class.
        /// </summary>
        public PreviousValue PreviousAttributeValue
        {
            get { return _previousAttributeValue; }
            private set { SetPreviousAttributeValue(value, SetReason.PropertyChanged); }
        }

        public int DisplayOrder
        {
            get { return _displayOrder; }
            set { SetDisplayOrder(value, SetReason.PropertyChanged); }
        }

        public bool IsVisible
        {
            get { return _isVisible; }
            set { SetIsVisible(value, SetReason.PropertyChanged); }
        }

        /// <summary>
        /// The name is resolved in a fixed order: the bound attribute's name as used in this
        /// reference, then the stored previous name, then the parent's name, then the base name,
        /// and finally "Unknown". For example, a broken reference whose previous name-in-reference
        /// is "Total" returns "Total" even while its parent is named "Calc1".
        /// </summary>
        public sealed override string Name
        {
            get
            {
                if (Attribute != null)
                {
                    return Attribute.AsAbstractObject.GetNameUsedInReference(this);
                }
                if (PreviousAttributeValue != null)
                {
                    return PreviousAttributeValue.PreviousNameUsedInReference;
                }

                var parent = GetParent();
                if (parent != null)
                {
                    // Kinds with extended names have their name fixed before use. An empty result
                    // falls back to the base name, and with no parent at all the name is
                    // "Unknown".
                    string parentName = parent.AbstractObjectKind.HasExtendedName ? StringUtils.FixName(parent.Name, false) : parent.Name;
                    if (!StringUtils.IsEmpty(parentName))
                    {
                        return parentName;
                    }
                    return base.Name;
                }
                return "Unknown";
            }
        }

        /// <summary>
        /// The constructors accept only IParent&lt;AttributeReference&gt; parents, so the cast
        /// matches the objects they build.
        /// </summary>
        public IParent<AttributeReference> Parent
        {
            get { return (IParent<AttributeReference>)GetParent(); }
        }

        /// <summary>
        /// Passes the typed parent and this object so the action can dispatch on
        /// AttributeReference.
        /// </summary>
        public sealed override void Execute(ParentDependentAction action)
        {
            action.Execute<AttributeReference>(Parent, this);
        }

        [DebuggerNonUserCode]
        public sealed override void Accept(Visitor visitor)
        {
            visitor.Visit(this);
        }

        [DebuggerNonUserCode]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
        {
            return visitor.OnEnter(this);
        }

        [DebuggerNonUserCode]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
        {
            visitor.OnExit(this);
        }

        /// <summary>
        /// Only the Attribute descriptor is listed as affecting the display name, and Name consults
        /// Attribute first.
        /// </summary>
        public sealed override IEnumerable<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> PropertiesThatAffectDisplayName
        {
            get
            {
                yield return AttributePropertyDescriptor;
            }
        }

        /// <summary>
        /// This list includes PreviousAttributeValue, unlike Kind.Properties and
        /// SpecificPropertyCollection, which leave it out.
        /// </summary>
        public override IEnumerable<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> Properties
        {
            get
            {
                if (properties == null)
                {
                    // Built lazily once and shared by every instance: the base descriptors come
                    // first, then this class's four.
                    properties = BridaNia.RuntimeCommon.CollectionsExtensions.Concat(base.Properties, new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor[] { AttributePropertyDescriptor, PreviousAttributeValuePropertyDescriptor, DisplayOrderPropertyDescriptor, IsVisiblePropertyDescriptor }).ToArray();
                }
                return properties;
            }
        }

        /// <summary>
        /// Names are compared with ordinary string equality against the four descriptor names.
        /// Anything else is passed to the base class.
        /// </summary>
        public override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name)
        {
            if (name == AttributePropertyDescriptor.Name)
            {
                return AttributePropertyDescriptor;
            }
            if (name == PreviousAttributeValuePropertyDescriptor.Name)
            {
                return PreviousAttributeValuePropertyDescriptor;
            }
            if (name == DisplayOrderPropertyDescriptor.Name)
            {
                return DisplayOrderPropertyDescriptor;
            }
            if (name == IsVisiblePropertyDescriptor.Name)
            {
                return IsVisiblePropertyDescriptor;
            }
            return base.GetPropertyByName(name);
        }

        protected override void ValidateProperties(Action<VerifyMessage> addMessage)
        {
            base.ValidateProperties(addMessage);

            // A previous value with no bound attribute means the reference is broken. The message
            // names the attribute that went missing by its old name.
            if (PreviousAttributeValue != null && PropertyIsUserVisible(AttributePropertyDescriptor))
            {
                // Debug check that a broken reference has no bound attribute, which SetAttribute's
                // clearing of the previous value is meant to ensure.
                DebugExtensions.MustNotBeSet(Attribute);
                // The message arguments are the property's display name and the old name as it
                // appeared in this reference.
                addMessage(new VerifyMessage(this, AttributePropertyDescriptor, VerifyMessageId.InvalidOptionalPropertyValue_PropertyIn_WithPrevious, new string[] { AttributePropertyDescriptor.GetDisplayName(this), PreviousAttributeValue.PreviousNameUsedInReference }));
            }
        }

        /// <summary>
        /// The setter is private and compares by reference. The undo call here has no type
        /// argument, unlike the property setters.
        /// </summary>
        public ISSSequence<AbstractMetadata> Metadata
        {
            get { return _metadata; }
            private set
            {
                if (_metadata != value)
                {
                    ServiceStudio.Undo.Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
                    _metadata = value;
                }
            }
        }

        /// <summary>
        /// Runs after the base merge of sequence order. It merges child order only, not child
        /// content.
        /// </summary>
        internal override void MergeSequencesOrder()
        {
            base.MergeSequencesOrder();

            // The match's foreign object is cast to this class. Merging pairs objects of the same
            // kind.
            AttributeReference foreign = (AttributeReference)Match.ForeignObject;

            // The metadata order is merged from the foreign copy only when that property is not
            // skipped. Views are notified only when the order actually changed.
            if (!Match.SkipProperty(CollectionIndex.Metadata) && this.Metadata != null && this.Metadata.MergeOrderWith(foreign.Metadata))
            {
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
            }
        }

        /// <summary>
        /// The text resources collection comes first, then metadata. Kind.Children lists only the
        /// metadata collection.
        /// </summary>
        public sealed override IEnumerable<CollectionMetadata> ChildCollections
        {
            get
            {
                yield return AbstractObject.TextResourcesCollectionMetadata;
                yield return MetadataCollectionMetadata;
            }
        }

        /// <summary>
        /// The check runs both ways: the collection accepts only metadata kinds, and that kind must
        /// also accept this object as its parent.
        /// </summary>
        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
        {
            if (collectionIndex == CollectionIndex.Metadata)
            {
                return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
            }
            return base.AcceptsKindInCollection(collectionIndex, childKind);
        }

        /// <summary>
        /// The result can be the empty read-only placeholder when no child has been added or loaded
        /// yet.
        /// </summary>
        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
        {
            if (collectionIndex == CollectionIndex.Metadata)
            {
                return _metadata;
            }
            return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
        }

        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
        {
            if (collectionIndex == CollectionIndex.Metadata)
            {
                // Before load, the collection must still be the read-only placeholder. When the
                // feature is on, it may instead be a collection that is allowed to hold system
                // objects.
                if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                {
                    DebugExtensions.MustBeTrue(_metadata.IsReadOnly);
                }
                else
                {
                    DebugExtensions.MustBeTrue(_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects());
                }

                // With nothing preloaded, a sized sequence is simply created.
                if (Collections.IsEmpty<AbstractMetadata>(_metadata))
                {
                    _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                    return;
                }

                // Whatever is already present must be system-structure metadata. It is carried
                // over into the new sequence, which is sized to hold both the loaded and the
                // existing children.
                DebugExtensions.MustBeTrue(_metadata.All(x => x.FromSystemStructure));
                // For example, with 2 system metadata already present and a capacity of 5 from the
                // loader, the new sequence is sized 7. The two existing children are added first.
                ISSSequence<AbstractMetadata> systemMetadata = _metadata;
                _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + systemMetadata.Count);
                ((C5.IExtensible<AbstractMetadata>)_metadata).AddAll(systemMetadata);
                return;
            }
            base.InitializeCollectionDuringLoad(collectionIndex, capacity);
        }

        /// <summary>
        /// Collections.IsEmpty is used rather than Count, so the placeholder sequence counts as
        /// empty too.
        /// </summary>
        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
        {
            if (collectionIndex == CollectionIndex.Metadata)
            {
                return Collections.IsEmpty<AbstractMetadata>(this.Metadata);
            }
            return base.ChildCollectionIsEmpty(collectionIndex);
        }

        /// <summary>
        /// Both the sequence swap and the add happen inside DoModelChangeAffectingScopeCaches, with
        /// isLazyLoading passed through. AndCheckResult checks that Add reported success.
        /// OnAfterChildAdded runs before the collection update event.
        /// </summary>
        void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                // The placeholder is swapped for a real sequence before the first add.
                this.Metadata = Collections.Initialize<AbstractMetadata>(this.Metadata, this, MetadataCollectionMetadata, null);
                DebugExtensions.AndCheckResult(((C5.IList<AbstractMetadata>)this.Metadata).Add(child));
            });
            OnAfterChildAdded(child);
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
        }

        void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
        {
            // The index is taken before removal because OnAfterChildRemoved needs the child's
            // former position.
            int indexInParent = DebugExtensions.AndCheckResult(((C5.IList<AbstractMetadata>)this.Metadata).IndexOf(child));
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
            {
                ((C5.IList<AbstractMetadata>)this.Metadata).RemoveAt(indexInParent);
            });
            // On removal the collection update is raised first and OnAfterChildRemoved second, the
            // reverse of AddChild. The other part of the class expects OnStartingToDelete to run
            // before OnAfterChildRemoved.
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
            OnAfterChildRemoved(child, indexInParent);
        }

        /// <summary>
        /// An update inside a metadata child is passed on as a ChildUpdated collection event, along
        /// with the change that started it.
        /// </summary>
        void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        /// <summary>
        /// There is only one child collection, so the child argument is not needed to pick it.
        /// </summary>
        CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
        {
            return MetadataCollectionMetadata;
        }

        ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child)
        {
            return this.Metadata;
        }

        /// <summary>
        /// Every metadata kind maps to the Metadata collection; other kinds fall through to the
        /// base class.
        /// </summary>
        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
        {
            if (kind is AbstractMetadataKind)
            {
                return MetadataCollectionMetadata;
            }
            return base.GetChildCollectionMetadataForKind(kind);
        }

        /// <summary>
        /// int.MaxValue means that no position has been assigned yet.
        /// </summary>
        public int DisplayOrderDefaultValue
        {
            get { return int.MaxValue; }
        }

        public bool IsVisibleDefaultValue
        {
            get { return true; }
        }

        /// <summary>
        /// Each part is written only when the writer asks for it, in the order attribute, previous
        /// value, order, visibility, metadata. The undo deserializing constructor reads in that
        /// same order.
        /// </summary>
        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);

            if (writer.ShouldSerialize(AttributePropertyMetadata))
            {
                writer.Write(_attribute);
            }
            if (writer.ShouldSerialize(PreviousAttributeValuePropertyMetadata))
            {
                writer.Write(_previousAttributeValue);
            }
            if (writer.ShouldSerialize(DisplayOrderPropertyMetadata))
            {
                writer.Write(_displayOrder);
            }
            if (writer.ShouldSerialize(IsVisiblePropertyMetadata))
            {
                writer.Write(_isVisible);
            }
            if (writer.ShouldSerialize(MetadataCollectionMetadata))
            {
                writer.Write(this.Metadata);
            }
        }

        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);

            // Load takes raw fields and bypasses the setters, so no undo entries, referer links or
            // named-reference registrations are made here. InnerRefreshState settles the reference
            // afterwards.
            _attribute = loader.LoadReference<IDataSourceAttribute>(this, AttributePropertyMetadata); 
            _previousAttributeValue = loader.GetPreviousValue(PreviousAttributeValuePropertyMetadata);
            _displayOrder = loader.GetInteger(DisplayOrderPropertyMetadata);
            _isVisible = loader.GetBoolean(IsVisiblePropertyMetadata);
        }

        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);

            if (saver.ShouldSave(this, AttributePropertyMetadata))
            {
                // Both the attribute metadata and the previous-value metadata are passed, together
                // with the target object or null when unbound.
                saver.SaveReference(this, AttributePropertyMetadata, PreviousAttributeValuePropertyMetadata, _attribute == null? null : _attribute.AsAbstractObject);
            }
            if (saver.ShouldSave(this, PreviousAttributeValuePropertyMetadata))
            {
                // A previous value is written to XML only while the reference is unbound, so a
                // bound attribute never saves a stale old name.
                if (_previousAttributeValue != null && _attribute == null)
                {
                    saver.AddAttribute(PreviousAttributeValuePropertyMetadata, _previousAttributeValue);
                }
            }
            // Order and visibility are written as plain attributes whenever the saver asks for
            // them.
            if (saver.ShouldSave(this, DisplayOrderPropertyMetadata))
            {
                saver.AddAttribute(DisplayOrderPropertyMetadata, _displayOrder);
            }
            if (saver.ShouldSave(this, IsVisiblePropertyMetadata))
            {
                saver.AddAttribute(IsVisiblePropertyMetadata, _isVisible);
            }
        }

        /// <summary>
        /// Metadata children are read only when the loader selects that collection. They arrive
        /// through AddChild or the collection initialized during load.
        /// </summary>
        protected override void InnerLoadChildren(IXmlDeserializer loader)
        {
            base.InnerLoadChildren(loader);
            if (loader.ShouldLoad(MetadataCollectionMetadata))
            {
                loader.LoadChildren(this, AttributeReference.MetadataCollectionMetadata.CollectionIndex);
            }
        }

        public override void SaveChildren(IXmlSerializer saver)
        {
            base.SaveChildren(saver);

            // Metadata children are written with the current Count of the collection.
            if (saver.ShouldSave(this, MetadataCollectionMetadata))
            {
                saver.SaveChildren(this, MetadataCollectionMetadata, this.Metadata, this.Metadata.Count);
            }
        }

        public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
        {
            base.ReplaceReferences(previousObject, newObject);

            // Passing ReferenceReplaced makes SetAttribute keep the old name when newObject is not
            // an IDataSourceAttribute, because the cast then yields null.
            if (_attribute != null && _attribute.AsAbstractObject == previousObject)
            {          
                // A target of any other type casts to null, which takes the clearing path in
                // SetAttribute.
                IDataSourceAttribute newReference = newObject as IDataSourceAttribute;
                SetAttribute(newReference, SetReason.ReferenceReplaced);
            }
        }

        public override void CleanupReferences(AbstractObject previousObject)
        {
            base.CleanupReferences(previousObject);

            // Runs only while changes are untracked: the field is cleared directly, with no undo
            // entry and no referer bookkeeping.
            DebugExtensions.MustBeFalse(OwnerESpace.TrackChanges);

            if (_attribute != null && _attribute.AsAbstractObject == previousObject)
            {
                _attribute = null;
            }
        }

        /// <summary>
        /// The base objects come first. Only a bound attribute adds an entry; a previous value is a
        /// name, not an object, so it adds nothing.
        /// </summary>
        public override IEnumerable<AbstractObject> ReferedObjects
        {
            get
            {
                foreach (var refObj in base.ReferedObjects)
                {
                    yield return refObj;
                }

                if (_attribute != null) yield return _attribute.AsAbstractObject;
            }
        }

        /// <summary>
        /// Called when an object is renamed. It rebinds only when the new name matches the stored
        /// previous name, ignoring case, and the name used in the reference matches too. The target
        /// must also be a valid value for Attribute. The result is false when a matching name could
        /// not be bound.
        /// </summary>
        bool IObjectWithPropertiesReferedByName.Rebind(IReferedByName renamedObj)
        {
            // This starts as true: a rename that has nothing to do with this reference's previous
            // name leaves the result true.
            bool everythingWasResolved = true;

            // This is the renamed object's name as seen from this reference. It is compared with
            // the stored name-in-reference below.
            string nameUsedInReferenceValue = renamedObj.AsAbstractObject.GetNameUsedInReference(this);

            // The full names must match ignoring case. For example, a previous name "Total"
            // matches a renamed object now called "total".
            bool isComputingPreviousName = PreviousAttributeValue != null && StringUtils.EqualsIgnoreCase(renamedObj.AsAbstractObject.Name, PreviousAttributeValue.PreviousName);
            if (isComputingPreviousName)
            {
                var attribute = renamedObj as IDataSourceAttribute;
                // A name match on an object that is not a data source attribute cannot be bound,
                // so it is reported as unresolved.
                if (attribute == null)
                {
                    everythingWasResolved = false;
                }
                else if (StringUtils.EqualsIgnoreCase(nameUsedInReferenceValue, PreviousAttributeValue.PreviousNameUsedInReference) && AttributePropertyDescriptor.IsValid(this, renamedObj) && IsValidValueForPropertyRebind(AttributePropertyDescriptor, renamedObj))
                {
                    // This goes through the public setter, so the referer link is added and an
                    // undo entry and update event follow.
                    Attribute = attribute;
                    // This clears the previous value explicitly; setting Attribute to a non-null
                    // value already does the same.
                    PreviousAttributeValue = null;
                }
                else
                {
                    everythingWasResolved = false;
                }
            }
            return everythingWasResolved;
        }

        /// <summary>
        /// Yields nothing while bound, or the single previous name while unbound.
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

        /// <summary>
        /// Runs after the raw merge. It raises one property update for each property the merge
        /// reports as set.
        /// </summary>
        protected override void CallEventsForMergedProperties(Func<ServiceStudio.Model.PropertyMetadata, bool> wasSet)
        {
            base.CallEventsForMergedProperties(wasSet);

            if (wasSet(AttributePropertyMetadata))
            {
                OnPropertyUpdate(AttributePropertyMetadata);
            }
            if (wasSet(PreviousAttributeValuePropertyMetadata))
            {
                OnPropertyUpdate(PreviousAttributeValuePropertyMetadata);
            }
            if (wasSet(DisplayOrderPropertyMetadata))
            {
                OnPropertyUpdate(DisplayOrderPropertyMetadata);
            }
            if (wasSet(IsVisiblePropertyMetadata))
            {
                OnPropertyUpdate(IsVisiblePropertyMetadata);
            }
        }

        /// <summary>
        /// The properties are merged in the order previous value, attribute, order, visibility.
        /// Each skipped property is added to skippedProperties instead of being copied.
        /// </summary>
        internal override void MergeRegularProperties(System.Collections.Generic.HashSet<ServiceStudio.Model.PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);

            AttributeReference foreign = (AttributeReference)this.Match.ForeignObject;

            if (Match.SkipProperty(PreviousAttributeValuePropertyMetadata))
            {
                skippedProperties.Add(PreviousAttributeValuePropertyMetadata);
            }
            else
            {
                // The previous value is merged before the attribute, because SetAttribute with a
                // non-null value clears it again.
                SetPreviousAttributeValue(foreign.PreviousAttributeValue, SetReason.Merge);
            }
            if (Match.SkipProperty(AttributePropertyMetadata))
            {
                skippedProperties.Add(AttributePropertyMetadata);
            }
            else
            {
                // The foreign target is mapped to its local counterpart through the match tree. A
                // foreign null stays null.
                IDataSourceAttribute value = foreign.Attribute == null ? null : (IDataSourceAttribute)MatchTree.ForeignToLocal(foreign.Attribute.AsAbstractObject);

                // A foreign attribute whose local counterpart is missing or deleted becomes null.
                // Its name is kept as the previous value, so the reference can be rebound later.
                if (value != null && value.AsAbstractObject.IsZombie)
                {
                    value = null;
                }

                // For example, if the foreign copy points at attribute X and X has no live local
                // counterpart, value is null here. A previous value is built from X, and
                // SetAttribute with Merge then leaves it in place because only ReferenceReplaced
                // replaces it on null.
                if (value == null && foreign.Attribute != null)
                {
                    PreviousAttributeValue = new PreviousValue(this, foreign.Attribute);
                } 

                SetAttribute(value, SetReason.Merge);
            }
            if (Match.SkipProperty(DisplayOrderPropertyMetadata))
            {
                skippedProperties.Add(DisplayOrderPropertyMetadata);
            }
            else
            {
                // Order and visibility are copied as plain values through their setters, with the
                // Merge reason.
                SetDisplayOrder(foreign.DisplayOrder, SetReason.Merge);
            }
            if (Match.SkipProperty(IsVisiblePropertyMetadata))
            {
                skippedProperties.Add(IsVisiblePropertyMetadata);
            }
            else
            {
                SetIsVisible(foreign.IsVisible, SetReason.Merge);
            }
        }

        /// <summary>
        /// A new scope entry is created on every call, tied to the given parent and context.
        /// </summary>
        public sealed override ServiceStudio.Scope.ScopeEntry AsScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context)
        {
            return new AttributeReferenceScopeEntry(parent, context, this);
        }

        protected override ScopeCache CreateTopLevelScopeEntriesCache()
        {
            // The cache adds no entries of its own beyond the base ones.
            return new AttributeReferenceScopeCache(this);
        }

        protected override void InnerRefreshState(RefreshReason reason, Func<ServiceStudio.Model.PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            base.InnerRefreshState(reason, wasSet, additionalDataGetter);

            if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
            {
                // After import or merge, a reference that has a previous value is settled. A valid
                // bound attribute wins. Otherwise it looks for an attribute by the old name and,
                // if none is found, registers for a rename so it can be rebound later.
                if (PreviousAttributeValue != null && !IsZombie)
                {
                    if (Attribute != null && AttributePropertyDescriptor.IsValid(this, Attribute))
                    {
                        PreviousAttributeValue = null;
                    }
                    else
                    {
                        Attribute = AttributePropertyDescriptor.GetValueByPreviousValue(this, PreviousAttributeValue);
                        if (Attribute == null)
                        {
                            // Registration lets a later rename of a matching attribute reach
                            // Rebind, which can bind it then.
                            OwnerESpace.RegisterNamedReference(this, PreviousAttributeValue);
                        }
                        else
                        {
                            PreviousAttributeValue = null;
                        }
                    }
                }
            }
            // This runs after any previous value has been settled, for the same two refresh
            // reasons, so the coercion sees the final attribute.
            if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
            {
                AttributePropertyDescriptor.CoerceValueAndKeepPrevious(this);
            }
        }

        /// <summary>
        /// Only IIntermediateObject maps to the Metadata collection. Any other type is handed to
        /// CheckIfTypeIsInTypesForESpaceElementSelector and yields nothing.
        /// </summary>
        [DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
        {
            if (typeof(Type) == typeof(IIntermediateObject))
            {
                yield return AttributeReference.MetadataCollectionMetadata;
            }
            else
            {
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }

        [DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
        {
            if (typeof(Type) == typeof(IIntermediateObject))
            {
                yield return AttributeReference.MetadataCollectionMetadata;
            }
            else
            {
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }
        /// <summary>
        /// Built once and shared. It lists Attribute, DisplayOrder, IsVisible and a wrapper over
        /// the Metadata children, and leaves out PreviousAttributeValue, as Kind.Properties does.
        /// </summary>
        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                if (specificProperties == null)
                {
                    specificProperties = new List<IPropertyDescriptor>() { AttributePropertyDescriptor, DisplayOrderPropertyDescriptor, IsVisiblePropertyDescriptor, new ServiceStudio.Model.PropertyDescriptors.ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata, "Metadata") };
                }

                return specificProperties;
            }
        }

        protected override List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                // This is a class-wide lock because the cached list is static and shared across
                // threads.
                lock (typeof(AttributeReference))
                {
                    if (inheritedProperties == null)
                    {
                        inheritedProperties = new List<IPropertyDescriptor>();
                    }


                    // Built once: inherited descriptors first, then the specific ones, then
                    // reordered by CustomizePropertiesOrder. In this code inheritedProperties is
                    // only ever created empty.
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

        protected override void InnerAddModelFeaturesUsages(Action<ModelFeature, ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> addUsage)
        {
            base.InnerAddModelFeaturesUsages(addUsage);

            // Any metadata child whose kind is not the ElementsMetadata feature marks this object
            // as using that feature.
            if (this.Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null ||
                                      c.AbstractObjectKind.ModelFeature != ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata))
            {
                // The usage is recorded against the object as a whole, so no property descriptor
                // is passed.
                addUsage(ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata, null);
            }
        }
    }
}
#endregion
