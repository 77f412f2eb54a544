/***** Generated code. Please don't edit or commit modified files. *****/

using System;
using System.Collections.Generic;
using ServiceStudio.Merge;
using BridaNia.RuntimeCommon;
using ServiceStudio.Serialization;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Undo;

namespace ServiceStudio.Model
{
  public static partial class Flows
  {
    public abstract partial class AbstractCustomActionFlow
    : Flows.AbstractStandaloneActionFlow, ICustomObject, IObjectWithExtendedProperties, IObjectWithDescription, IObjectWithWritableName,
      IParent<CustomProperty>, IParent<ServiceStudio.Model.Variables.CustomActionInput>, IParent<ServiceStudio.Model.Variables.CustomActionOutput>, IParent<ExtendedProperty>,
      BridaNia.Model.IObjectSignature
    {
    /// <summary>
    /// Set to true by OnAfterMerge, OnAfterInit and LoadPropertyAttributes. No code here sets it
    /// back to false.
    /// </summary>
    public bool IsInitialized { get; set; }
    /// <summary>
    /// These static accessor delegates are assigned once in the static constructor. They read and
    /// write the backing fields directly, so they skip SetName, the property setters and any change
    /// notification those raise.
    /// </summary>
    private static readonly Func<AbstractCustomActionFlow, string> _nameGetter;
    private static readonly Func<AbstractCustomActionFlow, string> _descriptionGetter;
    private static readonly Func<AbstractCustomActionFlow, Guid> _customObjectImplKeyGetter;
    private static readonly Func<AbstractCustomActionFlow, ISSSequence<CustomProperty>> _customPropertiesGetter;
    private static readonly Func<AbstractCustomActionFlow, ISSSequence<Variables.CustomActionInput>> _inputParametersGetter;
    private static readonly Func<AbstractCustomActionFlow, ISSSequence<Variables.CustomActionOutput>> _outputParametersGetter;
    private static readonly Func<AbstractCustomActionFlow, ISSSequence<ExtendedProperty>> _extendedPropertiesGetter;
    private static readonly Action<AbstractCustomActionFlow, string> _nameSetter;
    private static readonly Action<AbstractCustomActionFlow, string> _descriptionSetter;
    private static readonly Action<AbstractCustomActionFlow, Guid> _customObjectImplKeySetter;
    private static readonly Action<AbstractCustomActionFlow, ISSSequence<CustomProperty>> _customPropertiesSetter;
    private static readonly Action<AbstractCustomActionFlow, ISSSequence<Variables.CustomActionInput>> _inputParametersSetter;
    private static readonly Action<AbstractCustomActionFlow, ISSSequence<Variables.CustomActionOutput>> _outputParametersSetter;
    private static readonly Action<AbstractCustomActionFlow, ISSSequence<ExtendedProperty>> _extendedPropertiesSetter;
    /// <summary>
    /// These metadata objects key every per-property and per-collection decision below:
    /// ShouldSerialize, ShouldSave, ShouldLoad, merge skipping and update events. Replacing one
    /// instance breaks the ReferenceEquals checks further down.
    /// </summary>
    public static readonly PropertyMetadata NamePropertyMetadata;
    public static readonly PropertyMetadata DescriptionPropertyMetadata;
    public static readonly PropertyMetadata CustomObjectImplKeyPropertyMetadata;
    public static readonly CollectionMetadata CustomPropertiesCollectionMetadata;
    public static readonly CollectionMetadata InputParametersCollectionMetadata;
    public static readonly CollectionMetadata OutputParametersCollectionMetadata;
    public static readonly CollectionMetadata ExtendedPropertiesCollectionMetadata;
    /// <summary>
    /// The descriptors expose Name, Description and CustomObjectImplKey through getter and setter
    /// delegates built in the static constructor.
    /// </summary>
    public static readonly NamePropertyDescriptor<AbstractCustomActionFlow> NamePropertyDescriptor;
    public static readonly DescriptionPropertyDescriptor<AbstractCustomActionFlow> DescriptionPropertyDescriptor;
    public static readonly PropertyDescriptor<AbstractCustomActionFlow, Guid> CustomObjectImplKeyPropertyDescriptor;
    /// <summary>
    /// Returns CustomProperties whatever child is passed. The argument only selects this interface
    /// overload.
    /// </summary>
    ISSCollection<CustomProperty> IParent<CustomProperty>.GetChildCollection(CustomProperty child)
    {
      return CustomProperties;
    }

    /// <summary>
    /// The collection is re-initialized from its current value, this owner and its metadata before
    /// each Add, because constructors leave it as an empty sequence. The add runs inside
    /// DoModelChangeAffectingScopeCaches with the caller's lazy-loading flag. OnAfterChildAdded and
    /// then the ChildCreated collection update run afterwards, outside that wrapped change.
    /// </summary>
    void IParent<ServiceStudio.Model.Variables.CustomActionInput>.AddChild(ServiceStudio.Model.Variables.CustomActionInput child, bool isLazyLoading)
    {
      OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
      {
        InputParameters = Collections.Initialize<ServiceStudio.Model.Variables.CustomActionInput>(InputParameters, this, InputParametersCollectionMetadata, null);
        DebugExtensions.AndCheckResult(((C5.IList<ServiceStudio.Model.Variables.CustomActionInput>)InputParameters).Add(child));
      });
      OnAfterChildAdded(child);
      OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
    }

    /// <summary>
    /// The index is taken before removal so it can still be passed to OnAfterChildRemoved once the
    /// child is gone. Removal always passes false for lazy loading. The notification order is the
    /// reverse of AddChild: the collection update comes first, then the child hook.
    /// </summary>
    void IParent<ServiceStudio.Model.Variables.CustomActionInput>.RemoveChild(ServiceStudio.Model.Variables.CustomActionInput child)
    {
      int indexInParent = DebugExtensions.AndCheckResult(((C5.IList<ServiceStudio.Model.Variables.CustomActionInput>)InputParameters).IndexOf(child));
      OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
      {
        ((C5.IList<ServiceStudio.Model.Variables.CustomActionInput>)InputParameters).RemoveAt(indexInParent);
      });
      OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
      OnAfterChildRemoved(child, indexInParent);
    }

    /// <summary>
    /// Turns a child's own update into a ChildUpdated update of this collection. The original
    /// change metadata, its owner and the change-tracking flag are passed along unchanged, and then
    /// the per-child hook runs.
    /// </summary>
    void IParent<ServiceStudio.Model.Variables.CustomActionInput>.OnChildUpdate(ServiceStudio.Model.Variables.CustomActionInput child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
    {
      OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
      OnAfterChildUpdated(child);
    }

    /// <summary>
    /// Every input parameter belongs to the same collection, so the child argument is not
    /// inspected.
    /// </summary>
    CollectionMetadata IParent<ServiceStudio.Model.Variables.CustomActionInput>.GetChildCollectionMetadata(ServiceStudio.Model.Variables.CustomActionInput child)
    {
      return InputParametersCollectionMetadata;
    }

    ISSCollection<ServiceStudio.Model.Variables.CustomActionInput> IParent<ServiceStudio.Model.Variables.CustomActionInput>.GetChildCollection(ServiceStudio.Model.Variables.CustomActionInput child)
    {
      return InputParameters;
    }

    /// <summary>
    /// Same add sequence as for input parameters, applied to OutputParameters and its metadata.
    /// </summary>
    void IParent<ServiceStudio.Model.Variables.CustomActionOutput>.AddChild(ServiceStudio.Model.Variables.CustomActionOutput child, bool isLazyLoading)
    {
      OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
      {
        OutputParameters = Collections.Initialize<ServiceStudio.Model.Variables.CustomActionOutput>(OutputParameters, this, OutputParametersCollectionMetadata, null);
        DebugExtensions.AndCheckResult(((C5.IList<ServiceStudio.Model.Variables.CustomActionOutput>)OutputParameters).Add(child));
      });
      OnAfterChildAdded(child);
      OnCollectionUpdate(OutputParametersCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
    }

    /// <summary>
    /// Same removal sequence as for input parameters: the index is read first, then the collection
    /// update, then OnAfterChildRemoved with that index.
    /// </summary>
    void IParent<ServiceStudio.Model.Variables.CustomActionOutput>.RemoveChild(ServiceStudio.Model.Variables.CustomActionOutput child)
    {
      int indexInParent = DebugExtensions.AndCheckResult(((C5.IList<ServiceStudio.Model.Variables.CustomActionOutput>)OutputParameters).IndexOf(child));
      OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
      {
        ((C5.IList<ServiceStudio.Model.Variables.CustomActionOutput>)OutputParameters).RemoveAt(indexInParent);
      });
      OnCollectionUpdate(OutputParametersCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
      OnAfterChildRemoved(child, indexInParent);
    }

    void IParent<ServiceStudio.Model.Variables.CustomActionOutput>.OnChildUpdate(ServiceStudio.Model.Variables.CustomActionOutput child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
    {
      OnCollectionUpdate(OutputParametersCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
      OnAfterChildUpdated(child);
    }

    CollectionMetadata IParent<ServiceStudio.Model.Variables.CustomActionOutput>.GetChildCollectionMetadata(ServiceStudio.Model.Variables.CustomActionOutput child)
    {
      return OutputParametersCollectionMetadata;
    }

    ISSCollection<ServiceStudio.Model.Variables.CustomActionOutput> IParent<ServiceStudio.Model.Variables.CustomActionOutput>.GetChildCollection(ServiceStudio.Model.Variables.CustomActionOutput child)
    {
      return OutputParameters;
    }

    /// <summary>
    /// Same add sequence again, for ExtendedProperties.
    /// </summary>
    void IParent<ExtendedProperty>.AddChild(ExtendedProperty child, bool isLazyLoading)
    {
      OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
      {
        ExtendedProperties = Collections.Initialize<ExtendedProperty>(ExtendedProperties, this, ExtendedPropertiesCollectionMetadata, null);
        DebugExtensions.AndCheckResult(((C5.IList<ExtendedProperty>)ExtendedProperties).Add(child));
      });
      OnAfterChildAdded(child);
      OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
    }

    /// <summary>
    /// Same removal sequence, for ExtendedProperties.
    /// </summary>
    void IParent<ExtendedProperty>.RemoveChild(ExtendedProperty child)
    {
      int indexInParent = DebugExtensions.AndCheckResult(((C5.IList<ExtendedProperty>)ExtendedProperties).IndexOf(child));
      OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
      {
        ((C5.IList<ExtendedProperty>)ExtendedProperties).RemoveAt(indexInParent);
      });
      OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
      OnAfterChildRemoved(child, indexInParent);
    }

    void IParent<ExtendedProperty>.OnChildUpdate(ExtendedProperty child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
    {
      OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
      OnAfterChildUpdated(child);
    }

    CollectionMetadata IParent<ExtendedProperty>.GetChildCollectionMetadata(ExtendedProperty child)
    {
      return ExtendedPropertiesCollectionMetadata;
    }

    ISSCollection<ExtendedProperty> IParent<ExtendedProperty>.GetChildCollection(ExtendedProperty child)
    {
      return ExtendedProperties;
    }

    /// <summary>
    /// Maps a child kind to the collection that holds it, testing in order. CustomProperty and
    /// ExtendedProperty kinds match only their singleton instances, by reference. Input and output
    /// kinds match by type test, so derived kind instances match too. For example, a
    /// CustomActionOutput.Kind instance returns OutputParametersCollectionMetadata. Any other kind
    /// falls through to the base class.
    /// </summary>
    public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
    {
      if (ReferenceEquals(kind, AbstractObjectKind<CustomProperty.Kind>.Instance))
      {
        return CustomPropertiesCollectionMetadata;
      }
      if (kind is ServiceStudio.Model.Variables.CustomActionInput.Kind)
      {
        return InputParametersCollectionMetadata;
      }
      if (kind is ServiceStudio.Model.Variables.CustomActionOutput.Kind)
      {
        return OutputParametersCollectionMetadata;
      }
      if (ReferenceEquals(kind, AbstractExtendedPropertyKind<ExtendedProperty.Kind>.Instance))
      {
        return ExtendedPropertiesCollectionMetadata;
      }
      return base.GetChildCollectionMetadataForKind(kind);
    }

    /// <summary>
    /// Runs once per type, before any instance exists, and fills every static accessor, metadata
    /// object and descriptor declared above.
    /// </summary>
    static AbstractCustomActionFlow()
    {
      _nameGetter = (obj => obj._name);
      _nameSetter = ((obj, val) => obj._name = val);
      _descriptionGetter = (obj => obj._description);
      _descriptionSetter = ((obj, val) => obj._description = val);
      _customObjectImplKeyGetter = (obj => obj._customObjectImplKey);
      _customObjectImplKeySetter = ((obj, val) => obj._customObjectImplKey = val);
      // The three property metadata objects differ only in their name arguments and positional
      // flags. Check any flag change against the PropertyMetadata constructor.
      NamePropertyMetadata = new PropertyMetadata("Name", "Name", true, "", false, false, false, false, false, true, false, false, false, false, false, true, false, false);
      DescriptionPropertyMetadata = new PropertyMetadata("Description", "Description", true, "", true, false, false, false, false, false, false, false, false, false, false, false, false, false);
      CustomObjectImplKeyPropertyMetadata = new PropertyMetadata("CustomObjectImplKey", "", false, "", false, false, false, false, false, false, true, false, false, false, false, false, false, true);
      _customPropertiesGetter = (obj => obj._customProperties);
      _customPropertiesSetter = ((obj, val) => obj._customProperties = val);
      _inputParametersGetter = (obj => obj._inputParameters);
      _inputParametersSetter = ((obj, val) => obj._inputParameters = val);
      _outputParametersGetter = (obj => obj._outputParameters);
      _outputParametersSetter = ((obj, val) => obj._outputParameters = val);
      _extendedPropertiesGetter = (obj => obj._extendedProperties);
      _extendedPropertiesSetter = ((obj, val) => obj._extendedProperties = val);
      // Each collection metadata object carries the CollectionIndex that InnerLoadChildren passes
      // to the loader and the kind type of its children. ExtendedProperties is the only one given
      // a null name.
      CustomPropertiesCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.CustomProperties, "Properties", false, false, true, false, false, false, false, null, "All", false, typeof(CustomProperty.Kind), false, false, false, false, false, false, false, false, false, false);
      InputParametersCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.InputParameters, "InputParameters", true, false, true, false, true, true, false, null, "All", false, typeof(ServiceStudio.Model.Variables.CustomActionInput.Kind), false, false, false, true, false, true, false, false, false, false);
      OutputParametersCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.OutputParameters, "OutputParameters", true, false, true, false, true, true, false, null, "All", false, typeof(ServiceStudio.Model.Variables.CustomActionOutput.Kind), false, false, false, true, false, true, false, false, false, false);
      ExtendedPropertiesCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.ExtendedProperties, null, false, false, true, false, false, false, false, null, "All", false, typeof(ExtendedProperty.Kind), false, false, false, false, false, false, false, false, false, false);
      // Name edits made through the descriptor go through SetName, not the backing field.
      // Description edits go through its property setter.
      NamePropertyDescriptor = new NamePropertyDescriptor<AbstractCustomActionFlow>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.ObjectIdentifier, "Name", "Name", null, null, false, false, false, true, true, false, false, (IObject obj) => null), o => NamePropertyMetadata , (obj => obj.Name), (obj, val) => obj.SetName(val));
      DescriptionPropertyDescriptor = new DescriptionPropertyDescriptor<AbstractCustomActionFlow>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.HasDescription, "Description", "Description", null, null, false, false, false, true, true, true, false, (IObject obj) => null), o => DescriptionPropertyMetadata , (obj => obj.Description), (obj, val) => obj.Description = val);
      // The setter is null, so CustomObjectImplKey cannot be written through this descriptor. Its
      // default value is default(Guid).
      CustomObjectImplKeyPropertyDescriptor = new PropertyDescriptor<AbstractCustomActionFlow, Guid>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Guid, "CustomObjectImplKey", "CustomObjectImplKey", null, null, true, false, false, false, false, false, false, (IObject obj) => default(Guid)), o => CustomObjectImplKeyPropertyMetadata , (obj => obj.CustomObjectImplKey), null);
    }

    /// <summary>
    /// All four collections start as empty sequences, so Count, serialization and the AddChild
    /// initialization never see null. The key and then the name are set while holding the write
    /// lock. The finally block releases the lock even if SetName throws.
    /// </summary>
    protected AbstractCustomActionFlow(AbstractObject parent, string name, Guid customObjectImplKey)
      : base(parent)
    {
        _customProperties = Collections.EmptySequence<CustomProperty>();
        _inputParameters = Collections.EmptySequence<ServiceStudio.Model.Variables.CustomActionInput>();
        _outputParameters = Collections.EmptySequence<ServiceStudio.Model.Variables.CustomActionOutput>();
        _extendedProperties = Collections.EmptySequence<ExtendedProperty>();
      EnterWriteLock();
      try
      {
                CustomObjectImplKey = customObjectImplKey;
                SetName(name);
      }
      finally
      {
        ExitWriteLock();
      }
    }

    /// <summary>
    /// A merged object counts as initialized even though OnAfterInit may not have run for it.
    /// </summary>
    public override void OnAfterMerge()
    {
      base.OnAfterMerge();
      IsInitialized = true;
    }

    partial void ExtraOnAfterInit();

    /// <summary>
    /// Order matters here: base initialization, then custom properties are synchronized, then the
    /// descriptor initializes this flow, then IsInitialized is set. ExtraOnAfterInit runs last, so
    /// it sees a fully initialized object.
    /// </summary>
    public override void OnAfterInit()
    {
      base.OnAfterInit();
      this.SynchronizeCustomProperties(true);
      if (GetCustomObjectDescriptor() != null)
      {
        GetCustomObjectDescriptor().Initialize(this);
      }

      IsInitialized = true;
      ExtraOnAfterInit();
    }

    /// <summary>
    /// This key-only constructor takes no lock and sets no name. The implementation key is copied
    /// from the descriptor only when one is given. The cast throws InvalidCastException if the
    /// descriptor is not an AbstractCustomObjectDescriptor.
    /// </summary>
    protected AbstractCustomActionFlow(
      BridaNia.ObjectKeys.ObjectKey key,
      ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor customObjectDescriptor = null)
      : base(key)
    {
        _customProperties = Collections.EmptySequence<CustomProperty>();
        _inputParameters = Collections.EmptySequence<ServiceStudio.Model.Variables.CustomActionInput>();
        _outputParameters = Collections.EmptySequence<ServiceStudio.Model.Variables.CustomActionOutput>();
        _extendedProperties = Collections.EmptySequence<ExtendedProperty>();

      // Without a descriptor, _customObjectImplKey keeps its field default.
      if (customObjectDescriptor != null)
      {
                _customObjectImplKey = ((BridaNia.Model.Plugins.AbstractCustomObjectDescriptor)customObjectDescriptor).GetGuid();
      }
    }

    /// <summary>
    /// Same as the first constructor, except the object key is passed explicitly to the base
    /// constructor.
    /// </summary>
    protected internal AbstractCustomActionFlow(
      AbstractObject parent,
      BridaNia.ObjectKeys.ObjectKey key,
      string name,
      Guid customObjectImplKey)
      : base(parent, key)
    {
        _customProperties = Collections.EmptySequence<CustomProperty>();
        _inputParameters = Collections.EmptySequence<ServiceStudio.Model.Variables.CustomActionInput>();
        _outputParameters = Collections.EmptySequence<ServiceStudio.Model.Variables.CustomActionOutput>();
        _extendedProperties = Collections.EmptySequence<ExtendedProperty>();

      EnterWriteLock();
      try
      {
                CustomObjectImplKey = customObjectImplKey;
                SetName(name);
      }
      finally
      {
        ExitWriteLock();
      }
    }

    /// <summary>
    /// The read order (name, description, key, then the custom-property, input, output and
    /// extended-property collections) mirrors the write order in Serialize. A field added to one
    /// method must go in the same position in the other. Any collection read back as null is
    /// replaced by an empty sequence, so later Count and iteration calls are safe.
    /// </summary>
    protected AbstractCustomActionFlow(IUndoDeserializer reader) : base(reader)
    {
        _customProperties = Collections.EmptySequence<CustomProperty>();
        _inputParameters = Collections.EmptySequence<ServiceStudio.Model.Variables.CustomActionInput>();
        _outputParameters = Collections.EmptySequence<ServiceStudio.Model.Variables.CustomActionOutput>();
        _extendedProperties = Collections.EmptySequence<ExtendedProperty>();

        reader.Read(out _name);
        reader.Read(out _description);
        reader.Read(out _customObjectImplKey);
        reader.Read(out _customProperties);
        if (_customProperties == null)
        {
            _customProperties = Collections.EmptySequence<CustomProperty>();
        }
        reader.Read(out _inputParameters);
        if (_inputParameters == null)
        {
            _inputParameters = Collections.EmptySequence<ServiceStudio.Model.Variables.CustomActionInput>();
        }
        reader.Read(out _outputParameters);
        if (_outputParameters == null)
        {
            _outputParameters = Collections.EmptySequence<ServiceStudio.Model.Variables.CustomActionOutput>();
        }
        reader.Read(out _extendedProperties);
        if (_extendedProperties == null)
        {
            _extendedProperties = Collections.EmptySequence<ExtendedProperty>();
        }
    }

    /// <summary>
    /// The base fields are written first, then each field of this class only when the writer's
    /// ShouldSerialize accepts its metadata.
    /// </summary>
    public override void Serialize(IBinarySerializer writer)
    {
      base.Serialize(writer);
      if (writer.ShouldSerialize(NamePropertyMetadata))
      {
        writer.Write(_name);
      }

      if (writer.ShouldSerialize(DescriptionPropertyMetadata))
      {
        writer.Write(_description);
      }

      if (writer.ShouldSerialize(CustomObjectImplKeyPropertyMetadata))
      {
        writer.Write(_customObjectImplKey);
      }

      if (writer.ShouldSerialize(CustomPropertiesCollectionMetadata))
      {
        writer.Write(CustomProperties);
      }

      if (writer.ShouldSerialize(InputParametersCollectionMetadata))
      {
        writer.Write(InputParameters);
      }

      if (writer.ShouldSerialize(OutputParametersCollectionMetadata))
      {
        writer.Write(OutputParameters);
      }

      if (writer.ShouldSerialize(ExtendedPropertiesCollectionMetadata))
      {
        writer.Write(ExtendedProperties);
      }

      // For a compilation hash, the parent's name is also written, so renaming the parent changes
      // this flow's hash.
      if(writer.ForCompilationHash)
      {
        writer.Write(GetParent().Name);
      }
    }

    /// <summary>
    /// Only name and description are read here. The implementation key is read separately by
    /// LoadCriticalPropertyAttributes.
    /// </summary>
    public override void LoadPropertyAttributes(IObjectAttributeReader loader)
    {
      base.LoadPropertyAttributes(loader);
      _name = loader.GetString(NamePropertyMetadata);
      _description = loader.GetString(DescriptionPropertyMetadata);
      IsInitialized = true;
    }

    /// <summary>
    /// Only the implementation key is loaded in this critical pass.
    /// </summary>
    public override void LoadCriticalPropertyAttributes(IObjectSimpleAttributeReader loader)
    {
      base.LoadCriticalPropertyAttributes(loader);
      _customObjectImplKey = loader.GetGuid(CustomObjectImplKeyPropertyMetadata);
    }

    /// <summary>
    /// The key is saved together with name and description, although on load it comes back through
    /// the critical pass instead.
    /// </summary>
    public override void SavePropertyAttributes(IXmlSerializer saver)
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

      if (saver.ShouldSave(this, CustomObjectImplKeyPropertyMetadata))
      {
        saver.AddAttribute(CustomObjectImplKeyPropertyMetadata, _customObjectImplKey);
      }
    }

    /// <summary>
    /// Each collection is loaded only if the loader accepts its metadata, and it is addressed by
    /// the same CollectionIndex used in its CollectionMetadata.
    /// </summary>
    protected override void InnerLoadChildren(
      IXmlDeserializer loader)
    {
      base.InnerLoadChildren(loader);
      if (loader.ShouldLoad(CustomPropertiesCollectionMetadata))
      {
        loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.CustomProperties);
      }
      if (loader.ShouldLoad(InputParametersCollectionMetadata))
      {
        loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.InputParameters);
      }
      if (loader.ShouldLoad(OutputParametersCollectionMetadata))
      {
        loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.OutputParameters);
      }
      if (loader.ShouldLoad(ExtendedPropertiesCollectionMetadata))
      {
        loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.ExtendedProperties);
      }
    }

    /// <summary>
    /// Each collection is passed with its current Count. A collection that is still an empty
    /// sequence is passed with a count of zero.
    /// </summary>
    public override void SaveChildren(IXmlSerializer saver)
    {
      base.SaveChildren(saver);
      if (saver.ShouldSave(this, CustomPropertiesCollectionMetadata))
      {
        saver.SaveChildren(this, CustomPropertiesCollectionMetadata, CustomProperties, CustomProperties.Count);
      }

      if (saver.ShouldSave(this, InputParametersCollectionMetadata))
      {
        saver.SaveChildren(this, InputParametersCollectionMetadata, InputParameters, InputParameters.Count);
      }

      if (saver.ShouldSave(this, OutputParametersCollectionMetadata))
      {
        saver.SaveChildren(this, OutputParametersCollectionMetadata, OutputParameters, OutputParameters.Count);
      }

      if (saver.ShouldSave(this, ExtendedPropertiesCollectionMetadata))
      {
        saver.SaveChildren(this, ExtendedPropertiesCollectionMetadata, ExtendedProperties, ExtendedProperties.Count);
      }
    }
    /// <summary>
    /// The descriptor's OnDelete hook runs after the base handling, and only when a descriptor is
    /// found.
    /// </summary>
    protected override void OnStartingToDelete()
    {
      base.OnStartingToDelete();

      if (GetCustomObjectDescriptor() != null)
      {
        GetCustomObjectDescriptor().OnDelete(this);
      }
    }

    /// <summary>
    /// Same pattern as above, calling the descriptor's OnBeforeDelete hook.
    /// </summary>
    protected override void OnBeforeDelete()
    {
      base.OnBeforeDelete();

      if (GetCustomObjectDescriptor() != null)
      {
        GetCustomObjectDescriptor().OnBeforeDelete(this);
      }
    }

    /// <summary>
    /// Only a ChildMoved update of InputParameters makes every ParsedExpression that refers to this
    /// flow rebind. Moves in other collections, and other reasons, do not. Any collection update,
    /// of any kind, invalidates the self-verify cache of each direct ExtendedProperty child.
    /// </summary>
    protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
    {
      base.InnerOnAfterCollectionUpdate(collection, reason);
      if(reason == UpdateReason.ChildMoved && ReferenceEquals(collection, InputParametersCollectionMetadata))
      {
        ReferersOfType<ServiceStudio.Expressions.ParsedExpression>().Apply(expr => expr.Rebind());
      }

      this.GetDirectChildrenOfType<ExtendedProperty>().Apply(extProp => extProp.InvalidateSelfVerifyCache());
    }

    /// <summary>
    /// After a merge, an update event is raised for each of the three properties that wasSet
    /// reports as changed, and not for the others.
    /// </summary>
    protected override void CallEventsForMergedProperties(Func<PropertyMetadata,bool> wasSet)
    {
      base.CallEventsForMergedProperties(wasSet);
      if (wasSet(NamePropertyMetadata)) { OnPropertyUpdate(NamePropertyMetadata); }
      if (wasSet(DescriptionPropertyMetadata)) { OnPropertyUpdate(DescriptionPropertyMetadata); }
      if (wasSet(CustomObjectImplKeyPropertyMetadata)) { OnPropertyUpdate(CustomObjectImplKeyPropertyMetadata); }
    }

    /// <summary>
    /// Reads the matched foreign object as this type, so the cast throws if the match pairs it with
    /// something else. For each property, the value is either recorded in skippedProperties or
    /// copied from the foreign object with SetReason.Merge. Example: if Match skips only
    /// Description, Name and CustomObjectImplKey are copied and skippedProperties gains
    /// DescriptionPropertyMetadata.
    /// </summary>
    internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
    {
      base.MergeRegularProperties(skippedProperties);
      AbstractCustomActionFlow other = (AbstractCustomActionFlow)Match.ForeignObject;
      if (Match.SkipProperty(NamePropertyMetadata))
      {
        skippedProperties.Add(NamePropertyMetadata);
      }
      else
      {
        SetName(other.Name, SetReason.Merge);
      }
      if (Match.SkipProperty(DescriptionPropertyMetadata))
      {
        skippedProperties.Add(DescriptionPropertyMetadata);
      }
      else
      {
        SetDescription(other.Description, SetReason.Merge);
      }
      if (Match.SkipProperty(CustomObjectImplKeyPropertyMetadata))
      {
        skippedProperties.Add(CustomObjectImplKeyPropertyMetadata);
      }
      else
      {
        SetCustomObjectImplKey(other.CustomObjectImplKey, SetReason.Merge);
      }
    }

    /// <summary>
    /// Partial declaration. The body in the other part of the class acts only on refreshes caused
    /// by import.
    /// </summary>
    partial void InnerAdditionalRefreshState(RefreshReason reason, Func<PropertyMetadata,bool> wasSet, Func<string, ServiceStudio.Import.IImportAdditionalData> additionalDataGetter);
    }
  }
}
