/*
 * Models a placeholder inside a custom widget that holds an ordered sequence of top-level widgets
 * plus a template name string. Children enter and leave through the explicit
 * IParent<AbstractTopLevelWidget> members, which run the sequence change inside the owner eSpace's
 * scope-cache update and then raise collection notifications. The private ChildWidgets setter
 * records an undo field change before it swaps the sequence. The template name and the child
 * sequence pass through binary undo serialization, XML save and load, and merge, and each path is
 * gated per field by its metadata object (ShouldSerialize, ShouldSave, ShouldLoad, SkipProperty).
 * Type queries report which child collections can hold an object of a given type, and the visitor,
 * scope and grid-layout hooks hand events to shared base helpers.
 */
#pragma warning disable
namespace ServiceStudio.Model {
  using System;
  using System.Linq;
  using C5;
  using BridaNia.RuntimeCommon;
  using BridaNia.MetaModel;
  using BridaNia.ObjectKeys;
  using ServiceStudio.CopyPaste;
  using System.Collections.Generic;
  using ServiceStudio.Commands;
  using BridaNia.Model.Implementation;
  using ServiceStudio.Serialization;
  using BridaNia.MetaModel.Enumerations;
  using ServiceStudio.WeakReferences;
  using ServiceStudio.Model.Interfaces;
  using ServiceStudio.Model.PropertyDescriptors;
  using ServiceStudio.Common.FeatureManagement;
  using ServiceStudio.Merge;
  using System.Diagnostics;
  using static ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces;
  
  public static partial class NRWebWidgets {
    
    public sealed partial class CustomPlaceholderWidget : AbstractNRWebWidget, BridaNia.Model.UI.IWidget, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.UI.Mobile.IContent, BridaNia.Model.UI.Mobile.IContentSignature, BridaNia.Model.UI.Mobile.Widgets.IMobileWidget, BridaNia.Model.UI.Mobile.Widgets.IMobileWidgetSignature, ServiceStudio.Model.Interfaces.ITopLevelWebWidgetParent, ServiceStudio.Model.Interfaces.ITopLevelWidgetParent, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.ICustomPlaceholderWidget, ServiceStudio.Model.Interfaces.IAbstractNRWebWidget, ServiceStudio.Model.Interfaces.IAbstractWebWidget, ServiceStudio.Model.Interfaces.IWidget, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.PluginAPI.Model.IReferenceableObject, ServiceStudio.PluginAPI.Model.IModelObjectWithName, ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets, ServiceStudio.Model.Interfaces.IWidgetThatCanHandleDrop, ServiceStudio.Model.Interfaces.IWebCustomPlaceholderWidget, ServiceStudio.Model.Interfaces.IParent<AbstractTopLevelWidget> {
      // Starts as an empty sequence. InitializeCollectionDuringLoad or AddChild (through
      // Collections.Initialize) later swaps it for a sequence created for this owner and
      // ChildWidgetsCollectionMetadata.
      private ISSSequence<AbstractTopLevelWidget> _childWidgets = Collections.EmptySequence<AbstractTopLevelWidget>();
      
      [System.Diagnostics.DebuggerNonUserCode()]
      public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
        if ((typeof(Type) == typeof(AbstractVariable))) {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(AbstractWidget))) {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(Argument))) {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(CustomEventHandler))) {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(CustomProperty))) {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(ExtendedEvent))) {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(ExtendedProperty))) {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(IClientPlaceholderWidget))) {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(ICustomEventsConsumer))) {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(ICustomObject))) {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(IHtmlElementWidget))) {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(IIfWidget))) {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(IInputOrOutputParameter))) {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(IInputParameter))) {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(IInputParametersConsumer))) {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(IInputParametersProvider))) {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(IIntermediateObject))) {
          // IIntermediateObject is the only branch here that yields two collections: metadata
          // entries sitting on this widget, and anything nested under the child widgets.
          yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(IIntermediateObjectWithCommands))) {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(IObjectThatMayContainJavaScript))) {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(IObjectWithCalculatedName))) {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(IObjectWithChangeTracking))) {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(IObjectWithDefaultValue))) {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(IObjectWithDestinationProperty))) {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(IObjectWithMetadata))) {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(IObjectWithPropertiesReferedByName))) {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(IObjectWithTypeConversions))) {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(IObjectWithTypeProperty))) {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(IObjectWithWritableName))) {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(IParameter))) {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(IPlaceholderWidget))) {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(IReferableWidget))) {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(IReferedByName))) {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(IReferenceableElement))) {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot))) {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(IWatchable))) {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(IWebBlockInstanceWidget))) {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(IWidget))) {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(NREvents.AbstractClientSideEvent))) {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(CustomWidget))) {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(Variables.AbstractInputParameter))) {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        // Reached only when no branch matched, so the sequence ends empty after this call.
        // Whatever the call does with an unlisted type is decided in AbstractObject.
        AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
      }
      
      [System.Diagnostics.DebuggerNonUserCode()]
      public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
        if ((typeof(Type) == typeof(AbstractWidget))) {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(IClientPlaceholderWidget))) {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(ICustomEventsConsumer))) {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(ICustomObject))) {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(IHtmlElementWidget))) {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(IIfWidget))) {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(IInputParametersConsumer))) {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(IIntermediateObject))) {
          // Unlike the any-depth query, ChildWidgets is not yielded for IIntermediateObject,
          // because such objects sit directly only in the metadata collection.
          yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(IObjectWithCalculatedName))) {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(IObjectWithMetadata))) {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(IObjectWithPropertiesReferedByName))) {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(IObjectWithWritableName))) {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(IPlaceholderWidget))) {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(IReferableWidget))) {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(IReferedByName))) {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(IReferenceableElement))) {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(IWatchable))) {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(IWebBlockInstanceWidget))) {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(IWidget))) {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        if ((typeof(Type) == typeof(CustomWidget))) {
          yield return ChildWidgetsCollectionMetadata;
          yield break;
        }
        // The fall-through case again yields no collections.
        AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
      }
      
      // The getter returns the live sequence. Callers such as AddChild mutate it in place, and
      // only the private setter replaces it.
      public ISSSequence<AbstractTopLevelWidget> ChildWidgets {
        get {
          return _childWidgets;
        }
        private set {
          // Compares references. Assigning the same instance records no undo operation, so
          // repeated Collections.Initialize calls that return the existing sequence leave no undo
          // trace.
          if ((_childWidgets != value)) {
            // Called while _childWidgets still holds the old sequence. The undo operation receives
            // the static accessor delegates rather than the values themselves.
            ServiceStudio.Undo.Operations.CreateChangeField(this, _childWidgetsGetter, _childWidgetsSetter);
            _childWidgets = value;
          }
        }
      }
      
      // Reorders the child sequence to follow the matched foreign object during a merge. The cast
      // requires the match to be another CustomPlaceholderWidget.
      internal override void MergeSequencesOrder() {
        base.MergeSequencesOrder();
        CustomPlaceholderWidget foreignObject = ((CustomPlaceholderWidget)(this.Match.ForeignObject));
        if ((this.Match.SkipProperty(CollectionIndex.ChildWidgets) == false)) {
          // A ChildMoved update is raised only when MergeOrderWith reports that the order changed,
          // so a merge that leaves the order alone sends no notification.
          if (((ChildWidgets != null) && ChildWidgets.MergeOrderWith(foreignObject.ChildWidgets))) {
            OnCollectionUpdate(CustomPlaceholderWidget.ChildWidgetsCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
          }
        }
      }
      
      // Lists the child collections in a fixed order: text resources, then widgets, then metadata.
      // The first and last come from inherited metadata.
      public sealed override IEnumerable<CollectionMetadata> ChildCollections {
        get {
          yield return CustomPlaceholderWidget.TextResourcesCollectionMetadata;
          yield return CustomPlaceholderWidget.ChildWidgetsCollectionMetadata;
          yield return CustomPlaceholderWidget.MetadataCollectionMetadata;
        }
      }
      
      public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind) {
        if ((collectionIndex == CollectionIndex.ChildWidgets)) {
          // Accepts a kind only if it is an AbstractTopLevelWidgetKind and it also agrees, through
          // IsAllowedIn(this), to be placed under this particular widget.
          return ((childKind is AbstractTopLevelWidgetKind) && childKind.IsAllowedIn(this));
        }
        return base.AcceptsKindInCollection(collectionIndex, childKind);
      }
      
      protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects) {
        if ((collectionIndex == CollectionIndex.ChildWidgets)) {
          // Returns the field itself. skipUnloadedObjects has no effect for this collection.
          return _childWidgets;
        }
        return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
      }
      
      // Prepares ChildWidgets before loaded children are added, sized by capacity. Entries that
      // already exist must all come from the system structure, and they are carried over ahead of
      // the loaded ones.
      internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity) {
        if ((collectionIndex == CollectionIndex.ChildWidgets)) {
          // With this feature enabled, a writable sequence is tolerated when the collection index
          // may contain system objects. Otherwise the sequence must still be the read-only empty
          // placeholder.
          if (ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
            (_childWidgets.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
          }
          else {
            _childWidgets.IsReadOnly.MustBeTrue();
          }
          if (_childWidgets.IsEmpty()) {
            // Common case: nothing is present yet, so a fresh sequence of exactly capacity is
            // created.
            _childWidgets = Collections.CreateSSSequence<AbstractTopLevelWidget>(this, CustomPlaceholderWidget.ChildWidgetsCollectionMetadata, capacity);
          }
          else {
            _childWidgets.All((x) => 
            {
              return x.FromSystemStructure;
            }).MustBeTrue();
            ISSSequence<AbstractTopLevelWidget> tempCollection = _childWidgets;
            // For example, with capacity 4 and 2 system widgets already present, the new sequence
            // has capacity 6 and the 2 system widgets take positions 0 and 1.
            _childWidgets = Collections.CreateSSSequence<AbstractTopLevelWidget>(this, CustomPlaceholderWidget.ChildWidgetsCollectionMetadata, (capacity + tempCollection.Count));
            _childWidgets.AddAll(tempCollection);
          }
          // Returns early so that the base class never also initializes the ChildWidgets index.
          return;
        }
        base.InitializeCollectionDuringLoad(collectionIndex, capacity);
      }
      
      public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex) {
        if ((collectionIndex == CollectionIndex.ChildWidgets)) {
          return ChildWidgets.IsEmpty();
        }
        return base.ChildCollectionIsEmpty(collectionIndex);
      }
      
      void ServiceStudio.Model.Interfaces.IParent<AbstractTopLevelWidget>.AddChild(AbstractTopLevelWidget child, bool isLazyLoading) {
        // The replacement and the insertion both run inside DoModelChangeAffectingScopeCaches,
        // with isLazyLoading passed through. OnAfterChildAdded and the ChildCreated notification
        // run only after that block returns.
        OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate() 
        {
          // Assigns through the property, so a newly created sequence is recorded for undo. If the
          // same sequence comes back, the setter's reference check records nothing.
          ChildWidgets = Collections.Initialize(ChildWidgets, this, CustomPlaceholderWidget.ChildWidgetsCollectionMetadata);
          ChildWidgets.Add(child).AndCheckResult();
        });
        OnAfterChildAdded(child);
        OnCollectionUpdate(CustomPlaceholderWidget.ChildWidgetsCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
      }
      
      void ServiceStudio.Model.Interfaces.IParent<AbstractTopLevelWidget>.RemoveChild(AbstractTopLevelWidget child) {
        // Looks up the index before removal and checks it, so a child that is not in the sequence
        // fails here. The old index is later passed to OnAfterChildRemoved, which forwards it to
        // the grid layout.
        int indexInParent = ChildWidgets.IndexOf(child).AndCheckResult();
        OwnerESpace.DoModelChangeAffectingScopeCaches(false, delegate() 
        {
          ChildWidgets.RemoveAt(indexInParent);
        });
        // Removal notifies the collection first and then runs the after-removed hook, which is the
        // reverse of the order AddChild uses.
        OnCollectionUpdate(CustomPlaceholderWidget.ChildWidgetsCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
        OnAfterChildRemoved(child, indexInParent);
      }
      
      void ServiceStudio.Model.Interfaces.IParent<AbstractTopLevelWidget>.OnChildUpdate(AbstractTopLevelWidget child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
        // Reports a child's own change as a ChildUpdated on this collection. It forwards the
        // original change metadata, owner and change-tracking flag so that listeners can see where
        // the change came from.
        OnCollectionUpdate(CustomPlaceholderWidget.ChildWidgetsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
        OnAfterChildUpdated(child);
      }
      
      CollectionMetadata ServiceStudio.Model.Interfaces.IParent<AbstractTopLevelWidget>.GetChildCollectionMetadata(AbstractTopLevelWidget child) {
        // Top-level widget children live only in ChildWidgets, so the child argument is not
        // inspected here or in GetChildCollection.
        return ChildWidgetsCollectionMetadata;
      }
      
      ISSCollection<AbstractTopLevelWidget> ServiceStudio.Model.Interfaces.IParent<AbstractTopLevelWidget>.GetChildCollection(AbstractTopLevelWidget child) {
        return ChildWidgets;
      }
      
      public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind) {
        // Maps any AbstractTopLevelWidgetKind to ChildWidgets without the IsAllowedIn check that
        // AcceptsKindInCollection applies. Other kinds go to the base class.
        if ((kind is AbstractTopLevelWidgetKind)) {
          return ChildWidgetsCollectionMetadata;
        }
        return base.GetChildCollectionMetadataForKind(kind);
      }
      
      // Key-based constructor. It resets the child sequence to empty and leaves all other setup to
      // the base constructor.
      private CustomPlaceholderWidget(BridaNia.ObjectKeys.ObjectKey key) : 
              base(key) {
        _childWidgets = Collections.EmptySequence<AbstractTopLevelWidget>();
      }
      
      // Forwards to the IParent<CustomPlaceholderWidget> overload by casting the CustomWidget
      // parent.
      public CustomPlaceholderWidget(CustomWidget parent) : 
              this(((ServiceStudio.Model.Interfaces.IParent<CustomPlaceholderWidget>)(parent))) {
      }
      
      public CustomPlaceholderWidget(ServiceStudio.Model.Interfaces.IParent<CustomPlaceholderWidget> parent) : 
              base(parent.AsAbstractObject) {
        _childWidgets = Collections.EmptySequence<AbstractTopLevelWidget>();
        // OnAfterInit runs under this object's write lock. The finally block releases the lock
        // even when initialization throws.
        EnterWriteLock();
        try {
          OnAfterInit();
        }
        finally {
          ExitWriteLock();
        }
      }
      
      // Rebuilds the object from an undo stream. After the base fields, it reads the template name
      // and then the child sequence, which is the order Serialize writes them.
      public CustomPlaceholderWidget(ServiceStudio.Undo.IUndoDeserializer reader) : 
              base(reader) {
        _childWidgets = Collections.EmptySequence<AbstractTopLevelWidget>();
        reader.Read(out _templateName);
        reader.Read(out _childWidgets);
        // A null sequence read from the stream is replaced with an empty one, because other
        // members call IsEmpty, Count and IndexOf on ChildWidgets without a null check.
        if ((_childWidgets == null)) {
          _childWidgets = Collections.EmptySequence<AbstractTopLevelWidget>();
        }
      }
      
      // Writes the base fields first, then each field only when the writer asks for its metadata,
      // in the same order the undo constructor reads them.
      public override void Serialize(ServiceStudio.Serialization.IBinarySerializer writer) {
        base.Serialize(writer);
        if (writer.ShouldSerialize(CustomPlaceholderWidget.TemplateNamePropertyMetadata)) {
          writer.Write(_templateName);
        }
        if (writer.ShouldSerialize(CustomPlaceholderWidget.ChildWidgetsCollectionMetadata)) {
          writer.Write(ChildWidgets);
        }
      }
      
      public override void LoadCriticalPropertyAttributes(ServiceStudio.Serialization.IObjectSimpleAttributeReader loader) {
        base.LoadCriticalPropertyAttributes(loader);
        // The template name is read here with the critical attributes, while the child widgets
        // load separately in InnerLoadChildren.
        _templateName = loader.GetString(CustomPlaceholderWidget.TemplateNamePropertyMetadata);
      }
      
      public override void SavePropertyAttributes(ServiceStudio.Serialization.IXmlSerializer saver) {
        base.SavePropertyAttributes(saver);
        // The attribute is written only when the saver decides that this property should be saved
        // for this object.
        if (saver.ShouldSave(this, CustomPlaceholderWidget.TemplateNamePropertyMetadata)) {
          saver.AddAttribute(CustomPlaceholderWidget.TemplateNamePropertyMetadata, _templateName);
        }
      }
      
      protected override void InnerLoadChildren(ServiceStudio.Serialization.IXmlDeserializer loader) {
        base.InnerLoadChildren(loader);
        if (loader.ShouldLoad(CustomPlaceholderWidget.ChildWidgetsCollectionMetadata)) {
          // Delegates child creation to the loader by collection index. Each loaded child then
          // reaches this widget through InitializeCollectionDuringLoad and AddChild.
          loader.LoadChildren(this, CollectionIndex.ChildWidgets);
        }
      }
      
      public override void SaveChildren(ServiceStudio.Serialization.IXmlSerializer saver) {
        base.SaveChildren(saver);
        if (saver.ShouldSave(this, CustomPlaceholderWidget.ChildWidgetsCollectionMetadata)) {
          // Passes the current Count together with the sequence to the saver.
          saver.SaveChildren(this, CustomPlaceholderWidget.ChildWidgetsCollectionMetadata, ChildWidgets, ChildWidgets.Count);
        }
      }
      
      [System.Diagnostics.DebuggerNonUserCode()]
      public sealed override void Accept(WidgetVisitor visitor) {
        // The cast to ICustomPlaceholderWidget selects the visitor overload for this widget type
        // at compile time. The same applies to the enter and exit calls below.
        visitor.Visit(((ICustomPlaceholderWidget)(this)));
      }
      
      protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor) {
        return visitor.OnEnter(((ICustomPlaceholderWidget)(this)));
      }
      
      protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor) {
        visitor.OnExit(((ICustomPlaceholderWidget)(this)));
      }
      
      // Keeps the grid layout in step when a child moves, for example passing old index 0 and new
      // index 2. Children that are IGridChildWidget, and children that are not widgets, are
      // skipped.
      internal override void OnAfterChildMoved(AbstractObject child, int oldIndexInParent, int newIndexInParent) {
        base.OnAfterChildMoved(child, oldIndexInParent, newIndexInParent);
        if (((child is ServiceStudio.Model.Interfaces.IWidget) && (child is ServiceStudio.Model.Interfaces.IGridChildWidget) == false)) {
          GridLayout.OnAfterChildWidgetMoved(oldIndexInParent, newIndexInParent);
        }
      }
      
      // Same filter as for moves. The grid layout receives the index the removed widget held
      // before removal.
      protected override void OnAfterChildRemoved(AbstractObject child, int oldIndexInParent) {
        base.OnAfterChildRemoved(child, oldIndexInParent);
        if (((child is ServiceStudio.Model.Interfaces.IWidget) && (child is ServiceStudio.Model.Interfaces.IGridChildWidget) == false)) {
          GridLayout.OnAfterChildWidgetRemoved(oldIndexInParent);
        }
      }
      
      // Only updates to ChildWidgets trigger OnWidgetCollectionUpdated, and the update reason is
      // passed along. Other collections get the base handling only.
      protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason) {
        base.InnerOnAfterCollectionUpdate(collection, reason);
        if ((collection == CustomPlaceholderWidget.ChildWidgetsCollectionMetadata)) {
          this.OnWidgetCollectionUpdated(reason);
        }
      }
      
      // After a merge, a property update for the template name is raised only if the merge
      // actually set it.
      protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet) {
        base.CallEventsForMergedProperties(wasSet);
        if (wasSet(CustomPlaceholderWidget.TemplateNamePropertyMetadata)) {
          OnPropertyUpdate(CustomPlaceholderWidget.TemplateNamePropertyMetadata);
        }
      }
      
      // Copies the template name from the matched foreign object with SetReason.Merge. When the
      // match skips the property, it is added to skippedProperties so the caller knows it was left
      // unchanged.
      internal override void MergeRegularProperties(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties) {
        base.MergeRegularProperties(skippedProperties);
        CustomPlaceholderWidget foreignObject = ((CustomPlaceholderWidget)(this.Match.ForeignObject));
        if (Match.SkipProperty(CustomPlaceholderWidget.TemplateNamePropertyMetadata)) {
          skippedProperties.Add(CustomPlaceholderWidget.TemplateNamePropertyMetadata);
        }
        else {
          this.SetTemplateName(foreignObject.TemplateName, SetReason.Merge);
        }
      }
      
      // Every scope lookup for this widget wraps it in a new CustomPlaceholderWidgetScopeEntry
      // with the given parent and context.
      public sealed override ServiceStudio.Scope.ScopeEntry AsScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context) {
        return new CustomPlaceholderWidgetScopeEntry(parent, context, this);
      }
      
      protected override ServiceStudio.Scope.ScopeCache CreateTopLevelScopeEntriesCache() {
        return new CustomPlaceholderWidgetScopeCache(this);
      }
      
      // A change to the template name raises the preview generation of this object and then of its
      // referrers, so previews that depend on the template are refreshed.
      protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, ServiceStudio.Import.IImportAdditionalData> additionalDataGetter) {
        base.InnerRefreshState(reason, wasSet, additionalDataGetter);
        if (wasSet(CustomPlaceholderWidget.TemplateNamePropertyMetadata)) {
          this.IncreasePreviewGeneration(ContentObjectChangeType.Self);
          this.IncreaseReferersPreviewGeneration();
        }
      }
      
      // These static accessors read and write the backing fields directly, bypassing the public
      // properties, so they trigger neither an undo record nor a notification.
      private static System.Func<CustomPlaceholderWidget, string> _templateNameGetter = (obj => obj._templateName);
      
      private static System.Action<CustomPlaceholderWidget, string> _templateNameSetter = ((obj, val) => {
              obj._templateName = val;
      });
      
      // This single instance is the key that every template-name check in this class compares
      // against, including ShouldSerialize, ShouldSave, SkipProperty and wasSet.
      public static readonly global::ServiceStudio.Model.PropertyMetadata TemplateNamePropertyMetadata = new global::ServiceStudio.Model.PropertyMetadata("TemplateName", null, false, "", true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);
      
      // These accessors are handed to CreateChangeField in the ChildWidgets setter.
      private static System.Func<CustomPlaceholderWidget, ISSSequence<AbstractTopLevelWidget>> _childWidgetsGetter = (obj => obj._childWidgets);
      
      private static System.Action<CustomPlaceholderWidget, ISSSequence<AbstractTopLevelWidget>> _childWidgetsSetter = ((obj, val) => {
              obj._childWidgets = val;
      });
      
      // Ties CollectionIndex.ChildWidgets to AbstractTopLevelWidgetKind, which matches the kind
      // test in AcceptsKindInCollection and GetChildCollectionMetadataForKind.
      public static readonly global::ServiceStudio.Model.CollectionMetadata ChildWidgetsCollectionMetadata = new global::ServiceStudio.Model.CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.ChildWidgets, "Widgets", false, false, true, false, false, true, false, null, "All", false, typeof(AbstractTopLevelWidgetKind), false, false, false, false, false, false, false, false, false, false);
      
      // String descriptor for the template name. Unlike the static field accessors above, its
      // getter and setter go through the public TemplateName property, and its first delegate
      // returns null for any object.
      private static PropertyDescriptor<CustomPlaceholderWidget, string> TemplateNamePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.StringPropertyDescriptor<CustomPlaceholderWidget>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.TemplateName, "TemplateName", "TemplateName", null, null, false, false, false, false, false, false, false, ((Func<IObject, object>)((IObject obj) => {
              return null;
      })), null), ((Func<CustomPlaceholderWidget, PropertyMetadata>)((CustomPlaceholderWidget o) => {
              return TemplateNamePropertyMetadata;
      })), ((Func<CustomPlaceholderWidget, string>)((CustomPlaceholderWidget obj) => {
              return obj.TemplateName;
      })), ((Action<CustomPlaceholderWidget, string>)((CustomPlaceholderWidget obj, string val) => {
              obj.TemplateName = val;
      })), false);
    }
  }
}
