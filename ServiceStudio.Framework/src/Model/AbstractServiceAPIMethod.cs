/*
 * Extends a standalone action flow with a custom icon image, a reference to a model folder, and
 * two ordered child collections of input and output parameters. Each piece of state travels
 * through several channels: binary undo serialization (image, folder, inputs, outputs, in that
 * order), XML attributes for the folder, XML elements for the image, and XML child collections for
 * the parameters. Adding or removing parameters goes through the explicit IParent implementations,
 * which wrap the collection change in the owning eSpace's scope-cache change and then raise update
 * events. Merge, import, reference replacement and cleanup keep the folder pointing at a live
 * local folder or null. Property descriptors are built once in the static constructor and then
 * combined into a property list that all instances share.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.ObjectKeys;
using BridaNia.Internal.Db;
using BridaNia.RuntimeCommon;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Undo;
using BridaNia.Model.Implementation;
using ServiceStudio.Common;
using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel;
using ServiceStudio.Serialization;
using static ServiceStudio.Model.Variables;

namespace ServiceStudio.Model {
  public static partial class Flows {
    public abstract partial class AbstractServiceAPIMethod
      : AbstractStandaloneActionFlow, IServiceAPIMethod, IObjectWithCustomizableIcon
        , IObjectWithCustomLocalsScopeFolder, IParent<SerializableInputParameter>, IParent<SerializableOutputParameter>, IInputOrReferenceParametersProvider<IInputParameter>, IObjectWithModelFolder, ServiceStudio.Model.Interfaces.IReferer {
      /// <summary>
      /// Per-instance cache, filled on the first read of SpecificPropertyCollection.
      /// </summary>
      private List<IPropertyDescriptor> specificProperties;
      /// <summary>
      /// Both static lists are shared by every instance and are built only inside the type lock in
      /// PropertyCollection.
      /// </summary>
      private static List<IPropertyDescriptor> inheritedProperties;
      private static List<IPropertyDescriptor> propertyCollection;
      private byte[] _image;
      private AbstractModelFolder _folder;
      private ServiceStudio.Model.Icon icon = ServiceStudio.Model.Icon.Empty;
      /// <summary>
      /// Both collections start as shared empty placeholders. InitializeCollectionDuringLoad
      /// asserts that the placeholder is read-only, and it or Collections.Initialize swaps in an
      /// owned sequence before any child is added.
      /// </summary>
      private ISSSequence<SerializableInputParameter> _inputParameters = Collections.EmptySequence<SerializableInputParameter>();
      private ISSSequence<SerializableOutputParameter> _outputParameters = Collections.EmptySequence<SerializableOutputParameter>();

      /// <summary>
      /// These delegates read and write the backing fields directly, unlike the ones in the static
      /// constructor, which go through the Image and Folder properties.
      /// </summary>
      private static readonly Func<AbstractServiceAPIMethod, byte[]> _imageGetter = obj => obj._image;
      private static readonly Action<AbstractServiceAPIMethod, byte[]> _imageSetter = (obj, val) => obj._image = val;
      private static readonly Func<AbstractServiceAPIMethod, AbstractModelFolder> _folderGetter = obj => obj._folder;
      private static readonly Action<AbstractServiceAPIMethod, AbstractModelFolder> _folderSetter = (obj, val) => obj._folder = val;

      /// <summary>
      /// The metadata objects identify each property to ShouldSerialize/ShouldSave, to
      /// Match.SkipProperty during merge, and to OnPropertyUpdate events.
      /// </summary>
      public static readonly PropertyMetadata ImagePropertyMetadata = new PropertyMetadata("Image", "Icon", false, string.Empty, false, false, false, false, true, false, false, false, false, false, false, false, false, false, null);
      public static readonly PropertyMetadata FolderPropertyMetadata = new PropertyMetadata("Folder", "Folder", true, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);

      private static readonly Func<AbstractServiceAPIMethod, ISSSequence<SerializableInputParameter>> _inputParametersGetter = obj => obj._inputParameters;
      private static readonly Action<AbstractServiceAPIMethod, ISSSequence<SerializableInputParameter>> _inputParametersSetter = (obj, val) => obj._inputParameters = val;
      private static readonly Func<AbstractServiceAPIMethod, ISSSequence<SerializableOutputParameter>> _outputParametersGetter = obj => obj._outputParameters;
      private static readonly Action<AbstractServiceAPIMethod, ISSSequence<SerializableOutputParameter>> _outputParametersSetter = (obj, val) => obj._outputParameters = val;

      /// <summary>
      /// Each entry ties a child collection to its CollectionIndex and element Kind;
      /// GetChildCollectionMetadataForKind, load/save checks and collection update events all look
      /// them up.
      /// </summary>
      public static readonly CollectionMetadata InputParametersCollectionMetadata = new CollectionMetadata(CollectionIndex.InputParameters, "InputParameters", true, false, true, false, true, true, false, null, "All", false, typeof(SerializableInputParameter.Kind), false, false, false, true, false, true, false, false, false, false);
      public static readonly CollectionMetadata OutputParametersCollectionMetadata = new CollectionMetadata(CollectionIndex.OutputParameters, "OutputParameters", true, false, true, false, true, true, false, null, "All", false, typeof(SerializableOutputParameter.Kind), true, false, false, true, false, true, false, false, false, false);

      public static readonly IconPropertyDescriptor<AbstractServiceAPIMethod> ImagePropertyDescriptor;
      public static readonly ModelObjectPropertyDescriptor<AbstractServiceAPIMethod, AbstractModelFolder> FolderPropertyDescriptor;

      /// <summary>
      /// The descriptors get and set values through the Image and Folder properties rather than the
      /// fields. Their metadata lambdas ignore the object and always return the static metadata.
      /// </summary>
      static AbstractServiceAPIMethod() {
        Func<AbstractServiceAPIMethod, byte[]> imageGetter = obj => obj.Image;
        Action<AbstractServiceAPIMethod, byte[]> imageSetter = (obj, val) => obj.Image = val;
        Func<AbstractServiceAPIMethod, AbstractModelFolder> folderGetter = obj => obj.Folder;
        Action<AbstractServiceAPIMethod, AbstractModelFolder> folderSetter = (obj, val) => obj.Folder = val;

        ImagePropertyDescriptor = new IconPropertyDescriptor<AbstractServiceAPIMethod>(
          new PropertyDescriptorInfo(PropertyType.Icon, "Image", "Icon", null, null, false, false, false, true, true, false, false, obj => null, null),
          o => ImagePropertyMetadata, imageGetter, imageSetter, "Default Icon", "Custom Icon");
        FolderPropertyDescriptor = new ModelObjectPropertyDescriptor<AbstractServiceAPIMethod, AbstractModelFolder>(
          new PropertyDescriptorInfo(PropertyType.ModelFolder, "Folder", "Folder", null, null, false, false, false, false, false, true, false, obj => null, null),
          o => FolderPropertyMetadata, folderGetter, folderSetter);
      }

      protected AbstractServiceAPIMethod(AbstractObject parent) : base(parent) {
        EnterWriteLock();
        try {
        } finally {
          ExitWriteLock();
        }
      }

      protected AbstractServiceAPIMethod(ObjectKey key) : base(key) {
      }

      protected internal AbstractServiceAPIMethod(AbstractObject parent, ObjectKey key) : base(parent, key) {
        EnterWriteLock();
        try {
        } finally {
          ExitWriteLock();
        }
      }

      /// <summary>
      /// Reads fields in the same order that Serialize writes them, so the two must change
      /// together. A null collection is replaced with an empty sequence, so later calls such as
      /// IsEmpty or Count need no null checks.
      /// </summary>
      protected AbstractServiceAPIMethod(IUndoDeserializer reader) : base(reader) {
        reader.Read(out this._image);
        reader.Read(out this._folder);
        reader.Read(out this._inputParameters);
        if (this._inputParameters == null) {
          this._inputParameters = Collections.EmptySequence<SerializableInputParameter>();
        }
        reader.Read(out this._outputParameters);
        if (this._outputParameters == null) {
          this._outputParameters = Collections.EmptySequence<SerializableOutputParameter>();
        }
      }

      /// <summary>
      /// Base state is written first, then each member only if the writer's ShouldSerialize allows
      /// it. Parameters are written through their properties, while the image and folder use the
      /// fields.
      /// </summary>
      public override void Serialize(IBinarySerializer writer) {
        base.Serialize(writer);

        if (writer.ShouldSerialize(ImagePropertyMetadata)) {
          writer.Write(this._image);
        }

        if (writer.ShouldSerialize(FolderPropertyMetadata)) {
          writer.Write(this._folder);
        }
        if (writer.ShouldSerialize(InputParametersCollectionMetadata)) {
          writer.Write(this.InputParameters);
        }

        if (writer.ShouldSerialize(OutputParametersCollectionMetadata)) {
          writer.Write(this.OutputParameters);
        }
      }

      /// <summary>
      /// The folder is stored as an XML attribute reference; the image is loaded separately as an
      /// element in LoadPropertyElements.
      /// </summary>
      public override void LoadPropertyAttributes(IObjectAttributeReader loader) {
        base.LoadPropertyAttributes(loader);
        this._folder = loader.LoadReference<AbstractModelFolder>(this, FolderPropertyMetadata);
      }

      public override void SavePropertyAttributes(IXmlSerializer saver) {
        base.SavePropertyAttributes(saver);
        // The conditional yields _folder in both branches, so a null folder is saved as a null
        // reference.
        if (saver.ShouldSave(this, FolderPropertyMetadata))
          saver.SaveReference(this, FolderPropertyMetadata,
                              null, this._folder == null ? null : this._folder);
      }

      public override void LoadPropertyElements(IObjectAttributeReader loader) {
        base.LoadPropertyElements(loader);
        this._image = loader.GetElementBinary(ImagePropertyMetadata);
      }

      public override void SavePropertyElements(IXmlSerializer saver) {
        base.SavePropertyElements(saver);
        if (saver.ShouldSave(this, ImagePropertyMetadata))
          saver.AddElement(ImagePropertyMetadata, this._image);
      }

      /// <summary>
      /// Children are loaded by CollectionIndex, and only for collections the loader agrees to
      /// load. Sizing of the target sequence happens in InitializeCollectionDuringLoad.
      /// </summary>
      protected override void InnerLoadChildren(IXmlDeserializer loader) {
        base.InnerLoadChildren(loader);
        if (loader.ShouldLoad(InputParametersCollectionMetadata)) {
          loader.LoadChildren(this, CollectionIndex.InputParameters);
        }
        if (loader.ShouldLoad(OutputParametersCollectionMetadata)) {
          loader.LoadChildren(this, CollectionIndex.OutputParameters);
        }
      }

      public override void SaveChildren(IXmlSerializer saver) {
        base.SaveChildren(saver);
        if (saver.ShouldSave(this, InputParametersCollectionMetadata)) {
          // Passes the current count along with the sequence to the saver.
          saver.SaveChildren(this, InputParametersCollectionMetadata, this.InputParameters, this.InputParameters.Count);
        }
        if (saver.ShouldSave(this, OutputParametersCollectionMetadata)) {
          saver.SaveChildren(this, OutputParametersCollectionMetadata, this.OutputParameters, this.OutputParameters.Count);
        }
      }

      /// <summary>
      /// Called during load with the number of children about to arrive. An empty placeholder is
      /// replaced by an owned sequence of that capacity. A non-empty one may hold only
      /// system-structure items, which are copied into the front of a larger sequence. For example,
      /// 2 existing items and capacity 3 give a new sequence of capacity 5 that holds those 2
      /// first.
      /// </summary>
      internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, Int32 capacity) {
        switch (collectionIndex) {
          case CollectionIndex.InputParameters: {
            // The feature flag selects the assertion. With the flag off, the collection must still
            // be the read-only placeholder. With it on, it may also be writable when this index
            // may contain system objects.
            if(!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
              DebugExtensions.MustBeTrue(this._inputParameters.IsReadOnly);
            } else {
              DebugExtensions.MustBeTrue(this._inputParameters.IsReadOnly || collectionIndex.MayContainSystemObjects());
            }
            
            if (this._inputParameters.IsEmpty()) {
              this._inputParameters = Collections.CreateSSSequence<SerializableInputParameter>(this, InputParametersCollectionMetadata, capacity);
            } else {
              DebugExtensions.MustBeTrue(this._inputParameters.All(x => x.FromSystemStructure));
              var previous = this._inputParameters;
              this._inputParameters = Collections.CreateSSSequence<SerializableInputParameter>(this, InputParametersCollectionMetadata, capacity + previous.Count);
              this._inputParameters.AddAll(previous);
            }
            break;
          }
          case CollectionIndex.OutputParameters: {
            if(!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
              DebugExtensions.MustBeTrue(this._outputParameters.IsReadOnly);
            } else {
              DebugExtensions.MustBeTrue(this._outputParameters.IsReadOnly || collectionIndex.MayContainSystemObjects());
            }
            
            if (this._outputParameters.IsEmpty()) {
              this._outputParameters = Collections.CreateSSSequence<SerializableOutputParameter>(this, OutputParametersCollectionMetadata, capacity);
            } else {
              DebugExtensions.MustBeTrue(this._outputParameters.All(x => x.FromSystemStructure));
              var previous = this._outputParameters;
              this._outputParameters = Collections.CreateSSSequence<SerializableOutputParameter>(this, OutputParametersCollectionMetadata, capacity + previous.Count);
              this._outputParameters.AddAll(previous);
            }
            break;
          }
          default: {
            base.InitializeCollectionDuringLoad(collectionIndex, capacity);
            break;
          }
        }
      }

      /// <summary>
      /// Checks the public properties, so a placeholder and an initialized but empty sequence both
      /// count as empty.
      /// </summary>
      public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex) {
        switch (collectionIndex) {
          case CollectionIndex.InputParameters: {
            return InputParameters.IsEmpty();
          }
          case CollectionIndex.OutputParameters: {
            return OutputParameters.IsEmpty();
          }
          default: return base.ChildCollectionIsEmpty(collectionIndex);
        }
      }

      /// <summary>
      /// Inside the scope-cache change, the placeholder is first turned into an owned sequence,
      /// then the child is added and the result checked. Events fire only after the change
      /// completes: OnAfterChildAdded, then ChildCreated. isLazyLoading is forwarded to the eSpace.
      /// </summary>
      void IParent<SerializableInputParameter>.AddChild(SerializableInputParameter child, bool isLazyLoading) {
        this.OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
            this.InputParameters = Collections.Initialize(this.InputParameters, this, AbstractServiceAPIMethod.InputParametersCollectionMetadata);
            this.InputParameters.Add(child).AndCheckResult();
        });
        OnAfterChildAdded(child);
        OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildCreated);
      }

      void IParent<SerializableInputParameter>.RemoveChild(SerializableInputParameter child) {
        // The index is taken before removal, because after RemoveAt the child would no longer be
        // found. It is then passed to OnAfterChildRemoved.
        int indexInParent = this.InputParameters.IndexOf(child).AndCheckResult();
        this.OwnerESpace.DoModelChangeAffectingScopeCaches(() => this.InputParameters.RemoveAt(indexInParent));
        // Unlike AddChild, the collection event fires before the per-child callback here.
        OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildDeleted);
        OnAfterChildRemoved(child, indexInParent);
      }

      /// <summary>
      /// Forwards the child's original change metadata and owner, so collection listeners can tell
      /// which property of which object changed.
      /// </summary>
      void IParent<SerializableInputParameter>.OnChildUpdate(SerializableInputParameter child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
        OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
        OnAfterChildUpdated(child);
      }

      CollectionMetadata IParent<SerializableInputParameter>.GetChildCollectionMetadata(SerializableInputParameter child) { 
        return AbstractServiceAPIMethod.InputParametersCollectionMetadata;
      }

      ISSCollection<SerializableInputParameter> IParent<SerializableInputParameter>.GetChildCollection(SerializableInputParameter child) { 
        return this.InputParameters;
      }

      /// <summary>
      /// Same sequence as the input-parameter AddChild, applied to the output collection.
      /// </summary>
      void IParent<SerializableOutputParameter>.AddChild(SerializableOutputParameter child, bool isLazyLoading) {
        this.OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
            this.OutputParameters = Collections.Initialize(this.OutputParameters, this, AbstractServiceAPIMethod.OutputParametersCollectionMetadata);
            this.OutputParameters.Add(child).AndCheckResult();
        });
        OnAfterChildAdded(child);
        OnCollectionUpdate(OutputParametersCollectionMetadata, UpdateReason.ChildCreated);
      }

      void IParent<SerializableOutputParameter>.RemoveChild(SerializableOutputParameter child) {
        int indexInParent = this.OutputParameters.IndexOf(child).AndCheckResult();
        this.OwnerESpace.DoModelChangeAffectingScopeCaches(() => this.OutputParameters.RemoveAt(indexInParent));
        OnCollectionUpdate(OutputParametersCollectionMetadata, UpdateReason.ChildDeleted);
        OnAfterChildRemoved(child, indexInParent);
      }

      void IParent<SerializableOutputParameter>.OnChildUpdate(SerializableOutputParameter child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
        OnCollectionUpdate(OutputParametersCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
        OnAfterChildUpdated(child);
      }

      CollectionMetadata IParent<SerializableOutputParameter>.GetChildCollectionMetadata(SerializableOutputParameter child) { 
        return AbstractServiceAPIMethod.OutputParametersCollectionMetadata;
      }

      ISSCollection<SerializableOutputParameter> IParent<SerializableOutputParameter>.GetChildCollection(SerializableOutputParameter child) { 
        return this.OutputParameters;
      }

      /// <summary>
      /// Maps a child kind to its collection; any other kind is resolved by the base class.
      /// </summary>
      public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind) {
        if (kind == SerializableInputParameter.Kind.Instance) return InputParametersCollectionMetadata;
        if (kind == SerializableOutputParameter.Kind.Instance) return OutputParametersCollectionMetadata;
        return base.GetChildCollectionMetadataForKind(kind);
      }

      /// <summary>
      /// Acts only when the current folder is the replaced object. If newObject is not a folder,
      /// the 'as' cast yields null and the folder is cleared through SetFolder.
      /// </summary>
      public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject) {
        base.ReplaceReferences(previousObject, newObject);
        if (this._folder != null && previousObject == this._folder) {
          var newFolder = newObject as AbstractModelFolder;
          SetFolder(newFolder, SetReason.ReferenceReplaced);
        }
      }

      /// <summary>
      /// Asserts that change tracking is off, then clears the field directly, without SetFolder and
      /// without a property event.
      /// </summary>
      public override void CleanupReferences(AbstractObject previousObject) {
        base.CleanupReferences(previousObject);
        DebugExtensions.MustBeFalse(OwnerESpace.TrackChanges);
        if (this._folder != null && previousObject == this._folder) {
          this._folder = null;
        }
      }

      /// <summary>
      /// Yields the base references first, then the folder if one is set.
      /// </summary>
      public override IEnumerable<AbstractObject> ReferedObjects {
        get {
          foreach (AbstractObject referedObject in base.ReferedObjects)
            yield return referedObject;
          if (this._folder != null)
            yield return this._folder;
        }
      }

      System.Collections.Generic.IEnumerable<IInputParameter> IArgumentParametersProvider<IInputParameter>.Parameters {
        get {
          return InputParameters.Cast<IInputParameter>();
        }
      }

      /// <summary>
      /// Always false for a read-only object. Otherwise AllowImportOf decides, with a tag resolver
      /// that returns null for every tag name.
      /// </summary>
      bool IInputOrReferenceParametersProvider<IInputParameter>.MayAddNewParameter {
        get {
          return IsReadOnly ? false : AbstractObjectKind.AllowImportOf(this, SerializableInputParameter.Kind.Instance, tagName => (null));
        }
      }

      AbstractObjectKind IInputOrReferenceParametersProvider<IInputParameter>.ParametersKind {
        get {
          return SerializableInputParameter.Kind.Instance;
        }
      }

      /// <summary>
      /// Throws InvalidOperationException when MayAddNewParameter is false. The new parameter is
      /// created with this method as parent, and a type that is not an AbstractSerializableType
      /// becomes a null Type through the 'as' cast.
      /// </summary>
      IInputParameter IInputOrReferenceParametersProvider<IInputParameter>.AddNewParameter(string name, AbstractType type) {
        if (!((IInputOrReferenceParametersProvider<IInputParameter>)this).MayAddNewParameter) {
          throw new System.InvalidOperationException("Cannot add parameters because the object is readonly");
        }
        return new SerializableInputParameter(this, name) { Type = type as AbstractSerializableType };
      }

      /// <summary>
      /// Only reordering of input parameters triggers this. Every ParsedExpression referring to
      /// this object is then rebound with null; output parameter moves and other reasons do not
      /// rebind.
      /// </summary>
      protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason) {
        base.InnerOnAfterCollectionUpdate(collection, reason);
        if ((reason == UpdateReason.ChildMoved) && (collection == InputParametersCollectionMetadata)) {
          this.ReferersOfType<ParsedExpression>().Apply(r => r.Rebind(null));
        }  
      }

      /// <summary>
      /// After a merge, property events are raised only for the properties the merge actually set.
      /// </summary>
      protected override void CallEventsForMergedProperties(Func<PropertyMetadata, Boolean> wasSet) {
        base.CallEventsForMergedProperties(wasSet);

        if (wasSet(ImagePropertyMetadata))
          OnPropertyUpdate(ImagePropertyMetadata);

        if (wasSet(FolderPropertyMetadata))
          OnPropertyUpdate(FolderPropertyMetadata);
      }

      /// <summary>
      /// Properties the match says to skip are collected in skippedProperties. The image is copied
      /// from the foreign object as is. The foreign folder is mapped to its local counterpart and
      /// dropped if that counterpart is a zombie.
      /// </summary>
      internal override void MergeRegularProperties(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties) {
        base.MergeRegularProperties(skippedProperties);
        var foreign = (AbstractServiceAPIMethod)Match.ForeignObject;

        if (Match.SkipProperty(ImagePropertyMetadata)) {
          skippedProperties.Add(ImagePropertyMetadata);
        } else {
          SetImage(foreign.Image, SetReason.Merge);  
        }

        if (Match.SkipProperty(FolderPropertyMetadata)) {
          skippedProperties.Add(FolderPropertyMetadata);
        } else {
          var foreignPropValue = foreign.Folder;
          // A null foreign folder stays null without calling ForeignToLocal.
          var localPropValue = foreignPropValue==null?null:(ServiceStudio.Model.AbstractModelFolder)MatchTree.ForeignToLocal(foreignPropValue);
          if (localPropValue != null && localPropValue.IsZombie) localPropValue = null;
          SetFolder(localPropValue, SetReason.Merge);
        }
      }

      /// <summary>
      /// After an import or merge, the folder value is coerced through its descriptor, since the
      /// folder it points at may not fit this model.
      /// </summary>
      protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, Boolean> wasSet, Func<String, IImportAdditionalData> additionalDataGetter) {
        base.InnerRefreshState(reason, wasSet, additionalDataGetter);
        if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject) {
          FolderPropertyDescriptor.CoerceValueAndKeepPrevious(this);
        }
      }

      IPropertyMetadata IObjectWithModelFolder.FolderPropertyMetadata {
        get {
          return FolderPropertyMetadata;
        }
      }

      /// <summary>
      /// Custom views nest this object under its folder; with no folder this is null.
      /// </summary>
      public override AbstractObject CustomViewParent {
        get {
          return this.Folder;
        }
      }

      /// <summary>
      /// Prefixes the base name with the folder's display name and a backslash; for example, folder
      /// "Api" and base name "Get" give "Api\Get".
      /// </summary>
      public override string GetDisplayNameUsedInReference(AbstractObject referer) {
        if (this.Folder != null) {
          return this.Folder.DisplayName + @"\" + base.GetDisplayNameUsedInReference(referer);
        } else {
          return base.GetDisplayNameUsedInReference(referer);
        }
      }

      /// <summary>
      /// Four descriptors per instance: the shared Image and Folder descriptors plus two children
      /// wrappers created anew for each instance.
      /// </summary>
      protected override List<IPropertyDescriptor> SpecificPropertyCollection {
        get {
          if (this.specificProperties == null) {
            this.specificProperties = new List<IPropertyDescriptor>() { ImagePropertyDescriptor, FolderPropertyDescriptor, new ChildrenWrapperPropertyDescriptor(CollectionIndex.InputParameters, "InputParameters"), new ChildrenWrapperPropertyDescriptor(CollectionIndex.OutputParameters, "OutputParameters") };
          }
          return this.specificProperties;
        }
      }

      /// <summary>
      /// Built once for the whole type under a lock on the type object. It combines the inherited
      /// list (created empty here) with the specific descriptors of the first instance that asks,
      /// then applies CustomizePropertiesOrder. Later instances reuse that list.
      /// </summary>
      protected override List<IPropertyDescriptor> PropertyCollection {
        get {
          lock (typeof(AbstractServiceAPIMethod)) {
            if (inheritedProperties == null) {
              inheritedProperties = new List<IPropertyDescriptor>();
            }

            if (propertyCollection == null) {
              propertyCollection = new List<IPropertyDescriptor>();
              propertyCollection.AddRange(inheritedProperties);
              propertyCollection.AddRange(this.SpecificPropertyCollection);
              CustomizePropertiesOrder(propertyCollection);

            }
            return propertyCollection;
          }
        }
      }
      /// <summary>
      /// Explicit IAction implementation that returns the inherited LocalVariables sequence.
      /// </summary>
      ISSSequence<LocalVariable> IAction.LocalVariables {
        get {
          return this.LocalVariables;
        }
      }
    }
  }
}
