/*
 * Models the List widget, a top-level widget that owns an ordered sequence of ListItem children in
 * collection index 152, described by ItemsCollectionMetadata. Children are added, removed and
 * updated through the explicit IParent<ListItem> members; each change runs inside a
 * scope-cache-affecting model change and then raises collection-update notifications. Replacing
 * the sequence goes through the Items setter, which records an undo field change using static
 * getter and setter delegates. XML and binary loading, merge reordering and the nested Kind
 * together control creation, placement (only under a Task, one List per Task unless loading) and
 * persistence.
 */
using C5;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;

namespace ServiceStudio.Model
{
    public static partial class TutorialWidgets // List
    {
        public sealed partial class List : TutorialWidgets.AbstractTopLevelWidget, ServiceStudio.Model.Interfaces.IHtmlElementWidget, ServiceStudio.Model.Interfaces.IParent<TutorialWidgets.ListItem>
        {
            /// <summary>
            /// Starts as the shared empty sequence and is replaced by a real sequence only when
            /// children are loaded or added.
            /// </summary>
            private ISSSequence<ListItem> _items = Collections.EmptySequence<ListItem>();
            /// <summary>
            /// Static accessor delegates that let the undo system read and restore _items without
            /// going through the property setter.
            /// </summary>
            private static readonly System.Func<List, ISSSequence<ListItem>> _itemsGetter;
            private static readonly System.Action<List, ISSSequence<ListItem>> _itemsSetter;
            /// <summary>
            /// Metadata for the Items collection, built in the static constructor with collection
            /// index 152 and the ListItem kind.
            /// </summary>
            public static readonly CollectionMetadata ItemsCollectionMetadata;
            public sealed override TutorialWidgets.AbstractTopLevelWidgetKind AbstractTopLevelWidgetKind
            {
                // Returns the singleton kind object for List.
                get { return TutorialWidgets.AbstractTopLevelWidgetKind<List.Kind>.Instance; }
            }
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor)
            {
                visitor.Visit(this);
            }
            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                return visitor.OnEnter(this);
            }
            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                visitor.OnExit(this);
            }
            /// <summary>
            /// Lists the collections of this widget in which objects of the requested type may
            /// appear at any depth. Each matched type returns at once via yield break. For
            /// IIntermediateObject both the metadata collection and Items are returned.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                if (typeof(Type) == typeof(AbstractWidget))
                {
                    yield return ItemsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget))
                {
                    yield return ItemsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget))
                {
                    yield return ItemsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget))
                {
                    yield return ItemsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    yield return ItemsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
                {
                    yield return ItemsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
                {
                    yield return ItemsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
                {
                    yield return ItemsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
                {
                    yield return ItemsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
                {
                    yield return ItemsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.TutorialWidgets.HighlightContainer))
                {
                    yield return ItemsCollectionMetadata;
                    yield break;
                }
                // Types not matched above fall through to this check, after which the sequence
                // ends without yielding anything.
                global::ServiceStudio.Model.AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
            /// <summary>
            /// Narrower version for children held directly. For example IIfWidget yields Items in
            /// the method above but nothing here, and IIntermediateObject yields only the metadata
            /// collection.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                if (typeof(Type) == typeof(AbstractWidget))
                {
                    yield return ItemsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget))
                {
                    yield return ItemsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
                {
                    yield return ItemsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
                {
                    yield return ItemsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
                {
                    yield return ItemsCollectionMetadata;
                    yield break;
                }
                global::ServiceStudio.Model.AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
            /// <summary>
            /// The setter acts only when the reference changes, and it records an undo change-field
            /// operation before storing the new sequence, so undo can restore the old reference.
            /// </summary>
            public ISSSequence<TutorialWidgets.ListItem> Items
            {
                get { return this._items; }
                private set
                {
                    if ((this._items != value))
                    {
                        ServiceStudio.Undo.Operations.CreateChangeField<TutorialWidgets.List, ISSSequence<TutorialWidgets.ListItem>>(this, _itemsGetter, _itemsSetter);
                        this._items = value;
                    }
                }
            }
            /// <summary>
            /// Reorders Items to follow the matched foreign List, unless the merge skips collection
            /// 152 or Items is null. A ChildMoved update is raised only when MergeOrderWith returns
            /// true.
            /// </summary>
            internal override void MergeSequencesOrder()
            {
                base.MergeSequencesOrder();
                // The foreign side of the match is cast to List; listMatch.Items is passed to
                // MergeOrderWith as the order to follow.
                ServiceStudio.Model.TutorialWidgets.List listMatch = (ServiceStudio.Model.TutorialWidgets.List)this.Match.ForeignObject;
                if (((ServiceStudio.Merge.MergeExtensions.SkipProperty(this.Match, ((BridaNia.Model.Implementation.CollectionIndex)(152))) == false)
                            && ((this.Items != null)
                            && ServiceStudio.Model.SSCollectionsExtensions.MergeOrderWith(this.Items, listMatch.Items))))
                {
                    this.OnCollectionUpdate(ItemsCollectionMetadata, global::ServiceStudio.Model.UpdateReason.ChildMoved, null, null, false);
                }
            }
            /// <summary>
            /// Yields the child collections in a fixed order: text resources, then Items, then
            /// widget metadata.
            /// </summary>
            public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    yield return TextResourcesCollectionMetadata;
                    yield return ItemsCollectionMetadata;
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                }
            }
            /// <summary>
            /// Collection 152 accepts only the ListItem kind, and only when that kind also allows
            /// this List as its parent; other indexes are left to the base class.
            /// </summary>
            public override bool AcceptsKindInCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, global::ServiceStudio.Model.AbstractObjectKind childKind)
            {
                if ((collectionIndex == ((BridaNia.Model.Implementation.CollectionIndex)(152))))
                {
                    return (childKind == ServiceStudio.Model.AbstractTutorialWidgetKind<TutorialWidgets.ListItem.Kind>.Instance)
                                && childKind.IsAllowedIn(this);
                }
                return base.AcceptsKindInCollection(collectionIndex, childKind);
            }
            /// <summary>
            /// Returns the raw field for index 152, which may still be the shared empty sequence.
            /// </summary>
            protected override ISSCollection TryGetChildCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, bool skipUnloadedObjects)
            {
                if ((collectionIndex == ((BridaNia.Model.Implementation.CollectionIndex)(152))))
                {
                    return this._items;
                }
                return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }
            /// <summary>
            /// Prepares collection 152 for loading with the given capacity; other indexes go to the
            /// base class.
            /// </summary>
            internal override void InitializeCollectionDuringLoad(BridaNia.Model.Implementation.CollectionIndex collectionIndex, int capacity)
            {
                if ((collectionIndex == ((BridaNia.Model.Implementation.CollectionIndex)(152))))
                {
                    // Before loading, the current sequence must be read-only. When the feature
                    // flag is on, a collection index that may hold system objects also passes.
                    if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    {
                        this._items.IsReadOnly.MustBeTrue();
                    }
                    else
                    {
                        (this._items.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                    }
                    // An empty sequence is simply replaced with a fresh one of the requested
                    // capacity.
                    if (this._items.IsEmpty())
                    {
                        this._items = this.CreateSSSequence<TutorialWidgets.ListItem>(ItemsCollectionMetadata, capacity);
                    }
                    else
                    {
                        // A non-empty sequence may hold only system-structure items. They are
                        // copied to the front of a larger sequence, so loaded items follow them;
                        // for example 2 system items and capacity 5 give a new capacity of 7 with
                        // the system items at positions 0 and 1.
                        this._items.All(((ServiceStudio.Model.TutorialWidgets.ListItem x) =>
                         {
                             return x.FromSystemStructure;
                         })).MustBeTrue();
                        ISSSequence<TutorialWidgets.ListItem> oldItems = this._items;
                        this._items = this.CreateSSSequence<TutorialWidgets.ListItem>(ItemsCollectionMetadata, (capacity + oldItems.Count));
                        this._items.AddAll(oldItems);
                    }
                }
                else
                {
                    base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                }
            }
            public override bool ChildCollectionIsEmpty(BridaNia.Model.Implementation.CollectionIndex collectionIndex)
            {
                if ((collectionIndex == ((BridaNia.Model.Implementation.CollectionIndex)(152))))
                {
                    return this.Items.IsEmpty<TutorialWidgets.ListItem>();
                }
                return base.ChildCollectionIsEmpty(collectionIndex);
            }
            /// <summary>
            /// Adds a child inside a model change that affects scope caches. The after-added hook
            /// runs before the ChildCreated collection update is raised.
            /// </summary>
            void ServiceStudio.Model.Interfaces.IParent<TutorialWidgets.ListItem>.AddChild(TutorialWidgets.ListItem child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, (() =>
                {
                    // Items is reassigned to the result of Initialize before the add. If that
                    // result is a new sequence, the setter records it for undo.
                    this.Items = this.Items.Initialize<TutorialWidgets.ListItem>(this, ItemsCollectionMetadata);
                    this.Items.Add(child).AndCheckResult();
                }));
                this.OnAfterChildAdded(child);
                this.OnCollectionUpdate(ItemsCollectionMetadata, global::ServiceStudio.Model.UpdateReason.ChildCreated, null, null, false);
            }
            void ServiceStudio.Model.Interfaces.IParent<TutorialWidgets.ListItem>.RemoveChild(TutorialWidgets.ListItem child)
            {
                // The index is taken before removal, because OnAfterChildRemoved needs the child's
                // old position; AndCheckResult is applied to the IndexOf result.
                int indexInParent = this.Items.IndexOf(child).AndCheckResult();
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, (() =>
                {
                    this.Items.RemoveAt(indexInParent);
                }));
                // In removal, the collection update is raised before the after-removed hook, the
                // reverse of the order used in AddChild.
                this.OnCollectionUpdate(ItemsCollectionMetadata, global::ServiceStudio.Model.UpdateReason.ChildDeleted, null, null, false);
                this.OnAfterChildRemoved(child, indexInParent);
            }
            /// <summary>
            /// Passes a child's change up as a ChildUpdated update of Items, keeping the original
            /// change metadata and owner, then runs the after-updated hook.
            /// </summary>
            void ServiceStudio.Model.Interfaces.IParent<TutorialWidgets.ListItem>.OnChildUpdate(TutorialWidgets.ListItem child, ServiceStudio.Model.Metadata originalChangeMetadata, ServiceStudio.Model.AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                this.OnCollectionUpdate(ItemsCollectionMetadata, global::ServiceStudio.Model.UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                this.OnAfterChildUpdated(child);
            }
            CollectionMetadata ServiceStudio.Model.Interfaces.IParent<TutorialWidgets.ListItem>.GetChildCollectionMetadata(TutorialWidgets.ListItem child)
            {
                return ItemsCollectionMetadata;
            }
            ISSCollection<TutorialWidgets.ListItem> ServiceStudio.Model.Interfaces.IParent<TutorialWidgets.ListItem>.GetChildCollection(TutorialWidgets.ListItem child)
            {
                return this.Items;
            }
            /// <summary>
            /// Maps the ListItem kind to the Items collection; all other kinds are resolved by the
            /// base class.
            /// </summary>
            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
                if ((kind == ServiceStudio.Model.AbstractTutorialWidgetKind<TutorialWidgets.ListItem.Kind>.Instance))
                {
                    return ItemsCollectionMetadata;
                }
                return base.GetChildCollectionMetadataForKind(kind);
            }
            /// <summary>
            /// Sets up the undo accessor delegates and the Items metadata tied to collection index
            /// 152 and ListItem.Kind.
            /// </summary>
            static List()
            {
                _itemsGetter = ((TutorialWidgets.List obj) =>
                {
                    return obj._items;
                });
                _itemsSetter = ((TutorialWidgets.List obj, ISSSequence<TutorialWidgets.ListItem> val) =>
                {
                    obj._items = val;
                });
                ItemsCollectionMetadata = new CollectionMetadata(((BridaNia.Model.Implementation.CollectionIndex)(152)), null, false, false, true, false, false, false, false, null, "All", false, typeof(TutorialWidgets.ListItem.Kind), false, false, false, false, false, false, false, false, false, false);
            }
            /// <summary>
            /// Each typed-parent constructor casts its parent to the common IParent interface and
            /// forwards to the general constructor.
            /// </summary>
            public List(ScriptNodes.Task parent) : this((ServiceStudio.Model.Interfaces.IParent<TutorialWidgets.AbstractTopLevelWidget>)parent)
            {
            }
            public List(TutorialWidgets.IfBranch parent) : this((ServiceStudio.Model.Interfaces.IParent<TutorialWidgets.AbstractTopLevelWidget>)parent)
            {
            }
            public List(TutorialWidgets.SubTask parent) : this((ServiceStudio.Model.Interfaces.IParent<TutorialWidgets.AbstractTopLevelWidget>)parent)
            {
            }
            public List(TutorialWidgets.ListItem parent) : this((ServiceStudio.Model.Interfaces.IParent<TutorialWidgets.AbstractTopLevelWidget>)parent)
            {
            }
            public List(TutorialWidgets.AbstractContainer parent) : this((ServiceStudio.Model.Interfaces.IParent<TutorialWidgets.AbstractTopLevelWidget>)parent)
            {
            }
            /// <summary>
            /// Creates a List under a parent with an empty Items sequence, then runs OnAfterInit
            /// under the write lock, which is released in finally.
            /// </summary>
            public List(ServiceStudio.Model.Interfaces.IParent<TutorialWidgets.AbstractTopLevelWidget> parent) : base(parent)
            {
                this._items = Collections.EmptySequence<TutorialWidgets.ListItem>();
                EnterWriteLock();
                try
                {
                    this.OnAfterInit();
                }
                finally
                {
                    this.ExitWriteLock();
                }
            }
            /// <summary>
            /// Key-only constructor used by Kind's loader and merge factories; it skips
            /// OnAfterInit.
            /// </summary>
            private List(BridaNia.ObjectKeys.ObjectKey key) : base(key)
            {
                this._items = Collections.EmptySequence<TutorialWidgets.ListItem>();
            }
            /// <summary>
            /// Same as the parent constructor, but also fixes the object key.
            /// </summary>
            [ModelAPIConstructor]
            internal List(ServiceStudio.Model.Interfaces.IParent<TutorialWidgets.AbstractTopLevelWidget> parent, BridaNia.ObjectKeys.ObjectKey key) : base(parent, key)
            {
                this._items = Collections.EmptySequence<TutorialWidgets.ListItem>();
                EnterWriteLock();
                try
                {
                    this.OnAfterInit();
                }
                finally
                {
                    this.ExitWriteLock();
                }
            }
            /// <summary>
            /// Rebuilds a List from the undo stream after the base state. If the stream yields
            /// null, the shared empty sequence is used, so Items is never null after this
            /// constructor.
            /// </summary>
            public List(ServiceStudio.Undo.IUndoDeserializer reader) : base(reader)
            {
                this._items = Collections.EmptySequence<TutorialWidgets.ListItem>();
                reader.Read(out this._items);
                if ((this._items == null))
                {
                    this._items = Collections.EmptySequence<TutorialWidgets.ListItem>();
                }
            }

            /// <summary>
            /// Writes Items after the base state, and only when the writer asks for the Items
            /// collection.
            /// </summary>
            public override void Serialize(ServiceStudio.Serialization.IBinarySerializer writer)
            {
                base.Serialize(writer);
                if (writer.ShouldSerialize(ItemsCollectionMetadata))
                {
                    writer.Write<TutorialWidgets.ListItem>(this.Items);
                }
            }

            /// <summary>
            /// Loads ListItem children into collection 152 when the loader wants this collection.
            /// </summary>
            protected override void InnerLoadChildren(ServiceStudio.Serialization.IXmlDeserializer loader)
            {
                base.InnerLoadChildren(loader);
                if (loader.ShouldLoad(ItemsCollectionMetadata))
                {
                    loader.LoadChildren(this, ((BridaNia.Model.Implementation.CollectionIndex)(152)));
                }
            }

            /// <summary>
            /// Saves each ListItem as a child, passing the current count, when the saver wants the
            /// Items collection.
            /// </summary>
            public override void SaveChildren(ServiceStudio.Serialization.IXmlSerializer saver)
            {
                base.SaveChildren(saver);
                if (saver.ShouldSave(this, ItemsCollectionMetadata))
                {
                    saver.SaveChildren<TutorialWidgets.ListItem>(this, ItemsCollectionMetadata, this.Items, this.Items.Count);
                }
            }

            public sealed partial class Kind : AbstractTopLevelWidgetKind<TutorialWidgets.List.Kind>
            {
                /// <summary>
                /// Tag name used for this kind.
                /// </summary>
                public override string TagName {
                    get {
                        return "TutorialWidgets.List";
                    }
                }

                /// <summary>
                /// Name shown for this kind.
                /// </summary>
                public override string DisplayName {
                    get {
                        return "List";
                    }
                }

                /// <summary>
                /// Icon loaded once in the static constructor and shared by every List.
                /// </summary>
                public override global::ServiceStudio.Model.Icon Icon {
                    get {
                        return _icon;
                    }
                }
                static global::ServiceStudio.Model.Icon _icon;

                /// <summary>
                /// Always true, so this kind is kept out of automatic documentation.
                /// </summary>
                public override bool ExcludeFromAutoDoc {
                    get {
                        return true;
                    }
                }

                /// <summary>
                /// Loader and merge factories use the key-only constructor, so no parent is
                /// attached and OnAfterInit is not run.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(global::BridaNia.ObjectKeys.ObjectKey key)
                {
                    return new TutorialWidgets.List(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(global::BridaNia.ObjectKeys.ObjectKey key)
                {
                    return new TutorialWidgets.List(key);
                }

                /// <summary>
                /// Creates a List attached to the given parent through the general parent
                /// constructor.
                /// </summary>
                public override AbstractTopLevelWidget CreateInstanceInParent(IParent<AbstractTopLevelWidget> parent)
                {
                    return new TutorialWidgets.List(parent);
                }

                /// <summary>
                /// The base rule must pass, and the parent kind must be the Task kind.
                /// </summary>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    return BaseIsAllowedInKind(parentKind) && parentKind == Nodes.AbstractContentNodeKind<ScriptNodes.Task.Kind>.Instance;
                }

                public override global::BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass {
                    get {
                        return global::BridaNia.Model.Implementation.SoftwareUnitClass.List;
                    }
                }

                /// <summary>
                /// The only property exposed here is the inherited custom style.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties {
                    get {
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractWidget.CustomStylePropertyDescriptor, AbstractWidget.CustomStylePropertyMetadata);
                        yield break;
                    }
                }

                /// <summary>
                /// Declares no runtime properties.
                /// </summary>
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties {
                    get { return Enumerable.Empty<Triplet<string, bool, string>>(); }
                }

                /// <summary>
                /// Child collections declared for this kind: widget metadata, then Items.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children {
                    get {
                        yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                        yield return TutorialWidgets.List.ItemsCollectionMetadata;
                        yield break;
                    }
                }

                /// <summary>
                /// After the base check passes, the parent is cast to Task. A Task that already has
                /// a direct List child refuses another one, unless the Task is loading or
                /// importing.
                /// </summary>
                public override bool IsAllowedIn(AbstractObject parent)
                {
                    if (!base.IsAllowedIn(parent)) return false;
                    ScriptNodes.Task t = (ScriptNodes.Task) parent;
                    return t.IsLoadingOrImporting || t.GetDirectChildrenOfType<TutorialWidgets.List>().IsEmpty();
                }

                static Kind()
                {
                    _icon = ModelExtensions.ToIcon ("ServiceStudio.Framework/Images/List.ico");
                }
            }

            /// <summary>
            /// Scope cache for a List; it adds only the entries that the base class adds.
            /// </summary>
            private class ListScopeCache : AbstractTopLevelWidgetScopeCache
            {
                private TutorialWidgets.List Owner {
                    get {
                        return (TutorialWidgets.List) owner;
                    }
                }

                public ListScopeCache (TutorialWidgets.List owner) : base(owner) {}

                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            /// <summary>
            /// Scope entry for a List; it adds nothing beyond the base entry.
            /// </summary>
            private class ListScopeEntry : AbstractTopLevelWidgetScopeEntry
            {
                private TutorialWidgets.List Owner {
                    get {
                        return (TutorialWidgets.List) OwnerObject;
                    }
                }

                public ListScopeEntry(ScopeEntry parent, AbstractObject context, TutorialWidgets.List owner) : base(parent, context, owner) {}
            }
        } // List
    }
}
