/*
 * Describes the child collections of a web screen node: which collections exist, which ones may
 * directly hold a given type, which child kinds each accepts, how each is fetched, rebuilt during
 * load and tested for emptiness. The Permissions collection and the TitleExpression slot are
 * handled here, and every other collection index is passed to the base class, so these overrides
 * work as a chain. Type lookups compare the requested type exactly against a fixed table.
 * Permission changes made through the property setter are recorded before the field is replaced.
 * Loading rebuilds the Permissions collection at the requested capacity and keeps any items it
 * already held.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using C5;
using JetBrains.Annotations;
using BridaNia.Internal.Db;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using BridaNia.Model.Internal;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Mobile;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Commands;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.Serialization;
using ServiceStudio.Expressions;
using ServiceStudio.PluginAPI.Model.UI;
using IInputParameter = ServiceStudio.Model.Interfaces.IInputParameter;
using IParameter = ServiceStudio.Model.Interfaces.IParameter;
using IPlaceholderWidget = ServiceStudio.Model.Interfaces.IPlaceholderWidget;
using IWidget = ServiceStudio.Model.Interfaces.IWidget;

#pragma warning disable 162
namespace ServiceStudio.Model {
  public static partial class NRNodes {
    public sealed partial class WebScreen : AbstractWebInteractiveContentNode, IScreenFlowNode, IScreen, IPasteTarget, ServiceStudio.Model.Interfaces.IWebScreen, INodeWithFlowInNameUsedInReference, IWebDestination, IWebDestinationWithUrl, IWebScreenWithCustomURL, BridaNia.Model.UI.Mobile.IMobileScreen, IDestinationWithUrl, INodeWithPermissions {
      /// <summary>
      /// The getter returns the backing field as it is. Only this class can replace the collection,
      /// and it must do so through the setter so that the change is recorded.
      /// </summary>
      public ISSCollection<Permission> Permissions {
        get { return _permissions; }
        private set {
          // Assigning the same reference again records nothing and changes nothing.
          if (_permissions != value) {
            // This runs while _permissions still holds the old collection, so anything the change
            // operation reads through the getter delegate at this point sees the prior value.
            // Swapping this line with the assignment below would capture the new value instead.
            Operations.CreateChangeField(this, _permissionsGetter, _permissionsSetter);
            _permissions = value;
          }
        }
      }
      /// <summary>
      /// The debugger steps over this method, because it is only a long table of type checks.
      /// </summary>
      [System.Diagnostics.DebuggerNonUserCode]
      public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
        // AbstractNode maps only to the screen data sets, not to every collection that holds
        // nodes.
        if (typeof(Type) == typeof(AbstractNode)) {
          yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata; yield break;
        }
        if (typeof(Type) == typeof(AbstractStyleSheet)) {
          yield return AbstractWebContentNode.StyleSheetCollectionMetadata; yield break;
        }
        // Variables can sit directly in two places: local variables and input parameters.
        if (typeof(Type) == typeof(AbstractVariable)) {
          yield return AbstractContentNode.LocalVariablesCollectionMetadata;
          yield return AbstractWebInteractiveContentNode.InputParametersCollectionMetadata; yield break;
        }
        if (typeof(Type) == typeof(AbstractWidget)) {
          yield return AbstractWebContentNode.WidgetsCollectionMetadata; yield break;
        }
        // Screen action flows live in two collections, data actions and client actions, and they
        // are always yielded in that order.
        if (typeof(Type) == typeof(Flows.AbstractScreenActionFlow)) {
          yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
          yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata; yield break;
        }
        // Same pair as the screen action flow branch, yielded in the same order.
        if (typeof(Type) == typeof(IAction)) {
          yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
          yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata; yield break;
        }
        if (typeof(Type) == typeof(IClientPlaceholderWidget)) {
          yield return AbstractWebContentNode.WidgetsCollectionMetadata; yield break;
        }
        if (typeof(Type) == typeof(IClientSideDestination)) {
          yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata; yield break;
        }
        if (typeof(Type) == typeof(ICustomEventsConsumer)) {
          yield return AbstractWebContentNode.WidgetsCollectionMetadata; yield break;
        }
        if (typeof(Type) == typeof(ICustomObject)) {
          yield return AbstractWebContentNode.WidgetsCollectionMetadata; yield break;
        }
        // Destinations come from screen data sets and client actions, but not from data actions.
        if (typeof(Type) == typeof(IDestination)) {
          yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
          yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata; yield break;
        }
        if (typeof(Type) == typeof(IDownloadAndOpenTarget)) {
          yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
          yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
          yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata; yield break;
        }
        if (typeof(Type) == typeof(IExecutableWebDestination)) {
          yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata; yield break;
        }
        if (typeof(Type) == typeof(IExecutableWebDestinationWithNoOutputs)) {
          yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata; yield break;
        }
        if (typeof(Type) == typeof(IExecuteActionTarget)) {
          yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata; yield break;
        }
        if (typeof(Type) == typeof(IHtmlElementWidget)) {
          yield return AbstractWebContentNode.WidgetsCollectionMetadata; yield break;
        }
        if (typeof(Type) == typeof(IIfWidget)) {
          yield return AbstractWebContentNode.WidgetsCollectionMetadata; yield break;
        }
        if (typeof(Type) == typeof(IInputOrOutputParameter)) {
          yield return AbstractWebInteractiveContentNode.InputParametersCollectionMetadata; yield break;
        }
        if (typeof(Type) == typeof(IInputParameter)) {
          yield return AbstractWebInteractiveContentNode.InputParametersCollectionMetadata; yield break;
        }
        // Consumers of input parameters are widgets and the four lifecycle event collections, not
        // the input parameters collection itself.
        if (typeof(Type) == typeof(IInputParametersConsumer)) {
          yield return AbstractWebContentNode.WidgetsCollectionMetadata;
          yield return AbstractWebInteractiveContentNode.OnInitializeCollectionMetadata;
          yield return AbstractWebInteractiveContentNode.OnReadyCollectionMetadata;
          yield return AbstractWebInteractiveContentNode.OnRenderCollectionMetadata;
          yield return AbstractWebInteractiveContentNode.OnDestroyCollectionMetadata; yield break;
        }
        if (typeof(Type) == typeof(IInputParametersProvider)) {
          yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
          yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
          yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata; yield break;
        }
        // This is one of only two branches that yield PermissionsCollectionMetadata. The other is
        // IObjectWithMetadata.
        if (typeof(Type) == typeof(IIntermediateObject)) {
          yield return AbstractContentNode.MetadataCollectionMetadata;
          yield return AbstractWebContentNode.StyleSheetCollectionMetadata;
          yield return AbstractWebInteractiveContentNode.OnInitializeCollectionMetadata;
          yield return AbstractWebInteractiveContentNode.OnReadyCollectionMetadata;
          yield return AbstractWebInteractiveContentNode.OnRenderCollectionMetadata;
          yield return AbstractWebInteractiveContentNode.OnDestroyCollectionMetadata;
          yield return AbstractWebInteractiveContentNode.ScriptDependenciesCollectionMetadata;
          yield return PermissionsCollectionMetadata; yield break;
        }
        if (typeof(Type) == typeof(IIntermediateObjectWithCommands)) {
          yield return AbstractWebInteractiveContentNode.OnInitializeCollectionMetadata;
          yield return AbstractWebInteractiveContentNode.OnReadyCollectionMetadata;
          yield return AbstractWebInteractiveContentNode.OnRenderCollectionMetadata;
          yield return AbstractWebInteractiveContentNode.OnDestroyCollectionMetadata; yield break;
        }
        if (typeof(Type) == typeof(INodeWithFlowInNameUsedInReference)) {
          yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata; yield break;
        }
        if (typeof(Type) == typeof(IObjectWithCalculatedName)) {
          yield return AbstractWebContentNode.WidgetsCollectionMetadata; yield break;
        }
        // Change-tracked children are the named, typed members: variables, style sheets,
        // parameters, data sets and both action kinds. Widgets and events are not included.
        if (typeof(Type) == typeof(IObjectWithChangeTracking)) {
          yield return AbstractContentNode.LocalVariablesCollectionMetadata;
          yield return AbstractWebContentNode.StyleSheetCollectionMetadata;
          yield return AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
          yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
          yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
          yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata; yield break;
        }
        if (typeof(Type) == typeof(IObjectWithDefaultValue)) {
          yield return AbstractContentNode.LocalVariablesCollectionMetadata;
          yield return AbstractWebInteractiveContentNode.InputParametersCollectionMetadata; yield break;
        }
        if (typeof(Type) == typeof(IObjectWithDestinationProperty)) {
          yield return AbstractWebInteractiveContentNode.OnInitializeCollectionMetadata;
          yield return AbstractWebInteractiveContentNode.OnReadyCollectionMetadata;
          yield return AbstractWebInteractiveContentNode.OnRenderCollectionMetadata;
          yield return AbstractWebInteractiveContentNode.OnDestroyCollectionMetadata;
          yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata; yield break;
        }
        if (typeof(Type) == typeof(IObjectWithLicensedCache)) {
          yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata; yield break;
        }
        // This is the widest branch, with fourteen collections. It is the only one besides
        // Links.Navigation that yields LinksCollectionMetadata.
        if (typeof(Type) == typeof(IObjectWithMetadata)) {
          yield return LinksCollectionMetadata;
          yield return AbstractContentNode.LocalVariablesCollectionMetadata;
          yield return AbstractWebContentNode.StyleSheetCollectionMetadata;
          yield return AbstractWebContentNode.WidgetsCollectionMetadata;
          yield return AbstractWebInteractiveContentNode.OnInitializeCollectionMetadata;
          yield return AbstractWebInteractiveContentNode.OnReadyCollectionMetadata;
          yield return AbstractWebInteractiveContentNode.OnRenderCollectionMetadata;
          yield return AbstractWebInteractiveContentNode.OnDestroyCollectionMetadata;
          yield return AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
          yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
          yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
          yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
          yield return AbstractWebInteractiveContentNode.ScriptDependenciesCollectionMetadata;
          yield return PermissionsCollectionMetadata; yield break;
        }
        if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName)) {
          yield return AbstractContentNode.LocalVariablesCollectionMetadata;
          yield return AbstractWebContentNode.WidgetsCollectionMetadata;
          yield return AbstractWebInteractiveContentNode.OnInitializeCollectionMetadata;
          yield return AbstractWebInteractiveContentNode.OnReadyCollectionMetadata;
          yield return AbstractWebInteractiveContentNode.OnRenderCollectionMetadata;
          yield return AbstractWebInteractiveContentNode.OnDestroyCollectionMetadata;
          yield return AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
          yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
          yield return AbstractWebInteractiveContentNode.ScriptDependenciesCollectionMetadata; yield break;
        }
        if (typeof(Type) == typeof(IObjectWithTypeProperty)) {
          yield return AbstractContentNode.LocalVariablesCollectionMetadata;
          yield return AbstractWebInteractiveContentNode.InputParametersCollectionMetadata; yield break;
        }
        if (typeof(Type) == typeof(IObjectWithWritableName)) {
          yield return AbstractContentNode.LocalVariablesCollectionMetadata;
          yield return AbstractWebContentNode.WidgetsCollectionMetadata;
          yield return AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
          yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
          yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
          yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata; yield break;
        }
        if (typeof(Type) == typeof(IParameter)) {
          yield return AbstractWebInteractiveContentNode.InputParametersCollectionMetadata; yield break;
        }
        if (typeof(Type) == typeof(IPlaceholderWidget)) {
          yield return AbstractWebContentNode.WidgetsCollectionMetadata; yield break;
        }
        if (typeof(Type) == typeof(IReferableWidget)) {
          yield return AbstractWebContentNode.WidgetsCollectionMetadata; yield break;
        }
        // Yields the same six collections as IObjectWithWritableName, in the same order.
        if (typeof(Type) == typeof(IReferedByName)) {
          yield return AbstractContentNode.LocalVariablesCollectionMetadata;
          yield return AbstractWebContentNode.WidgetsCollectionMetadata;
          yield return AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
          yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
          yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
          yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata; yield break;
        }
        // Referenceable elements cover style sheets, widgets, input parameters and script
        // dependencies. Local variables and data sets are left out.
        if (typeof(Type) == typeof(IReferenceableElement)) {
          yield return AbstractWebContentNode.StyleSheetCollectionMetadata;
          yield return AbstractWebContentNode.WidgetsCollectionMetadata;
          yield return AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
          yield return AbstractWebInteractiveContentNode.ScriptDependenciesCollectionMetadata; yield break;
        }
        if (typeof(Type) == typeof(IRefreshQueryTarget)) {
          yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
          yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata; yield break;
        }
        if (typeof(Type) == typeof(ITestableObject)) {
          yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata; yield break;
        }
        if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot)) {
          yield return AbstractContentNode.LocalVariablesCollectionMetadata;
          yield return AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
          yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata; yield break;
        }
        if (typeof(Type) == typeof(ITypeSuggestionsProvider)) {
          yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata; yield break;
        }
        if (typeof(Type) == typeof(IViewDataSourceWithDataFetchStatus)) {
          yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
          yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata; yield break;
        }
        // Like IReferedByName, but without client actions.
        if (typeof(Type) == typeof(IWatchable)) {
          yield return AbstractContentNode.LocalVariablesCollectionMetadata;
          yield return AbstractWebContentNode.WidgetsCollectionMetadata;
          yield return AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
          yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
          yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata; yield break;
        }
        if (typeof(Type) == typeof(IWebBlockInstanceWidget)) {
          yield return AbstractWebContentNode.WidgetsCollectionMetadata; yield break;
        }
        if (typeof(Type) == typeof(IWebDestination)) {
          yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata; yield break;
        }
        if (typeof(Type) == typeof(IWidget)) {
          yield return AbstractWebContentNode.WidgetsCollectionMetadata; yield break;
        }
        // LinksCollectionMetadata is unqualified, so it is resolved on this class or an inherited
        // member rather than on the abstract content node classes.
        if (typeof(Type) == typeof(Links.Navigation)) {
          yield return LinksCollectionMetadata; yield break;
        }
        // Each of the abstract node types in the Nodes namespace maps only to the screen data sets
        // collection.
        if (typeof(Type) == typeof(Nodes.AbstractContentNode)) {
          yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata; yield break;
        }
        if (typeof(Type) == typeof(Nodes.AbstractDataSet)) {
          yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata; yield break;
        }
        if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode)) {
          yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata; yield break;
        }
        if (typeof(Type) == typeof(Nodes.AbstractQuery)) {
          yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata; yield break;
        }
        if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode)) {
          yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata; yield break;
        }
        if (typeof(Type) == typeof(Nodes.AbstractWebContentNode)) {
          yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata; yield break;
        }
        if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode)) {
          yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata; yield break;
        }
        // Both event base types map to the four lifecycle collections in the same fixed order:
        // initialize, ready, render, destroy.
        if (typeof(Type) == typeof(NREvents.AbstractClientSideEvent)) {
          yield return AbstractWebInteractiveContentNode.OnInitializeCollectionMetadata;
          yield return AbstractWebInteractiveContentNode.OnReadyCollectionMetadata;
          yield return AbstractWebInteractiveContentNode.OnRenderCollectionMetadata;
          yield return AbstractWebInteractiveContentNode.OnDestroyCollectionMetadata; yield break;
        }
        if (typeof(Type) == typeof(NREvents.AbstractLifecycleEvent)) {
          yield return AbstractWebInteractiveContentNode.OnInitializeCollectionMetadata;
          yield return AbstractWebInteractiveContentNode.OnReadyCollectionMetadata;
          yield return AbstractWebInteractiveContentNode.OnRenderCollectionMetadata;
          yield return AbstractWebInteractiveContentNode.OnDestroyCollectionMetadata; yield break;
        }
        if (typeof(Type) == typeof(NRFlows.ClientScreenActionFlow)) {
          yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata; yield break;
        }
        if (typeof(Type) == typeof(NRFlows.DataScreenActionFlow)) {
          yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata; yield break;
        }
        // The concrete data set type resolves the same way as its abstract bases.
        if (typeof(Type) == typeof(NRNodes.WebScreenDataSet)) {
          yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata; yield break;
        }
        if (typeof(Type) == typeof(NRWebWidgets.CustomWidget)) {
          yield return AbstractWebContentNode.WidgetsCollectionMetadata; yield break;
        }
        if (typeof(Type) == typeof(Variables.AbstractInputParameter)) {
          yield return AbstractWebInteractiveContentNode.InputParametersCollectionMetadata; yield break;
        }
        if (typeof(Type) == typeof(WebStyleSheet)) {
          yield return AbstractWebContentNode.StyleSheetCollectionMetadata; yield break;
        }
        // Reached only when no branch matched. The enumeration then yields nothing, and the type
        // is passed to this check instead.
        CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
      }
      /// <summary>
      /// Lists all seventeen collections in a fixed order, starting with text resources and
      /// permissions. TextResources and TitleExpression appear here but in no branch of the type
      /// table above, so no type lookup yields them.
      /// </summary>
      public sealed override IEnumerable<CollectionMetadata> ChildCollections {
        get {
          yield return TextResourcesCollectionMetadata;
          yield return PermissionsCollectionMetadata;
          yield return AbstractWebInteractiveContentNode.OnInitializeCollectionMetadata;
          yield return AbstractWebInteractiveContentNode.OnReadyCollectionMetadata;
          yield return AbstractWebInteractiveContentNode.OnRenderCollectionMetadata;
          yield return AbstractWebInteractiveContentNode.OnDestroyCollectionMetadata;
          yield return AbstractWebInteractiveContentNode.InputParametersCollectionMetadata;
          yield return AbstractWebInteractiveContentNode.ScreenDataSetsCollectionMetadata;
          yield return AbstractWebInteractiveContentNode.DataActionsCollectionMetadata;
          yield return AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata;
          yield return AbstractWebInteractiveContentNode.ScriptDependenciesCollectionMetadata;
          yield return AbstractWebContentNode.StyleSheetCollectionMetadata;
          yield return AbstractWebContentNode.WidgetsCollectionMetadata;
          yield return AbstractContentNode.LocalVariablesCollectionMetadata;
          yield return AbstractContentNode.MetadataCollectionMetadata;
          yield return LinksCollectionMetadata;
          yield return TitleExpressionCollectionMetadata;
        }
      }
      
      /// <summary>
      /// Permissions accept only the single Permission kind instance, compared by reference. The
      /// title slot accepts any expression kind. In both cases the kind must also allow itself in
      /// this screen. All other indices are decided by the base class.
      /// </summary>
      public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind) {
        if (collectionIndex == PermissionsCollectionMetadata.Index) { return ReferenceEquals(childKind,Permission.Kind.Instance) && childKind.IsAllowedIn(this); }
        // The title slot is identified by its property descriptor's index, not by a
        // CollectionMetadata entry like Permissions.
        if (collectionIndex == TitleExpressionPropertyDescriptor.CollectionIndex) { return childKind is AbstractExpressionKind && childKind.IsAllowedIn(this); }
        return base.AcceptsKindInCollection(collectionIndex, childKind);
      }
      /// <summary>
      /// skipUnloadedObjects has no effect on the two local cases. It is only forwarded to the base
      /// class.
      /// </summary>
      protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects) {
        if (collectionIndex == PermissionsCollectionMetadata.Index) { return _permissions; }
        // The single title expression is wrapped as a sequence, so callers can treat the slot like
        // any other child collection.
        if (collectionIndex == TitleExpressionPropertyDescriptor.CollectionIndex) { return TitleExpression.ToSSSequence(); }
        return base.TryGetChildCollection(collectionIndex,skipUnloadedObjects);
      }
      /// <summary>
      /// Called while loading, with the number of items about to be read for this collection. Only
      /// the Permissions index is handled here; everything else goes to the base class.
      /// </summary>
      internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity) {
        // Checks the state before rebuilding. With the feature flag off, the existing collection
        // must be read-only. With it on, it may also be writable when the index may contain system
        // objects.
        if (collectionIndex == PermissionsCollectionMetadata.Index) { global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly ? _permissions.IsReadOnly : _permissions.IsReadOnly || collectionIndex.MayContainSystemObjects());
          // Nothing is held yet, so a fresh collection sized to the incoming count replaces the
          // current one.
          if (Collections.IsEmpty(_permissions)) {
            _permissions = Collections.CreateSSCollection<Permission>(this, PermissionsCollectionMetadata, capacity);
            return;
          }
          // Any items already present must all come from the system structure. Only those are
          // carried over into the rebuilt collection.
          global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_permissions.All(x => x.FromSystemStructure));
          var heldCollection = _permissions;
          // Sized for both the existing and the incoming items. For example, two held permissions
          // and a load capacity of three give a new collection of capacity five. The held items
          // are copied in before this method returns.
          _permissions = Collections.CreateSSCollection<Permission>(this, PermissionsCollectionMetadata, capacity + heldCollection.Count);
          _permissions.AddAll(heldCollection);
          return;
        }
        // Indices other than Permissions are initialized by the base class.
        base.InitializeCollectionDuringLoad(collectionIndex, capacity);
      }
      /// <summary>
      /// Permissions is empty when the collection has no items. The title slot is empty only when
      /// TitleExpression is null. Other indices are decided by the base class.
      /// </summary>
      public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex) {
        if (collectionIndex == PermissionsCollectionMetadata.Index) { return Collections.IsEmpty(Permissions); }
        if (collectionIndex == TitleExpressionPropertyDescriptor.CollectionIndex) { return TitleExpression == null; }
        return base.ChildCollectionIsEmpty(collectionIndex);
      }
    }
  }
}
