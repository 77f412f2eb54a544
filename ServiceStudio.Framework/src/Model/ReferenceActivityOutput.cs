/*
 * Represents an activity output belonging to a reference activity, with one extra property,
 * OriginalKey, holding an object key. The static constructor wires field-level getter and setter
 * delegates plus the property's metadata and descriptor. SetOriginalKey handles ordinary and merge
 * writes, taking the write lock, recording the change through Operations.CreateChangeField and
 * raising a property update. The key is carried through binary undo data, XML attributes, merges,
 * validation and the property lists. When its compilation-interface hash is invalidated, the class
 * also invalidates synthetic input parameters that point to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Hashes;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using System.Diagnostics.CodeAnalysis;
using ServiceStudio.Merge;

#pragma warning disable 618

namespace ServiceStudio.Model
{
  public static partial class Variables
  {
  
    public sealed partial class ReferenceActivityOutput : AbstractActivityOutput, BridaNia.Model.Processes.IActivityOutputParameterSignature, ServiceStudio.Model.Interfaces.ISignatureVisibleReferenceElement
    {
      /// <summary>
      /// Backing field for OriginalKey; the undo-stream constructor and the critical XML loader
      /// assign it directly, bypassing SetOriginalKey and its update event.
      /// </summary>
      private BridaNia.ObjectKeys.ObjectKey _originalKey;
      /// <summary>
      /// These delegates read and write the field itself rather than the property, so a caller
      /// holding them reaches the raw value without re-entering SetOriginalKey.
      /// </summary>
      private static readonly Func<ReferenceActivityOutput, BridaNia.ObjectKeys.ObjectKey> _originalKeyGetter;
      private static readonly Action<ReferenceActivityOutput, BridaNia.ObjectKeys.ObjectKey> _originalKeySetter;
      public static readonly PropertyMetadata OriginalKeyPropertyMetadata;
      public static readonly PropertyDescriptor<ReferenceActivityOutput, BridaNia.ObjectKeys.ObjectKey> OriginalKeyPropertyDescriptor;
      /// <summary>
      /// Per-instance cache for Properties, unlike the static lists below, which every instance
      /// shares.
      /// </summary>
      private IEnumerable<PropertyDescriptor> properties;
      private static List<IPropertyDescriptor> specificProperties;
      private static List<IPropertyDescriptor> inheritedProperties;
      private static List<IPropertyDescriptor> propertyCollection;

      public sealed override AbstractActivityOutputKind AbstractActivityOutputKind => AbstractActivityOutputKind<Kind>.Instance;
      #region Properties     
      /// <summary>
      /// Does nothing when the new key equals the current one, so no change is recorded and no
      /// event fires. Otherwise, under the write lock, it registers the change before assigning,
      /// while the field still holds the old value, then raises OnPropertyUpdate; the lock is
      /// released in finally even if either step throws.
      /// </summary>
      private void SetOriginalKey(BridaNia.ObjectKeys.ObjectKey value, SetReason reason)
      {
        if (_originalKey != value)
        {
          EnterWriteLock();
          try
          {
            Operations.CreateChangeField(this, _originalKeyGetter, _originalKeySetter, OriginalKeyPropertyDescriptor.PropertyCSharpType);
 
            _originalKey = value;
            OnPropertyUpdate(OriginalKeyPropertyMetadata);
          }
          finally
          {
            ExitWriteLock();
          }
        }
      }

      /// <summary>
      /// Setting the property always goes through SetOriginalKey with SetReason.PropertyChanged.
      /// </summary>
      public BridaNia.ObjectKeys.ObjectKey OriginalKey
      {
        get { return _originalKey; }
        set { SetOriginalKey(value, SetReason.PropertyChanged); }
      }

      #endregion
      /// <summary>
      /// Casts whatever GetParent returns to the parent interface; a parent that does not implement
      /// it makes this getter throw InvalidCastException.
      /// </summary>
      public Interfaces.IParent<ReferenceActivityOutput> Parent { get { return (Interfaces.IParent<ReferenceActivityOutput>)this.GetParent(); } }

      /// <summary>
      /// Hands the action both the owning parent and this output.
      /// </summary>
      public sealed override void Execute(ParentDependentAction action)
      {
        action.Execute(Parent, this);
      }
      #region Document object visitor management
      #pragma warning disable 809
      /// <summary>
      /// Double dispatch: each of these overrides routes the visitor to its overload for
      /// ReferenceActivityOutput.
      /// </summary>
      [DebuggerNonUserCode]
      public sealed override void Accept(Visitor visitor)
      {
        visitor.Visit(this);
      }

      [DebuggerNonUserCode]
      protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
      {
        return visitor.OnEnter(this);
      }

      [DebuggerNonUserCode]
      protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
      {
        visitor.OnExit(this);
      }
      #endregion

      /// <summary>
      /// Built on first read from the base properties followed by OriginalKeyPropertyDescriptor,
      /// then copied to an array so later reads return the same snapshot; for example, three base
      /// descriptors give four entries.
      /// </summary>
      public override IEnumerable<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> Properties
      {
        get
        {
          if (properties == null)
          {
            properties = base.Properties.Concat(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor [] {
              OriginalKeyPropertyDescriptor
            }).ToArray();
          }
          return properties;
        }
      }

      /// <summary>
      /// Matches OriginalKey by name first and falls back to the base lookup for every other name.
      /// </summary>
      public override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name)
      {
        if (name == OriginalKeyPropertyDescriptor.Name)
        {
          return OriginalKeyPropertyDescriptor;
        }
        return base.GetPropertyByName(name);
      }

      /// <summary>
      /// Adds the mandatory check for OriginalKey after the base validation messages.
      /// </summary>
      protected override void ValidateProperties(Action<global::ServiceStudio.Verify.VerifyMessage> addMessage)
      {
        base.ValidateProperties(addMessage);
        OriginalKeyPropertyDescriptor.ValidateMandatory(this, addMessage);
      }

      /// <summary>
      /// Returns every type unchanged, including null.
      /// </summary>
      public AbstractType FilterValidType(AbstractType type)
      {
        return type;
      }

      /// <summary>
      /// Runs once before first use. The descriptor's getter and setter go through the OriginalKey
      /// property, so edits made via the descriptor take the locked SetOriginalKey path, unlike the
      /// raw field delegates.
      /// </summary>
      static ReferenceActivityOutput()
      {
        _originalKeyGetter = obj => obj._originalKey;
        _originalKeySetter = (obj, val) => obj._originalKey = val;
        OriginalKeyPropertyMetadata = new PropertyMetadata(nameof(OriginalKey), "OriginalKey", true, "", true, false, false, false, false, false, false, true, false, false, false, false, false, true, null);
        OriginalKeyPropertyDescriptor = new PropertyDescriptor<ReferenceActivityOutput, BridaNia.ObjectKeys.ObjectKey>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.CustomType, nameof(OriginalKey), nameof(OriginalKey), null, null, false, false, false, false, false, false, false, (obj) => null, null),
          o => OriginalKeyPropertyMetadata, obj => obj.OriginalKey, (obj, val) => obj.OriginalKey = val);
      }

      /// <summary>
      /// These typed constructors only cast their parent to the parent interface and forward to the
      /// main constructor.
      /// </summary>
      public ReferenceActivityOutput(ReferenceHumanActivity parent, string name, BridaNia.ObjectKeys.ObjectKey originalKey) : this((Interfaces.IParent<ReferenceActivityOutput>)parent, name, originalKey)  { }
      public ReferenceActivityOutput(ReferenceWaitActivity parent, string name, BridaNia.ObjectKeys.ObjectKey originalKey) : this((Interfaces.IParent<ReferenceActivityOutput>)parent, name, originalKey)  { }
      public ReferenceActivityOutput(ReferenceConditionalStart parent, string name, BridaNia.ObjectKeys.ObjectKey originalKey) : this((Interfaces.IParent<ReferenceActivityOutput>)parent, name, originalKey)  { }
      
      /// <summary>
      /// The parent must be non-null, since parent.AsAbstractObject is read before the body runs.
      /// Inside the write lock, OriginalKey is set through the property, so the change is recorded
      /// and an update raised, and only then is OnAfterInit called.
      /// </summary>
      [ModelAPIConstructor]
      public ReferenceActivityOutput(IParent<ReferenceActivityOutput> parent, string name, BridaNia.ObjectKeys.ObjectKey originalKey) : base(parent.AsAbstractObject, name)
      {
        EnterWriteLock();
        try
        {
          OriginalKey = originalKey;
          OnAfterInit();
        }
        finally
        {
          ExitWriteLock();
        }
      }

      /// <summary>
      /// Builds the object from a key alone, leaving OriginalKey unset.
      /// </summary>
      private ReferenceActivityOutput(BridaNia.ObjectKeys.ObjectKey key) : base(key) { }

      /// <summary>
      /// Reads the key after the base data, matching the order Serialize writes it; it goes
      /// straight into the field, so no event fires.
      /// </summary>
      public ReferenceActivityOutput(IUndoDeserializer reader)
        : base(reader)
      {
        reader.Read(out _originalKey);
      }

      /// <summary>
      /// Writes the key after the base data, and only when the writer asks for OriginalKey.
      /// </summary>
      public override void Serialize(IBinarySerializer writer)  
      {
        base.Serialize(writer);
        if (writer.ShouldSerialize(OriginalKeyPropertyMetadata))
        {
          writer.Write(_originalKey);
        }
      }

      /// <summary>
      /// OriginalKey is read in the critical attribute pass rather than with the ordinary
      /// attributes, straight into the field.
      /// </summary>
      public override void LoadCriticalPropertyAttributes(IObjectSimpleAttributeReader loader)  
      {
        base.LoadCriticalPropertyAttributes(loader);
        _originalKey = loader.GetKey(OriginalKeyPropertyMetadata);
      }

      /// <summary>
      /// Saves the key as an attribute only when the saver reports it should be saved for this
      /// object.
      /// </summary>
      public override void SavePropertyAttributes(IXmlSerializer saver)  
      {
        base.SavePropertyAttributes(saver);
        if (saver.ShouldSave(this, OriginalKeyPropertyMetadata))
        {
          saver.AddAttribute(OriginalKeyPropertyMetadata, _originalKey, true);
        }
      }
      /// <summary>
      /// Raises the update for OriginalKey only when the merge reports it as set.
      /// </summary>
      protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
      {
        base.CallEventsForMergedProperties(wasSet);
        if (wasSet(OriginalKeyPropertyMetadata))
        {
          OnPropertyUpdate(OriginalKeyPropertyMetadata);
        }
      }

      /// <summary>
      /// Either records OriginalKey as skipped or copies the foreign key via SetOriginalKey with
      /// SetReason.Merge, where an equal foreign key changes nothing. The cast throws if the
      /// foreign object is not a ReferenceActivityOutput.
      /// </summary>
      internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
      {
        base.MergeRegularProperties(skippedProperties);
        Variables.ReferenceActivityOutput foreignObjectAsMe = (Variables.ReferenceActivityOutput)this.Match.ForeignObject;
        if (this.Match.SkipProperty(OriginalKeyPropertyMetadata))
        {
           skippedProperties.Add(OriginalKeyPropertyMetadata);
        }
        else
        {
          this.SetOriginalKey(foreignObjectAsMe.OriginalKey, SetReason.Merge);
        }
      }

      public sealed override AbstractType VariableType => Type;
      public sealed override PropertyMetadata VariableTypePropertyMetadata => AbstractActivityOutput.TypePropertyMetadata;

      /// <summary>
      /// This override never excludes the output from scope, and each AsScopeEntry call creates a
      /// new entry.
      /// </summary>
      protected sealed override bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition)   { return false; }
      public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)  { return new ReferenceActivityOutputScopeEntry(parent, context, this); }
      protected override ScopeCache CreateTopLevelScopeEntriesCache()  { return new ReferenceActivityOutputScopeCache(this); }

      /// <summary>
      /// Static and built without locking; it holds only OriginalKeyPropertyDescriptor.
      /// </summary>
      protected override List<IPropertyDescriptor> SpecificPropertyCollection
      {
        get
        {
          if (specificProperties == null)
          {
            specificProperties = new List<IPropertyDescriptor>
                                    {
                                      OriginalKeyPropertyDescriptor
                                    };
          }
          return specificProperties;
        }
      }

      protected override List<IPropertyDescriptor> PropertyCollection
      {
        get
        {

          // Under a lock on the type object, builds the shared lists once: five inherited
          // descriptors, then the one specific descriptor, six entries before
          // CustomizePropertiesOrder adjusts the order.
          lock (typeof(Variables.ReferenceActivityOutput))
          {
            if (inheritedProperties == null)
            {
              inheritedProperties = new List<IPropertyDescriptor>
                                      {
                                        AbstractVariable.NamePropertyDescriptor,
                                        Variables.AbstractScopedVariableWithDefaultValue.DefaultValuePropertyDescriptor,
                                        Variables.AbstractOutputParameter.DescriptionPropertyDescriptor,
                                        Variables.AbstractActivityOutput.TypePropertyDescriptor,
                                        Variables.AbstractActivityOutput.ActivityInputPropertyDescriptor
                                      };
            }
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
      /// After the base work, finds every synthetic input parameter referring to this object whose
      /// ConcreteInputParameter is this output, and invalidates its compilation-interface hash.
      /// </summary>
      protected override void InvalidateDependentsOnCompilationInterfaceHashInvalidated()
      {
        base.InvalidateDependentsOnCompilationInterfaceHashInvalidated();
        ReferersOfType<Variables.SyntheticInputParameter>().Where(e => e.ConcreteInputParameter == this).Apply(o => o.InvalidateHashes(HashType.CompilationInterface));
      }

      /// <summary>
      /// Exposes exactly one child collection, the default value, whatever the object's state.
      /// </summary>
      public sealed override IEnumerable<CollectionMetadata> ChildCollections
      {
        get
        {
          yield return Variables.AbstractScopedVariableWithDefaultValue.DefaultValueCollectionMetadata;
        }
      }
    }
  }
}
