/*
 * Models a list literal expression whose value is built from an ordered sequence of
 * ListLiteralItem children, shown as text like "[ 1, 2 ]". The children live in _items, which
 * starts as a shared empty placeholder. It is replaced by a real sequence either on the first
 * AddChild, through the Items setter so the swap is recorded as a field change, or during load in
 * InitializeCollectionDuringLoad. Binary undo data, XML loading and saving, merge reordering and
 * the IParent callbacks all reach the children through the single ItemsCollectionMetadata. When
 * the expression's type changes, a non-list type deletes the node, and otherwise each item's value
 * is asked to recompute its type. The nested Kind supplies the static description of the node, and
 * the conversion class pairs this kind with ReferenceExpression.
 */
using System;
using System.Collections.Generic;
using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Merge.LCS;
using ServiceStudio.Model;
using ServiceStudio.Import;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using ServiceStudio.Undo;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using System.Linq;
using ServiceStudio.Merge;
using ServiceStudio.Scope;

namespace ServiceStudio.Expressions
{
    /// <summary>
    /// Expression that evaluates to a list literal
    /// </summary>
    public sealed class ListLiteralExpression : AbstractObjectExpression, IParent<ListLiteralItem>
    {
        /// <summary>
        /// Describes the only child collection of this node; it is created in the static
        /// constructor and shared by loading, saving, merging, scope and IParent code.
        /// </summary>
        public static readonly CollectionMetadata ItemsCollectionMetadata;
        /// <summary>
        /// Static and shared by all instances: built on the first read of
        /// SpecificPropertyCollection and never rebuilt.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        /// <summary>
        /// Combined property list cached after its first build under the type lock in
        /// PropertyCollection.
        /// </summary>
        private static List<IPropertyDescriptor> propertyCollection;
        public ListLiteralExpression(AbstractObject parent, IExpressionPropertyDescriptor associatedProperty)
            : base(parent, associatedProperty)
        {
            // Starts with the placeholder sequence; a real, owned sequence is only created by
            // AddChild or InitializeCollectionDuringLoad.
            _items = Collections.EmptySequence<ListLiteralItem>();
        }

        public override string GetText()
        {
            // Joins each item's ToString with ", " between the brackets, so items showing 1 and 2
            // give "[ 1, 2 ]", and an empty list gives "[  ]" with two spaces.
            return "[ " + Items.Select(f => f.ToString()).StrCat(", ") + " ]";
        }

        public override void UpdateExpressionType(bool typeMayHaveChangedInternally = false)
        {
            base.UpdateExpressionType(typeMayHaveChangedInternally);
            // Runs after the base has recomputed ExpressionType, so HandleTypeChange sees the new
            // type.
            HandleTypeChange();
        }

        protected override void HandleTypeChange()
        {
            // A record list type is accepted as is, and the items' values are not refreshed in
            // this case.
            if (ExpressionType is GenericTypes.RecordListGenericType)
            {
                return;
            }

            // A null ExpressionType passes the check below and falls through to the item refresh;
            // only a non-null type that is not a ListType deletes the node.
            ListType typedExpressionType = ExpressionType as ListType;
            //If it's not a list expression, remove it.
            if (typedExpressionType == null && ExpressionType != null)
            {
                Delete();
                return;
            }
            //update the value of each item based on this expression's new type
            Items.Apply(item =>
            {
                // Items with no value are skipped; every other item value recomputes its own type
                // after this list's type changed.
                if (item.Value != null)
                {
                    item.Value.UpdateExpressionType();
                }
            });
        }

        public override bool ContainsReferenceToObject(AbstractObject obj)
        {
            // False for an empty list; otherwise true as soon as one item reports a reference to
            // obj.
            return Items.Any(i => i.ContainsReferenceToObject(obj));
        }

        /// <summary>
        /// Produces the token stream used by LCS comparison: "[" first, "]" last, a "," atom before
        /// every item but the first, and each item's value atoms in between. With two items A and B
        /// this yields "[", A's atoms, ",", B's atoms, "]". A null-valued item adds no atoms but
        /// still gets its separating comma.
        /// </summary>
        protected override IEnumerable<LCSAtom> InnerGetAtoms(LCSStringMinimumDetailLevel detailLevel)
        {
            yield return new LCSAtom("[", '[');
            for (int i = 0; i < Items.Count; ++i)
            {
                if (i != 0)
                {
                    yield return new LCSAtom(",", ',');
                }
                ListLiteralItem item = Items[i];
                if (item.Value != null)
                {
                    foreach (LCSAtom atom in item.Value.GetAtoms(detailLevel))
                    {
                        yield return atom;
                    }
                }
            }
            yield return new LCSAtom("]", ']');
        }

        public override IEnumerable<ParsedExpression> GetParsedExpressions()
        {
            // Flattens the parsed expressions of all items in item order; an empty list yields
            // nothing.
            return Items.SelectMany(i => i.GetParsedExpressions());
        }

        public override void ReplaceSitePropertiesAndSessionVariablesWithLocalVariableAttribute(
            AbstractObject previousObject,
            AbstractObject newObject,
            string newParentName)
        {
            //Foreach item in the list, replace the occurrences of targets with local variables.
            foreach (ParsedExpression parsedExpression in this.GetParsedExpressions())
            {
                // Each item's parsed expression does the replacement itself; this node only
                // forwards the call.
                parsedExpression.ReplaceSitePropertiesAndSessionVariablesWithLocalVariableAttribute(previousObject, newObject, newParentName);
            }
        }
        #region Fixed template

        /// <summary>
        /// Defines everything static related to the ListLiteralExpression class.
        /// </summary>
        public sealed class Kind : AbstractObjectExpressionKind<Kind>
        {
            #region Type Definition and Properties
            /// <summary>
            /// Fixed name of this kind; DisplayName below is the shorter user-facing label.
            /// </summary>
            public override string TagName
            {
                get { return "ListLiteralExpression"; }
            }
            public override string DisplayName
            {
                get { return "List"; }
            }
            public override bool ExcludeFromAutoDoc
            {
                get { return true; }
            }
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                // Both the loader and merge routes use the private key constructor, which leaves
                // the items as the empty placeholder until children are loaded or added.
                return new ListLiteralExpression(key);
            }
            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new ListLiteralExpression(key);
            }

            public override SoftwareUnitClass SoftwareUnitClass
            {
                get { return SoftwareUnitClass.ListLiteralExpression; }
            }

            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
            {
                get
                {
                    // ExpressionType is the only scalar property declared; the items are exposed
                    // as a child collection instead.
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>((PropertyDescriptor)ExpressionTypePropertyDescriptor, ExpressionTypePropertyMetadata);
                }
            }

            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
            {
                get { return Enumerable.Empty<Triplet<string, bool, string>>(); }
            }

            public override IEnumerable<CollectionMetadata> Children
            {
                get
                {
                    // Items is the only child collection of this kind.
                    yield return ItemsCollectionMetadata;
                }
            }
            #endregion
        }
        #endregion

        /// <summary>
        /// Only names the source and target kinds; the conversion itself comes from the generic
        /// base.
        /// </summary>
        public sealed class FromListLiteralExpressionToReferenceExpressionConversion : FromReferenceableElementToReferenceElementConversion<FromListLiteralExpressionToReferenceExpressionConversion>
        {
            #region ObjectConversionStrategy<Expression> Members

            public override AbstractObjectKind SourceKind
            {
                get { return ListLiteralExpression.Kind.Instance; }
            }

            public override AbstractObjectKind TargetKind
            {
                get { return ReferenceExpression.Kind.Instance; }
            }

            #endregion
        }

        #region AbstractExpression Overrides
        public sealed override AbstractObjectExpressionKind AbstractObjectExpressionKind
        {
            get { return AbstractObjectExpressionKind<Kind>.Instance; }
        }
        #endregion

        #region Visitor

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

        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
        {
            // Because this is an iterator, nothing here runs until the result is enumerated.
            // IIntermediateObject and IObjectWithMetadata map to the Items collection and stop;
            // any other type yields no collections after the check call.
            if (typeof(Type) == typeof(IIntermediateObject))
            {
                yield return ItemsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithMetadata))
            {
                yield return ItemsCollectionMetadata;
                yield break;
            }
            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
        {
            // Same rules as the method above, applied to children held directly in this node's
            // collections.
            if (typeof(Type) == typeof(IIntermediateObject))
            {
                yield return ItemsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithMetadata))
            {
                yield return ItemsCollectionMetadata;
                yield break;
            }
            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        #endregion

        #region Object Composition

        /// <summary>
        /// Holds the list of values used to build the Array
        /// </summary>
        public ISSSequence<ListLiteralItem> Items
        {
            get { return _items; }
            // Private: only AddChild replaces the sequence through this setter, while load code
            // and constructors write _items directly.
            private set
            {
                // Assigning the same sequence again records nothing.
                if (_items != value)
                {
                    // Registers the field change while _items still holds the old value, so the
                    // getter and setter delegates can later restore it; assigning first would
                    // record the new value instead.
                    Operations.CreateChangeField<ListLiteralExpression, ISSSequence<ListLiteralItem>>(this, _itemsGetter,
                                                                                                       _itemsSetter);
                    _items = value;
                }
            }
        }
        private ISSSequence<ListLiteralItem> _items = Collections.EmptySequence<ListLiteralItem>();
        /// <summary>
        /// Static accessors reused by every change record instead of allocating closures per
        /// change.
        /// </summary>
        static readonly Func<ListLiteralExpression, ISSSequence<ListLiteralItem>> _itemsGetter = obj => obj._items;
        static readonly Action<ListLiteralExpression, ISSSequence<ListLiteralItem>> _itemsSetter = (obj, val) => obj._items = val;

        #endregion

        #region Merge

        internal override void MergeSequencesOrder()
        {
            base.MergeSequencesOrder();

            // The matched foreign object is assumed to be of the same type; the cast throws
            // otherwise.
            ListLiteralExpression match = (ListLiteralExpression)Match.ForeignObject;

            // Short-circuits: a skipped Items property or a null sequence never reaches
            // MergeOrderWith. A ChildMoved update is only raised when MergeOrderWith returns true.
            if (!Match.SkipProperty(CollectionIndex.Items) &&
                Items != null &&
                Items.MergeOrderWith(match.Items))
            {
                OnCollectionUpdate(ItemsCollectionMetadata,
                                    UpdateReason.ChildMoved,
                                    null,
                                    null);
            }
        }
        #endregion

        #region IParent
        public sealed override IEnumerable<CollectionMetadata> ChildCollections
        {
            get
            {
                yield return ItemsCollectionMetadata;
            }
        }

        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
        {
            switch (collectionIndex)
            {
                case CollectionIndex.Items:
                    // Only ListLiteralItem children are accepted in Items, and only if that kind
                    // also allows this node as its parent.
                    return childKind == AbstractObjectKind<ListLiteralItem.Kind>.Instance &&
                           childKind.IsAllowedIn(this);
                default:
                    return base.AcceptsKindInCollection(collectionIndex, childKind);
            }
        }

        protected override ServiceStudio.Model.ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
        {
            switch (collectionIndex)
            {
                case CollectionIndex.Items:
                    // Returns the field itself, which may still be the empty placeholder.
                    return _items;
                default:
                    return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }
        }

        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
        {
            switch (collectionIndex)
            {
                case CollectionIndex.Items:
                    // With the feature flag off, the field must still be the read-only placeholder
                    // at this point; with it on, a collection that may contain system objects is
                    // also tolerated.
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    {
                        _items.IsReadOnly.MustBeTrue();
                    }
                    else
                    {
                        DebugExtensions.MustBeTrue(_items.IsReadOnly || collectionIndex.MayContainSystemObjects());
                    }
                    // An empty placeholder is replaced by a new sequence sized to the expected
                    // capacity.
                    if (_items.IsEmpty())
                    {
                        _items = Collections.CreateSSSequence<ListLiteralItem>(this, ItemsCollectionMetadata, capacity);
                    }
                    else
                    {
                        //MASTER.Items not empty if an item from Master is created in Slave and undone.
                        //By undoing, we set the model as if the item had never been created.
                        //If that item is added again in the diff area, through Master's apply, it must be added in the front.
                        _items.All(x => x.FromSystemStructure).MustBeTrue();
                        // Items already present are copied first into a sequence sized for both.
                        // For example, capacity 3 with one existing item gives capacity 4, with
                        // that item at index 0 and loaded items after it.
                        ISSSequence<ListLiteralItem> currentItems = _items;
                        _items = Collections.CreateSSSequence<ListLiteralItem>(this, ItemsCollectionMetadata, capacity + currentItems.Count);
                        _items.AddAll(currentItems);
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
                case CollectionIndex.Items:
                    // Reads through Items, so the placeholder counts as empty.
                    return Items.IsEmpty();
                default:
                    return base.ChildCollectionIsEmpty(collectionIndex);
            }
        }

        void IParent<ListLiteralItem>.AddChild(ListLiteralItem child, bool isLazyLoading)
        {
            // The sequence swap and the insertion run inside the scope-cache change wrapper.
            // Collections.Initialize goes through the Items setter, so a placeholder replaced here
            // is recorded as a field change. AndCheckResult checks the result of Add.
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                Items = Collections.Initialize(Items, this, ItemsCollectionMetadata);
                Items.Add(child).AndCheckResult();
            });

            // Notifications follow the change, once the child is already in Items.
            OnAfterChildAdded(child);
            OnCollectionUpdate(ItemsCollectionMetadata,
                                UpdateReason.ChildCreated, null);
        }

        void IParent<ListLiteralItem>.RemoveChild(ListLiteralItem child)
        {
            // The index is taken before removal because OnAfterChildRemoved needs the child's
            // former position; AndCheckResult checks the lookup.
            int indexInParent = Items.IndexOf(child).AndCheckResult();
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading: false, () =>
            {
                Items.RemoveAt(indexInParent);
            });
            // On removal the collection update is raised before OnAfterChildRemoved, the reverse
            // of the order used when adding.
            OnCollectionUpdate(ItemsCollectionMetadata,
                                UpdateReason.ChildDeleted, null);
            OnAfterChildRemoved(child, indexInParent);
        }

        void IParent<ListLiteralItem>.OnChildUpdate(ListLiteralItem child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            // Passes the child's original change metadata and tracking flag through as a
            // ChildUpdated collection update.
            OnCollectionUpdate(ItemsCollectionMetadata,
                                UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        /// <summary>
        /// Every child of this type belongs to Items, so the child argument is not inspected.
        /// </summary>
        CollectionMetadata IParent<ListLiteralItem>.GetChildCollectionMetadata(ListLiteralItem child) { return ItemsCollectionMetadata; }

        ISSCollection<ListLiteralItem> IParent<ListLiteralItem>.GetChildCollection(ListLiteralItem child) { return Items; }

        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
        {
            // Only the ListLiteralItem kind maps here; other kinds are resolved by the base.
            if (kind == AbstractObjectKind<ListLiteralItem.Kind>.Instance) { return ItemsCollectionMetadata; }
            return base.GetChildCollectionMetadataForKind(kind);
        }
        #endregion

        #region Constructors, Destructors

        static ListLiteralExpression()
        {
            // Binds the metadata to CollectionIndex.Items and to ListLiteralItem.Kind as the child
            // kind; the remaining positional flags are passed as is.
            ItemsCollectionMetadata = new CollectionMetadata(CollectionIndex.Items, null, false, false, true, false, false, false, false, null, "All", false, typeof(ListLiteralItem.Kind), false, false, false, false, true, false, false, false, false, false);
        }

        /// <summary>
        /// Used only by Kind's loader and merge factories.
        /// </summary>
        private ListLiteralExpression(ObjectKey key) : base(key)
        {
            _items = Collections.EmptySequence<ListLiteralItem>();
        }

        public ListLiteralExpression(IUndoDeserializer reader) : base(reader)
        {
            // Placeholder first; if the reader produces null, the placeholder is restored, so
            // Items is not null after this constructor.
            _items = Collections.EmptySequence<ListLiteralItem>();
            reader.Read(out _items);
            if (_items == null)
            {
                _items = Collections.EmptySequence<ListLiteralItem>();
            }
        }
        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);
            // Items is written after the base fields and only when the writer accepts this
            // collection; the deserializing constructor above reads it after the base fields too.
            if (writer.ShouldSerialize(ItemsCollectionMetadata))
            {
                writer.Write(Items);
            }
        }
        protected override void InnerLoadChildren(IXmlDeserializer loader)
        {
            base.InnerLoadChildren(loader);
            // Children are loaded into the Items collection only when the loader accepts its
            // metadata.
            if (loader.ShouldLoad(ItemsCollectionMetadata))
            {
                loader.LoadChildren(this, CollectionIndex.Items);
            }
        }
        #endregion

        #region Save Methods
        public override void SaveChildren(IXmlSerializer saver)
        {
            base.SaveChildren(saver);
            if (saver.ShouldSave(this, ItemsCollectionMetadata))
            {
                // Passes the current count along with the sequence; saving is skipped when the
                // saver rejects this collection.
                saver.SaveChildren(this, ItemsCollectionMetadata, Items, Items.Count);
            }
        }
        #endregion
        #region Scope
        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
        {
            // Scope lookups inside this node go through the nested entry type, which adds nothing
            // beyond a typed owner.
            return new ListLiteralExpressionScopeEntry(parent, context, this);
        }

        protected override ScopeCache CreateTopLevelScopeEntriesCache()
        {
            // Top-level scope entries come from the nested cache, which adds none of its own.
            return new ListLiteralExpressionScopeCache(this);
        }
        #endregion
        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                // Built once on first read; it holds a single descriptor that exposes the Items
                // children.
                if (specificProperties == null)
                {
                    specificProperties = new List<IPropertyDescriptor>()
                                          {
                                              new ChildrenWrapperPropertyDescriptor(CollectionIndex.Items, "Items")
                                          };
                }
                return specificProperties;
            }
        }

        protected override List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                // Locks on the type object, so concurrent first reads build propertyCollection
                // once. inheritedProperties stays an empty list here, so the combined list holds
                // the specific descriptors, reordered by CustomizePropertiesOrder.
                lock (typeof(ListLiteralExpression))
                {
                    if (inheritedProperties == null)
                    {
                        inheritedProperties = new List<IPropertyDescriptor>();
                    }
                    //check if this is the "current" type that defines properties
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

        private class ListLiteralExpressionScopeEntry : AbstractObjectExpressionScopeEntry
        {
            /// <summary>
            /// Hides the base Owner with a typed view by casting OwnerObject.
            /// </summary>
            private new ListLiteralExpression Owner
            {
                get { return (ListLiteralExpression)OwnerObject; }
            }

            public
            ListLiteralExpressionScopeEntry(ScopeEntry parent, AbstractObject context, ListLiteralExpression owner)
                : base(parent, context, owner)
            {
            }
        }

        private class ListLiteralExpressionScopeCache : AbstractObjectExpressionScopeCache
        {
            private new ListLiteralExpression Owner
            {
                // Typed view of the base owner field; the cast assumes the cache was built by
                // CreateTopLevelScopeEntriesCache.
                get { return (ListLiteralExpression)owner; }
            }

            public
            ListLiteralExpressionScopeCache(ListLiteralExpression owner)
                : base(owner)
            {
            }

            protected override void AddEntries()
            {
                // Adds only the entries the base cache defines.
                base.AddEntries();
            }
        }
    }
}
