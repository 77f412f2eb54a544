/*
 * Keeps the output parameters, the optional after-fetch event and the view data source
 * dependencies of a data screen action flow, and links them into the generic parent–child model.
 * Output parameters are an ordered sequence, OnAfterFetch is a single slot where null means
 * absent, and view data dependencies are an unordered collection. Every property setter records an
 * undo change-field before it overwrites its field. Each IParent add or remove runs its change
 * inside OwnerESpace.DoModelChangeAffectingScopeCaches and only then raises the hook and
 * collection-update notifications. During load, InitializeCollectionDuringLoad must build the real
 * collections before children are added to them.
 */
using System.Collections.Generic;
using System.Linq;
using C5;
using ServiceStudio.CopyPaste;
using ServiceStudio.Merge;
using ServiceStudio.Undo;
using ServiceStudio.DragDrop;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Serialization;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.UI.Mobile;
using System;
using static ServiceStudio.Undo.Operations;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Commands;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Variables;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Import;
using BridaNia.Model.Concurrency;
using BridaNia.RuntimeCommon;
using static ServiceStudio.Model.NREvents;
using IParameter = ServiceStudio.Model.Interfaces.IParameter;


namespace ServiceStudio.Model {
  public static partial class NRFlows {
    public sealed partial class DataScreenActionFlow :
      AbstractServerScreenActionFlow,
      IServerAPIWithSignature,
      IDataAction,
      IDraggableType,
      IObjectWithOnAfterFetch,
      IParent<GenericOutputParameter>,
      IParent<OnAfterFetch>,
      IParent<ViewDataSourceDependency> {
      /// <summary>
      /// Maps the generic argument to the child collections that may hold objects of that type
      /// directly, by exact Type equality and not by assignability. For example, AbstractVariable
      /// yields LocalVariables and then OutputParameters. A type with no branch yields nothing and
      /// reaches CheckIfTypeIsInTypesForESpaceElementSelector at the end. Because this is an
      /// iterator, that final check runs only when a caller enumerates the whole sequence.
      /// </summary>
      [System.Diagnostics.DebuggerNonUserCode]
      public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
        // Flow nodes can sit in either node collection, so general node types list both.
        if (typeof(Type) == typeof(AbstractNode)) {
          yield return NodesShownInESpaceTreeCollectionMetadata;
          yield return NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(AbstractVariable)) {
          yield return LocalVariablesCollectionMetadata;
          yield return OutputParametersCollectionMetadata;
          yield break;
        }
        // Destinations are only looked up among the nodes not shown in the eSpace tree.
        if (typeof(Type) == typeof(IDestination)) {
          yield return NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(IDownloadAndOpenTarget)) {
          yield return NodesShownInESpaceTreeCollectionMetadata;
          yield return NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        // Parameter-like types resolve only to output parameters, since this flow keeps no input
        // parameters of its own here.
        if (typeof(Type) == typeof(IInputOrOutputParameter)) {
          yield return OutputParametersCollectionMetadata;
          yield break;
        }
        // The OnAfterFetch slot also counts as a consumer of input parameters, besides the two
        // node collections.
        if (typeof(Type) == typeof(IInputParametersConsumer)) {
          yield return NodesShownInESpaceTreeCollectionMetadata;
          yield return NodesNotShownInESpaceTreeCollectionMetadata;
          yield return OnAfterFetchCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(IInputParametersProvider)) {
          yield return NodesShownInESpaceTreeCollectionMetadata;
          yield return NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        // Intermediate objects live in Metadata, OnAfterFetch or ViewDataDependencies, never in
        // the node or variable collections.
        if (typeof(Type) == typeof(IIntermediateObject)) {
          yield return MetadataCollectionMetadata;
          yield return OnAfterFetchCollectionMetadata;
          yield return ViewDataDependenciesCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(IIntermediateObjectWithCommands)) {
          yield return OnAfterFetchCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(INodeWithFlowInNameUsedInReference)) {
          yield return NodesShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(IObjectWithCalculatedName)) {
          yield return NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(IObjectWithChangeTracking)) {
          yield return NodesShownInESpaceTreeCollectionMetadata;
          yield return NodesNotShownInESpaceTreeCollectionMetadata;
          yield return LocalVariablesCollectionMetadata;
          yield return OutputParametersCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(IObjectWithDefaultValue)) {
          yield return LocalVariablesCollectionMetadata;
          yield return OutputParametersCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(IObjectWithDestinationProperty)) {
          yield return NodesNotShownInESpaceTreeCollectionMetadata;
          yield return OnAfterFetchCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(IObjectWithLicensedCache)) {
          yield return NodesShownInESpaceTreeCollectionMetadata;
          yield return NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        // Metadata-bearing objects can appear in six of the collections, everything except
        // TextResources and Metadata itself.
        if (typeof(Type) == typeof(IObjectWithMetadata)) {
          yield return NodesShownInESpaceTreeCollectionMetadata;
          yield return NodesNotShownInESpaceTreeCollectionMetadata;
          yield return LocalVariablesCollectionMetadata;
          yield return OutputParametersCollectionMetadata;
          yield return OnAfterFetchCollectionMetadata;
          yield return ViewDataDependenciesCollectionMetadata;
          yield break;
        }
        // Unlike IReferedByName below, this list adds OnAfterFetch to the node and variable
        // collections.
        if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName)) {
          yield return NodesShownInESpaceTreeCollectionMetadata;
          yield return NodesNotShownInESpaceTreeCollectionMetadata;
          yield return LocalVariablesCollectionMetadata;
          yield return OutputParametersCollectionMetadata;
          yield return OnAfterFetchCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(IObjectWithTypeProperty)) {
          yield return NodesNotShownInESpaceTreeCollectionMetadata;
          yield return LocalVariablesCollectionMetadata;
          yield return OutputParametersCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(IObjectWithWritableLabel)) {
          yield return NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(IObjectWithWritableName)) {
          yield return NodesShownInESpaceTreeCollectionMetadata;
          yield return NodesNotShownInESpaceTreeCollectionMetadata;
          yield return LocalVariablesCollectionMetadata;
          yield return OutputParametersCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(IParameter)) {
          yield return OutputParametersCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(IReferedByName)) {
          yield return NodesShownInESpaceTreeCollectionMetadata;
          yield return NodesNotShownInESpaceTreeCollectionMetadata;
          yield return LocalVariablesCollectionMetadata;
          yield return OutputParametersCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(IReferenceableElement)) {
          yield return OutputParametersCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(IRefreshQueryTarget)) {
          yield return NodesShownInESpaceTreeCollectionMetadata;
          yield return NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ITestableObject)) {
          yield return NodesShownInESpaceTreeCollectionMetadata;
          yield return NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot)) {
          yield return NodesShownInESpaceTreeCollectionMetadata;
          yield return NodesNotShownInESpaceTreeCollectionMetadata;
          yield return LocalVariablesCollectionMetadata;
          yield return OutputParametersCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ITypeSuggestionsProvider)) {
          yield return NodesShownInESpaceTreeCollectionMetadata;
          yield return NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(IWatchable)) {
          yield return NodesShownInESpaceTreeCollectionMetadata;
          yield return NodesNotShownInESpaceTreeCollectionMetadata;
          yield return LocalVariablesCollectionMetadata;
          yield return OutputParametersCollectionMetadata;
          yield break;
        }
        // Content node families resolve only to the nodes shown in the eSpace tree.
        if (typeof(Type) == typeof(AbstractContentNode)) {
          yield return NodesShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(AbstractDataSet)) {
          yield return NodesShownInESpaceTreeCollectionMetadata;
          yield return NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(AbstractExecuteAction)) {
          yield return NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(AbstractGoToDestinationNode)) {
          yield return NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(AbstractQuery)) {
          yield return NodesShownInESpaceTreeCollectionMetadata;
          yield return NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(AbstractSMSContentNode)) {
          yield return NodesShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(AbstractWebContentNode)) {
          yield return NodesShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(AbstractWebInteractiveContentNode)) {
          yield return NodesShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        // Concrete flow-element types resolve only to the not-shown node collection.
        if (typeof(Type) == typeof(AdvancedQuery)) {
          yield return NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(Assign)) {
          yield return NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(Comment)) {
          yield return NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(DataSet)) {
          yield return NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(End)) {
          yield return NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ErrorHandler)) {
          yield return NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ExcelToRecordList)) {
          yield return NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ForEach)) {
          yield return NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(If)) {
          yield return NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(JSONDeserialize)) {
          yield return NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(JSONSerialize)) {
          yield return NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        // QueueBulkSMS is matched to the shown collection, while QueueInteractiveSMS below is
        // matched to the not-shown one.
        if (typeof(Type) == typeof(QueueBulkSMS)) {
          yield return NodesShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(QueueInteractiveSMS)) {
          yield return NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(RaiseError)) {
          yield return NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(RecordListToExcel)) {
          yield return NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(SimpleQuery)) {
          yield return NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(Start)) {
          yield return NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(Switch)) {
          yield return NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        // Client-side events can only be the single OnAfterFetch child.
        if (typeof(Type) == typeof(AbstractClientSideEvent)) {
          yield return OnAfterFetchCollectionMetadata;
          yield break;
        }
        // Matches only the exact AbstractOutputParameter type. GenericOutputParameter itself has
        // no branch and falls through to the check below.
        if (typeof(Type) == typeof(AbstractOutputParameter)) {
          yield return OutputParametersCollectionMetadata;
          yield break;
        }
        // Reached only when no branch above matched the argument.
        CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
      }
      /// <summary>
      /// Starts as an empty placeholder; AddChild or load-time initialization replaces it with a
      /// collection owned by this flow.
      /// </summary>
      ISSSequence<GenericOutputParameter> _outputParameters = Collections.EmptySequence<GenericOutputParameter>();
      public ISSSequence<GenericOutputParameter> OutputParameters {
        get { return _outputParameters; }
        private set {
          // The comparison is by reference, so assigning the same instance records no undo entry.
          // The change-field is created while the field still holds the previous value.
          if(_outputParameters != value) {
            Operations.CreateChangeField(this, _outputParametersGetter, _outputParametersSetter);
            _outputParameters = value;
          }
        }
      }
      /// <summary>
      /// Single-valued child slot. Null means the flow has no after-fetch handler, and
      /// ChildCollectionIsEmpty reports it that way.
      /// </summary>
      OnAfterFetch _onAfterFetch;
      public OnAfterFetch OnAfterFetch {
        get { return _onAfterFetch; }
        private set {
          if(_onAfterFetch != value) {
            Operations.CreateChangeField(this, _onAfterFetchGetter, _onAfterFetchSetter);
            _onAfterFetch = value;
          }
        }
      }
      /// <summary>
      /// Unordered collection, so MergeSequencesOrder skips it and its removals report no index.
      /// </summary>
      ISSCollection<ViewDataSourceDependency> _viewDataDependencies = Collections.EmptyCollection<ViewDataSourceDependency>();
      public ISSCollection<ViewDataSourceDependency> ViewDataDependencies {
        get { return _viewDataDependencies; }
        private set {
          if(_viewDataDependencies != value) {
            Operations.CreateChangeField(this, _viewDataDependenciesGetter, _viewDataDependenciesSetter);
            _viewDataDependencies = value;
          }
        }
      }
      /// <summary>
      /// Aligns child order with the matched foreign flow after the base class has merged its own
      /// sequences. The cast assumes the match partner is also a DataScreenActionFlow. Only
      /// OutputParameters is reordered here because it is this class's only ordered collection.
      /// ChildMoved is raised only when MergeOrderWith reports that the order changed.
      /// </summary>
      internal override void MergeSequencesOrder() {
        base.MergeSequencesOrder();
        DataScreenActionFlow mergeTarget = (DataScreenActionFlow) Match.ForeignObject;
        if (!Match.SkipProperty(CollectionIndex.OutputParameters)) {
          if (OutputParameters != null && OutputParameters.MergeOrderWith(mergeTarget.OutputParameters)) {
            OnCollectionUpdate(OutputParametersCollectionMetadata, UpdateReason.ChildMoved);
          }
        }
      }
      /// <summary>
      /// Enumerates all eight child collections in a fixed order, with this class's three
      /// collections placed between text resources and the inherited variable and node collections.
      /// </summary>
      public sealed override IEnumerable<CollectionMetadata> ChildCollections {
        get {
          yield return TextResourcesCollectionMetadata;
          yield return OutputParametersCollectionMetadata;
          yield return OnAfterFetchCollectionMetadata;
          yield return ViewDataDependenciesCollectionMetadata;
          yield return LocalVariablesCollectionMetadata;
          yield return NodesShownInESpaceTreeCollectionMetadata;
          yield return NodesNotShownInESpaceTreeCollectionMetadata;
          yield return MetadataCollectionMetadata;
        }
      }
      /// <summary>
      /// A child is accepted only if its kind is the exact singleton for that collection and the
      /// kind itself allows this flow as a parent. Other indexes are decided by the base class.
      /// </summary>
      public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind) {
        switch (collectionIndex) {
          case CollectionIndex.OutputParameters:
            return childKind == GenericOutputParameter.Kind.Instance && childKind.IsAllowedIn(this);
          case CollectionIndex.OnAfterFetch:
            return childKind == OnAfterFetch.Kind.Instance && childKind.IsAllowedIn(this);
          case CollectionIndex.ViewDataDependencies:
            return childKind == ViewDataSourceDependency.Kind.Instance && childKind.IsAllowedIn(this);
          default:
            return base.AcceptsKindInCollection(collectionIndex, childKind);
        }
      }
      /// <summary>
      /// OnAfterFetch is wrapped with ToSSSequence so callers can treat the single slot like the
      /// other collections. skipUnloadedObjects only matters for the base class's collections.
      /// </summary>
      protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects) {
        switch (collectionIndex) {
          case CollectionIndex.OutputParameters:
            return _outputParameters;
          case CollectionIndex.OnAfterFetch:
            return _onAfterFetch.ToSSSequence();
          case CollectionIndex.ViewDataDependencies:
            return _viewDataDependencies;
          default:
            return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
        }
      }
      /// <summary>
      /// Builds the real collection for a collection index before its children are loaded.
      /// OnAfterFetch has no case because it is a single field, so it falls to the base class.
      /// </summary>
      internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity) {
        switch (collectionIndex) {
          case CollectionIndex.OutputParameters: {
              // The current value must be the read-only empty placeholder, unless the feature flag
              // allows system objects to be pre-placed in this collection.
              global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_outputParameters.IsReadOnly || (FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly && collectionIndex.MayContainSystemObjects()));
              // A non-empty collection at this point can only hold system-structure parameters
              // added earlier. They are kept ahead of the loaded ones: with capacity 3 and 2
              // existing system parameters, the new sequence is sized 5 and those two stay at
              // indexes 0 and 1.
              if (_outputParameters.IsEmpty()) {
                _outputParameters = Collections.CreateSSSequence<GenericOutputParameter>(this, OutputParametersCollectionMetadata, capacity);
              } else {
                global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(this._outputParameters.All(x => x.FromSystemStructure));
                var previousOutputParameters = _outputParameters;
                _outputParameters = Collections.CreateSSSequence<GenericOutputParameter>(this, OutputParametersCollectionMetadata, capacity + previousOutputParameters.Count);
                _outputParameters.AddAll(previousOutputParameters);
              }
              break; }
          case CollectionIndex.ViewDataDependencies: {
              // Same rule as for output parameters: a read-only placeholder is expected unless
              // system objects may already be present.
              global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_viewDataDependencies.IsReadOnly || (FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly && collectionIndex.MayContainSystemObjects()));
              // Pre-existing system dependencies are copied into a new collection sized for them
              // plus the incoming capacity.
              if (_viewDataDependencies.IsEmpty()) {
                _viewDataDependencies = Collections.CreateSSCollection<ViewDataSourceDependency>(this, ViewDataDependenciesCollectionMetadata, capacity);
              } else {
                global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(this._viewDataDependencies.All(x => x.FromSystemStructure));
                var previousViewDataDependencies = _viewDataDependencies;
                _viewDataDependencies = Collections.CreateSSCollection<ViewDataSourceDependency>(this, ViewDataDependenciesCollectionMetadata, capacity + previousViewDataDependencies.Count);
                _viewDataDependencies.AddAll(previousViewDataDependencies);
              }
              break; }
          default: {
              base.InitializeCollectionDuringLoad(collectionIndex, capacity);
              break; }
        }
      }
      /// <summary>
      /// OnAfterFetch counts as empty when the slot is null; the other two collections use their
      /// own emptiness check.
      /// </summary>
      public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex) {
        switch (collectionIndex) {
          case CollectionIndex.OutputParameters:
            return OutputParameters.IsEmpty();
          case CollectionIndex.OnAfterFetch:
            return OnAfterFetch == null;
          case CollectionIndex.ViewDataDependencies:
            return ViewDataDependencies.IsEmpty();
          default:
            return base.ChildCollectionIsEmpty(collectionIndex);
        }
      }
      /// <summary>
      /// Assigns the result of Initialize back through the property, so a collection replacement is
      /// recorded for undo and scope caches stay consistent. Add must succeed, otherwise the debug
      /// check fails. OnAfterChildAdded runs before the ChildCreated notification.
      /// </summary>
      void IParent<GenericOutputParameter>.AddChild(GenericOutputParameter child, bool isLazyLoading) {
        OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate {
          OutputParameters = OutputParameters.Initialize(this, OutputParametersCollectionMetadata);
          OutputParameters.Add(child).MustBeTrue();
        });
        OnAfterChildAdded(child);
        OnCollectionUpdate(OutputParametersCollectionMetadata, UpdateReason.ChildCreated);
      }
      void IParent<GenericOutputParameter>.RemoveChild(GenericOutputParameter child) {
        // Takes the index before removal so OnAfterChildRemoved can be told where the child was.
        // AndCheckResult guards against a child that is not in this sequence.
        int indexInParent = this._outputParameters.IndexOf(child).AndCheckResult();
        // Removal is never lazy-loading, so the cache-affecting change always runs with that flag
        // set to false.
        OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading: false, delegate {
          _outputParameters.RemoveAt(indexInParent);
        });
        // Here the notification comes before the removal hook, which is the reverse of the order
        // used when adding.
        OnCollectionUpdate(OutputParametersCollectionMetadata, UpdateReason.ChildDeleted);
        OnAfterChildRemoved(child, indexInParent);
      }
      /// <summary>
      /// Re-raises the child's change as a ChildUpdated of the output parameter collection, passing
      /// the original metadata and owner so change tracking can trace it back to the source.
      /// </summary>
      void IParent<GenericOutputParameter>.OnChildUpdate(GenericOutputParameter child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
        OnCollectionUpdate(OutputParametersCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
        OnAfterChildUpdated(child);
      }
      /// <summary>
      /// Every output parameter belongs to the same collection, so the child argument is not
      /// inspected.
      /// </summary>
      CollectionMetadata IParent<GenericOutputParameter>.GetChildCollectionMetadata(GenericOutputParameter child) {
        return OutputParametersCollectionMetadata;
      }
      ISSCollection<GenericOutputParameter> IParent<GenericOutputParameter>.GetChildCollection(GenericOutputParameter child) {
        return OutputParameters;
      }
      /// <summary>
      /// The slot holds at most one handler. MustNotBeSet rejects a second add in debug builds, and
      /// the assignment goes through the setter so undo captures the previous null.
      /// </summary>
      void IParent<OnAfterFetch>.AddChild(OnAfterFetch child, bool isLazyLoading) {
        OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate {
          DebugExtensions.MustNotBeSet(OnAfterFetch);
          OnAfterFetch = child;
        });
        OnAfterChildAdded(child);
        OnCollectionUpdate(OnAfterFetchCollectionMetadata, UpdateReason.ChildCreated);
      }
      void IParent<OnAfterFetch>.RemoveChild(OnAfterFetch child) {
        // A single slot has no position, so -1 is passed as the removed index.
        int indexInParent = -1;
        OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading: false, delegate {
          // Clears the slot through the setter, so undo can restore the removed handler.
          DebugExtensions.MustBeSet(OnAfterFetch);
          OnAfterFetch = null;
        });
        OnCollectionUpdate(OnAfterFetchCollectionMetadata, UpdateReason.ChildDeleted);
        OnAfterChildRemoved(child, indexInParent);
      }
      void IParent<OnAfterFetch>.OnChildUpdate(OnAfterFetch child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
        OnCollectionUpdate(OnAfterFetchCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
        OnAfterChildUpdated(child);
      }
      CollectionMetadata IParent<OnAfterFetch>.GetChildCollectionMetadata(OnAfterFetch child) {
        return OnAfterFetchCollectionMetadata;
      }
      /// <summary>
      /// Wraps the current value on each call, which gives an empty sequence while the slot is
      /// null.
      /// </summary>
      ISSCollection<OnAfterFetch> IParent<OnAfterFetch>.GetChildCollection(OnAfterFetch child) {
        return this._onAfterFetch.ToSSSequence();
      }
      /// <summary>
      /// Mirrors the output-parameter add: the collection is initialized on first use, Add must
      /// succeed, and the hook runs before the ChildCreated notification.
      /// </summary>
      void IParent<ViewDataSourceDependency>.AddChild(ViewDataSourceDependency child, bool isLazyLoading) {
        OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate {
          ViewDataDependencies = ViewDataDependencies.Initialize(this, ViewDataDependenciesCollectionMetadata);
          ViewDataDependencies.Add(child).MustBeTrue();
        });
        OnAfterChildAdded(child);
        OnCollectionUpdate(ViewDataDependenciesCollectionMetadata, UpdateReason.ChildCreated);
      }
      void IParent<ViewDataSourceDependency>.RemoveChild(ViewDataSourceDependency child) {
        // The collection is unordered, so no index is tracked and -1 is reported to
        // OnAfterChildRemoved.
        int indexInParent = -1;
        OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading: false, delegate {
          // Remove must return true, so removing a dependency that is not in the collection fails
          // the debug check.
          ViewDataDependencies.Remove(child).MustBeTrue();
        });
        OnCollectionUpdate(ViewDataDependenciesCollectionMetadata, UpdateReason.ChildDeleted);
        OnAfterChildRemoved(child, indexInParent);
      }
      /// <summary>
      /// Forwards the child's change as a ChildUpdated of ViewDataDependencies, keeping the
      /// original change metadata.
      /// </summary>
      void IParent<ViewDataSourceDependency>.OnChildUpdate(ViewDataSourceDependency child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
        OnCollectionUpdate(ViewDataDependenciesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
        OnAfterChildUpdated(child);
      }
      /// <summary>
      /// All view data dependencies share one collection, so the child argument is not used.
      /// </summary>
      CollectionMetadata IParent<ViewDataSourceDependency>.GetChildCollectionMetadata(ViewDataSourceDependency child) {
        return ViewDataDependenciesCollectionMetadata;
      }
    }
  }
}
