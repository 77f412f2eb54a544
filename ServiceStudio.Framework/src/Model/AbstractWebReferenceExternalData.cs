/*
 * Keeps a model object holding a URL string, a Data string and a sequence of AbstractMetadata
 * children, and lets subclasses supply its concrete kind. Each string passes through a setter that
 * normalizes the value, records an undoable change under the write lock and raises a property
 * update. Children are added and removed through the IParent interface, inside a scope-cache
 * change block, followed by collection notifications. The same three values move through undo
 * binary serialization, XML save and load (URL as an attribute, Data as an element, Metadata as
 * child nodes), and merge, where the foreign object's values are copied in unless the match skips
 * them.
 */
namespace ServiceStudio.Model
{
  using C5;
  using BridaNia.MetaModel;
  using BridaNia.MetaModel.ModelFeatures;
  using BridaNia.Model.Implementation;
  using BridaNia.Model.Internal;
  using BridaNia.ObjectKeys;
  using BridaNia.RuntimeCommon;
  using ServiceStudio.Commands;
  using ServiceStudio.Common;
  using ServiceStudio.CopyPaste;
  using ServiceStudio.DragDrop;
  using ServiceStudio.Hashes;
  using ServiceStudio.Import;
  using ServiceStudio.Merge;
  using ServiceStudio.Model.Interfaces;
  using ServiceStudio.Model.PropertyDescriptors;
  using ServiceStudio.ModelFeatures;
  using ServiceStudio.PluginAPI.Commands;
  using ServiceStudio.PluginAPI.DragDrop;
  using ServiceStudio.Scope;
  using ServiceStudio.Serialization;
  using ServiceStudio.Undo;
  using ServiceStudio.Verify;
  using System;
  using System.Collections.Generic;
  using System.Linq;

  public abstract partial class AbstractWebReferenceExternalData : AbstractObject, IIntermediateObject, IXmlSerializable, IPasteTarget, IImportTarget, IDraggableObject, IDropTarget, IDraggableType, ICustomCommandTarget, IParent<AbstractMetadata>
  {
    private string _url;
    private string _data;
    private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
    private static List<IPropertyDescriptor> specificProperties;
    private static List<IPropertyDescriptor> inheritedProperties;
    private static List<IPropertyDescriptor> propertyCollection;
    /// <summary>
    /// Returns false whatever showHiddenProperties is, so this object never adds properties as an
    /// intermediate object.
    /// </summary>
    bool IIntermediateObject.ContributesWithProperties(bool showHiddenProperties)
        => false;

    /// <summary>
    /// Merge identity is built from the URL, so two objects of this type are paired during merge by
    /// their URL value.
    /// </summary>
    protected override MergeId InnerGetMergeId() => new MergeId(this, URL); 

    /// <summary>
    /// Public entry point to the protected URL setter, so callers get the same normalization, undo
    /// record and update event as any other URL change.
    /// </summary>
    public void ChangeURL(string newURL)
    {
        URL = newURL;
    }

    #region AbstractObjectKind

    public abstract AbstractWebReferenceExternalDataKind AbstractWebReferenceExternalDataKind { get; }

    /// <summary>
    /// Sealed so every subclass reports its kind only through AbstractWebReferenceExternalDataKind,
    /// keeping the general kind and the intermediate kind the same object.
    /// </summary>
    public sealed override AbstractObjectKind AbstractObjectKind => AbstractWebReferenceExternalDataKind;

    IIntermediateObjectKind IIntermediateObject.IntermediateObjectKind => AbstractWebReferenceExternalDataKind;

    #endregion

    #region URL

    /// <summary>
    /// Static field accessors handed to Operations.CreateChangeField, so an undo can read and
    /// restore _url without going through the normalizing setter.
    /// </summary>
    private static readonly Func<AbstractWebReferenceExternalData, String> _urlGetter = obj => obj._url;
    private static readonly Action<AbstractWebReferenceExternalData, String> _urlSetter = (obj, val) => { obj._url = val; };

    public String URL
    {
        get
        {
          return _url;
        }
        protected set { SetURL(value, SetReason.PropertyChanged); }
    }

    public static readonly PropertyMetadata URLPropertyMetadata = new PropertyMetadata("URL", "URL", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

    #region URLPropertyDescriptor

    private static readonly Func<AbstractWebReferenceExternalData, String> URLCSharpGetter = obj => obj.URL;

    public static readonly StringPropertyDescriptor<AbstractWebReferenceExternalData> URLPropertyDescriptor = new StringPropertyDescriptor<AbstractWebReferenceExternalData>(
        new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.URL, "URL", "URL", null, null, true, false, false, true, true, false, false, obj => null, null),
        (AbstractWebReferenceExternalData o) => URLPropertyMetadata,
        URLCSharpGetter,
        null,
        false);

    #endregion

    /// <summary>
    /// The reason argument is not read here; URL setting, construction and merge all reach the same
    /// path.
    /// </summary>
    private void SetURL(String/*!*/ value, SetReason reason)
    {
        // New lines are removed before comparing, so a value that differs only by line breaks
        // counts as no change and records nothing.
        value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

        if (_url != value)
        {
            // The change record is created before the field is written, so it can capture the old
            // value for undo; the update event is raised while the lock is still held.
            EnterWriteLock();
            try
            {
                Operations.CreateChangeField(this, _urlGetter, _urlSetter, URLPropertyDescriptor.PropertyCSharpType);
                _url = value;

                OnPropertyUpdate(URLPropertyMetadata);
            }
            finally
            {
                ExitWriteLock();
            }
        }
    }

    #endregion URL

    #region Data

    private static readonly Func<AbstractWebReferenceExternalData, String> _dataGetter = obj => obj._data;
    private static readonly Action<AbstractWebReferenceExternalData, String> _dataSetter = (obj, val) => { obj._data = val; };

    public String Data
    {
        get
        {
          return _data;
        }
        protected set { SetData(value, SetReason.PropertyChanged); }
    }

    public static readonly PropertyMetadata DataPropertyMetadata = new PropertyMetadata("Data", "Data", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

    #region DataPropertyDescriptor

    private static readonly Func<AbstractWebReferenceExternalData, String> DataCSharpGetter = obj => obj.Data;

    public static readonly StringPropertyDescriptor<AbstractWebReferenceExternalData> DataPropertyDescriptor = new StringPropertyDescriptor<AbstractWebReferenceExternalData>(
        new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.CDATA, "Data", "Content", null, null, true, false, false, true, true, false, false, obj => null, null),
        (AbstractWebReferenceExternalData o) => DataPropertyMetadata,
        DataCSharpGetter,
        null,
        false);

    #endregion

    /// <summary>
    /// Same pattern as SetURL, but Data goes through FixEmptyStringAndNormalizeNewLines, so
    /// multi-line content keeps its line breaks in normalized form instead of losing them.
    /// </summary>
    private void SetData(String/*!*/ value, SetReason reason)
    {
        value = StringUtils.FixEmptyStringAndNormalizeNewLines(value);

        if (_data != value)
        {
            EnterWriteLock();
            try
            {
                Operations.CreateChangeField(this, _dataGetter, _dataSetter, DataPropertyDescriptor.PropertyCSharpType);
                _data = value;

                OnPropertyUpdate(DataPropertyMetadata);
            }
            finally
            {
                ExitWriteLock();
            }
        }
    }

    #endregion Data

    #region MergeableObject

    public override bool IsMergeUnit => false;

    #endregion MergeableObject

    #region AbstractConstruction

    /// <summary>
    /// Per-instance cache of the full descriptor list, filled on the first read of Properties and
    /// reused after that.
    /// </summary>
    private PropertyDescriptor[] properties;

    public override IEnumerable<PropertyDescriptor> Properties => properties ??= base.Properties.Concat(URLPropertyDescriptor, DataPropertyDescriptor).ToArray();

    /// <summary>
    /// Matches on descriptor Name and falls back to the base lookup for any other name.
    /// </summary>
    public override PropertyDescriptor GetPropertyByName(String name)
    {
        if (name == URLPropertyDescriptor.Name)
            return URLPropertyDescriptor;
        if (name == DataPropertyDescriptor.Name)
            return DataPropertyDescriptor;

        return base.GetPropertyByName(name);
    }

    protected override void ValidateProperties(Action<VerifyMessage> addMessage)
    {
        base.ValidateProperties(addMessage);

        // Both URL and Data are checked as mandatory; each failing check is reported through
        // addMessage.
        URLPropertyDescriptor.ValidateMandatory(this, addMessage);
        DataPropertyDescriptor.ValidateMandatory(this, addMessage);
    }

    #endregion AbstractConstruction

    #region Metadata

    private static readonly Func<AbstractWebReferenceExternalData, ISSSequence<AbstractMetadata>> _metadataGetter = obj => obj._metadata;
    /// <summary>
    /// Used by the private Metadata setter so replacing the whole sequence can be undone; unlike
    /// the string setters it takes no write lock and raises no event.
    /// </summary>
    private static readonly Action<AbstractWebReferenceExternalData, ISSSequence<AbstractMetadata>> _metadataSetter = (obj, val) => { obj._metadata = val; };

    public ISSSequence<AbstractMetadata> Metadata
    {
        get
        {
            return _metadata;
        }
        private set
        {
            if(_metadata != value)
            {
                Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
                _metadata = value;
            }
        }
    }

    /// <summary>
    /// Reorders the local Metadata sequence to follow the foreign object's order and raises
    /// ChildMoved only when MergeOrderWith reports a change; nothing happens when the match skips
    /// the Metadata collection.
    /// </summary>
    internal override void MergeSequencesOrder()
    {
        base.MergeSequencesOrder();

        var foreign = (AbstractWebReferenceExternalData)Match.ForeignObject;

        if(!Match.SkipProperty(CollectionIndex.Metadata))
        {
            if(Metadata != null)
            if (Metadata.MergeOrderWith(foreign.Metadata))
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved);
        }
    }

    /// <summary>
    /// The Metadata slot accepts only metadata kinds that also allow this object as their parent;
    /// other collection indexes go to the base class.
    /// </summary>
    public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
    {
      if (collectionIndex == CollectionIndex.Metadata)
        return (childKind is AbstractMetadataKind) && childKind.IsAllowedIn(this);

      return base.AcceptsKindInCollection(collectionIndex, childKind);
    }

    protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
    {
        if (collectionIndex == CollectionIndex.Metadata)
            return _metadata;

        return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
    }

    /// <summary>
    /// Before loading, the current sequence must be read-only (or, with the feature flag on, the
    /// collection may hold system objects). If it is empty a fresh sequence with the given capacity
    /// replaces it. Otherwise every existing item must come from the system structure; they are
    /// copied in first and the capacity is grown to fit, e.g. capacity 3 with 2 existing items
    /// gives a sequence of capacity 5 with those 2 at the front.
    /// </summary>
    internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
    {
        if (collectionIndex == CollectionIndex.Metadata)
        {
            if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
            {
                _metadata.IsReadOnly.MustBeTrue();
            }
            else
            {
                (_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
            }

            if (_metadata.IsEmpty())
            {
                _metadata = this.CreateSSSequence<AbstractMetadata>(MetadataCollectionMetadata, capacity);
            }
            else
            {
                _metadata.All(x => x.FromSystemStructure).MustBeTrue();

                var defaultItems = _metadata;
                _metadata = this.CreateSSSequence<AbstractMetadata>(MetadataCollectionMetadata, capacity + defaultItems.Count);
                _metadata.AddAll(defaultItems);
            }

            return;
        }

        base.InitializeCollectionDuringLoad(collectionIndex, capacity);
    }

    public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
    {
        if (collectionIndex == CollectionIndex.Metadata)
        {
            return this.Metadata.IsEmpty();
        }

        return base.ChildCollectionIsEmpty(collectionIndex);
    }

    /// <summary>
    /// Metadata is reassigned from Initialize before Add, so the child goes into the sequence
    /// Initialize returns; both steps run inside the scope-cache change block, and the
    /// notifications are raised only after it ends.
    /// </summary>
    void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
    {
        OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
        {
            Metadata = Metadata.Initialize(this, MetadataCollectionMetadata);
            Metadata.Add(child).AndCheckResult();
        });

        OnAfterChildAdded(child);
        OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
    }

    /// <summary>
    /// The index is read before removal because OnAfterChildRemoved needs the child's former
    /// position, which can no longer be looked up once RemoveAt has run.
    /// </summary>
    void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
    {
        var indexInParent = Metadata.IndexOf(child).AndCheckResult();

        OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
        {
            Metadata.RemoveAt(indexInParent);
        });

        OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);
        OnAfterChildRemoved(child, indexInParent);
            
    }

    /// <summary>
    /// Forwards a child's change as a ChildUpdated event on the Metadata collection, passing on the
    /// original metadata, its owner and the change-tracking flag unchanged.
    /// </summary>
    void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, Boolean ignoreChangeTracking)
    {
          OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
          OnAfterChildUpdated(child);
    }

    CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
    {
        return MetadataCollectionMetadata;
    }

    ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child)
    {
        return this.Metadata;
    }

    public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
    {
        if (kind is AbstractMetadataKind)
            return MetadataCollectionMetadata;

        return base.GetChildCollectionMetadataForKind(kind);
    }

    /// <summary>
    /// Shared description of the Metadata child collection, used for notifications, serialization
    /// checks, sequence creation and kind lookups throughout this class.
    /// </summary>
    internal static readonly CollectionMetadata MetadataCollectionMetadata = new CollectionMetadata(CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, true, false, false, false, false, false, false);

    #endregion Metadata

    #region Constructors

    /// <summary>
    /// URL and Data are assigned through the properties, not the fields, so construction values get
    /// the same normalization and change recording as later edits, all under one write lock.
    /// </summary>
    protected AbstractWebReferenceExternalData(AbstractObject parent, String url, String data) : base(parent)
    {
      _metadata = Collections.EmptySequence<AbstractMetadata>();

      EnterWriteLock();
      try 
      {
        URL = url;
        Data = data;
      }
      finally
      {
        ExitWriteLock();
      }
    }

    /// <summary>
    /// Key-based construction sets only the empty metadata sequence; URL and Data stay null until
    /// loaded.
    /// </summary>
    protected AbstractWebReferenceExternalData(ObjectKey key) : base(key)
    {
        _metadata = Collections.EmptySequence<AbstractMetadata>();
    }

    /// <summary>
    /// Reads URL, Data and Metadata in the same order Serialize writes them; a null sequence read
    /// back is replaced by the empty one, so Metadata is not left null by this constructor.
    /// </summary>
    protected AbstractWebReferenceExternalData(IUndoDeserializer reader) : base(reader)
    {
      _metadata = Collections.EmptySequence<AbstractMetadata>();

      reader.Read(out _url);
      reader.Read(out _data);
      reader.Read(out _metadata);

      if (_metadata == null)
        _metadata = Collections.EmptySequence<AbstractMetadata>();
    }

    #endregion

    #region Serialization

    /// <summary>
    /// Each value is written only when the writer asks for its metadata, after the base class
    /// state.
    /// </summary>
    public override void Serialize(IBinarySerializer writer)
    {
      base.Serialize(writer); 

      if (writer.ShouldSerialize(URLPropertyMetadata))
      {
        writer.Write(_url);
      }

      if (writer.ShouldSerialize(DataPropertyMetadata))
      {
        writer.Write(_data);
      }

      if (writer.ShouldSerialize(MetadataCollectionMetadata))
      {
        writer.Write(this.Metadata);
      }

    }

    /// <summary>
    /// Writes the field directly, so a loaded URL skips normalization, undo recording and update
    /// events.
    /// </summary>
    public override void LoadPropertyAttributes(IObjectAttributeReader loader)
    {
      base.LoadPropertyAttributes(loader);

      _url = loader.GetString(URLPropertyMetadata);
    }

    public override void SavePropertyAttributes(IXmlSerializer saver)
    {
      base.SavePropertyAttributes(saver);

      if (saver.ShouldSave(this, URLPropertyMetadata))
      {
        saver.AddAttribute(URLPropertyMetadata, _url);
      }
    }

    /// <summary>
    /// Data is stored as an element, not an attribute, and is also written straight into the field
    /// without normalization.
    /// </summary>
    public override void LoadPropertyElements(IObjectAttributeReader loader)
    {
      base.LoadPropertyElements(loader);

      _data = loader.GetElementString(DataPropertyMetadata);
    }

    public override void SavePropertyElements(IXmlSerializer saver)
    {
      base.SavePropertyElements(saver);

      if (saver.ShouldSave(this, DataPropertyMetadata))
      {
        saver.AddElement(DataPropertyMetadata, _data);
      }
    }

    protected override void InnerLoadChildren(IXmlDeserializer loader)
    {
      base.InnerLoadChildren(loader);

      if (loader.ShouldLoad(MetadataCollectionMetadata))
      {
        loader.LoadChildren(this, CollectionIndex.Metadata);
      }
    }

        
    /// <summary>
    /// Saves the Metadata children under their collection metadata when the saver asks for them,
    /// passing the current count.
    /// </summary>
    public override void SaveChildren(IXmlSerializer saver)
    {
      base.SaveChildren(saver);

      if (saver.ShouldSave(this, MetadataCollectionMetadata))
      {
        saver.SaveChildren(this, MetadataCollectionMetadata, this.Metadata, this.Metadata.Count);
      }
    }

    #endregion

    /// <summary>
    /// Raises an update only for the properties the merge actually set, as reported by wasSet,
    /// after the base class has raised its own.
    /// </summary>
    protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
    {
      base.CallEventsForMergedProperties(wasSet);

      if (wasSet(URLPropertyMetadata))
          OnPropertyUpdate(URLPropertyMetadata);
      if (wasSet(DataPropertyMetadata))
          OnPropertyUpdate(DataPropertyMetadata);
    }

    /// <summary>
    /// For each property, a skipped one is added to skippedProperties, otherwise the foreign value
    /// is copied in through the normal setter, so it is normalized and only recorded when it
    /// differs.
    /// </summary>
    internal override void MergeRegularProperties(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties)
    {
      base.MergeRegularProperties(skippedProperties);
      var foreign = (AbstractWebReferenceExternalData)Match.ForeignObject;

      if (Match.SkipProperty(URLPropertyMetadata))
        skippedProperties.Add(URLPropertyMetadata);
      else
        SetURL(foreign.URL, SetReason.Merge);

      if (Match.SkipProperty(DataPropertyMetadata))
        skippedProperties.Add(DataPropertyMetadata);
      else
        SetData(foreign.Data, SetReason.Merge);

    }

    #region AbstractConstruction

    /// <summary>
    /// Lazily built once per type: URL, Data and a wrapper exposing the Metadata collection as a
    /// property.
    /// </summary>
    protected override List<IPropertyDescriptor> SpecificPropertyCollection
    {
        get
        {
            if (specificProperties == null)
            {
                specificProperties = new List<IPropertyDescriptor>
                {
                    URLPropertyDescriptor,
                    DataPropertyDescriptor,
                    new ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata, "Metadata")
                };
            }

            return specificProperties;
        }
    }

    /// <summary>
    /// Built once per type under a lock on the type object; inheritedProperties is created empty
    /// here, so the combined list holds the specific descriptors, then CustomizePropertiesOrder may
    /// reorder it.
    /// </summary>
    protected override List<IPropertyDescriptor> PropertyCollection
    {
        get
        {
            lock (typeof(AbstractWebReferenceExternalData))
            {
                if (inheritedProperties == null)
                    inheritedProperties = new List<IPropertyDescriptor>();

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
    /// Reports the ElementsMetadata feature when any metadata child has a kind whose feature is
    /// null or differs from ElementsMetadata; for example, children whose kind already maps to
    /// ElementsMetadata trigger nothing, while one child with no feature triggers a single usage.
    /// </summary>
    protected override void InnerAddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptor> addUsage)
    {
        base.InnerAddModelFeaturesUsages(addUsage);

        if (Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || (c.AbstractObjectKind.ModelFeature != ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata)))
        {
            addUsage(ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata, null);
        }
    }

    #endregion AbstractConstruction

  }
}

namespace ServiceStudio.Model
{
  using ServiceStudio.Scope;

  public abstract partial class AbstractWebReferenceExternalData
  {
    /// <summary>
    /// Scope cache for this object; AddEntries only calls the base class, so it adds no entries of
    /// its own.
    /// </summary>
    protected class AbstractWebReferenceExternalDataScopeCache : AbstractObjectScopeCache
    {
      private AbstractWebReferenceExternalData Owner { get { return (AbstractWebReferenceExternalData)this.owner; } }

      public AbstractWebReferenceExternalDataScopeCache(AbstractWebReferenceExternalData owner) : base(owner)
      {
      }

      protected override void AddEntries()
      {
        base.AddEntries();
      }
    }

    /// <summary>
    /// Scope entry tied to an owner of this type; it adds nothing beyond the base entry except
    /// typed access to the owner.
    /// </summary>
    protected class AbstractWebReferenceExternalDataScopeEntry : AbstractObjectScopeEntry
    {
      private AbstractWebReferenceExternalData Owner { get { return (AbstractWebReferenceExternalData)this.OwnerObject; } }

      public AbstractWebReferenceExternalDataScopeEntry(ScopeEntry parent, AbstractObject context, AbstractWebReferenceExternalData owner) : base(parent, context, owner)
      {
      }
    }
  }
}
