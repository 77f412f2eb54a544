/*
 * Implements the property and child-collection plumbing of a web content node: five audit fields
 * (creator, last modifier and last merger, with dates), a single style-sheet slot and a lazily
 * loaded sequence of top-level widgets. Each audit setter takes the write lock, records the old
 * value with the undo Operations layer, assigns, and then raises OnPropertyUpdate. Child adds and
 * removals go through the IParent implementations. These change the collection inside
 * OwnerESpace.DoModelChangeAffectingScopeCaches and only afterwards fire the after-child hooks and
 * collection-update notifications. Property descriptors and the grid-layout helper are built on
 * first use and cached on the instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reactive.Subjects;
using System.Runtime.CompilerServices;

using C5;

using GoldParser;

using BridaNia.Communication.Rest;
using BridaNia.Model;
using BridaNia.Model.Concurrency;
using BridaNia.Model.Enumerations;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using BridaNia.MetaModel;
using BridaNia.RuntimeCommon;


using ServiceStudio.Common;
using ServiceStudio.DragDrop;
using ServiceStudio.ExpressionParser;
using ServiceStudio.Merge;
using ServiceStudio.Model;
using ServiceStudio.Model.API;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.WeakReferences;
using ServiceStudio.Serialization;
using ServiceStudio.ServerCommunications;
using ServiceStudio.Undo;
namespace ServiceStudio.Model
{
  public static partial class NRNodes
  {
    public abstract partial class AbstractWebContentNode : NRNodes.AbstractContentNode, BridaNia.Model.IFlowNode, BridaNia.Model.IFlowNodeSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.IObject, ServiceStudio.Model.Interfaces.IWebWidgetOwner, ServiceStudio.Model.Interfaces.IWidgetOwner, ServiceStudio.Model.Interfaces.ITopLevelWidgetParent, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.Interfaces.IObjectWithWebStyleSheet, ServiceStudio.Model.Interfaces.ITopLevelWebWidgetParent, ServiceStudio.Model.Interfaces.IWebContentNode, ServiceStudio.Model.Interfaces.IScreenFlowNodeWithNavigationLinks, ServiceStudio.Model.Interfaces.IScreenFlowNode, ServiceStudio.Model.Interfaces.INode, ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget, ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference, ServiceStudio.Model.Interfaces.IObjectWithChangeTracking, ServiceStudio.PluginAPI.Model.UI.IContentNode, ServiceStudio.PluginAPI.Model.IModelObjectWithName, ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets, ServiceStudio.PluginAPI.Model.IObjectWithInputParameters, ServiceStudio.PluginAPI.DragDrop.IDraggableModelObject<ServiceStudio.PluginAPI.Model.UI.IContentNode>, IParent<Model.NRWebWidgets.AbstractTopLevelWidget>, IParent<WebStyleSheet>
    {
      // Built lazily by GridLayout and set back to null by InvalidateGridLayout.
      private AbstractGridLayoutHelper gridLayout;
      // Starts as the shared empty sequence rather than null. The add path and the load path both
      // replace it with a real sequence owned by this node.
      private ISSSequence<NRWebWidgets.AbstractTopLevelWidget> _widgets = Collections.EmptySequence<NRWebWidgets.AbstractTopLevelWidget>();
      private string _createdBy;
      private string _lastModifiedBy;
      private DateTime _lastModifiedDate;
      private string _lastMergedBy;
      private DateTime _lastMergedDate;
      private WebStyleSheet _styleSheet;
      // Set once the widgets collection has been loaded, either through
      // EnsureCacheableCollectionIsLoaded or when a child is added, if that feature flag is on.
      private bool _widgetsIsLoaded;
      // Cache for the Properties getter, filled on its first read.
      private IEnumerable<PropertyDescriptors.PropertyDescriptor> properties;
      BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.IFlowNode.Metadata
      {
        get
        {
          // Builds a new wrapper on every read, with an identity conversion. Nothing is copied
          // here; the wrapper reads Metadata through the lambda.
          return new SequenceOfModelObjects<IMetadata, AbstractMetadata>(() => Metadata, c => c);
        }
      }

      IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.IFlowNode.TextResources
      {
        get
        {
          // Either TextResources or its Resources may be null. In both cases the interface gets an
          // empty sequence instead of null.
          IEnumerable<BridaNia.Model.ITextResource> resources = TextResources?.Resources;
          return resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();
        }
      }

      T BridaNia.Model.IFlowNode.CreateMetadata<T>(string name, string managedBy)
      {
        // The second argument, passed as null, leaves that factory parameter unset. The new
        // metadata is created with this node as its owner.
        return ModelFactory.Create<T>(this, null, name, managedBy);
      }

      void BridaNia.Model.IFlowNode.CreateOrUpdateTranslation(Culture culture, string id, string value)
      {
        // Converts the interface's Culture to a CultureInfo before calling the node's own
        // translation method.
        CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
      }

      void BridaNia.Model.IFlowNode.SetTranslationBehavior(string id, TranslationBehavior behavior)
      {
        CreateOrUpdateTranslationBehavior(id, behavior);
      }

      public abstract AbstractWebContentNodeKind AbstractWebContentNodeKind { get; }

      // Sealed so that subclasses can only supply the web-specific kind; the general kind always
      // equals it.
      public override sealed AbstractContentNodeKind AbstractContentNodeKind
      {
        get
        {
          return AbstractWebContentNodeKind;
        }
      }

      void SetCreatedBy(string value, SetReason reason)
      {
        // The value is normalised before the comparison. Inputs that differ only in the ways
        // FixEmptyStringAndRemoveNewLines removes therefore count as no change, so they create no
        // undo entry and no notification.
        value = value.FixEmptyStringAndRemoveNewLines();
        if (_createdBy != value)
        {
          // The write lock is held from the undo recording through the notification. The finally
          // block releases it even if a listener throws.
          EnterWriteLock();
          try
          {
            // The change is recorded while the field still holds the old value, so the undo entry
            // can restore it through the getter and setter pair.
            Operations.CreateChangeField(this, _createdByGetter, _createdBySetter, CreatedByPropertyDescriptor.PropertyCSharpType);
            //set property's value accordingly
            _createdBy = value;
            OnPropertyUpdate(CreatedByPropertyMetadata);
          }
          finally
          {
            ExitWriteLock();
          }
        }
      }

      void SetLastModifiedBy(string value, SetReason reason)
      {
        // Same normalise, compare, lock, record, assign and notify sequence as SetCreatedBy.
        value = value.FixEmptyStringAndRemoveNewLines();
        if (_lastModifiedBy != value)
        {
          EnterWriteLock();
          try
          {
            Operations.CreateChangeField(this, _lastModifiedByGetter, _lastModifiedBySetter, LastModifiedByPropertyDescriptor.PropertyCSharpType);
            //set property's value accordingly
            _lastModifiedBy = value;
            OnPropertyUpdate(LastModifiedByPropertyMetadata);
          }
          finally
          {
            ExitWriteLock();
          }
        }
      }

      void SetLastModifiedDate(DateTime value, SetReason reason)
      {
        // Dates are compared as they arrive, with no normalisation.
        if (_lastModifiedDate != value)
        {
          EnterWriteLock();
          try
          {
            Operations.CreateChangeField(this, _lastModifiedDateGetter, _lastModifiedDateSetter, LastModifiedDatePropertyDescriptor.PropertyCSharpType);
            //set property's value accordingly
            _lastModifiedDate = value;
            OnPropertyUpdate(LastModifiedDatePropertyMetadata);
          }
          finally
          {
            ExitWriteLock();
          }
        }
      }

      void SetLastMergedBy(string value, SetReason reason)
      {
        // Same normalise, compare, lock, record, assign and notify sequence as SetCreatedBy.
        value = value.FixEmptyStringAndRemoveNewLines();
        if (_lastMergedBy != value)
        {
          EnterWriteLock();
          try
          {
            Operations.CreateChangeField(this, _lastMergedByGetter, _lastMergedBySetter, LastMergedByPropertyDescriptor.PropertyCSharpType);
            //set property's value accordingly
            _lastMergedBy = value;
            OnPropertyUpdate(LastMergedByPropertyMetadata);
          }
          finally
          {
            ExitWriteLock();
          }
        }
      }

      void SetLastMergedDate(DateTime value, SetReason reason)
      {
        // Dates are compared as they arrive, with no normalisation.
        if (_lastMergedDate != value)
        {
          EnterWriteLock();
          try
          {
            Operations.CreateChangeField(this, _lastMergedDateGetter, _lastMergedDateSetter, LastMergedDatePropertyDescriptor.PropertyCSharpType);
            //set property's value accordingly
            _lastMergedDate = value;
            OnPropertyUpdate(LastMergedDatePropertyMetadata);
          }
          finally
          {
            ExitWriteLock();
          }
        }
      }

      public string CreatedBy
      {
        get
        {
          return _createdBy;
        }

        set
        {
          // All five public setters pass SetReason.PropertyChanged.
          SetCreatedBy(value, SetReason.PropertyChanged);
        }
      }

      public string LastModifiedBy
      {
        get
        {
          return _lastModifiedBy;
        }

        set
        {
          SetLastModifiedBy(value, SetReason.PropertyChanged);
        }
      }

      public DateTime LastModifiedDate
      {
        get
        {
          return _lastModifiedDate;
        }

        set
        {
          SetLastModifiedDate(value, SetReason.PropertyChanged);
        }
      }

      public string LastMergedBy
      {
        get
        {
          return _lastMergedBy;
        }

        set
        {
          SetLastMergedBy(value, SetReason.PropertyChanged);
        }
      }

      public DateTime LastMergedDate
      {
        get
        {
          return _lastMergedDate;
        }

        set
        {
          SetLastMergedDate(value, SetReason.PropertyChanged);
        }
      }

      public override IEnumerable<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> Properties
      {
        get
        {
          // Built once per instance. ToArray materialises the list, so later reads do not re-run
          // Concat over base.Properties.
          if (properties == null)
          {
            // The base descriptors come first and the five audit descriptors are appended after
            // them in a fixed order.
            properties = base.Properties.Concat(new PropertyDescriptors.PropertyDescriptor[] {
              CreatedByPropertyDescriptor, 
              LastModifiedByPropertyDescriptor, 
              LastModifiedDatePropertyDescriptor, 
              LastMergedByPropertyDescriptor, 
              LastMergedDatePropertyDescriptor
            }).ToArray();
          }
          return properties;
        }
      }

      public override PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name)
      {
        // Matches the five audit descriptors by exact name. Any other name, including null, falls
        // through to the base lookup.
        if (name == CreatedByPropertyDescriptor.Name)
        {
          return CreatedByPropertyDescriptor;
        }
        else if (name == LastModifiedByPropertyDescriptor.Name)
        {
          return LastModifiedByPropertyDescriptor;
        }
        else if (name == LastModifiedDatePropertyDescriptor.Name)
        {
          return LastModifiedDatePropertyDescriptor;
        }
        else if (name == LastMergedByPropertyDescriptor.Name)
        {
          return LastMergedByPropertyDescriptor;
        }
        else if (name == LastMergedDatePropertyDescriptor.Name)
        {
          return LastMergedDatePropertyDescriptor;
        }
        else
        {
          return base.GetPropertyByName(name);
        }
      }

      public AbstractGridLayoutHelper GridLayout
      {
        get
        {
          // Created on demand for this node. After InvalidateGridLayout, the next read builds a
          // fresh helper.
          if (gridLayout == null)
          {
            gridLayout = AbstractGridLayoutHelper.CreateInstance(this);
          }
          return gridLayout;
        }
      }

      public void InvalidateGridLayout()
      {
        // Creates a new gridlayout if something needed it in the near future
        // Cannot create one now, in case model changed and ComponentTree wasn't updated
        gridLayout = null;
      }

      public WebStyleSheet StyleSheet
      {
        get
        {
          return _styleSheet;
        }

        private set
        {
          // Compares by reference, so assigning the same instance records no undo entry. Unlike
          // the audit setters, this takes no lock and raises no property notification; the IParent
          // methods raise the collection notification instead.
          if (object.ReferenceEquals(_styleSheet, value) == false)
          {
            Operations.CreateChangeField(this, _styleSheetGetter, _styleSheetSetter);
            _styleSheet = value;
          }
        }
      }

      public ISSSequence<NRWebWidgets.AbstractTopLevelWidget> Widgets
      {
        get
        {
          // Every read goes through the lazy-load check. _widgetsIsLoaded stops the collection
          // from being loaded again once it is filled.
          EnsureCacheableCollectionIsLoaded(() => _widgets, CollectionIndex.Widgets, ref _widgetsIsLoaded);
          return _widgets;
        }

        private set
        {
          if (object.ReferenceEquals(_widgets, value) == false)
          {
            // Recorded as a cacheable-collection change tied to CollectionIndex.Widgets, not as a
            // plain field change.
            Operations.CreateChangeCacheableCollectionField(this, _widgetsGetter, _widgetsSetter, CollectionIndex.Widgets);
            _widgets = value;
          }
        }
      }

      internal override void MergeSequencesOrder()
      {
        base.MergeSequencesOrder();
        // Match.ForeignObject must be another AbstractWebContentNode; the cast throws otherwise.
        AbstractWebContentNode foreignNode = (AbstractWebContentNode)Match.ForeignObject;
        // Skipped when the match excludes the widgets collection. The ChildMoved notification is
        // raised only when MergeOrderWith reports that the order actually changed.
        if (!Match.SkipProperty(CollectionIndex.Widgets) && this.Widgets != null && this.Widgets.MergeOrderWith(foreignNode.Widgets))
        {
          OnCollectionUpdate(WidgetsCollectionMetadata, UpdateReason.ChildMoved);
        }
      }

      public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
      {
        switch (collectionIndex)
        {
          case CollectionIndex.Widgets:
            // A child is accepted only if its kind has the right type and the kind's own
            // IsAllowedIn check passes for this node.
            return childKind is NRWebWidgets.AbstractTopLevelWidgetKind && childKind.IsAllowedIn(this);
          case CollectionIndex.StyleSheet:
            // The style-sheet slot accepts only the single WebStyleSheet kind instance, compared
            // by reference.
            return childKind == AbstractStyleSheetKind<WebStyleSheet.Kind>.Instance && childKind.IsAllowedIn(this);
          default:
            return base.AcceptsKindInCollection(collectionIndex, childKind);
        }
      }

      protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
      {
        switch (collectionIndex)
        {
          case CollectionIndex.Widgets:
            // When skipUnloadedObjects is true, the widgets are returned as they are, possibly
            // still the empty placeholder, without triggering a load.
            if (!skipUnloadedObjects)
            {
              EnsureCacheableCollectionIsLoaded(() => _widgets, CollectionIndex.Widgets, ref _widgetsIsLoaded);
            }
            return _widgets;
          case CollectionIndex.StyleSheet:
            // The single style sheet is wrapped as a sequence with zero or one element.
            return Collections.ToSSSequence(_styleSheet);
          default:
            return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
        }
      }

      internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
      {
        switch (collectionIndex)
        {
          case CollectionIndex.Widgets:
            // With the flag off, the existing sequence must be read-only. With it on, it may also
            // be writable when the collection index may contain system objects.
            if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
            {
              _widgets.IsReadOnly.MustBeTrue();
            }
            else
            {
              (_widgets.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
            }
            // No existing widgets: create a new sequence sized to the load capacity.
            if (_widgets.IsEmpty())
            {
              _widgets = Collections.CreateSSSequence<Model.NRWebWidgets.AbstractTopLevelWidget>(this, WidgetsCollectionMetadata, capacity);
            }
            else
            {
              // Widgets already present before loading must all come from the system structure.
              // They are kept and copied into a larger sequence, placed before the loaded widgets.
              // For example, capacity 5 with 2 system widgets gives capacity 7, and the 2 are
              // added first.
              _widgets.All(x => x.FromSystemStructure).MustBeTrue();
              var _oldWidgets = _widgets;
              _widgets = Collections.CreateSSSequence<Model.NRWebWidgets.AbstractTopLevelWidget>(this, WidgetsCollectionMetadata, capacity + _oldWidgets.Count);
              _widgets.AddAll(_oldWidgets);
            }
            break;
          default:
            base.InitializeCollectionDuringLoad(collectionIndex, capacity);
            break;
        }
      }

      public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
      {
        switch (collectionIndex)
        {
          case CollectionIndex.Widgets:
            // Uses CacheableCollectionHasChildren on the field instead of reading Widgets, so this
            // check does not go through the Widgets getter's load step.
            return !this.CacheableCollectionHasChildren(() => _widgets, CollectionIndex.Widgets);
          case CollectionIndex.StyleSheet:
            return StyleSheet == null;
          default:
            return base.ChildCollectionIsEmpty(collectionIndex);
        }
      }

      void IParent<WebStyleSheet>.AddChild(WebStyleSheet child, bool isLazyLoading)
      {
        OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading,
          () =>
          {
            // The slot holds at most one style sheet; adding while one is set fails this
            // assertion.
            this.StyleSheet.MustNotBeSet();
            this.StyleSheet = child;
          });

        // The hook and notification run after the model change has finished, so listeners see the
        // new style sheet already in place.
        OnAfterChildAdded(child);
        OnCollectionUpdate(StyleSheetCollectionMetadata, UpdateReason.ChildCreated);
      }

      void IParent<WebStyleSheet>.RemoveChild(WebStyleSheet child)
      {
        // A style sheet has no position in a sequence, so -1 is reported as its index.
        var indexInParent = -1;
        OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
        {
          // Removing requires a style sheet to be present.
          this.StyleSheet.MustBeSet();
          this.StyleSheet = null;
        });

        OnCollectionUpdate(StyleSheetCollectionMetadata, UpdateReason.ChildDeleted);
        OnAfterChildRemoved(child, indexInParent);
      }

      void IParent<WebStyleSheet>.OnChildUpdate(WebStyleSheet child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
      {
        OnCollectionUpdate(StyleSheetCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
        OnAfterChildUpdated(child);
      }

      CollectionMetadata IParent<WebStyleSheet>.GetChildCollectionMetadata(WebStyleSheet child)
      {
        return StyleSheetCollectionMetadata;
      }

      // Returns a new one-element or empty wrapper, not a stored collection.
      ISSCollection<WebStyleSheet> IParent<WebStyleSheet>.GetChildCollection(WebStyleSheet child)
      {
        return Collections.ToSSSequence(StyleSheet);
      }

      void IParent<Model.NRWebWidgets.AbstractTopLevelWidget>.AddChild(Model.NRWebWidgets.AbstractTopLevelWidget child, bool isLazyLoading)
      {
        OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading,
          () =>
          {
            // The field may still be the shared empty placeholder, so Collections.Initialize runs
            // before Add. Its result goes through the Widgets setter, which records an undo entry
            // only if a different instance comes back.
            this.Widgets = Collections.Initialize(this.Widgets, this, WidgetsCollectionMetadata);
            if (ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.SetModelFieldIsLoadedOnAdd)
            {
              _widgetsIsLoaded = true;
            }
            // AndCheckResult requires the add to succeed; the child is appended at the end.
            this.Widgets.Add(child).AndCheckResult();
          });

        OnAfterChildAdded(child);
        OnCollectionUpdate(WidgetsCollectionMetadata, UpdateReason.ChildCreated);
      }

      void IParent<Model.NRWebWidgets.AbstractTopLevelWidget>.RemoveChild(Model.NRWebWidgets.AbstractTopLevelWidget child)
      {
        // The index is found and checked before removal, because OnAfterChildRemoved needs the
        // widget's former position.
        var indexInParent = this.Widgets.IndexOf(child).AndCheckResult();
        // Removes by the index found above, inside the scope-cache model-change wrapper, with lazy
        // loading passed as false.
        OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => Widgets.RemoveAt(indexInParent));

        // Unlike the add path, the collection notification fires before the after-removal hook.
        OnCollectionUpdate(WidgetsCollectionMetadata, UpdateReason.ChildDeleted);
        OnAfterChildRemoved(child, indexInParent);
      }

      void IParent<Model.NRWebWidgets.AbstractTopLevelWidget>.OnChildUpdate(Model.NRWebWidgets.AbstractTopLevelWidget child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
      {
        OnCollectionUpdate(WidgetsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
        OnAfterChildUpdated(child);
      }

      CollectionMetadata IParent<Model.NRWebWidgets.AbstractTopLevelWidget>.GetChildCollectionMetadata(Model.NRWebWidgets.AbstractTopLevelWidget child)
      {
        return WidgetsCollectionMetadata;
      }

      ISSCollection<Model.NRWebWidgets.AbstractTopLevelWidget> IParent<Model.NRWebWidgets.AbstractTopLevelWidget>.GetChildCollection(Model.NRWebWidgets.AbstractTopLevelWidget child)
      {
        return Widgets;
      }
      
      public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
      {
        // Matches the style-sheet kind by reference first, then any top-level widget kind; every
        // other kind falls back to the base mapping.
        if (kind == AbstractStyleSheetKind<WebStyleSheet.Kind>.Instance)
        {
          return StyleSheetCollectionMetadata;
        }
        else if (kind is NRWebWidgets.AbstractTopLevelWidgetKind)
        {
          return WidgetsCollectionMetadata;
        }
        return base.GetChildCollectionMetadataForKind(kind);
      }
    }
  }
}
