/*
 * Models a client action that belongs to a Reference, adding an optional model folder to the
 * signature data it inherits. The nested Kind class describes the object to the loader, importer
 * and merger: its tag name, its only allowed parent kind, its ordered property list and its two
 * child collections (input and output parameters). Every folder change that should notify the
 * model and keep referer links goes through SetFolder. Loading, undo deserialization and reference
 * cleanup write the folder field directly instead. The folder then travels through binary
 * serialization, XML save, merge, scope lookups and display names.
 */
namespace ServiceStudio.Model {
  using System;
  using System.Collections.Generic;
  using System.Diagnostics;
  using System.Linq;
  using ServiceStudio.Commands;
  using ServiceStudio.CopyPaste;
  using ServiceStudio.DragDrop;
  using ServiceStudio.WeakReferences;
  using BridaNia.Model.Logic;
  using ServiceStudio.Import;
  using BridaNia.RuntimeCommon;
  using ServiceStudio.Verify;
  using BridaNia.ObjectKeys;
  using ServiceStudio.Expressions;
  using ServiceStudio.Properties;
  using static Variables;
  using ServiceStudio.Serialization;
  using ServiceStudio.PluginAPI.DragDrop;
  using ServiceStudio.Model.Interfaces;
  using ServiceStudio.Undo;
  using ServiceStudio.Model.PropertyDescriptors;
  using ServiceStudio.Merge;
  using ServiceStudio.Scope;
  using ServiceStudio.PluginAPI.Commands;
  using BridaNia.Internal.Db;
  using BridaNia.Model.Implementation;
  using BridaNia.MetaModel;
  using BridaNia.MetaModel.ModelFeatures;
  using BridaNia.MetaModel.Enumerations;

  /// <summary>
  /// Exposes the inherited data through several signature interfaces, mostly by mapping explicit
  /// interface members onto existing properties. The static lists below are shared by every
  /// instance once built.
  /// </summary>
  public sealed class ReferenceClientAction :
    AbstractReferenceClientAction,
    BridaNia.Model.Logic.IActionSignature,
    BridaNia.Model.IFlowSignature,
    BridaNia.Model.IObjectSignature,
    BridaNia.Model.Logic.IClientActionSignature,
    IObjectWithModelFolder, ServiceStudio.Model.Interfaces.IReferer {
    /// <summary>
    /// Optional folder; null means the action sits in no folder. When it changes through SetFolder,
    /// this object is added as a referer of the new folder and removed from the old one.
    /// </summary>
    private AbstractModelFolder _folder;
    /// <summary>
    /// Per-instance cache for Properties, filled on first read and reused afterwards.
    /// </summary>
    private IEnumerable<PropertyDescriptor> properties;
    /// <summary>
    /// Static caches for the import/export property lists; propertyCollection is assembled from the
    /// other two.
    /// </summary>
    private static List<IPropertyDescriptor> specificProperties;
    private static List<IPropertyDescriptor> inheritedProperties;
    private static List<IPropertyDescriptor> propertyCollection;
    #region Overrides of ReferenceAction<ReferenceClientAction,Action>
    /// <summary>
    /// Reads the backing field directly, without the lock, validation or referer updates of
    /// SetFolder; SetFolder passes it with the matching setter to CreateChangeField.
    /// </summary>
    private static readonly Func<ReferenceClientAction, AbstractModelFolder> _folderGetter = (ReferenceClientAction obj) => obj._folder;

    /// <summary>
    /// Writes the backing field directly, bypassing SetFolder; paired with the getter above for
    /// CreateChangeField.
    /// </summary>
    private static readonly Action<ReferenceClientAction, AbstractModelFolder> _folderSetter = (ReferenceClientAction obj, AbstractModelFolder val) => obj._folder = val;

    /// <summary>
    /// Metadata for the "Folder" property; serialization, XML save, merge and update events all use
    /// this instance to identify the property.
    /// </summary>
    public static readonly PropertyMetadata FolderPropertyMetadata = new PropertyMetadata("Folder", "Folder", true, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);

    /// <summary>
    /// Binding accessors go through the public Folder property. A write made through the descriptor
    /// therefore reaches SetFolder with SetReason.PropertyChanged, which includes validation.
    /// </summary>
    private static readonly Func<ReferenceClientAction, AbstractModelFolder> _folderGetterForBinding = (obj) => obj.Folder;

    private static readonly Action<ReferenceClientAction, AbstractModelFolder> _folderSetterForBinding = (obj, val) => obj.Folder = val;

    /// <summary>
    /// Descriptor that ties the Folder property info to its metadata and to the binding accessors
    /// above.
    /// </summary>
    public static readonly ServiceStudio.Model.PropertyDescriptors.ModelObjectPropertyDescriptor<ReferenceClientAction, AbstractModelFolder> FolderPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.ModelObjectPropertyDescriptor<ReferenceClientAction, AbstractModelFolder>(new PropertyDescriptorInfo(PropertyType.Object, "Folder", "Folder", null, null, false, false, false, false, false, true, false, (obj) => null, null), (o) => FolderPropertyMetadata, _folderGetterForBinding, _folderSetterForBinding);

    /// <summary>
    /// Describes this object kind to the loader, importer and merger. Both creation hooks use the
    /// key-only constructor, so no parent or name is set at creation time.
    /// </summary>
    public sealed class Kind : AbstractReferenceClientActionKind<Kind> {
      public override string TagName {
        get { return "ReferenceClientAction"; }
      }

      public override string DisplayName {
        get { return "Client Action"; }
      }

      protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
        return new ReferenceClientAction(key);
      }

      protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
        return new ReferenceClientAction(key);
      }

      protected override string ESpaceTreeFolder {
        get { return "Client Actions"; }
      }

      /// <summary>
      /// Both conditions must hold, so the object is allowed only directly under a Reference kind,
      /// and only if the base rules also allow it.
      /// </summary>
      public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
        return BaseIsAllowedInKind(parentKind) && (parentKind == AbstractObjectKind<Reference.Kind>.Instance);
      }

      public override bool IsTopLevelScopeEntry {
        get { return true; }
      }

      public override SoftwareUnitClass SoftwareUnitClass {
        get { return SoftwareUnitClass.saClientAction; }
      }

      /// <summary>
      /// Yields fifteen descriptor/metadata pairs in a fixed order, with Folder last. It is the
      /// only pair that comes from this class rather than from inherited members.
      /// </summary>
      public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties {
        get {
          yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadata);
          yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
          yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(IsFunctionPropertyDescriptor, IsFunctionPropertyMetadata);
          yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ImagePropertyDescriptor, ImagePropertyMetadata);
          yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CreatedByPropertyDescriptor, CreatedByPropertyMetadata);
          yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastModifiedByPropertyDescriptor, LastModifiedByPropertyMetadata);
          yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastModifiedDatePropertyDescriptor, LastModifiedDatePropertyMetadata);
          yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastMergedByPropertyDescriptor, LastMergedByPropertyMetadata);
          yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastMergedDatePropertyDescriptor, LastMergedDatePropertyMetadata);
          yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(OriginalKeyPropertyDescriptor, OriginalKeyPropertyMetadata);
          yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(OriginalNamePropertyDescriptor, OriginalNamePropertyMetadata);
          yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(FullSignatureHashPropertyDescriptor, FullSignatureHashPropertyMetadata);
          yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CompatibilitySignatureHashPropertyDescriptor, CompatibilitySignatureHashPropertyMetadata);
          yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(IsAsyncPropertyDescriptor, IsAsyncPropertyMetadata);
          yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(FolderPropertyDescriptor, FolderPropertyMetadata);
        }
      }

      /// <summary>
      /// Declares no runtime properties at all.
      /// </summary>
      public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties {
        get { return Enumerable.Empty<Triplet<string, bool, string>>(); }
      }

      /// <summary>
      /// The only child collections are the input and output parameter lists.
      /// </summary>
      public override IEnumerable<CollectionMetadata> Children {
        get {
          yield return InputParametersCollectionMetadata;
          yield return OutputParametersCollectionMetadata;
        }
      }

      /// <summary>
      /// Tries the base import lookup first. Only if that returns null does it ask the referer to
      /// resolve the originally referred identifier through the importer.
      /// </summary>
      public override AbstractObject CreateReferenceOnImport(CreateReferenceOnImportArgs args) {
        return
          base.CreateReferenceOnImport(args) ??
          args.Referer.GetTopLevelReferenceOrReferenceElementOnImport(args.OriginallyReferedObjectIdentifier, args.Importer);
      }

      /// <summary>
      /// The base data is set first; the object is then treated as a top-level reference element so
      /// it can add its own data. The cast throws if self does not implement that interface.
      /// </summary>
      protected override void SetAdditionalData(AbstractObject self, Action<IImportAdditionalData> additionalDataSetter, bool forReference) {
        base.SetAdditionalData(self, additionalDataSetter, forReference);
        ((ITopLevelReferenceElement)self).SetAdditionalData(additionalDataSetter, forReference);
      }
    }

    public sealed override AbstractReferenceClientActionKind AbstractReferenceClientActionKind {
      get { return AbstractReferenceClientActionKind<Kind>.Instance; }
    }
    #endregion

    #region Signatures
    /// <summary>
    /// OfType keeps only parameters that implement the signature interface; any other element in
    /// the collection is silently skipped.
    /// </summary>
    IEnumerable<BridaNia.Model.IInputParameterSignature> BridaNia.Model.Logic.IActionSignature.InputParameters {
      get { return InputParameters.OfType<BridaNia.Model.IInputParameterSignature>(); }
    }

    IEnumerable<BridaNia.Model.IOutputParameterSignature> BridaNia.Model.Logic.IActionSignature.OutputParameters {
      get { return OutputParameters.OfType<BridaNia.Model.IOutputParameterSignature>(); }
    }

    string BridaNia.Model.Logic.IClientActionSignature.CreatedBy {
      get { return CreatedBy; }
    }

    string BridaNia.Model.Logic.IClientActionSignature.Description {
      get { return Description; }
    }

    BridaNia.Model.IFolderSignature BridaNia.Model.Logic.IClientActionSignature.Folder {
      get { return Folder; }
    }

    /// <summary>
    /// The signature's Icon is backed by the Image property.
    /// </summary>
    byte[] BridaNia.Model.Logic.IClientActionSignature.Icon {
      get { return this.Image; }
    }

    string BridaNia.Model.Logic.IClientActionSignature.LastMergedBy {
      get { return LastMergedBy; }
    }

    DateTime BridaNia.Model.Logic.IClientActionSignature.LastMergedDate {
      get { return LastMergedDate; }
    }

    string BridaNia.Model.Logic.IClientActionSignature.LastModifiedBy {
      get { return LastModifiedBy; }
    }

    DateTime BridaNia.Model.Logic.IClientActionSignature.LastModifiedDate {
      get { return LastModifiedDate; }
    }

    /// <summary>
    /// Writes through the signature interface go through SetName rather than assigning the name
    /// directly.
    /// </summary>
    string BridaNia.Model.IFlowSignature.Name {
      get { return Name; }
      set { SetName(value); }
    }
    #endregion

    #region Folder

    /// <summary>
    /// Does nothing when the new value equals the current one. Otherwise it works under the write
    /// lock: validation runs only for user edits (PropertyChanged) and may replace the value
    /// through ref. The change is recorded before the field is assigned, the new folder gains this
    /// referer before the old one loses it, and the update event is raised last. ReferenceReplaced
    /// and Merge skip validation.
    /// </summary>
    private void SetFolder(AbstractModelFolder value, SetReason reason) {
      if (_folder != value) {
        EnterWriteLock();

        try {
          if (reason == SetReason.PropertyChanged) {
            ValidateFolderChange(ref value);
          }

          AbstractModelFolder oldValue = _folder;

          // Must run before the assignment below, so the recorded state is the value being
          // replaced.
          this.CreateChangeField(_folderGetter, _folderSetter, FolderPropertyDescriptor.PropertyCSharpType);

          _folder = value;

          // A null value means "no folder", so there is nothing to register with.
          if (_folder != null) {
            _folder.AddReferer(this);
          }

          if (oldValue != null) {
            oldValue.RemoveReferer(this);
          }

          // Raised inside the lock, after both referer lists are consistent with the new value.
          OnPropertyUpdate(FolderPropertyMetadata);
        } finally {
          // The lock is released even if validation, recording or a referer update throws.
          ExitWriteLock();
        }
      }
    }

    /// <summary>
    /// Assignments go through SetFolder as a user edit, so validation can change the value actually
    /// stored.
    /// </summary>
    public AbstractModelFolder Folder {
      get { return _folder; }
      set { SetFolder(value, SetReason.PropertyChanged); }
    }
    #endregion

    #region Parent

    /// <summary>
    /// Casts the generic parent; this throws if the parent is not a Reference.
    /// </summary>
    public Reference Parent {
      get { return (Reference)GetParent(); }
    }
    #endregion

    /// <summary>
    /// Hands the action both the parent Reference and this object.
    /// </summary>
    public sealed override void Execute(ParentDependentAction action) {
      action.Execute<ReferenceClientAction>(Parent, this);
    }

    [DebuggerNonUserCode()]
    public sealed override void Accept(Visitor visitor) {
      visitor.Visit(this);
    }

    [DebuggerNonUserCode()]
    protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) {
      return visitor.OnEnter(this);
    }

    [DebuggerNonUserCode()]
    protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) {
      visitor.OnExit(this);
    }

    /// <summary>
    /// Builds the list once per instance: the base descriptors followed by Folder, turned into an
    /// array so later reads return the same array.
    /// </summary>
    public override IEnumerable<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> Properties {
      get {
        if (properties == null) {
          properties =
            base.Properties.
            Concat(FolderPropertyDescriptor).
            ToArray();
        }
        return properties;
      }
    }

    /// <summary>
    /// Only "Folder" is resolved here; any other name, including unknown ones, is handled by the
    /// base.
    /// </summary>
    public override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name) {
      if (name == FolderPropertyDescriptor.Name) {
        return FolderPropertyDescriptor;
      } else {
        return base.GetPropertyByName(name);
      }
    }

    protected override void ValidateProperties(Action<VerifyMessage> addMessage) {
      base.ValidateProperties(addMessage);
    }

    #region Children
    [DebuggerNonUserCode()]
    public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
      if (typeof(Type) == typeof(AbstractVariable)) {
        yield return InputParametersCollectionMetadata;
        yield return OutputParametersCollectionMetadata;
        yield break;
      }

      if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter)) {
        yield return InputParametersCollectionMetadata;
        yield return OutputParametersCollectionMetadata;
        yield break;
      }

      if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter)) {
        yield return InputParametersCollectionMetadata;
        yield break;
      }

      if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
        yield return InputParametersCollectionMetadata;
        yield break;
      }

      if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue)) {
        yield return InputParametersCollectionMetadata;
        yield return OutputParametersCollectionMetadata;
        yield break;
      }

      if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata)) {
        yield return InputParametersCollectionMetadata;
        yield break;
      }

      if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName)) {
        yield return InputParametersCollectionMetadata;
        yield return OutputParametersCollectionMetadata;
        yield break;
      }

      if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty)) {
        yield return InputParametersCollectionMetadata;
        yield return OutputParametersCollectionMetadata;
        yield break;
      }

      if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName)) {
        yield return InputParametersCollectionMetadata;
        yield return OutputParametersCollectionMetadata;
        yield break;
      }

      if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter)) {
        yield return InputParametersCollectionMetadata;
        yield return OutputParametersCollectionMetadata;
        yield break;
      }

      if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName)) {
        yield return InputParametersCollectionMetadata;
        yield return OutputParametersCollectionMetadata;
        yield break;
      }

      if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceElement)) {
        yield return InputParametersCollectionMetadata;
        yield return OutputParametersCollectionMetadata;
        yield break;
      }

      if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ISignatureVisibleReferenceElement)) {
        yield return InputParametersCollectionMetadata;
        yield return OutputParametersCollectionMetadata;
        yield break;
      }

      if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot)) {
        yield return InputParametersCollectionMetadata;
        yield return OutputParametersCollectionMetadata;
        yield break;
      }

      if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IUserVisibleReferenceElement)) {
        yield return InputParametersCollectionMetadata;
        yield return OutputParametersCollectionMetadata;
        yield break;
      }

      if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable)) {
        yield return InputParametersCollectionMetadata;
        yield return OutputParametersCollectionMetadata;
        yield break;
      }

      if (typeof(Type) == typeof(AbstractInputParameter)) {
        yield return InputParametersCollectionMetadata;
        yield break;
      }

      if (typeof(Type) == typeof(AbstractOutputParameter)) {
        yield return OutputParametersCollectionMetadata;
        yield break;
      }

      if (typeof(Type) == typeof(ReferenceGenericInputParameter)) {
        yield return InputParametersCollectionMetadata;
        yield break;
      }

      if (typeof(Type) == typeof(ReferenceGenericOutputParameter)) {
        yield return OutputParametersCollectionMetadata;
        yield break;
      }

      // Reached only when no branch above matched; after this call the sequence ends empty.
      CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
    }

    [DebuggerNonUserCode()]
    public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
      if (typeof(Type) == typeof(AbstractVariable)) {
        yield return InputParametersCollectionMetadata;
        yield return OutputParametersCollectionMetadata;
        yield break;
      }

      if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter)) {
        yield return InputParametersCollectionMetadata;
        yield return OutputParametersCollectionMetadata;
        yield break;
      }

      if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter)) {
        yield return InputParametersCollectionMetadata;
        yield break;
      }

      if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue)) {
        yield return InputParametersCollectionMetadata;
        yield return OutputParametersCollectionMetadata;
        yield break;
      }

      if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName)) {
        yield return InputParametersCollectionMetadata;
        yield return OutputParametersCollectionMetadata;
        yield break;
      }

      if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty)) {
        yield return InputParametersCollectionMetadata;
        yield return OutputParametersCollectionMetadata;
        yield break;
      }

      if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName)) {
        yield return InputParametersCollectionMetadata;
        yield return OutputParametersCollectionMetadata;
        yield break;
      }

      if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter)) {
        yield return InputParametersCollectionMetadata;
        yield return OutputParametersCollectionMetadata;
        yield break;
      }

      if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName)) {
        yield return InputParametersCollectionMetadata;
        yield return OutputParametersCollectionMetadata;
        yield break;
      }

      if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceElement)) {
        yield return InputParametersCollectionMetadata;
        yield return OutputParametersCollectionMetadata;
        yield break;
      }

      if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ISignatureVisibleReferenceElement)) {
        yield return InputParametersCollectionMetadata;
        yield return OutputParametersCollectionMetadata;
        yield break;
      }

      if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot)) {
        yield return InputParametersCollectionMetadata;
        yield return OutputParametersCollectionMetadata;
        yield break;
      }

      if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IUserVisibleReferenceElement)) {
        yield return InputParametersCollectionMetadata;
        yield return OutputParametersCollectionMetadata;
        yield break;
      }

      if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable)) {
        yield return InputParametersCollectionMetadata;
        yield return OutputParametersCollectionMetadata;
        yield break;
      }

      if (typeof(Type) == typeof(AbstractInputParameter)) {
        yield return InputParametersCollectionMetadata;
        yield break;
      }

      if (typeof(Type) == typeof(AbstractOutputParameter)) {
        yield return OutputParametersCollectionMetadata;
        yield break;
      }

      if (typeof(Type) == typeof(ReferenceGenericInputParameter)) {
        yield return InputParametersCollectionMetadata;
        yield break;
      }

      if (typeof(Type) == typeof(ReferenceGenericOutputParameter)) {
        yield return OutputParametersCollectionMetadata;
        yield break;
      }

      CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
    }

    /// <summary>
    /// Lists both collections, inputs first.
    /// </summary>
    public sealed override IEnumerable<CollectionMetadata> ChildCollections {
      get {
        yield return InputParametersCollectionMetadata;
        yield return OutputParametersCollectionMetadata;
      }
    }
    #endregion

    #region Constructor
    /// <summary>
    /// Convenience overload; casting the Reference to the parent interface sends it to the
    /// constructor below.
    /// </summary>
    public ReferenceClientAction(Reference parent, string name, ObjectKey originalKey) : this((Interfaces.IParent<ReferenceClientAction>)parent, name, originalKey) { }

    [ModelAPIConstructor()]
    public ReferenceClientAction(Interfaces.IParent<ReferenceClientAction> parent, string name, ObjectKey originalKey)
      : base(((Interfaces.IObject)parent).AsAbstractObject, name, originalKey) {
      EnterWriteLock();

      try {
        OnAfterInit();
      } finally {
        ExitWriteLock();
      }
    }

    /// <remarks>
    /// Constructor used by CreateInstanceFromLoader.
    /// </remarks>
    private ReferenceClientAction(ObjectKey key) : base(key) {
    }

    /// <summary>
    /// Restores the folder field directly after the base state, without SetFolder, so no referer
    /// update or change record happens here.
    /// </summary>
    public ReferenceClientAction(IUndoDeserializer reader) : base(reader) {
      reader.Read(out _folder);
    }
    #endregion

    #region Serialize
    /// <summary>
    /// The base state is written first; the folder follows only when the writer asks for this
    /// property.
    /// </summary>
    public override void Serialize(IBinarySerializer writer) {
      base.Serialize(writer);
      if (writer.ShouldSerialize(FolderPropertyMetadata)) {
        writer.Write(_folder);
      }
    }
    #endregion

    #region Load/Save
    /// <summary>
    /// Assigns the loaded folder straight to the field after the base attributes, bypassing
    /// SetFolder and its referer bookkeeping.
    /// </summary>
    public override void LoadPropertyAttributes(IObjectAttributeReader loader) {
      base.LoadPropertyAttributes(loader);
      _folder = loader.LoadReference<AbstractModelFolder>(this, FolderPropertyMetadata);
    }

    /// <summary>
    /// Saves the folder reference only when the saver reports the property should be saved; a null
    /// folder is passed through as null.
    /// </summary>
    public override void SavePropertyAttributes(IXmlSerializer saver) {
      base.SavePropertyAttributes(saver);

      if (saver.ShouldSave(this, FolderPropertyMetadata)) {
        saver.SaveReference(
          this,
          FolderPropertyMetadata,
          null,
          _folder != null ? _folder : null);
      }
    }
    #endregion

    #region References
    /// <summary>
    /// Acts only when the current folder is the object being replaced. If newObject is not a
    /// folder, the "as" cast gives null and the folder is cleared. SetFolder then updates referers
    /// without validation.
    /// </summary>
    public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject) {
      base.ReplaceReferences(previousObject, newObject);

      if (_folder != null && (previousObject == _folder)) {
        AbstractModelFolder newValue = newObject as AbstractModelFolder;

        SetFolder(newValue, SetReason.ReferenceReplaced);
      }
    }

    /// <summary>
    /// Expects change tracking to be off, then clears the field directly: nothing is recorded and
    /// nothing is removed from the old folder's referer list. It only acts when the folder is the
    /// object being cleaned up.
    /// </summary>
    public override void CleanupReferences(AbstractObject previousObject) {
      base.CleanupReferences(previousObject);

      DebugExtensions.MustBeFalse(this.OwnerESpace.TrackChanges);

      if (_folder != null && (previousObject == _folder)) {
        _folder = null;
      }
    }

    /// <summary>
    /// Yields everything the base refers to, then the folder when one is set.
    /// </summary>
    public override IEnumerable<AbstractObject> ReferedObjects {
      get {
        foreach (var referedObject in base.ReferedObjects) {
          yield return referedObject;
        }

        if (_folder != null) {
          yield return _folder;
        }
      }
    }
    #endregion

    #region Merge
    /// <summary>
    /// Raises the Folder update only when the merge actually set that property.
    /// </summary>
    protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet) {
      base.CallEventsForMergedProperties(wasSet);

      if (wasSet(FolderPropertyMetadata)) {
        OnPropertyUpdate(FolderPropertyMetadata);
      }
    }

    /// <summary>
    /// Reads the matched foreign object; the cast assumes it is also a ReferenceClientAction. A
    /// skipped Folder property is recorded for the caller. Otherwise the foreign folder is mapped
    /// to its local counterpart, and a null foreign folder stays null. Example: a foreign folder F
    /// maps to local L; if L is a zombie, null is stored instead. SetFolder runs with the Merge
    /// reason, so no validation.
    /// </summary>
    internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties) {
      base.MergeRegularProperties(skippedProperties);
      var foreignReferenceClientAction = (ReferenceClientAction)Match.ForeignObject;

      if (Match.SkipProperty(FolderPropertyMetadata)) {
        skippedProperties.Add(FolderPropertyMetadata);
      } else {
        AbstractModelFolder foreignFolder = foreignReferenceClientAction.Folder;
        AbstractModelFolder localFolder = foreignFolder != null ? ((AbstractModelFolder)MatchTree.ForeignToLocal(foreignFolder)) : null;

        // Item might have been deleted locally and we want to use it as a warning or a zombie instead.
        if (localFolder != null && localFolder.IsZombie) {
          localFolder = null;
        }
        SetFolder(localFolder, SetReason.Merge);
      }
    }
    #endregion

    #region Scope
    /// <summary>
    /// This object is never excluded from scope, whatever the context or edited property.
    /// </summary>
    protected sealed override bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition) {
      return false;
    }

    #region ScopeEntry
    /// <summary>
    /// Each call creates a new entry bound to this action.
    /// </summary>
    public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) {
      return new ReferenceClientActionScopeEntry(parent, context, this);
    }

    private class ReferenceClientActionScopeEntry : AbstractReferenceClientAction.AbstractReferenceClientActionScopeEntry {
      private ReferenceClientAction Owner { get { return (ReferenceClientAction)OwnerObject; } }

      public ReferenceClientActionScopeEntry(ScopeEntry parent, AbstractObject context, ReferenceClientAction owner)
        : base(parent, context, owner) {
      }

      #region Overrides of ScopeEntry
      /// <summary>
      /// Name of the scope tree folder under which this entry is grouped.
      /// </summary>
      public override string ScopeTreeFolder {
        get { return "User Functions"; }
      }
      #endregion
    }
    #endregion

    #region ScopeCache
    /// <summary>
    /// Top-level scope entries are cached through this cache type.
    /// </summary>
    protected override ScopeCache CreateTopLevelScopeEntriesCache() {
      return new ReferenceClientActionScopeCache(this);
    }

    private class ReferenceClientActionScopeCache : AbstractReferenceClientAction.AbstractReferenceClientActionScopeCache {
      private ReferenceClientAction Owner { get { return (ReferenceClientAction)owner; } }

      public ReferenceClientActionScopeCache(ReferenceClientAction owner)
        : base(owner) {
      }

      /// <summary>
      /// Adds nothing beyond the base entries.
      /// </summary>
      protected override void AddEntries() {
        base.AddEntries();
      }
    }
    #endregion
    #endregion

    #region Refreshes
    /// <summary>
    /// After an import or merge, the Folder descriptor coerces the current value while keeping the
    /// previous one. Other refresh reasons leave the folder as it is.
    /// </summary>
    protected override void InnerRefreshState(
      RefreshReason reason,
      Func<PropertyMetadata, bool> wasSet,
      Func<string, IImportAdditionalData> additionalDataGetter) {
      base.InnerRefreshState(reason, wasSet, additionalDataGetter);

      if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject) {
        FolderPropertyDescriptor.CoerceValueAndKeepPrevious(this);
      }
    }
    #endregion

    #region IObjectWithModelFolder Members
    /// <summary>
    /// Lets code that sees only the interface find the folder's metadata.
    /// </summary>
    IPropertyMetadata IObjectWithModelFolder.FolderPropertyMetadata {
      get { return FolderPropertyMetadata; }
    }
    #endregion

    #region Views
    /// <summary>
    /// Custom views place this object under its folder; with no folder this is null.
    /// </summary>
    public override AbstractObject CustomViewParent {
      get { return Folder; }
    }
    #endregion

    #region References

    /// <summary>
    /// Prefixes the folder's display name with a backslash. Example: folder "Utils" and base name
    /// "DoThing" give "Utils\DoThing"; with no folder, only "DoThing" is returned.
    /// </summary>
    public override string GetDisplayNameUsedInReference(AbstractObject referer) {
      if (Folder != null) {
        return Folder.DisplayName + "\\" + base.GetDisplayNameUsedInReference(referer);
      }
      return base.GetDisplayNameUsedInReference(referer);
    }

    #endregion

    #region Import/Export

    /// <summary>
    /// Created once and shared by all instances; it holds only the Folder descriptor.
    /// </summary>
    protected override List<IPropertyDescriptor> SpecificPropertyCollection {
      get {
        if (specificProperties == null) {
          specificProperties = new List<IPropertyDescriptor>
          {
            FolderPropertyDescriptor
          };
        }

        return specificProperties;
      }
    }

    /// <summary>
    /// Built under a lock on the type object: six inherited descriptors, then the specific ones,
    /// then CustomizePropertiesOrder reorders the list once. The resulting static list is shared by
    /// every instance, and later reads return it without reordering.
    /// </summary>
    protected override List<IPropertyDescriptor> PropertyCollection {
      get {
        lock (typeof(ReferenceClientAction)) {
          if (inheritedProperties == null) {
            inheritedProperties = new List<IPropertyDescriptor>
            {
              NamePropertyDescriptor,
              DescriptionPropertyDescriptor,
              IsFunctionPropertyDescriptor,
              ImagePropertyDescriptor,
              OriginalNamePropertyDescriptor,
              IsAsyncPropertyDescriptor
            };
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
    /// For import/export, the owning reference is the parent Reference.
    /// </summary>
    public override Reference ParentReference {
      get { return Parent; }
    }
    #endregion // Import/Export

    #region Misc

    /// <summary>
    /// The plain Name descriptor is returned as is.
    /// </summary>
    public override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GetNamePropertyDescriptor() {
      return NamePropertyDescriptor;
    }

    #endregion // Misc

    #region Validation
    /// <summary>
    /// Adds InvalidReferenceInReactiveType when the owning eSpace is reactive and the nearest
    /// Reference (self or ancestor) is a mobile eSpace. If no Reference is found, the ?? turns the
    /// check into false and no message is added.
    /// </summary>
    internal override void InnerVerify(System.Action<VerifyMessage> addMessage) {
      base.InnerVerify(addMessage);
      // Module reactive type (#15679) can only contain reactive client actions - Reactive Web action is not valid for a Reactive Web Module.
      if (OwnerESpace.IsReactiveEspace &&
         (this.FindParentOrSelf<Reference>()?.IsMobileEspace ?? false)) {
        addMessage(new VerifyMessage(this, VerifyMessageId.InvalidReferenceInReactiveType, DisplayName));
      }
    }
    #endregion

    /// <summary>
    /// Converts this kind into a Reference kind while still presenting the result as a client
    /// action kind through PerceivedTargetKind.
    /// </summary>
    public sealed class FromReferenceClientActionToReferenceConversion : FromTopLevelReferenceElementToReferenceConversion<FromReferenceClientActionToReferenceConversion> {
      public override AbstractObjectKind SourceKind {
        get { return AbstractReferenceClientActionKind<ReferenceClientAction.Kind>.Instance; }
      }

      public override AbstractObjectKind TargetKind {
        get { return AbstractObjectKind<Reference.Kind>.Instance; }
      }

      public override AbstractObjectKind PerceivedTargetKind {
        get { return AbstractReferenceClientActionKind<ReferenceClientAction.Kind>.Instance; }
      }
    }
  }
}
