/*
 * Defines the stored properties and child collections of an abstract web content node. These are
 * five string or DateTime fields with their metadata and descriptors, one WebStyleSheet child, and
 * a lazily loaded, cacheable sequence of top-level widgets. Children arrive through the two
 * IParent implementations. Each runs its change inside
 * OwnerESpace.DoModelChangeAffectingScopeCaches, then calls the after-child hook and raises a
 * collection update. The widgets field starts as an empty placeholder and is replaced with a real
 * sequence when a child is added (through Initialize) or during load. The same fields are read and
 * written by binary undo serialization, XML attribute save and load, and XML child loading.
 */
using CollectionIndex = BridaNia.Model.Implementation.CollectionIndex;
using System;
using System.Linq;
using C5;
using ServiceStudio;
using global::ServiceStudio.Common.FeatureManagement;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using SkiaSharp;
using BridaNia.Model.UI;
using global::BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
  public static partial class Nodes
  {
    /// <summary>
    /// Abstract class for all objects that belong to content and web content spaces.
    /// </summary>
    /// <remarks>
    /// Should be used as the base object for each element added to or below web screens and blocks;
    /// </remarks>
    public abstract partial class AbstractWebContentNode :
        AbstractContentNode,
        IWebContentNode,
        IWebWidgetOwner,
        ITopLevelWebWidgetParent,
        IObjectWithWebStyleSheet, IParent<WebStyleSheet>, IParent<WebWidgets.AbstractTopLevelWidget>
    {
      /// <summary>
      /// Records whether the cacheable Widgets content has been loaded. It is passed by ref to
      /// EnsureCacheableCollectionIsLoaded, set from LoadCacheableChildren's result in
      /// InnerLoadChildren, and set to true on add only when the SetModelFieldIsLoadedOnAdd feature
      /// is on.
      /// </summary>
      private bool _widgetsIsLoaded;

      /// <summary>
      /// Creates an input parameter of the node's own parameter type; each content node kind does it.
      /// </summary>
      public abstract ServiceStudio.PluginAPI.Model.IInputParameter CreateInputParameter(string name, ServiceStudio.PluginAPI.Model.IType type, bool isMandatory);

      #region Properties

      private string _createdBy;
      /// <summary>
      /// Of the five property metadata objects in this file, this is the only one with the
      /// caches-cleared flag off; the other four pass true. All five are serializable, editable,
      /// mergeable and returned in GetInfo, but not saveable.
      /// </summary>
      public static readonly PropertyMetadata CreatedByPropertyMetadata = new PropertyMetadata(
        "CreatedBy",
        "CreatedBy",
        /*Caches Cleared*/ false,
        /*Default Value*/ String.Empty,
        /*User Interface*/ false,
        /*Is Optional*/ false,
        /*Documentable*/ false,
        /*Read Only*/ false,
        /*Serializable*/ true,
        /*Saveable*/ false,
        /*Editable*/ true,
        /*Affects SSDT*/ false,
        /*Merge*/ true,
        /*Deprecated*/ false,
        /*In Temporary state*/ false,
        /*Is Locked*/ false,
        false,
        /*Returned in GetInfo*/ true);

      private string _lastModifiedBy;
      public static readonly PropertyMetadata LastModifiedByPropertyMetadata = new PropertyMetadata(
        "LastModifiedBy",
        "LastModifiedBy",
        /*Caches Cleared*/ true,
        /*Default Value*/ String.Empty,
        /*User Interface*/ false,
        /*Is Optional*/ false,
        /*Documentable*/ false,
        /*Read Only*/ false,
        /*Serializable*/ true,
        /*Saveable*/ false,
        /*Editable*/ true,
        /*Affects SSDT*/ false,
        /*Merge*/ true,
        /*Deprecated*/ false,
        /*In Temporary state*/ false,
        /*Is Locked*/ false,
        false,
        /*Returned in GetInfo*/ true);

      private DateTime _lastModifiedDate;
      public static readonly PropertyMetadata LastModifiedDatePropertyMetadata = new PropertyMetadata(
        "LastModifiedDate",
        "LastModifiedDate",
        /*Caches Cleared*/ true,
        /*Default Value*/ String.Empty,
        /*User Interface*/ false,
        /*Is Optional*/ false,
        /*Documentable*/ false,
        /*Read Only*/ false,
        /*Serializable*/ true,
        /*Saveable*/ false,
        /*Editable*/ true,
        /*Affects SSDT*/ false,
        /*Merge*/ true,
        /*Deprecated*/ false,
        /*In Temporary state*/ false,
        /*Is Locked*/ false,
        false,
        /*Returned in GetInfo*/ true);

      private string _lastMergedBy;
      public static readonly PropertyMetadata LastMergedByPropertyMetadata = new PropertyMetadata(
        "LastMergedBy",
        "LastMergedBy",
        /*Caches Cleared*/ true,
        /*Default Value*/ String.Empty,
        /*User Interface*/ false,
        /*Is Optional*/ false,
        /*Documentable*/ false,
        /*Read Only*/ false,
        /*Serializable*/ true,
        /*Saveable*/ false,
        /*Editable*/ true,
        /*Affects SSDT*/ false,
        /*Merge*/ true,
        /*Deprecated*/ false,
        /*In Temporary state*/ false,
        /*Is Locked*/ false,
        false,
        /*Returned in GetInfo*/ true);

      private DateTime _lastMergedDate;
      public static readonly PropertyMetadata LastMergedDatePropertyMetadata = new PropertyMetadata(
        "LastMergedDate",
        "LastMergedDate",
        /*Caches Cleared*/ true,
        /*Default Value*/ String.Empty,
        /*User Interface*/ false,
        /*Is Optional*/ false,
        /*Documentable*/ false,
        /*Read Only*/ false,
        /*Serializable*/ true,
        /*Saveable*/ false,
        /*Editable*/ true,
        /*Affects SSDT*/ false,
        /*Merge*/ true,
        /*Deprecated*/ false,
        /*In Temporary state*/ false,
        /*Is Locked*/ false,
        false,
        /*Returned in GetInfo*/ true);

      #endregion

      #region Collections

      /// <summary>
      /// Holds at most one style sheet; the IParent&lt;WebStyleSheet&gt; methods set it or clear it
      /// to null. Its metadata marks the collection read-only, cacheable with a memento, not
      /// mergeable and not serializable, with child kind WebStyleSheet.Kind.
      /// </summary>
      private WebStyleSheet _styleSheet;
      public static readonly CollectionMetadata StyleSheetCollectionMetadata = new CollectionMetadata(
        CollectionIndex.StyleSheet,
        "StyleSheet",
        /*User Interface*/ false,
        /*Mergeable*/ false,
        /*Cacheable*/ true,
        /*Uses memento for cache*/ true,
        /*Documentable*/ false,
        /*Read Only*/ true,
        /*Serializable*/ false,
        /*Saveable*/ null,
        "Interface",
        /*Is Optional*/ false,
        typeof(WebStyleSheet.Kind),
        /*Merge With Common Ancestor*/ false,
        /*Ignore Round-Trip*/ false,
        /*Searchable*/ false,
        /*Exclude From FindAllReferences*/ false,
        /*Deprecated*/ false,
        /*Coalesce Children When Keys Mismatch*/ false,
        /*Is Composition*/ false,
        /*Include In Reject Change*/ false);

      /// <summary>
      /// Starts as the shared empty sequence, and every constructor assigns it again, so code here
      /// reads _widgets without a null check. The placeholder is swapped for a real sequence by
      /// Initialize on add or by InitializeCollectionDuringLoad.
      /// </summary>
      private ISSSequence<WebWidgets.AbstractTopLevelWidget> _widgets = Collections.EmptySequence<WebWidgets.AbstractTopLevelWidget>();
      public ISSSequence<WebWidgets.AbstractTopLevelWidget> Widgets
      {
        get
        {
          // Runs the lazy-load check before handing out the field, so callers see loaded content.
          // It passes a field accessor and the load flag by ref, letting the check read the field
          // and mark it loaded.
          EnsureCacheableCollectionIsLoaded(() => _widgets, CollectionIndex.Widgets, ref _widgetsIsLoaded);
          return _widgets;
        }
        private set
        {
          // An undo record is made only when the reference actually changes. Assigning the same
          // instance again is a no-op and adds nothing to the undo history.
          if (_widgets != value)
          {
            // Recorded before the assignment so the undo operation can capture the old reference
            // through _widgetsGetter and later put it back through _widgetsSetter.
            Undo.Operations.CreateChangeCacheableCollectionField(this, _widgetsGetter, _widgetsSetter, CollectionIndex.Widgets);
            _widgets = value;
          }
        }
      }
      /// <summary>
      /// Unlike the style sheet metadata, this one is mergeable and does not use a memento for its
      /// cache. Its child kind is WebWidgets.AbstractTopLevelWidgetKind, the same kind test used by
      /// AcceptsKindInCollection and GetChildCollectionMetadataForKind.
      /// </summary>
      public static readonly CollectionMetadata WidgetsCollectionMetadata = new CollectionMetadata(
        CollectionIndex.Widgets,
        "Widgets",
        /*User Interface*/ false,
        /*Mergeable*/ true,
        /*Cacheable*/ true,
        /*Uses memento for cache*/ false,
        /*Documentable*/ false,
        /*Read Only*/ true,
        /*Serializable*/ false,
        /*Saveable*/ null,
        "All",
        /*Is Optional*/ false,
        typeof(WebWidgets.AbstractTopLevelWidgetKind),
        /*Merge With Common Ancestor*/ false,
        /*Ignore Round-Trip*/ false,
        /*Searchable*/ false,
        /*Exclude From FindAllReferences*/ false,
        /*Deprecated*/ false,
        /*Coalesce Children When Keys Mismatch*/ false,
        /*Is Composition*/ false,
        /*Include In Reject Change*/ false);

      /// <summary>
      /// Applies the foreign object's widget order during merge, after the base class has merged
      /// its own sequences. It assumes Match.ForeignObject is an AbstractWebContentNode; the cast
      /// throws otherwise.
      /// </summary>
      internal override void MergeSequencesOrder()
      {
        base.MergeSequencesOrder();

        AbstractWebContentNode foreignObject = (AbstractWebContentNode)Match.ForeignObject;

        if (!Match.SkipProperty(CollectionIndex.Widgets))
        {
          // MergeOrderWith returns whether anything moved. A ChildMoved update is raised only
          // then, so a merge that leaves the order unchanged sends no notification.
          if (Widgets != null && Widgets.MergeOrderWith(foreignObject.Widgets))
          {
            OnCollectionUpdate(WidgetsCollectionMetadata, UpdateReason.ChildMoved);
          }
        }
      }

      /// <summary>
      /// Both collections also require the kind's own IsAllowedIn(this) to pass. Widgets accept any
      /// AbstractTopLevelWidgetKind, while the style sheet slot accepts only the single
      /// WebStyleSheet kind instance, compared by reference.
      /// </summary>
      public override Boolean AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
      {
        switch (collectionIndex)
        {
          case CollectionIndex.Widgets:
            return childKind is WebWidgets.AbstractTopLevelWidgetKind && childKind.IsAllowedIn(this);
          case CollectionIndex.StyleSheet:
            return childKind == AbstractStyleSheetKind<WebStyleSheet.Kind>.Instance && childKind.IsAllowedIn(this);
          default:
            return base.AcceptsKindInCollection(collectionIndex, childKind);
        }
      }

      /// <summary>
      /// With skipUnloadedObjects true, the widgets field is returned as it stands, possibly still
      /// the empty placeholder, and no load is triggered. The style sheet is wrapped by
      /// ToSSSequence so both cases return an ISSCollection.
      /// </summary>
      protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, Boolean skipUnloadedObjects)
      {
        switch (collectionIndex)
        {
          case CollectionIndex.Widgets:
            if (!skipUnloadedObjects)
            {
              EnsureCacheableCollectionIsLoaded(() => _widgets, CollectionIndex.Widgets, ref _widgetsIsLoaded);
            }
            return _widgets;
          case CollectionIndex.StyleSheet:
            return Collections.ToSSSequence(_styleSheet);
          default:
            return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
        }
      }

      /// <summary>
      /// Called while loading, before children are added, to size the widgets sequence. If the
      /// current sequence is empty, a new one of the given capacity replaces it. Otherwise the
      /// existing widgets must all come from the system structure. They are copied to the front of
      /// a sequence sized for both. For example, capacity 5 with 2 existing system widgets gives
      /// capacity 7, with those 2 added first.
      /// </summary>
      internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, Int32 capacity)
      {
        switch (collectionIndex)
        {
          case CollectionIndex.Widgets:
            {
              // The debug check expects the current sequence to be read-only, which holds for the
              // empty placeholder. When CollectionsContainingSystemObjectAreNotReadOnly is on, a
              // writable sequence is also accepted if this collection index may contain system
              // objects.
              if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
              {
                global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_widgets.IsReadOnly);
              }
              else
              {
                global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_widgets.IsReadOnly || collectionIndex.MayContainSystemObjects());
              }
              if (_widgets.IsEmpty())
              {
                _widgets = Collections.CreateSSSequence<WebWidgets.AbstractTopLevelWidget>(this, WidgetsCollectionMetadata, capacity);
              }
              else
              {
                global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_widgets.All(x => x.FromSystemStructure));
                var oldValue = _widgets;
                _widgets = Collections.CreateSSSequence<WebWidgets.AbstractTopLevelWidget>(this, WidgetsCollectionMetadata, capacity + oldValue.Count);
                _widgets.AddAll(oldValue);
              }
            }
            break;
          default:
            base.InitializeCollectionDuringLoad(collectionIndex, capacity);
            break;
        }
      }

      /// <summary>
      /// For widgets it asks CacheableCollectionHasChildren with the raw field accessor rather than
      /// going through the Widgets getter. For the style sheet, empty simply means the property is
      /// null.
      /// </summary>
      public override Boolean ChildCollectionIsEmpty(CollectionIndex collectionIndex) =>
        collectionIndex switch
        {
          CollectionIndex.Widgets =>
            !this.CacheableCollectionHasChildren(() => _widgets, CollectionIndex.Widgets),
          CollectionIndex.StyleSheet =>
            StyleSheet == null,
          _ =>
            base.ChildCollectionIsEmpty(collectionIndex)
        };

      /// <summary>
      /// Makes sure a real sequence exists via Initialize and the undo-recording setter, then adds
      /// the child, all inside the scope-cache change. AndCheckResult checks the Add result. The
      /// after-add hook and the ChildCreated update run only after that block, once the child is in
      /// the collection.
      /// </summary>
      void IParent<WebWidgets.AbstractTopLevelWidget>.AddChild(WebWidgets.AbstractTopLevelWidget child, Boolean isLazyLoading)
      {
        OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
        {
          Widgets = Widgets.Initialize(this, WidgetsCollectionMetadata);
          if (FeaturesProvider.Values.SetModelFieldIsLoadedOnAdd)
          {
            // Marks the collection as loaded once a child has been added directly, when the
            // feature is on. A later Widgets read then treats the content as already present.
            _widgetsIsLoaded = true;
          }
          Widgets.Add(child).AndCheckResult();
        });
        OnAfterChildAdded(child);
        OnCollectionUpdate(WidgetsCollectionMetadata, UpdateReason.ChildCreated);
      }

      void IParent<WebWidgets.AbstractTopLevelWidget>.RemoveChild(WebWidgets.AbstractTopLevelWidget child)
      {
        // The index is taken before removal so OnAfterChildRemoved receives the child's former
        // position. AndCheckResult checks the lookup result for a child that is not in the
        // collection.
        Int32 indexInParent = Widgets.IndexOf(child).AndCheckResult();
        OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
        {
          Widgets.RemoveAt(indexInParent);
        });
        // The update is raised before OnAfterChildRemoved here, while AddChild calls its after-add
        // hook before raising the update.
        OnCollectionUpdate(WidgetsCollectionMetadata, UpdateReason.ChildDeleted);
        OnAfterChildRemoved(child, indexInParent);
      }

      /// <summary>
      /// Forwards a change inside a widget as a ChildUpdated update on the Widgets collection,
      /// passing the original metadata, owner and change-tracking flag unchanged, then calls the
      /// after-update hook.
      /// </summary>
      void IParent<WebWidgets.AbstractTopLevelWidget>.OnChildUpdate(WebWidgets.AbstractTopLevelWidget child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, Boolean ignoreChangeTracking)
      {
        OnCollectionUpdate(WidgetsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
        OnAfterChildUpdated(child);
      }

      CollectionMetadata IParent<WebWidgets.AbstractTopLevelWidget>.GetChildCollectionMetadata(WebWidgets.AbstractTopLevelWidget child) => WidgetsCollectionMetadata;

      /// <summary>
      /// Returns the collection through the Widgets getter, so asking for it can run the lazy-load
      /// check.
      /// </summary>
      ISSCollection<WebWidgets.AbstractTopLevelWidget> IParent<WebWidgets.AbstractTopLevelWidget>.GetChildCollection(WebWidgets.AbstractTopLevelWidget child) => Widgets;

      void IParent<WebStyleSheet>.AddChild(WebStyleSheet child, Boolean isLazyLoading)
      {
        OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
        {
          // The node holds at most one style sheet. MustNotBeSet is called on the current value
          // before it is replaced, and MustBeSet before it is cleared in RemoveChild.
          StyleSheet.MustNotBeSet();
          StyleSheet = child;
        });
        OnAfterChildAdded(child);
        OnCollectionUpdate(StyleSheetCollectionMetadata, UpdateReason.ChildCreated);
      }

      void IParent<WebStyleSheet>.RemoveChild(WebStyleSheet child)
      {
        // The style sheet is a single slot with no position, so -1 is passed to
        // OnAfterChildRemoved as the index.
        var indexInParent = -1;
        OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
        {
          StyleSheet.MustBeSet();
          StyleSheet = null;
        });
        OnCollectionUpdate(StyleSheetCollectionMetadata, UpdateReason.ChildDeleted);
        OnAfterChildRemoved(child, indexInParent);
      }

      void IParent<WebStyleSheet>.OnChildUpdate(WebStyleSheet child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, Boolean ignoreChangeTracking)
      {
        OnCollectionUpdate(StyleSheetCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
        OnAfterChildUpdated(child);
      }

      CollectionMetadata IParent<WebStyleSheet>.GetChildCollectionMetadata(WebStyleSheet child) => StyleSheetCollectionMetadata;

      /// <summary>
      /// Wraps the single style sheet in a sequence to satisfy the collection-shaped interface.
      /// </summary>
      ISSCollection<WebStyleSheet> IParent<WebStyleSheet>.GetChildCollection(WebStyleSheet child) => Collections.ToSSSequence(StyleSheet);

      /// <summary>
      /// Maps a child kind to the collection it belongs in, using the same kind tests as
      /// AcceptsKindInCollection but without the IsAllowedIn check. Any other kind is left to the
      /// base class.
      /// </summary>
      public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
      {
        if (kind == AbstractStyleSheetKind<WebStyleSheet.Kind>.Instance)
        {
          return StyleSheetCollectionMetadata;
        }
        if (kind is WebWidgets.AbstractTopLevelWidgetKind)
        {
          return WidgetsCollectionMetadata;
        }
        return base.GetChildCollectionMetadataForKind(kind);
      }
      #endregion

      #region Properties getters/setters
      /// <summary>
      /// Static accessor pairs that read or write the backing fields directly, bypassing the
      /// property setters. _widgetsGetter and _widgetsSetter are the pair the Widgets setter hands
      /// to the undo operation.
      /// </summary>
      private static readonly Func<AbstractWebContentNode, string> _createdByGetter = (AbstractWebContentNode obj) => obj._createdBy;
      private static readonly Action<AbstractWebContentNode, string> _createdBySetter = (AbstractWebContentNode obj, string val) => obj._createdBy = val;
      private static readonly Func<AbstractWebContentNode, ISSSequence<WebWidgets.AbstractTopLevelWidget>> _widgetsGetter = (AbstractWebContentNode obj) => obj._widgets;
      private static readonly Action<AbstractWebContentNode, ISSSequence<WebWidgets.AbstractTopLevelWidget>> _widgetsSetter = (AbstractWebContentNode obj, ISSSequence<WebWidgets.AbstractTopLevelWidget> val) => obj._widgets = val;
      private static readonly Func<AbstractWebContentNode, string> _lastModifiedByGetter = (AbstractWebContentNode obj) => obj._lastModifiedBy;
      private static readonly Action<AbstractWebContentNode, string> _lastModifiedBySetter = (AbstractWebContentNode obj, string val) => obj._lastModifiedBy = val;
      private static readonly Func<AbstractWebContentNode, DateTime> _lastModifiedDateGetter = (AbstractWebContentNode obj) => obj._lastModifiedDate;
      private static readonly Action<AbstractWebContentNode, DateTime> _lastModifiedDateSetter = (AbstractWebContentNode obj, DateTime val) => obj._lastModifiedDate = val;
      private static readonly Func<AbstractWebContentNode, string> _lastMergedByGetter = (AbstractWebContentNode obj) => obj._lastMergedBy;
      private static readonly Action<AbstractWebContentNode, string> _lastMergedBySetter = (AbstractWebContentNode obj, string val) => obj._lastMergedBy = val;
      private static readonly Func<AbstractWebContentNode, DateTime> _lastMergedDateGetter = (AbstractWebContentNode obj) => obj._lastMergedDate;
      private static readonly Action<AbstractWebContentNode, DateTime> _lastMergedDateSetter = (AbstractWebContentNode obj, DateTime val) => obj._lastMergedDate = val;
      private static readonly Func<AbstractWebContentNode, WebStyleSheet> _styleSheetGetter = (AbstractWebContentNode obj) => obj._styleSheet;
      private static readonly Action<AbstractWebContentNode, WebStyleSheet> _styleSheetSetter = (AbstractWebContentNode obj, WebStyleSheet val) => obj._styleSheet = val;
      #endregion
      #region Property Descriptors
      /// <summary>
      /// Binds the CreatedBy property to its type enum value, internal and display names, metadata,
      /// getter and setter. The default-value lambda returns null, and the merge-attribute argument
      /// is false.
      /// </summary>
      public static readonly PropertyDescriptor CreatedByPropertyDescriptor = new StringPropertyDescriptor<AbstractWebContentNode>(
        new PropertyDescriptorInfo((BridaNia.MetaModel.Enumerations.PropertyType)BridaNia.MetaModel.Enumerations.PropertyType.CreatedBy, "CreatedBy", "Created By", null, null, false, false, false, false, false, true, false, obj => null, null),
      o => CreatedByPropertyMetadata,
      o => o.CreatedBy,
      delegate (AbstractWebContentNode o, string val) { o.CreatedBy = val; },
      /*Merge Attribute*/ false
      );


      public static readonly PropertyDescriptor LastModifiedByPropertyDescriptor = new StringPropertyDescriptor<AbstractWebContentNode>(
        new PropertyDescriptorInfo((BridaNia.MetaModel.Enumerations.PropertyType)BridaNia.MetaModel.Enumerations.PropertyType.LastModifiedBy, "LastModifiedBy", "Last Modified By", null, null, false, false, false, false, false, true, false, obj => null, null),
      o => LastModifiedByPropertyMetadata,
      o => o.LastModifiedBy,
      delegate (AbstractWebContentNode o, string val) { o.LastModifiedBy = val; },
      /*Merge Attribute*/ false
      );


      /// <summary>
      /// The two DateTime descriptors use default(DateTime) as their default value and pass no
      /// merge-attribute argument, unlike the three string descriptors.
      /// </summary>
      public static readonly PropertyDescriptor LastModifiedDatePropertyDescriptor = new DateTimePropertyDescriptor<AbstractWebContentNode>(
        new PropertyDescriptorInfo((BridaNia.MetaModel.Enumerations.PropertyType)BridaNia.MetaModel.Enumerations.PropertyType.LastModifiedDate, "LastModifiedDate", "Last Modified Date", null, null, false, false, false, false, false, true, false, obj => default(DateTime), null),
      o => LastModifiedDatePropertyMetadata,
      o => o.LastModifiedDate,
      delegate (AbstractWebContentNode o, DateTime val) { o.LastModifiedDate = val; }
      );


      public static readonly PropertyDescriptor LastMergedByPropertyDescriptor = new StringPropertyDescriptor<AbstractWebContentNode>(
        new PropertyDescriptorInfo((BridaNia.MetaModel.Enumerations.PropertyType)BridaNia.MetaModel.Enumerations.PropertyType.LastMergedBy, "LastMergedBy", "Last Merged By", null, null, false, false, false, false, false, true, false, obj => null, null),
      o => LastMergedByPropertyMetadata,
      o => o.LastMergedBy,
      delegate (AbstractWebContentNode o, string val) { o.LastMergedBy = val; },
      /*Merge Attribute*/ false
      );


      public static readonly PropertyDescriptor LastMergedDatePropertyDescriptor = new DateTimePropertyDescriptor<AbstractWebContentNode>(
        new PropertyDescriptorInfo((BridaNia.MetaModel.Enumerations.PropertyType)BridaNia.MetaModel.Enumerations.PropertyType.LastMergedDate, "LastMergedDate", "Last Merged Date", null, null, false, false, false, false, false, true, false, obj => default(DateTime), null),
      o => LastMergedDatePropertyMetadata,
      o => o.LastMergedDate,
      delegate (AbstractWebContentNode o, DateTime val) { o.LastMergedDate = val; }
      );

      #endregion
      #region Constructors

      /// <summary>
      /// The three typed-parent constructors cast their parent to IParent&lt;AbstractNode&gt; and
      /// forward to the general constructor, which does the shared field setup.
      /// </summary>
      protected AbstractWebContentNode(AbstractEntity parent, String name) :
          this((IParent<AbstractNode>)parent, name)
      {
      }

      protected AbstractWebContentNode(AbstractFlow parent, String name) :
        this((IParent<AbstractNode>)parent, name)
      {
      }

      protected AbstractWebContentNode(NRNodes.AbstractWebInteractiveContentNode parent, String name) :
        this((IParent<AbstractNode>)parent, name)
      {
      }

      protected AbstractWebContentNode(IParent<AbstractNode> parent, String name) :
        base(parent, name)
      {
#pragma warning disable S1694
        _widgets = Collections.EmptySequence<WebWidgets.AbstractTopLevelWidget>();
        EnterWriteLock();
        try
        {
        }
        finally
        {
          ExitWriteLock();
        }
#pragma warning restore S1694
      }

      /// <summary>
      /// After base initialization, constructs a WebStyleSheet with this node as its parent. The
      /// new instance is not stored or returned here.
      /// </summary>
      public override void OnAfterInit()
      {
        base.OnAfterInit();
        new WebStyleSheet(this);
      }

      /// <summary>
      /// The key-only constructor resets the widgets placeholder but takes no write lock, unlike
      /// the parent-taking constructors.
      /// </summary>
      protected AbstractWebContentNode(global::BridaNia.ObjectKeys.ObjectKey key) : base(key)
      {
#pragma warning disable S1694
        _widgets = Collections.EmptySequence<WebWidgets.AbstractTopLevelWidget>();
#pragma warning restore S1694
      }

      protected internal AbstractWebContentNode(IParent<AbstractNode> parent, global::BridaNia.ObjectKeys.ObjectKey key, String name) :
        base(parent, key, name)
      {
#pragma warning disable S1694
        _widgets = Collections.EmptySequence<WebWidgets.AbstractTopLevelWidget>();
        EnterWriteLock();
        try
        {
        }
        finally
        {
          ExitWriteLock();
        }
#pragma warning restore S1694
      }

      /// <summary>
      /// Restores state from an undo stream. It reads the five properties, then the style sheet,
      /// then the widgets, in the same order that Serialize writes them.
      /// </summary>
      protected AbstractWebContentNode(IUndoDeserializer reader) : base(reader)
      {
#pragma warning disable S1694
        _widgets = Collections.EmptySequence<WebWidgets.AbstractTopLevelWidget>();
#pragma warning restore S1694

        reader.Read(out _createdBy);
        reader.Read(out _lastModifiedBy);
        reader.Read(out _lastModifiedDate);
        reader.Read(out _lastMergedBy);
        reader.Read(out _lastMergedDate);
        reader.Read(out _styleSheet);
        reader.Read(out _widgets);

        // A null widgets value read from the stream is replaced with the empty placeholder,
        // keeping the non-null assumption made elsewhere in this class.
        if (_widgets == null)
        {
          _widgets = Collections.EmptySequence<WebWidgets.AbstractTopLevelWidget>();
        }

      }

      /// <summary>
      /// Writes each field only when the writer's ShouldSerialize allows it for that metadata. The
      /// style sheet and widgets are written through their properties, so the Widgets getter runs
      /// its lazy-load check before writing.
      /// </summary>
      public override void Serialize(IBinarySerializer writer)
      {
        base.Serialize(writer);
        if (writer.ShouldSerialize(CreatedByPropertyMetadata))
          writer.Write(_createdBy);
        if (writer.ShouldSerialize(LastModifiedByPropertyMetadata))
          writer.Write(_lastModifiedBy);
        if (writer.ShouldSerialize(LastModifiedDatePropertyMetadata))
          writer.Write(_lastModifiedDate);
        if (writer.ShouldSerialize(LastMergedByPropertyMetadata))
          writer.Write(_lastMergedBy);
        if (writer.ShouldSerialize(LastMergedDatePropertyMetadata))
          writer.Write(_lastMergedDate);
        if (writer.ShouldSerialize(StyleSheetCollectionMetadata))
          writer.Write(StyleSheet);
        if (writer.ShouldSerialize(WidgetsCollectionMetadata))
          writer.Write(Widgets);
      }

      /// <summary>
      /// Reads all five attributes from the loader without a ShouldLoad check. Each value comes
      /// back through the typed GetString or GetDateTime for that metadata.
      /// </summary>
      public override void LoadPropertyAttributes(IObjectAttributeReader loader)
      {
        base.LoadPropertyAttributes(loader);
        _createdBy = loader.GetString(CreatedByPropertyMetadata);
        _lastModifiedBy = loader.GetString(LastModifiedByPropertyMetadata);
        _lastModifiedDate = loader.GetDateTime(LastModifiedDatePropertyMetadata);
        _lastMergedBy = loader.GetString(LastMergedByPropertyMetadata);
        _lastMergedDate = loader.GetDateTime(LastMergedDatePropertyMetadata);
      }

      /// <summary>
      /// Each attribute is written only when ShouldSave returns true for this node and that
      /// metadata. Neither child collection is written here.
      /// </summary>
      public override void SavePropertyAttributes(IXmlSerializer saver)
      {
        base.SavePropertyAttributes(saver);
        if (saver.ShouldSave(this, CreatedByPropertyMetadata))
          saver.AddAttribute(CreatedByPropertyMetadata, _createdBy);
        if (saver.ShouldSave(this, LastModifiedByPropertyMetadata))
          saver.AddAttribute(LastModifiedByPropertyMetadata, _lastModifiedBy);
        if (saver.ShouldSave(this, LastModifiedDatePropertyMetadata))
          saver.AddAttribute(LastModifiedDatePropertyMetadata, _lastModifiedDate);
        if (saver.ShouldSave(this, LastMergedByPropertyMetadata))
          saver.AddAttribute(LastMergedByPropertyMetadata, _lastMergedBy);
        if (saver.ShouldSave(this, LastMergedDatePropertyMetadata))
          saver.AddAttribute(LastMergedDatePropertyMetadata, _lastMergedDate);
      }

      /// <summary>
      /// Loads children after the base class: the style sheet through the plain LoadChildren path,
      /// and widgets through LoadCacheableChildren. That call's boolean result becomes the
      /// _widgetsIsLoaded flag, so widgets that are not loaded yet can be filled in later by the
      /// Widgets getter.
      /// </summary>
      protected override void InnerLoadChildren(IXmlDeserializer loader)
      {
        base.InnerLoadChildren(loader);
        if (loader.ShouldLoad(StyleSheetCollectionMetadata))
          loader.LoadChildren(this, CollectionIndex.StyleSheet);
        if (loader.ShouldLoad(WidgetsCollectionMetadata))
          _widgetsIsLoaded = loader.LoadCacheableChildren(this, CollectionIndex.Widgets);
      }

      #endregion
    }
  }
} // ServiceStudio.Model
