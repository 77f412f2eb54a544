/*
 * Builds and persists the Reference model object in three ways: constructors that create it, a
 * binary path for undo streams, and an XML path for save files. Every constructor first sets the
 * sixteen child collections to empty collections, so none of those properties start out null. The
 * two constructors that take a parent then set the name, fill in defaults and run OnAfterInit, all
 * while holding the write lock. Serialize and the reader constructor must agree value for value on
 * order, because the reader is given no metadata and takes values back by position. The XML side
 * splits loading into four parts: critical attributes (the reference key), ordinary attributes,
 * binary elements (the image) and child collections, and each part is saved or loaded only when
 * the saver or loader accepts its metadata.
 */
namespace ServiceStudio.Model;

public sealed partial class Reference : AbstractObject, BridaNia.Model.IReference, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature,
    ServiceStudio.Model.Interfaces.ITopLevelReferenceElementParent, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject,
    ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable,
    ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget,
    ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType,
    ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.IObjectWithDescription,
    ServiceStudio.Model.Interfaces.IObjectWithExtendedActions, ServiceStudio.Model.Interfaces.IObjectWithChangeTracking,
    ServiceStudio.Model.Interfaces.IObjectWithCustomizableIcon, ServiceStudio.Model.Interfaces.IObjectWithTopLevelJsModel,
    ServiceStudio.Model.Interfaces.IObjectWithJsModel, ServiceStudio.Model.Interfaces.IObjectWithJsModule,
    ServiceStudio.Model.Interfaces.IObjectWithTopLevelJsController, ServiceStudio.Model.Interfaces.IObjectWithJsController,
    ServiceStudio.Model.Interfaces.IObjectWithServerSideController, ServiceStudio.Model.Interfaces.IObjectWithClientEntities,
    ServiceStudio.Model.Interfaces.IObjectWithClientVariables, ServiceStudio.Model.Interfaces.IReferedInScope,
    ServiceStudio.Model.Interfaces.IReferedByName, ServiceStudio.Model.Interfaces.IObjectWithWritableName,
    ServiceStudio.Model.Interfaces.IObjectWithEntities, ServiceStudio.Model.Interfaces.IObjectWithModelFolder,
    ServiceStudio.Model.Interfaces.IReferer
{
    // Replaces each of five enum properties with its declared default only when it still holds the
    // enum's zero value, so any value already set is kept. For example, a ReferenceKind still at
    // zero becomes ReferenceKindDefaultValue, while a kind set earlier to a nonzero member stays
    // as it is. The assignments go through the property setters, not the backing fields. Only the
    // two parent-taking constructors call this, after SetName and inside their write lock; the
    // key-only and undo-stream constructors skip it.
    private void InitializeDefaultValues()
    {
        if (ReferenceKind == default) ReferenceKind = ReferenceKindDefaultValue;
        if (JQueryVersion == default) JQueryVersion = JQueryVersionDefaultValue;
        if (EspaceType == default) EspaceType = EspaceTypeDefaultValue;
        if (ReferenceType == default) ReferenceType = ReferenceTypeDefaultValue;
        if (CreatedByTool == default) CreatedByTool = CreatedByToolDefaultValue;
    }

    #region Initialization

    // Overload for an ESpace parent. The cast picks the IParent<Reference> constructor below,
    // which does all the work; this overload adds no steps of its own.
    public Reference(ESpace parent, string name)
        : this((ServiceStudio.Model.Interfaces.IParent<Reference>)parent, name)
    {
    }

    // Runs the base after-init work first and then creates a ReferenceSentinel for this reference.
    // In the constructors shown, it runs inside the write lock after the name and defaults are
    // set, so the sentinel is created for an object that is already named and defaulted.
    public override void OnAfterInit()
    {
        base.OnAfterInit();
        // The new sentinel is not stored in this method, so any link between it and this reference
        // is made by the ReferenceSentinel constructor.
        new ReferenceSentinel(this);
    }

    // Creates a new reference under a parent. The base receives the parent as an AbstractObject,
    // the collections start empty, and then naming, defaults and OnAfterInit run while the write
    // lock is held.
    public Reference(ServiceStudio.Model.Interfaces.IParent<Reference> parent, string name) : base(parent.AsAbstractObject)
    {
        // The sixteen child collections are assigned before the lock is taken, so nothing called
        // later from SetName or OnAfterInit can find one of them null. The same block opens every
        // constructor in this file.
        _referenceProcesses = Collections.EmptyCollection<ReferenceProcess>();
        _referenceWebFlows = Collections.EmptyCollection<ReferenceWebFlow>();
        _referenceNRWebFlows = Collections.EmptyCollection<NewRuntime.ReferenceWebFlow>();
        _referenceActions = Collections.EmptyCollection<ReferenceAction>();
        _referenceServiceAPIMethods = Collections.EmptyCollection<ReferenceServiceAPIMethod>();
        _referenceClientActions = Collections.EmptyCollection<ReferenceClientAction>();
        _referenceEntities = Collections.EmptyCollection<ReferenceEntity>();
        _referenceStructures = Collections.EmptyCollection<ReferenceStructure>();
        _referenceRoles = Collections.EmptyCollection<ReferenceRole>();
        _referenceImages = Collections.EmptyCollection<ReferenceImage>();
        _referenceThemes = Collections.EmptyCollection<ReferenceTheme>();
        _nrReferenceThemes = Collections.EmptyCollection<NewRuntime.ReferenceTheme>();
        _referenceScripts = Collections.EmptyCollection<ReferenceScript>();
        _referenceResources = Collections.EmptyCollection<ReferenceResource>();
        _referenceFolders = Collections.EmptyCollection<ReferenceModelFolder>();
        _referenceDatabaseViews = Collections.EmptyCollection<ReferenceDatabaseView>();
        // The three setup steps run together under the object's write lock. The finally block
        // releases the lock even when SetName, InitializeDefaultValues or OnAfterInit throws, so a
        // failed construction does not leave the lock held.
        EnterWriteLock();
        try
        {
            // The name is set before defaults and OnAfterInit, so the sentinel created in
            // OnAfterInit belongs to a reference that already has its name.
            SetName(name);
            InitializeDefaultValues();
            OnAfterInit();
        }
        finally
        {
            ExitWriteLock();
        }
    }
    // Runs the same steps as the constructor above, except that it passes the caller's ObjectKey
    // to the base along with the parent. It is internal and marked with the ModelAPIConstructor
    // attribute.
    [ModelAPIConstructor]
    internal Reference(ServiceStudio.Model.Interfaces.IParent<Reference> parent, BridaNia.ObjectKeys.ObjectKey key, string name) : base(parent.AsAbstractObject, key)
    {
        _referenceProcesses = Collections.EmptyCollection<ReferenceProcess>();
        _referenceWebFlows = Collections.EmptyCollection<ReferenceWebFlow>();
        _referenceNRWebFlows = Collections.EmptyCollection<NewRuntime.ReferenceWebFlow>();
        _referenceActions = Collections.EmptyCollection<ReferenceAction>();
        _referenceServiceAPIMethods = Collections.EmptyCollection<ReferenceServiceAPIMethod>();
        _referenceClientActions = Collections.EmptyCollection<ReferenceClientAction>();
        _referenceEntities = Collections.EmptyCollection<ReferenceEntity>();
        _referenceStructures = Collections.EmptyCollection<ReferenceStructure>();
        _referenceRoles = Collections.EmptyCollection<ReferenceRole>();
        _referenceImages = Collections.EmptyCollection<ReferenceImage>();
        _referenceThemes = Collections.EmptyCollection<ReferenceTheme>();
        _nrReferenceThemes = Collections.EmptyCollection<NewRuntime.ReferenceTheme>();
        _referenceScripts = Collections.EmptyCollection<ReferenceScript>();
        _referenceResources = Collections.EmptyCollection<ReferenceResource>();
        _referenceFolders = Collections.EmptyCollection<ReferenceModelFolder>();
        _referenceDatabaseViews = Collections.EmptyCollection<ReferenceDatabaseView>();
        // This uses the same lock pattern as the parent-only constructor: name, then defaults,
        // then OnAfterInit, with the release in finally.
        EnterWriteLock();
        try
        {
            SetName(name);
            InitializeDefaultValues();
            OnAfterInit();
        }
        finally
        {
            ExitWriteLock();
        }
    }

    /// <summary>
    /// Constructor for in-memory objects
    /// </summary>
    /// <param name="key">Key of the object</param>
    private Reference(BridaNia.ObjectKeys.ObjectKey key)
        : base(key)
    {
        // Only the collections and the icon are set here. There is no name, no
        // InitializeDefaultValues, no OnAfterInit and no lock, so the enum properties stay at
        // their zero values until something sets them.
        _referenceProcesses = Collections.EmptyCollection<ReferenceProcess>();
        _referenceWebFlows = Collections.EmptyCollection<ReferenceWebFlow>();
        _referenceNRWebFlows = Collections.EmptyCollection<NewRuntime.ReferenceWebFlow>();
        _referenceActions = Collections.EmptyCollection<ReferenceAction>();
        _referenceServiceAPIMethods = Collections.EmptyCollection<ReferenceServiceAPIMethod>();
        _referenceClientActions = Collections.EmptyCollection<ReferenceClientAction>();
        _referenceEntities = Collections.EmptyCollection<ReferenceEntity>();
        _referenceStructures = Collections.EmptyCollection<ReferenceStructure>();
        _referenceRoles = Collections.EmptyCollection<ReferenceRole>();
        _referenceImages = Collections.EmptyCollection<ReferenceImage>();
        _referenceThemes = Collections.EmptyCollection<ReferenceTheme>();
        _nrReferenceThemes = Collections.EmptyCollection<NewRuntime.ReferenceTheme>();
        _referenceScripts = Collections.EmptyCollection<ReferenceScript>();
        _referenceResources = Collections.EmptyCollection<ReferenceResource>();
        _referenceFolders = Collections.EmptyCollection<ReferenceModelFolder>();
        _referenceDatabaseViews = Collections.EmptyCollection<ReferenceDatabaseView>();
        // The icon is set to Icon.Empty here and in the undo-stream constructor, but not in the
        // two parent-taking constructors.
        icon = Icon.Empty;
    }

    #endregion

    #region Serialization

    /// <summary>
    /// Constructor used by serialization
    /// </summary>
    /// <param name="reader">The deserializer</param>
    public Reference(global::ServiceStudio.Undo.IUndoDeserializer reader)
        : base(reader)
    {
        // The collections are made empty before any Read call, so every collection field has a
        // value from the start of deserialization.
        _referenceProcesses = Collections.EmptyCollection<ReferenceProcess>();
        _referenceWebFlows = Collections.EmptyCollection<ReferenceWebFlow>();
        _referenceNRWebFlows = Collections.EmptyCollection<NewRuntime.ReferenceWebFlow>();
        _referenceActions = Collections.EmptyCollection<ReferenceAction>();
        _referenceServiceAPIMethods = Collections.EmptyCollection<ReferenceServiceAPIMethod>();
        _referenceClientActions = Collections.EmptyCollection<ReferenceClientAction>();
        _referenceEntities = Collections.EmptyCollection<ReferenceEntity>();
        _referenceStructures = Collections.EmptyCollection<ReferenceStructure>();
        _referenceRoles = Collections.EmptyCollection<ReferenceRole>();
        _referenceImages = Collections.EmptyCollection<ReferenceImage>();
        _referenceThemes = Collections.EmptyCollection<ReferenceTheme>();
        _nrReferenceThemes = Collections.EmptyCollection<NewRuntime.ReferenceTheme>();
        _referenceScripts = Collections.EmptyCollection<ReferenceScript>();
        _referenceResources = Collections.EmptyCollection<ReferenceResource>();
        _referenceFolders = Collections.EmptyCollection<ReferenceModelFolder>();
        _referenceDatabaseViews = Collections.EmptyCollection<ReferenceDatabaseView>();
        icon = Icon.Empty;
        // Read is given no metadata, so values are matched to fields only by position. Fields are
        // read back in exactly the order Serialize writes them, so adding, removing or moving a
        // field needs the same change at the same position in Serialize; otherwise every later
        // value lands in the wrong field. Values go straight into backing fields, so no setter
        // logic, locking, defaults or OnAfterInit runs during undo deserialization.
        reader.Read(out _name);
        reader.Read(out _description);
        // The reference key is read here among the ordinary values, whereas the XML path reads it
        // on its own in LoadCriticalPropertyAttributes.
        reader.Read(out _referenceKey);
        reader.Read(out _referenceKind);
        reader.Read(out _referenceHash);
        // The image is read among the scalar values here, while the XML path stores it as a binary
        // element, not an attribute.
        reader.Read(out _image);
        reader.Read(out _jQueryVersion);
        reader.Read(out _espaceType);
        reader.Read(out _referenceType);
        reader.Read(out _isMobilePlugin);
        reader.Read(out _createdByTool);
        reader.Read(out _createdBy);
        reader.Read(out _lastModifiedBy);
        reader.Read(out _lastModifiedDate);
        reader.Read(out _lastMergedBy);
        reader.Read(out _lastMergedDate);
        // The folder is read back as a stored value here, while the XML path resolves it through
        // LoadReference.
        reader.Read(out _folder);
        reader.Read(out _referenceProcesses);
        // When the stream yields null for a collection, the field is reset to an empty collection.
        // This keeps the constructors' rule that child collections are never null, and each
        // collection read below repeats the same check.
        if (_referenceProcesses == null) _referenceProcesses = Collections.EmptyCollection<ReferenceProcess>();
        reader.Read(out _referenceWebFlows);
        if (_referenceWebFlows == null) _referenceWebFlows = Collections.EmptyCollection<ReferenceWebFlow>();
        reader.Read(out _referenceNRWebFlows);
        if (_referenceNRWebFlows == null) _referenceNRWebFlows = Collections.EmptyCollection<NewRuntime.ReferenceWebFlow>();
        reader.Read(out _referenceActions);
        if (_referenceActions == null) _referenceActions = Collections.EmptyCollection<ReferenceAction>();
        reader.Read(out _referenceServiceAPIMethods);
        if (_referenceServiceAPIMethods == null) _referenceServiceAPIMethods = Collections.EmptyCollection<ReferenceServiceAPIMethod>();
        reader.Read(out _referenceClientActions);
        if (_referenceClientActions == null) _referenceClientActions = Collections.EmptyCollection<ReferenceClientAction>();
        reader.Read(out _referenceEntities);
        if (_referenceEntities == null) _referenceEntities = Collections.EmptyCollection<ReferenceEntity>();
        reader.Read(out _referenceStructures);
        if (_referenceStructures == null) _referenceStructures = Collections.EmptyCollection<ReferenceStructure>();
        reader.Read(out _referenceRoles);
        if (_referenceRoles == null) _referenceRoles = Collections.EmptyCollection<ReferenceRole>();
        reader.Read(out _referenceImages);
        if (_referenceImages == null) _referenceImages = Collections.EmptyCollection<ReferenceImage>();
        // _referenceExtensionContent, like _sentinel further down, gets no empty initializer above
        // and no null check after its read, so it holds exactly what the reader returns.
        reader.Read(out _referenceExtensionContent);
        reader.Read(out _referenceThemes);
        if (_referenceThemes == null) _referenceThemes = Collections.EmptyCollection<ReferenceTheme>();
        reader.Read(out _nrReferenceThemes);
        if (_nrReferenceThemes == null) _nrReferenceThemes = Collections.EmptyCollection<NewRuntime.ReferenceTheme>();
        reader.Read(out _referenceScripts);
        if (_referenceScripts == null) _referenceScripts = Collections.EmptyCollection<ReferenceScript>();
        reader.Read(out _referenceResources);
        if (_referenceResources == null) _referenceResources = Collections.EmptyCollection<ReferenceResource>();
        // The sentinel is read between resources and folders, the same slot it takes in Serialize
        // and in InnerLoadChildren.
        reader.Read(out _sentinel);
        reader.Read(out _referenceFolders);
        if (_referenceFolders == null) _referenceFolders = Collections.EmptyCollection<ReferenceModelFolder>();
        // This is the last read, matching the final write in Serialize; any new value must be
        // added at the same end position in both places.
        reader.Read(out _referenceDatabaseViews);
        if (_referenceDatabaseViews == null) _referenceDatabaseViews = Collections.EmptyCollection<ReferenceDatabaseView>();
    }

    /// <summary>
    /// Serializes the object into an undo stream
    /// </summary>
    /// <param name="writer">The stream to serialize into</param>
    public override void Serialize(global::ServiceStudio.Serialization.IBinarySerializer writer)
    {
        // Base state is written first. This matches base(reader) in the undo-stream constructor,
        // which reads the base's values before this class reads its own.
        base.Serialize(writer);

        // Each value is written only when the writer's ShouldSerialize accepts its metadata, so
        // the writer decides which properties a given stream carries. The order of these blocks
        // fixes the order the reader constructor reads in.
        if (writer.ShouldSerialize(NamePropertyMetadata))
        {
            writer.Write(_name);
        }
        if (writer.ShouldSerialize(DescriptionPropertyMetadata))
        {
            writer.Write(_description);
        }
        if (writer.ShouldSerialize(ReferenceKeyPropertyMetadata))
        {
            // The reference key takes the third slot, right after name and description, as in the
            // reader constructor.
            writer.Write(_referenceKey);
        }
        if (writer.ShouldSerialize(ReferenceKindPropertyMetadata))
        {
            writer.Write(_referenceKind);
        }
        if (writer.ShouldSerialize(ReferenceHashPropertyMetadata))
        {
            writer.Write(_referenceHash);
        }
        if (writer.ShouldSerialize(ImagePropertyMetadata))
        {
            writer.Write(_image);
        }
        if (writer.ShouldSerialize(JQueryVersionPropertyMetadata))
        {
            writer.Write(_jQueryVersion);
        }
        if (writer.ShouldSerialize(EspaceTypePropertyMetadata))
        {
            writer.Write(_espaceType);
        }
        if (writer.ShouldSerialize(ReferenceTypePropertyMetadata))
        {
            writer.Write(_referenceType);
        }
        if (writer.ShouldSerialize(IsMobilePluginPropertyMetadata))
        {
            writer.Write(_isMobilePlugin);
        }
        if (writer.ShouldSerialize(CreatedByToolPropertyMetadata))
        {
            writer.Write(_createdByTool);
        }
        if (writer.ShouldSerialize(CreatedByPropertyMetadata))
        {
            writer.Write(_createdBy);
        }
        if (writer.ShouldSerialize(LastModifiedByPropertyMetadata))
        {
            writer.Write(_lastModifiedBy);
        }
        if (writer.ShouldSerialize(LastModifiedDatePropertyMetadata))
        {
            writer.Write(_lastModifiedDate);
        }
        if (writer.ShouldSerialize(LastMergedByPropertyMetadata))
        {
            writer.Write(_lastMergedBy);
        }
        if (writer.ShouldSerialize(LastMergedDatePropertyMetadata))
        {
            writer.Write(_lastMergedDate);
        }
        if (writer.ShouldSerialize(FolderPropertyMetadata))
        {
            writer.Write(_folder);
        }
        // From here on, collections are written through their public properties, while the scalar
        // values above are written from their backing fields.
        if (writer.ShouldSerialize(ReferenceProcessesCollectionMetadata))
        {
            writer.Write(ReferenceProcesses);
        }
        if (writer.ShouldSerialize(ReferenceWebFlowsCollectionMetadata))
        {
            writer.Write(ReferenceWebFlows);
        }
        if (writer.ShouldSerialize(ReferenceNRWebFlowsCollectionMetadata))
        {
            writer.Write(ReferenceNRWebFlows);
        }
        if (writer.ShouldSerialize(ReferenceActionsCollectionMetadata))
        {
            writer.Write(ReferenceActions);
        }
        if (writer.ShouldSerialize(ReferenceServiceAPIMethodsCollectionMetadata))
        {
            writer.Write(ReferenceServiceAPIMethods);
        }
        if (writer.ShouldSerialize(ReferenceClientActionsCollectionMetadata))
        {
            writer.Write(ReferenceClientActions);
        }
        if (writer.ShouldSerialize(ReferenceEntitiesCollectionMetadata))
        {
            writer.Write(ReferenceEntities);
        }
        if (writer.ShouldSerialize(ReferenceStructuresCollectionMetadata))
        {
            writer.Write(ReferenceStructures);
        }
        if (writer.ShouldSerialize(ReferenceRolesCollectionMetadata))
        {
            writer.Write(ReferenceRoles);
        }
        if (writer.ShouldSerialize(ReferenceImagesCollectionMetadata))
        {
            writer.Write(ReferenceImages);
        }
        // ReferenceExtensionContent is written between images and themes, the same slot it takes
        // in the reader constructor and in InnerLoadChildren.
        if (writer.ShouldSerialize(ReferenceExtensionContentCollectionMetadata))
        {
            writer.Write(ReferenceExtensionContent);
        }
        if (writer.ShouldSerialize(ReferenceThemesCollectionMetadata))
        {
            writer.Write(ReferenceThemes);
        }
        if (writer.ShouldSerialize(NRReferenceThemesCollectionMetadata))
        {
            writer.Write(NRReferenceThemes);
        }
        if (writer.ShouldSerialize(ReferenceScriptsCollectionMetadata))
        {
            writer.Write(ReferenceScripts);
        }
        if (writer.ShouldSerialize(ReferenceResourcesCollectionMetadata))
        {
            writer.Write(ReferenceResources);
        }
        // The sentinel is written as a collection under SentinelCollectionMetadata, between
        // resources and folders.
        if (writer.ShouldSerialize(SentinelCollectionMetadata))
        {
            writer.Write(Sentinel);
        }
        if (writer.ShouldSerialize(ReferenceFoldersCollectionMetadata))
        {
            writer.Write(ReferenceFolders);
        }
        // Database views are written last, matching the final Read in the reader constructor.
        if (writer.ShouldSerialize(ReferenceDatabaseViewsCollectionMetadata))
        {
            writer.Write(ReferenceDatabaseViews);
        }
    }

#endregion

    #region XmlSerialization

    /// <summary>
    /// Loads all the attributes from the save file
    /// </summary>
    /// <param name="loader">The loader</param>
    public override void LoadPropertyAttributes(global::ServiceStudio.Serialization.IObjectAttributeReader loader)
    {
        // Base attributes load first. Each field is then assigned straight from the loader by its
        // metadata, bypassing the property setters. The reference key is not loaded here, because
        // LoadCriticalPropertyAttributes does that, and neither is the image, which
        // LoadPropertyElements reads from an element.
        base.LoadPropertyAttributes(loader);
        _name = loader.GetString(NamePropertyMetadata);
        _description = loader.GetString(DescriptionPropertyMetadata);
        // Enum attributes are parsed with GetEnum for their exact enum type; each pairs with an
        // AddAttribute call for the same metadata in SavePropertyAttributes.
        _referenceKind = loader.GetEnum<BridaNia.MetaModel.Enumerations.ReferenceKind>(ReferenceKindPropertyMetadata);
        _referenceHash = loader.GetGuid(ReferenceHashPropertyMetadata);
        _jQueryVersion = loader.GetEnum<BridaNia.RuntimeCommon.JQueryVersion>(JQueryVersionPropertyMetadata);
        _espaceType = loader.GetEnum<BridaNia.MetaModel.Enumerations.SegmentationKind>(EspaceTypePropertyMetadata);
        // EspaceType on the line above uses plain GetEnum, but ReferenceType is read with
        // GetEnumWithFallback and SegmentationKind.Perceptive as the fallback value. This makes
        // ReferenceType the only enum here with an explicit value for the loader to fall back to.
        _referenceType = loader.GetEnumWithFallback<BridaNia.MetaModel.Enumerations.SegmentationKind>(ReferenceTypePropertyMetadata, BridaNia.MetaModel.Enumerations.SegmentationKind.Perceptive);
        _isMobilePlugin = loader.GetBoolean(IsMobilePluginPropertyMetadata);
        _createdByTool = loader.GetEnum<BridaNia.Model.Implementation.Enumerations.CreatedByTool>(CreatedByToolPropertyMetadata);
        _createdBy = loader.GetString(CreatedByPropertyMetadata);
        _lastModifiedBy = loader.GetString(LastModifiedByPropertyMetadata);
        // The modification and merge dates are read with GetDateTime, pairing with the
        // AddAttribute calls that save them.
        _lastModifiedDate = loader.GetDateTime(LastModifiedDatePropertyMetadata);
        _lastMergedBy = loader.GetString(LastMergedByPropertyMetadata);
        _lastMergedDate = loader.GetDateTime(LastMergedDatePropertyMetadata);
        // The folder is loaded as a reference to another model object, with this object passed as
        // the referring owner, not as a plain value. Its counterpart is SaveReference in
        // SavePropertyAttributes.
        _folder = loader.LoadReference<AbstractModelFolder>(this, FolderPropertyMetadata);
    }

    /// <summary>
    /// Loads all the critical attributes from the save file
    /// </summary>
    /// <param name="loader">The loader</param>
    public override void LoadCriticalPropertyAttributes(global::ServiceStudio.Serialization.IObjectSimpleAttributeReader loader)
    {
        // The critical pass reads only the reference key, using the simpler attribute reader and
        // GetKey. It is kept separate from LoadPropertyAttributes, which never touches
        // _referenceKey.
        base.LoadCriticalPropertyAttributes(loader);
        _referenceKey = loader.GetKey(ReferenceKeyPropertyMetadata);
    }

    /// <summary>
    /// Saves all the attributes into the save file
    /// </summary>
    /// <param name="saver">The saver</param>
    public override void SavePropertyAttributes(global::ServiceStudio.Serialization.IXmlSerializer saver)
    {
        // Mirrors LoadPropertyAttributes: base attributes first, then each attribute is added only
        // when ShouldSave accepts this object and that metadata. Values the saver declines are
        // left out of the file.
        base.SavePropertyAttributes(saver);
        if (saver.ShouldSave(this, NamePropertyMetadata))
        {
            saver.AddAttribute(NamePropertyMetadata, _name);
        }
        if (saver.ShouldSave(this, DescriptionPropertyMetadata))
        {
            saver.AddAttribute(DescriptionPropertyMetadata, _description);
        }
        if (saver.ShouldSave(this, ReferenceKeyPropertyMetadata))
        {
            // The reference key is the only attribute saved with the extra true argument. It is
            // read back in LoadCriticalPropertyAttributes, not LoadPropertyAttributes.
            saver.AddAttribute(ReferenceKeyPropertyMetadata, _referenceKey, true);
        }
        if (saver.ShouldSave(this, ReferenceKindPropertyMetadata))
        {
            saver.AddAttribute(ReferenceKindPropertyMetadata, _referenceKind);
        }
        if (saver.ShouldSave(this, ReferenceHashPropertyMetadata))
        {
            saver.AddAttribute(ReferenceHashPropertyMetadata, _referenceHash);
        }
        if (saver.ShouldSave(this, JQueryVersionPropertyMetadata))
        {
            saver.AddAttribute(JQueryVersionPropertyMetadata, _jQueryVersion);
        }
        if (saver.ShouldSave(this, EspaceTypePropertyMetadata))
        {
            saver.AddAttribute(EspaceTypePropertyMetadata, _espaceType);
        }
        if (saver.ShouldSave(this, ReferenceTypePropertyMetadata))
        {
            // ReferenceType is saved as its enum value like the others; the difference appears
            // only on load, where GetEnumWithFallback applies.
            saver.AddAttribute(ReferenceTypePropertyMetadata, _referenceType);
        }
        if (saver.ShouldSave(this, IsMobilePluginPropertyMetadata))
        {
            saver.AddAttribute(IsMobilePluginPropertyMetadata, _isMobilePlugin);
        }
        if (saver.ShouldSave(this, CreatedByToolPropertyMetadata))
        {
            saver.AddAttribute(CreatedByToolPropertyMetadata, _createdByTool);
        }
        if (saver.ShouldSave(this, CreatedByPropertyMetadata))
        {
            saver.AddAttribute(CreatedByPropertyMetadata, _createdBy);
        }
        if (saver.ShouldSave(this, LastModifiedByPropertyMetadata))
        {
            saver.AddAttribute(LastModifiedByPropertyMetadata, _lastModifiedBy);
        }
        if (saver.ShouldSave(this, LastModifiedDatePropertyMetadata))
        {
            saver.AddAttribute(LastModifiedDatePropertyMetadata, _lastModifiedDate);
        }
        if (saver.ShouldSave(this, LastMergedByPropertyMetadata))
        {
            saver.AddAttribute(LastMergedByPropertyMetadata, _lastMergedBy);
        }
        if (saver.ShouldSave(this, LastMergedDatePropertyMetadata))
        {
            saver.AddAttribute(LastMergedDatePropertyMetadata, _lastMergedDate);
        }
        if (saver.ShouldSave(this, FolderPropertyMetadata))
        {
            // The folder is saved through SaveReference with this object as owner and null as the
            // third argument, passing the current folder, which may be null.
            saver.SaveReference(this, FolderPropertyMetadata, null, _folder == null ? null : _folder);
        }
    }

    /// <summary>
    /// Loads all the properties stored in elements from the save file
    /// </summary>
    /// <param name="loader">The loader</param>
    public override void LoadPropertyElements(global::ServiceStudio.Serialization.IObjectAttributeReader loader)
    {
        // The image is the only property this class keeps as an element rather than an attribute.
        // GetElementBinary reads its binary content, paired with AddElement in
        // SavePropertyElements.
        base.LoadPropertyElements(loader);
        _image = loader.GetElementBinary(ImagePropertyMetadata);
    }

    /// <summary>
    /// Saves all the properties stored in elements into the save file
    /// </summary>
    /// <param name="saver">The saver</param>
    public override void SavePropertyElements(global::ServiceStudio.Serialization.IXmlSerializer saver)
    {
        base.SavePropertyElements(saver);
        // The image element is written only when ShouldSave accepts this object and
        // ImagePropertyMetadata.
        if (saver.ShouldSave(this, ImagePropertyMetadata))
        {
            saver.AddElement(ImagePropertyMetadata, _image);
        }
    }

    /// <summary>
    /// Loads all the children objects from the save file
    /// </summary>
    /// <param name="loader">The loader</param>
    protected override void InnerLoadChildren(global::ServiceStudio.Serialization.IXmlDeserializer loader)
    {
        // Base children load first. Each collection the loader accepts through ShouldLoad is then
        // filled by LoadChildren, which identifies it by its CollectionIndex value, so this method
        // never assigns the collection fields itself. The collections are visited in the same
        // order Serialize writes them.
        base.InnerLoadChildren(loader);
        if (loader.ShouldLoad(ReferenceProcessesCollectionMetadata))
        {
            loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.ReferenceProcesses);
        }
        if (loader.ShouldLoad(ReferenceWebFlowsCollectionMetadata))
        {
            loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.ReferenceWebFlows);
        }
        if (loader.ShouldLoad(ReferenceNRWebFlowsCollectionMetadata))
        {
            loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.ReferenceNRWebFlows);
        }
        if (loader.ShouldLoad(ReferenceActionsCollectionMetadata))
        {
            loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.ReferenceActions);
        }
        if (loader.ShouldLoad(ReferenceServiceAPIMethodsCollectionMetadata))
        {
            loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.ReferenceServiceAPIMethods);
        }
        if (loader.ShouldLoad(ReferenceClientActionsCollectionMetadata))
        {
            loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.ReferenceClientActions);
        }
        if (loader.ShouldLoad(ReferenceEntitiesCollectionMetadata))
        {
            loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.ReferenceEntities);
        }
        if (loader.ShouldLoad(ReferenceStructuresCollectionMetadata))
        {
            loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.ReferenceStructures);
        }
        if (loader.ShouldLoad(ReferenceRolesCollectionMetadata))
        {
            loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.ReferenceRoles);
        }
        if (loader.ShouldLoad(ReferenceImagesCollectionMetadata))
        {
            loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.ReferenceImages);
        }
        if (loader.ShouldLoad(ReferenceExtensionContentCollectionMetadata))
        {
            // Extension content is loaded as a child collection under its own index, like the
            // collections around it, even though the undo path reads it without an empty fallback.
            loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.ReferenceExtensionContent);
        }
        if (loader.ShouldLoad(ReferenceThemesCollectionMetadata))
        {
            loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.ReferenceThemes);
        }
        if (loader.ShouldLoad(NRReferenceThemesCollectionMetadata))
        {
            loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.NRReferenceThemes);
        }
        if (loader.ShouldLoad(ReferenceScriptsCollectionMetadata))
        {
            loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.ReferenceScripts);
        }
        if (loader.ShouldLoad(ReferenceResourcesCollectionMetadata))
        {
            loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.ReferenceResources);
        }
        if (loader.ShouldLoad(SentinelCollectionMetadata))
        {
            // The sentinel loads as a child collection under CollectionIndex.Sentinel, matching
            // SentinelCollectionMetadata in Serialize.
            loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.Sentinel);
        }
        if (loader.ShouldLoad(ReferenceFoldersCollectionMetadata))
        {
            loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.ReferenceFolders);
        }
        if (loader.ShouldLoad(ReferenceDatabaseViewsCollectionMetadata))
        {
            // Database views load last, keeping the same order as Serialize and the reader
            // constructor.
            loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.ReferenceDatabaseViews);
        }
    }
    #endregion
}
