using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using C5;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Internal.Db;
using BridaNia.Model.Implementation;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Verify;
using ServiceStudio.Undo;
using ServiceStudio.Commands;
using ServiceStudio.PluginAPI.Descriptors;
using static ServiceStudio.Model.ModelExtensions;
using ServiceStudio.Merge;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI;

namespace ServiceStudio.Model
{
  public static partial class Flows
  {
    public abstract partial class AbstractCustomActionFlow : AbstractStandaloneActionFlow,
      PluginAPI.Model.Integration.ICustomActionFlow,
      PluginAPI.Model.ICustomObject,
      PluginAPI.Model.IModelObjectWithName,
      PluginAPI.DragDrop.IDraggableType,
      PluginAPI.Commands.ICustomCommandTarget,
      BridaNia.Model.IObjectSignature,
      PluginAPI.Model.IReferenceableObject,
      PluginAPI.Model.IModelObjectWithDescription,
      IInputParametersProvider,
      IReferedByName,
      IObject,
      ServiceStudio.Undo.ITrackableObject,
      ServiceStudio.Serialization.ISSSerializable,
      ServiceStudio.WeakReferences.IObjectWithIdentifier,
      ServiceStudio.Serialization.IXmlSerializable,
      ServiceStudio.Commands.ICommandTarget,
      ServiceStudio.Import.IImportTarget,
      ServiceStudio.CopyPaste.IPasteTarget,
      ServiceStudio.DragDrop.IDropTarget,
      ServiceStudio.DragDrop.IDraggableObject,
      ICustomObject,
      IObjectWithExtendedProperties,
      IObjectWithDescription,
      IObjectWithWritableName
    {
      #region IModelObject

      string PluginAPI.Model.IModelObjectWithName.Name
      {
        get
        {
          return this.Name;
        }
        set
        {
          this.SetName(value);
        }
      }

      public bool NameIsOptional()
      {
        return false;
      }

      #endregion

      #region Model.Interfaces.ICustomObject

      bool ICustomObject.ShouldAutoOpenOnDrop => false;

      #endregion

      public sealed override AbstractStandaloneActionFlowKind AbstractStandaloneActionFlowKind
      {
        get { return this.AbstractCustomActionFlowKind; }
      }

      #region Other methods

      /// <summary>
      /// Name setter core: empty strings and embedded newlines are normalized first, then, only for
      /// user edits (PropertyChanged), the name is adjusted by NameClash so it does not collide
      /// with a sibling; merge and other reasons keep the incoming name unchanged.
      /// </summary>
      private void SetName(string value, SetReason reason)
      {
        value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

        if (reason == SetReason.PropertyChanged)
        {
          value = AbstractObject.NameClash(this, value);
        }

        // Comparing after normalization means setting a name that only differs by newlines, or
        // that resolves to the same clash-adjusted value, records no undo entry and raises no
        // update.
        if (_name != value)
        {
          this.EnterWriteLock();
          try
          {
            // The before-change hook runs while the old name is still in place, so listeners can
            // read both the old Name and the new value; the owner eSpace can suppress it as a
            // whole.
            if (!this.OwnerESpace.SkipOnBeforeNameChange)
            {
              this.CallOnBeforeNameChange(Name, value, reason);
            }
            // The undo record must be created before the field is overwritten, because it captures
            // the current value through the getter to restore later.
            Operations.CreateChangeField(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType); // string
            this._name = value;
            // Raised inside the write lock, after the field holds the new value, so observers see
            // a consistent state.
            this.OnPropertyUpdate(NamePropertyMetadata);
          }
          finally
          {
            this.ExitWriteLock();
          }
        }
      }

      /// <summary>
      /// Unlike names, descriptions keep line breaks (they are normalized, not removed) and are
      /// never adjusted for clashes.
      /// </summary>
      private void SetDescription(string value, SetReason reason)
      {
        value = StringUtils.FixEmptyStringAndNormalizeNewLines(value);

        if (_description != value)
        {
          this.EnterWriteLock();
          try
          {
            Operations.CreateChangeField(this, _descriptionGetter, _descriptionSetter, DescriptionPropertyDescriptor.PropertyCSharpType); // string
            this._description = value;
            this.OnPropertyUpdate(DescriptionPropertyMetadata);
          }
          finally
          {
            this.ExitWriteLock();
          }
        }
      }

      /// <summary>
      /// The key is compared by value, so reassigning the same Guid produces no undo entry; it
      /// identifies the plugin implementation that GetCustomObjectDescriptor looks up.
      /// </summary>
      private void SetCustomObjectImplKey(Guid value, SetReason reason)
      {
        if (_customObjectImplKey != value)
        {
          this.EnterWriteLock();
          try
          {
            Operations.CreateChangeField(this, _customObjectImplKeyGetter, _customObjectImplKeySetter, CustomObjectImplKeyPropertyDescriptor.PropertyCSharpType); // Guid
            this._customObjectImplKey = value;
            this.OnPropertyUpdate(CustomObjectImplKeyPropertyMetadata);
          }
          finally
          {
            this.ExitWriteLock();
          }
        }
      }

      #endregion

      #region Properties

      public sealed override string Name { get { return _name; } }
      public void SetName(string value)
      {
        this.SetName(value, SetReason.PropertyChanged);
      }

      public string Description { get { return _description; } set { this.SetDescription(value, SetReason.PropertyChanged); } }

      public Guid CustomObjectImplKey { get { return _customObjectImplKey; } protected set { this.SetCustomObjectImplKey(value, SetReason.PropertyChanged); } }

      #endregion

      #region AbstractObject

      public override bool SupportsFind => false;
      
      /// <summary>
      /// With no descriptor resolved (plugin not available), the object is always read-only;
      /// otherwise the plugin and the base class can each make it read-only.
      /// </summary>
      public override bool IsReadOnly
      {
        get
        {
          return GetCustomObjectDescriptor() == null 
            || GetCustomObjectDescriptor().IsReadOnly(this) 
            || base.IsReadOnly;
        }
      }

      /// <summary>
      /// Deletion stays allowed when the descriptor is missing, so objects whose plugin is not
      /// available can still be removed.
      /// </summary>
      public override bool CanBeUserDeleted
      {
        get
        {
          return GetCustomObjectDescriptor() == null 
            || base.CanBeUserDeleted;
        }
      }

      public override IEnumerable<PropertyDescriptor> Properties
      {
        get
        {
          // Built once and cached; the order is base properties first, then Name, Description and
          // CustomObjectImplKey.
          if (properties == null)
          {
            properties =
              base.Properties.Concat(
                NamePropertyDescriptor,
                DescriptionPropertyDescriptor,
                CustomObjectImplKeyPropertyDescriptor)
              .ToArray();
          }
          return properties;
        }
      }

      public override PropertyDescriptor GetPropertyByName(string name)
      {
        if (name == NamePropertyDescriptor.Name) return NamePropertyDescriptor;
        if (name == DescriptionPropertyDescriptor.Name) return DescriptionPropertyDescriptor;
        if (name == CustomObjectImplKeyPropertyDescriptor.Name) return CustomObjectImplKeyPropertyDescriptor;
        return base.GetPropertyByName(name);
      }

      protected override void ValidateProperties(Action<VerifyMessage> addMessage)
      {
        base.ValidateProperties(addMessage);

        // Descriptions longer than 2000 characters produce a verification message rather than
        // being rejected on set.
        DescriptionPropertyDescriptor.ValidateMaxLength(this, 2000, addMessage);
      }

      public IEnumerable<string> GetBasicExtendedPropertiesPredefinedValues()
      {
        return this.GetExtendedPropertySuggestions();
      }

      IEnumerable<AbstractExtendedProperty> IObjectWithExtendedProperties.ExtendedProperties => this.ExtendedProperties.Cast<AbstractExtendedProperty>();

      CollectionMetadata IObjectWithExtendedProperties.ExtendedPropertiesCollectionMetadata => ExtendedPropertiesCollectionMetadata;
      #endregion



      /// <summary> Custom Action Constructor </summary>
      /// <param name="parent">The parent owner.</param>
      /// <param name="key">The custom action key.</param>
      /// <param name="name">The custom action name.</param>
      /// <param name="customObjectDescriptor">The customObject descriptor.</param>
      protected AbstractCustomActionFlow(AbstractObject parent, BridaNia.ObjectKeys.ObjectKey key, string name, CustomObjectDescriptor customObjectDescriptor) : this(parent, key, name, ((BridaNia.Model.Plugins.AbstractCustomObjectDescriptor)customObjectDescriptor).GetGuid()) { }

      PropertyMetadata ICustomObject.CustomObjectImplKeyPropertyMetadata => CustomObjectImplKeyPropertyMetadata;

      /// <summary>
      /// The descriptor is resolved lazily from CustomObjectImplKey and cached; a null result is
      /// not cached, so the lookup is retried on every call until a plugin provides an
      /// implementation.
      /// </summary>
      public CustomObjectDescriptor GetCustomObjectDescriptor()
      {
        if (customObjectDescriptor == null)
        {
          this.customObjectDescriptor = PluginProvider.GetImplementation(this.CustomObjectImplKey);
        }
        return this.customObjectDescriptor;
      }

      public IEnumerable<ICustomProperty> GetCustomProperties()
      {
        return this.CustomProperties.Cast<ICustomProperty>();
      }

      public void SetCustomPropertiesOrderTo(IEnumerable<ICustomProperty> orderList)
      {
        this.CustomProperties.SetOrderTo(orderList.Cast<CustomProperty>());
      }

      #region  Plugin

      PluginAPI.Model.IModelObject PluginAPI.Model.IModelObject.GetParent()
      {
        return GetParent();
      }

      /// <summary>
      /// Plugins are notified of renames except during merges, where the rename comes from another
      /// model version rather than from a user edit.
      /// </summary>
      protected override void OnBeforeNameChange(string oldName, string newName, SetReason reason)
      {
        base.OnBeforeNameChange(oldName, newName, reason);

        if (this.GetCustomObjectDescriptor() != null && reason != SetReason.Merge)
        {
          this.GetCustomObjectDescriptor().OnBeforeNameChange((PluginAPI.Model.ICustomObject)this, oldName, newName);
        }
      }

      /// <summary>
      /// Objects created during the current command skip this, since they have no previously cached
      /// verification results to invalidate.
      /// </summary>
      protected override void OnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
      {
        base.OnAfterCollectionUpdate(collection, reason);
        if (!this.CreatedDuringCurrentCommand)
        {
          if (this.GetCustomObjectDescriptor() != null)
          {
            // When the plugin declares that children depend on this object, every custom child and
            // each of its custom properties must be re-verified after any collection change here.
            if (this.GetCustomObjectDescriptor().GetHasDependentChilds())
            {
              this.DirectChildren.OfType<ICustomObject>().Apply((ICustomObject child) =>
              {
                child.AsAbstractObject.InvalidateSelfVerifyCache();
                child.GetCustomProperties().Apply((ICustomProperty property) =>
                {
                  property.AsAbstractObject.InvalidateSelfVerifyCache();
                });
              });
            }
            // Likewise, dependent custom properties of this object are re-verified so their
            // messages reflect the updated collection.
            if (this.GetCustomObjectDescriptor().GetHasDependentProperties())
            {
              this.CustomProperties.Apply((CustomProperty prop) =>
              {
                prop.InvalidateSelfVerifyCache();
              });
            }
          }
        }
      }

      protected override Icon InnerGetIcon()
      {
        // Falls back to the base icon when there is no descriptor or the plugin supplies no icon.
        string icon = GetCustomObjectDescriptor()?.GetIcon();
        if (icon != null)
        {
          return icon.ToIcon();
        }

        return base.InnerGetIcon();
      }
      #endregion

      #region Collections

      #region CustomProperties
      /// <summary>
      /// Gets the custom properties.
      /// This is a reference to an ISequence.
      /// </summary>
      public ISSSequence<CustomProperty> CustomProperties
      {
        get
        {
          return _customProperties;
        }

        // The setter only swaps the collection reference (recorded for undo); content changes go
        // through the collection itself.
        private set
        {
          if (!object.ReferenceEquals(_customProperties, value))
          {
            Operations.CreateChangeField(this, _customPropertiesGetter, _customPropertiesSetter);
            _customProperties = value;
          }
        }
      }
      #endregion

      #region InputParameters
      /// <summary>
      /// Gets the input parameters.
      /// This is a reference to an ISequence.
      /// </summary>
      public ISSSequence<Variables.CustomActionInput> InputParameters
      {
        get
        {
          return _inputParameters;
        }

        private set
        {
          if (!object.ReferenceEquals(_inputParameters, value))
          {
            Operations.CreateChangeField(this, _inputParametersGetter, _inputParametersSetter);
            _inputParameters = value;
          }
        }
      }
      #endregion

      #region OutputParameters
      /// <summary>
      /// Gets the output parameters.
      /// This is a reference to an ISequence.
      /// </summary>
      public ISSSequence<Variables.CustomActionOutput> OutputParameters
      {
        get
        {
          return _outputParameters;
        }

        private set
        {
          if (!object.ReferenceEquals(_outputParameters, value))
          {
            Operations.CreateChangeField(this, _outputParametersGetter, _outputParametersSetter);
            _outputParameters = value;
          }
        }
      }
      #endregion

      #region ExtendedProperties
      /// <summary>
      /// Gets the extended properties.
      /// This is a reference to an ISequence.
      /// </summary>
      public ISSSequence<ExtendedProperty> ExtendedProperties
      {
        get
        {
          return _extendedProperties;
        }

        private set
        {
          if (!object.ReferenceEquals(_extendedProperties, value))
          {
            Operations.CreateChangeField(this, _extendedPropertiesGetter, _extendedPropertiesSetter);
            _extendedProperties = value;
          }
        }
      }
      #endregion
      #endregion

      /// <summary>
      /// Reorders each local collection to follow the matched foreign object's order; a collection
      /// flagged as skipped by the match, or not yet created, is left as is.
      /// </summary>
      internal override void MergeSequencesOrder()
      {
        base.MergeSequencesOrder();

        var mergeCustomActionFlow = (AbstractCustomActionFlow)this.Match.ForeignObject;


        if (!this.Match.SkipProperty(Index_CustomProperties))
        {
          if (this.CustomProperties != null)
          {
            // A ChildMoved update is raised only when the merge actually changed the order.
            if (this.CustomProperties.MergeOrderWith(mergeCustomActionFlow.CustomProperties))
            {
              this.OnCollectionUpdate(CustomPropertiesCollectionMetadata, UpdateReason.ChildMoved);
            }
          }
        }

        if (!this.Match.SkipProperty(Index_InputParameters))
        {
          if (this.InputParameters != null)
          {
            if (this.InputParameters.MergeOrderWith(mergeCustomActionFlow.InputParameters))
            {
              this.OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildMoved);
            }
          }
        }

        if (!this.Match.SkipProperty(Index_OutputParameters))
        {
          if (this.OutputParameters != null)
          {
            if (this.OutputParameters.MergeOrderWith(mergeCustomActionFlow.OutputParameters))
            {
              this.OnCollectionUpdate(OutputParametersCollectionMetadata, UpdateReason.ChildMoved);
            }
          }
        }

        if (!this.Match.SkipProperty(Index_ExtendedProperties))
        {
          if (this.ExtendedProperties != null)
          {
            if (this.ExtendedProperties.MergeOrderWith(mergeCustomActionFlow.ExtendedProperties))
            {
              this.OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildMoved);
            }
          }
        }
      }

      public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
      {
        switch (collectionIndex)
        {
          case Index_CustomProperties:
            // Custom and extended properties require the exact kind singleton, while inputs and
            // outputs accept any kind of their type; in all cases the kind must also allow this
            // parent.
            return childKind == CustomProperty.Kind.Instance && childKind.IsAllowedIn(this);
          case Index_InputParameters:
            return childKind is Variables.CustomActionInput.Kind && childKind.IsAllowedIn(this);
          case Index_OutputParameters:
            return childKind is Variables.CustomActionOutput.Kind && childKind.IsAllowedIn(this);
          case Index_ExtendedProperties:
            return childKind == ExtendedProperty.Kind.Instance && childKind.IsAllowedIn(this);
        }

        return base.AcceptsKindInCollection(collectionIndex, childKind);
      }

      /// <summary>
      /// Returns the raw fields, which may be the placeholder read-only collections before load.
      /// </summary>
      protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
      {
        switch (collectionIndex)
        {
          case Index_CustomProperties:
            return _customProperties;
          case Index_InputParameters:
            return _inputParameters;
          case Index_OutputParameters:
            return _outputParameters;
          case Index_ExtendedProperties:
            return _extendedProperties;
        }

        return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
      }

      /// <summary>
      /// Before load each collection must still be the read-only placeholder. If it already holds
      /// entries, they must all come from the system structure; they are kept at the front of the
      /// new sequence, and capacity is grown by their count so loaded children fit without
      /// resizing.
      /// </summary>
      internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
      {
        switch (collectionIndex)
        {
          case Index_CustomProperties:
            DebugExtensions.MustBeTrue(_customProperties.IsReadOnly);

            if (_customProperties.IsEmpty())
            {
              this._customProperties = Collections.CreateSSSequence<CustomProperty>(this, CustomPropertiesCollectionMetadata, capacity);
            }
            else
            {
              DebugExtensions.MustBeTrue(this._customProperties.All(x => x.FromSystemStructure));
              var oldCollection = this._customProperties;
              this._customProperties = Collections.CreateSSSequence<CustomProperty>(this, CustomPropertiesCollectionMetadata, capacity + oldCollection.Count);
              this._customProperties.AddAll(oldCollection);
            }
            break;

          case Index_InputParameters:
            DebugExtensions.MustBeTrue(_inputParameters.IsReadOnly);

            if (_inputParameters.IsEmpty())
            {
              this._inputParameters = Collections.CreateSSSequence<Variables.CustomActionInput>(this, InputParametersCollectionMetadata, capacity);
            }
            else
            {
              DebugExtensions.MustBeTrue(this._inputParameters.All(x => x.FromSystemStructure));
              var oldCollection = this._inputParameters;
              this._inputParameters = Collections.CreateSSSequence<Variables.CustomActionInput>(this, InputParametersCollectionMetadata, capacity + oldCollection.Count);
              this._inputParameters.AddAll(oldCollection);
            }
            break;

          case Index_OutputParameters:
            DebugExtensions.MustBeTrue(_outputParameters.IsReadOnly);

            if (_outputParameters.IsEmpty())
            {
              this._outputParameters = Collections.CreateSSSequence<Variables.CustomActionOutput>(this, OutputParametersCollectionMetadata, capacity);
            }
            else
            {
              DebugExtensions.MustBeTrue(this._outputParameters.All(x => x.FromSystemStructure));
              var oldCollection = this._outputParameters;
              this._outputParameters = Collections.CreateSSSequence<Variables.CustomActionOutput>(this, OutputParametersCollectionMetadata, capacity + oldCollection.Count);
              this._outputParameters.AddAll(oldCollection);
            }
            break;

          case Index_ExtendedProperties:
            DebugExtensions.MustBeTrue(_extendedProperties.IsReadOnly);

            if (_extendedProperties.IsEmpty())
            {
              this._extendedProperties = Collections.CreateSSSequence<ExtendedProperty>(this, ExtendedPropertiesCollectionMetadata, capacity);
            }
            else
            {
              DebugExtensions.MustBeTrue(this._extendedProperties.All(x => x.FromSystemStructure));
              var oldCollection = this._extendedProperties;
              this._extendedProperties = Collections.CreateSSSequence<ExtendedProperty>(this, ExtendedPropertiesCollectionMetadata, capacity + oldCollection.Count);
              this._extendedProperties.AddAll(oldCollection);
            }
            break;

          default:
            base.InitializeCollectionDuringLoad(collectionIndex, capacity);
            break;
        }
      }

      public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
      {
        switch (collectionIndex)
        {
          case Index_CustomProperties:
            return CustomProperties.IsEmpty();

          case Index_InputParameters:
            return InputParameters.IsEmpty();

          case Index_OutputParameters:
            return OutputParameters.IsEmpty();

          case Index_ExtendedProperties:
            return ExtendedProperties.IsEmpty();
        }

        return base.ChildCollectionIsEmpty(collectionIndex);
      }

      // IParent<CustomProperty>

      void IParent<CustomProperty>.AddChild(CustomProperty child, bool isLazyLoading)
      {
        // Collections.Initialize replaces the read-only placeholder with a real sequence on first
        // add; doing it inside the scope-cache wrapper keeps name-scope caches consistent with the
        // change.
        this.OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
        {
          this.CustomProperties = Collections.Initialize(this.CustomProperties, this, CustomPropertiesCollectionMetadata); // AddChild
          // Adding the same child twice is treated as an error by AndCheckResult rather than
          // ignored.
          this.CustomProperties.Add(child).AndCheckResult();
        });
        // Notifications run after the scope-cache update so listeners see the child already in the
        // collection.
        this.OnAfterChildAdded(child);
        this.OnCollectionUpdate(CustomPropertiesCollectionMetadata, UpdateReason.ChildCreated);
      }

      void IParent<CustomProperty>.RemoveChild(CustomProperty child)
      {
	      // The index is taken before removal because OnAfterChildRemoved needs the child's former
	      // position; a child not in the collection fails the check.
	      int indexInParent = this.CustomProperties.IndexOf(child).AndCheckResult();

		    this.OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
		    {
          this.CustomProperties.RemoveAt(indexInParent);
        });

        // Unlike adding, the collection update is raised before the after-removed hook.
        this.OnCollectionUpdate(CustomPropertiesCollectionMetadata, UpdateReason.ChildDeleted);
        this.OnAfterChildRemoved(child, indexInParent);
      }

      /// <summary>
      /// Child updates bubble up as a ChildUpdated collection update, forwarding the original
      /// change metadata and whether change tracking is to be ignored.
      /// </summary>
      void IParent<CustomProperty>.OnChildUpdate(CustomProperty child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
      {
        this.OnCollectionUpdate(CustomPropertiesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
        this.OnAfterChildUpdated(child);
      }

      CollectionMetadata IParent<CustomProperty>.GetChildCollectionMetadata(CustomProperty child)
      {
        return CustomPropertiesCollectionMetadata;
      }

      ISSCollection<CustomProperty> IParent<CustomProperty>.GetChildCollection(CustomProperty child)
      {
        return CustomProperties;
      }

      // IParent<Variables.CustomActionInput>

      void IParent<Variables.CustomActionInput>.AddChild(Variables.CustomActionInput child, bool isLazyLoading)
      {
        this.OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
        {
          this.InputParameters = Collections.Initialize(this.InputParameters, this, InputParametersCollectionMetadata); // AddChild
          this.InputParameters.Add(child).AndCheckResult();
        });
        this.OnAfterChildAdded(child);
        this.OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildCreated);
      }

      void IParent<Variables.CustomActionInput>.RemoveChild(Variables.CustomActionInput child)
      {
	      int indexInParent = this.InputParameters.IndexOf(child).AndCheckResult();

		    this.OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
		    {
          this.InputParameters.RemoveAt(indexInParent);
        });

        this.OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildDeleted);
        this.OnAfterChildRemoved(child, indexInParent);
      }

      void IParent<Variables.CustomActionInput>.OnChildUpdate(Variables.CustomActionInput child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
      {
        this.OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
        this.OnAfterChildUpdated(child);
      }

      CollectionMetadata IParent<Variables.CustomActionInput>.GetChildCollectionMetadata(Variables.CustomActionInput child)
      {
        return InputParametersCollectionMetadata;
      }

      ISSCollection<Variables.CustomActionInput> IParent<Variables.CustomActionInput>.GetChildCollection(Variables.CustomActionInput child)
      {
        return InputParameters;
      }

      // IParent<Variables.CustomActionOutput>

      void IParent<Variables.CustomActionOutput>.AddChild(Variables.CustomActionOutput child, bool isLazyLoading)
      {
        this.OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
        {
          this.OutputParameters = Collections.Initialize(this.OutputParameters, this, OutputParametersCollectionMetadata); // AddChild
          this.OutputParameters.Add(child).AndCheckResult();
        });
        this.OnAfterChildAdded(child);
        this.OnCollectionUpdate(OutputParametersCollectionMetadata, UpdateReason.ChildCreated);
      }

      void IParent<Variables.CustomActionOutput>.RemoveChild(Variables.CustomActionOutput child)
      {
	      int indexInParent = this.OutputParameters.IndexOf(child).AndCheckResult();

		    this.OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
		    {
          this.OutputParameters.RemoveAt(indexInParent);
        });

        this.OnCollectionUpdate(OutputParametersCollectionMetadata, UpdateReason.ChildDeleted);
        this.OnAfterChildRemoved(child, indexInParent);
      }

      void IParent<Variables.CustomActionOutput>.OnChildUpdate(Variables.CustomActionOutput child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
      {
        this.OnCollectionUpdate(OutputParametersCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
        this.OnAfterChildUpdated(child);
      }

      CollectionMetadata IParent<Variables.CustomActionOutput>.GetChildCollectionMetadata(Variables.CustomActionOutput child)
      {
        return OutputParametersCollectionMetadata;
      }

      ISSCollection<Variables.CustomActionOutput> IParent<Variables.CustomActionOutput>.GetChildCollection(Variables.CustomActionOutput child)
      {
        return OutputParameters;
      }

      // IParent<ExtendedProperty>

      void IParent<ExtendedProperty>.AddChild(ExtendedProperty child, bool isLazyLoading)
      {
        this.OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
        {
          this.ExtendedProperties = Collections.Initialize(this.ExtendedProperties, this, ExtendedPropertiesCollectionMetadata); // AddChild
          this.ExtendedProperties.Add(child).AndCheckResult();
        });
        this.OnAfterChildAdded(child);
        this.OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildCreated);
      }

      void IParent<ExtendedProperty>.RemoveChild(ExtendedProperty child)
      {
	      int indexInParent = this.ExtendedProperties.IndexOf(child).AndCheckResult();

		    this.OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
		    {
          this.ExtendedProperties.RemoveAt(indexInParent);
        });

        this.OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildDeleted);
        this.OnAfterChildRemoved(child, indexInParent);
      }

      void IParent<ExtendedProperty>.OnChildUpdate(ExtendedProperty child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
      {
        this.OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
        this.OnAfterChildUpdated(child);
      }

      CollectionMetadata IParent<ExtendedProperty>.GetChildCollectionMetadata(ExtendedProperty child)
      {
        return ExtendedPropertiesCollectionMetadata;
      }

      ISSCollection<ExtendedProperty> IParent<ExtendedProperty>.GetChildCollection(ExtendedProperty child)
      {
        return this.ExtendedProperties;
      }
    }
  }
}
