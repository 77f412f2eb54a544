/*
 * Models an If widget that has a Condition expression, a DesignMode setting and a Branches
 * collection, and an IfBranch that holds an ordered sequence of top-level child widgets. Both
 * types plug into the shared model pipeline: XML save and load, merge against a matched foreign
 * object, visitor double dispatch, scope entries, and static property-descriptor lists built once
 * per type. IfBranch also keeps its child sequence through binary undo serialization and the
 * IParent add, remove and update callbacks. Each change to either collection raises
 * OnCollectionUpdate, and InnerOnAfterCollectionUpdate turns it into a widget-collection
 * notification.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.Linq;
using C5;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model;
using ServiceStudio.Model.Exceptions;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using BridaNia.Model;
using BridaNia.ObjectKeys;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model;

public static partial class SMSWidgets
{
    #region Classes

    #region If

    public sealed partial class If : AbstractTopLevelWidget, IIfWidget, IWidgetWithDesignMode
    {
        /// <summary>
        /// These lists are static, so every If instance shares them. They are filled lazily by the
        /// two property getters below and then reused.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        private static List<IPropertyDescriptor> propertyCollection;
        #region Serialization

        /// <summary>
        /// The base attributes are written first. DesignMode is written as an attribute whenever
        /// the serializer asks for it. Condition is written here only when the serializer is not
        /// writing expressions as elements; in that mode SaveChildren writes it instead, so
        /// Condition is written exactly once.
        /// </summary>
        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);

            if (saver.ShouldSave(this, DesignModePropertyMetadata))
                saver.AddAttribute(DesignModePropertyMetadata, _designMode);

            // The element-mode test must match the one in SaveChildren. If the two differ, the
            // Condition is written twice or lost.
            if (!saver.SaveExpressionOrSQLExpressionAsElement(ConditionPropertyMetadata))
                if (saver.ShouldSave(this, ConditionPropertyMetadata))
                    saver.AddAttribute(ConditionPropertyMetadata, _condition);
        }

        /// <summary>
        /// Runs in the same order as SaveChildren: base children first, then the Condition element,
        /// then the Branches collection.
        /// </summary>
        protected override void InnerLoadChildren(IXmlDeserializer loader)
        {
            base.InnerLoadChildren(loader);

            // In element mode the Condition arrives as a child in the collection slot given by
            // ConditionPropertyDescriptor.CollectionIndex, not as an attribute.
            if (loader.LoadExpressionOrSQLExpressionAsElement(ConditionPropertyMetadata))
                loader.LoadChildren(this, ConditionPropertyDescriptor.CollectionIndex);
            
            if (loader.ShouldLoad(BranchesCollectionMetadata))
                loader.LoadChildren(this, CollectionIndex.Branches);
        }

        public override void SaveChildren(IXmlSerializer saver)
        {
            base.SaveChildren(saver);

            // Both tests must pass. Element mode alone is not enough if the serializer decides the
            // Condition should not be saved.
            if (saver.SaveExpressionOrSQLExpressionAsElement(ConditionPropertyMetadata) && saver.ShouldSave(this, ConditionPropertyMetadata))
                saver.SaveChild(ConditionPropertyMetadata, ConditionPropertyDescriptor.CollectionIndex, Condition);
            
            // Branches are written with an explicit count taken from the live collection.
            if (saver.ShouldSave(this, BranchesCollectionMetadata))
                saver.SaveChildren(this, BranchesCollectionMetadata, Branches, Branches.Count);

        }

        #endregion Serialization

        /// <summary>
        /// Double dispatch: the visitor's If-specific Visit overload is chosen at compile time from
        /// the static type of this.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override void Accept(WidgetVisitor visitor)
        {
            visitor.Visit(this);
        }

        /// <summary>
        /// Returns the visitor's own result unchanged, so the recursive visitor decides whether to
        /// descend into the Branches.
        /// </summary>
        protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor)
        {
            return visitor.OnEnter(this);
        }

        protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor)
        {
            visitor.OnExit(this);
        }

        /// <summary>
        /// The base handles the update first. Only a change to Branches also raises the
        /// widget-collection notification.
        /// </summary>
        protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
        {
            base.InnerOnAfterCollectionUpdate(collection, reason);

            if (collection == BranchesCollectionMetadata)
                this.OnWidgetCollectionUpdated(reason);
        }

        /// <summary>
        /// Each of the two own properties is tested on its own. If the merge set both, two separate
        /// property-update events fire, Condition first.
        /// </summary>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            base.CallEventsForMergedProperties(wasSet);

            if (wasSet(ConditionPropertyMetadata))
                OnPropertyUpdate(ConditionPropertyMetadata);
            if (wasSet(DesignModePropertyMetadata))
                OnPropertyUpdate(DesignModePropertyMetadata);
        }

        /// <summary>
        /// The base properties are merged before DesignMode. If DesignMode is flagged to skip, it
        /// is recorded in skippedProperties and left at its local value. Otherwise the foreign
        /// value is applied with SetReason.Merge.
        /// </summary>
        internal override void MergeRegularProperties(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);

            // The cast throws InvalidCastException if the matched foreign object is not an If.
            var expected = (If)Match.ForeignObject;
            if (Match.SkipProperty(DesignModePropertyMetadata)) { skippedProperties.Add(DesignModePropertyMetadata); return; }
            SetDesignMode(expected.DesignMode, SetReason.Merge);
        }
        internal override void MergeExpressionsAndSQLExpressions(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeExpressionsAndSQLExpressions(skippedProperties);

            var expected = (If)Match.ForeignObject;
            // SkipProperty also receives the foreign Condition value. A skipped Condition is
            // recorded and the local expression is kept.
            if (Match.SkipProperty(ConditionPropertyMetadata, expected?.Condition)) { skippedProperties.Add(ConditionPropertyMetadata); return; }
            // The foreign Condition is copied onto this widget. References inside it are
            // translated through MatchTree.ForeignToLocal, so they point at local objects rather
            // than objects in the foreign model.
            AbstractExpression.SetExpression(this, ConditionPropertyDescriptor, expected.Condition, obj => MatchTree.ForeignToLocal(obj));
            // When the foreign side has a Condition, the new local Condition takes over the
            // foreign Match record, and that record's LocalObject is pointed back at the local
            // Condition. This links the pair for later merge steps. A null foreign Condition skips
            // the linking.
            if (expected.Condition != null)
            {
                Condition.Match = expected.Condition.Match;
                Condition.Match.LocalObject = Condition;
            }
        }

        internal override void ApplyToTextResources(VisitTextResource action)
        {
            base.ApplyToTextResources(action);

            // Descends into the Condition only when one exists and the kind reports translatable
            // resources for the "Condition" property. Otherwise only the base resources are
            // visited.
            if (Condition != null && AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, "Condition", Condition))
                Condition.ApplyToTextResources(action);
        }

        public override sealed ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
        {
            // Each call builds a new IfScopeEntry for the given parent and context.
            return new IfScopeEntry(parent, context, this);
        }

        protected override ServiceStudio.Scope.ScopeCache CreateTopLevelScopeEntriesCache()
        {
            return new IfScopeCache(this);
        }

        /// <summary>
        /// The base refresh runs first. Only a DesignMode change bumps the preview generation, both
        /// for this widget and for the objects that refer to it. Other property changes leave the
        /// preview counters alone.
        /// </summary>
        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            base.InnerRefreshState(reason, wasSet, additionalDataGetter);
            if (wasSet(DesignModePropertyMetadata))
            {
                IncreasePreviewGeneration(ContentObjectChangeType.Self);
                IncreaseReferersPreviewGeneration();
            }
        }

        #region SpecificPropertyCollection

        /// <summary>
        /// Built on first read and shared by all instances. The order is Condition, DesignMode,
        /// then a wrapper exposing the Branches collection as a property.
        /// </summary>
        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                if(specificProperties is null)
                {
                    specificProperties = new List<IPropertyDescriptor>
                    {
                        ConditionPropertyDescriptor,
                        DesignModePropertyDescriptor,
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.Branches, "Branches")
                    };
                }
                return specificProperties;
            }
        }

        #endregion

        #region PropertyCollection

        /// <summary>
        /// The lock on typeof(If) makes concurrent first reads build the list once.
        /// inheritedProperties is always an empty list here, so the result is the specific
        /// properties after CustomizePropertiesOrder. Every later read returns the same list
        /// instance.
        /// </summary>
        protected override List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                lock (typeof(If))
                {
                    if (inheritedProperties is null)
                    {
                        inheritedProperties = new List<IPropertyDescriptor>();
                    }
                
                    if (propertyCollection is null)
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

        #endregion

        /// <summary>
        /// Both accessors return null. The branches themselves are held in the Branches collection
        /// that load, save and merge handle.
        /// </summary>
        public IIfBranchWidget TrueBranch => null;
        public IIfBranchWidget FalseBranch => null;

        /// <summary>
        /// No design modes are offered. The tooltip is an empty string for every mode, including
        /// null.
        /// </summary>
        IEnumerable<DesignMode> IWidgetWithDesignMode.ModesAllowed => Enumerable.Empty<DesignMode>();

        string IWidgetWithDesignMode.TooltipForMode(DesignMode? mode) => string.Empty;
    }

    #endregion

    #region IfBranch

    public sealed partial class IfBranch : AbstractSMSWidget, ITopLevelSMSWidgetParent, IParent<AbstractTopLevelWidget>
    {
        /// <summary>
        /// Starts as the empty placeholder sequence. It is replaced by a real sequence on first add
        /// or on load. All constructors keep it non-null.
        /// </summary>
        private ISSSequence<AbstractTopLevelWidget> _childWidgets = Collections.EmptySequence<AbstractTopLevelWidget>();
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        private static List<IPropertyDescriptor> propertyCollection;

        public override sealed AbstractSMSWidgetKind AbstractSMSWidgetKind => AbstractSMSWidgetKind<Kind>.Instance;

        /// <summary>
        /// Maps Branch to a label: true gives "True", false gives "False".
        /// </summary>
        public override sealed string DisplayName => Branch ? "True" : "False";

        /// <summary>
        /// The cast assumes the parent object is an If. Any other parent type throws on access.
        /// </summary>
        public If Parent => (If)GetParent();

        /// <summary>
        /// Passes the If parent and this branch to the action, typed as an IfBranch.
        /// </summary>
        public override sealed void Execute(ParentDependentAction action)
        {
            action.Execute<IfBranch>(Parent, this);
        }
        #region Accept

        [System.Diagnostics.DebuggerNonUserCode]
        public override sealed void Accept(Visitor visitor)
        {
            visitor.Visit(this);
        }
        [System.Diagnostics.DebuggerNonUserCode]
        protected override sealed VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
        {
            return visitor.OnEnter(this);
        }
        [System.Diagnostics.DebuggerNonUserCode]
        protected override sealed void CallOnExitOfVisitor(RecursiveVisitor visitor)
        {
            visitor.OnExit(this);
        }

        #endregion

        #region GetCollectionsThatMayHaveChildrenOfType

        /// <summary>
        /// Maps a requested type to the collections where objects of that type may appear at any
        /// depth under this branch. Most listed types map to ChildWidgets alone.
        /// IIntermediateObject yields the Metadata collection and then ChildWidgets.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public override sealed IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
        {
            if (typeof(Type) == typeof(AbstractWidget))
            {
                yield return ChildWidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ICompositeWidget))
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
            if (typeof(Type) == typeof(IInlineExpressionWidget))
            {
                yield return ChildWidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IIntermediateObject))
            {
                yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                yield return ChildWidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithMetadata))
            {
                yield return ChildWidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithWritableName))
            {
                yield return ChildWidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IRecordCompositeWidget))
            {
                yield return ChildWidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IRecordListCompositeWidget))
            {
                yield return ChildWidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IReferedByName))
            {
                yield return ChildWidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IWatchable))
            {
                yield return ChildWidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IWidget))
            {
                yield return ChildWidgetsCollectionMetadata;
                yield break;
            }
            // Any type not listed yields nothing. Because this is an iterator, the check runs only
            // when a caller enumerates to the end.
            AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type)); 
        }

        /// <summary>
        /// Same table as the method above, except for IIntermediateObject. For direct children of
        /// that type, only the Metadata collection is yielded, not ChildWidgets.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public override sealed IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
        {
            if (typeof(Type) == typeof(AbstractWidget))
            {
                yield return ChildWidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ICompositeWidget))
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
            if (typeof(Type) == typeof(IInlineExpressionWidget))
            {
                yield return ChildWidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IIntermediateObject))
            {
                yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithMetadata))
            {
                yield return ChildWidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithWritableName))
            {
                yield return ChildWidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IRecordCompositeWidget))
            {
                yield return ChildWidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IRecordListCompositeWidget))
            {
                yield return ChildWidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IReferedByName))
            {
                yield return ChildWidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IWatchable))
            {
                yield return ChildWidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IWidget))
            {
                yield return ChildWidgetsCollectionMetadata;
                yield break;
            }
            AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type)); 
        }

        #endregion GetCollectionsThatMayHaveChildrenOfType

        #region ChildWidgets
        
        /// <summary>
        /// The setter acts only when the reference changes. It registers a field change through the
        /// static getter and setter before assigning, so the old reference is still readable when
        /// the change is recorded. Assigning the same instance records nothing.
        /// </summary>
        public ISSSequence<AbstractTopLevelWidget> ChildWidgets
        {
            get => _childWidgets;
            private set
            {
                if (!ReferenceEquals(_childWidgets, value))
                {
                    Operations.CreateChangeField(this, _childWidgetsGetter, _childWidgetsSetter);
                    _childWidgets = value;

                }
            }
        }
        /// <summary>
        /// The delegates are static, so recording a change allocates no closure per instance. They
        /// read and restore _childWidgets on whichever IfBranch the change record targets.
        /// </summary>
        private static Func<IfBranch, ISSSequence<AbstractTopLevelWidget>> _childWidgetsGetter = obj => obj._childWidgets;
        private static Action<IfBranch, ISSSequence<AbstractTopLevelWidget>> _childWidgetsSetter = (obj, val) => obj._childWidgets = val;
        #endregion ChildWidgets

        internal override void MergeSequencesOrder()
        {
            base.MergeSequencesOrder();

            var expected = (IfBranch)Match.ForeignObject;
            // Reorders ChildWidgets to match the foreign order unless the collection is skipped.
            // ChildMoved is raised only when MergeOrderWith returns true.
            if (!Match.SkipProperty(CollectionIndex.ChildWidgets) && ChildWidgets != null && ChildWidgets.MergeOrderWith(expected.ChildWidgets)) OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildMoved);
        }

        #region ChildCollections
        public override sealed IEnumerable<CollectionMetadata> ChildCollections
        {
            get
            {
                // Child collections are reported in a fixed order: text resources, child widgets,
                // metadata.
                yield return TextResourcesCollectionMetadata;
                yield return ChildWidgetsCollectionMetadata;
                yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
            }
        }
        #endregion ChildCollections

        // acceptsKindInCollection
        #region AcceptsKindInCollection
        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
        {
            // ChildWidgets accepts a kind only if it is a top-level widget kind and that kind also
            // allows this branch as its container. Every other collection index is decided by the
            // base.
            switch(collectionIndex)
            {
                case CollectionIndex.ChildWidgets:
                    return childKind is AbstractTopLevelWidgetKind && childKind.IsAllowedIn(this);
                default:
                    return base.AcceptsKindInCollection(collectionIndex, childKind);
            }
        }
        #endregion AcceptsKindInCollection

        // GetChildCollection
        #region GetChildCollection

        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
        {
            // Returns the raw field, which may still be the empty placeholder. skipUnloadedObjects
            // has no effect on ChildWidgets.
            switch (collectionIndex)
            {
                case CollectionIndex.ChildWidgets:
                    return _childWidgets;
                default:
                    return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }
        }

        #endregion GetChildCollection

        #region InnerLoadChildren
        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
        {
            switch(collectionIndex)
            {
                case CollectionIndex.ChildWidgets:
                    
                    // Before loading, the collection must still be the read-only placeholder. When
                    // the feature flag is on, a writable collection is also accepted if the index
                    // may contain system objects.
                    if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) 
                        _childWidgets.IsReadOnly.MustBeTrue();
                    else
                        (_childWidgets.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                    

                    // An empty collection is replaced by a fresh sequence sized to the expected
                    // child count.
                    if (this._childWidgets.IsEmpty())
                       this._childWidgets = Collections.CreateSSSequence<AbstractTopLevelWidget>(this, ChildWidgetsCollectionMetadata, capacity);
                    else
                    {
                        // Items already present must all come from the system structure. They are
                        // copied first into a larger sequence, so loaded children are appended
                        // after them. Example: 2 system widgets with capacity 5 give a sequence
                        // sized 7 that starts with those 2.
                        _childWidgets.All(x => x.FromSystemStructure).MustBeTrue();
                        ISSSequence<AbstractTopLevelWidget> oldCollection = _childWidgets;
                        this._childWidgets = Collections.CreateSSSequence<AbstractTopLevelWidget>(this, ChildWidgetsCollectionMetadata, capacity + oldCollection.Count);
                        _childWidgets.AddAll(oldCollection);
                    }
                    break;
                default:
                    base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                    break;
            }
        }

        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
        {
            switch(collectionIndex)
            {
                case CollectionIndex.ChildWidgets:
                    // Reads through the property. The placeholder sequence also counts as empty
                    // here.
                    return ChildWidgets.IsEmpty();
                default:
                    return base.ChildCollectionIsEmpty(collectionIndex);            }
        }
        #endregion InnerLoadChildren

        #region Parenting

        void IParent<AbstractTopLevelWidget>.AddChild(AbstractTopLevelWidget child, bool isLazyLoading)
        {
            // The change runs inside DoModelChangeAffectingScopeCaches, so scope caches see it as
            // one model change. The isLazyLoading flag is passed through unchanged.
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                // Initialize swaps the placeholder for a real sequence. It goes through the
                // setter, so the swap is recorded as a field change before the child is added.
                ChildWidgets = ChildWidgets.Initialize(this, ChildWidgetsCollectionMetadata);
                ChildWidgets.Add(child).AndCheckResult();
            });
            // Notifications fire after the change block finishes: the child-added hook first, then
            // ChildCreated on the collection.
            OnAfterChildAdded(child);
            OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildCreated);
        }

        void IParent<AbstractTopLevelWidget>.RemoveChild(AbstractTopLevelWidget child)
        {
            // The index is found and checked before removal. It is captured so the removed hook
            // still gets the former position; removing the third child passes 2.
            int indexInParent = ChildWidgets.IndexOf(child).AndCheckResult();
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
            {
                ChildWidgets.RemoveAt(indexInParent);
            });
            // For removal the collection update fires before the child hook, which is the reverse
            // of AddChild.
            OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }

        void IParent<AbstractTopLevelWidget>.OnChildUpdate(AbstractTopLevelWidget child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            // A child's change is re-raised as ChildUpdated on ChildWidgets, carrying the original
            // metadata, its owner and the tracking flag. The child hook runs after that.
            OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<AbstractTopLevelWidget>.GetChildCollectionMetadata(AbstractTopLevelWidget child)
        {
            // Every child of this branch lives in ChildWidgets, so the child argument does not
            // affect the result.
            return ChildWidgetsCollectionMetadata;
        }

        ISSCollection<AbstractTopLevelWidget> IParent<AbstractTopLevelWidget>.GetChildCollection(AbstractTopLevelWidget child)
        {
            return ChildWidgets;
        }

        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
        {
            // Any top-level widget kind routes to ChildWidgets. Other kinds are resolved by the
            // base.
            if (kind is AbstractTopLevelWidgetKind)
                return ChildWidgetsCollectionMetadata;
            return base.GetChildCollectionMetadataForKind(kind);
        }

        #endregion Parenting

        /// <summary>
        /// Delegates to the IParent&lt;IfBranch&gt; constructor through an explicit interface cast.
        /// </summary>
        public IfBranch(If parent) : this((IParent<IfBranch>)parent)
        {
        }

        public IfBranch(IParent<IfBranch> parent) : base(parent.AsAbstractObject)
        {
            _childWidgets = Collections.EmptySequence<AbstractTopLevelWidget>();
            // The write lock is held only around OnAfterInit. The finally block releases it even
            // if OnAfterInit throws.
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
        /// This key-based constructor only sets up the empty placeholder. It does not run
        /// OnAfterInit and does not take the write lock.
        /// </summary>
        private IfBranch(ObjectKey key) : base(key)
        {
            _childWidgets = Collections.EmptySequence<AbstractTopLevelWidget>();
        }

        /// <summary>
        /// The collection's serialized name is "Widgets". It is tied to AbstractTopLevelWidgetKind,
        /// which matches the kind test in AcceptsKindInCollection.
        /// </summary>
        public static readonly CollectionMetadata ChildWidgetsCollectionMetadata = new CollectionMetadata(CollectionIndex.ChildWidgets, "Widgets", false, false, true, false, false, false, false, null, "All", false, typeof(AbstractTopLevelWidgetKind), false, false, false, false, false, false, false, false, false, false);
        #region Serialization

        /// <summary>
        /// The field is set to the placeholder before reading, and it is reset to the placeholder
        /// if the read yields null. This keeps the non-null rule that other members depend on.
        /// </summary>
        public IfBranch(IUndoDeserializer reader) : base(reader)
        {
            _childWidgets = Collections.EmptySequence<AbstractTopLevelWidget>();
            reader.Read(out _childWidgets);
            if (_childWidgets is null)
                _childWidgets = Collections.EmptySequence<AbstractTopLevelWidget>();
        }

        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);

            // The sequence is written only when the writer asks for this collection.
            if (writer.ShouldSerialize(ChildWidgetsCollectionMetadata))
                writer.Write(_childWidgets);
        }

        protected override void InnerLoadChildren(IXmlDeserializer loader)
        {
            base.InnerLoadChildren(loader);

            // Mirrors SaveChildren: base children first, then ChildWidgets when the loader expects
            // them.
            if (loader.ShouldLoad(ChildWidgetsCollectionMetadata))
                loader.LoadChildren(this, CollectionIndex.ChildWidgets);
        }

        public override void SaveChildren(IXmlSerializer saver)
        {
            base.SaveChildren(saver);

            // Children are written with an explicit count taken from the live sequence, which may
            // be the empty placeholder.
            if (saver.ShouldSave(this, ChildWidgetsCollectionMetadata))
                saver.SaveChildren(this, ChildWidgetsCollectionMetadata, ChildWidgets, ChildWidgets.Count);
        }
        #endregion Serialization

        #region Accept

        [System.Diagnostics.DebuggerNonUserCode]
        public override sealed void Accept(WidgetVisitor visitor)
        {
            // Overload for the widget visitor family. As in If, the Visit overload is chosen from
            // the static type of this.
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

        #endregion Accept

        protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
        {
            base.InnerOnAfterCollectionUpdate(collection, reason);

            // The base handles the update first. Only a ChildWidgets change raises the
            // widget-collection notification.
            if (collection == ChildWidgetsCollectionMetadata)
                this.OnWidgetCollectionUpdated(reason);
        }

        #region ScopeEntry

        public override sealed ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
        {
            // Each call builds a new IfBranchScopeEntry for the given parent and context.
            return new IfBranchScopeEntry(parent, context, this);
        }

        protected override ScopeCache CreateTopLevelScopeEntriesCache()
        {
            return new IfBranchScopeCache(this);
        }

        #endregion ScopeEntry
        #region SpecificPropertyCollection

        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                // Built on first read and shared by all branches. It exposes only the child-widget
                // collection as a property.
                if(specificProperties is null)
                {
                    specificProperties = new List<IPropertyDescriptor>
                    {
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.ChildWidgets, "ChildWidgets")
                    };
                }
                return specificProperties;
            }
        }

        #endregion

        #region PropertyCollection

        protected override List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                // The lock on typeof(IfBranch) makes concurrent first reads build the list once.
                // inheritedProperties is always empty here, so the result is the specific list
                // after CustomizePropertiesOrder.
                lock (typeof(IfBranch))
                {
                    if (inheritedProperties is null)
                    {
                        inheritedProperties = new List<IPropertyDescriptor>();
                    }
                
                    if (propertyCollection is null)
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

        #endregion

        /// <summary>
        /// Returns false, so DisplayName yields "False".
        /// </summary>
        public bool Branch => false;
    }

    #endregion

    #endregion

}
