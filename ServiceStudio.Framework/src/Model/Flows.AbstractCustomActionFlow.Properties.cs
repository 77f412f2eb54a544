/*
 * Links an action flow defined by a plugin-supplied custom object descriptor to the plugin
 * integration interfaces and to the generic model machinery. Name, description and implementation
 * key live in private fields and are changed through private setters. Each setter takes the write
 * lock, records a field change, assigns the field and raises a property update. Input and output
 * parameters are created through factory methods that check the descriptor, while the generic
 * parameter-provider interface refuses additions. Four child collections are dispatched by index
 * in matching switch statements for loading, lookup, kind acceptance and emptiness, and custom
 * property children are added or removed through IParent with scope-cache-aware changes followed
 * by notifications.
 */
using System;
using System.Collections.Generic;
using System.Linq;


using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;

using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.Variables;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using PluginsAPI = ServiceStudio.PluginAPI.Model;
using PluginsIntegrationAPI = ServiceStudio.PluginAPI.Model.Integration;
using PluginsDragDropAPI = ServiceStudio.PluginAPI.DragDrop;
using PluginsCommandsAPI = ServiceStudio.PluginAPI.Commands;
using CollectionIndex = BridaNia.Model.Implementation.CollectionIndex;
using AbstractCustomObjectDescriptor = BridaNia.Model.Plugins.AbstractCustomObjectDescriptor;


namespace ServiceStudio.Model {
public static partial class Flows {
    public abstract partial class AbstractCustomActionFlow : AbstractStandaloneActionFlow, PluginsIntegrationAPI.ICustomActionFlow, ICustomObject, IInputParametersProvider, IObjectWithExtendedProperties, IParent<CustomProperty>
    {
        /// <summary>
        /// Each concrete subclass supplies its kind here; the sealed
        /// AbstractStandaloneActionFlowKind override further down returns this value, so subclasses
        /// cannot give the base kind a different answer.
        /// </summary>
        public abstract global::ServiceStudio.Model.Flows.AbstractCustomActionFlowKind AbstractCustomActionFlowKind { get; }
        private string _name;
        private string _description;
        private Guid _customObjectImplKey;
        /// <summary>
        /// Cache for the Properties getter; it stays null until the first read and then holds a
        /// fixed array.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        IEnumerable<IInputParameter> IArgumentParametersProvider<IInputParameter>.Parameters { get { return InputParameters.Cast<IInputParameter>(); } }
        /// <summary>
        /// Parameters cannot be added through the generic provider: MayAddNewParameter reports
        /// false and AddNewParameter throws, so inputs have to come from CreateActionInput with a
        /// matching descriptor.
        /// </summary>
        bool IInputOrReferenceParametersProvider<IInputParameter>.MayAddNewParameter { get { return false; } }
        AbstractObjectKind IInputOrReferenceParametersProvider<IInputParameter>.ParametersKind { get { return CustomActionInput.Kind.Instance; } }
        IInputParameter IInputOrReferenceParametersProvider<IInputParameter>.AddNewParameter(string name, AbstractType type) { throw new InvalidOperationException("Cannot add parameters in custom actions."); }

        IEnumerable<PluginsIntegrationAPI.ICustomActionInput> PluginsIntegrationAPI.ICustomActionFlow.InputParameters { get { return InputParameters.Cast<PluginsIntegrationAPI.ICustomActionInput>(); } }
        IEnumerable<PluginsIntegrationAPI.ICustomActionOutput> PluginsIntegrationAPI.ICustomActionFlow.OutputParameters { get { return OutputParameters.Cast<PluginsIntegrationAPI.ICustomActionOutput>(); } }

        /// <summary>
        /// Passes a null name to the two-argument overload, leaving the naming to
        /// CreateInstanceInParent.
        /// </summary>
        public PluginsIntegrationAPI.ICustomActionInput CreateActionInput(CustomObjectDescriptor inputDescriptor) { return CreateActionInput(null, inputDescriptor); }
        public PluginsIntegrationAPI.ICustomActionInput CreateActionInput(string name, CustomObjectDescriptor inputDescriptor) {
            // A descriptor is rejected when it is null, when it is not of type CustomActionInput,
            // or when its parent is not this flow's own descriptor; any of these throws
            // ArgumentException before anything is created.
            if (inputDescriptor == null || inputDescriptor.GetObjectType() != CustomObjectType.CustomActionInput || inputDescriptor.GetParent() != GetCustomObjectDescriptor())
                throw new ArgumentException("Invalid input descriptor.");
            // The kind singleton builds the child inside this flow, and the result is cast to the
            // plugin input interface.
            return (PluginsIntegrationAPI.ICustomActionInput)CustomActionInput.Kind.Instance.CreateInstanceInParent(this, name, inputDescriptor);
        }

        public PluginsIntegrationAPI.ICustomActionOutput CreateActionOutput(string name, CustomObjectDescriptor outputDescriptor) {
            // Same three checks as for inputs, but the descriptor must be of type
            // CustomActionOutput.
            if (outputDescriptor == null || outputDescriptor.GetObjectType() != CustomObjectType.CustomActionOutput || outputDescriptor.GetParent() != GetCustomObjectDescriptor())
                throw new ArgumentException("Invalid output descriptor.");
            return (PluginsIntegrationAPI.ICustomActionOutput)CustomActionOutput.Kind.Instance.CreateInstanceInParent(this, name, outputDescriptor);
        }

        /// <summary>
        /// Base verification runs first; the descriptor's own validation then reports through a
        /// message creator that wraps the same addMessage callback.
        /// </summary>
        internal override void InnerVerify(Action<VerifyMessage> addMessage) {
            base.InnerVerify(addMessage);

            // With no descriptor, only the base checks apply.
            if (GetCustomObjectDescriptor() != null) {
                var iMessageCreator = new PropertyDescriptors.ValidationMessageCreator(this, addMessage);
                GetCustomObjectDescriptor().Validate(this, iMessageCreator);
            }
        }

        /// <summary>
        /// Children in the custom view are ordered by the shared actions comparer instead of the
        /// base order.
        /// </summary>
        public override IComparer<AbstractObject> CustomViewCollectionOrder
        {
            get { return CustomClient.ActionsComparer.Instance; }
        }

        #region ICustomObject

        /// <summary>
        /// Custom property changes need no reaction here; the empty body is deliberate.
        /// </summary>
        void ICustomObject.CustomPropertyChanged(ICustomProperty customProperty) { /*no implementation*/ }
        PropertyDescriptors.PropertyDescriptor ICustomObject.PropertyForCustomEditor { get { return null; } }
        /// <summary>
        /// Returns null rather than an empty sequence, so callers receive no actions to run.
        /// </summary>
        IEnumerable<Action> ICustomObject.OnBeforeExpressionTypeChange(ICustomProperty customProperty, AbstractType oldType, AbstractType newType) { return null; }
        /// <summary>
        /// A plugin assigning Name goes through the public SetName, so it also gets name-clash
        /// resolution.
        /// </summary>
        string PluginsAPI.IModelObjectWithName.Name { get { return Name; } set { SetName(value); } }

        public bool NameIsOptional() {
            return false;
        }

        #endregion

        bool ICustomObject.ShouldAutoOpenOnDrop { get { return false; } }

        public sealed override AbstractStandaloneActionFlowKind AbstractStandaloneActionFlowKind { get { return this.AbstractCustomActionFlowKind; } }

        /// <summary>
        /// Normalizes the value, resolves clashes only for PropertyChanged, and does nothing when
        /// the result equals the stored name. Otherwise it runs the before-change callback, records
        /// the change and assigns the field, all under the write lock.
        /// </summary>
        private void SetName(string value, SetReason reason)
        {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            if (reason == SetReason.PropertyChanged)
            {
                // NameClash may return an adjusted name, and the equality check below compares
                // against that adjusted value.
                value = AbstractObject.NameClash(this, value);
            }
            if (_name != value)
            {
                EnterWriteLock();
                try
                {
                    // The owning eSpace can switch off the before-change callback through this
                    // flag.
                    if (!OwnerESpace.SkipOnBeforeNameChange)
                    {
                        // Receives the current name and the new one, since the field has not been
                        // assigned yet.
                        CallOnBeforeNameChange(Name, value, reason);
                    }
                    // Called while the field still holds the old value, with the getter and setter
                    // delegates and the property's C# type.
                    Operations.CreateChangeField(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
                    _name = value;
                    OnPropertyUpdate(NamePropertyMetadata);
                }
                finally
                {
                    // The finally block releases the lock even if the callback or the change
                    // recording throws.
                    ExitWriteLock();
                }
            }
        }

        private void SetDescription(string value, SetReason reason)
        {
            // Unlike the name, the description keeps its line breaks and only has them normalized;
            // the same compare, lock, record, assign and notify sequence follows.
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

        /// <summary>
        /// Same sequence as the other setters, without normalization; equal Guids leave everything
        /// untouched.
        /// </summary>
        private void SetCustomObjectImplKey(Guid value, SetReason reason)
        {
            if (_customObjectImplKey != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _customObjectImplKeyGetter, _customObjectImplKeySetter, CustomObjectImplKeyPropertyDescriptor.PropertyCSharpType);
                    _customObjectImplKey = value;
                    OnPropertyUpdate(CustomObjectImplKeyPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        #region Public Properties

        /// <summary>
        /// Read-only here; writes go through SetName so clash handling and change recording always
        /// apply.
        /// </summary>
        public sealed override string Name { get { return _name; } }

        public void SetName(string value)
        {
            SetName(value, SetReason.PropertyChanged);
        }

        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                SetDescription(value, SetReason.PropertyChanged);
            }
        }

        public Guid CustomObjectImplKey
        {
            get
            {
                return _customObjectImplKey;
            }
            // Only this class and subclasses can change the key, through the recorded setter.
            protected set
            {
                SetCustomObjectImplKey(value, SetReason.PropertyChanged);
            }
        }

        public override bool SupportsFind { get{ return false; } }

        /// <summary>
        /// True when there is no descriptor, when the descriptor reports this object as read-only,
        /// or when the base does. For example, a flow whose descriptor is missing is read-only even
        /// if the base says it is editable.
        /// </summary>
        public override bool IsReadOnly { get { return GetCustomObjectDescriptor() == null || GetCustomObjectDescriptor().IsReadOnly(this) || base.IsReadOnly; } }

        /// <summary>
        /// A flow with no descriptor is always deletable; otherwise the base decides.
        /// </summary>
        public override bool CanBeUserDeleted { get { return GetCustomObjectDescriptor() == null || base.CanBeUserDeleted; } }

        public override IEnumerable<PropertyDescriptors.PropertyDescriptor> Properties { get {
                // Built once: the base descriptors followed by Name, Description and
                // CustomObjectImplKey, materialized with ToArray so later reads reuse the same
                // array.
                if (properties == null)
                {
                    properties = base.Properties.Concat(new PropertyDescriptor[] { NamePropertyDescriptor, DescriptionPropertyDescriptor, CustomObjectImplKeyPropertyDescriptor }).ToArray();
                }
                return properties;
            }
        }

        protected override void ValidateProperties(Action<VerifyMessage> addMessage) {
            base.ValidateProperties(addMessage);

            // Descriptions longer than 2000 characters produce a verification message.
            DescriptionPropertyDescriptor.ValidateMaxLength(this, 2000, addMessage);
        }

        public IEnumerable<string> GetBasicExtendedPropertiesPredefinedValues()
        {
            // Delegates to the extension method that collects suggestions for extended properties.
            return this.GetExtendedPropertySuggestions();
        }

        IEnumerable<AbstractExtendedProperty> IObjectWithExtendedProperties.ExtendedProperties { get { return ExtendedProperties.Cast<AbstractExtendedProperty>(); } }
        CollectionMetadata IObjectWithExtendedProperties.ExtendedPropertiesCollectionMetadata { get { return ExtendedPropertiesCollectionMetadata; } }

        #endregion

        /// <summary>
        /// Chains to the constructor that takes a Guid, which comes from the descriptor cast to
        /// AbstractCustomObjectDescriptor. A descriptor of another type fails that cast, and a null
        /// one fails on GetGuid.
        /// </summary>
        protected AbstractCustomActionFlow(AbstractObject parent, ObjectKey key, string name, CustomObjectDescriptor customObjectDescriptor)
            : this(parent, key, name, ((AbstractCustomObjectDescriptor)customObjectDescriptor).GetGuid()){}

        PropertyMetadata ICustomObject.CustomObjectImplKeyPropertyMetadata { get { return CustomObjectImplKeyPropertyMetadata; } }

        public IEnumerable<ICustomProperty> GetCustomProperties() {
            return CustomProperties.Cast<ICustomProperty>();
        }

        public void SetCustomPropertiesOrderTo(IEnumerable<ICustomProperty> orderList) {
            // Each element is cast to CustomProperty as SetOrderTo enumerates, so an element of
            // another type throws InvalidCastException.
            CustomProperties.SetOrderTo(orderList.Cast<CustomProperty>());
        }

        #region ICustomObject

        PluginsAPI.IModelObject PluginsAPI.IModelObject.GetParent() { return GetParent(); }

        protected override Icon InnerGetIcon() {
            // The descriptor's icon resource wins when present; a missing descriptor or a null
            // resource falls back to the base icon.
            string iconResource = GetCustomObjectDescriptor() == null ? null : GetCustomObjectDescriptor().GetIcon();
            if (iconResource != null)
                return iconResource.ToIcon();
            return base.InnerGetIcon();
        }

        /// <summary>
        /// Prepares each of the four collections for loading with the requested capacity; any other
        /// index is handled by the base.
        /// </summary>
        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
        {
            switch (collectionIndex)
            {
                case CollectionIndex.CustomProperties:
                    InitializeSequenceDuringLoad(ref _customProperties, CustomPropertiesCollectionMetadata, collectionIndex, capacity);
                    return;
                case CollectionIndex.InputParameters:
                    InitializeSequenceDuringLoad(ref _inputParameters, InputParametersCollectionMetadata, collectionIndex, capacity);
                    return;
                case CollectionIndex.OutputParameters:
                    InitializeSequenceDuringLoad(ref _outputParameters, OutputParametersCollectionMetadata, collectionIndex, capacity);
                    return;
                case CollectionIndex.ExtendedProperties:
                    InitializeSequenceDuringLoad(ref _extendedProperties, ExtendedPropertiesCollectionMetadata, collectionIndex, capacity);
                    return;
                default:
                    base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                    return;
            }
        }

        /// <summary>
        /// Returns the backing fields directly, so the result may be null or empty;
        /// skipUnloadedObjects matters only for indexes passed to the base.
        /// </summary>
        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
        {
            switch (collectionIndex)
            {
                case CollectionIndex.CustomProperties:
                    return _customProperties;
                case CollectionIndex.InputParameters:
                    return _inputParameters;
                case CollectionIndex.OutputParameters:
                    return _outputParameters;
                case CollectionIndex.ExtendedProperties:
                    return _extendedProperties;
                default:
                    return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }
        }

        /// <summary>
        /// Custom and extended properties must be exactly the singleton kind, while inputs and
        /// outputs accept any instance of their Kind types; in every case the kind must also allow
        /// this flow as parent.
        /// </summary>
        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
        {
            switch (collectionIndex)
            {
                case CollectionIndex.CustomProperties:
                    return childKind == CustomProperty.Kind.Instance && childKind.IsAllowedIn(this);
                case CollectionIndex.InputParameters:
                    return childKind is CustomActionInput.Kind && childKind.IsAllowedIn(this);
                case CollectionIndex.OutputParameters:
                    return childKind is CustomActionOutput.Kind && childKind.IsAllowedIn(this);
                case CollectionIndex.ExtendedProperties:
                    return childKind == ExtendedProperty.Kind.Instance && childKind.IsAllowedIn(this);
                default:
                    return base.AcceptsKindInCollection(collectionIndex, childKind);
            }
        }
        
        #endregion

        #region Child Collections

        /// <summary>
        /// Depending on the feature flag, the assertion requires the sequence to be read-only, or
        /// allows a collection that may hold system objects. An empty sequence is replaced by a new
        /// one of the requested capacity. Otherwise the existing system objects are copied into a
        /// larger sequence ahead of the loaded children: with capacity 5 and 2 system objects the
        /// new sequence is sized 7.
        /// </summary>
        private void InitializeSequenceDuringLoad<T>(ref ISSSequence<T> sequence, CollectionMetadata metadata, CollectionIndex collectionIndex, int capacity) where T : AbstractObject
        {
            if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                DebugExtensions.MustBeTrue(sequence.IsReadOnly);
            else
                DebugExtensions.MustBeTrue(sequence.IsReadOnly || ModelExtensions.MayContainSystemObjects(collectionIndex));

            if (Collections.IsEmpty(sequence))
            {
                sequence = Collections.CreateSSSequence<T>(this, metadata, capacity);
                return;
            }

            // Objects already present come from the system structure and must be preserved.
            DebugExtensions.MustBeTrue(sequence.All(x => x.FromSystemStructure));
            var systemObjects = sequence;
            sequence = Collections.CreateSSSequence<T>(this, metadata, capacity + systemObjects.Count);
            ((C5.IExtensible<T>)sequence).AddAll(systemObjects);
        }

        /// <summary>
        /// Goes through the public collection properties rather than the fields; other indexes fall
        /// to the base.
        /// </summary>
        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
        {
            switch (collectionIndex)
            {
                case CollectionIndex.CustomProperties:
                    return Collections.IsEmpty(CustomProperties);
                case CollectionIndex.InputParameters:
                    return Collections.IsEmpty(InputParameters);
                case CollectionIndex.OutputParameters:
                    return Collections.IsEmpty(OutputParameters);
                case CollectionIndex.ExtendedProperties:
                    return Collections.IsEmpty(ExtendedProperties);
                default:
                    return base.ChildCollectionIsEmpty(collectionIndex);
            }
        }

        /// <summary>
        /// Creates the collection if needed and appends the child inside a scope-cache-aware
        /// change, passing on the lazy-loading flag; the Add result is checked in debug. The
        /// after-added hook and the ChildCreated collection update run only once the change has
        /// completed.
        /// </summary>
        void IParent<CustomProperty>.AddChild(CustomProperty child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                CustomProperties = Collections.Initialize<CustomProperty>(CustomProperties, this, CustomPropertiesCollectionMetadata, null);
                DebugExtensions.AndCheckResult(((C5.IList<CustomProperty>)CustomProperties).Add(child));
            });
            OnAfterChildAdded(child);
            OnCollectionUpdate(CustomPropertiesCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
        }

        void IParent<CustomProperty>.RemoveChild(CustomProperty child)
        {
            // The index is taken before removal because OnAfterChildRemoved needs the child's
            // former position.
            int indexInParent = DebugExtensions.AndCheckResult(((C5.IList<CustomProperty>)CustomProperties).IndexOf(child));
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
            {
                ((C5.IList<CustomProperty>)CustomProperties).RemoveAt(indexInParent);
            });
            // Here the collection update comes before the after-removed hook, the reverse of the
            // order used when adding.
            OnCollectionUpdate(CustomPropertiesCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
            OnAfterChildRemoved(child, indexInParent);
        }

        void IParent<CustomProperty>.OnChildUpdate(CustomProperty child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            // A change inside a child is reported as a ChildUpdated collection update carrying the
            // original metadata and owner, then the after-updated hook runs.
            OnCollectionUpdate(CustomPropertiesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<CustomProperty>.GetChildCollectionMetadata(CustomProperty child)
        {
            // CustomProperty children always belong to the custom properties collection, whatever
            // the child.
            return CustomPropertiesCollectionMetadata;
        }

        #endregion

    }
}
}
