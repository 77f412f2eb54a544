/*
 * Persists and maintains a reference process, a process signature that comes from another module.
 * The reader constructor and Serialize handle the binary round trip. The XML path has separate
 * steps for critical attributes, regular attributes, binary elements and child collections. The
 * folder is the only outgoing reference this part handles directly, so replacement, cleanup, merge
 * and import refresh all deal with it. Merging copies each scalar property from the matched
 * foreign object unless the match says to skip it, and CallEventsForMergedProperties then raises
 * update events for the properties that were set.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ServiceStudio.WeakReferences;
using ServiceStudio.Serialization;
using BridaNia.ObjectKeys;
using BridaNia.MetaModel;
using BridaNia.RuntimeCommon;
using ServiceStudio.Expressions;
using ServiceStudio.Undo;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Scope;
using ServiceStudio.Model.Interfaces;
using System.Linq;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Commands;

namespace ServiceStudio.Model {
public sealed partial class ReferenceProcess : AbstractObject, BridaNia.Model.Processes.IProcessSignature, BridaNia.Model.IFlowSignature, BridaNia.Model.IObjectSignature,
  IInputParametersProvider, IReferedByName, IObject, ITrackableObject, ISSSerializable, IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable,
  ServiceStudio.Commands.ICommandTarget, IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject,
  IDraggableType, ICustomCommandTarget, ITopLevelReferenceElement, IUserVisibleReferenceElement, IReferenceElement, ISignatureVisibleReferenceElement,
  IObjectWithWritableOriginalName, IObjectWithOriginalName, IReadOnlyObjectWithMutableName, IObjectWithWritableName, IObjectWithDescription,
  IObjectWithChangeTracking, ITopLevelReferenceElementParent, IProcess, IReferedInScope, IObjectWithCustomizableIcon, IObjectWithModelFolder, IReferer {
  #region "protected region: additional members"

	public global::System.Collections.Generic.IList<global::BridaNia.ObjectKeys.ObjectKey> UnavailableReferences { get; set; }
	public bool? PendingHiddenStatus { get; set; }
	/// <summary>
	/// True only when UnavailableReferences is set and holds at least one key. A null list and an
	/// empty list both count as available.
	/// </summary>
	public bool Unavailable
	{
		get
		{
			return UnavailableReferences != null && !UnavailableReferences.IsEmpty();
		}
	}
	/// <summary>
	/// Explicit interface member that returns false in every case, so this process is never treated
	/// as hidden when it is only referenced indirectly.
	/// </summary>
	bool ITopLevelReferenceElement.HiddenWhenIndirectlyReferenced
	{
		get
		{
			return false;
		}
	}

	/// <summary>
	/// Added behaviour needed to update Input Parameters expressions when sorting the list
	/// </summary>
	protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
	{
		// The base handler runs first, so its bookkeeping is done before any referring expression
		// is touched.
		base.InnerOnAfterCollectionUpdate(collection, reason);

		// Only a move within InputParameters triggers the rebind. Adds, removes and changes to
		// other collections leave referring expressions alone. Every ParsedExpression that refers
		// to this process gets Rebind(null).
		if (reason == UpdateReason.ChildMoved && collection == InputParametersCollectionMetadata)
		{
			ReferersOfType<ParsedExpression>()
				.Apply(expr => expr.Rebind(null));
		}
	}

  #endregion "protected region: additional members"
  #region "generated code: ReferenceProcess/CoreMembers"
  #endregion "generated code: ReferenceProcess/CoreMembers"

  #region "generated code: ReferenceProcess/MethodsDefinition"
  #endregion "generated code: ReferenceProcess/MethodsDefinition"

  #region "generated code: ReferenceProcess/ReaderConstructor"
    public ReferenceProcess(IUndoDeserializer reader) : base(reader)
    {
      // The collections and the icon start as empty values. The icon is never read from the
      // stream, so a deserialized instance always begins with Icon.Empty.
      _inputParameters = Collections.EmptySequence<Variables.ReferenceProcessInput>();
      _outputParameters = Collections.EmptySequence<Variables.ReferenceProcessOutput>();
      _processActions = Collections.EmptyCollection<AbstractProcessAction>();
      _referenceActivities = Collections.EmptyCollection<AbstractReferenceActivity>();
      icon = Icon.Empty;

      // Fields are read in the same order that Serialize writes them: scalar properties, then the
      // folder, then the input, output, action and activity collections. Changing one order
      // without the other would shift every later field.
      reader.Read(out _name);
      reader.Read(out _description);
      reader.Read(out _label);
      reader.Read(out _exposeEntity);
      reader.Read(out _image);
      reader.Read(out _createdBy);
      reader.Read(out _lastModifiedBy);
      reader.Read(out _lastModifiedDate);
      reader.Read(out _lastMergedBy);
      reader.Read(out _lastMergedDate);
      reader.Read(out _originalKey);
      reader.Read(out _originalName);
      reader.Read(out _fullSignatureHash);
      reader.Read(out _compatibilitySignatureHash);
      reader.Read(out _folder);
      reader.Read(out _inputParameters);
      // A null collection read back from the stream is replaced with an empty one. Later code such
      // as SaveChildren, which reads InputParameters.Count, then never sees null.
      if (_inputParameters == null) { _inputParameters = Collections.EmptySequence<Variables.ReferenceProcessInput>(); }
      reader.Read(out _outputParameters);
      if (_outputParameters == null) { _outputParameters = Collections.EmptySequence<Variables.ReferenceProcessOutput>(); }
      reader.Read(out _processActions);
      if (_processActions == null) { _processActions = Collections.EmptyCollection<AbstractProcessAction>(); }
      reader.Read(out _referenceActivities);
      if (_referenceActivities == null) { _referenceActivities = Collections.EmptyCollection<AbstractReferenceActivity>(); }
    }
  #endregion "generated code: ReferenceProcess/ReaderConstructor"

  #region "generated code: ReferenceProcess/Serialize"
    public override void Serialize(IBinarySerializer writer)
    {
      // The base object's data is written before this type's fields, matching the base(reader)
      // call that runs before the reads in the constructor.
      base.Serialize(writer);
      // Each property is written only when the writer accepts its metadata, so the writer decides
      // which subset of properties goes into the stream.
      if (writer.ShouldSerialize(NamePropertyMetadata))
      {
        writer.Write(_name);
      }
      if (writer.ShouldSerialize(DescriptionPropertyMetadata))
      {
        writer.Write(_description);
      }
      if (writer.ShouldSerialize(LabelPropertyMetadata))
      {
        writer.Write(_label);
      }
      if (writer.ShouldSerialize(ExposeEntityPropertyMetadata))
      {
        writer.Write(_exposeEntity);
      }
      if (writer.ShouldSerialize(ImagePropertyMetadata))
      {
        writer.Write(_image);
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
      if (writer.ShouldSerialize(OriginalKeyPropertyMetadata))
      {
        writer.Write(_originalKey);
      }
      if (writer.ShouldSerialize(OriginalNamePropertyMetadata))
      {
        writer.Write(_originalName);
      }
      if (writer.ShouldSerialize(FullSignatureHashPropertyMetadata))
      {
        writer.Write(_fullSignatureHash);
      }
      if (writer.ShouldSerialize(CompatibilitySignatureHashPropertyMetadata))
      {
        writer.Write(_compatibilitySignatureHash);
      }
      if (writer.ShouldSerialize(FolderPropertyMetadata))
      {
        // The casts pick the Write overloads for serializable objects and collections. The
        // collections are written through their public properties rather than their backing
        // fields.
        writer.Write((ISSSerializable) _folder);
      }
      if (writer.ShouldSerialize(InputParametersCollectionMetadata))
      {
        writer.Write((ISSCollection<Variables.ReferenceProcessInput>) InputParameters);
      }
      if (writer.ShouldSerialize(OutputParametersCollectionMetadata))
      {
        writer.Write((ISSCollection<Variables.ReferenceProcessOutput>) OutputParameters);
      }
      if (writer.ShouldSerialize(ProcessActionsCollectionMetadata))
      {
        writer.Write(ProcessActions);
      }
      if (writer.ShouldSerialize(ReferenceActivitiesCollectionMetadata))
      {
        writer.Write(ReferenceActivities);
      }
    }
  #endregion "generated code: ReferenceProcess/Serialize"

  #region "generated code: ReferenceProcess/XmlAttributes"
    /// <summary>
    /// Reads scalar XML attributes. Image is loaded as an element in LoadPropertyElements, the
    /// original key in LoadCriticalPropertyAttributes, and the collections in InnerLoadChildren.
    /// </summary>
    public override void LoadPropertyAttributes(IObjectAttributeReader loader)
    {
      base.LoadPropertyAttributes(loader);
      _name = loader.GetString(NamePropertyMetadata);
      _description = loader.GetString(DescriptionPropertyMetadata);
      _label = loader.GetString(LabelPropertyMetadata);
      _exposeEntity = loader.GetBoolean(ExposeEntityPropertyMetadata);
      _createdBy = loader.GetString(CreatedByPropertyMetadata);
      _lastModifiedBy = loader.GetString(LastModifiedByPropertyMetadata);
      _lastModifiedDate = loader.GetDateTime(LastModifiedDatePropertyMetadata);
      _lastMergedBy = loader.GetString(LastMergedByPropertyMetadata);
      _lastMergedDate = loader.GetDateTime(LastMergedDatePropertyMetadata);
      _originalName = loader.GetString(OriginalNamePropertyMetadata);
      _fullSignatureHash = loader.GetGuid(FullSignatureHashPropertyMetadata);
      _compatibilitySignatureHash = loader.GetGuid(CompatibilitySignatureHashPropertyMetadata);
      // The folder is stored as a reference and resolved through the loader, with this object
      // passed as the referer.
      _folder = loader.LoadReference<AbstractModelFolder>(this, FolderPropertyMetadata);
    }
  #endregion "generated code: ReferenceProcess/XmlAttributes"

  #region "generated code: ReferenceProcess/CriticalXmlAttributes"
    /// <summary>
    /// Reads only the original key. Every other scalar attribute goes through
    /// LoadPropertyAttributes.
    /// </summary>
    public override void LoadCriticalPropertyAttributes(IObjectSimpleAttributeReader loader)
    {
      base.LoadCriticalPropertyAttributes(loader);
      _originalKey = loader.GetKey(OriginalKeyPropertyMetadata);
    }
  #endregion "generated code: ReferenceProcess/CriticalXmlAttributes"

  #region "generated code: ReferenceProcess/XmlSave"
    /// <summary>
    /// Mirrors the attribute loaders: each property becomes an attribute only when the saver
    /// accepts it for this object. Image and the collections are saved by SavePropertyElements and
    /// SaveChildren.
    /// </summary>
    public override void SavePropertyAttributes(ServiceStudio.Serialization.IXmlSerializer saver)
    {
      base.SavePropertyAttributes(saver);
      if (saver.ShouldSave(this, NamePropertyMetadata))
      {
        saver.AddAttribute(NamePropertyMetadata, _name);
      }
      if (saver.ShouldSave(this, DescriptionPropertyMetadata))
      {
        saver.AddAttribute(DescriptionPropertyMetadata, _description);
      }
      if (saver.ShouldSave(this, LabelPropertyMetadata))
      {
        saver.AddAttribute(LabelPropertyMetadata, _label);
      }
      if (saver.ShouldSave(this, ExposeEntityPropertyMetadata))
      {
        saver.AddAttribute(ExposeEntityPropertyMetadata, _exposeEntity);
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
      if (saver.ShouldSave(this, OriginalKeyPropertyMetadata))
      {
        saver.AddAttribute(OriginalKeyPropertyMetadata, _originalKey, true);
      }
      if (saver.ShouldSave(this, OriginalNamePropertyMetadata))
      {
        saver.AddAttribute(OriginalNamePropertyMetadata, _originalName);
      }
      if (saver.ShouldSave(this, FullSignatureHashPropertyMetadata))
      {
        saver.AddAttribute(FullSignatureHashPropertyMetadata, _fullSignatureHash);
      }
      if (saver.ShouldSave(this, CompatibilitySignatureHashPropertyMetadata))
      {
        saver.AddAttribute(CompatibilitySignatureHashPropertyMetadata, _compatibilitySignatureHash);
      }
      if (saver.ShouldSave(this, FolderPropertyMetadata))
      {
        // The folder is saved as a reference to another object, matching LoadReference on load; a
        // null folder is passed through as null.
        saver.SaveReference(this, FolderPropertyMetadata, null, _folder == null ? null : _folder);
      }
    }
  #endregion "generated code: ReferenceProcess/XmlSave"

  #region "generated code: ReferenceProcess/XmlElement"
    public override void LoadPropertyElements(IObjectAttributeReader loader)
    {
      base.LoadPropertyElements(loader);
      // Image is binary data, so it is kept as an XML element rather than an attribute.
      _image = loader.GetElementBinary(ImagePropertyMetadata);
    }
  #endregion "generated code: ReferenceProcess/XmlElement"

  #region "generated code: ReferenceProcess/XmlSaveElements"
    public override void SavePropertyElements(ServiceStudio.Serialization.IXmlSerializer saver)
    {
      base.SavePropertyElements(saver);
      if (saver.ShouldSave(this, ImagePropertyMetadata))
      {
        // Saved as an element, matching GetElementBinary in LoadPropertyElements.
        saver.AddElement(ImagePropertyMetadata, _image);
      }
    }
  #endregion "generated code: ReferenceProcess/XmlSaveElements"

  #region "generated code: ReferenceProcess/XmlChildren"
    /// <summary>
    /// Each child collection is loaded by its collection index, and only when the loader accepts
    /// that collection's metadata.
    /// </summary>
    protected override void InnerLoadChildren(IXmlDeserializer loader)
    {
      base.InnerLoadChildren(loader);
      if (loader.ShouldLoad(InputParametersCollectionMetadata))
      {
        loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.InputParameters);
      }
      if (loader.ShouldLoad(OutputParametersCollectionMetadata))
      {
        loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.OutputParameters);
      }
      if (loader.ShouldLoad(ProcessActionsCollectionMetadata))
      {
        loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.ProcessActions);
      }
      if (loader.ShouldLoad(ReferenceActivitiesCollectionMetadata))
      {
        loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.ReferenceActivities);
      }
    }
  #endregion "generated code: ReferenceProcess/XmlChildren"

  #region "generated code: ReferenceProcess/XmlSaveChildren"
    public override void SaveChildren(ServiceStudio.Serialization.IXmlSerializer saver)
    {
      base.SaveChildren(saver);
      if (saver.ShouldSave(this, InputParametersCollectionMetadata))
      {
        // Input and output parameters are saved in list order, because their position is
        // meaningful. That position is also why moving an input triggers a rebind in
        // InnerOnAfterCollectionUpdate.
        saver.SaveChildren(this, InputParametersCollectionMetadata, InputParameters, InputParameters.Count);
      }
      if (saver.ShouldSave(this, OutputParametersCollectionMetadata))
      {
        saver.SaveChildren(this, OutputParametersCollectionMetadata, OutputParameters, OutputParameters.Count);
      }
      if (saver.ShouldSave(this, ProcessActionsCollectionMetadata))
      {
        // Process actions are sorted by Key and reference activities by OriginalKey. Their XML
        // order therefore depends on the keys, not on in-memory order; the count is passed
        // separately.
        saver.SaveChildren<AbstractProcessAction>(this, ProcessActionsCollectionMetadata, ProcessActions.OrderBy(o => o.Key), ProcessActions.Count);
      }
      if (saver.ShouldSave(this, ReferenceActivitiesCollectionMetadata))
      {
        saver.SaveChildren<AbstractReferenceActivity>(this, ReferenceActivitiesCollectionMetadata, ReferenceActivities.OrderBy(o => o.OriginalKey), ReferenceActivities.Count);
      }
    }
  #endregion "generated code: ReferenceProcess/XmlSaveChildren"

  #region "generated code: ReferenceProcess/ReferencesHandling"
    /// <summary>
    /// Handles only the folder reference, matched by object identity. If newObject is not an
    /// AbstractModelFolder, the as-cast yields null and SetFolder clears the folder.
    /// </summary>
    public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
    {
      base.ReplaceReferences(previousObject, newObject);
      if (_folder != null && object.ReferenceEquals(previousObject, _folder))
      {
        AbstractModelFolder toObject = newObject as AbstractModelFolder;
        SetFolder(toObject, SetReason.ReferenceReplaced);
      }
    }

    public override void CleanupReferences(AbstractObject previousObject)
    {
      base.CleanupReferences(previousObject);
      // Checks that change tracking on the owning eSpace is off before the field is changed
      // directly.
      OwnerESpace.TrackChanges.MustBeFalse();
      if (_folder != null && object.ReferenceEquals(previousObject, _folder))
      {
        // Unlike ReplaceReferences, this clears the field directly instead of going through
        // SetFolder.
        _folder = null;
      }
    }

    /// <summary>
    /// Yields the base type's referenced objects first, then the folder if one is set. With no
    /// folder, the sequence is exactly the base sequence.
    /// </summary>
    public override IEnumerable<AbstractObject> ReferedObjects
    {
      get
      {
        foreach (AbstractObject ancestor in base.ReferedObjects)
        {
          yield return ancestor;
        }
        if (_folder != null)
        {
          yield return _folder;
        }
      }
    }

  #endregion "generated code: ReferenceProcess/ReferencesHandling"

  #region "generated code: ReferenceProcess/Interfaces"
    IEnumerable<ServiceStudio.Model.Interfaces.IInputParameter> ServiceStudio.Model.Interfaces.IArgumentParametersProvider<ServiceStudio.Model.Interfaces.IInputParameter>.Parameters
    {
      get
      {
        // The cast is lazy, so the sequence reflects InputParameters at the time it is enumerated.
        return InputParameters.Cast<ServiceStudio.Model.Interfaces.IInputParameter>();
      }
    }
    bool ServiceStudio.Model.Interfaces.IInputOrReferenceParametersProvider<ServiceStudio.Model.Interfaces.IInputParameter>.MayAddNewParameter
    {
      get
      {
        // False whenever the object is read-only. Otherwise the answer comes from AllowImportOf
        // for the reference input kind, with an additional-data getter that returns null for every
        // tag name.
        return !IsReadOnly && AbstractObjectKind.AllowImportOf(this, Variables.AbstractProcessInputKind<Variables.ReferenceProcessInput.Kind>.Instance, new Func<string, IImportAdditionalData>(tagName => {  return null; }));
      }
    }
    AbstractObjectKind ServiceStudio.Model.Interfaces.IInputOrReferenceParametersProvider<ServiceStudio.Model.Interfaces.IInputParameter>.ParametersKind
    {
      get
      {
        return Variables.AbstractProcessInputKind<Variables.ReferenceProcessInput.Kind>.Instance;
      }
    }
    ServiceStudio.Model.Interfaces.IInputParameter ServiceStudio.Model.Interfaces.IInputOrReferenceParametersProvider<ServiceStudio.Model.Interfaces.IInputParameter>.AddNewParameter(string name, AbstractType type)
    {
      // Throws in every case, whatever MayAddNewParameter returned, so callers cannot add inputs
      // through this interface.
      throw new InvalidOperationException("Cannot add parameters because the object is readonly");
    }
  #endregion "generated code: ReferenceProcess/Interfaces"

  #region "generated code: ReferenceProcess/TrackChanges"
    /// <summary>
    /// Raises OnPropertyUpdate for each scalar property the merge reports as set, in the same order
    /// MergeRegularProperties visits them. The collections are not covered here.
    /// </summary>
    protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
    {
      base.CallEventsForMergedProperties(wasSet);
      if (wasSet(NamePropertyMetadata))
      {
        OnPropertyUpdate(NamePropertyMetadata);
      }
      if (wasSet(DescriptionPropertyMetadata))
      {
        OnPropertyUpdate(DescriptionPropertyMetadata);
      }
      if (wasSet(LabelPropertyMetadata))
      {
        OnPropertyUpdate(LabelPropertyMetadata);
      }
      if (wasSet(ExposeEntityPropertyMetadata))
      {
        OnPropertyUpdate(ExposeEntityPropertyMetadata);
      }
      if (wasSet(ImagePropertyMetadata))
      {
        OnPropertyUpdate(ImagePropertyMetadata);
      }
      if (wasSet(CreatedByPropertyMetadata))
      {
        OnPropertyUpdate(CreatedByPropertyMetadata);
      }
      if (wasSet(LastModifiedByPropertyMetadata))
      {
        OnPropertyUpdate(LastModifiedByPropertyMetadata);
      }
      if (wasSet(LastModifiedDatePropertyMetadata))
      {
        OnPropertyUpdate(LastModifiedDatePropertyMetadata);
      }
      if (wasSet(LastMergedByPropertyMetadata))
      {
        OnPropertyUpdate(LastMergedByPropertyMetadata);
      }
      if (wasSet(LastMergedDatePropertyMetadata))
      {
        OnPropertyUpdate(LastMergedDatePropertyMetadata);
      }
      if (wasSet(OriginalKeyPropertyMetadata))
      {
        OnPropertyUpdate(OriginalKeyPropertyMetadata);
      }
      if (wasSet(OriginalNamePropertyMetadata))
      {
        OnPropertyUpdate(OriginalNamePropertyMetadata);
      }
      if (wasSet(FullSignatureHashPropertyMetadata))
      {
        OnPropertyUpdate(FullSignatureHashPropertyMetadata);
      }
      if (wasSet(CompatibilitySignatureHashPropertyMetadata))
      {
        OnPropertyUpdate(CompatibilitySignatureHashPropertyMetadata);
      }
      if (wasSet(FolderPropertyMetadata))
      {
        OnPropertyUpdate(FolderPropertyMetadata);
      }
    }
  #endregion "generated code: ReferenceProcess/TrackChanges"

  #region "generated code: ReferenceProcess/Merge"
    internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
    {
      base.MergeRegularProperties(skippedProperties);
      // The cast throws if the matched foreign object is not a ReferenceProcess.
      ReferenceProcess foreignObject = (ReferenceProcess) Match.ForeignObject;
      // Every property follows the same rule: a skipped property is recorded in skippedProperties
      // and keeps its local value; otherwise the foreign value is copied with SetReason.Merge.
      if (Match.SkipProperty(NamePropertyMetadata))
      {
        skippedProperties.Add(NamePropertyMetadata);
      }
      else
      {
        SetName(foreignObject.Name, SetReason.Merge);
      }
      if (Match.SkipProperty(DescriptionPropertyMetadata))
      {
        skippedProperties.Add(DescriptionPropertyMetadata);
      }
      else
      {
        SetDescription(foreignObject.Description, SetReason.Merge);
      }
      if (Match.SkipProperty(LabelPropertyMetadata))
      {
        skippedProperties.Add(LabelPropertyMetadata);
      }
      else
      {
        SetLabel(foreignObject.Label, SetReason.Merge);
      }
      if (Match.SkipProperty(ExposeEntityPropertyMetadata))
      {
        skippedProperties.Add(ExposeEntityPropertyMetadata);
      }
      else
      {
        SetExposeEntity(foreignObject.ExposeEntity, SetReason.Merge);
      }
      if (Match.SkipProperty(ImagePropertyMetadata))
      {
        skippedProperties.Add(ImagePropertyMetadata);
      }
      else
      {
        SetImage(foreignObject.Image, SetReason.Merge);
      }
      if (Match.SkipProperty(CreatedByPropertyMetadata))
      {
        skippedProperties.Add(CreatedByPropertyMetadata);
      }
      else
      {
        SetCreatedBy(foreignObject.CreatedBy, SetReason.Merge);
      }
      if (Match.SkipProperty(LastModifiedByPropertyMetadata))
      {
        skippedProperties.Add(LastModifiedByPropertyMetadata);
      }
      else
      {
        SetLastModifiedBy(foreignObject.LastModifiedBy, SetReason.Merge);
      }
      if (Match.SkipProperty(LastModifiedDatePropertyMetadata))
      {
        skippedProperties.Add(LastModifiedDatePropertyMetadata);
      }
      else
      {
        SetLastModifiedDate(foreignObject.LastModifiedDate, SetReason.Merge);
      }
      if (Match.SkipProperty(LastMergedByPropertyMetadata))
      {
        skippedProperties.Add(LastMergedByPropertyMetadata);
      }
      else
      {
        SetLastMergedBy(foreignObject.LastMergedBy, SetReason.Merge);
      }
      if (Match.SkipProperty(LastMergedDatePropertyMetadata))
      {
        skippedProperties.Add(LastMergedDatePropertyMetadata);
      }
      else
      {
        SetLastMergedDate(foreignObject.LastMergedDate, SetReason.Merge);
      }
      if (Match.SkipProperty(OriginalKeyPropertyMetadata))
      {
        skippedProperties.Add(OriginalKeyPropertyMetadata);
      }
      else
      {
        SetOriginalKey(foreignObject.OriginalKey, SetReason.Merge);
      }
      if (Match.SkipProperty(OriginalNamePropertyMetadata))
      {
        skippedProperties.Add(OriginalNamePropertyMetadata);
      }
      else
      {
        SetOriginalName(foreignObject.OriginalName, SetReason.Merge);
      }
      if (Match.SkipProperty(FullSignatureHashPropertyMetadata))
      {
        skippedProperties.Add(FullSignatureHashPropertyMetadata);
      }
      else
      {
        SetFullSignatureHash(foreignObject.FullSignatureHash, SetReason.Merge);
      }
      if (Match.SkipProperty(CompatibilitySignatureHashPropertyMetadata))
      {
        skippedProperties.Add(CompatibilitySignatureHashPropertyMetadata);
      }
      else
      {
        SetCompatibilitySignatureHash(foreignObject.CompatibilitySignatureHash, SetReason.Merge);
      }
      if (Match.SkipProperty(FolderPropertyMetadata))
      {
        skippedProperties.Add(FolderPropertyMetadata);
      }
      else
      {
        // The foreign folder belongs to the other tree, so it is mapped to its local counterpart
        // through MatchTree before being assigned.
        AbstractModelFolder foreignResult = (AbstractModelFolder) foreignObject.Folder;
        AbstractModelFolder localResult = foreignResult == null ? null : (AbstractModelFolder) MatchTree.ForeignToLocal(foreignResult);
        // A local folder marked as a zombie is treated as no folder. The result is also null when
        // the foreign process has no folder or when ForeignToLocal returns null.
        if (localResult != null && localResult.IsZombie)
        {
          localResult = null;
        }
        SetFolder(localResult, SetReason.Merge);
      }
    }
  #endregion "generated code: ReferenceProcess/Merge"

  #region "generated code: ReferenceProcess/ScopeSection"
    public override sealed ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
    {
      // Scope lookups that reach this process are wrapped in a ReferenceProcessScopeEntry. The
      // sealed override stops subclasses from changing it.
      return new ReferenceProcessScopeEntry(parent, context, this);
    }

    protected override ScopeCache CreateTopLevelScopeEntriesCache()
    {
      return new ReferenceProcessScopeCache(this);
    }
  #endregion "generated code: ReferenceProcess/ScopeSection"

  #region "generated code: ReferenceProcess/ImportCheck"
    protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
    {
      // Import-specific refresh runs before the base refresh, so the base sees its result.
      if (reason == RefreshReason.ImportedObject)
      {
        this.RefreshStateAfterImport (additionalDataGetter);
      }
      base.InnerRefreshState(reason, wasSet, additionalDataGetter);
      // After an import or a merge, the folder value is coerced through its descriptor, because
      // the folder assigned by either path may need adjusting.
      if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
      {
        FolderPropertyDescriptor.CoerceValueAndKeepPrevious(this);
      }
    }
  #endregion "generated code: ReferenceProcess/ImportCheck"

  #region "generated code: ReferenceProcess/Implements_ServiceStudio_Model_Interfaces_IObjectWithWritableName"
    bool ServiceStudio.Model.Interfaces.IObjectWithWritableName.NameIsOptional
    {
      get
      {
        // A name is always required for this type.
        return false;
      }
    }

    ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor ServiceStudio.Model.Interfaces.IObjectWithWritableName.NamePropertyDescriptor
    {
      get
      {
        return NamePropertyDescriptor;
      }
    }
  #endregion "generated code: ReferenceProcess/Implements_ServiceStudio_Model_Interfaces_IObjectWithWritableName"

  #region "generated code: ReferenceProcess/UserAssistance"
    IPropertyMetadata IObjectWithModelFolder.FolderPropertyMetadata
    {
      get
      {
        return FolderPropertyMetadata;
      }
    }
    public override AbstractObject CustomViewParent
    {
      get
      {
        // Null when the process has no folder.
        return Folder;
      }
    }
  #endregion "generated code: ReferenceProcess/UserAssistance"

  #region "generated code: ReferenceProcess/UserAssistance"
    public override string GetDisplayNameUsedInReference(AbstractObject referer)
    {
      if (Folder != null)
      {
        // The folder's display name is prefixed with a backslash. For example, folder "Orders" and
        // base name "Approve" give "Orders\Approve"; with no folder the result is just "Approve".
        return Folder.DisplayName + "\\" + base.GetDisplayNameUsedInReference(referer);
      }
      return base.GetDisplayNameUsedInReference(referer);
    }
  #endregion "generated code: ReferenceProcess/UserAssistance"

  #region "generated code: ReferenceProcess/Implements_ServiceStudio_Model_Interfaces_IObjectWithDescription"
    PropertyMetadata IObjectWithDescription.DescriptionPropertyMetadata
    {
      get
      {
        return DescriptionPropertyMetadata;
      }
    }

    string IObjectWithDescription.CompleteDescription
    {
      get
      {
        // The complete description is exactly Description; nothing is appended.
        return this.Description;
      }
    }
  #endregion "generated code: ReferenceProcess/Implements_ServiceStudio_Model_Interfaces_IObjectWithDescription"

  #region "generated code: ReferenceProcess/TraversingMethods"
    protected override void ForEachNameDependentChildren(Action<AbstractObject> action)
    {
      // Process actions are visited before the base type's children, so the action sees them
      // first; an empty collection skips the loop.
      if (!ProcessActions.IsEmpty())
      {
        foreach (AbstractProcessAction child in ProcessActions)
        {
          AbstractObject childAsBaseClass = child;
          action(childAsBaseClass);
        }
      }
      base.ForEachNameDependentChildren(action);
    }
  #endregion "generated code: TraversingMethods"
}
} // ServiceStudio.Model namespace
