/*
 * Defines a reference If widget whose children are an ordered sequence of branch widgets, plus a
 * DesignMode enum property, and connects both to the model's undo, merge, serialization, visitor,
 * scope and property-grid machinery. Every typed constructor funnels into one parent constructor,
 * which runs default-value setup and then OnAfterInit under the write lock. Branch changes go
 * through the IParent implementation: additions and removals run inside
 * OwnerESpace.DoModelChangeAffectingScopeCaches and then raise collection update events, which
 * InnerOnAfterCollectionUpdate turns into widget collection notifications. TrueBranch and
 * FalseBranch map branch positions to the two outcomes according to DesignMode. ReferenceIfBranch
 * adds null-tolerant text-resource access and translation forwarding for its signature interface.
 */
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using ServiceStudio.Undo;
using ServiceStudio.Serialization;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using System;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.WeakReferences;
using ServiceStudio.Scope;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Merge;
using ServiceStudio.Import;
using BridaNia.Model.Implementation.Enumerations;
using ServiceStudio.Commands;
using BridaNia.RuntimeCommon;
using static BridaNia.Model.Enumerations.CultureExtensions;



namespace ServiceStudio.Model
{
  using BridaNia.Model.Implementation;

  public static partial class WebWidgets 
  {
    public sealed partial class ReferenceIf : AbstractReferenceTopLevelWidget
          , BridaNia.Model.UI.IWidgetSignature
        , ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IIf, Interfaces.IParent<WebWidgets.ReferenceIfBranch>
    {
      /// <summary>
      /// Starts as the shared empty sequence rather than null. InitializeCollectionDuringLoad swaps
      /// in a sized sequence, and AddChild stores whatever Collections.Initialize returns.
      /// </summary>
      private ISSSequence<ReferenceIfBranch> _branches = Collections.EmptySequence<ReferenceIfBranch>();
      /// <summary>
      /// Static caches shared by every ReferenceIf instance. specificProperties holds this class's
      /// own descriptors, inheritedProperties stays an empty list here, and propertyCollection is
      /// their ordered union; each is built on first use and then reused.
      /// </summary>
      private static List<IPropertyDescriptor> specificProperties;
      private static List<IPropertyDescriptor> inheritedProperties;
      private static List<IPropertyDescriptor> propertyCollection;
      #region Methods and Properties

      #region Collections

      /// <summary>
      /// Lists the child collections that could hold, at any depth, an object of the requested
      /// type. The check is exact type equality, so only the listed types match, not types deriving
      /// from them. Each match yields the Branches metadata once and stops. Any other type yields
      /// nothing and is passed to CheckIfTypeIsInTypesForESpaceElementSelector. Being an iterator,
      /// none of this runs until the result is enumerated. TextResources is never reported here,
      /// even though ChildCollections lists it.
      /// </summary>
      [DebuggerNonUserCode]
      public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
      {
        if (typeof(Type) == typeof(AbstractWidget))
        {
          yield return WebWidgets.ReferenceIf.BranchesCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomObject))
        {
          yield return WebWidgets.ReferenceIf.BranchesCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget))
        {
          yield return WebWidgets.ReferenceIf.BranchesCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget))
        {
          yield return WebWidgets.ReferenceIf.BranchesCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget))
        {
          yield return WebWidgets.ReferenceIf.BranchesCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
        {
          yield return WebWidgets.ReferenceIf.BranchesCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
        {
          yield return WebWidgets.ReferenceIf.BranchesCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
        {
          yield return WebWidgets.ReferenceIf.BranchesCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
        {
          yield return WebWidgets.ReferenceIf.BranchesCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IPlaceholderWidget))
        {
          yield return WebWidgets.ReferenceIf.BranchesCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
        {
          yield return WebWidgets.ReferenceIf.BranchesCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceElement))
        {
          yield return WebWidgets.ReferenceIf.BranchesCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IServerPlaceholderWidget))
        {
          yield return WebWidgets.ReferenceIf.BranchesCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IServerWebBlockInstanceWidget))
        {
          yield return WebWidgets.ReferenceIf.BranchesCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ISignatureVisibleReferenceElement))
        {
          yield return WebWidgets.ReferenceIf.BranchesCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IUserVisibleReferenceElement))
        {
          yield return WebWidgets.ReferenceIf.BranchesCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
        {
          yield return WebWidgets.ReferenceIf.BranchesCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget))
        {
          yield return WebWidgets.ReferenceIf.BranchesCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
        {
          yield return WebWidgets.ReferenceIf.BranchesCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTable))
        {
          yield return WebWidgets.ReferenceIf.BranchesCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.AbstractReferenceWebBlockInstance))
        {
          yield return WebWidgets.ReferenceIf.BranchesCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.ReferenceImage))
        {
          yield return WebWidgets.ReferenceIf.BranchesCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.ReferencePlaceholder))
        {
          yield return WebWidgets.ReferenceIf.BranchesCollectionMetadata;
          yield break;
        }
        
        // Reached only when no listed type matched, so the sequence ends empty after this call.
        CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
      }

      /// <summary>
      /// Same pattern as the method above, but for children held directly in Branches, so only four
      /// types match: AbstractWidget, IWidget, IReferenceElement and IWatchable. For example,
      /// asking for ReferenceImage returns Branches in the deep variant but nothing here.
      /// </summary>
      [DebuggerNonUserCode]
      public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
      {
        if (typeof(Type) == typeof(AbstractWidget))
        {
          yield return WebWidgets.ReferenceIf.BranchesCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
        {
          yield return WebWidgets.ReferenceIf.BranchesCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceElement))
        {
          yield return WebWidgets.ReferenceIf.BranchesCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
        {
          yield return WebWidgets.ReferenceIf.BranchesCollectionMetadata;
          yield break;
        }
        
        CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
      }

      #endregion

      
      #region Properties

      /// <summary>
      /// Ordered branch children. The private setter records the old value for undo through
      /// _branchesGetter and _branchesSetter before assigning. Assigning the same sequence instance
      /// again does nothing, so no empty undo step is created.
      /// </summary>
      public ISSSequence<WebWidgets.ReferenceIfBranch> Branches
      {
        [DebuggerNonUserCode]
        get
        {
          return _branches;
        }
        [DebuggerNonUserCode]
        private set
        {
        
          if (!ReferenceEquals(_branches, value))
          {
            // Must run before the assignment so the undo operation captures the previous sequence.
            Undo.Operations.CreateChangeField(this, _branchesGetter, _branchesSetter);
            _branches = value;
          }
        }
      }
      
      #region MergeSequencesOrder

      /// <summary>
      /// Reorders Branches to follow the foreign object matched during merge. Base ordering runs
      /// first. A ChildMoved update is raised only when MergeOrderWith reports that the order
      /// actually changed, and never when the merge skips the Branches collection.
      /// </summary>
      internal override void MergeSequencesOrder()
      {
        base.MergeSequencesOrder();
        // The matched foreign object must also be a ReferenceIf, or this cast throws.
        var match = (ReferenceIf) Match.ForeignObject;
        
        if (!Match.SkipProperty(WebWidgets.ReferenceIf.BranchesCollectionMetadata.Index))
          if (Branches != null)
            if(Branches.MergeOrderWith(match.Branches))
              OnCollectionUpdate(WebWidgets.ReferenceIf.BranchesCollectionMetadata, UpdateReason.ChildMoved);
      }
      #endregion

      #endregion

      #region Children
      
      /// <summary>
      /// Yields TextResources before Branches, so consumers that walk the children see them in that
      /// order.
      /// </summary>
      public sealed override IEnumerable<CollectionMetadata> ChildCollections
      {
        [DebuggerNonUserCode]
        get
        {
          yield return TextResourcesCollectionMetadata;
          yield return WebWidgets.ReferenceIf.BranchesCollectionMetadata;
        }
      }

      /// <summary>
      /// In the Branches slot, only the ReferenceIfBranch kind is accepted, and only when that
      /// kind's IsAllowedIn agrees for this widget. Every other collection index is decided by the
      /// base class.
      /// </summary>
      public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
      {
        if (collectionIndex == WebWidgets.ReferenceIf.BranchesCollectionMetadata.Index)
          return childKind == ServiceStudio.Model.AbstractReferenceServerWebWidgetKind<ServiceStudio.Model.WebWidgets.ReferenceIfBranch.Kind>.Instance && ServiceStudio.Model.AbstractReferenceServerWebWidgetKind<ServiceStudio.Model.WebWidgets.ReferenceIfBranch.Kind>.Instance.IsAllowedIn(this);
        
        return base.AcceptsKindInCollection(collectionIndex, childKind);
      }

      /// <summary>
      /// Returns the backing field directly for Branches, so skipUnloadedObjects has no effect on
      /// this collection.
      /// </summary>
      protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
      {
        if (collectionIndex == WebWidgets.ReferenceIf.BranchesCollectionMetadata.Index)
          return _branches;
        
        return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
      }

      /// <summary>
      /// Prepares Branches before children are read in. If the current sequence is empty, a new one
      /// sized to capacity replaces it. Otherwise every existing branch must come from the system
      /// structure, and those branches are copied first into a sequence sized capacity plus their
      /// count. For example, capacity 3 with one system branch gives a sequence sized 4 that starts
      /// with that branch. A handled index returns without calling base.
      /// </summary>
      internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
      {
        if (collectionIndex == WebWidgets.ReferenceIf.BranchesCollectionMetadata.Index)
        {
          // The feature flag only loosens the assertion. Without it the sequence must be
          // read-only; with it, a collection index that may contain system objects is also
          // accepted.
          if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
            _branches.IsReadOnly.MustBeTrue();
          else
            (_branches.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
          if (_branches.IsEmpty())
            _branches = Collections.CreateSSSequence<WebWidgets.ReferenceIfBranch>(this, WebWidgets.ReferenceIf.BranchesCollectionMetadata, capacity);
          else
          {
            (_branches.All(x => x.FromSystemStructure)).MustBeTrue();
            // Keeps the old sequence so its system branches survive the replacement below.
            var fromSystemStructure = _branches;
            _branches = Collections.CreateSSSequence<WebWidgets.ReferenceIfBranch>(this, WebWidgets.ReferenceIf.BranchesCollectionMetadata, capacity + fromSystemStructure.Count);
            _branches.AddAll(fromSystemStructure);
          }
          return;
        }
        
        base.InitializeCollectionDuringLoad(collectionIndex, capacity);
      }

      public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
      {
        if (collectionIndex == WebWidgets.ReferenceIf.BranchesCollectionMetadata.Index)
          return Branches.IsEmpty();
        
        
        return base.ChildCollectionIsEmpty(collectionIndex);
      }

      /// <summary>
      /// Adds a branch to Branches. The collection swap and Add run inside
      /// DoModelChangeAffectingScopeCaches, with isLazyLoading passed through. The after-add hook
      /// and the ChildCreated update run afterwards, outside that scope. AndCheckResult asserts
      /// that the add succeeded.
      /// </summary>
      void Interfaces.IParent<WebWidgets.ReferenceIfBranch>.AddChild(WebWidgets.ReferenceIfBranch child, bool isLazyLoading)
      {
        OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
        {
          // Assigned through the property setter, so if Collections.Initialize returns a different
          // sequence, the swap is recorded for undo before the child is added to it.
          Branches = Collections.Initialize(Branches, this, WebWidgets.ReferenceIf.BranchesCollectionMetadata);
          Branches.Add(child).AndCheckResult();
        });
        OnAfterChildAdded(child);
        OnCollectionUpdate(WebWidgets.ReferenceIf.BranchesCollectionMetadata, UpdateReason.ChildCreated);
      }

      /// <summary>
      /// Removes a branch, which must be present, as AndCheckResult asserts. The index is read
      /// before removal because OnAfterChildRemoved needs the position the child held. Unlike
      /// AddChild, the collection update event fires before the after-child hook here, and scope
      /// caches are updated with lazy loading off.
      /// </summary>
      void Interfaces.IParent<WebWidgets.ReferenceIfBranch>.RemoveChild(WebWidgets.ReferenceIfBranch child)
      {
        var indexInParent = Branches.IndexOf(child).AndCheckResult();
        OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
        {
          Branches.RemoveAt(indexInParent);
        });
        OnCollectionUpdate(WebWidgets.ReferenceIf.BranchesCollectionMetadata, UpdateReason.ChildDeleted);
        OnAfterChildRemoved(child, indexInParent);
      }

      /// <summary>
      /// Forwards a branch's own change as a ChildUpdated event on Branches, carrying the original
      /// metadata, owner and change-tracking flag, then runs the after-update hook.
      /// </summary>
      void Interfaces.IParent<WebWidgets.ReferenceIfBranch>.OnChildUpdate(WebWidgets.ReferenceIfBranch child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
      {
        OnCollectionUpdate(WebWidgets.ReferenceIf.BranchesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
        OnAfterChildUpdated(child);
      }

      /// <summary>
      /// Every branch lives in Branches, so this method and GetChildCollection below ignore the
      /// child argument.
      /// </summary>
      CollectionMetadata Interfaces.IParent<WebWidgets.ReferenceIfBranch>.GetChildCollectionMetadata(WebWidgets.ReferenceIfBranch child)
      {
        return WebWidgets.ReferenceIf.BranchesCollectionMetadata;
      }
      ISSCollection<WebWidgets.ReferenceIfBranch> Interfaces.IParent<WebWidgets.ReferenceIfBranch>.GetChildCollection(WebWidgets.ReferenceIfBranch child)
      {
        return Branches;
      }
      
      /// <summary>
      /// Maps the branch kind to Branches; other kinds are resolved by the base class.
      /// </summary>
      public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
      {
        if (kind == ServiceStudio.Model.AbstractReferenceServerWebWidgetKind<WebWidgets.ReferenceIfBranch.Kind>.Instance)
          return WebWidgets.ReferenceIf.BranchesCollectionMetadata;
        
        return base.GetChildCollectionMetadataForKind(kind);
      }
      #endregion
      #region DesignModeProperty

      #region Shared
      /// <summary>
      /// Default reported to the property descriptor and used by InitializeDefaultValues. It is
      /// always DesignMode.Default.
      /// </summary>
      public BridaNia.Model.Implementation.Enumerations.DesignMode DesignModeDefaultValue
      {
        [DebuggerNonUserCode]
        get
        {
          return global::BridaNia.Model.Implementation.Enumerations.DesignMode.Default;
        }
      }

      /// <summary>
      /// Field-level accessors that bypass the DesignMode property, in contrast with
      /// DesignModePropertyGetter and DesignModePropertySetter below, which go through it.
      /// </summary>
      private static readonly System.Func<WebWidgets.ReferenceIf, BridaNia.Model.Implementation.Enumerations.DesignMode> _designModeGetter = obj => obj._designMode;

      private static readonly System.Action<WebWidgets.ReferenceIf, BridaNia.Model.Implementation.Enumerations.DesignMode> _designModeSetter = (WebWidgets.ReferenceIf obj, BridaNia.Model.Implementation.Enumerations.DesignMode val) => obj._designMode = val;

      /// <summary>
      /// Identifies DesignMode for serialization, XML attributes, merge skipping and change events
      /// throughout this class.
      /// </summary>
      public static PropertyMetadata DesignModePropertyMetadata = new PropertyMetadata(
        "DesignMode"
      , ""
      , false
      , string.Empty
      , false
      , false
      , false
      , false
      , true
      , false
      , false
      , false
      , false
      , false
      , false
      , false
      , false
      , false
      , null
      );
      #endregion

      #endregion
      #endregion
      #region Methods and Properties

      #region Collections

      #region Branches

      /// <summary>
      /// Direct field accessors passed to Undo.Operations.CreateChangeField by the Branches setter.
      /// Writing through _branchesSetter bypasses the property setter, so it does not call
      /// CreateChangeField again.
      /// </summary>
      private static readonly System.Func<WebWidgets.ReferenceIf, ISSSequence<WebWidgets.ReferenceIfBranch>> _branchesGetter = obj => obj._branches;

      private static readonly System.Action<WebWidgets.ReferenceIf, ISSSequence<WebWidgets.ReferenceIfBranch>> _branchesSetter = (WebWidgets.ReferenceIf obj, ISSSequence<WebWidgets.ReferenceIfBranch> val) => obj._branches = val;

      /// <summary>
      /// Describes the Branches child collection: its CollectionIndex, the "All" value and
      /// ReferenceIfBranch.Kind as the element kind. Every branch-related override here compares
      /// against this instance or its Index.
      /// </summary>
      public static CollectionMetadata BranchesCollectionMetadata = new CollectionMetadata(
        CollectionIndex.Branches
      , null
      , false
      , false
      , true
      , false
      , false
      , false
      , false
      , null
      , "All"
      , false
      , typeof(WebWidgets.ReferenceIfBranch.Kind)
      , false
      , false
      , false
      , false
      , false
      , false
      , false
      , false
      , false
      , false
      );
      #endregion

      #endregion

      #region Properties

      #region DesignMode

      #region Shared
      /// <summary>
      /// These go through the DesignMode property rather than the field, so property-grid reads and
      /// writes use the property's own getter and setter.
      /// </summary>
      private static readonly System.Func<WebWidgets.ReferenceIf, BridaNia.Model.Implementation.Enumerations.DesignMode> DesignModePropertyGetter = obj => obj.DesignMode;

      private static readonly System.Action<WebWidgets.ReferenceIf, BridaNia.Model.Implementation.Enumerations.DesignMode> DesignModePropertySetter = (WebWidgets.ReferenceIf obj, BridaNia.Model.Implementation.Enumerations.DesignMode val) => obj.DesignMode = val;

      /// <summary>
      /// Exposes DesignMode to the property grid under the display name "Design Mode". It takes its
      /// default from DesignModeDefaultValue and its metadata from DesignModePropertyMetadata.
      /// </summary>
      public static readonly EnumPropertyDescriptor<WebWidgets.ReferenceIf, BridaNia.Model.Implementation.Enumerations.DesignMode>
         DesignModePropertyDescriptor = new EnumPropertyDescriptor<WebWidgets.ReferenceIf, BridaNia.Model.Implementation.Enumerations.DesignMode>
        (new PropertyDescriptorInfo(
          BridaNia.MetaModel.Enumerations.PropertyType.DesignMode
        , "DesignMode"
        , "Design Mode"
        , null
        , null
        , false
        , false
        , false
        , false
        , false
        , false
        , false
        , obj => ((ReferenceIf)obj).DesignModeDefaultValue
        , null)
        , o => WebWidgets.ReferenceIf.DesignModePropertyMetadata
        , DesignModePropertyGetter
        , DesignModePropertySetter
      );
      #endregion

      #endregion

      #endregion
      partial void InitializeDefaultValues();

      /// <summary>
      /// Replaces a DesignMode that is still Default with DesignModeDefaultValue. Since that value
      /// is also Default, the mode stays Default after construction.
      /// </summary>
      partial void InitializeDefaultValues()
      {
        if (DesignMode == global::BridaNia.Model.Implementation.Enumerations.DesignMode.Default)
          DesignMode = DesignModeDefaultValue;
      }
      #region Constructors

      /// <summary>
      /// Typed parent constructors. Each casts its parent to
      /// IParent&lt;AbstractReferenceTopLevelWidget&gt; and chains to the general constructor, so
      /// all of them share the same initialization.
      /// </summary>
      public ReferenceIf(global::ServiceStudio.Model.ReferenceWebBlock parent) : this((Interfaces.IParent<WebWidgets.AbstractReferenceTopLevelWidget>) parent)
      {
      }

      public ReferenceIf(WebWidgets.ReferenceCustomPlaceholderWidget parent) : this((Interfaces.IParent<WebWidgets.AbstractReferenceTopLevelWidget>) parent)
      {
      }

      public ReferenceIf(WebWidgets.AbstractReferenceCell parent) : this((Interfaces.IParent<WebWidgets.AbstractReferenceTopLevelWidget>) parent)
      {
      }

      public ReferenceIf(WebWidgets.AbstractReferenceContainer parent) : this((Interfaces.IParent<WebWidgets.AbstractReferenceTopLevelWidget>) parent)
      {
      }

      public ReferenceIf(WebWidgets.ReferenceIfBranch parent) : this((Interfaces.IParent<WebWidgets.AbstractReferenceTopLevelWidget>) parent)
      {
      }

      public ReferenceIf(WebWidgets.ReferenceListRecords parent) : this((Interfaces.IParent<WebWidgets.AbstractReferenceTopLevelWidget>) parent)
      {
      }

      public ReferenceIf(WebWidgets.ReferenceLink parent) : this((Interfaces.IParent<WebWidgets.AbstractReferenceTopLevelWidget>) parent)
      {
      }

      public ReferenceIf(WebWidgets.ReferenceEmailLink parent) : this((Interfaces.IParent<WebWidgets.AbstractReferenceTopLevelWidget>) parent)
      {
      }

      public ReferenceIf(WebWidgets.ReferencePlaceholder parent) : this((Interfaces.IParent<WebWidgets.AbstractReferenceTopLevelWidget>) parent)
      {
      }

      public ReferenceIf(WebWidgets.ReferencePlaceholderArgument parent) : this((Interfaces.IParent<WebWidgets.AbstractReferenceTopLevelWidget>) parent)
      {
      }

      /// <summary>
      /// Starts with an empty branch sequence, then runs default-value setup followed by
      /// OnAfterInit while holding the write lock. The finally block releases the lock even if
      /// either step throws.
      /// </summary>
      public ReferenceIf(ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractReferenceTopLevelWidget> parent) : base(parent)
      {
        _branches = Collections.EmptySequence<WebWidgets.ReferenceIfBranch>();
        EnterWriteLock();
        try
        {
          InitializeDefaultValues();
          OnAfterInit();
        }
        finally
        {
          ExitWriteLock();
        }
      }

      /// <summary>
      /// Key-only constructor. It sets the empty branch sequence but runs neither
      /// InitializeDefaultValues nor OnAfterInit, and takes no lock.
      /// </summary>
      private ReferenceIf(BridaNia.ObjectKeys.ObjectKey key) : base(key)
      {
        _branches = Collections.EmptySequence<WebWidgets.ReferenceIfBranch>();
      }

      /// <summary>
      /// Same initialization as the parent-only constructor, with the object key supplied by the
      /// caller.
      /// </summary>
      [ModelAPIConstructor]
      internal ReferenceIf(ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractReferenceTopLevelWidget> parent, BridaNia.ObjectKeys.ObjectKey key) : base(parent, key)
      {
        _branches = Collections.EmptySequence<WebWidgets.ReferenceIfBranch>();
        EnterWriteLock();
        try
        {
          InitializeDefaultValues();
          OnAfterInit();
        }
        finally
        {
          ExitWriteLock();
        }
      }
      #endregion

      #region Serialization

      #region Serialize

      /// <summary>
      /// Rebuilds the object from an undo stream, reading DesignMode and then Branches, the same
      /// order in which Serialize writes them. A null sequence read back is replaced by the empty
      /// sequence, so Branches is not null afterwards.
      /// </summary>
      public ReferenceIf(IUndoDeserializer reader) : base(reader)
      {
       _branches = Collections.EmptySequence<WebWidgets.ReferenceIfBranch>();
        reader.Read<BridaNia.Model.Implementation.Enumerations.DesignMode>(out _designMode);
        reader.Read<ISSSequence<WebWidgets.ReferenceIfBranch>>(out _branches);
        if (_branches is null)
        {
          _branches = Collections.EmptySequence<WebWidgets.ReferenceIfBranch>();
        }
      }

      /// <summary>
      /// Writes base state first, then DesignMode and Branches, each only when the writer asks for
      /// that metadata.
      /// </summary>
      public override void Serialize(IBinarySerializer writer)
      {
        base.Serialize(writer);
        if (writer.ShouldSerialize(WebWidgets.ReferenceIf.DesignModePropertyMetadata))
          writer.Write(_designMode);
        if (writer.ShouldSerialize(WebWidgets.ReferenceIf.BranchesCollectionMetadata))
          writer.Write(Branches);
      }

      /// <summary>
      /// Reads DesignMode from the XML attributes after the base class has read its own.
      /// </summary>
      public override void LoadPropertyAttributes(IObjectAttributeReader loader)
      {
        base.LoadPropertyAttributes(loader);
        _designMode = loader.GetEnum<BridaNia.Model.Implementation.Enumerations.DesignMode>(WebWidgets.ReferenceIf.DesignModePropertyMetadata);
      }

      /// <summary>
      /// Writes the DesignMode attribute only when the saver says it should be saved for this
      /// object.
      /// </summary>
      public override void SavePropertyAttributes(IXmlSerializer saver)
      {
        base.SavePropertyAttributes(saver);

        if (saver.ShouldSave(this, WebWidgets.ReferenceIf.DesignModePropertyMetadata))
          saver.AddAttribute(WebWidgets.ReferenceIf.DesignModePropertyMetadata, _designMode);
      }

      /// <summary>
      /// Loads branch children after the base children, but only when the loader accepts the
      /// Branches metadata; loading targets this object by collection index.
      /// </summary>
      protected override void InnerLoadChildren(IXmlDeserializer loader)
      {
        base.InnerLoadChildren(loader);
        if (loader.ShouldLoad(WebWidgets.ReferenceIf.BranchesCollectionMetadata))
          loader.LoadChildren(this, WebWidgets.ReferenceIf.BranchesCollectionMetadata.Index);
      }

      /// <summary>
      /// Saves the branches and their count after the base children, gated by ShouldSave.
      /// </summary>
      public override void SaveChildren(IXmlSerializer saver)
      {
        base.SaveChildren(saver);
        if (saver.ShouldSave(this, WebWidgets.ReferenceIf.BranchesCollectionMetadata))
          saver.SaveChildren(this, WebWidgets.ReferenceIf.BranchesCollectionMetadata, Branches, Branches.Count);
      }
      #endregion

      #endregion
      #region Interface

      /// <summary>
      /// Dispatches as IIf so the visitor's IIf overload is chosen at compile time. The two hooks
      /// below do the same for recursive visitors.
      /// </summary>
      [DebuggerNonUserCode]
      public sealed override void Accept(WidgetVisitor visitor)
      {
        visitor.Visit(this as Interfaces.WebWidgetInterfaces.IIf);
      }

      protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor)
      {
        return visitor.OnEnter(this as Interfaces.WebWidgetInterfaces.IIf);
      }

      protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor)
      {
        visitor.OnExit(this as Interfaces.WebWidgetInterfaces.IIf);
      }

      /// <summary>
      /// Turns any Branches update into a widget collection notification after the base class has
      /// handled it. Updates to other collections reach only the base class.
      /// </summary>
      protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
      {
        base.InnerOnAfterCollectionUpdate(collection, reason);
        if (collection == WebWidgets.ReferenceIf.BranchesCollectionMetadata)
          this.OnWidgetCollectionUpdated(reason);
      }

      /// <summary>
      /// After a merge, raises a property update for DesignMode only if the merge set it.
      /// </summary>
      protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
      {
        base.CallEventsForMergedProperties(wasSet);
        if (wasSet(WebWidgets.ReferenceIf.DesignModePropertyMetadata))
          OnPropertyUpdate(WebWidgets.ReferenceIf.DesignModePropertyMetadata);
      }

      #region Merge

      /// <summary>
      /// Copies DesignMode from the matched foreign object with SetReason.Merge, after the base
      /// properties. When the merge skips DesignMode, it is added to skippedProperties instead and
      /// left unchanged.
      /// </summary>
      internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
      {
        base.MergeRegularProperties(skippedProperties);
        var match = (ReferenceIf) Match.ForeignObject;
        
        if (Match.SkipProperty(WebWidgets.ReferenceIf.DesignModePropertyMetadata))
        {
          skippedProperties.Add(WebWidgets.ReferenceIf.DesignModePropertyMetadata);
          return;
        }
        SetDesignMode(match.DesignMode, SetReason.Merge);
      }
      #endregion
      
      /// <summary>
      /// Returns a new ReferenceIf-specific scope entry on each call, bound to the given parent,
      /// context and this widget.
      /// </summary>
      public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
      {
        return new WebWidgets.ReferenceIf.ReferenceIfScopeEntry(parent, context, this);
      }

      /// <summary>
      /// Creates the ReferenceIf-specific cache for this widget's top-level scope entries.
      /// </summary>
      protected override ScopeCache CreateTopLevelScopeEntriesCache()
      {
        return new WebWidgets.ReferenceIf.ReferenceIfScopeCache(this);
      }
      
      /// <summary>
      /// When DesignMode was set, bumps the preview generation of this widget, as a self change,
      /// and of its referers.
      /// </summary>
      protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
      {
        base.InnerRefreshState(reason, wasSet, additionalDataGetter);
        if (wasSet(WebWidgets.ReferenceIf.DesignModePropertyMetadata))
        {
          IncreasePreviewGeneration(ContentObjectChangeType.Self);
          IncreaseReferersPreviewGeneration();
        }
      }

      /// <summary>
      /// Built lazily into a static list shared by all instances, holding one descriptor that wraps
      /// the Branches collection. There is no lock here; PropertyCollection reads this under its
      /// own lock.
      /// </summary>
      protected override List<IPropertyDescriptor> SpecificPropertyCollection
      {
        get
        {
          if (specificProperties == null)
            specificProperties = new List<IPropertyDescriptor>()
            {
              new ChildrenWrapperPropertyDescriptor(WebWidgets.ReferenceIf.BranchesCollectionMetadata.Index, "Branches"),
            };
          return specificProperties;
        }
      }


      /// <summary>
      /// Locks on the ReferenceIf type object so only one thread builds the shared list. Inherited
      /// descriptors (an empty list here) come first, then the specific ones, and
      /// CustomizePropertiesOrder may then reorder them. The list is built once and the same
      /// instance is returned to every caller.
      /// </summary>
      protected override List<IPropertyDescriptor> PropertyCollection
      {
        get
        {
          lock (typeof(ReferenceIf))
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

      #endregion
      #endregion

      /// <summary>
      /// Branch for the true outcome. In Content mode with exactly one branch there is no true
      /// branch and null is returned; otherwise it is the first branch.
      /// </summary>
      public Interfaces.IIfBranchWidget TrueBranch
      {
        get
        {
          if (DesignMode == global::BridaNia.Model.Implementation.Enumerations.DesignMode.Content &&
              Branches.Count == 1)
            return null;
          return Branches[0];
        }
      }

      /// <summary>
      /// Branch for the false outcome. With exactly one branch, it is that branch in Content mode
      /// and null in any other mode; with two or more, it is the second branch. For example,
      /// Content mode with one branch gives TrueBranch null and FalseBranch Branches[0], while
      /// another mode with one branch gives the reverse.
      /// </summary>
      public Interfaces.IIfBranchWidget FalseBranch
      {
        get
        {
          if (Branches.Count == 1)
            if (DesignMode == global::BridaNia.Model.Implementation.Enumerations.DesignMode.Content)
              return Branches[0];
            else
              return null;

          return Branches[1];
        }
      }

      /// <summary>
      /// No design modes are offered for this widget.
      /// </summary>
      IEnumerable<global::BridaNia.Model.Implementation.Enumerations.DesignMode> Interfaces.IWidgetWithDesignMode.ModesAllowed
      {
        get { return Enumerable.Empty<global::BridaNia.Model.Implementation.Enumerations.DesignMode>(); }
      }

      /// <summary>
      /// Every call throws InvalidOperationException, whatever the mode; ModesAllowed offers none
      /// to ask about.
      /// </summary>
      string Interfaces.IWidgetWithDesignMode.TooltipForMode(global::BridaNia.Model.Implementation.Enumerations.DesignMode? mode)
      {
        throw new InvalidOperationException();
      }
    }

    public sealed partial class ReferenceIfBranch : AbstractReferenceServerWebWidget
        , ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IIfBranch
        , BridaNia.Model.UI.Web.Widgets.IIfBranchWidgetSignature
        , ServiceStudio.Model.Interfaces.IExpandableWidget
        , BridaNia.Model.UI.IWidgetSignature
    {
      /// <summary>
      /// Yields no resources instead of null when TextResources or its Resources list is missing.
      /// </summary>
      IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.UI.IWidgetSignature.TextResources => TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();
      /// <summary>
      /// Converts the signature's culture to a CultureInfo and forwards the call to the widget's
      /// own CreateOrUpdateTranslation.
      /// </summary>
      void BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
      {
        CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
      }
    }

  }
}
