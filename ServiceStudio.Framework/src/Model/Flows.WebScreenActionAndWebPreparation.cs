/*
 * Defines two model classes of the Flows container, one for screen actions and one for screen
 * preparations, with compiler warning 1591 turned off for the file. The screen action forwards the
 * plugin interfaces to its own members and wraps its parameter, variable and metadata collections
 * in sequence adapters. It keeps the verification caches of its submit-widget click events and
 * custom event handlers in step with its name and its AJAX refresh children. It also works out
 * whether AJAX calls it by walking its referers. The preparation maps a requested child type to
 * the node collections that may hold it and builds its scope entries.
 */
#pragma warning disable 1591

namespace ServiceStudio.Model {
  using System;
  using System.Linq;
  using System.Collections.Generic;

  using C5;
  using BridaNia.ObjectKeys;
  using BridaNia.RuntimeCommon;

  using ServiceStudio.Commands;
  using ServiceStudio.DragDrop;
  using ServiceStudio.Import;
  using ServiceStudio.Model.Interfaces;
  using static ServiceStudio.Model.Nodes;
  using ServiceStudio.Model.PropertyDescriptors;
  using ServiceStudio.Scope;
  using ServiceStudio.Serialization;
  using ServiceStudio.Undo;
  using ServiceStudio.Verify;
  using ServiceStudio.WeakReferences;
  using C5 = global::C5;
  using ServiceStudio.Model.API.V1;

  public static partial class Flows {

    /// <summary>
    /// Represents a screen action.
    /// </summary>
    public sealed partial class WebScreenAction : AbstractScreenActionFlow, BridaNia.Model.UI.Web.IScreenAction, IObjectWithCustomCreateForProperty, IExecutableWebDestination, ServiceStudio.PluginAPI.Model.IModelObjectWithName {
        /// <summary>
        /// Reentrancy flag, true only while CalculateIsCalledByAjax runs on this instance; a nested
        /// call that reaches the same action sees it set and answers false instead of recursing.
        /// </summary>
        private bool calculatingIsCalledByAjax;
      #region Private members

      /// <summary>
      /// Clears the self-verify cache of every referer that is a submit widget click event or a
      /// custom event handler, so each one re-verifies against the current children;
      /// OnAfterCollectionUpdate calls it when the number of AjaxRefresh children moves between
      /// zero and one.
      /// </summary>
      private void FixSubmitWidgetOnClickEventsAndCustomEventHandlers_AfterChildCollectionChanged() {
        Referers.OfType<global::ServiceStudio.Model.WebWidgetEvents.AbstractSubmitWidgetOnClickEvent>().Apply(webWidgetEvent => webWidgetEvent.InvalidateSelfVerifyCache());
        Referers.OfType<CustomEventHandler>().Apply(eventHandler => eventHandler.InvalidateSelfVerifyCache());
      }
      #endregion

      /// <summary>
      /// Runs the base refresh first; when the name was set, only those event referers whose cache
      /// already holds direct messages are invalidated, and referers with no messages keep their
      /// cache as it is.
      /// </summary>
      internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter) {
        base.RefreshState(reason, wasSet, additionalDataGetter);

        if(wasSet(NamePropertyMetadata)) {
          Referers.OfType<global::ServiceStudio.Model.WebWidgetEvents.AbstractSubmitWidgetOnClickEvent>().Where(webWidgetEvent => webWidgetEvent.VerifyCache.DirectMessages.Any()).Apply(webWidgetEvent => webWidgetEvent.InvalidateSelfVerifyCache());
          Referers.OfType<CustomEventHandler>().Where(webWidgetEvent => webWidgetEvent.VerifyCache.DirectMessages.Any()).Apply(webWidgetEvent => webWidgetEvent.InvalidateSelfVerifyCache());
        }
      }

      #region Custom API
      #region BridaNia.Model.UI.Web.IScreenAction interface implementation

      /// <summary>
      /// The members in this region forward to the class's own members of the same name and are
      /// reachable only through a reference typed as the interface.
      /// </summary>
      string BridaNia.Model.UI.Web.IScreenAction.CreatedBy {
        get { return CreatedBy; }
        set { CreatedBy = value; }
      }

      string BridaNia.Model.UI.Web.IScreenAction.Description {
        get { return Description; }
        set { Description = value; }
      }

      /// <summary>
      /// Read-only through the interface; there is no setter here, so callers cannot force the AJAX
      /// flag.
      /// </summary>
      bool BridaNia.Model.UI.Web.IScreenAction.IsCalledByAjax {
        get { return IsCalledByAjax; }
      }

      System.Collections.Generic.IEnumerable<BridaNia.Model.Logic.Nodes.IActionNode> BridaNia.Model.UI.Web.IScreenAction.Nodes {
        // OfType skips any node that does not implement the action node interface, so the
        // interface sequence can be shorter than the full node collection.
        get { return Nodes.OfType<BridaNia.Model.Logic.Nodes.IActionNode>(); }
      }

      string BridaNia.Model.UI.Web.IScreenAction.LastMergedBy {
        get { return LastMergedBy; }
        set { LastMergedBy = value; }
      }

      DateTime BridaNia.Model.UI.Web.IScreenAction.LastMergedDate {
        get { return LastMergedDate; }
        set { LastMergedDate = value; }
      }

      string BridaNia.Model.UI.Web.IScreenAction.LastModifiedBy {
        get { return LastModifiedBy; }
        set { LastModifiedBy = value; }
      }

      DateTime BridaNia.Model.UI.Web.IScreenAction.LastModifiedDate {
        get { return LastModifiedDate; }
        set { LastModifiedDate = value; }
      }

      string BridaNia.Model.UI.Web.IScreenAction.Name {
        get { return Name; }
        // Goes through SetName rather than assigning Name, so renames from the interface follow
        // the same path as the plugin name setter below.
        set { SetName(value); }
      }

      System.Collections.Generic.IEnumerable<string> BridaNia.Model.UI.Web.IScreenAction.TextResourcesIds {
        get { return GetTextResourcesIds(); }
      }

      BridaNia.Model.ISequence<BridaNia.Model.IInputParameter> BridaNia.Model.UI.Web.IScreenAction.InputParameters {
        // A new adapter is built on each read, taking a delegate to the collection rather than the
        // collection itself, with an identity conversion because each element type already
        // implements the interface element type.
        get { return new global::ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.IInputParameter, global::ServiceStudio.Model.Variables.URLSerializableInputParameter>(() => InputParameters, c => c); }
      }

      BridaNia.Model.ISequence<BridaNia.Model.ILocalVariable> BridaNia.Model.UI.Web.IScreenAction.LocalVariables {
        get { return new global::ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.ILocalVariable, global::ServiceStudio.Model.Variables.LocalVariable>(() => LocalVariables, c => c); }
      }

      BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.UI.Web.IScreenAction.Metadata {
        get { return new global::ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => Metadata, c => c); }
      }

      BridaNia.Model.ISequence<BridaNia.Model.IOutputParameter> BridaNia.Model.UI.Web.IScreenAction.OutputParameters {
        get { return new global::ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.IOutputParameter, global::ServiceStudio.Model.Variables.GenericOutputParameter>(() => OutputParameters, c => c); }
      }

      System.Collections.Generic.IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.UI.Web.IScreenAction.TextResources {
        // When TextResources is null this yields an empty sequence, so interface callers never
        // receive null.
        get { return TextResources?.Resources ?? System.Linq.Enumerable.Empty<BridaNia.Model.ITextResource>(); }
      }

      bool BridaNia.Model.UI.Web.IScreenAction.UserReadOnlySessionsInScreens {
        get { return UserReadOnlySessionsInScreens; }
        set { UserReadOnlySessionsInScreens = value; }
      }

      BridaNia.Model.IInputParameter BridaNia.Model.UI.Web.IScreenAction.CreateInputParameter(string name, BridaNia.Model.IKey key) {
        // The interface key is turned into an ObjectKey and the new parameter is created with this
        // action as its parent.
        return new global::ServiceStudio.Model.Variables.URLSerializableInputParameter(this, ToObjectKey(key), name);
      }

      BridaNia.Model.ILocalVariable BridaNia.Model.UI.Web.IScreenAction.CreateLocalVariable(string name, BridaNia.Model.IKey key) {
        return new global::ServiceStudio.Model.Variables.LocalVariable(this, ToObjectKey(key), name);
      }

      T BridaNia.Model.UI.Web.IScreenAction.CreateMetadata<T>(string name, string managedBy) {
        // Unlike CreateNode, no key is passed, and the managedBy value takes the place of the key
        // argument.
        return ServiceStudio.Model.API.ModelFactory.Create<T>(this, null, name, managedBy);
      }

      T BridaNia.Model.UI.Web.IScreenAction.CreateNode<T>(string name, BridaNia.Model.IKey key) {
        // The created node is placed at the default position before it is returned to the caller.
        return ServiceStudio.Model.API.ModelFactory.Create<T>(this, ToObjectKey(key), name).AtDefaultPosition();
      }

      void BridaNia.Model.UI.Web.IScreenAction.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value) {
        // The interface culture value is converted to a CultureInfo before the class's own
        // translation method is used.
        CreateOrUpdateTranslation(BridaNia.Model.Enumerations.CultureExtensions.ToCultureInfo(culture), id, value);
      }

      BridaNia.Model.IOutputParameter BridaNia.Model.UI.Web.IScreenAction.CreateOutputParameter(string name, BridaNia.Model.IKey key) {
        return new global::ServiceStudio.Model.Variables.GenericOutputParameter(this, ToObjectKey(key), name);
      }

      void BridaNia.Model.UI.Web.IScreenAction.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior) {
        CreateOrUpdateTranslationBehavior(id, behavior);
      }
      #endregion /* BridaNia.Model.UI.Web.IScreenAction interface implementation */

      #region ServiceStudio.PluginAPI.Model.IModelObjectWithName interface implementation

      string ServiceStudio.PluginAPI.Model.IModelObjectWithName.Name {
        get { return Name; }
        set { SetName(value); }
      }

      #endregion

      /// <summary>
      /// After an object is created and assigned to a property, only a CustomEventHandler target is
      /// adjusted, by syncing its arguments; any other target type is left unchanged.
      /// </summary>
      void IObjectWithCustomCreateForProperty.CustomizeAfterCreateAndSetProperty(AbstractObject targetObj, ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor prop) {
        var eventHandler = targetObj as ServiceStudio.Model.CustomEventHandler;
        if(eventHandler != null)
          eventHandler.SyncCustomEventArgumentsIfNeeded();
      }

      #region IExecutableWebDestination members

      IInputOrOutputParameter IExecutableWebDestination.AddNewOutputParameter(string name, AbstractType type) {
        // This constructor overload takes no key, and Type is assigned by the initializer right
        // after construction.
        return new Variables.GenericOutputParameter(this, name) { Type = type };
      }

      CollectionMetadata IExecutableWebDestination.OutputParametersCollectionMetadata { get { return OutputParametersCollectionMetadata; } }

      /// <summary>
      /// Implemented under the IExecutableWebDestinationWithNoOutputs name, so the input collection
      /// metadata is exposed through that interface.
      /// </summary>
      CollectionMetadata IExecutableWebDestinationWithNoOutputs.InputParametersCollectionMetadata { get { return InputParametersCollectionMetadata; } }

      #endregion

      /// <summary>
      /// A screen action's standard terminal node is an UpdateScreen node.
      /// </summary>
      public override AbstractNodeKind GetStandardTerminalNodeKind() {
        return ServiceStudio.Model.Nodes.UpdateScreen.Kind.Instance;
      }

      /// <summary>
      /// Order matters here: the base update runs first, then the executable-destination handling,
      /// then the AJAX refresh check. The check counts AjaxRefresh children, not the type of the
      /// changed child. Adding the first AjaxRefresh gives a count of 1 and invalidates, while
      /// adding a second gives 2 and does nothing. Removing one of two leaves 1 and does nothing,
      /// while removing the last gives 0 and invalidates. Creating any other node while exactly one
      /// AjaxRefresh exists also invalidates.
      /// </summary>
      protected override void OnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason) {
        base.OnAfterCollectionUpdate(collection, reason);

        this.OnExecutableWebDestinationCollectionUpdate(collection, reason);

        if(collection == NodesNotShownInESpaceTreeCollectionMetadata && reason.IsOneOf(UpdateReason.ChildCreated, UpdateReason.ChildDeleted)) {
          var ajaxRefresh = this.GetDirectChildrenOfType<AjaxRefresh>();
          if(reason == UpdateReason.ChildCreated && ajaxRefresh.IsSingle())
            FixSubmitWidgetOnClickEventsAndCustomEventHandlers_AfterChildCollectionChanged();
          if(reason == UpdateReason.ChildDeleted && ajaxRefresh.IsEmpty())
            FixSubmitWidgetOnClickEventsAndCustomEventHandlers_AfterChildCollectionChanged();
        }
      }

      public void InvalidateTopLevelScopeEntriesCachesOfPossibleReferers() {
      }

      /// <summary>
      /// True as soon as one direct AjaxRefresh child exists; deeper descendants are not counted.
      /// </summary>
      public bool HasAjaxRefreshes {
        get { return this.GetDirectChildrenOfType<AjaxRefresh>().Any(); }
      }

      /// <summary>
      /// Calculate from scratch the is called by ajax value.
      /// </summary>
      private bool CalculateIsCalledByAjax() {
        // Returns true if any execute-action referer sits inside a screen action that is itself
        // called by AJAX, or if any built-in widget event referer is AJAX. The widget events are
        // checked only when the first test is false. Take action A executing B and B executing A:
        // computing A sets A's flag and asks B, and B asks A, which finds the flag set and returns
        // false, so the cycle ends. Every execute-action referer's parent must be a
        // WebScreenAction, since Cast throws otherwise.
        if(calculatingIsCalledByAjax) {
          // prevent recursing infinitely
          return false;
        }
        else {
          calculatingIsCalledByAjax = true;
          try {
            // compute based on referers
            return ReferersOfType<AbstractExecuteAction>()
              .Select(executeAction => executeAction.GetParent())
              .Cast<WebScreenAction>()
              .Any(webScreenAction => webScreenAction.IsCalledByAjax)
            || ReferersOfType<AbstractBuiltinWebWidgetEvent>()
              .Any(webWidgetEvent => webWidgetEvent.IsAjax);
          }
          finally {
            // Cleared in finally so that an exception during the walk does not leave every later
            // call returning false.
            calculatingIsCalledByAjax = false;
          }
        }
      }

      /// <summary>
      /// A new referer can change the answer of CalculateIsCalledByAjax, so the AJAX caches are
      /// invalidated after the base bookkeeping is done.
      /// </summary>
      internal override void OnAfterRefererAdded(IReferer referer) {
        base.OnAfterRefererAdded(referer);
        RecursiveInvalidateIsCalledByAjaxCaches();
      }

      /// <summary>
      /// Removing a referer can likewise turn the answer from true to false, hence the same
      /// invalidation after the base call.
      /// </summary>
      internal override void OnAfterRefererRemoved(IReferer referer) {
        base.OnAfterRefererRemoved(referer);
        RecursiveInvalidateIsCalledByAjaxCaches();
      }
      #endregion /* Custom API */
    }

    /// <summary>
    /// Represents a set of screen preparations.
    /// </summary>
    public sealed partial class WebPreparation : AbstractScreenPreparationFlow, BridaNia.Model.UI.Web.IPreparation {
      /// <summary>
      /// Inside this method the type parameter is named Type, so typeof(Type) is the type argument
      /// and not System.Type. Matching uses exact type equality, not assignability. Each recognised
      /// type yields one to two collections and stops. For example, AbstractNode yields both node
      /// collections, Assign yields only the hidden-node collection, and QueueBulkSMS yields only
      /// the shown-node collection. Being an iterator, none of this runs until the result is
      /// enumerated.
      /// </summary>
      [System.Diagnostics.DebuggerNonUserCode]
      public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
        if (typeof(Type) == typeof(AbstractNode)) {
          yield return NodesShownInESpaceTreeCollectionMetadata;
          yield return NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDestination)) {
          yield return NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget)) {
          yield return NodesShownInESpaceTreeCollectionMetadata;
          yield return NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer)) {
          yield return NodesShownInESpaceTreeCollectionMetadata;
          yield return NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider)) {
          yield return NodesShownInESpaceTreeCollectionMetadata;
          yield return NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        // Intermediate objects live only in the metadata collection, never in either node
        // collection.
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
          yield return MetadataCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference)) {
          yield return NodesShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName)) {
          yield return NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking)) {
          yield return NodesShownInESpaceTreeCollectionMetadata;
          yield return NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty)) {
          yield return NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithLicensedCache)) {
          yield return NodesShownInESpaceTreeCollectionMetadata;
          yield return NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata)) {
          yield return NodesShownInESpaceTreeCollectionMetadata;
          yield return NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName)) {
          yield return NodesShownInESpaceTreeCollectionMetadata;
          yield return NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty)) {
          yield return NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableLabel)) {
          yield return NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName)) {
          yield return NodesShownInESpaceTreeCollectionMetadata;
          yield return NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName)) {
          yield return NodesShownInESpaceTreeCollectionMetadata;
          yield return NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRefreshQueryTarget)) {
          yield return NodesShownInESpaceTreeCollectionMetadata;
          yield return NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITestableObject)) {
          yield return NodesShownInESpaceTreeCollectionMetadata;
          yield return NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot)) {
          yield return NodesShownInESpaceTreeCollectionMetadata;
          yield return NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITypeSuggestionsProvider)) {
          yield return NodesShownInESpaceTreeCollectionMetadata;
          yield return NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable)) {
          yield return NodesShownInESpaceTreeCollectionMetadata;
          yield return NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        // Content node types are looked up only among nodes shown in the tree.
        if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractContentNode)) {
          yield return NodesShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractDataSet)) {
          yield return NodesShownInESpaceTreeCollectionMetadata;
          yield return NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractExecuteAction)) {
          yield return NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractGoToDestinationNode)) {
          yield return NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractQuery)) {
          yield return NodesShownInESpaceTreeCollectionMetadata;
          yield return NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractSMSContentNode)) {
          yield return NodesShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractWebContentNode)) {
          yield return NodesShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode)) {
          yield return NodesShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AdvancedQuery)) {
          yield return NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.Assign)) {
          yield return NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.Comment)) {
          yield return NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.DataSet)) {
          yield return NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.Download)) {
          yield return NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.End)) {
          yield return NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.ErrorHandler)) {
          yield return NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.ExcelToRecordList)) {
          yield return NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.ForEach)) {
          yield return NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.If)) {
          yield return NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.JSONDeserialize)) {
          yield return NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.JSONSerialize)) {
          yield return NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.QueueBulkSMS)) {
          yield return NodesShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.QueueInteractiveSMS)) {
          yield return NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.RaiseError)) {
          yield return NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.RecordListToExcel)) {
          yield return NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.SimpleQuery)) {
          yield return NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.Start)) {
          yield return NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.Switch)) {
          yield return NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.WebDestination)) {
          yield return NodesNotShownInESpaceTreeCollectionMetadata;
          yield break;
        }
        // Reached only when no check above matched the type argument; the sequence then yields
        // nothing, and this call runs during enumeration.
        CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
      }
      /// <summary>
      /// Yields four collections in a fixed order: text resources, shown nodes, hidden nodes, then
      /// metadata.
      /// </summary>
      public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> ChildCollections {
        get {
          yield return TextResourcesCollectionMetadata;
          yield return NodesShownInESpaceTreeCollectionMetadata;
          yield return NodesNotShownInESpaceTreeCollectionMetadata;
          yield return MetadataCollectionMetadata;
        }
      }

      /// <summary>
      /// The content node is cast to IParent&lt;WebPreparation&gt; and handed to the next
      /// constructor, so the cast throws if the node does not implement that interface.
      /// </summary>
      public WebPreparation(ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode parent) : this((IParent<WebPreparation>)parent) {
      }

      /// <summary>
      /// The base constructor receives the parent as an AbstractObject. OnAfterInit then runs under
      /// the write lock, and finally releases the lock even if initialisation throws.
      /// </summary>
      public WebPreparation(IParent<WebPreparation> parent) : base(((ServiceStudio.Model.Interfaces.IObject)parent).AsAbstractObject) {
        EnterWriteLock();
        try {
          OnAfterInit();
        }
        finally {
          ExitWriteLock();
        }
      }

      /// <summary>
      /// Takes only a key: no parent is attached and OnAfterInit is not run.
      /// </summary>
      private WebPreparation(ObjectKey key) : base(key) {
      }

      [ModelAPIConstructor]
      internal WebPreparation(IParent<WebPreparation> parent, ObjectKey key) : base(((ServiceStudio.Model.Interfaces.IObject)parent).AsAbstractObject, key) {
        EnterWriteLock();
        try {
          OnAfterInit();
        }
        finally {
          ExitWriteLock();
        }
      }

      /// <summary>
      /// Builds the object from an undo reader; OnAfterInit is not run on this path.
      /// </summary>
      public WebPreparation(IUndoDeserializer reader) : base(reader) {
      }

      public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) {
        // A new scope entry is created on every call, bound to the given parent entry and context.
        return new WebPreparationScopeEntry(parent, context, this);
      }

      protected override ScopeCache CreateTopLevelScopeEntriesCache() {
        // Supplies the preparation-specific cache type used for this object's top-level scope
        // entries.
        return new WebPreparationScopeCache(this);
      }

      private System.Collections.Generic.IEnumerable<AbstractMetadata> sbm() {
        return Metadata;
      }
    }
    }
}

#pragma warning restore 1591
