/*
 * Connects a list-records reference widget to the model's parent/child and expression machinery.
 * The widget holds two ordered child sequences, one for nested top-level widgets and one for
 * extended properties, plus a single optional LineCount expression. Each lookup by collection
 * index, object kind or property descriptor is routed to one of these, and anything else goes to
 * the base class. During a load, InitializeCollectionDuringLoad swaps the empty sequences set by
 * the constructors for sized ones. After that, AddChild and RemoveChild change the sequences
 * inside scope-cache-aware model changes and then raise the after-child and collection-update
 * notifications. Static accessor delegates, metadata objects and property descriptors expose the
 * backing fields to the generic metadata layer.
 */
namespace ServiceStudio.Model
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using string_t = System.String;

    using BridaNia.MetaModel;
    using BridaNia.MetaModel.ModelFeatures;
    using BridaNia.MetaModel.Enumerations;

    using BridaNia.Model.Implementation;
    using BridaNia.Model.Implementation.Enumerations;

    using C5;

    using ServiceStudio.Expressions;
    using ServiceStudio.Import;
    using ServiceStudio.Model.HtmlModel;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.PluginAPI.Commands;
    using ServiceStudio.PluginAPI.DragDrop;
    using BridaNia.RuntimeCommon;
    using static ServiceStudio.Model.WebWidgets;
    using ServiceStudio.DragDrop;
    using ServiceStudio.Verify;

    public static partial class WebWidgets
    {
        /// <summary>
        /// ReferenceListRecords implementation (Reference ListRecords).
        /// </summary>
        public sealed partial class ReferenceListRecords : AbstractReferenceTopLevelWidget, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, BridaNia.Model.UI.Web.Widgets.IListRecordsWidgetSignature, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IListRecords, ServiceStudio.Model.Interfaces.ILegacyWidgetWithFormatting, ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties, ServiceStudio.Model.Interfaces.ITopLevelWidgetParent, ServiceStudio.Model.Interfaces.IParent<AbstractReferenceTopLevelWidget>, ServiceStudio.Model.Interfaces.IParent<ReferenceExtendedProperty>
        {
            /// <summary>
            /// Backing field for LineCount; null means no expression is set, which
            /// ChildCollectionIsEmpty reports as an empty collection. It is written through
            /// SetLineCount and through the _lineCountSetter delegate.
            /// </summary>
            private AbstractExpression _lineCount;
            #region HasCollection
            /// <summary>
            /// Maps a collection index to the live collection for that slot. The single LineCount
            /// expression is wrapped in a sequence so callers can treat the expression slot like
            /// any other child collection. Unrecognised indexes fall through to the base class.
            /// </summary>
            protected override ISSCollection TryGetChildCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, bool skipUnloadedObjects = true)
            {
                if (collectionIndex == BridaNia.Model.Implementation.CollectionIndex.All_ReferenceExtendedProperty)
                    return _extendedProperties;
                if (collectionIndex == BridaNia.Model.Implementation.CollectionIndex.All_AbstractReferenceTopLevelWidget)
                    return _childWidgets;
                if (collectionIndex == LineCountPropertyDescriptor.CollectionIndex)
                    return Collections.ToSSSequence<AbstractExpression>(LineCount);
                return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }
            #endregion // HasCollection

            #region IParentChildCollectionManager
            /// <summary>
            /// Called while loading to prepare a collection for capacity incoming children. The
            /// assertions require the current collection to still be the read-only placeholder from
            /// the constructor. When the feature flag allows collections with system objects to be
            /// writable, that placeholder may instead be a writable collection, as long as the
            /// index may hold system objects.
            /// </summary>
            internal override void InitializeCollectionDuringLoad(BridaNia.Model.Implementation.CollectionIndex collectionIndex, int capacity)
            {
                if (collectionIndex == BridaNia.Model.Implementation.CollectionIndex.All_ReferenceExtendedProperty)
                {
                    // Check if it is in the correct state to initialize.
                    if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        this._extendedProperties.IsReadOnly.MustBeTrue();
                    else
                        (this._extendedProperties.IsReadOnly || ModelExtensions.MayContainSystemObjects(collectionIndex)).MustBeTrue();


                    // Usual path: nothing was added before the load, so the placeholder is simply
                    // replaced by a sequence owned by this widget and sized for the loaded
                    // children.
                    if (this._extendedProperties.IsEmpty())
                    {
                        // This collection is placeholder for the actual materialized collection
                        // due to race conditions during loading of old models.
                        this._extendedProperties =
                            Collections.CreateSSSequence<ReferenceExtendedProperty>(this, ExtendedPropertiesCollectionMetadata, capacity);
                    }
                    else
                    {
                        // Race conditions might cause two add operations (ex. parameter or variable)
                        // with respective saves and loads to happen while changes are still in the UI thread.
                        // This causes two collections to exist: the placeholder from add (at this point empty)
                        // and the loaded from disk, which is already queued for creation.
                        // This means we will create another sequence of the correct size,
                        // and add all of the children to the collection in the right order.
                        // This is necessary because we need to call AddChild individually for the children
                        // due to their callbacks.
                        // The situation for children parents ocurrs
                        // when the children will be loaded before the new elements are created

                        this._extendedProperties.All(x => x.FromSystemStructure).MustBeTrue();
                        // The existing children are kept in a local so they can be copied into the
                        // new sequence after the field is reassigned.
                        var placeHolderCollection = _extendedProperties;

                        // Sized for the loaded children plus the ones already present, for example
                        // capacity 5 with 2 existing children gives 7. Copying the existing ones
                        // first keeps them ahead of the children the load adds afterwards.
                        this._extendedProperties =
                            Collections.CreateSSSequence<ReferenceExtendedProperty>(this, ExtendedPropertiesCollectionMetadata, capacity + placeHolderCollection.Count);
                        this._extendedProperties.AddAll(placeHolderCollection);
                    }

                }
                else if (collectionIndex == BridaNia.Model.Implementation.CollectionIndex.All_AbstractReferenceTopLevelWidget)
                {
                    // Check if it is in the correct state to initialize.
                    if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        this._childWidgets.IsReadOnly.MustBeTrue();
                    else
                        (this._childWidgets.IsReadOnly || ModelExtensions.MayContainSystemObjects(collectionIndex)).MustBeTrue();

                    // Same placeholder-replacement logic as for extended properties, applied to
                    // the nested widget sequence.
                    if (this._childWidgets.IsEmpty())
                    {
                        this._childWidgets =
                            Collections.CreateSSSequence<AbstractReferenceTopLevelWidget>(this, ChildWidgetsCollectionMetadata, capacity);
                    }
                    else
                    {
                        // Only children that come from the system structure may already be present
                        // before the load initializes this collection; any other child fails the
                        // assertion.
                        this._childWidgets.All(x => x.FromSystemStructure).MustBeTrue();
                        var placeHolderCollection = _childWidgets;

                        // Capacity covers the incoming children plus the existing ones, which are
                        // re-added first so their relative order is kept.
                        this._childWidgets =
                            Collections.CreateSSSequence<AbstractReferenceTopLevelWidget>(this, ChildWidgetsCollectionMetadata, capacity + placeHolderCollection.Count);
                        this._childWidgets.AddAll(placeHolderCollection);
                    }
                }
                else { base.InitializeCollectionDuringLoad(collectionIndex, capacity); }
            }

            /// <summary>
            /// Reads through the public properties rather than the fields. For the LineCount slot,
            /// emptiness means the expression reference is null.
            /// </summary>
            public override bool ChildCollectionIsEmpty(BridaNia.Model.Implementation.CollectionIndex collectionIndex)
            {
                if (collectionIndex == BridaNia.Model.Implementation.CollectionIndex.All_ReferenceExtendedProperty)
                    return this.ExtendedProperties.IsEmpty();
                if (collectionIndex == BridaNia.Model.Implementation.CollectionIndex.All_AbstractReferenceTopLevelWidget)
                    return this.ChildWidgets.IsEmpty();
                if (collectionIndex == LineCountPropertyDescriptor.CollectionIndex)
                    return LineCount == null;
                return base.ChildCollectionIsEmpty(collectionIndex);
            }

            #region IParent
            /// <summary>
            /// Adds a nested widget inside DoModelChangeAffectingScopeCaches, so cached scopes see
            /// the change; isLazyLoading is passed through from the caller. The after-added hook
            /// and the ChildCreated collection update run only after the mutation completes.
            /// </summary>
            void ServiceStudio.Model.Interfaces.IParent<AbstractReferenceTopLevelWidget>.AddChild(AbstractReferenceTopLevelWidget child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    // Initialize's result is assigned back so the property holds whatever sequence
                    // Initialize returns for this parent and metadata before Add is called, even
                    // if it still held the placeholder.
                    this.ChildWidgets = this.ChildWidgets.Initialize(this, ChildWidgetsCollectionMetadata);
                    this.ChildWidgets.Add(child).AndCheckResult();
                });
                OnAfterChildAdded(child);
                OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildCreated);
            }
            void ServiceStudio.Model.Interfaces.IParent<AbstractReferenceTopLevelWidget>.RemoveChild(AbstractReferenceTopLevelWidget child)
            {
                // The index is taken before removal because OnAfterChildRemoved needs the child's
                // former position. AndCheckResult makes a child that is not in the sequence fail
                // here, before anything is changed.
                int indexInParent = this.ChildWidgets.IndexOf(child).AndCheckResult();
                // Removal is never treated as lazy loading, so false is passed to the scope-cache
                // wrapper.
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
                {
                    this.ChildWidgets.RemoveAt(indexInParent);
                });
                // On removal the collection update is raised before the after-removed hook, the
                // reverse of the order used in AddChild.
                OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, indexInParent);
            }
            /// <summary>
            /// Forwards a change inside a nested widget as a ChildUpdated update of the widgets
            /// collection. The original metadata and owner are passed along so listeners can still
            /// see which property actually changed.
            /// </summary>
            void ServiceStudio.Model.Interfaces.IParent<AbstractReferenceTopLevelWidget>.OnChildUpdate(AbstractReferenceTopLevelWidget child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }
            /// <summary>
            /// The child argument is ignored because every nested widget lives in the single
            /// widgets collection.
            /// </summary>
            CollectionMetadata ServiceStudio.Model.Interfaces.IParent<AbstractReferenceTopLevelWidget>.GetChildCollectionMetadata(AbstractReferenceTopLevelWidget child)
            {
                return ChildWidgetsCollectionMetadata;
            }
            /// <summary>
            /// Same reasoning: the one widgets sequence is returned for any child.
            /// </summary>
            ISSCollection<AbstractReferenceTopLevelWidget> ServiceStudio.Model.Interfaces.IParent<AbstractReferenceTopLevelWidget>.GetChildCollection(AbstractReferenceTopLevelWidget child)
            {
                return this.ChildWidgets;
            }

            /// <summary>
            /// Mirrors the widget AddChild for extended properties: the property holds the sequence
            /// returned by Initialize before Add runs inside the scope-cache-aware change, and the
            /// notifications follow afterwards.
            /// </summary>
            void ServiceStudio.Model.Interfaces.IParent<ReferenceExtendedProperty>.AddChild(ReferenceExtendedProperty child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    this.ExtendedProperties = this.ExtendedProperties.Initialize(this, ExtendedPropertiesCollectionMetadata);
                    this.ExtendedProperties.Add(child).AndCheckResult();
                });
                OnAfterChildAdded(child);
                OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildCreated);
            }
            /// <summary>
            /// The index is captured first so OnAfterChildRemoved receives the removed property's
            /// former position.
            /// </summary>
            void ServiceStudio.Model.Interfaces.IParent<ReferenceExtendedProperty>.RemoveChild(ReferenceExtendedProperty child)
            {
                int indexInParent = this.ExtendedProperties.IndexOf(child).AndCheckResult();
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
                {
                    this.ExtendedProperties.RemoveAt(indexInParent);
                });
                OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, indexInParent);
            }
            /// <summary>
            /// Raises a ChildUpdated update on the extended properties collection, carrying the
            /// original change metadata and owner.
            /// </summary>
            void ServiceStudio.Model.Interfaces.IParent<ReferenceExtendedProperty>.OnChildUpdate(ReferenceExtendedProperty child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }
            /// <summary>
            /// All extended properties share one collection, so the child argument is not
            /// consulted.
            /// </summary>
            CollectionMetadata ServiceStudio.Model.Interfaces.IParent<ReferenceExtendedProperty>.GetChildCollectionMetadata(ReferenceExtendedProperty child)
            {
                return ExtendedPropertiesCollectionMetadata;
            }
            ISSCollection<ReferenceExtendedProperty> ServiceStudio.Model.Interfaces.IParent<ReferenceExtendedProperty>.GetChildCollection(ReferenceExtendedProperty child)
            {
                return this.ExtendedProperties;
            }
            #endregion
            #endregion

            #region ChildKinds

            /// <summary>
            /// Uses an is check for widget kinds, so any kind deriving from
            /// AbstractReferenceTopLevelWidgetKind maps to the widgets collection. The extended
            /// property kind is matched by reference to its singleton instance.
            /// </summary>
            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
                if (kind is AbstractReferenceTopLevelWidgetKind)
                    return ChildWidgetsCollectionMetadata;
                if (kind == ReferenceExtendedProperty.Kind.Instance)
                    return ExtendedPropertiesCollectionMetadata;
                return base.GetChildCollectionMetadataForKind(kind);
            }
            #endregion // ChildKinds

            #region Expressions
            /// <summary>
            /// Read-only view of the expression; changes go through SetLineCount or the metadata
            /// setter delegate.
            /// </summary>
            public AbstractExpression LineCount
            {
                get { return _lineCount; }
            }

            /// <summary>
            /// Passes the raw string to AbstractExpression.SetExpression together with the
            /// LineCount descriptor, which locates the slot.
            /// </summary>
            public void SetLineCount(string_t value)
            {
                AbstractExpression.SetExpression(this, LineCountPropertyDescriptor, value);
            }

            /// <summary>
            /// An iterator that yields only the LineCount metadata and does not include base-class
            /// expressions.
            /// </summary>
            public override IEnumerable<CollectionMetadata> Expressions
            {
                get
                {
                    yield return LineCountCollectionMetadata;
                }
            }

            /// <summary>
            /// Returns LineCount for its index and lets the base class resolve any other index.
            /// </summary>
            public override AbstractExpression GetExpression(BridaNia.Model.Implementation.CollectionIndex expressionIndex)
            {
                if (expressionIndex == LineCountPropertyDescriptor.CollectionIndex)
                {
                    return LineCount;
                }
                return base.GetExpression(expressionIndex);
            }

            /// <summary>
            /// A LineCount expression is only accepted into an empty slot: MustNotBeSet asserts
            /// that no expression is already present, so a second one fails the check instead of
            /// replacing the first. The expression is stored through the two-argument SetLineCount
            /// with PropertyChanged as the reason, and then the after-added hook runs.
            /// </summary>
            protected override void AddExpression(AbstractExpression child)
            {
                if (child.AssociatedProperty.AsPropertyDescriptor == LineCountPropertyDescriptor)
                {
                    LineCount.MustNotBeSet();
                    SetLineCount(child, global::ServiceStudio.Model.SetReason.PropertyChanged);
                    OnAfterChildAdded(child);
                }
                else
                {
                    base.AddExpression(child);
                }
            }

            /// <summary>
            /// Removing the LineCount expression asserts that one is set and then clears the slot
            /// by setting it to null.
            /// </summary>
            protected override void RemoveExpression(AbstractExpression child)
            {
                if (child.AssociatedProperty.AsPropertyDescriptor == LineCountPropertyDescriptor)
                {
                    LineCount.MustBeSet();
                    SetLineCount(null, global::ServiceStudio.Model.SetReason.PropertyChanged);
                }
                else
                {
                    base.RemoveExpression(child);
                }
            }

            /// <summary>
            /// Tells the base machinery which collection metadata an expression belongs to;
            /// LineCount expressions map to LineCountCollectionMetadata.
            /// </summary>
            protected override CollectionMetadata GetExpressionCollectionId(AbstractExpression child)
            {
                if (child.AssociatedProperty.AsPropertyDescriptor == LineCountPropertyDescriptor)
                {
                    return LineCountCollectionMetadata;
                }
                return base.GetExpressionCollectionId(child);
            }

            /// <summary>
            /// LineCount accepts an expression of any type, so no type restriction is reported for
            /// it.
            /// </summary>
            public override RequiredTypes GetRequiredExpressionTypes(IExpressionPropertyDescriptor exprProperty)
            {
                if (exprProperty.AsPropertyDescriptor == LineCountPropertyDescriptor)
                {
                    return RequiredTypes.Any;
                }
                else
                {
                    return base.GetRequiredExpressionTypes(exprProperty);
                }
            }

            /// <summary>
            /// Mandatory checks for LineCount are delegated to its descriptor, which reports
            /// problems through addMessage.
            /// </summary>
            public override void ValidateMandatoryOfExpression(IExpressionPropertyDescriptor exprProperty, Action<VerifyMessage> addMessage)
            {
                if (exprProperty.AsPropertyDescriptor == LineCountPropertyDescriptor)
                {
                    LineCountPropertyDescriptor.AddMandatoryVerifyMessages(this, addMessage);
                }
                else
                {
                    base.ValidateMandatoryOfExpression(exprProperty, addMessage);
                }
            }
            #endregion // Expressions

            #region Properties

            /// <summary>
            /// Default used by InitializeDefaultValues and by the LineSeparator descriptor's
            /// default-value lambda.
            /// </summary>
            public ListRecordsLineSeparator LineSeparatorDefaultValue
            {
                get
                {
                    return ListRecordsLineSeparator.None;
                }
            }

            /// <summary>
            /// Default used by InitializeDefaultValues and by the DesignMode descriptor.
            /// </summary>
            public DesignMode DesignModeDefaultValue
            {
                get
                {
                    return DesignMode.None;
                }
            }
            #endregion //Properties

            #region Constructors
#pragma warning disable CS0693 // Type parameter has the same name as the type parameter from outer type
            /// <summary>
            /// Only overwrites a property whose current value is None, so a value that is already
            /// set is kept. The constructors call it while holding the write lock.
            /// </summary>
            private void InitializeDefaultValues()
            {
                if (this.LineSeparator== ListRecordsLineSeparator.None)
                {
                    this.LineSeparator = LineSeparatorDefaultValue;
                }

                if (this.DesignMode== DesignMode.None)
                {
                    this.DesignMode = DesignModeDefaultValue;
                }

            }
#pragma warning restore CS0693 // Type parameter has the same name as the type parameter from outer type

            /// <summary>
            /// Create constructor with ReferenceWebBlock parent
            /// </summary>
            public ReferenceListRecords(ReferenceWebBlock parent) : this(parent as ServiceStudio.Model.Interfaces.IParent<AbstractReferenceTopLevelWidget>) { }

            /// <summary>
            /// Create constructor with ReferenceCustomPlaceholderWidget parent
            /// </summary>
            public ReferenceListRecords(ReferenceCustomPlaceholderWidget parent) : this(parent as ServiceStudio.Model.Interfaces.IParent<AbstractReferenceTopLevelWidget>) { }

            /// <summary>
            /// Create constructor with AbstractReferenceCell parent
            /// </summary>
            public ReferenceListRecords(AbstractReferenceCell parent) : this(parent as ServiceStudio.Model.Interfaces.IParent<AbstractReferenceTopLevelWidget>) { }

            /// <summary>
            /// Create constructor with AbstractReferenceContainer parent
            /// </summary>
            public ReferenceListRecords(AbstractReferenceContainer parent) : this(parent as ServiceStudio.Model.Interfaces.IParent<AbstractReferenceTopLevelWidget>) { }

            /// <summary>
            /// Create constructor with ReferenceIfBranch parent
            /// </summary>
            public ReferenceListRecords(ReferenceIfBranch parent) : this(parent as ServiceStudio.Model.Interfaces.IParent<AbstractReferenceTopLevelWidget>) { }

            /// <summary>
            /// Create constructor with ReferenceListRecords parent
            /// </summary>
            public ReferenceListRecords(ReferenceListRecords parent) : this(parent as ServiceStudio.Model.Interfaces.IParent<AbstractReferenceTopLevelWidget>) { }

            /// <summary>
            /// Create constructor with ReferenceLink parent
            /// </summary>
            public ReferenceListRecords(ReferenceLink parent) : this(parent as ServiceStudio.Model.Interfaces.IParent<AbstractReferenceTopLevelWidget>) { }

            /// <summary>
            /// Create constructor with ReferenceEmailLink parent
            /// </summary>
            public ReferenceListRecords(ReferenceEmailLink parent) : this(parent as ServiceStudio.Model.Interfaces.IParent<AbstractReferenceTopLevelWidget>) { }

            /// <summary>
            /// Create constructor with ReferencePlaceholder parent
            /// </summary>
            public ReferenceListRecords(ReferencePlaceholder parent) : this(parent as ServiceStudio.Model.Interfaces.IParent<AbstractReferenceTopLevelWidget>) { }

            /// <summary>
            /// Create constructor with ReferencePlaceholderArgument parent
            /// </summary>
            public ReferenceListRecords(ReferencePlaceholderArgument parent) : this(parent as ServiceStudio.Model.Interfaces.IParent<AbstractReferenceTopLevelWidget>) { }

           /// <summary>
            /// Basic constructor of the ReferenceListRecords class.
            /// </summary>
            public ReferenceListRecords(ServiceStudio.Model.Interfaces.IParent<AbstractReferenceTopLevelWidget> parent) : base(parent)
            {
                // Both collections start as the shared empty sequence. AddChild or
                // InitializeCollectionDuringLoad later replaces it with a sequence owned by this
                // widget.
                _childWidgets = Collections.EmptySequence<AbstractReferenceTopLevelWidget>();
                _extendedProperties = Collections.EmptySequence<ReferenceExtendedProperty>();
                // The write lock covers both default initialization and OnAfterInit. The finally
                // block releases the lock even if either of them throws.
                this.EnterWriteLock();
                try
                {
                    InitializeDefaultValues();
                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Key-only constructor: it sets the placeholder collections but takes no lock and runs
            /// neither InitializeDefaultValues nor OnAfterInit.
            /// </summary>
            private ReferenceListRecords(global::BridaNia.ObjectKeys.ObjectKey key) : base(key)
            {
                _childWidgets = Collections.EmptySequence<AbstractReferenceTopLevelWidget>();
                _extendedProperties = Collections.EmptySequence<ReferenceExtendedProperty>();
            }

            /// <summary>
            /// Constructor taking both a parent and an existing key; it performs the same
            /// placeholder and locked initialization as the parent-only constructor.
            /// </summary>
            [ModelAPIConstructor]
            internal ReferenceListRecords(ServiceStudio.Model.Interfaces.IParent<AbstractReferenceTopLevelWidget> parent, global::BridaNia.ObjectKeys.ObjectKey key) : base(parent, key)
            {
                _childWidgets = Collections.EmptySequence<AbstractReferenceTopLevelWidget>();
                _extendedProperties = Collections.EmptySequence<ReferenceExtendedProperty>();
                this.EnterWriteLock();
                try
                {
                    InitializeDefaultValues();
                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }
            #endregion // Constructors

            #region Metadata
            #region Properties
            /// <summary>
            /// Static accessor delegates let the metadata layer read and write the backing fields
            /// directly, bypassing the public property setters.
            /// </summary>
            private static readonly Func<ReferenceListRecords, ListRecordsLineSeparator> _lineSeparatorGetter = (obj) => obj._lineSeparator;
            private static readonly Action<ReferenceListRecords, ListRecordsLineSeparator> _lineSeparatorSetter = (obj, val) => obj._lineSeparator = val;
            private static readonly Func<ReferenceListRecords, string_t> _styleGetter = (obj) => obj._style;
            private static readonly Action<ReferenceListRecords, string_t> _styleSetter = (obj, val) => obj._style = val;

            private static readonly Func<ReferenceListRecords, DesignMode> _designModeGetter = (obj) => obj._designMode;
            private static readonly Action<ReferenceListRecords, DesignMode> _designModeSetter = (obj, val) => obj._designMode = val;

            /// <summary>
            /// Metadata naming the LineSeparator property. It is referenced by the LineSeparator
            /// descriptor below.
            /// </summary>
            public static readonly PropertyMetadata LineSeparatorPropertyMetadata =
                new PropertyMetadata("LineSeparator", "LineSeparator", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null)
            {
            };

            /// <summary>
            /// Metadata for LineCount. It is passed to the expression descriptor both as its
            /// metadata lambda result and as a direct argument.
            /// </summary>
            public static readonly PropertyMetadata LineCountPropertyMetadata =
                new PropertyMetadata("LineCount", "LineCount", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null)
            {
            };

            public static readonly PropertyMetadata StylePropertyMetadata =
                new PropertyMetadata("Style", "Style", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null)
            {
            };

            /// <summary>
            /// DesignMode metadata uses an empty second name argument and a different flag pattern
            /// from the other three properties.
            /// </summary>
            public static readonly PropertyMetadata DesignModePropertyMetadata =
                new PropertyMetadata("DesignMode", "", false, string.Empty, false, false, false, false, true, false, false, false, false, false, false, false, false, false, null)
            {
            };


            #endregion // Properties

            #region Collections
            /// <summary>
            /// Accessors for the widgets sequence; the setter replaces the whole sequence reference
            /// rather than its contents.
            /// </summary>
            private static readonly Func<ReferenceListRecords, ISSSequence<AbstractReferenceTopLevelWidget>> _childWidgetsGetter = (obj) => obj._childWidgets;
            private static readonly Action<ReferenceListRecords, ISSSequence<AbstractReferenceTopLevelWidget>> _childWidgetsSetter = (obj, val) => obj._childWidgets = val;

            private static readonly Func<ReferenceListRecords, ISSSequence<ReferenceExtendedProperty>> _extendedPropertiesGetter = (obj) => obj._extendedProperties;
            private static readonly Action<ReferenceListRecords, ISSSequence<ReferenceExtendedProperty>> _extendedPropertiesSetter = (obj, val) => obj._extendedProperties = val;

            /// <summary>
            /// Widgets collection metadata under the All_AbstractReferenceTopLevelWidget index. Its
            /// kind type matches the is check in GetChildCollectionMetadataForKind.
            /// </summary>
            public static readonly CollectionMetadata ChildWidgetsCollectionMetadata =
                new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.All_AbstractReferenceTopLevelWidget, "Widgets",
                    false, false, true, false, false, true, false, null, "All", false,
                    typeof (AbstractReferenceTopLevelWidgetKind));
            /// <summary>
            /// Extended properties metadata; its flag list differs from the widgets metadata in one
            /// position, and it is bound to the extended property Kind type.
            /// </summary>
            public static readonly CollectionMetadata ExtendedPropertiesCollectionMetadata =
                new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.All_ReferenceExtendedProperty, "ExtendedProperties",
                    false, false, true, false, false, false, false, null, "All", false,
                    typeof (ReferenceExtendedProperty.Kind));
            #endregion // Collections

            #region Expressions
            /// <summary>
            /// Accessors for the LineCount expression field.
            /// </summary>
            private static readonly Func<ReferenceListRecords, AbstractExpression> _lineCountGetter = (obj) => obj._lineCount;
            private static readonly Action<ReferenceListRecords, AbstractExpression> _lineCountSetter = (obj, val) => obj._lineCount = val;

            /// <summary>
            /// Expression slot metadata under CollectionIndex.LineCount, the same index passed to
            /// the LineCount descriptor below.
            /// </summary>
            public static readonly CollectionMetadata LineCountCollectionMetadata =
                new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.LineCount, "LineCount",
                    false, false, false, true, false, false, false, null, null, false,
                    typeof(AbstractExpressionKind));
            #endregion // Expressions

            #region PropertyDescriptors
            /// <summary>
            /// Its default-value lambda casts the object and reads LineSeparatorDefaultValue, so
            /// the default comes from the instance property shown above.
            /// </summary>
            public static readonly EnumPropertyDescriptor<ReferenceListRecords, ListRecordsLineSeparator> LineSeparatorPropertyDescriptor =
                new EnumPropertyDescriptor<ReferenceListRecords, ListRecordsLineSeparator>(
                    new PropertyDescriptorInfo(PropertyType.ListRecordsLineSeparator, LineSeparatorPropertyMetadata.Name, "Line Separator", null, null,
                        false, false, false, true, false, false, false,
                        (obj) => ((ReferenceListRecords)obj).LineSeparatorDefaultValue,
                        null),
                    (o) => LineSeparatorPropertyMetadata,
                    (obj) => obj.LineSeparator,
                    (obj, val) => obj.LineSeparator = val);

            /// <summary>
            /// Unlike the other descriptors, it passes null where a setter lambda would go, so
            /// LineCount is changed through SetLineCount and the expression add and remove paths.
            /// It also carries the LineCount collection index used by the index checks throughout
            /// this class.
            /// </summary>
            public static readonly ExpressionPropertyDescriptor<ReferenceListRecords> LineCountPropertyDescriptor =
                 new ExpressionPropertyDescriptor<ReferenceListRecords>(
                            new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Expression, LineCountPropertyMetadata.Name, "Line Count", null, null,
                                false, false, false, true, false, false, false,
                                (obj) => null,
                                null),
                            (o) => LineCountPropertyMetadata,
                            (obj) => obj.LineCount,
                            null,
                            null,
                            BridaNia.Model.Implementation.CollectionIndex.LineCount,
                            LineCountPropertyMetadata,
                            false);

            /// <summary>
            /// Style descriptor, read and written through the Style property; its default-value
            /// lambda returns null.
            /// </summary>
            public static readonly StylePropertyDescriptor<ReferenceListRecords> StylePropertyDescriptor =
                new StylePropertyDescriptor<ReferenceListRecords>(
                   new PropertyDescriptorInfo(PropertyType.Style, StylePropertyMetadata.Name, "Style Classes", null, null,
                       false, false, false, true, false, true, false,
                       (obj) => null,
                       null),
                   (o) => StylePropertyMetadata,
                   (obj) => obj.Style,
                   (obj, val) => obj.Style = val);

            /// <summary>
            /// DesignMode descriptor; its default comes from DesignModeDefaultValue, and it is read
            /// and written through the DesignMode property.
            /// </summary>
            public static readonly EnumPropertyDescriptor<ReferenceListRecords, DesignMode> DesignModePropertyDescriptor =
                new EnumPropertyDescriptor<ReferenceListRecords, DesignMode>(
                    new PropertyDescriptorInfo(PropertyType.ListRecordsLineSeparator, DesignModePropertyMetadata.Name, "Design Mode", null, null,
                        false, false, false, false, false, false, false,
                        (obj) => ((ReferenceListRecords)obj).DesignModeDefaultValue,
                        null),
                    (o) => DesignModePropertyMetadata,
                    (obj) => obj.DesignMode,
                    (obj, val) => obj.DesignMode = val);
            #endregion // PropertyDescriptor
            #endregion // Metadata

        } //ReferenceListRecords
    } // WebWidgets
} // ServiceStudio.Model
