/*
 * Models two widgets of a reactive web screen's reference layer: a branch of an "if" widget, and a
 * placeholder widget. ReferenceIfBranch owns one ordered sequence of top-level reference widgets.
 * Its IParent members add, remove and report children through that sequence, then raise collection
 * updates and the matching after-child hooks. The binary, XML and merge methods read and write the
 * same sequence. Static property-descriptor lists are built lazily and shared by every branch.
 * ReferencePlaceholder's private setters normalize the value and do nothing if it is unchanged;
 * otherwise they take the write lock, record the change through Operations.CreateChangeField,
 * store the value and raise a property update.
 */
namespace ServiceStudio.Model
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Security.AccessControl;
    using System.Diagnostics;
    using ServiceStudio.Commands;
    using ServiceStudio.CopyPaste;
    using ServiceStudio.DragDrop;
    using ServiceStudio.Expressions;
    using ServiceStudio.Import;
    using ServiceStudio.Merge;
    using ServiceStudio.Scope;
    using ServiceStudio.Serialization;
    using ServiceStudio.Undo;
    using ServiceStudio.WeakReferences;
    using BridaNia.Model;
    using BridaNia.Model.Enumerations;
    using BridaNia.Model.Implementation;
    using BridaNia.Model.Implementation.Keys;
    using BridaNia.Model.UI;
    using BridaNia.Model.UI.Mobile.Widgets;
    using ServiceStudio.Model.HtmlModel;
    using ServiceStudio.Model.Interfaces;
    using BridaNia.RuntimeCommon;
    using static ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.Properties;
    using IIfWidget = ServiceStudio.Model.Interfaces.IIfWidget;
    using IPlaceholderWidget = ServiceStudio.Model.Interfaces.IPlaceholderWidget;
    using IWidget = ServiceStudio.Model.Interfaces.IWidget;

    using CollectionIndex = BridaNia.Model.Implementation.CollectionIndex;



    /// <summary>
    /// <para>This class contains the classes that represent the basic web constructs of reactive web UI screens.</para>
    /// </summary>
    public static partial class NRWebWidgets
    {
        /// <summary>
        /// <para>Defines a placeholder for dynamically shown content in a "if" widget branch of a Reactive Web Screen. To show the dynamic content of this widget, change the value of the corresponding screen "if" widget.</para>
        /// </summary>
        public sealed partial class ReferenceIfBranch : AbstractReferenceNRWebWidget, IIfBranch, IParent<AbstractReferenceTopLevelWidget>
        {
            /// <summary>
            /// Static caches shared by all branches. specificProperties is filled on first use by
            /// SpecificPropertyCollection, and propertyCollection by PropertyCollection under a
            /// type lock.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            /// <summary>
            /// Only ever assigned an empty list in this class, so it adds no entries when
            /// PropertyCollection merges the lists.
            /// </summary>
            private static List<IPropertyDescriptor> inheritedProperties;
            /// <summary>
            /// Combined list of inherited then specific descriptors, reordered once by
            /// CustomizePropertiesOrder and then returned to every caller.
            /// </summary>
            private static List<IPropertyDescriptor> propertyCollection;
            /// <summary>
            /// As an iterator, nothing here runs until the caller enumerates. The type argument is
            /// compared by exact Type equality against a fixed set, not by assignability. Any match
            /// yields ChildWidgetsCollectionMetadata once and stops. A type outside the set yields
            /// nothing and is passed to CheckIfTypeIsInTypesForESpaceElementSelector instead.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                // Exact equality: a subtype of AbstractWidget that is not listed below does not
                // match this branch.
                if (typeof(Type) == typeof(AbstractWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(IClientPlaceholderWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(ICustomObject))
                {
                    yield return ChildWidgetsCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(IHtmlElementWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(IIfWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
                    yield return ChildWidgetsCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(IObjectWithWritableName))
                {
                    yield return ChildWidgetsCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(IPlaceholderWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(IReferedByName))
                {
                    yield return ChildWidgetsCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(IReferenceElement))
                {
                    yield return ChildWidgetsCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(ISignatureVisibleReferenceElement))
                {
                    yield return ChildWidgetsCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(IUserVisibleReferenceElement))
                {
                    yield return ChildWidgetsCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(IWatchable))
                {
                    yield return ChildWidgetsCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(IWebBlockInstanceWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(IWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;

                    yield break;
                }

                if (typeof(Type) == typeof(ReferenceCustomWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;

                    yield break;
                }

                // Reached only when no listed type matched; the sequence ends empty after this
                // check.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }


            /// <summary>
            /// Starts as the shared empty sequence. A real sequence replaces it in AddChild or in
            /// InitializeCollectionDuringLoad.
            /// </summary>
            private ISSSequence<AbstractReferenceTopLevelWidget> _childWidgets = Collections.EmptySequence<AbstractReferenceTopLevelWidget>();

            /// <summary>
            /// The setter is private and compares by reference. Assigning the same instance records
            /// nothing. A new instance is recorded through CreateChangeField before the field
            /// changes, so the getter delegate still reads the old sequence at that point.
            /// </summary>
            public ISSSequence<AbstractReferenceTopLevelWidget> ChildWidgets
            {
                get
                {
                    return _childWidgets;
                }
                private set
                {
                    if (_childWidgets != value)
                    {
                        Operations.CreateChangeField(this, _childWidgetsGetter, _childWidgetsSetter);

                        _childWidgets = value;
                    }
                }
            }


            /// <summary>
            /// Runs the base merge first, then merges the order of the child widgets with the
            /// matched foreign branch. The foreign object is cast to ReferenceIfBranch, so the
            /// match is expected to pair branches with branches.
            /// </summary>
            internal override void MergeSequencesOrder()
            {
                base.MergeSequencesOrder();

                var mergeReference = (ReferenceIfBranch)Match.ForeignObject;

                // Skipped when the match excludes ChildWidgets or the sequence is null. ChildMoved
                // is raised only if MergeOrderWith reports that the order changed.
                if (!Match.SkipProperty(CollectionIndex.ChildWidgets) && ChildWidgets != null && ChildWidgets.MergeOrderWith(mergeReference.ChildWidgets))
                {
                    OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildMoved);
                }
            }


            /// <summary>
            /// Text resources are yielded before child widgets; callers that walk children in this
            /// order see them that way.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    yield return TextResourcesCollectionMetadata;

                    yield return ChildWidgetsCollectionMetadata;
                }
            }
            /// <summary>
            /// A kind is accepted into ChildWidgets only if it is an
            /// AbstractReferenceTopLevelWidgetKind and its own IsAllowedIn check accepts this
            /// branch. Other collection indexes defer to the base class.
            /// </summary>
            public override Boolean AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
            {
                switch (collectionIndex)
                {
                    case CollectionIndex.ChildWidgets:
                        return childKind is AbstractReferenceTopLevelWidgetKind && childKind.IsAllowedIn(this);

                    default:
                        return base.AcceptsKindInCollection(collectionIndex, childKind);
                }
            }
            /// <summary>
            /// Returns the backing field directly for ChildWidgets, ignoring skipUnloadedObjects
            /// for that collection.
            /// </summary>
            protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, Boolean skipUnloadedObjects)
            {
                switch (collectionIndex)
                {
                    case CollectionIndex.ChildWidgets:
                        return _childWidgets;

                    default:
                        return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
                }
            }

            /// <summary>
            /// Called by the loader before it fills ChildWidgets. The debug checks require the
            /// field to still be the read-only empty placeholder. When the feature flag is on, a
            /// collection index that may hold system objects is also allowed.
            /// </summary>
            internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, Int32 capacity)
            {
                switch (collectionIndex)
                {
                    case CollectionIndex.ChildWidgets:
                        if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_childWidgets.IsReadOnly);
                        }
                        else
                        {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_childWidgets.IsReadOnly || collectionIndex.MayContainSystemObjects());
                        }

                        // A fresh sequence is created with exactly the capacity the loader asked
                        // for.
                        if (_childWidgets.IsEmpty())
                        {
                            _childWidgets = Collections.CreateSSSequence<AbstractReferenceTopLevelWidget>(this, ChildWidgetsCollectionMetadata, capacity);
                        }
                        else
                        {
                            // Existing entries must all come from the system structure, because
                            // they are carried over rather than loaded.
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_childWidgets.All(x => x.FromSystemStructure));

                            // Example: capacity 3 with 2 system widgets already present gives a
                            // new sequence of capacity 5. The 2 system widgets are copied in
                            // first, and loaded widgets follow them.
                            var currentChildWidgets = _childWidgets;
                            _childWidgets = Collections.CreateSSSequence<AbstractReferenceTopLevelWidget>(this, ChildWidgetsCollectionMetadata, capacity + currentChildWidgets.Count);
                            _childWidgets.AddAll(currentChildWidgets);
                        }
                        break;

                    default:
                        base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                        break;
                }
            }

            /// <summary>
            /// Reads through the property; for ChildWidgets this is the same field that
            /// TryGetChildCollection returns.
            /// </summary>
            public override Boolean ChildCollectionIsEmpty(CollectionIndex collectionIndex)
            {
                switch (collectionIndex)
                {
                    case CollectionIndex.ChildWidgets:
                        return ChildWidgets.IsEmpty();

                    default:
                        return base.ChildCollectionIsEmpty(collectionIndex);
                }
            }
            /// <summary>
            /// The sequence is initialized and the child appended inside
            /// DoModelChangeAffectingScopeCaches, and that call receives isLazyLoading. The
            /// assignment goes through the private setter, so a new sequence instance is recorded
            /// as a field change. The after-added hook runs before ChildCreated is raised.
            /// </summary>
            void IParent<AbstractReferenceTopLevelWidget>.AddChild(AbstractReferenceTopLevelWidget child, Boolean isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    ChildWidgets = ChildWidgets.Initialize(this, ChildWidgetsCollectionMetadata);

                    // AndCheckResult checks the result of Add instead of letting a failed add pass
                    // silently.
                    ChildWidgets.Add(child).AndCheckResult();
                });

                OnAfterChildAdded(child);

                OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildCreated);
            }

            /// <summary>
            /// The index is looked up before removal because the OnAfterChildRemoved hook needs the
            /// position the child had. Unlike AddChild, ChildDeleted is raised before the hook
            /// runs.
            /// </summary>
            void IParent<AbstractReferenceTopLevelWidget>.RemoveChild(AbstractReferenceTopLevelWidget child)
            {
                var indexInParent = ChildWidgets.IndexOf(child).AndCheckResult();

                // Removal is never treated as lazy loading, so it always goes through the
                // scope-cache change path with isLazyLoading false.
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading: false, action: () => { ChildWidgets.RemoveAt(indexInParent); });

                OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildDeleted);

                OnAfterChildRemoved(child, indexInParent);
            }

            /// <summary>
            /// A change inside a child is reported as a ChildUpdated on ChildWidgets. The original
            /// metadata, its owner and the change-tracking flag are passed through unchanged.
            /// </summary>
            void IParent<AbstractReferenceTopLevelWidget>.OnChildUpdate(AbstractReferenceTopLevelWidget child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, Boolean ignoreChangeTracking)
            {
                OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);

                OnAfterChildUpdated(child);
            }

            /// <summary>
            /// Every child maps to the single ChildWidgets collection whatever its argument.
            /// </summary>
            CollectionMetadata IParent<AbstractReferenceTopLevelWidget>.GetChildCollectionMetadata(AbstractReferenceTopLevelWidget child)
            {
                return ChildWidgetsCollectionMetadata;
            }

            ISSCollection<AbstractReferenceTopLevelWidget> IParent<AbstractReferenceTopLevelWidget>.GetChildCollection(AbstractReferenceTopLevelWidget child)
            {
                return ChildWidgets;
            }
            /// <summary>
            /// Any AbstractReferenceTopLevelWidgetKind maps to ChildWidgets; other kinds are
            /// resolved by the base class.
            /// </summary>
            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
                switch (kind)
                {
                    case AbstractReferenceTopLevelWidgetKind _:
                        return ChildWidgetsCollectionMetadata;

                    default:
                        return base.GetChildCollectionMetadataForKind(kind);
                }
            }
#pragma warning disable 0414
            /// <summary>
            /// Static accessors handed to Operations.CreateChangeField so it can read and write
            /// _childWidgets without going through the property setter. Warning 0414 (field
            /// assigned but its value never used) is silenced around them.
            /// </summary>
            private static readonly Func<ReferenceIfBranch, ISSSequence<AbstractReferenceTopLevelWidget>>
                _childWidgetsGetter = (ReferenceIfBranch obj) => { return obj._childWidgets; };
            private static readonly Action<ReferenceIfBranch, ISSSequence<AbstractReferenceTopLevelWidget>>
                _childWidgetsSetter = (ReferenceIfBranch obj, ISSSequence<AbstractReferenceTopLevelWidget> val) => { obj._childWidgets = val; };
#pragma warning restore 0414

            /// <summary>
            /// Metadata that identifies ChildWidgets in collection updates, serialization, loading
            /// and merging; it is displayed under the name "Widgets".
            /// </summary>
            public static readonly CollectionMetadata ChildWidgetsCollectionMetadata = new CollectionMetadata(CollectionIndex.ChildWidgets, "Widgets", false, false, true, false, false, true, false, null, "All", false, typeof(AbstractReferenceTopLevelWidgetKind), false, false, false, false, false, false, false, false, false, false);

            /// <summary>
            /// <para>Initializes a new instance of the <see cref="ReferenceIfBranch" />.</para>
            /// </summary>
            public ReferenceIfBranch(ReferenceIf parent)
                : this((IParent<ReferenceIfBranch>)parent)
            {
            }

            /// <summary>
            /// The field is set to the empty sequence before OnAfterInit, so initialization code
            /// sees a non-null collection. The finally block releases the write lock even if
            /// OnAfterInit throws.
            /// </summary>
            public ReferenceIfBranch(IParent<ReferenceIfBranch> parent) : base(parent.AsAbstractObject)
            {
                _childWidgets = Collections.EmptySequence<AbstractReferenceTopLevelWidget>();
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
            /// Builds an instance from a key only, with an empty child collection and without
            /// calling OnAfterInit.
            /// </summary>
            private ReferenceIfBranch(BridaNia.ObjectKeys.ObjectKey key)
                : base(key)
            {
                _childWidgets = Collections.EmptySequence<AbstractReferenceTopLevelWidget>();
            }
            /// <summary>
            /// Reads child widgets after the base state, matching the order Serialize writes them.
            /// A null read is replaced by the empty sequence so ChildWidgets is not left null.
            /// </summary>
            public ReferenceIfBranch(IUndoDeserializer reader)
                : base(reader)
            {
                _childWidgets = Collections.EmptySequence<AbstractReferenceTopLevelWidget>();

                reader.Read(out _childWidgets);

                if (_childWidgets == null)
                {
                    _childWidgets = Collections.EmptySequence<AbstractReferenceTopLevelWidget>();
                }
            }
            /// <summary>
            /// Writes base state first, then child widgets only if the writer wants this
            /// collection. The constructor that takes IUndoDeserializer reads back in the same
            /// order.
            /// </summary>
            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);

                if (writer.ShouldSerialize(ChildWidgetsCollectionMetadata))
                {
                    writer.Write(ChildWidgets);
                }
            }
            /// <summary>
            /// Child widgets are loaded after the base children, and only when the loader selects
            /// this collection.
            /// </summary>
            protected override void InnerLoadChildren(IXmlDeserializer loader)
            {
                base.InnerLoadChildren(loader);

                if (loader.ShouldLoad(ChildWidgetsCollectionMetadata))
                {
                    loader.LoadChildren(this, CollectionIndex.ChildWidgets);
                }
            }

            /// <summary>
            /// Saves base children first, then the child widgets with their count, only if the
            /// saver selects this collection.
            /// </summary>
            public override void SaveChildren(IXmlSerializer saver)
            {
                base.SaveChildren(saver);

                if (saver.ShouldSave(this, ChildWidgetsCollectionMetadata))
                {
                    saver.SaveChildren(this, ChildWidgetsCollectionMetadata, ChildWidgets, ChildWidgets.Count);
                }
            }


            #region Visitor

            /// <summary>
            /// Double dispatch: the call resolves to the visitor's ReferenceIfBranch overload.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override void Accept(WidgetVisitor visitor)
            {
                visitor.Visit(this);
            }

            /// <summary>
            /// Lets a recursive visitor decide through its VisitorResult how to continue on
            /// entering this branch.
            /// </summary>
            protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor)
            {
                return visitor.OnEnter(this);
            }

            /// <summary>
            /// Paired with CallOnEnterOfVisitor and called when the recursive visitor leaves this
            /// branch.
            /// </summary>
            protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor)
            {
                visitor.OnExit(this);
            }

            #endregion Visitor


            /// <summary>
            /// <para>The html tag that represents this object.</para>
            /// </summary>
            [DebuggerNonUserCode]
            public string HtmlTag
            {
                // A branch always renders as a div, whatever its children are.
                [DebuggerNonUserCode]
                get
                {
                    return "div";
                }
            }
            /// <summary>
            /// Adds no entries: a branch contributes no CSS properties of its own.
            /// </summary>
            public void GetCssPropertiesFromWidgetProperties(CssPropertyDictionary dictionary)
            {
            }

            /// <summary>
            /// Adds no entries, so a branch passes on no inherited CSS properties either.
            /// </summary>
            public void GetInheritedCssPropertiesFromWidgetProperties(CssPropertyDictionary dictionary)
            {
            }

            /// <summary>
            /// After the base handling, only updates to ChildWidgets are forwarded to
            /// WidgetExtensions.OnWidgetCollectionUpdated; updates to text resources are not.
            /// </summary>
            protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
            {
                base.InnerOnAfterCollectionUpdate(collection, reason);

                if (collection == ChildWidgetsCollectionMetadata)
                {
                    WidgetExtensions.OnWidgetCollectionUpdated(this, reason);
                }
            }

            /// <summary>
            /// <para>Converts this object into an <see cref="ScopeEntry" />.</para>
            /// </summary>
            /// <param name="parent">The parent scope.</param>
            /// <param name="context">The context object.</param>
            /// <returns>The equivalent <see cref="ScopeEntry" />.</returns>
            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                // Each call creates a new scope entry bound to the given parent, context and this
                // branch.
                return new ReferenceIfBranchScopeEntry(parent, context, this);
            }
            /// <summary>
            /// The top-level scope cache for a branch is a ReferenceIfBranchScopeCache built over
            /// this instance.
            /// </summary>
            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new ReferenceIfBranchScopeCache(this);
            }
            /// <summary>
            /// Built once and shared by all instances. Its single descriptor exposes ChildWidgets
            /// as a children wrapper.
            /// </summary>
            protected override List<IPropertyDescriptor> SpecificPropertyCollection {
                get
                {
                    if (specificProperties == null)
                    {
                        specificProperties = new List<IPropertyDescriptor>(){
                            new ChildrenWrapperPropertyDescriptor(CollectionIndex.ChildWidgets, "ChildWidgets")
                        };
                    }
                    return specificProperties;
                }
            }
            /// <summary>
            /// Locking on the type object serializes the first build across threads. Later calls
            /// return the same cached list, so changes to it would affect every branch.
            /// </summary>
            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    lock (typeof(ReferenceIfBranch))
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
            /// <summary>
            /// True when this instance is the parent's TrueBranch, and false for the other branch
            /// of the same if widget.
            /// </summary>
            public bool Branch {
                get { return this == this.Parent.TrueBranch; }
            }
            /// <summary>
            /// Exposes the owning if widget through the branch interface.
            /// </summary>
            global::ServiceStudio.Model.Interfaces.IIfWidget global::ServiceStudio.Model.Interfaces.IIfBranchWidget.Parent {
                get { return this.Parent; }
            }

            /// <summary>
            /// A branch counts as empty when it has no child widgets; text resources are not
            /// considered.
            /// </summary>
            Boolean global::ServiceStudio.Model.Interfaces.IIfBranchWidget.IsEmpty {
                get { return ChildWidgets.IsEmpty(); }
            }
            /// <summary>
            /// The icon follows Branch: the True image for the true branch and the False image
            /// otherwise.
            /// </summary>
            public override Icon Icon {
                get { return this.Branch ? ModelExtensions.ToIcon("ServiceStudio.Framework/Images/True.ico") : ModelExtensions.ToIcon("ServiceStudio.Framework/Images/False.ico"); }
            }
            /// <summary>
            /// Uses the IsExpanded extension method on this branch.
            /// </summary>
            bool IExpandableWidget.IsExpanded { get { return this.IsExpanded(); } }

            /// <summary>
            /// The owning if widget is the design-mode owner that controls expansion.
            /// </summary>
            IWidgetWithDesignMode IExpandableWidget.ExpandingOwner { get { return Parent; } }
            [DebuggerNonUserCode]
            public string[] CssClasses
            {
                [DebuggerNonUserCode]
                get
                {
                    // A branch has no CSS classes. The shared empty array is returned, not a new
                    // one on each call.
                    return BridaNia.RuntimeCommon.EmptyArray<string>.Instance;
                }
            }
        }/// <summary>
         /// <para>Defines a placeholder for dynamically shown content in a Reactive Web Screen. To show the dynamic content of this widget, add any other widgets to this placeholder, either directly or via a block.</para>
         /// </summary>
        public sealed partial class ReferencePlaceholder : AbstractReferenceTopLevelWidget, IReferencePlaceholder
        {
            /// <summary>
            /// A null TextResources gives an empty sequence, so callers can enumerate without a
            /// null check.
            /// </summary>
            IEnumerable<ITextResource> IWidgetSignature.TextResources => this.TextResources?.Resources ?? Enumerable.Empty<ITextResource>();

            /// <summary>
            /// Converts the model Culture to a CultureInfo before delegating to the class's own
            /// translation method.
            /// </summary>
            void IWidgetSignature.CreateOrUpdateTranslation(Culture culture, string id, string value)
            {
                CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            }

            void IWidgetSignature.SetTranslationBehavior(string id, TranslationBehavior behavior)
            {
                CreateOrUpdateTranslationBehavior(id, behavior);
            }
            /// <summary>
            /// Signature enum properties are cast from the implementation enums, so they map by
            /// underlying numeric value.
            /// </summary>
            BridaNia.Model.Enumerations.Align IPlaceholderWidgetSignature.Align => (BridaNia.Model.Enumerations.Align)Align;
            string IPlaceholderWidgetSignature.Description => Description;
            EffectiveMarginLeftType IPlaceholderWidgetSignature.EffectiveMarginLeft => (BridaNia.Model.Enumerations.EffectiveMarginLeftType)EffectiveMarginLeft;
            EffectiveWidthType IPlaceholderWidgetSignature.EffectiveWidth => (BridaNia.Model.Enumerations.EffectiveWidthType)EffectiveWidth;
            string IPlaceholderWidgetSignature.Height => Height;
            string IPlaceholderWidgetSignature.MarginLeft => MarginLeft;
            string IPlaceholderWidgetSignature.MarginTop => MarginTop;
            string IPlaceholderWidgetSignature.Name => Name;
            IExpression IPlaceholderWidgetSignature.StyleClasses => Style;
            string IPlaceholderWidgetSignature.Width => Width;
            /// <summary>
            /// OfType drops extended properties that do not implement the signature interface
            /// instead of failing.
            /// </summary>
            IEnumerable<IExtendedPropertySignature> IPlaceholderWidgetSignature.ExtendedProperties => ExtendedProperties.OfType<IExtendedPropertySignature>();
            /// <summary>
            /// Only child widgets that implement IMobileWidgetSignature appear in the signature;
            /// others are skipped.
            /// </summary>
            IEnumerable<IMobileWidgetSignature> IPlaceholderWidgetSignature.Widgets => ChildWidgets.OfType<IMobileWidgetSignature>();
            public sealed override AbstractReferenceTopLevelWidgetKind AbstractReferenceTopLevelWidgetKind => AbstractReferenceTopLevelWidgetKind<ReferencePlaceholder.Kind>.Instance;
            /// <summary>
            /// The value is normalized first. Clashes are resolved only for UserInput, so loads and
            /// other reasons keep the given name. The inequality test runs after both steps, so
            /// input that normalizes to the current name changes nothing. The before-change
            /// callback is skipped when the owning eSpace sets SkipOnBeforeNameChange.
            /// </summary>
            private void SetName(String value, SetReason reason)
            {
                value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);

                if (reason == SetReason.UserInput)
                {
                    value = NameClash(this, value);
                }

                if (_name != value)
                {
                    EnterWriteLock();

                    try
                    {
                        if (!OwnerESpace.SkipOnBeforeNameChange)
                        {
                            CallOnBeforeNameChange(Name, value, reason: reason);
                        }

                        // Called before _name is assigned, so the getter passed in still returns
                        // the previous name at that moment.
                        Operations.CreateChangeField<ReferencePlaceholder, String>(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);

                        _name = value;

                        OnPropertyUpdate(NamePropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }
            /// <summary>
            /// Same sequence as SetName, but without a clash check or a before-change callback, and
            /// with a different string normalizer.
            /// </summary>
            private void SetDescription(String value, SetReason reason)
            {
                value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndNormalizeNewLines(value);

                if (_description != value)
                {
                    EnterWriteLock();

                    try
                    {
                        Operations.CreateChangeField<ReferencePlaceholder, String>(this, _descriptionGetter, _descriptionSetter, DescriptionPropertyDescriptor.PropertyCSharpType);

                        _description = value;

                        OnPropertyUpdate(DescriptionPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }
            /// <summary>
            /// Compares enum values. The reason argument takes no part in this setter.
            /// </summary>
            private void SetAlign(BridaNia.Model.Implementation.Enumerations.Align value, SetReason reason)
            {
                if (_align != value)
                {
                    EnterWriteLock();

                    try
                    {
                        Operations.CreateChangeField<ReferencePlaceholder, BridaNia.Model.Implementation.Enumerations.Align>(this, _alignGetter, _alignSetter, AlignPropertyDescriptor.PropertyCSharpType);

                        _align = value;

                        OnPropertyUpdate(AlignPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }
            /// <summary>
            /// The expression is compared by reference. The change is always recorded and stored.
            /// Only the property-update notification is suppressed when SkipPropertyUpdate returns
            /// true for the new value.
            /// </summary>
            private void SetStyle(AbstractExpression value, SetReason reason)
            {
                if (_style != value)
                {
                    EnterWriteLock();

                    try
                    {
                        Operations.CreateChangeField<ReferencePlaceholder, AbstractExpression>(this, _styleGetter, _styleSetter, StylePropertyDescriptor.PropertyCSharpType);

                        _style = value;

                        if (!SkipPropertyUpdate(value))
                        {
                            OnPropertyUpdate(StylePropertyMetadata);
                        }
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }
            /// <summary>
            /// Normalized like Name, so new lines are removed before the comparison and the stored
            /// value.
            /// </summary>
            private void SetWidth(String value, SetReason reason)
            {
                value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);

                if (_width != value)
                {
                    EnterWriteLock();

                    try
                    {
                        Operations.CreateChangeField<ReferencePlaceholder, String>(this, _widthGetter, _widthSetter, WidthPropertyDescriptor.PropertyCSharpType);

                        _width = value;

                        OnPropertyUpdate(WidthPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }
        }
    }
}
