/// <summary>AbstractEntityIndex model object</summary>
namespace ServiceStudio.Model
{
  using BridaNia.Model.Implementation;
  using BridaNia.ObjectKeys;
  using BridaNia.RuntimeCommon;
  using ServiceStudio.Merge;
  using ServiceStudio.Model.Interfaces;
  using ServiceStudio.Serialization;
  using ServiceStudio.Undo;
  using System;
  using System.Collections.Generic;
  using System.Linq;

  public abstract partial class AbstractEntityIndex : AbstractObject, ServiceStudio.Model.Interfaces.IObjectWithDescription, ServiceStudio.Model.Interfaces.IObjectWithWritableName
  {
        public static readonly PropertyMetadata NamePropertyMetadataDefault;
        public abstract global::System.Collections.Generic.IEnumerable<global::ServiceStudio.Model.AbstractEntityIndexAttribute> GetIndexAttributes();
        public abstract global::ServiceStudio.Model.AbstractEntityIndexKind AbstractEntityIndexKind { get; }
    // Text columns longer than this are long texts, which cannot be ordered or indexed (the same 2000 as
    // AbstractEntityAttribute's ordering check).
    private const int LongTextLength = 2000; // chosen: the tree holds no value for this
    private string _name;
    private string _description;
    private bool _unique;
    public static readonly PropertyMetadata DescriptionPropertyMetadata;
    public static readonly PropertyMetadata UniquePropertyMetadata;
    public static readonly PropertyDescriptors.NamePropertyDescriptor<AbstractEntityIndex> NamePropertyDescriptor;
    public static readonly PropertyDescriptors.DescriptionPropertyDescriptor<AbstractEntityIndex> DescriptionPropertyDescriptor;
    public static readonly PropertyDescriptors.BooleanPropertyDescriptor<AbstractEntityIndex> UniquePropertyDescriptor;
    private IEnumerable<PropertyDescriptors.PropertyDescriptor> properties;
    private static List<PropertyDescriptors.IPropertyDescriptor> specificProperties;
    private static List<PropertyDescriptors.IPropertyDescriptor> inheritedProperties;
    private static List<PropertyDescriptors.IPropertyDescriptor> propertyCollection;
    /// <summary>
    /// Checks the index's attributes and reports problems through addMessage. An index with no
    /// attributes gets one NoAttr message, and its attributes are not checked. Otherwise each
    /// attribute adds at most one message, so several bad attributes give several messages. For
    /// example, a Text attribute with a literal length of 2500 gives LongText, one with length 2000
    /// gives nothing, and any Binary attribute gives NoBinary. Other types pass.
    /// </summary>
    internal override void InnerVerify(System.Action<ServiceStudio.Verify.VerifyMessage> addMessage)
    {
      base.InnerVerify(addMessage);

      // The sequence is read twice, once by IsEmpty and once by the loop.
      IEnumerable<AbstractEntityIndexAttribute> attributes = GetIndexAttributes();
      if (attributes.IsEmpty())
      {
        addMessage(new ServiceStudio.Verify.VerifyMessage(this, ServiceStudio.Verify.VerifyMessageId.InvalidEntityIndex_NoAttr, Name, GetParent().Name));
      }
      else
      {
        foreach (AbstractEntityIndexAttribute attribute in attributes)
        {
          if (attribute.GetAttribute().AttributeType != null) // Can be null, when there is no attribute attached (e.g. copy attribute after attribute was deleted)
          {
            TypeKind attrType = attribute.GetAttribute().AttributeType.UnderlyingType;
            if (attrType == TypeKind.Text)
            {
              var length = attribute.GetAttribute().Length;
              // A Text attribute with no Length set is not checked for length.
              if (length != null)
              {
                // Only a length that AsIntegerLiteral turns into an int is compared. A length it
                // does not turn into an int is skipped, not reported.
                if (length.AsIntegerLiteral() is int literalValue && literalValue > LongTextLength)
                {
                  addMessage(new ServiceStudio.Verify.VerifyMessage(this, ServiceStudio.Verify.VerifyMessageId.InvalidEntityIndex_LongText, Name, GetParent().Name, LongTextLength.ToString()));
                }
              }
            }
            else if (attrType == TypeKind.Binary)
            {
              addMessage(new ServiceStudio.Verify.VerifyMessage(this, ServiceStudio.Verify.VerifyMessageId.InvalidEntityIndex_NoBinary, Name, GetParent().Name));
            }
          }
        }
      }
    }

    /// <summary>
    /// Runs after one of this object's collections changes, calling the base handler first. When
    /// the last attribute is deleted from the IndexAttributes collection, the index deletes itself,
    /// so a deletion never leaves an index with zero attributes. Other reasons, other collections,
    /// or deletions that leave attributes in place change nothing here.
    /// </summary>
    protected override void OnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
    {
      base.OnAfterCollectionUpdate(collection, reason);

      if (reason == UpdateReason.ChildDeleted && collection.Index == CollectionIndex.IndexAttributes)
      {
        if (GetIndexAttributes().IsEmpty())
        {
          Delete();
        }
      }
    }

    #region Methods

    /// <summary>
    /// Casts the base parent to AbstractEntity and throws InvalidCastException if it is some other
    /// kind of object. InnerVerify uses the parent's Name in every message it adds.
    /// </summary>
    public AbstractEntity GetParent()
    {
      return (AbstractEntity)base.GetParent();
    }

    #endregion

    #region Specific

    #region Properties

    #region AbstractObjectKind

    /// <summary>
    /// Sealed, so every subclass reports its kind only through AbstractEntityIndexKind.
    /// </summary>
    public sealed override AbstractObjectKind AbstractObjectKind { get { return AbstractEntityIndexKind; } }

    #endregion

    #region Name

    /// <summary>
    /// Determines how Name property is saved/loaded. It will only be virtual fot @Element.
    /// </summary>
    /// <returns>Name propertyMetadata</returns>
    public override PropertyMetadata GetNamePropertyMetadata()
    {
      // Name serialization, load, save and merge all call this method rather than reading the
      // field. A subclass that overrides it changes all of those paths together.
      return NamePropertyMetadataDefault;
    }

    /// <summary>
    /// The shared path for every name change that records undo. The value is normalized first, and
    /// the comparison uses that normalized value, so setting an equal name records no change and
    /// raises no event. Under the write lock, the change record is created before the assignment,
    /// while _nameGetter still reads the old name, and then OnPropertyUpdate notifies listeners.
    /// </summary>
    private void SetName(string value, SetReason reason)
    {
      value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
      if (reason == SetReason.PropertyChanged)
      {
        // Only user edits (PropertyChanged) are passed through NameClash. A merged name keeps the
        // value taken from the foreign object.
        value = AbstractObject.NameClash(this, value);
      }
      if (_name != value)
      {
        EnterWriteLock();
        try
        {
          // When the owning eSpace sets SkipOnBeforeNameChange, the before-change callback is
          // skipped, but the change is still recorded and notified.
          if (!OwnerESpace.SkipOnBeforeNameChange)
          {
            CallOnBeforeNameChange(Name, value, reason);
          }
          Operations.CreateChangeField<AbstractEntityIndex, string>(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
          _name = value;
          OnPropertyUpdate(GetNamePropertyMetadata());
        }
        finally
        {
          ExitWriteLock();
        }
      }
    }
    /// <summary>
    /// Read-only here, and writes go through SetName. The sealed override stops subclasses from
    /// replacing the stored name.
    /// </summary>
    public sealed override string Name
    {
      get { return _name; }
    }
    /// <summary>
    /// Always uses PropertyChanged, so constructors and the Name command setter both get name clash
    /// resolution.
    /// </summary>
    public void SetName(string value)
    {
      SetName(value, SetReason.PropertyChanged);
    }

    #endregion

    #region Description

    /// <summary>
    /// Unlike SetName, this normalizes new lines instead of removing them, and never calls
    /// NameClash. Setting an equal value does nothing.
    /// </summary>
    private void SetDescription(string value, SetReason reason)
    {
      value = StringUtils.FixEmptyStringAndNormalizeNewLines(value);
      if (_description != value)
      {
        EnterWriteLock();
        try
        {
          Operations.CreateChangeField<AbstractEntityIndex, string>(this, _descriptionGetter, _descriptionSetter, DescriptionPropertyDescriptor.PropertyCSharpType);
          _description = value;
          OnPropertyUpdate(DescriptionPropertyMetadata);
        }
        finally
        {
          ExitWriteLock();
        }
      }
    }

    public string Description
    {
      get { return _description; }
      set { SetDescription(value, SetReason.PropertyChanged); }
    }

    #endregion

    #region Unique

    /// <summary>
    /// A bool needs no normalization, so only a real change takes the lock, records undo and
    /// notifies.
    /// </summary>
    private void SetUnique(bool value, SetReason reason)
    {
      if (_unique != value)
      {
        EnterWriteLock();
        try
        {
          Operations.CreateChangeField<AbstractEntityIndex, bool>(this, _uniqueGetter, _uniqueSetter, UniquePropertyDescriptor.PropertyCSharpType);
          _unique = value;
          OnPropertyUpdate(UniquePropertyMetadata);
        }
        finally
        {
          ExitWriteLock();
        }
      }
    }

    public bool Unique
    {
      get { return _unique; }
      set { SetUnique(value, SetReason.PropertyChanged); }
    }

    #endregion

    #endregion

    #region Impact on Merge Methods

    /// <summary>
    /// Marks each index as its own unit when merging.
    /// </summary>
    public override bool IsMergeUnit { get { return true; } }

    #endregion

    #region Properties

    /// <summary>
    /// These accessors read and write the fields directly, with no lock, normalization or
    /// notification. Each is passed to CreateChangeField by its setter.
    /// </summary>
    private static Func<AbstractEntityIndex, string> _nameGetter = obj => obj._name;
    private static Action<AbstractEntityIndex, string> _nameSetter = (obj, val) => { obj._name = val; };
    private static Func<AbstractEntityIndex, string> _descriptionGetter = obj => obj._description;
    private static Action<AbstractEntityIndex, string> _descriptionSetter = (obj, val) => { obj._description = val; };
    private static Func<AbstractEntityIndex, bool> _uniqueGetter = obj => obj._unique;
    private static Action<AbstractEntityIndex, bool> _uniqueSetter = (obj, val) => { obj._unique = val; };
    /// <summary>
    /// Built on first access and cached for this instance: the base descriptors followed by Name,
    /// Description and Unique.
    /// </summary>
    public override IEnumerable<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> Properties { get { return properties ?? (properties = base.Properties.Concat(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor[] { NamePropertyDescriptor, DescriptionPropertyDescriptor, UniquePropertyDescriptor }).ToArray()); } }
    /// <summary>
    /// This class's three names are checked before the base class, so they take precedence over any
    /// base descriptor with the same name.
    /// </summary>
    public override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name) { if (name == NamePropertyDescriptor.Name) return NamePropertyDescriptor; if (name == DescriptionPropertyDescriptor.Name) return DescriptionPropertyDescriptor; if (name == UniquePropertyDescriptor.Name) return UniquePropertyDescriptor; return base.GetPropertyByName(name); }

    /// <summary>
    /// Limits Description to the same 2000 characters used for long text in InnerVerify.
    /// </summary>
    protected override void ValidateProperties(Action<ServiceStudio.Verify.VerifyMessage> addMessage)
    {
      base.ValidateProperties(addMessage);

      DescriptionPropertyDescriptor.ValidateMaxLength(this, LongTextLength, addMessage);
    }

    #endregion

    #endregion

    #region Constructors

    /// <summary>
    /// Creates the three metadata objects before the descriptors that refer to them. The command
    /// getters and setters go through the public members, not the raw field lambdas, so edits made
    /// through a descriptor get normalization, name clash resolution, undo and notification. The
    /// last argument to each PropertyDescriptorInfo gives null for Name and Description and false
    /// for Unique.
    /// </summary>
    static AbstractEntityIndex()
    {
      DescriptionPropertyMetadata = new PropertyMetadata("Description", "Description", true, String.Empty, true, false, false, false, true, false, false, false, false, false, false, false, false, false, null);
      UniquePropertyMetadata = new PropertyMetadata("Unique", "Unique", true, String.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
      NamePropertyMetadataDefault = new PropertyMetadata("Name", "Name", true, String.Empty, false, false, false, false, false, true, false, false, false, false, false, true, false, false, null);
      Func<AbstractEntityIndex, string> _nameCommandGetter = (obj => obj.Name);
      Action<AbstractEntityIndex, string> _nameCommandSetter = ((obj, val) => obj.SetName(val));
      Func<AbstractEntityIndex, string> _descriptionCommandGetter = (obj => obj.Description);
      Action<AbstractEntityIndex, string> _descriptionCommandSetter = ((obj, val) => obj.Description = val);
      Func<AbstractEntityIndex, bool> _uniqueCommandGetter = (obj => obj.Unique);
      Action<AbstractEntityIndex, bool> _uniqueCommandSetter = ((obj, val) => obj.Unique = val);
      NamePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.NamePropertyDescriptor<AbstractEntityIndex>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.PlainString, "Name", "Name", null, null, false, false, false, true, true, false, false, obj => null), o => o.GetNamePropertyMetadata(), _nameCommandGetter, _nameCommandSetter);
      DescriptionPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.DescriptionPropertyDescriptor<AbstractEntityIndex>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.RichText, "Description", "Description", null, null, false, false, false, true, true, true, false, obj => null), (o) => DescriptionPropertyMetadata, _descriptionCommandGetter, _descriptionCommandSetter);
      UniquePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.BooleanPropertyDescriptor<AbstractEntityIndex>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Boolean, "Unique", "Unique", null, null, false, false, false, true, true, false, false, obj => false), (o) => UniquePropertyMetadata, _uniqueCommandGetter, _uniqueCommandSetter);
    }

    /// <summary>
    /// Sets the name through the public SetName, so it is normalized and clash-resolved. SetName
    /// takes the write lock again inside this one.
    /// </summary>
    protected AbstractEntityIndex(AbstractObject parent, string name)
      : base(parent)
    {
      EnterWriteLock();
      try
      {
        SetName(name);
      }
      finally
      {
        ExitWriteLock();
      }
    }

    /// <summary>
    /// Leaves the name, description and unique flag at their default values: null, null and false.
    /// </summary>
    protected AbstractEntityIndex(ObjectKey key)
        : base(key)
    {
    }

    protected internal AbstractEntityIndex(AbstractObject parent, ObjectKey key, string name)
        : base(parent, key)
    {
      EnterWriteLock();
      try
      {
        SetName(name);
      }
      finally
      {
        ExitWriteLock();
      }
    }

    /// <summary>
    /// Reads all three fields every time, in the same order that Serialize writes them, with no
    /// normalization or notification.
    /// </summary>
    protected AbstractEntityIndex(IUndoDeserializer reader)
      : base(reader)
    {
      reader.Read(out _name);
      reader.Read(out _description);
      reader.Read(out _unique);
    }

    /// <summary>
    /// Writes the base data first, then each field only if ShouldSerialize accepts its metadata,
    /// keeping the order Name, Description, Unique.
    /// </summary>
    public override void Serialize(IBinarySerializer writer)
    {
      base.Serialize(writer);

      if (writer.ShouldSerialize(GetNamePropertyMetadata()))
      {
        writer.Write(_name);
      }
      if (writer.ShouldSerialize(DescriptionPropertyMetadata))
      {
        writer.Write(_description);
      }
      if (writer.ShouldSerialize(UniquePropertyMetadata))
      {
        writer.Write(_unique);
      }
    }

    #endregion

    #region Load / Save

    /// <summary>
    /// Assigns the fields directly, with no normalization, NameClash, undo record or
    /// OnPropertyUpdate.
    /// </summary>
    public override void LoadPropertyAttributes(IObjectAttributeReader loader)
    {
      base.LoadPropertyAttributes(loader);

      _name = loader.GetString(GetNamePropertyMetadata());
      _description = loader.GetString(DescriptionPropertyMetadata);
      _unique = loader.GetBoolean(UniquePropertyMetadata);
    }

    /// <summary>
    /// Adds an attribute for each property that ShouldSave accepts for this object, using the same
    /// metadata that the load method reads.
    /// </summary>
    public override void SavePropertyAttributes(IXmlSerializer saver)
    {
      base.SavePropertyAttributes(saver);

      if (saver.ShouldSave(this, GetNamePropertyMetadata()))
      {
        saver.AddAttribute(GetNamePropertyMetadata(), _name);
      }
      if (saver.ShouldSave(this, DescriptionPropertyMetadata))
      {
        saver.AddAttribute(DescriptionPropertyMetadata, _description);
      }
      if (saver.ShouldSave(this, UniquePropertyMetadata))
      {
        saver.AddAttribute(UniquePropertyMetadata, _unique);
      }
    }

    #endregion

    #region Merge

    /// <summary>
    /// Raises OnPropertyUpdate for each property that the merge actually set, after the base
    /// class's events.
    /// </summary>
    protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
    {
      base.CallEventsForMergedProperties(wasSet);

      if (wasSet(GetNamePropertyMetadata()))
      {
        OnPropertyUpdate(GetNamePropertyMetadata());
      }
      if (wasSet(DescriptionPropertyMetadata))
      {
        OnPropertyUpdate(DescriptionPropertyMetadata);
      }
      if (wasSet(UniquePropertyMetadata))
      {
        OnPropertyUpdate(UniquePropertyMetadata);
      }
    }

    /// <summary>
    /// Copies each property from the matched foreign object unless Match skips it. Skipped metadata
    /// is added to skippedProperties for the caller. Copies go through the private setters with the
    /// Merge reason, so they still record undo and notify, but the name is not clash-resolved.
    /// </summary>
    internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
    {
      base.MergeRegularProperties(skippedProperties);

      AbstractEntityIndex foreignObject = (AbstractEntityIndex)Match.ForeignObject;

      if (Match.SkipProperty(GetNamePropertyMetadata()))
      {
        skippedProperties.Add(GetNamePropertyMetadata());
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
      if (Match.SkipProperty(UniquePropertyMetadata))
      {
        skippedProperties.Add(UniquePropertyMetadata);
      }
      else
      {
        SetUnique(foreignObject.Unique, SetReason.Merge);
      }
    }

    #endregion

    /// <summary>
    /// An index must always have a name.
    /// </summary>
    bool IObjectWithWritableName.NameIsOptional { get { return false; } }

    ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor { get { return NamePropertyDescriptor; } }

    PropertyMetadata IObjectWithDescription.DescriptionPropertyMetadata { get { return DescriptionPropertyMetadata; } }
    /// <summary>
    /// For an index, the complete description is just Description.
    /// </summary>
    string IObjectWithDescription.CompleteDescription { get { return Description; } }

    /// <summary>
    /// Built lazily and shared by all instances, without the lock that PropertyCollection takes.
    /// </summary>
    protected override List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection { get { return specificProperties ?? (specificProperties = new List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>(){NamePropertyDescriptor, DescriptionPropertyDescriptor, UniquePropertyDescriptor}); } }
    /// <summary>
    /// Built once under a lock on the type and shared by all instances. inheritedProperties is only
    /// ever an empty list here, so the collection is this class's three descriptors, reordered in
    /// place by CustomizePropertiesOrder. Every caller gets the same list object.
    /// </summary>
    protected override List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> PropertyCollection { get {
      lock (typeof(AbstractEntityIndex))
      {
        if (inheritedProperties == null) { inheritedProperties = new List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>(); }
        if (propertyCollection == null)
        {
          propertyCollection = new List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
          propertyCollection.AddRange(inheritedProperties);
          propertyCollection.AddRange(SpecificPropertyCollection);
          CustomizePropertiesOrder(propertyCollection);
        }
        return propertyCollection;
      }
    } }

    #region Scope

    /// <summary>
    /// Scope cache for an index. It adds only the entries the base cache adds.
    /// </summary>
    protected class AbstractEntityIndexScopeCache : ServiceStudio.Scope.AbstractObjectScopeCache
    {
      private new AbstractEntityIndex Owner { get { return (AbstractEntityIndex)base.owner; } }

      public AbstractEntityIndexScopeCache(AbstractEntityIndex owner)
        : base(owner)
      {
      }

      protected override void AddEntries()
      {
        base.AddEntries();
      }

    }

    /// <summary>
    /// Scope entry whose Owner is cast from the base OwnerObject to AbstractEntityIndex.
    /// </summary>
    protected class AbstractEntityIndexScopeEntry : ServiceStudio.Scope.AbstractObjectScopeEntry
    {
      private new AbstractEntityIndex Owner { get { return (AbstractEntityIndex)base.OwnerObject; } }

      public AbstractEntityIndexScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, AbstractEntityIndex owner)
        : base(parent, context, owner)
      {
      }
    }

    #endregion
  }
}
