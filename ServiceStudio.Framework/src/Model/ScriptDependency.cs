/*
 * Models a script dependency as a node that holds one inherited dependency property and owns an
 * ordered collection of metadata children. The nested Kind supplies the factories used by loading
 * and merging, the rule for which parent kinds may hold it, and the property and child collection
 * it lists. The Metadata field starts as a shared empty sequence and is swapped for an owned
 * sequence only when a child is first added or when loading prepares the collection. Every later
 * swap goes through the private setter, which registers the change with
 * Operations.CreateChangeField before replacing the reference. The same collection is then written
 * and read in binary, loaded and saved as XML, and merged in order against a foreign object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;

using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.RuntimeCommon;
using ServiceStudio.Serialization;
using ServiceStudio.Commands;
using ServiceStudio.Common.FeatureManagement;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.ObjectKeys;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.Scope;
using BridaNia.Model.Implementation;

namespace ServiceStudio.Model {
  public sealed partial class ScriptDependency : AbstractScriptDependency, IParent<AbstractMetadata> {
    /// <summary>
    /// Static caches built on first use and shared by every instance; the merged collection below
    /// is guarded by a lock on the type.
    /// </summary>
    private static List<IPropertyDescriptor> specificProperties;
    private static List<IPropertyDescriptor> inheritedProperties;
    private static List<IPropertyDescriptor> propertyCollection;

#region Class : Kind

    public new sealed class Kind : AbstractScriptDependencyKind<Kind> {
      public override string TagName => "ScriptDependency";

      public override string DisplayName => "Required Script";
      
      public override bool ExcludeFromAutoDoc => true;

      /// <summary>
      /// The loader and the merge both build through the private key constructor, which skips the
      /// write lock and OnAfterInit that the parent constructor runs.
      /// </summary>
      protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
        return new ScriptDependency(key);
      }

      protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
        return new ScriptDependency(key);
      }
      
      /// <summary>
      /// Beyond the base check, ESpace and Script are matched by reference against their singleton
      /// kind instances, while any subclass of the web interactive content node kind is accepted
      /// through a type test.
      /// </summary>
      public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
        return BaseIsAllowedInKind(parentKind) && (ReferenceEquals(parentKind, AbstractObjectKind<ESpace.Kind>.Instance) || ReferenceEquals(parentKind, AbstractScriptKind<Script.Kind>.Instance) || parentKind is NRNodes.AbstractWebInteractiveContentNodeKind);
      }
      
      public override SoftwareUnitClass SoftwareUnitClass {
        get { return SoftwareUnitClass.ScriptDependency; }
      }
      
      public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties {
        get {
          // The only listed property is the inherited dependency descriptor.
          yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DependencyPropertyDescriptor, DependencyPropertyMetadata);
        }
      }

      public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties {
        get { return Enumerable.Empty<Triplet<string, bool, string>>(); }
      }
      
      public override IEnumerable<CollectionMetadata> Children {
        get {
          // Only the metadata collection is listed here, although the instance's ChildCollections
          // also yields text resources.
          yield return MetadataCollectionMetadata;
        }
      }

      public Kind() { }
    }
#endregion
    
    
    public sealed override AbstractScriptDependencyKind AbstractScriptDependencyKind {
      get { return AbstractScriptDependencyKind<Kind>.Instance; }
    }
    
    #region Parent casts
    /// <summary>
    /// Unchecked cast: a non-null parent that does not implement IParent&lt;ScriptDependency&gt;
    /// throws InvalidCastException.
    /// </summary>
    public new IParent<ScriptDependency> Parent { get { return (IParent<ScriptDependency>)GetParent(); } }
    #endregion


    #region visitors
    public sealed override void Execute(ParentDependentAction action) {
      action.Execute(Parent, this);
    }
    
    [DebuggerNonUserCode]
    public sealed override void Accept(Visitor visitor) {
      visitor.Visit(this);
    }

    [DebuggerNonUserCode]
    protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) {
      return visitor.OnEnter(this);
    }

    [DebuggerNonUserCode]
    protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) {
      visitor.OnExit(this);
    }
    #endregion

    #region SpecificChildMembers

      // IParent Members Begin
    [DebuggerNonUserCode]
    public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
      // Being an iterator, none of this runs until enumeration; only IIntermediateObject maps to
      // the metadata collection, and any other type yields nothing after the selector check runs.
      if (typeof(Type) == typeof(Interfaces.IIntermediateObject)) {
        yield return MetadataCollectionMetadata;
        yield break;
      }
      CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
    }
    
    [DebuggerNonUserCode]
    public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
      if (typeof(Type) == typeof(Interfaces.IIntermediateObject)) {
        yield return MetadataCollectionMetadata;
        yield break;
      }
      CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
    }
    
    
      // Metadata
    #region private:
    private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();

#pragma warning disable 169
    private static Func<ScriptDependency,ISSSequence<AbstractMetadata>> _metadataGetter = delegate(ScriptDependency obj) { return obj._metadata; };
    private static Action<ScriptDependency,ISSSequence<AbstractMetadata>> _metadataSetter = delegate(ScriptDependency obj, ISSSequence<AbstractMetadata> val) { obj._metadata = val; };
#pragma warning restore 169
    #endregion

    public ISSSequence<AbstractMetadata> Metadata {
      get {
        return _metadata;
      }
      private set {
        // Assigning the same reference is a no-op, so no change is registered.
        if (!ReferenceEquals(_metadata, value)) {
          Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
          _metadata = value;
        }
      }
    }
    
    /// <summary>
    /// Runs the base merge first, then aligns metadata order with the matched foreign object unless
    /// the match skips that collection; ChildMoved is raised only when MergeOrderWith returns true.
    /// </summary>
    internal override void MergeSequencesOrder() {
      base.MergeSequencesOrder();
      ScriptDependency foreignObject = (ScriptDependency)Match.ForeignObject;
      if (!Match.SkipProperty(CollectionIndex.Metadata)) {
        if ((Metadata != null) && Metadata.MergeOrderWith(foreignObject.Metadata))
          OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved);
      }
    }

    /// <summary>
    /// Describes the metadata collection: it owns its children, allows duplicate names, is neither
    /// sorted nor indexable, is named "All", and holds AbstractMetadataKind objects.
    /// </summary>
    public static readonly CollectionMetadata MetadataCollectionMetadata =
        new CollectionMetadata(
            CollectionIndex.Metadata /*collectionIndex*/, null /*definingType*/,
            false /*uniqueNames*/, false /*isAggregation*/, true /*ownsChildren*/, false /*isAnonymous*/,
            false /*isRelativelyAnonymous*/, false /*isIndexable*/, false /*isSorted*/,
            null /*accessor*/, "All" /*name*/, false /*getIntermediate*/,
            typeof(AbstractMetadataKind), false /*isAggregate*/, true /*addPartialKind*/, false /*hasMetaTemplateProperty*/,
            false /*isArray*/, true /*isCollapsable*/, false /*isESpaceElementSelector*/, false /*allowsTextResourceChildCreation*/,
            false /*isTextResources*/, false /*isExcel*/, false);

    public sealed override IEnumerable<CollectionMetadata> ChildCollections {
      get {
        // Text resources are listed before metadata.
        yield return TextResourcesCollectionMetadata;
        yield return MetadataCollectionMetadata;
      }
    }

    public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind) {
      switch ((CollectionIndex) collectionIndex) {
        case CollectionIndex.Metadata:{
          // A kind outside AbstractMetadataKind is refused at once; a metadata kind must still
          // pass its own IsAllowedIn check against this object.
          if (!(childKind is AbstractMetadataKind)) return false;
          return childKind.IsAllowedIn(this);
        }
      }
      return base.AcceptsKindInCollection(collectionIndex, childKind);
    }
    
    protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects) {
      switch ((CollectionIndex) collectionIndex) {
        case CollectionIndex.Metadata:
          // Returns the field as it stands, which may still be the shared empty sequence;
          // skipUnloadedObjects is not used for this collection.
          return _metadata;
      }
      return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
    }
    
    internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity) {
      switch ((CollectionIndex) collectionIndex) {
        case CollectionIndex.Metadata:
          // Unless the feature flag is set, the collection must still be the read-only
          // placeholder; with the flag, a writable collection is also accepted when the index may
          // contain system objects.
          if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
            _metadata.IsReadOnly.MustBeTrue();
          } else {
            (_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
          }
          if (_metadata.IsEmpty()) {
            _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
          } else {
            // Children already present must all come from the system structure; they are copied
            // into a sequence sized for both sets, so 2 existing children and a capacity of 3 give
            // room for 5, with the system children first.
            _metadata.All(x => x.FromSystemStructure).MustBeTrue();
            ISSSequence<AbstractMetadata> previouslyLoadedChildren = _metadata;
            _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + previouslyLoadedChildren.Count);
            _metadata.AddAll(previouslyLoadedChildren);
          }
          return;
      }
      base.InitializeCollectionDuringLoad(collectionIndex, capacity);
    }
    
    public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex) {
      switch ((CollectionIndex) collectionIndex) {
        case CollectionIndex.Metadata:
          return Metadata.IsEmpty();
      }
      return base.ChildCollectionIsEmpty(collectionIndex);
    }
    
    void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading) {
      // Initialize replaces the empty placeholder with an owned sequence, going through the setter
      // so the swap is registered; a failed Add is caught by AndCheckResult.
      OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
        Metadata = Metadata.Initialize(this, MetadataCollectionMetadata);
        Metadata.Add(child).AndCheckResult();
      });
        // Notifications run after the scope-cache block, child hook first and collection update
        // second; removal raises them in the opposite order.
        OnAfterChildAdded(child);
      OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
    }
    void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child) {
      // The index is taken before removal so OnAfterChildRemoved receives the child's former
      // position, and the check fails before anything changes if the child is absent.
      int indexInParent = Metadata.IndexOf(child).AndCheckResult();
      OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
        Metadata.RemoveAt(indexInParent);
      });
      OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);
      OnAfterChildRemoved(child, indexInParent);
    }
    void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
      // A child's change is reported upward as a ChildUpdated of the metadata collection, carrying
      // the original change metadata, its owner and the tracking flag.
      OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
      OnAfterChildUpdated(child);
    }
    CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child) {
      return MetadataCollectionMetadata;
    }
    ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child) {
      return Metadata;
    }
    
    // IParent Members End
    
    public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind) {
      // Any metadata kind is routed to the metadata collection; every other kind is left to the
      // base class.
      if (kind is AbstractMetadataKind) return MetadataCollectionMetadata;
      return base.GetChildCollectionMetadataForKind(kind);
    }
    #endregion

    #region constructors
    /// <summary>
    /// Typed entry points for the three parent kinds that IsAllowedInKind accepts.
    /// </summary>
    public ScriptDependency(ESpace parent) : this((IParent<ScriptDependency>) parent) {}
    public ScriptDependency(Script parent) : this((IParent<ScriptDependency>) parent) {}
    public ScriptDependency(NRNodes.AbstractWebInteractiveContentNode parent) : this((IParent<ScriptDependency>) parent) {}
    #endregion

    #region hidden constructor
    public ScriptDependency(IParent<ScriptDependency> parent) : base(parent.AsAbstractObject)
    {
        this._metadata = Collections.EmptySequence<AbstractMetadata>();
        // The write lock is held only while OnAfterInit runs, and finally releases it even if
        // initialization throws.
        EnterWriteLock();
        try
        {
            OnAfterInit();
        }
        finally
        {
            ExitWriteLock();
        }
    }

    /// <summary>
    /// Used by the Kind factories; only the empty placeholder is set, with no lock and no
    /// OnAfterInit.
    /// </summary>
    private ScriptDependency(ObjectKey key) : base(key) {
      this._metadata = Collections.EmptySequence<AbstractMetadata>();
    }
    #endregion

    #region deserialization constructor
    public ScriptDependency(IUndoDeserializer reader) : base(reader)
    {
      _metadata = Collections.EmptySequence<AbstractMetadata>();
      reader.Read(out _metadata);
      // A null read is replaced by the empty sequence, so the field is never left null.
      if (_metadata == null) _metadata = Collections.EmptySequence<AbstractMetadata>();
    }
    #endregion
    #region save method
    public override void Serialize(IBinarySerializer writer) {
      // Metadata is written after the base data, matching the deserialization constructor, which
      // reads it right after base(reader).
      base.Serialize(writer);
      if (writer.ShouldSerialize(MetadataCollectionMetadata)) {
        writer.Write(Metadata);
      }
    }
    
    protected override void InnerLoadChildren(IXmlDeserializer loader) {
      base.InnerLoadChildren(loader);
      // Metadata children are loaded after everything the base class loads.
      if (loader.ShouldLoad(MetadataCollectionMetadata)) loader.LoadChildren(this, CollectionIndex.Metadata);
    }
    public override void SaveChildren(IXmlSerializer saver) {
      base.SaveChildren(saver);
      if (saver.ShouldSave(this, MetadataCollectionMetadata)) {
        // The current count is passed along with the sequence.
        saver.SaveChildren(this, MetadataCollectionMetadata, this.Metadata, this.Metadata.Count);
      }
    }

    #endregion

    #region scope

    public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) {
      // Each request wraps this object in a new scope entry under the given parent and context.
      return new ScriptDependencyScopeEntry(parent, context, this);
    }

    protected override ScopeCache CreateTopLevelScopeEntriesCache() {
      return new ScriptDependencyScopeCache(this);
    }

    private class ScriptDependencyScopeCache : AbstractScriptDependencyScopeCache {
      private ScriptDependency Owner {
        get {
          return (ScriptDependency)owner;
        }
      }

      public ScriptDependencyScopeCache(ScriptDependency owner)
        : base(owner) {
      }

      protected override void AddEntries() {
        // Adds no entries beyond those of the base cache.
        base.AddEntries();
      }
    }

    private class ScriptDependencyScopeEntry : AbstractScriptDependencyScopeEntry {
      private ScriptDependency Owner {
        get {
          return (ScriptDependency)OwnerObject;
        }
      }

      public ScriptDependencyScopeEntry(ScopeEntry parent, AbstractObject context, ScriptDependency owner)
        : base(parent, context, owner) {
      }
    }

    #endregion

    #region Property Descriptors

    protected override List<IPropertyDescriptor> SpecificPropertyCollection {
      get {
        if (specificProperties == null) {
          // One wrapper descriptor exposes the metadata children; this list is only built here
          // without a lock, but PropertyCollection calls it while holding one.
          specificProperties = new List<IPropertyDescriptor>
              {
                  new ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata, "Metadata"),
            };
        }
        return specificProperties;
      }
    }

    protected override List<IPropertyDescriptor> PropertyCollection {
      get {
        // The lock on the type keeps concurrent first calls from building the shared lists twice;
        // the result is the dependency descriptor, then the metadata wrapper, reordered by
        // CustomizePropertiesOrder.
        lock (typeof(ScriptDependency)) {
          if (inheritedProperties == null) {
            inheritedProperties = new List<IPropertyDescriptor>
              {
                DependencyPropertyDescriptor,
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

    protected override void InnerAddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptor> addUsage) {
      base.InnerAddModelFeaturesUsages(addUsage);
      // ElementsMetadata usage is reported at most once, and only when some child's kind has no
      // feature or a different one; if every child reports ElementsMetadata, nothing is added.
      if (Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ModelFeatures.ModelFeatures.ElementsMetadata)) addUsage(ModelFeatures.ModelFeatures.ElementsMetadata, null);
    }

    public override PropertyDescriptor DefaultProperty
    {
        get
        {
            // The dependency reference is the default property.
            return AbstractScriptDependency.DependencyPropertyDescriptor;
        }
    }
    #endregion
    
    #region ConversionsFromScriptDependency

      /// <summary>
      /// Declares the conversion from this kind to the ReferenceScriptDependency kind; the generic
      /// base supplies its behavior.
      /// </summary>
      public sealed class FromScriptDependencyToReferenceScriptDependencyConversion
          : FromReferenceableElementToReferenceElementConversion<FromScriptDependencyToReferenceScriptDependencyConversion> {
        public override AbstractObjectKind SourceKind {
          get { return AbstractScriptDependencyKind<Kind>.Instance; }
        }

        public override AbstractObjectKind TargetKind {
          get { return AbstractScriptDependencyKind<ReferenceScriptDependency.Kind>.Instance; }
        }
      }
      
    #endregion

  }
}
