/*
 * Gives the user action model element an optional reference to a model folder and connects that
 * reference to the element's metadata, binary and XML serialization, reference replacement,
 * merging and scope handling. The static constructor builds the folder's metadata and descriptor
 * once. The instance members then read and write the backing `_folder` field and use that same
 * metadata as the key, so saving, loading, merging and refreshing all refer to one property.
 * GetCollectionsThatMayHaveChildrenOfTypeDirectly and ChildCollections tell callers which child
 * collections of the action to search. The folder also becomes the custom view parent and prefixes
 * the display name used in references.
 */
namespace ServiceStudio.Model
{
public static partial class Flows
{
  public sealed partial class UserAction : AbstractUserAction, ServiceStudio.Model.Interfaces.IObjectWithModelFolder
  {
    /// <summary>
    /// Assigned in the static constructor to read and write `_folder` directly, without going
    /// through the Folder property that the descriptor uses.
    /// </summary>
    private static readonly System.Func<UserAction, AbstractModelFolder> _folderGetter;
    private static readonly System.Action<UserAction, AbstractModelFolder> _folderSetter;
    /// <summary>
    /// Metadata for the Folder property, used as the key in every ShouldSerialize, ShouldSave,
    /// skip, wasSet and load check below.
    /// </summary>
    public static readonly PropertyMetadata FolderPropertyMetadata;
    /// <summary>
    /// Descriptor that exposes Folder to property-based editing. It is the only entry in
    /// SpecificPropertyCollection and is coerced in InnerRefreshState after an import or merge.
    /// </summary>
    public static readonly PropertyDescriptors.ModelObjectPropertyDescriptor<UserAction, AbstractModelFolder> FolderPropertyDescriptor;
    /// <summary>
    /// These lists are built lazily and shared by every UserAction instance. Once set, they are
    /// reused and never rebuilt.
    /// </summary>
    private static System.Collections.Generic.List<PropertyDescriptors.IPropertyDescriptor> specificProperties;
    private static System.Collections.Generic.List<PropertyDescriptors.IPropertyDescriptor> inheritedProperties;
    /// <summary>
    /// Holds the inherited descriptors followed by the specific ones, in the order left by
    /// CustomizePropertiesOrder.
    /// </summary>
    private static System.Collections.Generic.List<PropertyDescriptors.IPropertyDescriptor> propertyCollection;
    /// <summary>
    /// Maps a requested element type to the collections of this action that may directly hold
    /// elements of that type. For example, requesting If yields only the nodes not shown in the
    /// eSpace tree, and requesting AbstractVariable yields local variables, input parameters and
    /// output parameters, in that order.
    /// </summary>
    [System.Diagnostics.DebuggerNonUserCode]
    public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
    {
      // The comparisons test exact type equality, not assignability. A type that is not listed
      // here gets no collections, even if it derives from a listed one.
      if (typeof(Type) == typeof(AbstractNode)) {
        yield return NodesShownInESpaceTreeCollectionMetadata;
        yield return NodesNotShownInESpaceTreeCollectionMetadata;
      }
      else if (typeof(Type) == typeof(AbstractVariable)) {
        // The local variables metadata is taken from AbstractStandaloneActionFlow and not from a
        // member of this class.
        yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
        yield return InputParametersCollectionMetadata;
        yield return OutputParametersCollectionMetadata;
      }
      else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDestination)) {
        yield return NodesNotShownInESpaceTreeCollectionMetadata;
      }
      else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget)) {
        yield return NodesShownInESpaceTreeCollectionMetadata;
        yield return NodesNotShownInESpaceTreeCollectionMetadata;
      }
      else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter)) {
        yield return InputParametersCollectionMetadata;
        yield return OutputParametersCollectionMetadata;
      }
      else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter)) {
        yield return InputParametersCollectionMetadata;
      }
      else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer)) {
        yield return NodesShownInESpaceTreeCollectionMetadata;
        yield return NodesNotShownInESpaceTreeCollectionMetadata;
      }
      else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider)) {
        yield return NodesShownInESpaceTreeCollectionMetadata;
        yield return NodesNotShownInESpaceTreeCollectionMetadata;
      }
      else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
        // Only the metadata collection can hold intermediate objects. No node or parameter
        // collection is returned for them.
        yield return MetadataCollectionMetadata;
      }
      else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference)) {
        yield return NodesShownInESpaceTreeCollectionMetadata;
      }
      else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName)) {
        yield return NodesNotShownInESpaceTreeCollectionMetadata;
      }
      else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking)) {
        yield return NodesShownInESpaceTreeCollectionMetadata;
        yield return NodesNotShownInESpaceTreeCollectionMetadata;
        yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
        yield return InputParametersCollectionMetadata;
        yield return OutputParametersCollectionMetadata;
      }
      else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue)) {
        yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
        yield return InputParametersCollectionMetadata;
        yield return OutputParametersCollectionMetadata;
      }
      else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty)) {
        yield return NodesNotShownInESpaceTreeCollectionMetadata;
      }
      else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithLicensedCache)) {
        yield return NodesShownInESpaceTreeCollectionMetadata;
        yield return NodesNotShownInESpaceTreeCollectionMetadata;
      }
      else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata)) {
        yield return NodesShownInESpaceTreeCollectionMetadata;
        yield return NodesNotShownInESpaceTreeCollectionMetadata;
        yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
        yield return InputParametersCollectionMetadata;
        yield return OutputParametersCollectionMetadata;
      }
      else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName)) {
        yield return NodesShownInESpaceTreeCollectionMetadata;
        yield return NodesNotShownInESpaceTreeCollectionMetadata;
        yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
        yield return InputParametersCollectionMetadata;
        yield return OutputParametersCollectionMetadata;
      }
      else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions)) {
        yield return NodesNotShownInESpaceTreeCollectionMetadata;
      }
      else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty)) {
        yield return NodesNotShownInESpaceTreeCollectionMetadata;
        yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
        yield return InputParametersCollectionMetadata;
        yield return OutputParametersCollectionMetadata;
      }
      else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableLabel)) {
        yield return NodesNotShownInESpaceTreeCollectionMetadata;
      }
      else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName)) {
        yield return NodesShownInESpaceTreeCollectionMetadata;
        yield return NodesNotShownInESpaceTreeCollectionMetadata;
        yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
        yield return InputParametersCollectionMetadata;
        yield return OutputParametersCollectionMetadata;
      }
      else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter)) {
        yield return InputParametersCollectionMetadata;
        yield return OutputParametersCollectionMetadata;
      }
      else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName)) {
        yield return NodesShownInESpaceTreeCollectionMetadata;
        yield return NodesNotShownInESpaceTreeCollectionMetadata;
        yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
        yield return InputParametersCollectionMetadata;
        yield return OutputParametersCollectionMetadata;
      }
      else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement)) {
        yield return InputParametersCollectionMetadata;
        yield return OutputParametersCollectionMetadata;
      }
      else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRefreshQueryTarget)) {
        yield return NodesShownInESpaceTreeCollectionMetadata;
        yield return NodesNotShownInESpaceTreeCollectionMetadata;
      }
      else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITestableObject)) {
        yield return NodesShownInESpaceTreeCollectionMetadata;
        yield return NodesNotShownInESpaceTreeCollectionMetadata;
      }
      else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot)) {
        yield return NodesShownInESpaceTreeCollectionMetadata;
        yield return NodesNotShownInESpaceTreeCollectionMetadata;
        yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
        yield return InputParametersCollectionMetadata;
        yield return OutputParametersCollectionMetadata;
      }
      else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITypeSuggestionsProvider)) {
        yield return NodesShownInESpaceTreeCollectionMetadata;
        yield return NodesNotShownInESpaceTreeCollectionMetadata;
      }
      else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable)) {
        yield return NodesShownInESpaceTreeCollectionMetadata;
        yield return NodesNotShownInESpaceTreeCollectionMetadata;
        yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
        yield return InputParametersCollectionMetadata;
        yield return OutputParametersCollectionMetadata;
      }
      else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractContentNode)) {
        yield return NodesShownInESpaceTreeCollectionMetadata;
      }
      else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractDataSet)) {
        yield return NodesShownInESpaceTreeCollectionMetadata;
        yield return NodesNotShownInESpaceTreeCollectionMetadata;
      }
      else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractExecuteAction)) {
        yield return NodesNotShownInESpaceTreeCollectionMetadata;
      }
      else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractGoToDestinationNode)) {
        yield return NodesNotShownInESpaceTreeCollectionMetadata;
      }
      else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractQuery)) {
        yield return NodesShownInESpaceTreeCollectionMetadata;
        yield return NodesNotShownInESpaceTreeCollectionMetadata;
      }
      else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractSMSContentNode)) {
        yield return NodesShownInESpaceTreeCollectionMetadata;
      }
      else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractWebContentNode)) {
        yield return NodesShownInESpaceTreeCollectionMetadata;
      }
      else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode)) {
        yield return NodesShownInESpaceTreeCollectionMetadata;
      }
      else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AdvancedQuery)) {
        yield return NodesNotShownInESpaceTreeCollectionMetadata;
      }
      else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.Assign)) {
        yield return NodesNotShownInESpaceTreeCollectionMetadata;
      }
      else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.Comment)) {
        yield return NodesNotShownInESpaceTreeCollectionMetadata;
      }
      else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.DataSet)) {
        yield return NodesNotShownInESpaceTreeCollectionMetadata;
      }
      else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.End)) {
        yield return NodesNotShownInESpaceTreeCollectionMetadata;
      }
      else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.ErrorHandler)) {
        yield return NodesNotShownInESpaceTreeCollectionMetadata;
      }
      else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.ExcelToRecordList)) {
        yield return NodesNotShownInESpaceTreeCollectionMetadata;
      }
      else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.ForEach)) {
        yield return NodesNotShownInESpaceTreeCollectionMetadata;
      }
      else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.If)) {
        yield return NodesNotShownInESpaceTreeCollectionMetadata;
      }
      else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.JSONDeserialize)) {
        yield return NodesNotShownInESpaceTreeCollectionMetadata;
      }
      else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.JSONSerialize)) {
        yield return NodesNotShownInESpaceTreeCollectionMetadata;
      }
      else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.QueueBulkSMS)) {
        yield return NodesShownInESpaceTreeCollectionMetadata;
      }
      else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.QueueInteractiveSMS)) {
        yield return NodesNotShownInESpaceTreeCollectionMetadata;
      }
      else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.RaiseError)) {
        yield return NodesNotShownInESpaceTreeCollectionMetadata;
      }
      else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.RecordListToExcel)) {
        yield return NodesNotShownInESpaceTreeCollectionMetadata;
      }
      else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.SimpleQuery)) {
        yield return NodesNotShownInESpaceTreeCollectionMetadata;
      }
      else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.Start)) {
        yield return NodesNotShownInESpaceTreeCollectionMetadata;
      }
      else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.Switch)) {
        yield return NodesNotShownInESpaceTreeCollectionMetadata;
      }
      else if (typeof(Type) == typeof(ServiceStudio.Model.Variables.AbstractInputParameter)) {
        yield return InputParametersCollectionMetadata;
      }
      else if (typeof(Type) == typeof(ServiceStudio.Model.Variables.AbstractOutputParameter)) {
        yield return OutputParametersCollectionMetadata;
      }
      else {
        // An unlisted type yields an empty sequence, and only this check runs for it. Because the
        // method is an iterator, the check happens when the result is enumerated, not when the
        // method is called.
        AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
      }
    }

    /// <summary>
    /// Lists all seven child collections in a fixed order: text resources, inputs, outputs, locals,
    /// both node collections and metadata. The text resources collection appears here but is never
    /// returned by the type lookup above.
    /// </summary>
    public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> ChildCollections
    {
      get
      {
        yield return TextResourcesCollectionMetadata;
        yield return InputParametersCollectionMetadata;
        yield return OutputParametersCollectionMetadata;
        yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
        yield return NodesShownInESpaceTreeCollectionMetadata;
        yield return NodesNotShownInESpaceTreeCollectionMetadata;
        yield return MetadataCollectionMetadata;
      }
    }

    /// <summary>
    /// Runs once before first use of the type. It sets up the field accessors, then the folder
    /// metadata, then the descriptor whose metadata callback returns that metadata.
    /// </summary>
    static UserAction() {
      _folderGetter = (UserAction obj) => obj._folder;
      _folderSetter = (UserAction obj, AbstractModelFolder val) => obj._folder = val;
      FolderPropertyMetadata = new PropertyMetadata("Folder", "Folder", true, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);
      // The descriptor is object-typed, and its scope callback returns null. Its getter and setter
      // go through the Folder property, unlike `_folderGetter` and `_folderSetter`, which touch
      // the field.
      FolderPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.ModelObjectPropertyDescriptor<UserAction, AbstractModelFolder>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Object, "Folder", "Folder", null, null, false, false, false, false, false, true, false, obj => null, null), delegate(UserAction o)
      {
        return FolderPropertyMetadata;
      }, obj => obj.Folder, delegate(UserAction obj, AbstractModelFolder val)
      {
        obj.Folder = val;
      });
    }

    /// <summary>Construct UserAction.</summary>
    /// <param name="parent">Parent ESpace object.</param>
    /// <param name="name">Element name.</param>
    public UserAction(ESpace parent, string name) : this((ServiceStudio.Model.Interfaces.IParent<UserAction>)parent, name) { }
    /// <summary>Construct UserAction based on a parent and a name.</summary>
    /// <param name="parent">Parent object.</param>
    /// <param name="name">Element name.</param>
    public UserAction(ServiceStudio.Model.Interfaces.IParent<UserAction> parent, string name) : base(((ServiceStudio.Model.Interfaces.IObject)parent).AsAbstractObject, name) {
      // OnAfterInit runs under the write lock. The finally block releases the lock even if
      // OnAfterInit throws, so a failed construction does not leave the lock held.
      EnterWriteLock();
      try {
        OnAfterInit();
      }
      finally {
        ExitWriteLock();
      }
    }

    //
    // private constructor from an object key
    //
    UserAction(BridaNia.ObjectKeys.ObjectKey key) : base(key) { }

    //
    // Generic UserAction constructor
    //
    [ModelAPIConstructor]
    internal UserAction(ServiceStudio.Model.Interfaces.IParent<UserAction> parent, BridaNia.ObjectKeys.ObjectKey key, string name) : base(((ServiceStudio.Model.Interfaces.IObject)parent).AsAbstractObject, key, name) {
      // Follows the same locked OnAfterInit sequence as the name-only constructor, but with a
      // caller-supplied object key.
      EnterWriteLock();
      try {
        OnAfterInit();
      }
      finally {
        ExitWriteLock();
      }
    }

    /// <summary>
    /// Construct UserAction
    /// </summary>
    /// <param name="reader">Invoked from deserializer</param>
    public UserAction(ServiceStudio.Undo.IUndoDeserializer reader) : base(reader) {
      // Reads the folder reference after the base class has restored its own state.
      reader.Read<AbstractModelFolder>(out _folder);
    }

    /// <summary>Serializes this object.</summary>
    /// <param name="writer">Parameter to be filled with serialized data.</param>
    public override void Serialize(ServiceStudio.Serialization.IBinarySerializer writer) {
      // Writes base state first. The folder is written only when the writer asks for
      // FolderPropertyMetadata, so it can be left out entirely.
      base.Serialize(writer);
      if (writer.ShouldSerialize(FolderPropertyMetadata))
        writer.Write(_folder);
    }

    public override void LoadPropertyAttributes(ServiceStudio.Serialization.IObjectAttributeReader loader) {
      base.LoadPropertyAttributes(loader);
      // Resolves the folder reference through the loader, keyed by the folder metadata, after the
      // base attributes have loaded.
      _folder = loader.LoadReference<AbstractModelFolder>(this, FolderPropertyMetadata);
    }

    public override void SavePropertyAttributes(ServiceStudio.Serialization.IXmlSerializer saver) {
      base.SavePropertyAttributes(saver);
      // The folder reference is saved only when the saver decides this property should be saved
      // for this object.
      if (saver.ShouldSave(this, FolderPropertyMetadata))
        saver.SaveReference(this, FolderPropertyMetadata, null, _folder == null ? null : _folder);
    }

    public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject) {
      base.ReplaceReferences(previousObject, newObject);
      // Acts only when the replaced object is the current folder. Because of the `as` cast, a
      // replacement that is not an AbstractModelFolder sets the folder to null. The change goes
      // through SetFolder with ReferenceReplaced as the reason.
      if (_folder != null && ReferenceEquals(previousObject, _folder)) {
            AbstractModelFolder newObject_ServiceStudio_Model_AbstractModelFolder = newObject as AbstractModelFolder;
        SetFolder(newObject_ServiceStudio_Model_AbstractModelFolder, SetReason.ReferenceReplaced);
      }
    }

    public override void CleanupReferences(AbstractObject previousObject) {
      base.CleanupReferences(previousObject);
      // Asserts that change tracking is off for the owning eSpace. The folder is then cleared by
      // writing the field directly instead of calling SetFolder.
      global::BridaNia.RuntimeCommon.DebugExtensions.MustBeFalse(OwnerESpace.TrackChanges);
      if (_folder != null && ReferenceEquals(previousObject, _folder)) {
        _folder = null;
      }
    }

    /// <summary>
    /// Yields every object the base class refers to, then the folder. Nothing is yielded for the
    /// folder when it is null.
    /// </summary>
    public override System.Collections.Generic.IEnumerable<AbstractObject> ReferedObjects {
      get
      {
        foreach (var referedObject in base.ReferedObjects)
          yield return referedObject;
        if (_folder != null)
          yield return _folder;
      }
    }

    protected override void CallEventsForMergedProperties(System.Func<PropertyMetadata, bool> wasSet) {
      base.CallEventsForMergedProperties(wasSet);
      // After the base properties, raises a property update for Folder only when the merge reports
      // that the property was set.
      if (wasSet(FolderPropertyMetadata)) {
        OnPropertyUpdate(FolderPropertyMetadata);
      }
    }

    //Merge property values from given object
    internal override void MergeRegularProperties(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties) {
      // The cast assumes the matched foreign object is a UserAction. Any other type throws
      // InvalidCastException.
      base.MergeRegularProperties(skippedProperties);
            ServiceStudio.Model.Flows.UserAction matchingForeignObject = (ServiceStudio.Model.Flows.UserAction) Match.ForeignObject;
      // When the merge skips the folder, the property is recorded in skippedProperties and the
      // local folder is left untouched.
      if (ServiceStudio.Merge.MergeExtensions.SkipProperty(Match, FolderPropertyMetadata)) {
        skippedProperties.Add(FolderPropertyMetadata);
        return;
      }
            AbstractModelFolder Folder_merged = matchingForeignObject.Folder;
            // Maps the foreign folder to its local counterpart through the match tree. A null
            // foreign folder stays null.
            AbstractModelFolder Folder_merged_local = Folder_merged == null ? null : (AbstractModelFolder)MatchTree.ForeignToLocal(Folder_merged);
      // A local folder that is a zombie is treated as no folder, so the action ends up unfiled
      // rather than pointing at it.
      if (Folder_merged_local != null && Folder_merged_local.IsZombie)
        Folder_merged_local = null;
      SetFolder(Folder_merged_local, SetReason.Merge);
    }

    //Hook to decide to not cache this object, returning true enables the not caching
    protected sealed override bool InnerExcludeFromScope(AbstractObject context, ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor propertyInEdition) {
      // User actions are never excluded from scope caching, whatever the context or edited
      // property.
      return false;
    }

    //Returns an entry that provides the view of the item on the Scope tree.
    public sealed override ServiceStudio.Scope.ScopeEntry AsScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context) {
      // Scope tree entries for this action are always UserActionScopeEntry instances bound to the
      // given parent and context.
      return new UserActionScopeEntry(parent, context, this);
    }

    //Returns a cache that knows about the top level contents of the Scope
    protected override ServiceStudio.Scope.ScopeCache CreateTopLevelScopeEntriesCache() {
      return new UserActionScopeCache(this);
    }

    //Hook for the object to refresh his state when a specific property changes
    protected override void InnerRefreshState(RefreshReason reason, System.Func<PropertyMetadata, bool> wasSet, System.Func<string, ServiceStudio.Import.IImportAdditionalData> additionalDataGetter) {
      base.InnerRefreshState(reason, wasSet, additionalDataGetter);
      // The folder value is coerced only after an import or a merge, not for other refresh
      // reasons.
      if (RefreshReason.ImportedObject == reason || RefreshReason.MergedObject == reason) {
        FolderPropertyDescriptor.CoerceValueAndKeepPrevious(this);
      }
    }

    /// <summary>
    /// The interface property returns the same static metadata instance as the public field.
    /// </summary>
    BridaNia.MetaModel.IPropertyMetadata ServiceStudio.Model.Interfaces.IObjectWithModelFolder.FolderPropertyMetadata {
      get {
        return FolderPropertyMetadata;
      }
    }

    /// <summary>
    /// The folder acts as the custom view parent. When no folder is set, this is null.
    /// </summary>
    public override AbstractObject CustomViewParent { get { return Folder; } }

    /// <summary>
    /// A folder prefixes the base name with a backslash. For example, folder "Utils" and base name
    /// "Login" give "Utils\Login". Without a folder, the base name is returned unchanged.
    /// </summary>
    public override string GetDisplayNameUsedInReference(AbstractObject referer){
      if (Folder != null) {
        return Folder.DisplayName + @"\" + base.GetDisplayNameUsedInReference(referer);
      } 
      return base.GetDisplayNameUsedInReference(referer);
    }

    //Properties of this object
    protected override System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection {
      get {
        // Built on first access without its own lock. It contains only the folder descriptor.
        if (specificProperties == null){
          specificProperties = new System.Collections.Generic.List <ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> {
            FolderPropertyDescriptor};
        }
        return specificProperties;
      }
    }

    protected override System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> PropertyCollection {
      get {
        // Locking on the type object serializes the first-time construction of these shared static
        // lists across threads. Later calls take the lock and return the cached list.
        lock(typeof(UserAction)) {
          if (inheritedProperties == null){
            inheritedProperties = new System.Collections.Generic.List <ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> {
              NamePropertyDescriptor, 
              DescriptionPropertyDescriptor, 
              PublicPropertyDescriptor, 
              IsFunctionPropertyDescriptor, 
              ImagePropertyDescriptor, 
              CachePropertyDescriptor};
          }
          if (propertyCollection == null) {
            propertyCollection = new System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
            // Inherited descriptors come first and Folder follows, so Folder is the seventh entry
            // before any reordering.
            propertyCollection.AddRange(inheritedProperties);
            propertyCollection.AddRange(SpecificPropertyCollection);
            // The reordering runs once, when the list is built. Its result is the list that every
            // later call returns.
            CustomizePropertiesOrder(propertyCollection);
          }
          return propertyCollection;
        }
      }
    }
  } // UserAction
}
} // ServiceStudio.Model.Flows
