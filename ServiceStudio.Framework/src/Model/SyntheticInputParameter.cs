/*
 * Models an input parameter that mirrors a concrete input parameter and keeps a reference to it,
 * plus a child collection of metadata objects. All referer bookkeeping for that reference runs
 * through SetConcreteInputParameter, which records an undo change, moves the referer registration
 * and deletes this object when the new value is null. The constructor, reference replacement and
 * merge all use that path. Loading, undo deserialization and reference cleanup write the field
 * directly instead. The metadata collection starts as an empty placeholder sequence in every
 * constructor and is replaced by a real sequence when the first child is added or when the
 * collection is loaded.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using BridaNia.Model;
using BridaNia.MetaModel.Enumerations;
using ServiceStudio.DragDrop;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Undo;
using ServiceStudio.Merge;
using ServiceStudio.Properties;
using ServiceStudio.Serialization;
using ServiceStudio.Verify;
using ServiceStudio.Model.API;
using BridaNia.Model.Implementation.Keys;
using BridaNia.RuntimeCommon;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using BridaNia.Model.Implementation.Enumerations;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Hashes;

namespace ServiceStudio.Model
{
  partial class Variables
  {
    /// <summary>
    /// Provides the synthetic input parameter variable (the automatically generated variable that mirrors the parameter in the "parent" process/block).
    /// </summary>
    public sealed partial class SyntheticInputParameter : AbstractInputParameter, ISyntheticObject, IParent<AbstractMetadata>, BridaNia.Model.IInputParameter
    {
      /// <summary>
      /// These static field accessors are passed to Operations.CreateChangeField, so undo can read
      /// and restore the backing fields without going through the property setters.
      /// </summary>
      private static readonly Func<SyntheticInputParameter, Interfaces.IInputParameter> _concreteInputParameterGetter;
      private static readonly Func<SyntheticInputParameter, ISSSequence<AbstractMetadata>> _metadataGetter;
      private static readonly Action<SyntheticInputParameter, Interfaces.IInputParameter> _concreteInputParameterSetter;
      private static readonly Action<SyntheticInputParameter, ISSSequence<AbstractMetadata>> _metadataSetter;
      public static readonly ModelObjectPropertyDescriptor<SyntheticInputParameter, Interfaces.IInputParameter> ConcreteInputParameterPropertyDescriptor;
      /// <summary>
      /// Per-instance cache for the Properties getter, built on first access.
      /// </summary>
      private IEnumerable<PropertyDescriptor> properties;
      /// <summary>
      /// The accessors are assigned before the metadata and descriptor objects that sit alongside
      /// them are created.
      /// </summary>
      static SyntheticInputParameter()
      {
        _concreteInputParameterGetter = obj => obj._concreteInputParameter;
        _concreteInputParameterSetter = (obj, val) => obj._concreteInputParameter = val;
        ConcreteInputParameterPropertyMetadata = new PropertyMetadata("ConcreteInputParameter", "InputParameter", false, string.Empty, true, true, false, false, false, true, false, false, false, false, false, false, false, true, null);
        _metadataGetter = obj => obj._metadata;
        _metadataSetter = (obj, val) => obj._metadata = val;
        MetadataCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);
        ConcreteInputParameterPropertyDescriptor = new ModelObjectPropertyDescriptor<SyntheticInputParameter, Interfaces.IInputParameter>(
          new PropertyDescriptorInfo(PropertyType.InputParameter, "ConcreteInputParameter", "ConcreteInputParameter", null, null, true, false, false, false, false, false, true, obj => null, null),
          o => ConcreteInputParameterPropertyMetadata,
          obj => obj.ConcreteInputParameter,
          (obj, val) => obj.ConcreteInputParameter = val);
      }

      /// <summary>
      /// The cast to IParent&lt;SyntheticInputParameter&gt; throws InvalidCastException at runtime
      /// if the parent's type does not implement that interface.
      /// </summary>
      public SyntheticInputParameter(AbstractProcessAction parent, string name, Interfaces.IInputParameter concreteInputParameter) : this((IParent<SyntheticInputParameter>)parent, name, concreteInputParameter)
      {
      }

      public SyntheticInputParameter(AbstractActivityElementAction parent, string name, Interfaces.IInputParameter concreteInputParameter) : this((IParent<SyntheticInputParameter>)parent, name, concreteInputParameter)
      {
      }

      /// <summary>
      /// Returns the name of this variable.
      /// </summary>
      string BridaNia.Model.IParameter.Name
      {
        get { return Name; }
        // Renaming through the interface goes through SetName rather than writing the name
        // directly.
        set { SetName(value); }
      }

      /// <summary>
      /// Provides access to this parameter's metadata.
      /// </summary>
      ISequence<BridaNia.Model.IMetadata> BridaNia.Model.IParameter.Metadata => new SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => Metadata, c => (c));

      /// <summary>
      /// Creates a new metadata object of type T, related to this object.
      /// </summary>
      T BridaNia.Model.IParameter.CreateMetadata<T>(string name, string managedBy)
      {
        // Passes this object as the parent of the new metadata and null as the second factory
        // argument.
        return ModelFactory.Create<T>(this, null, name, managedBy);
      }

      /// <summary>
      /// Not relevant for SyntheticInputParameters
      /// </summary>
      string BridaNia.Model.IInputParameter.Description
      {
        get
        {
          // Reading always gives null, and setting always throws.
          return null;
        }
        set
        {
          throw new InvalidOperationException("It is not possible to set the Description property of a SyntheticInputParameter");
        }
      }

      /// <summary>
      /// The type mirrors the concrete parameter, so it is not set through a SyntheticInputParameter
      /// </summary>
      BridaNia.Model.Types.ITypeSignature BridaNia.Model.IParameter.DataType
      {
        // Returns this variable's own Type; any attempt to set it throws.
        get { return Type; }
        set
        {
          throw new InvalidOperationException("It is not possible to set the DataType property of a SyntheticInputParameter");
        }
      }

      public sealed override AbstractInputParameterKind AbstractInputParameterKind
      {
        get { return Kind.Instance; }
      }

      /// <summary>
      /// Does nothing under the lock when the value is unchanged. Otherwise it records the old
      /// field value for undo, swaps the field, registers this object as a referer of the new
      /// parameter, unregisters it from the old one and raises a property update. Whatever happened
      /// before, a null value then deletes this object.
      /// </summary>
      private void SetConcreteInputParameter(Interfaces.IInputParameter value, SetReason reason)
      {
        if (_concreteInputParameter != value)
        {
          EnterWriteLock();
          try
          {
            var oldValue = _concreteInputParameter;

            // The change is recorded before the assignment, so undo captures the previous
            // reference.
            Operations.CreateChangeField<SyntheticInputParameter, Interfaces.IInputParameter>(this, _concreteInputParameterGetter, _concreteInputParameterSetter, ConcreteInputParameterPropertyDescriptor.PropertyCSharpType);

            _concreteInputParameter = value;

            if (_concreteInputParameter != null)
            {
              _concreteInputParameter.AsAbstractObject.AddReferer(this);
            }
            if (oldValue != null)
            {
              oldValue.AsAbstractObject.RemoveReferer(this);
            }

            OnPropertyUpdate(ConcreteInputParameterPropertyMetadata);
          }
          finally
          {
            ExitWriteLock();
          }
        }

        // This check sits outside both the equality test and the write lock, so passing null
        // deletes the object even when the field was already null.
        if (value == null)
          Delete();
      }

      public Interfaces.IInputParameter ConcreteInputParameter
      {
        get
        {
          return _concreteInputParameter;
        }
        private set
        {
          SetConcreteInputParameter(value, SetReason.PropertyChanged);
        }
      }

      /// <summary>
      /// Always true, so this variable takes no part in name-clash handling.
      /// </summary>
      public override Boolean SkipNameClashing => true;

      /// <summary>
      /// Returns the parent node, if any.
      /// </summary>
      new public IParent<SyntheticInputParameter> Parent
      {
        get
        {
          // Casts the untyped parent; the constructors only accept parents that implement
          // IParent<SyntheticInputParameter>.
          return (IParent<SyntheticInputParameter>)GetParent();
        }
      }

      public sealed override void Execute(ParentDependentAction action)
      {
        action.Execute(Parent, this);
      }
      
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

      public override IEnumerable<PropertyDescriptor> Properties
      {
        get
        {
          // Built once and stored as an array; base.Properties is read only on the first call, and
          // later calls return the same cached result.
          if (properties == null)
          {
            properties = base.Properties.Concat(new PropertyDescriptor[]
                                                {
                                                  ConcreteInputParameterPropertyDescriptor                                                  
                                                }).ToArray();
          }

          return properties;
        }
      }
      
      public override PropertyDescriptor GetPropertyByName(string name)
      {
        // Resolves the concrete-parameter name locally and leaves every other name to the base
        // lookup.
        if (name == ConcreteInputParameterPropertyDescriptor.Name)
        {
          return ConcreteInputParameterPropertyDescriptor;
        }
        else
        {
          return base.GetPropertyByName(name);
        }
      }

      protected override void ValidateProperties(Action<VerifyMessage> addMessage)
      {
        base.ValidateProperties(addMessage);

        // Adds a message when the mandatory concrete-parameter reference is not set.
        ConcreteInputParameterPropertyDescriptor.ValidateMandatory(this, addMessage);
      }

      /// <summary>
      /// Accepts any type unchanged.
      /// </summary>
      public AbstractType FilterValidType(AbstractType type) { return type; }

      [DebuggerNonUserCode]
      public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
      {
        // Only IIntermediateObject requests yield the metadata collection. Other types yield
        // nothing, and because this is an iterator, the type check runs only when the result is
        // enumerated.
        if (typeof(Type) == typeof(IIntermediateObject))
        {
          yield return MetadataCollectionMetadata;
          yield break;
        }

        CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
      }

      [DebuggerNonUserCode]
      public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
      {
        if (typeof(Type) == typeof(IIntermediateObject))
        {
          yield return MetadataCollectionMetadata;
          yield break;
        }

        CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
      }

      public ISSSequence<AbstractMetadata> Metadata
      {
        get { return _metadata; }
        private set
        {
          // An undo change is recorded only when the sequence instance actually changes.
          if (_metadata != value)
          {
            Operations.CreateChangeField
            (
              this,
              _metadataGetter,
              _metadataSetter
            );
            _metadata = value;
          }
        }
      }

      internal override void MergeSequencesOrder()
      {
        base.MergeSequencesOrder();

        // The cast throws if the matched foreign object is not a SyntheticInputParameter.
        SyntheticInputParameter foreignSyntheticInputParameter = (SyntheticInputParameter)Match.ForeignObject;

        if (!Match.SkipProperty(BridaNia.Model.Implementation.CollectionIndex.Metadata) && Metadata != null)
        {
          // A ChildMoved notification is raised only when merging actually changed the order.
          if (Metadata.MergeOrderWith(foreignSyntheticInputParameter.Metadata))
          {
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
          }
        }
      }

      public sealed override IEnumerable<CollectionMetadata> ChildCollections
      {
        get
        {
          // Exactly two collections: metadata and the default-value collection inherited from the
          // scoped-variable base.
          yield return MetadataCollectionMetadata;
          yield return AbstractScopedVariableWithDefaultValue.DefaultValueCollectionMetadata;
        }
      }

      public override Boolean AcceptsKindInCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, AbstractObjectKind childKind)
      {
        if (collectionIndex == BridaNia.Model.Implementation.CollectionIndex.Metadata)
        {
          // Only metadata kinds that report themselves allowed in this object are accepted in the
          // metadata collection.
          return childKind is AbstractMetadataKind &&
                 childKind.IsAllowedIn(this);
        }
        return base.AcceptsKindInCollection(collectionIndex, childKind);
      }

      protected override ISSCollection TryGetChildCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, Boolean skipUnloadedObjects)
      {
        if (collectionIndex == BridaNia.Model.Implementation.CollectionIndex.Metadata)
        {
          return _metadata;
        }
        return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
      }

      internal override void InitializeCollectionDuringLoad(BridaNia.Model.Implementation.CollectionIndex collectionIndex, Int32 capacity)
      {
        if (collectionIndex == BridaNia.Model.Implementation.CollectionIndex.Metadata)
        {
          if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
          {
            DebugExtensions.MustBeTrue(_metadata.IsReadOnly);
          }
          else
          {
            DebugExtensions.MustBeTrue(_metadata.IsReadOnly || ModelExtensions.MayContainSystemObjects(collectionIndex));
          }

          // An empty collection is replaced by a new sequence with the requested capacity.
          // Otherwise the existing system-structure children are kept, and the new capacity covers
          // them too; for example, a capacity of 5 with 2 existing children allocates 7 and
          // re-adds both.
          if (Collections.IsEmpty(_metadata))
          {
            _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
          }
          else
          {
            // This should never happen, but let's not potentially lose user data when called twice on the same collection
            DebugExtensions.MustBeTrue(_metadata.All(x => x.FromSystemStructure));

            var currentChildren = _metadata;
            _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + currentChildren.Count);
            _metadata.AddAll(currentChildren);
          }
        }
        else
        {
          base.InitializeCollectionDuringLoad(collectionIndex, capacity);
        }
      }

      public override Boolean ChildCollectionIsEmpty(BridaNia.Model.Implementation.CollectionIndex collectionIndex)
      {
        if (collectionIndex == BridaNia.Model.Implementation.CollectionIndex.Metadata)
        {
          return Collections.IsEmpty(Metadata);
        }
        else
        {
          return base.ChildCollectionIsEmpty(collectionIndex);
        }
      }

      void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, Boolean isLazyLoading)
      {
        OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
        {
          // The collection starts as the placeholder EmptySequence in every constructor, so it
          // goes through Collections.Initialize before the add; both steps run inside
          // DoModelChangeAffectingScopeCaches.
          Metadata = Collections.Initialize(Metadata, this, MetadataCollectionMetadata);
          Metadata.Add(child).AndCheckResult();
        });

        // Child-added and collection-updated notifications fire after the scope-cache-affecting
        // change has finished.
        OnAfterChildAdded(child);
        OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
      }

      void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
      {
        // The index is captured before removal, so OnAfterChildRemoved receives the child's
        // original position.
        var indexInParent = Metadata.IndexOf(child).AndCheckResult();
        OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => Metadata.RemoveAt(indexInParent));

        OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
        OnAfterChildRemoved(child, indexInParent);
      }

      void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, Boolean ignoreChangeTracking)
      {
        // Forwards a child change as a ChildUpdated event on the metadata collection, passing
        // through the original change data and the tracking flag.
        OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
        this.OnAfterChildUpdated(child);
      }

      CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
      {
        return MetadataCollectionMetadata;
      }

      ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child)
      {
        return Metadata;
      }

      public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
      {
        if (kind is AbstractMetadataKind)
        {
          return MetadataCollectionMetadata;
        }
        else
        {
          return base.GetChildCollectionMetadataForKind(kind);
        }
      }

      public SyntheticInputParameter(IParent<SyntheticInputParameter> parent, string name, Interfaces.IInputParameter concreteInputParameter) : base(parent.AsAbstractObject, name)
      {
        // The placeholder is set before the concrete parameter is assigned. Assignment goes
        // through SetConcreteInputParameter, so a null concrete parameter deletes the new object
        // at once.
        _metadata = Collections.EmptySequence<AbstractMetadata>();
        EnterWriteLock();
        try
        {
          ConcreteInputParameter = concreteInputParameter;
          OnAfterInit();
        }
        finally
        {
          ExitWriteLock();
        }
      }

      private SyntheticInputParameter(BridaNia.ObjectKeys.ObjectKey key) : base(key)
      {
        // A key-only construction leaves the concrete parameter unset and the metadata as the
        // placeholder.
        _metadata = Collections.EmptySequence<AbstractMetadata>();
      }

      public SyntheticInputParameter(IUndoDeserializer reader) : base(reader)
      {
        _metadata = Collections.EmptySequence<AbstractMetadata>();
        // Reads the concrete parameter and then the metadata, in the same order Serialize writes
        // them. The field is assigned directly, so no referer is registered here.
        reader.Read<Interfaces.IInputParameter>(out _concreteInputParameter);
        reader.Read<ISSSequence<AbstractMetadata>>(out _metadata);
        // A null metadata sequence from the stream is replaced with the empty placeholder, so
        // later code can rely on a non-null collection.
        if (_metadata == null)
        {
          _metadata = Collections.EmptySequence<AbstractMetadata>();
        }
      }

      public override void Serialize(IBinarySerializer writer)
      {
        base.Serialize(writer);

        // Each part is written only when the writer asks for it, so readers must apply the same
        // conditions.
        if (writer.ShouldSerialize(ConcreteInputParameterPropertyMetadata))
        {
          writer.Write((ISSSerializable)_concreteInputParameter);
        }
        if (writer.ShouldSerialize(MetadataCollectionMetadata))
        {
          writer.Write<AbstractMetadata>(Metadata);
        }
        // Folds the concrete parameter's compilation-interface hash into this object's hash, or
        // Guid.Empty when there is none, so a change in the concrete parameter's interface also
        // changes this hash.
        if (writer.ForCompilationInterfaceHash)
        {
          writer.Write(ConcreteInputParameter == null ? Guid.Empty : ConcreteInputParameter.AsAbstractObject.GetHash(HashType.CompilationInterface).Value);
        }
      }

      public override void LoadPropertyAttributes(IObjectAttributeReader loader)
      {
        base.LoadPropertyAttributes(loader);

        // Assigns the loaded reference straight to the field, with no referer registration, undo
        // record or deletion on null.
        _concreteInputParameter = loader.LoadReference<Interfaces.IInputParameter>(this, ConcreteInputParameterPropertyMetadata);
      }

      public override void SavePropertyAttributes(IXmlSerializer saver)
      {
        base.SavePropertyAttributes(saver);

        if (saver.ShouldSave(this, ConcreteInputParameterPropertyMetadata))
        {
          // Saves a null reference when no concrete parameter is set.
          saver.SaveReference(this, ConcreteInputParameterPropertyMetadata, null, _concreteInputParameter == null ? null : _concreteInputParameter.AsAbstractObject);
        }
      }

      protected override void InnerLoadChildren(IXmlDeserializer loader)
      {
        base.InnerLoadChildren(loader);

        if (loader.ShouldLoad(MetadataCollectionMetadata))
        {
          loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.Metadata);
        }
      }

      public override void SaveChildren(IXmlSerializer saver)
      {
        base.SaveChildren(saver);

        if (saver.ShouldSave(this, MetadataCollectionMetadata))
        {
          saver.SaveChildren<AbstractMetadata>(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
        }
      }

      public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
      {
        base.ReplaceReferences(previousObject, newObject);

        // Acts only when the replaced object is the current concrete parameter. If newObject is
        // not an IInputParameter, the as-cast gives null and this object is deleted.
        if (_concreteInputParameter != null && previousObject == _concreteInputParameter.AsAbstractObject)
        {
          var newConcreteInputParameter = newObject as Interfaces.IInputParameter;
          SetConcreteInputParameter(newConcreteInputParameter, SetReason.ReferenceReplaced);
        }
      }

      public override void CleanupReferences(AbstractObject previousObject)
      {
        base.CleanupReferences(previousObject);

        if (_concreteInputParameter != null && previousObject == _concreteInputParameter.AsAbstractObject)
        {
          // Clears the field directly, so there is no undo record, no referer removal and no
          // deletion, unlike SetConcreteInputParameter.
          _concreteInputParameter = null;
        }
      }

      public override IEnumerable<AbstractObject> ReferedObjects
      {
        get
        {
          foreach (var referedObject in base.ReferedObjects)
          {
            yield return referedObject;
          }
          // The concrete parameter is listed after the base references, and only when it is set.
          if (_concreteInputParameter != null)
          {
            yield return _concreteInputParameter.AsAbstractObject;
          }
        }
      }

      protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
      {
        base.CallEventsForMergedProperties(wasSet);

        // A property update is raised only when the merge actually set the concrete-parameter
        // value.
        if (wasSet(ConcreteInputParameterPropertyMetadata))
        {
          OnPropertyUpdate(ConcreteInputParameterPropertyMetadata);
        }
      }

      internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
      {
        base.MergeRegularProperties(skippedProperties);

        SyntheticInputParameter foreignSyntheticInputParameter = (SyntheticInputParameter)Match.ForeignObject;

        // A skipped property is reported to the caller and leaves the local reference untouched.
        if (Match.SkipProperty(ConcreteInputParameterPropertyMetadata))
        {
          skippedProperties.Add(ConcreteInputParameterPropertyMetadata);
          return;
        }

        var foreignConcreteInputParameter = foreignSyntheticInputParameter.ConcreteInputParameter;
        // The foreign reference is mapped to its local counterpart. A null mapping, or a zombie
        // local object, ends as null, and SetConcreteInputParameter then deletes this synthetic
        // parameter.
        var localConcreteInputParameter = foreignConcreteInputParameter == null ? null : (Interfaces.IInputParameter)MatchTree.ForeignToLocal(foreignConcreteInputParameter.AsAbstractObject);
        if (localConcreteInputParameter != null && localConcreteInputParameter.AsAbstractObject.IsZombie)
        {
          localConcreteInputParameter = null;
        }
        SetConcreteInputParameter(localConcreteInputParameter, SetReason.Merge);
      }
    }
  }
}
