/*
 * Implements an abstract event signature with three editable properties: Name, Description and
 * IsMandatory. Each property has a private field, raw static getter and setter delegates, and
 * metadata and a descriptor built once in the static constructor. Setters first normalise the
 * value and skip it if nothing changed. Under the write lock they then record an undo change,
 * write the field and raise OnPropertyUpdate. Property updates drive the reactions: a change to
 * IsMandatory clears the verify caches of the referring handlers, and input collection changes
 * resynchronise provider arguments. The same fields go through binary and undo serialisation, XML
 * load and save, and merging. Descriptor lists are cached lazily.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.ObjectKeys;
using ServiceStudio.Expressions;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.WeakReferences;
using ServiceStudio.Verify;
using ServiceStudio.Serialization;
using ServiceStudio.Model.Interfaces;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using ServiceStudio.Undo;
using BridaNia.RuntimeCommon;
using ServiceStudio.Merge;

namespace ServiceStudio.Model {

    /// <summary>
    /// Role for an event.
    /// </summary>
    public abstract partial class AbstractCustomEvent: AbstractActionSignature, IObjectWithDescription, IObjectWithWritableName {
        /// <summary>
        /// Subclasses name the collection that holds the event's inputs; OnAfterCollectionUpdate
        /// compares the updated collection against it by reference.
        /// </summary>
        protected abstract global::ServiceStudio.Model.CollectionMetadata InputCollectionMetadata { get; }
        /// <summary>
        /// A per-instance cache, built on the first read of Properties.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        /// <summary>
        /// These three lists are static, so a single copy is shared by every instance and every
        /// subclass.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        private static List<IPropertyDescriptor> propertyCollection;

        /// <summary>
        /// Any update to the input collection other than a child being created resynchronises the
        /// provider arguments. The cast requires the concrete subclass to implement ICustomEvent;
        /// otherwise it throws InvalidCastException.
        /// </summary>
        protected override void OnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason) {
            base.OnAfterCollectionUpdate(collection, reason);

            if (collection == InputCollectionMetadata && reason != UpdateReason.ChildCreated) {
                ArgumentUtils.SynchronizeProviderArguments<IInputParameter>((ICustomEvent)this);
            }
        }

        /// <summary>
        /// Validates if event we are trying to link to is a valid event parameter.
        /// </summary>
        public bool IsValidParameter {
            // Returns true with no check made.
            get { return true; }
        }

        /// <summary>
        /// Clears the top-level scope caches of every CustomEventHandler that refers to this event.
        /// </summary>
        public void InvalidateTopLevelScopeEntriesCachesOfPossibleReferers() {
            this.ReferersOfType<CustomEventHandler>().Apply(delegate(CustomEventHandler r){ r.InvalidateTopLevelScopeEntriesCaches(); });
        }

        protected override void InnerOnPropertyUpdate(PropertyMetadata metadata) {
            base.InnerOnPropertyUpdate(metadata);

            // It may be needed to validate handlers for this event. For example, if event is mandatory and gets marked as not mandatory, invalid handlers may need to be validated
            if (metadata == IsMandatoryPropertyMetadata)
            {
                this.ReferersOfType<CustomEventHandler>().Apply(delegate (CustomEventHandler r) { r.InvalidateSelfVerifyCache(); });
            }
        }

        public abstract AbstractCustomEventKind AbstractCustomEventKind { get; }

        /// <summary>
        /// The kind flows down a sealed chain: AbstractCustomEventKind becomes
        /// AbstractActionSignatureKind, which becomes AbstractObjectKind.
        /// </summary>
        public sealed override AbstractActionSignatureKind AbstractActionSignatureKind {
            get { return AbstractCustomEventKind; }
        }

        #region Name

        private string _name;

        /// <summary>
        /// The raw delegates read and write the field with no side effects. CreateChangeField uses
        /// them, so undo can restore a value without running SetName again.
        /// </summary>
        private static readonly Func<AbstractCustomEvent, string> _nameGetter;
        private static readonly Action<AbstractCustomEvent, string> _nameSetter;

        public static readonly PropertyMetadata NamePropertyMetadata;
        public static readonly NamePropertyDescriptor<AbstractCustomEvent> NamePropertyDescriptor;

        /// <summary>
        /// The name is normalised first, with empty strings fixed and new lines removed. Name
        /// clashes are resolved only for user edits; a merge keeps the foreign name as it is.
        /// Because the comparison comes after normalisation, a write that changes nothing produces
        /// no undo record and no update event.
        /// </summary>
        private void SetName(string value, SetReason reason) {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            if (reason == SetReason.PropertyChanged)
                value = AbstractObject.NameClash(this, value);

            if (_name != value)
            {
                EnterWriteLock();
                try
                {
                    // The before-change hook gets the old Name and the new value while the field
                    // still holds the old one. It is skipped when the owner eSpace sets
                    // SkipOnBeforeNameChange.
                    if (!OwnerESpace.SkipOnBeforeNameChange)
                        CallOnBeforeNameChange(Name, value, reason);

                    // The change is recorded before the field is assigned, while the getter still
                    // returns the old value.
                    Operations.CreateChangeField(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
                    _name = value;

                    OnPropertyUpdate(NamePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Name has no public setter; writes go through SetName, so name clash resolution applies.
        /// </summary>
        public sealed override string Name {
            get { return _name; }
        }

        public void SetName(string value) {
            SetName(value, SetReason.PropertyChanged);
        }

        #endregion

        #region Description

        private string _description;

        private static readonly Func<AbstractCustomEvent, string> _descriptionGetter;
        private static readonly Action<AbstractCustomEvent, string> _descriptionSetter;

        public static readonly PropertyMetadata DescriptionPropertyMetadata;
        public static readonly DescriptionPropertyDescriptor<AbstractCustomEvent> DescriptionPropertyDescriptor;

        /// <summary>
        /// Unlike Name, new lines are normalised rather than removed, so multi-line descriptions
        /// survive. No name clash check applies here.
        /// </summary>
        private void SetDescription(string value, SetReason reason) {
            value = StringUtils.FixEmptyStringAndNormalizeNewLines(value);
            if (_description != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _descriptionGetter, _descriptionSetter, DescriptionPropertyDescriptor.PropertyCSharpType);
                    _description = value;

                    OnPropertyUpdate(DescriptionPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        public string Description {
            get { return _description; }
            set { SetDescription(value, SetReason.PropertyChanged); }
        }

        #endregion

        #region IsMandatory

        private bool _isMandatory;

        private static readonly Func<AbstractCustomEvent, bool> _isMandatoryGetter;
        private static readonly Action<AbstractCustomEvent, bool> _isMandatorySetter;

        public static readonly PropertyMetadata IsMandatoryPropertyMetadata;
        public static readonly BooleanPropertyDescriptor<AbstractCustomEvent> IsMandatoryPropertyDescriptor;

        /// <summary>
        /// The boolean needs no normalisation; only a real change records undo and raises the
        /// update.
        /// </summary>
        private void SetIsMandatory(bool value, SetReason reason) {
            if (_isMandatory != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _isMandatoryGetter, _isMandatorySetter, IsMandatoryPropertyDescriptor.PropertyCSharpType);
                    _isMandatory = value;

                    OnPropertyUpdate(IsMandatoryPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        public bool IsMandatory {
            get { return _isMandatory; }
            set { SetIsMandatory(value, SetReason.PropertyChanged); }
        }

        #endregion

        /// <summary>
        /// Concatenates the base descriptors with the three declared here and copies them into an
        /// array, so later reads reuse the same array without enumerating again.
        /// </summary>
        public override IEnumerable<PropertyDescriptor> Properties {
            get {
                if (properties == null) {
                    properties = base.Properties.Concat(
                        NamePropertyDescriptor,
                        DescriptionPropertyDescriptor,
                        IsMandatoryPropertyDescriptor
                    ).ToArray();
                }
                return properties;
            }
        }

        /// <summary>
        /// Looks a descriptor up by its Name string and falls back to the base for any other name.
        /// </summary>
        public override PropertyDescriptor GetPropertyByName(string name) {
            if (name == NamePropertyDescriptor.Name)
            {
                return NamePropertyDescriptor;
            }
            if (name == DescriptionPropertyDescriptor.Name)
            {
                return DescriptionPropertyDescriptor;
            }
            if (name == IsMandatoryPropertyDescriptor.Name)
            {
                return IsMandatoryPropertyDescriptor;
            }
            return base.GetPropertyByName(name);
        }


        /// <summary>
        /// A description longer than 2000 characters produces a verify message through addMessage
        /// instead of an exception.
        /// </summary>
        protected override void ValidateProperties(Action<VerifyMessage> addMessage) {
            base.ValidateProperties(addMessage);

            DescriptionPropertyDescriptor.ValidateMaxLength(this, 2000, addMessage);
        }


        public bool IsMandatoryDefaultValue {
            get {
                return true;
            }
        }

        /// <summary>
        /// The raw field delegates are set first, then the metadata, then the descriptors. The
        /// descriptors read the metadata through lambdas such as o =&gt; NamePropertyMetadata. The
        /// default string "true" for IsMandatory matches IsMandatoryDefaultValue.
        /// </summary>
        static AbstractCustomEvent() {
            _nameGetter = obj => obj._name;
            _nameSetter = (obj, val) => obj._name = val;
            _descriptionGetter = obj => obj._description;
            _descriptionSetter = (obj, val) => obj._description = val;
            _isMandatoryGetter = obj => obj._isMandatory;
            _isMandatorySetter = (obj, val) => obj._isMandatory = val;

            NamePropertyMetadata = new PropertyMetadata("Name", "Name", true, string.Empty, false, false, false, false, false, true, false, false, false, false, false, true, false, false, null);
            DescriptionPropertyMetadata = new PropertyMetadata("Description", "Description", true, string.Empty, true, false, false, false, true, false, false, false, false, false, false, false, false, false, null);
            IsMandatoryPropertyMetadata = new PropertyMetadata("IsMandatory", "IsMandatory", true, "true", true, false, false, false, false, true, false, false, false, false, false, false, false, false, null);

            // These accessors go through the public members and SetName, so edits made through a
            // descriptor get normalisation, name clash resolution, undo and update events. The raw
            // delegates above skip all of these.
            Func<AbstractCustomEvent, string> getName = obj => obj.Name;
            Action<AbstractCustomEvent, string> setName = (obj, val) => obj.SetName(val);
            Func<AbstractCustomEvent, string> getDescription = obj => obj.Description;
            Action<AbstractCustomEvent, string> setDescription = (obj, val) => obj.Description = val;
            Func<AbstractCustomEvent, bool> getIsMandatory = obj => obj.IsMandatory;
            Action<AbstractCustomEvent, bool> setIsMandatory = (obj, val) => obj.IsMandatory = val;

            NamePropertyDescriptor = new NamePropertyDescriptor<AbstractCustomEvent>(
                new PropertyDescriptorInfo(PropertyType.Name, "Name", "Name", null, null, false, false, false, true, true, false, false, obj => null, null),
                o => NamePropertyMetadata, getName, setName);
            DescriptionPropertyDescriptor = new DescriptionPropertyDescriptor<AbstractCustomEvent>(
                new PropertyDescriptorInfo(PropertyType.Description, "Description", "Description", null, null, false, false, false, true, true, true, false, obj => null, null),
                o => DescriptionPropertyMetadata, getDescription, setDescription);
            // The descriptor's default value is taken from each object's IsMandatoryDefaultValue.
            IsMandatoryPropertyDescriptor = new BooleanPropertyDescriptor<AbstractCustomEvent>(
                new PropertyDescriptorInfo(PropertyType.Boolean, "IsMandatory", "Is Mandatory", null, null, false, false, false, true, true, false, false, obj => ((AbstractCustomEvent)obj).IsMandatoryDefaultValue, null),
                o => IsMandatoryPropertyMetadata, getIsMandatory, setIsMandatory);
        }

        /// <summary>
        /// A new object starts with the field false and the default true, so this sets IsMandatory
        /// to true through the setter, which records undo and raises the update. If the field is
        /// already true, nothing happens.
        /// </summary>
        private void InitializeDefaultValues() {
            if (!IsMandatory) {
                IsMandatory = IsMandatoryDefaultValue;
            }
        }

        /// <summary>
        /// Both construction steps run under one write lock. SetName(name) uses the PropertyChanged
        /// reason, so clash resolution applies to the initial name.
        /// </summary>
        protected AbstractCustomEvent(AbstractObject parent, string name) : base(parent) {
            EnterWriteLock();
            try {
                SetName(name);
                InitializeDefaultValues();
            } finally {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// The key-only constructor sets no name and applies no defaults.
        /// </summary>
        protected AbstractCustomEvent(ObjectKey key) : base(key) { }

        protected internal AbstractCustomEvent(AbstractObject parent, ObjectKey key, string name) : base(parent, key) {
            EnterWriteLock();
            try {
                SetName(name);
                InitializeDefaultValues();
            } finally {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Fields are read back in the order Serialize writes them: name, description, IsMandatory.
        /// </summary>
        protected AbstractCustomEvent(IUndoDeserializer reader) : base(reader) {
            reader.Read(out _name);
            reader.Read(out _description);
            reader.Read(out _isMandatory);
        }

        /// <summary>
        /// Each field is written only when the writer's ShouldSerialize allows it for that
        /// property's metadata.
        /// </summary>
        public override void Serialize(IBinarySerializer writer) {
            base.Serialize(writer);
            if (writer.ShouldSerialize(NamePropertyMetadata)) {
                writer.Write(_name);
            }
            if (writer.ShouldSerialize(DescriptionPropertyMetadata)) {
                writer.Write(_description);
            }
            if (writer.ShouldSerialize(IsMandatoryPropertyMetadata)) {
                writer.Write(_isMandatory);
            }
        }

        /// <summary>
        /// Loading writes the fields directly, bypassing the setters, so it does no normalisation,
        /// records no undo and raises no update events.
        /// </summary>
        public override void LoadPropertyAttributes(IObjectAttributeReader loader) {
            base.LoadPropertyAttributes(loader);
            _name = loader.GetString(NamePropertyMetadata);
            _description = loader.GetString(DescriptionPropertyMetadata);
            _isMandatory = loader.GetBoolean(IsMandatoryPropertyMetadata);
        }

        /// <summary>
        /// An attribute is saved only when ShouldSave approves it for this object and that
        /// property.
        /// </summary>
        public override void SavePropertyAttributes(IXmlSerializer saver) {
            base.SavePropertyAttributes(saver);
            if (saver.ShouldSave(this, NamePropertyMetadata)) {
                saver.AddAttribute(NamePropertyMetadata, _name);
            }
            if (saver.ShouldSave(this, DescriptionPropertyMetadata)) {
                saver.AddAttribute(DescriptionPropertyMetadata, _description);
            }
            if (saver.ShouldSave(this, IsMandatoryPropertyMetadata)) {
                saver.AddAttribute(IsMandatoryPropertyMetadata, _isMandatory);
            }
        }

        /// <summary>
        /// Raises OnPropertyUpdate for each of the three properties that wasSet reports, so the
        /// usual reactions run after a merge.
        /// </summary>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet) {
            base.CallEventsForMergedProperties(wasSet);
            if (wasSet(NamePropertyMetadata)) {
                OnPropertyUpdate(NamePropertyMetadata);
            }
            if (wasSet(DescriptionPropertyMetadata)) {
                OnPropertyUpdate(DescriptionPropertyMetadata);
            }
            if (wasSet(IsMandatoryPropertyMetadata)) {
                OnPropertyUpdate(IsMandatoryPropertyMetadata);
            }
        }

        /// <summary>
        /// For each property, a skip is added to skippedProperties for the caller; otherwise the
        /// foreign value is copied with SetReason.Merge, so the name is not renamed to resolve a
        /// clash. The cast requires the matched foreign object to be an AbstractCustomEvent.
        /// </summary>
        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties) {
            base.MergeRegularProperties(skippedProperties);
            AbstractCustomEvent foreign = (AbstractCustomEvent)Match.ForeignObject;
            if (Match.SkipProperty(NamePropertyMetadata)) {
                skippedProperties.Add(NamePropertyMetadata);
            } else {
                SetName(foreign.Name, SetReason.Merge);
            }
            if (Match.SkipProperty(DescriptionPropertyMetadata)) {
                skippedProperties.Add(DescriptionPropertyMetadata);
            } else {
                SetDescription(foreign.Description, SetReason.Merge);
            }
            if (Match.SkipProperty(IsMandatoryPropertyMetadata)) {
                skippedProperties.Add(IsMandatoryPropertyMetadata);
            } else {
                SetIsMandatory(foreign.IsMandatory, SetReason.Merge);
            }
        }

        /// <summary>
        /// Returns false, so this type does not treat the name as optional.
        /// </summary>
        bool IObjectWithWritableName.NameIsOptional {
            get {
                return false;
            }
        }

        PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor {
            get {
                return NamePropertyDescriptor;
            }
        }

        PropertyMetadata IObjectWithDescription.DescriptionPropertyMetadata {
            get { return DescriptionPropertyMetadata; }
        }

        /// <summary>
        /// The complete description is just Description, with nothing added.
        /// </summary>
        string IObjectWithDescription.CompleteDescription {
            get { return Description; }
        }

        /// <summary>
        /// A static list that is built once and shared by every subclass.
        /// </summary>
        protected override List<IPropertyDescriptor> SpecificPropertyCollection {
            get {
                if (specificProperties == null) {
                    specificProperties = new List<IPropertyDescriptor>() {
                        NamePropertyDescriptor,
                        DescriptionPropertyDescriptor,
                        IsMandatoryPropertyDescriptor
                    };
                }
                return specificProperties;
            }
        }

        /// <summary>
        /// The lock on the type guards the lazy building of the shared static lists.
        /// inheritedProperties is never filled here, so the result is the specific properties
        /// ordered by CustomizePropertiesOrder on the first call and then returned unchanged.
        /// </summary>
        protected override List<IPropertyDescriptor> PropertyCollection {
            get {
                // inheritedProperties is a static list
                lock (typeof(AbstractCustomEvent)) {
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

        /// <summary>
        /// Adds no scope entries beyond AbstractActionSignatureScopeCache.
        /// </summary>
        protected class AbstractCustomEventScopeCache : AbstractActionSignature.AbstractActionSignatureScopeCache {
            private AbstractCustomEvent Owner {
                get { return (AbstractCustomEvent)owner; }
            }


            public AbstractCustomEventScopeCache(AbstractCustomEvent owner) : base(owner) {}

            protected override void AddEntries() {
                base.AddEntries();
            }
        }

        protected class AbstractCustomEventScopeEntry : AbstractActionSignature.AbstractActionSignatureScopeEntry {
            private AbstractCustomEvent Owner {
                get { return (AbstractCustomEvent)OwnerObject; }
            }

            public AbstractCustomEventScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, AbstractCustomEvent owner) : base(parent, context, owner) { }
        }
    }
}
