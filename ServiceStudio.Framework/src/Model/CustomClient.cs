/*
 * Represents a plugin-defined integration client in the model, held under an ESpace parent, and
 * exposes the same data through several interfaces (IIntegration, IClient, ICustomClient) by
 * forwarding to its own properties and child collections. Most behaviour that varies per plugin
 * (validation, read-only state, deletion, name-change hooks) is delegated to the
 * CustomObjectDescriptor looked up from CustomObjectImplKey, and the code treats a null descriptor
 * as a valid state throughout. Every private setter follows one sequence: normalize, return early
 * on an equal value, take the write lock, record the change through Operations.CreateChangeField,
 * assign the field, then raise OnPropertyUpdate. Child actions, callback flows, structures and
 * entities can only be created from descriptors whose parent is this client's own descriptor.
 */
namespace ServiceStudio.Model;

using BridaNia.Model.Logic.Integrations;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.Import;
using ServiceStudio.Model.API;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.Integration;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using PropertyDescriptor = ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor;

public partial class CustomClient : AbstractObject, IIntegration, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, IClient, ICustomClient, ICustomObjectWithExtendedProperties, PluginAPI.Model.ICustomObject, IModelObjectWithName, IDraggableType, ICustomCommandTarget, IModelObjectWithDescription, IObjectWithChangeTracking, Interfaces.IObject, ITrackableObject, ISSSerializable, IObjectWithIdentifier, IXmlSerializable, ICommandTarget, IImportTarget, IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, Interfaces.ICustomObject, IObjectWithExtendedProperties, IObjectWithCustomizableIcon, IObjectWithDescription, IObjectWithWritableName, IObjectWithEntities, IObjectWithModelFolder, IReferer
{
    /// <summary>
    /// Cache for the Properties getter; null until the first read, then holds the combined
    /// base-plus-own array for the rest of the object's life.
    /// </summary>
    private IEnumerable<PropertyDescriptors.PropertyDescriptor> properties;
    /// <summary>
    /// Converts the descriptor to its GUID and chains to the other constructor, so the descriptor
    /// instance itself is not stored; the cast throws InvalidCastException when the parent does not
    /// implement IParent&lt;CustomClient&gt;.
    /// </summary>
    protected CustomClient(AbstractObject parent, ObjectKey key, string name, CustomObjectDescriptor customObjectDescriptor)
        : this((IParent<CustomClient>)parent, key, name, customObjectDescriptor.GetGuid()) {
    }

    #region IIntegration

    /// <summary>
    /// The IIntegration accessors forward to the public properties rather than the fields, so
    /// normalization, undo recording, locking and change notification still apply to writes made
    /// through this interface.
    /// </summary>
    string IIntegration.CreatedBy {
        get => CreatedBy;
        set => CreatedBy = value;
    }

    string IIntegration.Description {
        get => Description;
        set => Description = value;
    }

    /// <summary>
    /// Maps to Image directly, so unlike ICustomClient.Icon this setter stores the bytes without
    /// checking that they form a valid image.
    /// </summary>
    byte[] IIntegration.Icon {
        get => Image;
        set => Image = value;
    }

    string IIntegration.LastMergedBy {
        get => LastMergedBy;
        set => LastMergedBy = value;
    }

    DateTime IIntegration.LastMergedDate {
        get => LastMergedDate;
        set => LastMergedDate = value;
    }

    string IIntegration.LastModifiedBy {
        get => LastModifiedBy;
        set => LastModifiedBy = value;
    }

    DateTime IIntegration.LastModifiedDate {
        get => LastModifiedDate;
        set => LastModifiedDate = value;
    }

    /// <summary>
    /// Writes go through SetName with SetReason.PropertyChanged, so a clashing name is adjusted
    /// instead of being stored as given.
    /// </summary>
    string IIntegration.Name {
        get => Name;
        set => SetName(value);
    }

    IEnumerable<string> IIntegration.TextResourcesIds => GetTextResourcesIds();

    /// <summary>
    /// OfType silently drops callback flows that do not implement IPluginCallback, whereas the
    /// ICustomClient collections below use Cast and would throw on such elements.
    /// </summary>
    IEnumerable<IPluginCallback> IIntegration.Callbacks => CustomCallbackFlows.OfType<IPluginCallback>();

    /// <summary>
    /// Passes a delegate rather than the collection itself, so the sequence reads
    /// ExtendedProperties through that delegate; the second lambda is an identity projection
    /// because ExtendedProperty already implements the target interface.
    /// </summary>
    BridaNia.Model.ISequence<BridaNia.Model.IExtendedProperty> IIntegration.ExtendedProperties =>
        new SequenceOfModelObjects<BridaNia.Model.IExtendedProperty, ExtendedProperty>(
            () => this.ExtendedProperties,
            property => property);

    BridaNia.Model.ISequence<BridaNia.Model.IMetadata> IIntegration.Metadata =>
        new SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(
            () => this.Metadata,
            metadata => metadata);

    IEnumerable<BridaNia.Model.Data.IStructure> IIntegration.Structures => CustomStructures.OfType<BridaNia.Model.Data.IStructure>();

    /// <summary>
    /// Returns an empty sequence, never null, when either TextResources or its Resources collection
    /// is null.
    /// </summary>
    IEnumerable<BridaNia.Model.ITextResource> IIntegration.TextResources {
        get {
            IEnumerable<BridaNia.Model.ITextResource> resources = this.TextResources?.Resources;
            return resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();
        }
    }

    /// <summary>
    /// Creates the property with this client as its owner; the caller receives it as the
    /// plugin-facing interface.
    /// </summary>
    BridaNia.Model.IExtendedProperty IIntegration.CreateExtendedProperty() {
        return new ExtendedProperty(this);
    }

    /// <summary>
    /// Passes this client as parent, a null key, the name, and managedBy as the single extra
    /// constructor argument for the metadata type T.
    /// </summary>
    T IIntegration.CreateMetadata<T>(string name, string managedBy) {
        return ModelFactory.Create<T>(this, null, name, new object[] { managedBy });
    }

    /// <summary>
    /// Converts the plugin-side culture enumeration to a CultureInfo before delegating to the
    /// shared translation logic.
    /// </summary>
    void IIntegration.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value) {
        CreateOrUpdateTranslation(BridaNia.Model.Enumerations.CultureExtensions.ToCultureInfo(culture), id, value);
    }

    void IIntegration.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior) {
        CreateOrUpdateTranslationBehavior(id, behavior);
    }

    #endregion

    #region IClient

    /// <summary>
    /// Both IClient collections filter with OfType, so children that do not implement the requested
    /// interface are skipped instead of causing an error.
    /// </summary>
    IEnumerable<IConsumedAction> IClient.Actions => CustomActions.OfType<IConsumedAction>();

    IEnumerable<BridaNia.Model.Data.IStaticEntity> IClient.StaticEntities => CustomEntities.OfType<BridaNia.Model.Data.IStaticEntity>();

    #endregion

    /// <summary>
    /// Computes the effective icon from the base icon and the cached icon field passed by
    /// reference; InnerOnPropertyUpdate resets that cache to Icon.Empty whenever Image changes, so
    /// the next read recomputes it.
    /// </summary>
    public override Icon Icon => ModelExtensions.GetEffectiveIcon(this, base.Icon, ref icon);

    #region ICustomClient

    /// <summary>
    /// The setter only assigns when the runtime reports the bytes as a valid image; invalid data is
    /// ignored without an exception and the previous image stays.
    /// </summary>
    byte[] ICustomClient.Icon {
        get => Image;
        set {
            if (Runtime.Instance.GetImageMetadata(value, false).IsValidImage) {
                Image = value;
            }
        }
    }

    /// <summary>
    /// Cast is evaluated lazily, so an element that does not implement ICustomAction causes
    /// InvalidCastException during enumeration, not when this property is read.
    /// </summary>
    IEnumerable<ICustomAction> ICustomClient.Actions => CustomActions.Cast<ICustomAction>();

    IEnumerable<ICustomActionFlow> ICustomClient.CallbackFlows => CustomCallbackFlows.Cast<ICustomActionFlow>();

    IEnumerable<ICustomStructure> ICustomClient.Structures => CustomStructures.Cast<ICustomStructure>();

    IEnumerable<ICustomEntity> ICustomClient.Entities => CustomEntities.Cast<ICustomEntity>();

    /// <summary>
    /// Rejects with ArgumentException a null descriptor, a descriptor of another object type, or
    /// one whose parent is not the same instance (reference equality) as this client's descriptor,
    /// which keeps each child tied to the plugin that defines this client.
    /// </summary>
    ICustomAction ICustomClient.CreateAction(string name, CustomObjectDescriptor actionDescriptor) {
        if (actionDescriptor is null
            || actionDescriptor.GetObjectType() != CustomObjectType.Action
            || !ReferenceEquals(actionDescriptor.GetParent(), GetCustomObjectDescriptor())) {
            throw new ArgumentException("Invalid action descriptor.");
        }
        // The kind singleton builds the action inside this client; the result is cast back to
        // ICustomAction for the caller.
        var kind = (ICustomObjectKind)AbstractActionSignatureKind<CustomAction.Kind>.Instance;
        return (ICustomAction)kind.CreateInstanceInParent(this, name, actionDescriptor);
    }

    /// <summary>
    /// Same checks as CreateAction, but the descriptor must be of type CallbackFlow and the flow
    /// kind singleton builds the child.
    /// </summary>
    ICustomActionFlow ICustomClient.CreateCallbackFlow(string name, CustomObjectDescriptor callbackFlowDescriptor) {
        if (callbackFlowDescriptor is null
            || callbackFlowDescriptor.GetObjectType() != CustomObjectType.CallbackFlow
            || !ReferenceEquals(callbackFlowDescriptor.GetParent(), GetCustomObjectDescriptor())) {
            throw new ArgumentException("Invalid callback flow descriptor.");
        }
        var kind = (ICustomObjectKind)Flows.AbstractCustomActionFlowKind<Flows.CustomCallbackFlow.Kind>.Instance;
        return (ICustomActionFlow)kind.CreateInstanceInParent(this, name, callbackFlowDescriptor);
    }

    /// <summary>
    /// Same checks as CreateAction, with a Structure descriptor and the referenceable-structure
    /// kind.
    /// </summary>
    ICustomStructure ICustomClient.CreateStructure(string name, CustomObjectDescriptor structureDescriptor) {
        if (structureDescriptor is null
            || structureDescriptor.GetObjectType() != CustomObjectType.Structure
            || !ReferenceEquals(structureDescriptor.GetParent(), GetCustomObjectDescriptor())) {
            throw new ArgumentException("Invalid structure descriptor.");
        }
        var kind = (ICustomObjectKind)AbstractReferenceableStructureKind<CustomStructure.Kind>.Instance;
        return (ICustomStructure)kind.CreateInstanceInParent(this, name, structureDescriptor);
    }

    /// <summary>
    /// Same checks as CreateAction, with an Entity descriptor and the referenceable-entity kind.
    /// </summary>
    ICustomEntity ICustomClient.CreateEntity(string name, CustomObjectDescriptor entityDescriptor) {
        if (entityDescriptor is null
            || entityDescriptor.GetObjectType() != CustomObjectType.Entity
            || !ReferenceEquals(entityDescriptor.GetParent(), GetCustomObjectDescriptor())) {
            throw new ArgumentException("Invalid entity descriptor.");
        }
        var kind = (ICustomObjectKind)AbstractReferenceableEntityKind<CustomEntity.Kind>.Instance;
        return (ICustomEntity)kind.CreateInstanceInParent(this, name, entityDescriptor);
    }

    #endregion

    /// <summary>
    /// Runs the base checks first, then lets the plugin descriptor validate this client through a
    /// ValidationMessageCreator that forwards its messages to addMessage; with no descriptor only
    /// the base checks run.
    /// </summary>
    internal override void InnerVerify(Action<VerifyMessage> addMessage) {
        base.InnerVerify(addMessage);
        var descriptor = GetCustomObjectDescriptor();
        if (descriptor is not null) {
            var messageCreator = new ValidationMessageCreator(this, addMessage);
            descriptor.Validate(this, messageCreator);
        }
    }

    /// <summary>
    /// Walks up the parent chain while the current object is a custom object and returns the first
    /// ICustomClient found, which can be obj itself. For example, a custom action whose parent is a
    /// CustomClient yields that client, while the walk stops at the first ancestor that is not a
    /// custom object and then returns null; a null obj also gives null because null fails the type
    /// test.
    /// </summary>
    internal static ICustomClient GetCustomClientParent(Interfaces.ICustomObject obj) {
        for (IModelObject current = obj; current is Interfaces.ICustomObject; current = current.GetParent()) {
            if (current is ICustomClient client) {
                return client;
            }
        }
        return null;
    }

    public static bool IsCustomClientChild(Interfaces.ICustomObject obj) {
        return GetCustomClientParent(obj) != null;
    }

    /// <summary>
    /// No reaction to custom property changes is needed at the client level, so this is empty.
    /// </summary>
    void Interfaces.ICustomObject.CustomPropertyChanged(ICustomProperty customProperty) {
    }

    /// <summary>
    /// No property is offered to a custom editor for this object.
    /// </summary>
    PropertyDescriptor Interfaces.ICustomObject.PropertyForCustomEditor => null;

    /// <summary>
    /// Returns null rather than an empty sequence, so callers receive no actions to run before an
    /// expression type change.
    /// </summary>
    IEnumerable<Action> Interfaces.ICustomObject.OnBeforeExpressionTypeChange(ICustomProperty customProperty, AbstractType oldType, AbstractType newType) {
        return null;
    }

    string IModelObjectWithName.Name {
        get => Name;
        set => SetName(value);
    }

    /// <summary>
    /// A client always needs a name.
    /// </summary>
    public bool NameIsOptional() {
        return false;
    }

    IEnumerable<PluginAPI.Model.IExtendedProperty> ICustomObjectWithExtendedProperties.ExtendedProperties =>
        this.ExtendedProperties.Cast<PluginAPI.Model.IExtendedProperty>();

    /// <summary>
    /// Only descriptors that implement ITopLevelIntegrationDescriptor are told about a pending
    /// ESpace rename; other descriptors, or a missing descriptor, leave this a no-op.
    /// </summary>
    public void OnBeforeEspaceNamePropertyChange(string oldName, string newName) {
        if (GetCustomObjectDescriptor() is ITopLevelIntegrationDescriptor topLevelDescriptor) {
            topLevelDescriptor.OnBeforeEspaceNameChanged(this, oldName, newName);
        }
    }

    bool Interfaces.ICustomObject.ShouldAutoOpenOnDrop => false;

    /// <summary>
    /// Clearing the icon cache after an Image update makes the Icon getter rebuild the effective
    /// icon from the new image.
    /// </summary>
    protected override void InnerOnPropertyUpdate(PropertyMetadata metadata) {
        base.InnerOnPropertyUpdate(metadata);
        if (metadata == ImagePropertyMetadata) {
            icon = Icon.Empty;
        }
    }

    /// <summary>
    /// Goes through the virtual ConcreteKind so a derived class can report its own kind while this
    /// override stays shared.
    /// </summary>
    public override AbstractObjectKind AbstractObjectKind => ConcreteKind;

    protected virtual AbstractObjectKind ConcreteKind => AbstractObjectKind<CustomClient.Kind>.Instance;

    #region Setters

    /// <summary>
    /// The name is normalized (newlines removed), and only for PropertyChanged is it passed through
    /// NameClash, which may return a different name when another object already uses it; other
    /// reasons keep the normalized value as given.
    /// </summary>
    private void SetName(string value, SetReason reason) {
        value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
        if (reason == SetReason.PropertyChanged) {
            value = AbstractObject.NameClash(this, value);
        }
        // The comparison uses the normalized, clash-resolved value, so a write that normalizes to
        // the current name records no undo entry and raises no event.
        if (_name == value) {
            return;
        }
        EnterWriteLock();
        try {
            // Before-name-change hooks, including OnBeforeNameChange below, run unless the owning
            // ESpace has turned them off; they see the old and new names while _name still holds
            // the old one.
            if (!OwnerESpace.SkipOnBeforeNameChange) {
                CallOnBeforeNameChange(Name, value, reason);
            }
            // Recorded before the assignment so the change entry is created while the field still
            // holds its previous value.
            Operations.CreateChangeField<CustomClient, string>(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
            _name = value;
            OnPropertyUpdate(NamePropertyMetadata);
        } finally {
            // Released in finally so a throwing hook or notification does not leave the write lock
            // held.
            ExitWriteLock();
        }
    }

    private void SetDescription(string value, SetReason reason) {
        // Unlike the name, the description keeps line breaks; they are only normalized, since
        // descriptions can span several lines.
        value = StringUtils.FixEmptyStringAndNormalizeNewLines(value);
        if (_description == value) {
            return;
        }
        EnterWriteLock();
        try {
            Operations.CreateChangeField<CustomClient, string>(this, _descriptionGetter, _descriptionSetter, DescriptionPropertyDescriptor.PropertyCSharpType);
            _description = value;
            OnPropertyUpdate(DescriptionPropertyMetadata);
        } finally {
            ExitWriteLock();
        }
    }

    private void SetImage(byte[] value, SetReason reason) {
        // Array equality here is by reference, so assigning a new array with the same bytes still
        // counts as a change and is recorded.
        if (_image == value) {
            return;
        }
        EnterWriteLock();
        try {
            Operations.CreateChangeField<CustomClient, byte[]>(this, _imageGetter, _imageSetter, ImagePropertyDescriptor.PropertyCSharpType);
            _image = value;
            OnPropertyUpdate(ImagePropertyMetadata);
        } finally {
            ExitWriteLock();
        }
    }

    private void SetCustomObjectImplKey(Guid value, SetReason reason) {
        // Guid comparison is by value, so re-assigning the same key does nothing.
        if (_customObjectImplKey == value) {
            return;
        }
        EnterWriteLock();
        try {
            Operations.CreateChangeField<CustomClient, Guid>(this, _customObjectImplKeyGetter, _customObjectImplKeySetter, CustomObjectImplKeyPropertyDescriptor.PropertyCSharpType);
            _customObjectImplKey = value;
            OnPropertyUpdate(CustomObjectImplKeyPropertyMetadata);
        } finally {
            ExitWriteLock();
        }
    }

    private void SetCreatedBy(string value, SetReason reason) {
        value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
        if (_createdBy == value) {
            return;
        }
        EnterWriteLock();
        try {
            Operations.CreateChangeField<CustomClient, string>(this, _createdByGetter, _createdBySetter, CreatedByPropertyDescriptor.PropertyCSharpType);
            _createdBy = value;
            OnPropertyUpdate(CreatedByPropertyMetadata);
        } finally {
            ExitWriteLock();
        }
    }

    private void SetLastModifiedBy(string value, SetReason reason) {
        value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
        if (_lastModifiedBy == value) {
            return;
        }
        EnterWriteLock();
        try {
            Operations.CreateChangeField<CustomClient, string>(this, _lastModifiedByGetter, _lastModifiedBySetter, LastModifiedByPropertyDescriptor.PropertyCSharpType);
            _lastModifiedBy = value;
            OnPropertyUpdate(LastModifiedByPropertyMetadata);
        } finally {
            ExitWriteLock();
        }
    }

    private void SetLastModifiedDate(DateTime value, SetReason reason) {
        if (_lastModifiedDate == value) {
            return;
        }
        EnterWriteLock();
        try {
            Operations.CreateChangeField<CustomClient, DateTime>(this, _lastModifiedDateGetter, _lastModifiedDateSetter, LastModifiedDatePropertyDescriptor.PropertyCSharpType);
            _lastModifiedDate = value;
            OnPropertyUpdate(LastModifiedDatePropertyMetadata);
        } finally {
            ExitWriteLock();
        }
    }

    private void SetLastMergedBy(string value, SetReason reason) {
        value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
        if (_lastMergedBy == value) {
            return;
        }
        EnterWriteLock();
        try {
            Operations.CreateChangeField<CustomClient, string>(this, _lastMergedByGetter, _lastMergedBySetter, LastMergedByPropertyDescriptor.PropertyCSharpType);
            _lastMergedBy = value;
            OnPropertyUpdate(LastMergedByPropertyMetadata);
        } finally {
            ExitWriteLock();
        }
    }

    private void SetLastMergedDate(DateTime value, SetReason reason) {
        if (_lastMergedDate == value) {
            return;
        }
        EnterWriteLock();
        try {
            Operations.CreateChangeField<CustomClient, DateTime>(this, _lastMergedDateGetter, _lastMergedDateSetter, LastMergedDatePropertyDescriptor.PropertyCSharpType);
            _lastMergedDate = value;
            OnPropertyUpdate(LastMergedDatePropertyMetadata);
        } finally {
            ExitWriteLock();
        }
    }

    private void SetFolder(AbstractModelFolder value, SetReason reason) {
        if (_folder == value) {
            return;
        }
        EnterWriteLock();
        try {
            // Only user-driven changes go through ValidateFolderChange, which can replace the
            // value through the ref parameter before it is stored.
            if (reason == SetReason.PropertyChanged) {
                ValidateFolderChange(ref value);
            }
            AbstractModelFolder previousFolder = _folder;
            Operations.CreateChangeField<CustomClient, AbstractModelFolder>(this, _folderGetter, _folderSetter, FolderPropertyDescriptor.PropertyCSharpType);
            _folder = value;
            // Referer bookkeeping keeps each folder aware of the objects placed in it: the new
            // folder gains this client before the old one loses it, and either side may be null.
            _folder?.AddReferer(this);
            previousFolder?.RemoveReferer(this);
            OnPropertyUpdate(FolderPropertyMetadata);
        } finally {
            ExitWriteLock();
        }
    }

    #endregion

    #region Properties

    /// <summary>
    /// Public writes use PropertyChanged, so name clash resolution applies to them.
    /// </summary>
    public void SetName(string value) {
        SetName(value, SetReason.PropertyChanged);
    }

    public string Description {
        get => _description;
        set => SetDescription(value, SetReason.PropertyChanged);
    }

    public byte[] Image {
        get => _image;
        set => SetImage(value, SetReason.PropertyChanged);
    }

    /// <summary>
    /// The setter is private; this key is what GetCustomObjectDescriptor uses to find the plugin
    /// implementation.
    /// </summary>
    public Guid CustomObjectImplKey {
        get => _customObjectImplKey;
        private set => SetCustomObjectImplKey(value, SetReason.PropertyChanged);
    }

    public string CreatedBy {
        get => _createdBy;
        set => SetCreatedBy(value, SetReason.PropertyChanged);
    }

    public string LastModifiedBy {
        get => _lastModifiedBy;
        set => SetLastModifiedBy(value, SetReason.PropertyChanged);
    }

    public DateTime LastModifiedDate {
        get => _lastModifiedDate;
        set => SetLastModifiedDate(value, SetReason.PropertyChanged);
    }

    public string LastMergedBy {
        get => _lastMergedBy;
        set => SetLastMergedBy(value, SetReason.PropertyChanged);
    }

    public DateTime LastMergedDate {
        get => _lastMergedDate;
        set => SetLastMergedDate(value, SetReason.PropertyChanged);
    }

    public AbstractModelFolder Folder {
        get => _folder;
        set => SetFolder(value, SetReason.PropertyChanged);
    }

    public override bool IsStackElement => true;

    public override bool SupportsFind => false;

    /// <summary>
    /// Read-only when no descriptor is found, when the descriptor says so for this client, or when
    /// the base rules say so.
    /// </summary>
    public override bool IsReadOnly {
        get {
            var descriptor = GetCustomObjectDescriptor();
            return descriptor is null || descriptor.IsReadOnly(this) || base.IsReadOnly;
        }
    }

    /// <summary>
    /// A client with no descriptor can always be deleted by the user; otherwise the base rules
    /// decide.
    /// </summary>
    public override bool CanBeUserDeleted => GetCustomObjectDescriptor() is null || base.CanBeUserDeleted;

    /// <summary>
    /// The cast throws InvalidCastException if the parent is not an ESpace.
    /// </summary>
    public ESpace Parent => (ESpace)GetParent();

    #endregion

    #region Visitors

    /// <summary>
    /// Hands the action both the parent and this client so it can operate on the child in its
    /// parent's context.
    /// </summary>
    public sealed override void Execute(ParentDependentAction action) {
        action.Execute<CustomClient>(Parent, this);
    }

    [DebuggerNonUserCode]
    public sealed override void Accept(Visitor visitor) {
        visitor.Visit(this);
    }

    [DebuggerNonUserCode]
    protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) {
        return visitor.OnEnter(this);
    }

    [DebuggerNonUserCode]
    protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) {
        visitor.OnExit(this);
    }

    #endregion

    #region Property descriptors

    /// <summary>
    /// The array is built once: base properties first, then the ten own descriptors. Because
    /// ToArray takes a snapshot, base properties are read only on the first call and later calls
    /// return the cached array.
    /// </summary>
    public override IEnumerable<PropertyDescriptor> Properties {
        get {
            if (properties == null) {
                var ownProperties = new PropertyDescriptor[] {
                    NamePropertyDescriptor,
                    DescriptionPropertyDescriptor,
                    ImagePropertyDescriptor,
                    CustomObjectImplKeyPropertyDescriptor,
                    CreatedByPropertyDescriptor,
                    LastModifiedByPropertyDescriptor,
                    LastModifiedDatePropertyDescriptor,
                    LastMergedByPropertyDescriptor,
                    LastMergedDatePropertyDescriptor,
                    FolderPropertyDescriptor,
                };
                properties = CollectionsExtensions.Concat<PropertyDescriptor>(base.Properties, ownProperties).ToArray();
            }
            return properties;
        }
    }

    /// <summary>
    /// Own descriptors are checked first with an exact, case-sensitive match, so they take
    /// precedence over a base property of the same name; the array is rebuilt on every call, and
    /// unmatched names fall through to the base lookup.
    /// </summary>
    public override PropertyDescriptor GetPropertyByName(string name) {
        var ownProperties = new PropertyDescriptor[] {
            NamePropertyDescriptor,
            DescriptionPropertyDescriptor,
            ImagePropertyDescriptor,
            CustomObjectImplKeyPropertyDescriptor,
            CreatedByPropertyDescriptor,
            LastModifiedByPropertyDescriptor,
            LastModifiedDatePropertyDescriptor,
            LastMergedByPropertyDescriptor,
            LastMergedDatePropertyDescriptor,
            FolderPropertyDescriptor,
        };
        foreach (var descriptor in ownProperties) {
            if (name == descriptor.Name) {
                return descriptor;
            }
        }
        return base.GetPropertyByName(name);
    }

    /// <summary>
    /// Adds a verification message when the description is longer than 2000 characters, after the
    /// base property checks.
    /// </summary>
    protected override void ValidateProperties(Action<VerifyMessage> addMessage) {
        base.ValidateProperties(addMessage);
        DescriptionPropertyDescriptor.ValidateMaxLength(this, 2000, addMessage);
    }

    #endregion

    #region Extended properties and icon

    /// <summary>
    /// Suggestions for extended property values come from the shared custom-object helpers.
    /// </summary>
    public IEnumerable<string> GetBasicExtendedPropertiesPredefinedValues() {
        return CustomObjectExtensions.GetExtendedPropertySuggestions(this);
    }

    IEnumerable<AbstractExtendedProperty> IObjectWithExtendedProperties.ExtendedProperties =>
        this.ExtendedProperties.Cast<AbstractExtendedProperty>();

    CollectionMetadata IObjectWithExtendedProperties.ExtendedPropertiesCollectionMetadata => ExtendedPropertiesCollectionMetadata;

    PropertyDescriptor IObjectWithCustomizableIcon.ImagePropertyDescriptor => ImagePropertyDescriptor;

    #endregion

    #region Custom object

    PropertyMetadata Interfaces.ICustomObject.CustomObjectImplKeyPropertyMetadata => CustomObjectImplKeyPropertyMetadata;

    /// <summary>
    /// Looked up on every call by CustomObjectImplKey, with no caching here; a null result means no
    /// plugin implementation was found, and the members above check for that case.
    /// </summary>
    public CustomObjectDescriptor GetCustomObjectDescriptor() {
        return PluginProvider.GetImplementation(CustomObjectImplKey);
    }

    public IEnumerable<ICustomProperty> GetCustomProperties() {
        return CustomProperties.Cast<ICustomProperty>();
    }

    /// <summary>
    /// Reorders CustomProperties to follow orderList; each entry is cast to CustomProperty, so an
    /// element of another type throws during the reorder.
    /// </summary>
    public void SetCustomPropertiesOrderTo(IEnumerable<ICustomProperty> orderList) {
        SSCollectionsExtensions.SetOrderTo<CustomProperty>(CustomProperties, orderList.Cast<CustomProperty>());
    }

    IModelObject IModelObject.GetParent() {
        return GetParent();
    }

    /// <summary>
    /// The base handling runs first; the plugin descriptor is then notified, except for
    /// merge-driven renames or when no descriptor exists.
    /// </summary>
    protected override void OnBeforeNameChange(string oldName, string newName, SetReason reason) {
        base.OnBeforeNameChange(oldName, newName, reason);
        var descriptor = GetCustomObjectDescriptor();
        if (descriptor is not null && reason != SetReason.Merge) {
            descriptor.OnBeforeNameChange(this, oldName, newName);
        }
    }

    #endregion
}
