/*
 * Models a Link widget: a submit widget that owns an ordered sequence of child top-level widgets,
 * at most one LinkOnClick event object and an optional Title text expression. The static
 * constructor builds raw field getter and setter delegates for undo, and the CollectionMetadata
 * objects that every collection lookup returns. Children enter and leave through the two IParent
 * implementations. Each one wraps its mutation in OwnerESpace.DoModelChangeAffectingScopeCaches
 * and then raises OnCollectionUpdate and the OnAfterChild hooks. Constructors that take a parent
 * run OnAfterInit under the write lock, which constructs a LinkOnClick for this link; the
 * constructor that takes only a key skips that step.
 */
#nullable enable

using Collections = global::ServiceStudio.Model.Collections;

namespace ServiceStudio.Model;

#region Associated references

using global::System;
using global::System.Linq;
using global::System.Diagnostics;
using global::System.Collections.Generic;

using CrashAPI;
using C5;
using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using global::ServiceStudio.Model;
using global::ServiceStudio.Model.Interfaces;
using global::ServiceStudio.Serialization;
using global::ServiceStudio.Model.PropertyDescriptors;
using global::BridaNia.Model.Plugins;
using global::ServiceStudio.PluginAPI.Model.UI.Legacy;
using System.ComponentModel;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using static ServiceStudio.Model.Nodes;
using DebugExtensions = BridaNia.RuntimeCommon.DebugExtensions;
using PropertyType = BridaNia.MetaModel.Enumerations.PropertyType;
using TypeKind = BridaNia.RuntimeCommon.TypeKind;


# endregion

public static partial class WebWidgets
{
  public  sealed  partial  class Link : WebWidgets.AbstractSubmitWidget, BridaNia.Model.UI.IWidget, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.UI.Web.Widgets.IWebWidget, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, BridaNia.Model.UI.Web.Widgets.ILinkWidget, BridaNia.Model.UI.Web.Widgets.ILinkWidgetSignature, ServiceStudio.Model.Interfaces.ITopLevelWebWidgetParent, ServiceStudio.Model.Interfaces.ITopLevelWidgetParent, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.ILinkWidget, ServiceStudio.Model.Interfaces.IHtmlElementWidget, ServiceStudio.Model.Interfaces.IWidget, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.HtmlModel.IHtmlElement, ServiceStudio.Model.Interfaces.INonReferenceLinkWidget, ServiceStudio.Model.Interfaces.INonReferenceSubmitWidget, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.ILink, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractSubmitWidget, ServiceStudio.Model.Interfaces.ILegacyWidgetWithFormatting, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidgetWithParentEditRecord, ServiceStudio.Model.Interfaces.IWidgetWithVisibility, ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties, ServiceStudio.Model.Interfaces.IWidgetWithParentEditRecord, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidget, ServiceStudio.Model.Interfaces.IAbstractServerWebWidget, ServiceStudio.Model.Interfaces.IServerWidget, ServiceStudio.Model.Interfaces.IAbstractWebWidget, ServiceStudio.PluginAPI.Model.UI.Legacy.ILink, ServiceStudio.PluginAPI.Model.IReferenceableObject, ServiceStudio.PluginAPI.Model.IModelObjectWithName, ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets, ServiceStudio.Model.Interfaces.IParent<WebWidgetEvents.LinkOnClick>, ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractTopLevelWidget>
  {
    // Starts as the shared empty sequence. InitializeCollectionDuringLoad asserts it is still
    // read-only before swapping it for a real sequence, and AddChild passes it through
    // Collections.Initialize before every add.
    private ISSSequence<AbstractTopLevelWidget> _childWidgets = Collections.EmptySequence<AbstractTopLevelWidget>();
    // Null when the link has no title. ChildCollectionIsEmpty and TryGetChildCollection both read
    // a null here as an empty Title collection.
    private ServiceStudio.Expressions.AbstractExpression _title;
    // Single-valued child slot rather than a sequence. A null value means no event is attached,
    // and AddChild and RemoveChild assert on that state before changing it.
    private WebWidgetEvents.LinkOnClick _onClick;
    // These six delegates read and write the raw backing fields directly. They are handed to
    // Undo.Operations.CreateChangeField so an undo record can capture and restore a field without
    // going through the property setters.
    private static readonly Func<Link, ISSSequence<AbstractTopLevelWidget>> _childWidgetsGetter;
    private static readonly Func<Link, WebWidgetEvents.LinkOnClick> _onClickGetter;
    private static readonly Func<Link, Expressions.AbstractExpression> _titleGetter;
    private static readonly Action<Link, ISSSequence<AbstractTopLevelWidget>> _childWidgetsSetter;
    private static readonly Action<Link, WebWidgetEvents.LinkOnClick> _onClickSetter;
    private static readonly Action<Link, Expressions.AbstractExpression> _titleSetter;
    // Metadata for the Title expression slot. ChildCollections, Expressions and
    // GetExpressionCollectionId all return this same instance, so identity comparisons against it
    // stay valid.
    public static readonly CollectionMetadata TitleCollectionMetadata;
    // Declared with new because it hides an inherited member of the same name. Every ChildWidgets
    // lookup in this class resolves to this instance.
    public new static readonly CollectionMetadata ChildWidgetsCollectionMetadata;
    public static readonly CollectionMetadata OnClickCollectionMetadata;
    // Descriptor that ties Title to CollectionIndex.Title. The collection-index switches compare
    // against TitlePropertyDescriptor.CollectionIndex, and the expression methods compare
    // descriptors by equality.
    public static readonly ExpressionPropertyDescriptor<WebWidgets.Link> TitlePropertyDescriptor;
    // Local aliases used by the index switches in AcceptsKindInCollection, TryGetChildCollection,
    // InitializeCollectionDuringLoad, ChildCollectionIsEmpty and MergeSequencesOrder.
    private const CollectionIndex ChildWidgetsIndex = CollectionIndex.ChildWidgets;
    private const CollectionIndex OnClickIndex = CollectionIndex.OnClick;
    // Maps a requested type to the collections of this link that may hold objects of that type as
    // direct children. Each branch tests exact type equality, so a subtype that is not listed
    // falls through to the final else. For example, Type = IInputParametersConsumer yields
    // ChildWidgets and then OnClick, while Type = AbstractWidget yields only ChildWidgets.
    [DebuggerNonUserCode]
    public sealed override global::System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
    {
      // The comparison is typeof(Type) == typeof(X), not an assignability check. The order of the
      // branches therefore does not affect the result; only an exact match picks a branch.
      if (typeof(Type) == typeof(AbstractWidget)) // AbstractWidget
      {
          yield return ChildWidgetsCollectionMetadata;
      }
      else if (typeof(Type) == typeof(ExtendedProperty)) // ExtendedProperty
      {
          yield return ExtendedPropertiesCollectionMetadata;
      }
      else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IAjaxRefreshTarget)) // IAjaxRefreshTarget
      {
          yield return ChildWidgetsCollectionMetadata;
      }
      else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.ICustomEventsConsumer)) // ICustomEventsConsumer
      {
          yield return ChildWidgetsCollectionMetadata;
      }
      else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IHtmlElementWidget)) // IHtmlElementWidget
      {
          yield return ChildWidgetsCollectionMetadata;
      }
      else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IInlineExpressionWidget)) // IInlineExpressionWidget
      {
          yield return ChildWidgetsCollectionMetadata;
      }
      else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IInputParametersConsumer)) // IInputParametersConsumer
      {
          // Two collections are yielded here, so callers must enumerate the whole result rather
          // than take the first element.
          yield return ChildWidgetsCollectionMetadata;
          yield return OnClickCollectionMetadata;
      }
      else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IIntermediateObject)) // IIntermediateObject
      {
          // This branch and IObjectWithMetadata are the only ones that yield more than two
          // collections. Only this branch includes the Metadata collection, while
          // IObjectWithMetadata yields ExtendedProperties, ChildWidgets and OnClick.
          yield return MetadataCollectionMetadata;
          yield return ExtendedPropertiesCollectionMetadata;
          yield return OnClickCollectionMetadata;
      }
      else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IIntermediateObjectWithCommands)) // IIntermediateObjectWithCommands
      {
          // Only the OnClick collection can directly contain this type, because the event object
          // is the sole child outside ChildWidgets and ExtendedProperties that this switch lists.
          yield return OnClickCollectionMetadata;
      }
      else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectThatMayContainJavaScript)) // IObjectThatMayContainJavaScript
      {
          yield return ExtendedPropertiesCollectionMetadata;
          yield return ChildWidgetsCollectionMetadata;
      }
      else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithCalculatedName)) // IObjectWithCalculatedName
      {
          yield return ChildWidgetsCollectionMetadata;
      }
      else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty)) // IObjectWithDestinationProperty
      {
          yield return OnClickCollectionMetadata;
      }
      else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithMetadata)) // IObjectWithMetadata
      {
          yield return ExtendedPropertiesCollectionMetadata;
          yield return ChildWidgetsCollectionMetadata;
          yield return OnClickCollectionMetadata;
      }
      else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName)) // IObjectWithPropertiesReferedByName
      {
          yield return ChildWidgetsCollectionMetadata;
          yield return OnClickCollectionMetadata;
      }
      else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithWritableName)) // IObjectWithWritableName
      {
          yield return ChildWidgetsCollectionMetadata;
      }
      else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IReferableWidget)) // IReferableWidget
      {
          yield return ChildWidgetsCollectionMetadata;
      }
      else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IReferedByName)) // IReferedByName
      {
          yield return ChildWidgetsCollectionMetadata;
      }
      else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IReferenceableElement)) // IReferenceableElement
      {
          yield return ExtendedPropertiesCollectionMetadata;
          yield return ChildWidgetsCollectionMetadata;
      }
      else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IReferenceParametersConsumer)) // IReferenceParametersConsumer
      {
          yield return ChildWidgetsCollectionMetadata;
      }
      else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IServerWebBlockInstanceWidget)) // IServerWebBlockInstanceWidget
      {
          yield return ChildWidgetsCollectionMetadata;
      }
      else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IWatchable)) // IWatchable
      {
          yield return ChildWidgetsCollectionMetadata;
      }
      else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget)) // IWebBlockInstanceWidget
      {
          yield return ChildWidgetsCollectionMetadata;
      }
      else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IWidget)) // IWidget
      {
          yield return ChildWidgetsCollectionMetadata;
      }
      else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IWidgetWithVariables)) // IWidgetWithVariables
      {
          yield return ChildWidgetsCollectionMetadata;
      }
      else if (typeof(Type) == typeof(WebWidgetEvents.AbstractSubmitWidgetOnClickEvent)) // WebWidgetEvents.AbstractSubmitWidgetOnClickEvent
      {
          // The click event base type maps to OnClick alone, matching the single LinkOnClick slot.
          yield return OnClickCollectionMetadata;
      }
      else if (typeof(Type) == typeof(WebWidgets.AbstractWebBlockInstance)) // AbstractWebBlockInstance
      {
          yield return ChildWidgetsCollectionMetadata;
      }
      else if (typeof(Type) == typeof(WebWidgets.Container)) // Container
      {
          yield return ChildWidgetsCollectionMetadata;
      }
      else if (typeof(Type) == typeof(WebWidgets.Image)) // Image
      {
          yield return ChildWidgetsCollectionMetadata;
      }
      else if (typeof(Type) == typeof(WebWidgets.InlineExpression)) // InlineExpression
      {
          yield return ChildWidgetsCollectionMetadata;
      }
      else if (typeof(Type) == typeof(WebWidgets.WebBlockInstance)) // WebBlockInstance
      {
          yield return ChildWidgetsCollectionMetadata;
      }
      else
      {
          // No collection is yielded for an unlisted type. The call only runs the inherited check
          // on the type, and the enumeration then ends empty.
          CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
      }
    }
    // The getter may return the read-only empty sequence until the first add or load. Callers that
    // need to mutate go through AddChild rather than this property.
    public ISSSequence<WebWidgets.AbstractTopLevelWidget> ChildWidgets
    {
      get
      {
        return _childWidgets;
      }
      private set
      {
        // Reference comparison, so assigning the same sequence object again records no undo step.
        // A different sequence with equal contents still counts as a change.
        if (!ReferenceEquals(_childWidgets, value))
        {
          // Must run before the assignment so the undo record captures the old sequence through
          // _childWidgetsGetter. Swapping the two lines would make undo restore the new value.
          Undo.Operations.CreateChangeField<WebWidgets.Link, ISSSequence<WebWidgets.AbstractTopLevelWidget>>(this, _childWidgetsGetter, _childWidgetsSetter);
          _childWidgets = value;
        }
      }
    }
    public WebWidgetEvents.LinkOnClick OnClick
    {
      get
      {
        return _onClick;
      }
      // Private so that OnClick changes only happen inside the IParent<LinkOnClick> methods, which
      // wrap them in scope-cache handling and raise the matching notifications.
      private set
      {
        if (!ReferenceEquals(_onClick, value))
        {
          Undo.Operations.CreateChangeField<WebWidgets.Link, WebWidgetEvents.LinkOnClick>(this, _onClickGetter, _onClickSetter);
          _onClick = value;
        }
      }
    }

    // During a merge, reorders this link's ChildWidgets to follow the order in the matched foreign
    // link. It runs after the base class has merged its own sequences.
    internal override void MergeSequencesOrder()
    {
      base.MergeSequencesOrder();

      // Direct cast: if Match.ForeignObject is not a Link, this throws InvalidCastException
      // instead of skipping the merge.
      var originalWidget = (Link)Match.ForeignObject;

      // Skips the reorder entirely when the merge marks the ChildWidgets collection as a property
      // to leave alone.
      if (!Merge.MergeExtensions.SkipProperty(Match, ChildWidgetsIndex))
      {
        if (ChildWidgets != null)
        {
          // MergeOrderWith returns true only when the order actually changed. Only then is a
          // ChildMoved update raised, so an unchanged order produces no notification.
          if (ChildWidgets.MergeOrderWith(originalWidget.ChildWidgets))
          {
            OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
          }
        }
      }
    }

    // Lists all eight child collections in a fixed order: TextResources, ChildWidgets, OnClick,
    // ExtendedProperties, Metadata, Title, Visible and Enabled. Consumers that walk children in
    // order see them in this sequence.
    public sealed override global::System.Collections.Generic.IEnumerable<CollectionMetadata> ChildCollections
    {
      get
      {
        yield return TextResourcesCollectionMetadata;
        yield return ChildWidgetsCollectionMetadata;
        yield return OnClickCollectionMetadata;
        yield return ExtendedPropertiesCollectionMetadata;
        yield return MetadataCollectionMetadata;
        yield return TitleCollectionMetadata;
        yield return VisibleCollectionMetadata;
        yield return EnabledCollectionMetadata;
      }
    }

    // Decides whether a kind may be placed in the given collection. Each branch requires both the
    // right kind and childKind.IsAllowedIn(this), so a kind of the right class can still be
    // refused by its own rules.
    public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
    {
      if (collectionIndex == ChildWidgetsIndex)
        return childKind is WebWidgets.AbstractTopLevelWidgetKind && childKind.IsAllowedIn(this);
      else if (collectionIndex == OnClickIndex)
        return ReferenceEquals(childKind, WebWidgetEvents.AbstractSubmitWidgetOnClickEventKind<WebWidgetEvents.LinkOnClick.Kind>.Instance) && childKind.IsAllowedIn(this);
      else if (collectionIndex == TitlePropertyDescriptor.CollectionIndex)
        return childKind is ServiceStudio.Expressions.AbstractExpressionKind && childKind.IsAllowedIn(this);
      else
        return base.AcceptsKindInCollection(collectionIndex, childKind);
    }

    // Returns the live ChildWidgets sequence. The single-valued OnClick and Title slots are
    // wrapped with ToSSSequence so that every index gives back a collection. skipUnloadedObjects
    // is only passed on to the base class.
    protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
    {
      if (collectionIndex == ChildWidgetsIndex)
        return _childWidgets;
      else if (collectionIndex == OnClickIndex)
        return _onClick.ToSSSequence();
      else if (collectionIndex == TitlePropertyDescriptor.CollectionIndex)
        return Title.ToSSSequence();
      else
        return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
    }

    // Called during load with the expected child count. It replaces the read-only placeholder with
    // a real sequence owned by this link and bound to ChildWidgetsCollectionMetadata. Indexes
    // other than ChildWidgets are handled by the base class.
    internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
    {
      if (collectionIndex == ChildWidgetsIndex)
      {
        // With the feature flag off, the field must still be read-only at this point. With it on,
        // a non-read-only collection is also tolerated when the index may contain system objects.
        if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) DebugExtensions.MustBeTrue(_childWidgets.IsReadOnly);
        else DebugExtensions.MustBeTrue(_childWidgets.IsReadOnly || collectionIndex.MayContainSystemObjects());

        // The usual load path: nothing has been added yet, so a fresh sequence is sized to the
        // count the loader reported.
        if (_childWidgets.IsEmpty())
        {
          _childWidgets = Collections.CreateSSSequence<WebWidgets.AbstractTopLevelWidget>(this, ChildWidgetsCollectionMetadata, capacity);
        }
        else
        {
          // Any widgets already present must come from system structure. Only those are expected
          // to arrive before the load fills the collection.
          DebugExtensions.MustBeTrue(_childWidgets.All(x => x.FromSystemStructure));

          var oldSequence = _childWidgets;
          // Keeps the existing items at the front and reserves space for the incoming ones. For
          // example, with 2 system widgets and capacity 3, the new sequence is created with
          // capacity 5 and holds the 2 system widgets first.
          _childWidgets = Collections.CreateSSSequence<WebWidgets.AbstractTopLevelWidget>(this, ChildWidgetsCollectionMetadata, capacity + oldSequence.Count);
          _childWidgets.AddAll(oldSequence);
        }
      }
      else
      {
        base.InitializeCollectionDuringLoad(collectionIndex, capacity);
      }
    }

    // Reports emptiness per slot: an empty sequence for ChildWidgets, and a null reference for
    // OnClick and Title.
    public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
    {
      if (collectionIndex == ChildWidgetsIndex)
        return ChildWidgets.IsEmpty();
      else if (collectionIndex == OnClickIndex)
        return OnClick == null;
      else if (collectionIndex == TitlePropertyDescriptor.CollectionIndex)
        return Title == null;
      else
        return base.ChildCollectionIsEmpty(collectionIndex);
    }

    // Appends a top-level widget to ChildWidgets. It first makes sure the sequence is a real,
    // writable one, and then raises OnAfterChildAdded followed by a ChildCreated update.
    void ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractTopLevelWidget>.AddChild(WebWidgets.AbstractTopLevelWidget child, bool isLazyLoading)
    {
      // If this is lazy loading, we don't need to fire the events for deleted and created scope relationships since we are just revealing the existing structure
      OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
      {
        // Assigned through the ChildWidgets setter, so an undo step is recorded only when
        // Collections.Initialize returns a different sequence object than the current one.
        ChildWidgets = Collections.Initialize(ChildWidgets, this, ChildWidgetsCollectionMetadata, null);
        // AndCheckResult verifies the result of Add. Because the metadata has mustBeUnique set, a
        // rejected add surfaces here instead of being silently ignored.
        ChildWidgets.Add(child).AndCheckResult();
      });

      // The hook and the update run outside the scope-cache lambda, so the structural change is
      // complete before listeners are notified.
      OnAfterChildAdded(child);
      OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
    }

    // Removes a widget from ChildWidgets. The index is looked up first so that OnAfterChildRemoved
    // can be told where the child used to be.
    void ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractTopLevelWidget>.RemoveChild(WebWidgets.AbstractTopLevelWidget child)
    {
      // AndCheckResult checks the IndexOf result, so removing a widget that is not in this link
      // fails here before anything is changed.
      int indexInParent = ChildWidgets.IndexOf(child).AndCheckResult();

      // The false argument means removal always goes through the full scope-cache change handling;
      // there is no lazy-loading shortcut as there is for adds.
      OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => ChildWidgets.RemoveAt(indexInParent));

      // The ChildDeleted update is raised before OnAfterChildRemoved, which is the opposite order
      // from AddChild, where the hook runs first.
      OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);

      OnAfterChildRemoved(child, indexInParent);
    }

    // Forwards a change inside a child widget as a ChildUpdated update on ChildWidgets. It passes
    // on the original change metadata and the ignoreChangeTracking flag unchanged.
    void ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractTopLevelWidget>.OnChildUpdate(WebWidgets.AbstractTopLevelWidget child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
    {
      OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
      OnAfterChildUpdated(child);
    }

    CollectionMetadata ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractTopLevelWidget>.GetChildCollectionMetadata(WebWidgets.AbstractTopLevelWidget child)
    {
      return ChildWidgetsCollectionMetadata;
    }

    ISSCollection<WebWidgets.AbstractTopLevelWidget> ServiceStudio.Model.Interfaces.IParent<WebWidgets.AbstractTopLevelWidget>.GetChildCollection(WebWidgets.AbstractTopLevelWidget child)
    {
      return ChildWidgets;
    }

    // Attaches the click event. MustNotBeSet asserts the slot is empty, so a second LinkOnClick
    // cannot replace an existing one.
    void ServiceStudio.Model.Interfaces.IParent<WebWidgetEvents.LinkOnClick>.AddChild(WebWidgetEvents.LinkOnClick child, bool isLazyLoading)
    {
      // If this is lazy loading, we don't need to fire the events for deleted and created scope relationships since we are just revealing the existing structure
      OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
      {
        OnClick.MustNotBeSet();
        // Goes through the OnClick setter, which records an undo step before storing the child.
        OnClick = child;
      });

      OnAfterChildAdded(child);
      OnCollectionUpdate(OnClickCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
    }

    void ServiceStudio.Model.Interfaces.IParent<WebWidgetEvents.LinkOnClick>.RemoveChild(WebWidgetEvents.LinkOnClick child)
    {
      // OnClick is a single slot with no position, so -1 is passed as the removed index.
      int indexInParent = -1;

      OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
      {
        // The slot must be occupied. Clearing it records undo through the setter, just as adding
        // does.
        OnClick.MustBeSet();
        OnClick = null;
      });

      OnCollectionUpdate(OnClickCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);

      OnAfterChildRemoved(child, indexInParent);
    }

    void ServiceStudio.Model.Interfaces.IParent<WebWidgetEvents.LinkOnClick>.OnChildUpdate(WebWidgetEvents.LinkOnClick child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
    {
      OnCollectionUpdate(OnClickCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
      OnAfterChildUpdated(child);
    }

    CollectionMetadata ServiceStudio.Model.Interfaces.IParent<WebWidgetEvents.LinkOnClick>.GetChildCollectionMetadata(WebWidgetEvents.LinkOnClick child)
    {
      return OnClickCollectionMetadata;
    }

    // Wraps the single event, or null, as a sequence so that callers see the same collection shape
    // as for ChildWidgets.
    ISSCollection<WebWidgetEvents.LinkOnClick> ServiceStudio.Model.Interfaces.IParent<WebWidgetEvents.LinkOnClick>.GetChildCollection(WebWidgetEvents.LinkOnClick child)
    {
      return OnClick.ToSSSequence();
    }
    // Maps a kind to its collection: any top-level widget kind goes to ChildWidgets, and only the
    // exact LinkOnClick kind singleton goes to OnClick. All other kinds are resolved by the base
    // class.
    public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
    {
      if (kind is WebWidgets.AbstractTopLevelWidgetKind)
        return ChildWidgetsCollectionMetadata;
      else if (ReferenceEquals(kind, WebWidgetEvents.AbstractSubmitWidgetOnClickEventKind<WebWidgetEvents.LinkOnClick.Kind>.Instance))
        return OnClickCollectionMetadata;
      else
        return base.GetChildCollectionMetadataForKind(kind);
    }
    // Read-only here. The stored expression changes only through the SetTitle overloads and
    // through AddExpression and RemoveExpression.
    public ServiceStudio.Expressions.AbstractExpression Title
    {
      get
      {
        return _title;
      }
    }

    // Builds the Title from text by delegating to AbstractExpression.SetExpression with this link
    // and TitlePropertyDescriptor.
    public void SetTitle(string value)
    {
      ServiceStudio.Expressions.AbstractExpression.SetExpression(this, TitlePropertyDescriptor, value);
    }
    // Title comes first, followed by the inherited Visible and Enabled expression collections.
    public sealed override global::System.Collections.Generic.IEnumerable<CollectionMetadata> Expressions
    {
      get
      {
        yield return TitleCollectionMetadata;
        yield return VisibleCollectionMetadata;
        yield return EnabledCollectionMetadata;
      }
    }

    // Only the Title index is answered here; every other expression index is looked up by the base
    // class.
    public sealed override ServiceStudio.Expressions.AbstractExpression GetExpression(CollectionIndex expressionIndex)
    {
      if (expressionIndex == TitlePropertyDescriptor.CollectionIndex)
        return Title;
      else
        return base.GetExpression(expressionIndex);
    }

    // Adds an expression object as the Title when its associated property is
    // TitlePropertyDescriptor. Expressions for any other property are handled by the base class.
    protected sealed override void AddExpression(ServiceStudio.Expressions.AbstractExpression child)
    {
      if (child.AssociatedProperty.AsPropertyDescriptor == TitlePropertyDescriptor)
      {
        // Asserts there is no current title, so an existing Title is never replaced silently.
        Title.MustNotBeSet();
        SetTitle(child, SetReason.PropertyChanged);
        // The hook runs after the title is stored, so handlers see the new Title.
        OnAfterChildAdded(child);
      }
      else
      {
        base.AddExpression(child);
      }
    }

    protected sealed override void RemoveExpression(ServiceStudio.Expressions.AbstractExpression child)
    {
      if (child.AssociatedProperty.AsPropertyDescriptor == TitlePropertyDescriptor)
      {
        // Asserts a title exists before clearing it with a null value.
        Title.MustBeSet();
        SetTitle(null, SetReason.PropertyChanged);
      }
      else
      {
        base.RemoveExpression(child);
      }
    }

    // Reports TitleCollectionMetadata for the title expression. This keeps it consistent with the
    // Expressions list and with ChildCollections.
    protected sealed override CollectionMetadata GetExpressionCollectionId(ServiceStudio.Expressions.AbstractExpression child)
    {
      if (child.AssociatedProperty.AsPropertyDescriptor == TitlePropertyDescriptor)
        return TitleCollectionMetadata;
      else
        return base.GetExpressionCollectionId(child);
    }

    // The Title expression must be of text type, evaluated in the context of the owning eSpace.
    public sealed override ServiceStudio.Expressions.RequiredTypes GetRequiredExpressionTypes(IExpressionPropertyDescriptor exprProperty)
    {
      if (exprProperty.AsPropertyDescriptor == TitlePropertyDescriptor)
        return new ServiceStudio.Expressions.RequiredTypes(OwnerESpace, TypeKind.Text);
      else
        return base.GetRequiredExpressionTypes(exprProperty);
    }

    // Static property initializers run before the static constructor body. This metadata is
    // therefore already set when TitlePropertyDescriptor is built and when its metadataGetter
    // returns it.
    private static  PropertyMetadata  TitlePropertyMetadata { get; } =
                                      new PropertyMetadata(nameof(Title), "Title", false, string.Empty, true, false, false, false, false, false, true, false, false, false, false, false, false, false, null)
                                      ;

    // Wires the raw field delegates and builds the collection metadata and the Title descriptor
    // once for the type. The other static members above depend on these values.
    static Link()
    {
      _childWidgetsGetter = (obj) => obj._childWidgets;
      _childWidgetsSetter = (obj, val) => obj._childWidgets = val;

      _onClickGetter = (obj) => obj._onClick;
      _onClickSetter = (obj, val) => obj._onClick = val;

      // The name argument is "Widgets" rather than the property name, and mustBeUnique is true.
      // The allowed kind is limited to top-level widget kinds, matching AcceptsKindInCollection.
      ChildWidgetsCollectionMetadata = new CollectionMetadata(
                                               /* index */  CollectionIndex.ChildWidgets,
                                                 /* name */ "Widgets",
                            /* isPartOfIntermediateObject */  false,
                                          /* writableName */  false,
                               /* canAcceptLocalStructure */  true,
                                    /* isAutoCreatedOnLoad */  false,
                                 /* mayReferenceSystemType */  false,
                                           /* mustBeUnique */  true,
                                         /* isReferenceList */  false,
                                     /* hub (not in use) */  null,
                                     /* stereotypeGroupId */  "All",
                                      /* limitToModuleKind */  false,
                                    /* allowedKindInCollection */ typeof(WebWidgets.AbstractTopLevelWidgetKind),
				/* isBoundToAnExtension */ false,
                                            /* isAdvanced */  false,
                              /* isSystemStructureChild */  false,
                                /* isReferenceFromBlock */  false,
                           /* isInheritedFromExtension */  false,
                                                  /* IsBlockExtensibilityConfiguration */  false,
                                        /* isBlockElement */  false,
                                 /* isBlockPlaceholder */  false,
                     /* canTransitivelyCreateChildren */  false,
                         /* canContainExtensibleObjects */  false
                                                         );

      // isAutoCreatedOnLoad is true for this slot, unlike ChildWidgets. The allowed kind is the
      // LinkOnClick kind type.
      OnClickCollectionMetadata = new CollectionMetadata(
                                               /* index */  CollectionIndex.OnClick,
                                                 /* name */ nameof(OnClick),
                            /* isPartOfIntermediateObject */  false,
                                          /* writableName */  false,
                               /* canAcceptLocalStructure */  true,
                                    /* isAutoCreatedOnLoad */  true,
                                 /* mayReferenceSystemType */  false,
                                           /* mustBeUnique */  false,
                                         /* isReferenceList */  false,
                                     /* hub (not in use) */  null,
                                     /* stereotypeGroupId */  "All",
                                      /* limitToModuleKind */  false,
                                    /* allowedKindInCollection */ typeof(WebWidgetEvents.LinkOnClick.Kind),
				/* isBoundToAnExtension */ false,
                                            /* isAdvanced */  false,
                              /* isSystemStructureChild */  false,
                                /* isReferenceFromBlock */  false,
                           /* isInheritedFromExtension */  true,
                                                  /* IsBlockExtensibilityConfiguration */  false,
                                        /* isBlockElement */  false,
                                 /* isBlockPlaceholder */  false,
                     /* canTransitivelyCreateChildren */  false,
                         /* canContainExtensibleObjects */  false
                                                         );

      _titleGetter =
                (obj) => obj._title;
      _titleSetter =
                (obj, val) => obj._title = val;

      // canAcceptLocalStructure is false and there is no stereotype group, unlike the two child
      // collections. Only expression kinds are allowed here.
      TitleCollectionMetadata = new CollectionMetadata(
                                       /* index */  CollectionIndex.Title,
                                        /* name */  nameof(Title),
                    /* isPartOfIntermediateObject */  false,
                                  /* writableName */  false,
                       /* canAcceptLocalStructure */  false,
                                    /* isAutoCreatedOnLoad */  true,
                                 /* mayReferenceSystemType */  false,
                                           /* mustBeUnique */  false,
                                         /* isReferenceList */  false,
                                     /* hub (not in use) */  null,
                                     /* stereotypeGroupId */  null,
                                      /* limitToModuleKind */  false,
                                    /* allowedKindInCollection */ typeof(ServiceStudio.Expressions.AbstractExpressionKind),
				    /* isBoundToAnExtension */ false,
                                            /* isAdvanced */  false,
                              /* isSystemStructureChild */  false,
                                /* isReferenceFromBlock */  false,
                           /* isInheritedFromExtension */  true,
                                                  /* IsBlockExtensibilityConfiguration */  false,
                                        /* isBlockElement */  false,
                                 /* isBlockPlaceholder */  false,
                     /* canTransitivelyCreateChildren */  false,
                         /* canContainExtensibleObjects */  false
                                                         );

      // Reads through the Title property rather than the field. The descriptor receives this as
      // its value getter.
      Func<WebWidgets.Link, ServiceStudio.Expressions.AbstractExpression> titleGetter = (obj) => obj.Title;
      // The descriptor binds to CollectionIndex.Title, the same index TitleCollectionMetadata
      // uses, so the index-based and descriptor-based lookups meet at the same slot. Its default
      // value getter always returns null.
      TitlePropertyDescriptor = new ExpressionPropertyDescriptor<WebWidgets.Link>(
                                    new  PropertyDescriptorInfo(
                                                    /* type */ PropertyType.ExpressionText,
                                                    /* name */ "Title",
                                             /* displayName */ "Title",
                                             /* description */ null,
                                     /* categoryDisplayName */ null,
                                        /* isDefaultProperty */ false,
                                              /* isBlockable */ false,
                                      /* canBeDefinedInESpace */ false,
                                     /* canRelyOnInheritance */ true,
                      /* hasCompatibilityProblemsWithXslt */ true,
                          /* canBindToExternalDataAndLogic */ true,
                                       /* isMutableOnClient */ false,
                                     /* defaultValueGetter */ (ServiceStudio.Model.Interfaces.IObject obj) => null,
                                  /* forbiddenModelFeature */ null), 
                                      /* metadataGetter */ (WebWidgets.Link o) => TitlePropertyMetadata, 
      titleGetter, 
      null, 
      null,
      CollectionIndex.Title,
      TitlePropertyMetadata,
        /* isCollectionDependent */ false
                                  );;
    }// static constructor

    // Each typed parent constructor casts its parent to IParent<AbstractTopLevelWidget> and chains
    // to the general constructor. The cast is checked at runtime, so a parent type that does not
    // implement that interface throws.
    public Link(Nodes.AbstractWebContentNode parent, string name)
      : this((IParent<WebWidgets.AbstractTopLevelWidget>)parent, name)
    {}

    public Link(WebWidgets.CustomPlaceholderWidget parent, string name)
      : this((IParent<WebWidgets.AbstractTopLevelWidget>)parent, name)
    {}

    public Link(WebWidgets.AbstractCell parent, string name)
      : this((IParent<WebWidgets.AbstractTopLevelWidget>)parent, name)
    {}

    public Link(WebWidgets.AbstractContainer parent, string name)
      : this((IParent<WebWidgets.AbstractTopLevelWidget>)parent, name)
    {}

    public Link(WebWidgets.IfBranch parent, string name)
      : this((IParent<WebWidgets.AbstractTopLevelWidget>)parent, name)
    {}

    public Link(WebWidgets.ListRecords parent, string name)
      : this((IParent<WebWidgets.AbstractTopLevelWidget>)parent, name)
    {}

    public Link(WebWidgets.Link parent, string name)
      : this((IParent<WebWidgets.AbstractTopLevelWidget>)parent, name)
    {}

    public Link(WebWidgets.EmailLink parent, string name)
      : this((IParent<WebWidgets.AbstractTopLevelWidget>)parent, name)
    {}

    public Link(WebWidgets.Placeholder parent, string name)
      : this((IParent<WebWidgets.AbstractTopLevelWidget>)parent, name)
    {}

    public Link(WebWidgets.PlaceholderArgument parent, string name)
      : this((IParent<WebWidgets.AbstractTopLevelWidget>)parent, name)
    {}

    // The general constructor that all typed parent constructors reach. After the base constructor
    // attaches the link to its parent, it resets the child sequence and runs OnAfterInit.
    public Link(IParent<WebWidgets.AbstractTopLevelWidget> parent, string name)
      : base(parent, name)
    {
      // Resets to the read-only empty sequence after the base constructor has run. The first
      // AddChild then replaces it through Collections.Initialize.
      _childWidgets = Collections.EmptySequence<WebWidgets.AbstractTopLevelWidget>();
      // OnAfterInit runs under the write lock. The finally block releases the lock even if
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

    // Runs the inherited initialization first, then constructs a LinkOnClick with this link as its
    // parent.
    public override void OnAfterInit()
    {
      base.OnAfterInit();
      // The local variable is not read afterwards. The _onClick field is assigned only by the
      // OnClick setter inside IParent<LinkOnClick>.AddChild.
      var onClickCreated = new WebWidgetEvents.LinkOnClick(this);
    }

    // Key-only constructor: it takes no lock and does not call OnAfterInit, so no LinkOnClick is
    // constructed on this path.
    private Link(ObjectKey key)
      : base(key)
    {
_childWidgets = Collections.EmptySequence<WebWidgets.AbstractTopLevelWidget>();
    }

    // Same steps as the public parent constructor, but passes an explicit ObjectKey to the base
    // class instead of letting it choose one.
    [ModelAPIConstructor]
    internal Link(IParent<WebWidgets.AbstractTopLevelWidget> parent, ObjectKey key, string name)
      : base(parent, key, name)
    {
      _childWidgets = Collections.EmptySequence<WebWidgets.AbstractTopLevelWidget>();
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

  }// Link
} // WebWidgets
