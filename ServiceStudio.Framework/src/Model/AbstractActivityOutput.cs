/*
 * Models an abstract output parameter of a process activity. It holds a data type reference, a
 * remembered previous type value that keeps a lost type reference recoverable by name, and an
 * activity-input enum. Each property setter takes the write lock, records an undo change through
 * Operations.CreateChangeField before assigning, keeps referer or named-reference registrations in
 * step, and raises a property update. Binary undo serialization, XML load and save, merge, import
 * refresh and rename rebinding all go through PreviousTypeValue to restore a missing type later.
 * The output also keeps a SyntheticInputParameter on an AbstractActivityElementAction under the
 * same parent, creating it after init and renaming it with this output.
 */
#pragma warning disable 1591

using System;
using ServiceStudio.Model.PropertyDescriptors;
using System.Collections.Generic;
using BridaNiaModel=BridaNia.Model;
using BridaNia.RuntimeCommon;
using System.Linq;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Undo.Operations;
using BridaNia.ObjectKeys;
using BridaNia.Model.Enumerations;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.MetaModel;
using System;
using System.Collections.Generic;using System.IO;using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.Verify;
using ServiceStudio.Merge;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Import;
using ActivityInputType = BridaNia.Model.Implementation.Enumerations.ActivityInputType;

namespace ServiceStudio.Model {
  public static partial class Variables {

    public abstract partial class AbstractActivityOutput : Variables.AbstractOutputParameter, BridaNiaModel.Processes.IActivityOutputParameterSignature, IInputParameter, IObjectWithTypeProperty, IObjectWithPropertiesReferedByName, BridaNiaModel.IParameterSignature {
      /// <summary>
      /// Describes the Type property to generic tooling. It is built in the static constructor from
      /// the getter and setter delegates plus the previous-value delegates, so it can read, write
      /// and restore the type from a previous value.
      /// </summary>
      public static readonly TypePropertyDescriptor<AbstractActivityOutput, AbstractConstantDBType> TypePropertyDescriptor;
      /// <summary>
      /// Built with TypePropertyDescriptor as its companion, so it can only be created after that
      /// descriptor exists.
      /// </summary>
      public static readonly PreviousValuePropertyDescriptor<AbstractActivityOutput> PreviousTypeValuePropertyDescriptor;
      public static readonly EnumPropertyDescriptor<AbstractActivityOutput, ActivityInputType> ActivityInputPropertyDescriptor;
      /// <summary>
      /// Lazily built cache of base properties plus the three declared here; filled on the first
      /// read of Properties.
      /// </summary>
      private IEnumerable<PropertyDescriptor> properties;
      /// <summary>
      /// Per-instance caches for SpecificPropertyCollection and PropertyCollection; each is built
      /// once and then reused.
      /// </summary>
      private List<IPropertyDescriptor> specificProperties;
      private List<IPropertyDescriptor> inheritedProperties;
      private List<IPropertyDescriptor> propertyCollection;

      /// <summary>
      /// Order matters here: PreviousTypeValuePropertyDescriptor receives TypePropertyDescriptor as
      /// an argument, so it must be constructed after it.
      /// </summary>
      static AbstractActivityOutput()
      {
        // Raw accessors read and write the backing fields directly, without the setter logic. They
        // are the delegates handed to Operations.CreateChangeField.
        _typeGetter = obj => obj._type;
        _typeSetter = (obj, val) => obj._type = val;

        _previousTypeValueGetter = obj => obj._previousTypeValue;
        _previousTypeValueSetter = (obj, val) => obj._previousTypeValue = val;

        _activityInputGetter = obj => obj._activityInput;
        _activityInputSetter = (obj, val) => obj._activityInput = val;
        TypePropertyMetadata = new PropertyMetadata("Type", "DataType", true, "OwnerESpace.GetTextType()", true, true, true, true, false, true, false, true, false, false, false, false, false, false, null);
        PreviousTypeValuePropertyMetadata = new PropertyMetadata("PreviousTypeValue", "", false, String.Empty, true, false, false, false, true, false, true, false, false, false, false, false, false, true, null);
        ActivityInputPropertyMetadata = new PropertyMetadata("ActivityInput", "IsCloseActivityInput", false, String.Empty, true, true, false, false, false, true, false, true, false, false, false, false, false, false, null);

        // Unlike the raw accessors above, these lambdas go through the public properties, so
        // writes made through a descriptor take the lock, record undo and raise updates.
        Func<Variables.AbstractActivityOutput, AbstractConstantDBType> Typegetter = (Variables.AbstractActivityOutput obj) => obj.Type;
        Action<Variables.AbstractActivityOutput, AbstractConstantDBType> Typesetter =

        (Variables.AbstractActivityOutput obj, AbstractConstantDBType val) => obj.Type = val;
        Func<Variables.AbstractActivityOutput, PreviousValue> PreviousTypeValuegetter = (Variables.AbstractActivityOutput obj) => obj.PreviousTypeValue;
        Action<Variables.AbstractActivityOutput, PreviousValue> PreviousTypeValuesetter =

        (Variables.AbstractActivityOutput obj, PreviousValue val) => obj.PreviousTypeValue = val;
        Func<Variables.AbstractActivityOutput, ActivityInputType> ActivityInputgetter = (Variables.AbstractActivityOutput obj) => obj.ActivityInput;
        Action<Variables.AbstractActivityOutput, ActivityInputType> ActivityInputsetter =

        (Variables.AbstractActivityOutput obj, ActivityInputType val) => obj.ActivityInput = val;

        // The default value is computed per instance through TypeDefaultValue, which depends on
        // the owning eSpace.
        TypePropertyDescriptor = new TypePropertyDescriptor<Variables.AbstractActivityOutput, AbstractConstantDBType>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.ConstantDBTypeReference, "Type", "Data Type", null, null, false, false, false, true, true, false, false, (obj) => ((Variables.AbstractActivityOutput)obj).TypeDefaultValue, null), metadataGetter: (Variables.AbstractActivityOutput o) => TypePropertyMetadata, Typegetter, Typesetter, PreviousTypeValuegetter, PreviousTypeValuesetter);
        PreviousTypeValuePropertyDescriptor = new PreviousValuePropertyDescriptor<Variables.AbstractActivityOutput>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.PreviousValue, "PreviousTypeValue", "PreviousTypeValue", null, null, true, false, false, false, false, false, false, (ServiceStudio.Model.Interfaces.IObject obj) => default(PreviousValue), null), metadataGetter: (Variables.AbstractActivityOutput o) => PreviousTypeValuePropertyMetadata, PreviousTypeValuegetter, TypePropertyDescriptor);
        ActivityInputPropertyDescriptor = new EnumPropertyDescriptor<Variables.AbstractActivityOutput, ActivityInputType>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.EnumValue, "ActivityInput", "Is Close Activity Input", null, null, false, false, false, true, true, false, false, (obj) => ((Variables.AbstractActivityOutput)obj).ActivityInputDefaultValue, null), metadataGetter: (Variables.AbstractActivityOutput o) => ActivityInputPropertyMetadata, ActivityInputgetter, ActivityInputsetter);
      }

      AbstractConstantDBType _type;

      PreviousValue _previousTypeValue;

      ActivityInputType _activityInput;

      /// <summary>
      /// Fills in a missing data type with the owning eSpace's Text type. It runs from the
      /// constructors that create a new object, not from the key-only or deserializing
      /// constructors.
      /// </summary>
      void InitializeDefaultValues()
      {
        if (this.Type == null)
         this.Type = this.TypeDefaultValue;
        if (this.ActivityInput == ActivityInputType.Undefined)
         this.ActivityInput = this.ActivityInputDefaultValue;
      }
      /// <summary>
      /// Creates a new output under a parent and applies the defaults while holding the write lock.
      /// </summary>
      protected AbstractActivityOutput (AbstractObject parent, string name) : base(parent, name)
      {
        this.EnterWriteLock();
        try {InitializeDefaultValues();}
        finally
        {
          this.ExitWriteLock();
        }
      }

      public AbstractConstantDBType Type {
        get { return _type; }
        set { SetType(value, SetReason.PropertyChanged); }
      }

      /// <summary>
      /// Central type setter used by the property, reference replacement and merge. Example: the
      /// referenced type is deleted and replaced by null with reason ReferenceReplaced, so
      /// PreviousTypeValue records the old type for a later rebind. Any non-null value clears
      /// PreviousTypeValue. A plain user clear (null with PropertyChanged) leaves PreviousTypeValue
      /// untouched.
      /// </summary>
      private void SetType(AbstractConstantDBType value, SetReason reason)
      {
        // Reference equality means assigning the same instance creates no undo entry and no
        // notification.
        if (!ReferenceEquals(this._type, value))
          {
            EnterWriteLock();
            try
            {
              // Called before the field changes, so it still sees the old type. The actions it
              // returns run only after the update is raised.
              IEnumerable<Action> typeDependents = AbstractType.HandleTypeChange(this, this._type, value);
              var oldValue = this._type;
              // The undo record is created before the assignment, while the getter still returns
              // the old value.
              Operations.CreateChangeField<AbstractActivityOutput, AbstractConstantDBType>(this, _typeGetter, _typeSetter, Variables.AbstractActivityOutput.TypePropertyDescriptor.PropertyCSharpType);
              this._type = value;

              // Referer links are kept symmetric: the new type learns about this object and the
              // old type forgets it. ReplaceReferences depends on these links.
              if (this._type != null)
                this._type.AddReferer(this);
              if (oldValue != null)
                oldValue.RemoveReferer(this);

              if (value == null)
              {
                // Zombie objects do not keep a previous value.
                if (reason == SetReason.ReferenceReplaced && !IsZombie)
                  PreviousTypeValue = new PreviousValue(this, oldValue);
              }
              else
              {
                PreviousTypeValue = null;
              }
              OnPropertyUpdate(TypePropertyMetadata);

              // Dependent actions run last, after the field, referers, previous value and
              // notification are all updated.
              if (typeDependents != null)
                typeDependents.Apply(a => a());

            }
            finally
            {
              ExitWriteLock();
            }
         }
       }

      public PreviousValue PreviousTypeValue {
        get { return _previousTypeValue; }
        protected set { SetPreviousTypeValue(value, SetReason.PropertyChanged); }
      }

      /// <summary>
      /// Keeps the owning eSpace's named-reference registry matching the current previous value.
      /// The old value is unregistered before the swap and the new one is registered after it.
      /// </summary>
      private void SetPreviousTypeValue(PreviousValue value, SetReason reason)
      {
        if (!ReferenceEquals(this._previousTypeValue, value))
          {
            EnterWriteLock();
            try
            {
              if (_previousTypeValue != null)
                OwnerESpace.UnregisterNamedReference(this, this._previousTypeValue);

              Operations.CreateChangeField<AbstractActivityOutput, PreviousValue>(this, _previousTypeValueGetter, _previousTypeValueSetter, Variables.AbstractActivityOutput.PreviousTypeValuePropertyDescriptor.PropertyCSharpType);
              this._previousTypeValue = value;

              if (this._previousTypeValue != null)
                OwnerESpace.RegisterNamedReference(this, this._previousTypeValue);
              OnPropertyUpdate(PreviousTypeValuePropertyMetadata);

            }
            finally
            {
              ExitWriteLock();
            }
         }
       }

      public ActivityInputType ActivityInput {
        get { return _activityInput; }
        set { SetActivityInput(value, SetReason.PropertyChanged); }
      }

      private void SetActivityInput(ActivityInputType value, SetReason reason)
      {
        // The enum is compared by value, so re-assigning the same value is a no-op.
        if (_activityInput != value)
          {
            EnterWriteLock();
            try
            {
              Operations.CreateChangeField<AbstractActivityOutput, ActivityInputType>(this, _activityInputGetter, _activityInputSetter, Variables.AbstractActivityOutput.ActivityInputPropertyDescriptor.PropertyCSharpType);
              this._activityInput = value;

              OnPropertyUpdate(ActivityInputPropertyMetadata);

            }
            finally
            {
              ExitWriteLock();
            }
         }
       }

      public abstract AbstractActivityOutputKind AbstractActivityOutputKind { get; }

      /// <summary>
      /// Sealed so that subclasses define only AbstractActivityOutputKind and the two kinds cannot
      /// disagree.
      /// </summary>
      public sealed override Variables.AbstractOutputParameterKind AbstractOutputParameterKind
      {
        get { return AbstractActivityOutputKind; }
      }

      BridaNiaModel.Types.IBasicType BridaNia.Model.Processes.IActivityOutputParameterSignature.DataType
      {
        get { return Type; }
      }

      /// <summary>
      /// Casts between the implementation enum and the BridaNia.Model enum by their underlying
      /// value.
      /// </summary>
      BridaNia.Model.Enumerations.ActivityInputType BridaNia.Model.Processes.IActivityOutputParameterSignature.IsCloseActivityInput
      {
        get { return (BridaNia.Model.Enumerations.ActivityInputType)ActivityInput; }
      }

      BridaNiaModel.Types.ITypeSignature BridaNiaModel.IParameterSignature.DataType
      {
        get { return Type; }
      }


      /// <summary>
      /// Event-generated outputs (see IsEventGenerated) skip the move check.
      /// </summary>
      public override bool IgnoreCanMoveCheck {
        get {
          return this.IsEventGenerated;
        }
      }

      public override IEnumerable<PropertyDescriptor> Properties
      {
          // Built once as an array; later changes to base.Properties are not reflected.
          get { return this.properties ?? (this.properties = base.Properties.Concat(TypePropertyDescriptor, PreviousTypeValuePropertyDescriptor, ActivityInputPropertyDescriptor).ToArray()); }
      }

      /// <summary>
      /// This class's three names are checked before the base lookup, so they take precedence over
      /// any base property of the same name.
      /// </summary>
      public override PropertyDescriptor GetPropertyByName(string name)
      {
        if (name == TypePropertyDescriptor.Name) return TypePropertyDescriptor;
        if (name == PreviousTypeValuePropertyDescriptor.Name) return PreviousTypeValuePropertyDescriptor;
        if (name == ActivityInputPropertyDescriptor.Name) return ActivityInputPropertyDescriptor;
        return base.GetPropertyByName(name);
      }

      /// <summary>
      /// The mandatory check always runs; the full type validity check runs only for user-visible
      /// outputs.
      /// </summary>
      protected override void ValidateProperties(Action<VerifyMessage> addMessage)
      {
        base.ValidateProperties(addMessage);
        TypePropertyDescriptor.ValidateMandatory(this, addMessage);
        if (this.IsUserVisible) TypePropertyDescriptor.Validate(this, addMessage, true );
      }

      ITypePropertyDescriptor ServiceStudio.Model.Interfaces.IObjectWithTypeProperty.TypePropertyDescriptor
      {
        get
        {
          return TypePropertyDescriptor;
        }
      }

      PropertyMetadata ServiceStudio.Model.Interfaces.IObjectWithTypeProperty.TypePropertyMetadata
      {
        get
        {
          return TypePropertyMetadata;
        }
      }

      /// <summary>
      /// The setter casts explicitly, so assigning any AbstractType that is not an
      /// AbstractConstantDBType throws InvalidCastException; null passes through.
      /// </summary>
      AbstractType ServiceStudio.Model.Interfaces.IObjectWithTypeProperty.Type
      {
        get
        {
          return Type;
        }
        set
        {
          Type = (AbstractConstantDBType) value;
        }
      }

      /// <summary>
      /// Returns null for types that are not constant DB types. InnerOnBeforeNameChange uses this
      /// to fall back to the current type.
      /// </summary>
      public AbstractType FilterValidType(AbstractType type)
      {
        return type as AbstractConstantDBType;
      }

      public AbstractConstantDBType TypeDefaultValue
      {
        get
        {
          return BasicTypes.GetTextType(this.OwnerESpace);
        }
      }

      public ActivityInputType ActivityInputDefaultValue
      {
        get
        {
          return BridaNia.Model.Implementation.Enumerations.ActivityInputType.Undefined;
        }
      }

      /// <summary>
      /// Key-only construction does not initialise defaults; fields keep their CLR defaults until
      /// something loads them.
      /// </summary>
      protected AbstractActivityOutput(BridaNia.ObjectKeys.ObjectKey key) : base(key)
      { }

      protected internal AbstractActivityOutput (AbstractObject parent, BridaNia.ObjectKeys.ObjectKey key, string name) : base (parent, key, name)
      {
        this.EnterWriteLock();
        try {InitializeDefaultValues();}
        finally
        {
          this.ExitWriteLock();
        }
      }

      /// <summary>
      /// Reads the three fields in the same order Serialize writes them, straight into the fields.
      /// This bypasses setters, so no undo entry, referer or named-reference registration happens
      /// here.
      /// </summary>
      protected AbstractActivityOutput(IUndoDeserializer reader)
        : base(reader)
      {
        reader.Read(out this._type);
        reader.Read(out this._previousTypeValue);
        reader.Read(out this._activityInput);
      }

      /// <summary>
      /// Each field is written only if the writer asks for that metadata. For a compilation
      /// interface hash, the type's own interface hash is appended, or Guid.Empty when there is no
      /// type.
      /// </summary>
      public override void Serialize(IBinarySerializer writer)
      {
        base.Serialize(writer);
        if (writer.ShouldSerialize(TypePropertyMetadata))
          writer.Write(this._type);
        if (writer.ShouldSerialize(PreviousTypeValuePropertyMetadata))
          writer.Write(this._previousTypeValue);
        if (writer.ShouldSerialize(ActivityInputPropertyMetadata))
          writer.Write(this._activityInput);
        if (writer.ForCompilationInterfaceHash)
        {
          writer.Write(Type == null ? Guid.Empty : Type.GetHash(ServiceStudio.Hashes.HashType.CompilationInterface).Value);
        }
      }

      /// <summary>
      /// XML load assigns the fields directly. Reconciling a missing type with its previous value
      /// is left to InnerRefreshState.
      /// </summary>
      public override void LoadPropertyAttributes(IObjectAttributeReader loader)
      {
        base.LoadPropertyAttributes(loader);
        _type = loader.LoadReference<AbstractConstantDBType>(this, TypePropertyMetadata);
        _previousTypeValue = loader.GetPreviousValue(PreviousTypeValuePropertyMetadata);
        _activityInput = loader.GetEnum<ActivityInputType>(ActivityInputPropertyMetadata);
      }

      public override void SavePropertyAttributes(IXmlSerializer saver)
      {
        base.SavePropertyAttributes(saver);
        // The previous-value metadata is passed along with the reference, so the saver can
        // describe the type reference with both.
        if (saver.ShouldSave(this, TypePropertyMetadata))
          saver.SaveReference(this, TypePropertyMetadata, PreviousTypeValuePropertyMetadata, _type);
        // A previous value is saved only when it is dangling, meaning it exists while there is no
        // current type.
        if (saver.ShouldSave(this, PreviousTypeValuePropertyMetadata) && _previousTypeValue != null && _type == null )
          saver.AddAttribute(PreviousTypeValuePropertyMetadata, _previousTypeValue);
        if (saver.ShouldSave(this, ActivityInputPropertyMetadata))
          saver.AddAttribute(ActivityInputPropertyMetadata, _activityInput);
      }

      /// <summary>
      /// When the referenced type is replaced, the change goes through SetType with
      /// ReferenceReplaced. If newObject is not an AbstractConstantDBType, the cast yields null, so
      /// the type is cleared and the old one is remembered as the previous value.
      /// </summary>
      public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
      {
        base.ReplaceReferences(previousObject, newObject);

        if (_type != null && ReferenceEquals(previousObject, _type))
        {
          var typeValue = newObject as AbstractConstantDBType;
          SetType(typeValue, SetReason.ReferenceReplaced);
        }
      }

      /// <summary>
      /// Asserts that change tracking is off, then clears the field directly. This skips undo,
      /// referer removal and recording a previous value.
      /// </summary>
      public override void CleanupReferences(AbstractObject previousObject)
      {
        base.CleanupReferences(previousObject);

        DebugExtensions.MustBeFalse(OwnerESpace.TrackChanges);

        if (_type != null && ReferenceEquals(previousObject, _type))
          _type = null;
      }

      /// <summary>
      /// Yields the base references first, then the data type when one is set.
      /// </summary>
      public override IEnumerable<AbstractObject> ReferedObjects
      {
        get
        {
          foreach (var item in base.ReferedObjects)
            yield return item;

          if (_type != null)
            yield return _type;
        }
      }

      bool ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName.Rebind(ServiceStudio.Model.Interfaces.IReferedByName renamedObj)
      {
        return Rebind(renamedObj);
      }

      /// <summary>
      /// Example: PreviousTypeValue.PreviousName is "Order" and the renamed object is now named
      /// "order". Names match ignoring case, so if it is a constant DB type whose reference-side
      /// name matches and that passes both validity checks, it becomes Type and the previous value
      /// is dropped. Returns false only when the name matched but binding failed. A non-matching
      /// name returns true.
      /// </summary>
      protected virtual bool Rebind(ServiceStudio.Model.Interfaces.IReferedByName renamedObj)
      {
        var complete = true;
        var objParentName = renamedObj.AsAbstractObject.GetNameUsedInReference(this);
        var objName = renamedObj.AsAbstractObject.Name;

        if (PreviousTypeValue != null &&
            objName.EqualsIgnoreCase( PreviousTypeValue.PreviousName)
           )
          {
            var rebindValue = renamedObj as AbstractConstantDBType;
            if (rebindValue == null)
              complete = false;
            else if (   objParentName.EqualsIgnoreCase(PreviousTypeValue.PreviousNameUsedInReference)
                     && TypePropertyDescriptor.IsValid(this, renamedObj)
                     && IsValidValueForPropertyRebind(TypePropertyDescriptor, renamedObj)
                    )
              {
                Type = rebindValue;
                PreviousTypeValue = null;
              }
            else
              complete = false;
          }
        return complete;
      }

      IEnumerable<string> ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName.UnboundReferencesNames
      {
        get { return this.UnboundReferencesNames; }
      }

      /// <summary>
      /// Yields at most one name: the unresolved previous type name, while it exists.
      /// </summary>
      protected virtual IEnumerable<string> UnboundReferencesNames
      {
        get
        {
          if (PreviousTypeValue != null)
            yield return PreviousTypeValue.PreviousName;
        }
      }

      /// <summary>
      /// After a merge, raises an update for each of the three properties that the merge actually
      /// set.
      /// </summary>
      protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
      {
        base.CallEventsForMergedProperties(wasSet);

        if (wasSet(TypePropertyMetadata))
          OnPropertyUpdate(TypePropertyMetadata);

        if (wasSet(PreviousTypeValuePropertyMetadata))
          OnPropertyUpdate(PreviousTypeValuePropertyMetadata);

        if (wasSet(ActivityInputPropertyMetadata))
          OnPropertyUpdate(ActivityInputPropertyMetadata);
      }

      /// <summary>
      /// Merges from the matched foreign object. The previous value comes first, then the type.
      /// When the foreign type has no live local counterpart, a new PreviousTypeValue built from
      /// the foreign type is kept. SetType with reason Merge and a null value leaves it in place,
      /// so it can be rebound later.
      /// </summary>
      internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
      {
        base.MergeRegularProperties(skippedProperties);

        var abstractActivityOutput = ((Variables.AbstractActivityOutput) Match.ForeignObject);

        if (Match.SkipProperty(PreviousTypeValuePropertyMetadata))
          skippedProperties.Add(PreviousTypeValuePropertyMetadata);
        else
          SetPreviousTypeValue(abstractActivityOutput.PreviousTypeValue, SetReason.Merge);

        if (Match.SkipProperty(TypePropertyMetadata))
          skippedProperties.Add(TypePropertyMetadata);
        else
        {
          var valueInSource = abstractActivityOutput.Type;
          // Maps the foreign type to its local match; a zombie local match counts as missing.
          var valueInTarget = (valueInSource == null)? null : (AbstractConstantDBType) MatchTree.ForeignToLocal(valueInSource);
          if (valueInTarget != null && valueInTarget.IsZombie) valueInTarget = null;
          if (valueInTarget == null && valueInSource != null)
            PreviousTypeValue = new PreviousValue(this, valueInSource);
          SetType(valueInTarget, SetReason.Merge);
        }

        if (Match.SkipProperty(ActivityInputPropertyMetadata))
          skippedProperties.Add(ActivityInputPropertyMetadata);
        else
          SetActivityInput(abstractActivityOutput.ActivityInput, SetReason.Merge);
      }

      /// <summary>
      /// On import or merge, tries to settle a pending previous value. A currently valid type makes
      /// it obsolete. Otherwise the type is looked up from the previous value. If nothing is found,
      /// the name is registered with the eSpace so that a later rename can rebind it through
      /// Rebind.
      /// </summary>
      protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
      {
        base.InnerRefreshState(reason, wasSet, additionalDataGetter);

        if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
        {
          if (PreviousTypeValue != null && !IsZombie)
          {
            if (Type != null)
            {
              if (TypePropertyDescriptor.IsValid(this, Type))
                PreviousTypeValue = null;
              else
              {
                Type = TypePropertyDescriptor.GetValueByPreviousValue(this, PreviousTypeValue);
                if (Type == null)
                  OwnerESpace.RegisterNamedReference(this, PreviousTypeValue);
                else
                  PreviousTypeValue = null;
              }
            }
            else
            {
              Type = TypePropertyDescriptor.GetValueByPreviousValue(this, PreviousTypeValue);
              if (Type == null)
                OwnerESpace.RegisterNamedReference(this, PreviousTypeValue);
              else
                PreviousTypeValue = null;
            }
          }
        }

        if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
        {
          // Runs after the previous-value handling, so coercion sees the resolved type while
          // keeping the previous value.
          TypePropertyDescriptor.CoerceValueAndKeepPrevious(this);
        }
      }

      /// <summary>
      /// When the user renames this output, the type may be inferred from the new name through
      /// GetTypeBasedOnName. A non-constant-DB result is filtered to null, which keeps the current
      /// Type. Merges, read-only objects and loading skip this.
      /// </summary>
      protected override void InnerOnBeforeNameChange(string oldName, string newName, SetReason reason)
      {
        base.InnerOnBeforeNameChange(oldName, newName, reason);

        if (reason != SetReason.Merge)
        {
            // The feature flag decides whether importing is treated like loading here. With the
            // flag on, renames during import also skip type inference.
            bool useEnsureSetRequiredSetterInsteadOfExecuteDuringLoadOrImport = ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.UseExecuteDuringLoadOrImportForAcknowledgeNewChildOnImporter? (this.IsLoadingOrImporting || this.IsImporting) : this.IsLoadingOrImporting ;
            if (
                reason == SetReason.PropertyChanged
                && !IsReadOnly && !useEnsureSetRequiredSetterInsteadOfExecuteDuringLoadOrImport
                && !PropertyIsReadOnly(TypePropertyDescriptor)
            )
              Type = (AbstractConstantDBType) FilterValidType(this.GetTypeBasedOnName<AbstractConstantDBType>(oldName, newName)) ?? this.Type;
        }
      }

      /// <summary>
      /// Only Type and ActivityInput are listed; PreviousTypeValue is not one of the specific
      /// properties.
      /// </summary>
      protected override System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection
      {
        get
        {
          if (this.specificProperties == null)
            this.specificProperties = new List<IPropertyDescriptor>() { TypePropertyDescriptor, ActivityInputPropertyDescriptor};
          return this.specificProperties;
        }
      }

      /// <summary>
      /// Locks on the class type object, which is shared by every instance, so concurrent first
      /// reads build the per-instance lists once. Inherited descriptors come first, then specific
      /// ones, and CustomizePropertiesOrder is applied once.
      /// </summary>
      protected override System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> PropertyCollection
      {
        get
        {
          lock (typeof(Variables.AbstractActivityOutput))
          {
            if (this.inheritedProperties == null)
               this.inheritedProperties = new List<IPropertyDescriptor>() { AbstractVariable.NamePropertyDescriptor, AbstractScopedVariableWithDefaultValue.DefaultValuePropertyDescriptor, AbstractOutputParameter.DescriptionPropertyDescriptor};
             if (this.propertyCollection == null)
             {
               this.propertyCollection = new List<IPropertyDescriptor>();
               this.propertyCollection.AddRange(this.inheritedProperties);
               this.propertyCollection.AddRange(this.SpecificPropertyCollection);
               CustomizePropertiesOrder(this.propertyCollection);
             }
             return this.propertyCollection;
          }
        }
      }

      /// <summary>
      /// Synthetic input parameters that point to this output as their concrete parameter also get
      /// their compilation interface hash invalidated.
      /// </summary>
      protected override void InvalidateDependentsOnCompilationInterfaceHashInvalidated()
      {
        base.InvalidateDependentsOnCompilationInterfaceHashInvalidated();
        this.ReferersOfType<Variables.SyntheticInputParameter>().Where(e => (object)e.ConcreteInputParameter == this).Apply(o =>
        {
          o.InvalidateHashes(ServiceStudio.Hashes.HashType.CompilationInterface);
        });
      }

      /// <summary>
      /// After import or merge under an Activity parent, ActivityInput is forced to
      /// SingleActivityOutput. A name change is copied to an existing synthetic parameter, but none
      /// is created here.
      /// </summary>
      internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
      {
        base.RefreshState(reason, wasSet, additionalDataGetter);

        if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
        {
           if (this.GetParent() is ProcessNodes.Activity)
           {
             this.ActivityInput = BridaNia.Model.Implementation.Enumerations.ActivityInputType.SingleActivityOutput;
           }
        }


        if (wasSet(this.GetNamePropertyMetadata()))
        {
           var synthetic = this.GetSyntheticInputParameter(false);
           if (synthetic != null)
             synthetic.SetName(this.Name);
        }
      }

      /// <summary>
      /// Makes sure the synthetic input parameter exists once the object is initialised.
      /// </summary>
      public override void OnAfterInit()
       {
       base.OnAfterInit();
       GetSyntheticInputParameter(true);
       }

       /// <summary>
       /// Only the first non-null action under the parent is consulted, and the method returns
       /// after it even when the result is null. When forceCreate is set, a new synthetic parameter
       /// copies this output's Name and IsMandatory. Returns null when the parent has no such
       /// action.
       /// </summary>
       public Variables.SyntheticInputParameter GetSyntheticInputParameter(bool forceCreate)
       {
         foreach (var synthetic in this.GetParent().GetDirectChildrenOfType<AbstractActivityElementAction>())
           if (synthetic != null) {

             var result = synthetic.SyntheticInputParameters.FirstOrDefault(input => input.ConcreteInputParameter == this);
             if (result == null && forceCreate)
               result = new SyntheticInputParameter(synthetic, Name, this) { IsMandatory = this.IsMandatory };
             return result;
           }
         return null;
       }
       /// <summary>
       /// True when this output's key equals the key derived from a fixed local key value and the
       /// parent's key. Outputs without a parent are never event-generated.
       /// </summary>
       public bool IsEventGenerated
       {
         get {
            return this.GetParent() != null && Key == BridaNia.MetaModel.LocalKeyValueExtensions.ToObjectKey((BridaNia.ObjectKeys.LocalKeyValue)365, this.GetParent().Key);
          }
       }

       /// <summary>
       /// Under an Activity, ActivityInput is hidden from the user because RefreshState sets it
       /// automatically.
       /// </summary>
       internal override bool PropertyIsUserVisible(PropertyDescriptor prop)
       {
       if (prop == ActivityInputPropertyDescriptor && this.GetParent() is ProcessNodes.Activity)
              return false;
         return base.PropertyIsUserVisible(prop);
       }

    }
}
}
