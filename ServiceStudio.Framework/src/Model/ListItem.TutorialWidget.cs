/*
 * Models a list-item tutorial widget that renders as an HTML "li" element and owns one ordered
 * collection of top-level child widgets under the Widgets collection index. Children are added and
 * removed through the explicit IParent members, which run the change inside the owning eSpace's
 * scope-cache update and then raise collection-update events. The ChildWidgets setter records an
 * undo change before it swaps in a new sequence. The same sequence is allocated during load by
 * InitializeCollectionDuringLoad, written by the binary and XML serializers, reordered during
 * merge, and checked by verification, which reports an item with no children. The nested Kind
 * allows the item only under a List parent, and the nested scope classes connect it to scope
 * lookup.
 */
namespace ServiceStudio.Model
{
    using global::System;
    using C5;
    using global::System.Linq;
    using global::System.Collections.Generic;
    using global::BridaNia.MetaModel;
    using global::BridaNia.MetaModel.Enumerations;
    using global::BridaNia.MetaModel.ModelFeatures;
    using global::BridaNia.Model;
    using global::BridaNia.Model.Implementation;
    using global::BridaNia.ObjectKeys;
    using global::BridaNia.RuntimeCommon;
    using global::ServiceStudio.Commands;
    using global::ServiceStudio.Common.FeatureManagement;
    using global::ServiceStudio.CopyPaste;
    using global::ServiceStudio.DragDrop;
    using global::ServiceStudio.Import;
    using global::ServiceStudio.Merge;
    using global::ServiceStudio.Model.HtmlModel;
    using global::ServiceStudio.Model.Interfaces;
    using global::ServiceStudio.Model.PropertyDescriptors;
    using global::ServiceStudio.Scope;
    using global::ServiceStudio.Serialization;
    using global::ServiceStudio.Undo;
    using global::ServiceStudio.Verify;
    using global::ServiceStudio.WeakReferences;
    using global::System.Collections;
    using global::ServiceStudio.PluginAPI.DragDrop;
    using global::ServiceStudio.PluginAPI.Commands;

    public static partial class TutorialWidgets
    {
        public sealed partial class ListItem : AbstractTutorialWidget, IHtmlElementWidget, ITopLevelTutorialWidgetParent, IParent<AbstractTopLevelWidget>
        {
            /// <summary>
            /// Starts as a shared empty sequence and is replaced by a real one only when a child is
            /// added or the collection is loaded; every constructor shown resets it, and the
            /// deserializing constructor replaces a null read, so readers never see null from
            /// construction.
            /// </summary>
            private ISSSequence<AbstractTopLevelWidget> _childWidgets = Collections.EmptySequence<AbstractTopLevelWidget>();
            /// <summary>
            /// Raw field accessors given to the undo system so it can read and restore
            /// _childWidgets without going through the ChildWidgets setter; assigned once in the
            /// static constructor.
            /// </summary>
            private static readonly Func<ListItem, ISSSequence<AbstractTopLevelWidget>> _childWidgetsGetter;
            private static readonly Action<ListItem, ISSSequence<AbstractTopLevelWidget>> _childWidgetsSetter;
            /// <summary>
            /// Identity of the Widgets collection: it is the key used for collection-update events,
            /// serialization and load checks and merge skipping, and InnerOnAfterCollectionUpdate
            /// compares it by reference.
            /// </summary>
            public static readonly CollectionMetadata ChildWidgetsCollectionMetadata;
            /// <summary>
            /// These three lists are type-wide caches built on first use and shared by every
            /// ListItem instance.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            private static List<IPropertyDescriptor> propertyCollection;
            /// <summary>
            /// Reports which collections of this item may hold the requested type at any depth: the
            /// listed widget-related types map to ChildWidgets, and anything unlisted yields
            /// nothing and only runs the element-selector type check. Because this is an iterator,
            /// nothing runs, not even that check, until the result is enumerated.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                if (typeof(Type) == typeof(AbstractWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IHtmlElementWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IIfWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IInlineExpressionWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IIntermediateObject))
                {
                    // Intermediate objects may sit in the item's own metadata collection as well
                    // as somewhere below its child widgets, so both collections are reported.
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    yield return ChildWidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithChangeTracking))
                {
                    yield return ChildWidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    yield return ChildWidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
                    yield return ChildWidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IWatchable))
                {
                    yield return ChildWidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(HighlightContainer))
                {
                    yield return ChildWidgetsCollectionMetadata;
                }
                else
                {
                    CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }

            /// <summary>
            /// Immediate-children variant of the method above with the same type switch; it differs
            /// only for IIntermediateObject, where ChildWidgets is left out and just the metadata
            /// collection is reported.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                if (typeof(Type) == typeof(AbstractWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IHtmlElementWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IIfWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IInlineExpressionWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithChangeTracking))
                {
                    yield return ChildWidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    yield return ChildWidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
                    yield return ChildWidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IWatchable))
                {
                    yield return ChildWidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(HighlightContainer))
                {
                    yield return ChildWidgetsCollectionMetadata;
                }
                else
                {
                    CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }


            public ISSSequence<AbstractTopLevelWidget> ChildWidgets 
            { 
                get => _childWidgets;
                
                private set
                {
                    // Assigning the instance already held does nothing, so no undo record is made;
                    // a different instance first records the old value through CreateChangeField,
                    // so undo can put it back.
                    if(!ReferenceEquals(_childWidgets, value))
                    {
                        global::ServiceStudio.Undo.Operations.CreateChangeField<ListItem, ISSSequence<AbstractTopLevelWidget>> (this, _childWidgetsGetter, _childWidgetsSetter);
                        _childWidgets = value;
                    }
                }
            }
            /// <summary>
            /// During merge, after the base merges its own sequences, ChildWidgets is reordered to
            /// follow the foreign item's order unless the match says to skip the Widgets
            /// collection; ChildMoved is raised only when MergeOrderWith reports that the order
            /// changed.
            /// </summary>
            internal override void MergeSequencesOrder()
            {
                base.MergeSequencesOrder();
                // The matched foreign object is cast to ListItem; the cast throws if it is any
                // other type.
                ListItem foreign = (ListItem)(Match.ForeignObject);
                if(!Match.SkipProperty(ChildWidgetsCollectionMetadata.CollectionIndex))
                {
                    if(ChildWidgets != null)
                    {
                        if(ChildWidgets.MergeOrderWith(foreign.ChildWidgets))
                        {
                            OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildMoved);
                        }

                    }

                }

            }

            /// <summary>
            /// Yields text resources, then child widgets, then the inherited metadata collection,
            /// in that order.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    yield return TextResourcesCollectionMetadata;
                    yield return ChildWidgetsCollectionMetadata;
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                }
            }

        
            /// <summary>
            /// The Widgets collection accepts a kind only if it is a top-level widget kind and that
            /// kind's own IsAllowedIn check passes for this item; every other index is decided by
            /// the base class.
            /// </summary>
            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
            {
                switch (collectionIndex)
                {
                    case CollectionIndex.Widgets:
                    {
                       return childKind is AbstractTopLevelWidgetKind && childKind.IsAllowedIn(this);
                    }


                    default:
                        return base.AcceptsKindInCollection(collectionIndex, childKind);
                }
            }

            /// <summary>
            /// Returns the field itself, which is still the shared empty placeholder if nothing has
            /// been added or loaded.
            /// </summary>
            protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
            {
                switch (collectionIndex)
                {
                    case CollectionIndex.Widgets:
                    {
                       return _childWidgets;
                    }


                    default:
                        return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
                }
            }
        
        
            /// <summary>
            /// Allocates the Widgets sequence before the loader fills it, sized by the expected
            /// child count in capacity.
            /// </summary>
            internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
            {
                switch(collectionIndex)
                {
                    case CollectionIndex.Widgets:
                    {
                         // Debug checks: before loading, the field should still be the read-only
                         // placeholder; when the feature flag makes collections holding system
                         // objects writable, a writable collection is also tolerated if this index
                         // may contain system objects.
                         if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                            DebugExtensions.MustBeTrue(_childWidgets.IsReadOnly);
                         else
                            DebugExtensions.MustBeTrue(_childWidgets.IsReadOnly || collectionIndex.MayContainSystemObjects());
                         if (_childWidgets.IsEmpty())
                         {
                            // With nothing present, a fresh sequence is created with exactly the
                            // requested capacity.
                            _childWidgets = Collections.CreateSSSequence<AbstractTopLevelWidget>(this, ChildWidgetsCollectionMetadata, capacity);

                         }
                         else
                         {
                            // Widgets already present here are expected to come from the system
                            // structure. They are copied into a larger sequence ahead of the
                            // loaded ones, so a capacity of 3 with 2 existing widgets allocates
                            // room for 5.
                            DebugExtensions.MustBeTrue(_childWidgets.All(x => x.FromSystemStructure));
                            var previousValue = _childWidgets;
                            _childWidgets = Collections.CreateSSSequence<AbstractTopLevelWidget>(this, ChildWidgetsCollectionMetadata, capacity + previousValue.Count);
                            _childWidgets.AddAll(previousValue);
                         }

                         return;
                    }


                    default:
                    {
                        base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                        return;
                    }
                }
            }

            public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
            {
                switch (collectionIndex)
                {
                    case CollectionIndex.Widgets:
                    {
                        // On the empty placeholder this reports true.
                        return ChildWidgets.IsEmpty();
                    }


                    default:
                        return base.ChildCollectionIsEmpty(collectionIndex);
                }
            }
            /// <summary>
            /// Initialize's result is assigned through the setter, so swapping in a new sequence is
            /// recorded for undo before the add. Both steps run inside
            /// DoModelChangeAffectingScopeCaches, and isLazyLoading is passed through to it.
            /// AndCheckResult asserts that Add succeeded. The child-added hook and the ChildCreated
            /// event fire only after the closure finishes.
            /// </summary>
            void IParent<AbstractTopLevelWidget>.AddChild(AbstractTopLevelWidget child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    ChildWidgets = ChildWidgets.Initialize(this, ChildWidgetsCollectionMetadata);
                    ChildWidgets.Add(child).AndCheckResult();
                }
                );
                OnAfterChildAdded(child);
                OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildCreated);
            }

            void IParent<AbstractTopLevelWidget>.RemoveChild(AbstractTopLevelWidget child)
            {
                // The index is looked up before removal because it is needed both by RemoveAt and,
                // after the child is gone, by OnAfterChildRemoved.
                var indexInParent = ChildWidgets.IndexOf(child).AndCheckResult();
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => ChildWidgets.RemoveAt(indexInParent));
                // Unlike AddChild, the collection event fires before the per-child hook here.
                OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, indexInParent);
            }

            void IParent<AbstractTopLevelWidget>.OnChildUpdate(AbstractTopLevelWidget child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                // A child's change is reported as ChildUpdated on the Widgets collection. The
                // original change metadata and owner are forwarded so listeners higher up can tell
                // which property changed.
                OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            CollectionMetadata IParent<AbstractTopLevelWidget>.GetChildCollectionMetadata(AbstractTopLevelWidget child)
            {
                // Every top-level child lives in the one Widgets collection, so the child argument
                // is not inspected.
                return ChildWidgetsCollectionMetadata;
            }

            ISSCollection<AbstractTopLevelWidget> IParent<AbstractTopLevelWidget>.GetChildCollection(AbstractTopLevelWidget child)
            {
                return ChildWidgets;
            }

            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
                // Any top-level widget kind maps to the Widgets collection; other kinds are
                // resolved by the base class.
                if (kind is AbstractTopLevelWidgetKind)
                {
                    return ChildWidgetsCollectionMetadata;
                }
                else
                {
                    return base.GetChildCollectionMetadataForKind(kind);
                }
            }

            static ListItem()
            {
                _childWidgetsGetter = obj => obj._childWidgets;
                _childWidgetsSetter = (obj, val) => obj._childWidgets = val;
                // Built once per type before any instance exists, so all collection checks in this
                // class compare against this single instance.
                ChildWidgetsCollectionMetadata = new CollectionMetadata(CollectionIndex.Widgets, "Widgets", false, false, true, false, false, true, false, null, "All", false, typeof(AbstractTopLevelWidgetKind), false, false, false, false, false, false, false, false, false, false);
            }

            public ListItem(TutorialWidgets.List parent) : this((IParent<ListItem>)parent)
            {
            }

            /// <summary>
            /// OnAfterInit runs under the write lock, and the finally block releases the lock even
            /// if OnAfterInit throws.
            /// </summary>
            public ListItem(IParent<ListItem> parent) : base(parent.AsAbstractObject)
            {
                _childWidgets = Collections.EmptySequence<AbstractTopLevelWidget>();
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
            /// Key-only constructor used by Kind when the loader or a merge creates an instance; it
            /// takes no lock and does not call OnAfterInit.
            /// </summary>
            private ListItem(ObjectKey key) : base(key)
            {
                _childWidgets = Collections.EmptySequence<AbstractTopLevelWidget>();
            }

            /// <summary>
            /// Base state is read first and the child sequence after it, matching the order
            /// Serialize writes them. A null read is replaced with the empty placeholder so later
            /// IsEmpty and Count calls work.
            /// </summary>
            public ListItem(IUndoDeserializer reader) : base(reader)
            {
                _childWidgets = Collections.EmptySequence<AbstractTopLevelWidget>();
                ((IBinaryDeserializer)reader).Read(out _childWidgets);
                if (_childWidgets == null)
                {
                    _childWidgets = Collections.EmptySequence<AbstractTopLevelWidget>();
                }
            }

            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);
                // The child widgets are written only when the writer asks for this collection,
                // after the base fields.
                if (writer.ShouldSerialize(ChildWidgetsCollectionMetadata))
                {
                    writer.Write<AbstractTopLevelWidget>(ChildWidgets);
                }
            }

            protected override void InnerLoadChildren(IXmlDeserializer loader)
            {
                base.InnerLoadChildren(loader);
                // Base children are loaded first; the Widgets collection is loaded only if the
                // loader asks for it.
                if (loader.ShouldLoad(ChildWidgetsCollectionMetadata))
                {
                    loader.LoadChildren(this, CollectionIndex.Widgets);
                }
            }

            public override void SaveChildren(IXmlSerializer saver)
            {
                base.SaveChildren(saver);
                if (saver.ShouldSave(this, ChildWidgetsCollectionMetadata))
                {
                    // Passes the current Count as the number of children to save.
                    saver.SaveChildren<AbstractTopLevelWidget>(this, ChildWidgetsCollectionMetadata, ChildWidgets, ChildWidgets.Count);
                }
            }

            public sealed override void Accept(WidgetVisitor visitor)
            {
                visitor.Visit(this);
            }
            protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor)
            {
                return visitor.OnEnter(this);
            }
            protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor)
            {
                visitor.OnExit(this);
            }

            /// <summary>
            /// Fixed tag with no CSS classes; the two methods below add no CSS properties, so this
            /// item adds no styling of its own.
            /// </summary>
            public string HtmlTag => "li";

            public string[] CssClasses => EmptyArray<string>.Instance;

            public void GetCssPropertiesFromWidgetProperties(CssPropertyDictionary dictionary)
            {
            }

            public void GetInheritedCssPropertiesFromWidgetProperties(CssPropertyDictionary dictionary)
            {
            }

            protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
            {
                base.InnerOnAfterCollectionUpdate(collection, reason);
                // Only changes to the Widgets collection, matched by reference, are forwarded to
                // the widget-collection handler; other collections stop at the base class.
                if (ReferenceEquals(collection, ChildWidgetsCollectionMetadata))
                {
                    WidgetExtensions.OnWidgetCollectionUpdated(this, reason);
                }
            }

            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                return new ListItemScopeEntry(parent, context, this);
            }

            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new ListItemScopeCache(this);
            }

            protected override List<IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    // Exposes the Widgets collection in the property grid as a single ChildWidgets
                    // descriptor, built on first use.
                    if (specificProperties == null)
                    {
                        specificProperties = new List<IPropertyDescriptor>() { new ChildrenWrapperPropertyDescriptor(CollectionIndex.Widgets, "ChildWidgets") };
                    }
                    return specificProperties;
                }
            }

            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // Under a lock on the type, the combined list is built once: inherited
                    // descriptors (an empty list here) followed by the specific ones, then
                    // reordered by CustomizePropertiesOrder; the result is cached for all
                    // instances.
                    lock (typeof(ListItem))
                    {
                        if (inheritedProperties == null)
                        {
                            inheritedProperties = new List<IPropertyDescriptor>();
                        }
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

            internal override void InnerVerify(Action<VerifyMessage> addMessage)
            {
                base.InnerVerify(addMessage);
                // An item with no child widgets is reported as EmptyListItem, with no message
                // arguments.
                if (ChildWidgets.IsEmpty())
                {
                    addMessage(new VerifyMessage(this, VerifyMessageId.EmptyListItem, Array.Empty<string>()));
                }
            }

            public sealed partial class Kind : AbstractTutorialWidgetKind<TutorialWidgets.ListItem.Kind>
            {
                public override string TagName {
                    get {
                        return "TutorialWidgets.ListItem";
                    }
                }

                public override string DisplayName {
                    get {
                        return "List Item";
                    }
                }

                public override global::ServiceStudio.Model.Icon Icon {
                    get {
                        return _icon;
                    }
                }
                static global::ServiceStudio.Model.Icon _icon;

                public override bool ExcludeFromAutoDoc {
                    get {
                        return true;
                    }
                }

                protected override AbstractObject CreateInstanceFromLoader(global::BridaNia.ObjectKeys.ObjectKey key)
                {
                    return new TutorialWidgets.ListItem(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(global::BridaNia.ObjectKeys.ObjectKey key)
                {
                    return new TutorialWidgets.ListItem(key);
                }

                /// <summary>
                /// Allowed only when the base rules pass and the parent kind equals the List kind
                /// instance, so a ListItem cannot be placed under any other widget.
                /// </summary>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    return BaseIsAllowedInKind(parentKind) && parentKind == TutorialWidgets.AbstractTopLevelWidgetKind<TutorialWidgets.List.Kind>.Instance;
                }

                public override global::BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass {
                    get {
                        return global::BridaNia.Model.Implementation.SoftwareUnitClass.ListItem;
                    }
                }

                /// <summary>
                /// The only property declared for this kind is the shared custom-style property.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties {
                    get {
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                        yield break;
                    }
                }

                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties {
                    get { return Enumerable.Empty<Triplet<string, bool, string>>(); }
                }

                /// <summary>
                /// Lists the metadata collection before the child widgets, unlike the instance's
                /// ChildCollections, which also includes text resources.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children {
                    get {
                        yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                        yield return TutorialWidgets.ListItem.ChildWidgetsCollectionMetadata;
                        yield break;
                    }
                }

                static Kind()
                {
                    // The icon is loaded once, when the Kind type is first used.
                    _icon = ModelExtensions.ToIcon ("ServiceStudio.Framework/Images/ListItem.ico");
                }
            }

            private class ListItemScopeCache : AbstractTutorialWidgetScopeCache
            {
                private TutorialWidgets.ListItem Owner {
                    get {
                        return (TutorialWidgets.ListItem) owner;
                    }
                }

                public ListItemScopeCache (TutorialWidgets.ListItem owner) : base(owner) {}

                /// <summary>
                /// Adds no entries beyond the base class, so a list item contributes nothing extra
                /// to scope lookup.
                /// </summary>
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            private class ListItemScopeEntry : AbstractTutorialWidgetScopeEntry
            {
                private TutorialWidgets.ListItem Owner {
                    get {
                        return (TutorialWidgets.ListItem) OwnerObject;
                    }
                }

                public ListItemScopeEntry(ScopeEntry parent, AbstractObject context, TutorialWidgets.ListItem owner) : base(parent, context, owner) {}
            }
        }
    }
}
