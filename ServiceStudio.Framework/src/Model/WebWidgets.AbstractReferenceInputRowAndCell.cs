namespace ServiceStudio.Model
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;

    using ServiceStudio.CopyPaste;
    using ServiceStudio.DragDrop;
    using ServiceStudio.Model.HtmlModel;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Serialization;
    using ServiceStudio.Undo;
    using ServiceStudio.WeakReferences;
    using BridaNia.RuntimeCommon;
    using static BridaNia.Model.Enumerations.CultureExtensions;


    public static partial class WebWidgets
    {

        public abstract partial class AbstractReferenceInput : WebWidgets.AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidation,
                                                               Interfaces.WebWidgetInterfaces.IAbstractInput, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature
        {
            /// <summary>
            /// Width is stored as a string rather than a number. Like every persisted field of this
            /// class, it carries the Cloned and PropertyCollectionForReferenceModel flags.
            /// </summary>
            [PersistPropertyAttribute(Flags=PropertyFlags.Cloned | PropertyFlags.PropertyCollectionForReferenceModel)]
            protected string _width;
            /// <summary>
            /// Left margin, kept as a string and merged independently of the other layout values.
            /// </summary>
            [PersistPropertyAttribute(Flags=PropertyFlags.Cloned | PropertyFlags.PropertyCollectionForReferenceModel)]
            protected string _marginLeft;
            [PersistPropertyAttribute(Flags=PropertyFlags.Cloned | PropertyFlags.PropertyCollectionForReferenceModel)]
            protected string _marginTop;
            /// <summary>
            /// Effective width is an enumeration value that is merged and tracked separately from
            /// the raw _width string.
            /// </summary>
            [PersistPropertyAttribute(Flags=PropertyFlags.Cloned | PropertyFlags.PropertyCollectionForReferenceModel)]
            protected global::BridaNia.Model.Implementation.Enumerations.EffectiveWidthType _effectiveWidth;
            [PersistPropertyAttribute(Flags=PropertyFlags.Cloned | PropertyFlags.PropertyCollectionForReferenceModel)]
            protected global::BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType _effectiveMarginLeft;
            /// <summary>
            /// The mandatory flag is held as an expression, not a plain value, so it is merged by
            /// MergeExpressionsAndSQLExpressions rather than MergeRegularProperties.
            /// </summary>
            [PersistPropertyAttribute(Flags=PropertyFlags.Cloned | PropertyFlags.PropertyCollectionForReferenceModel)]
            protected global::ServiceStudio.Expressions.AbstractExpression _mandatory;

            /// <summary>
            /// The scope cache for inputs adds no entries of its own, because AddEntries only
            /// defers to the base. Scope lookups on an input therefore see exactly the inherited
            /// entries.
            /// </summary>
            protected class AbstractReferenceInputScopeCache : AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidationScopeCache
            {
                /// <summary>
                /// Typed view of the owner given to the constructor. Nothing in this class reads
                /// it.
                /// </summary>
                private AbstractReferenceInput Owner
                {
                    get
                    {
                        return (AbstractReferenceInput) owner;
                    }
                }

                public AbstractReferenceInputScopeCache(AbstractReferenceInput owner) : base(owner)
                {
                }

                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            /// <summary>
            /// The scope entry for an input adds no state and passes parent, context and owner
            /// straight to the base entry.
            /// </summary>
            protected class AbstractReferenceInputScopeEntry : AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidationScopeEntry
            {
                private AbstractReferenceInput Owner
                {
                    get
                    {
                        return (AbstractReferenceInput) OwnerObject;
                    }
                }

                public AbstractReferenceInputScopeEntry(global::ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, AbstractReferenceInput owner) : base(parent, context, owner)
                {
                }
            }

            /// <summary>
            /// Static caches shared by every AbstractReferenceInput. Each is filled on first use by
            /// SpecificPropertyCollection or PropertyCollection and is never cleared afterwards.
            /// </summary>
            private static List<PropertyDescriptors.IPropertyDescriptor> specificProperties;
            private static List<PropertyDescriptors.IPropertyDescriptor> inheritedProperties;
            private static List<PropertyDescriptors.IPropertyDescriptor> propertyCollection;
            /// <summary>
            /// Gets the metadata of the properties whose changes are reported after a merge or a refresh.
            /// </summary>
            private static PropertyMetadata[] TrackedPropertiesMetadata
            {
                get
                {
                    // A new array is built on each read, so callers may keep or enumerate it
                    // freely. It holds six entries, Mandatory plus the five layout values, and its
                    // order fixes the order in which merged-property events fire.
                    return new PropertyMetadata[] {
                        MandatoryPropertyMetadata,
                        WidthPropertyMetadata,
                        MarginLeftPropertyMetadata,
                        MarginTopPropertyMetadata,
                        EffectiveWidthPropertyMetadata,
                        EffectiveMarginLeftPropertyMetadata
                    };
                }
            }

            /// <summary>
            /// The base raises its own events first. Then OnPropertyUpdate is called once for each
            /// tracked metadata that the predicate reports as set. For example, if a merge set only
            /// Width and MarginTop, exactly two updates fire, Width before MarginTop, following the
            /// array order.
            /// </summary>
            protected override void CallEventsForMergedProperties(System.Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);

                foreach (var metadata in TrackedPropertiesMetadata)
                {
                    if (wasSet(metadata))
                    {
                        OnPropertyUpdate(metadata);
                    }
                }
            }

            /// <summary>
            /// Merges the five plain layout values after the base has merged its own. Each value is
            /// decided on its own, so skipping one never stops the others from being copied.
            /// </summary>
            internal override void MergeRegularProperties(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);

                // Assumes Match is set and that its foreign object is also an
                // AbstractReferenceInput; any other type makes this cast throw before any value is
                // copied.
                AbstractReferenceInput foreignInput = (AbstractReferenceInput)Match.ForeignObject;

                // When the merge extensions say to keep the local width, the metadata is added to
                // skippedProperties so the caller knows it was not taken. Otherwise the foreign
                // width is copied.
                if (Merge.MergeExtensions.SkipProperty(Match, WidthPropertyMetadata))
                {
                    skippedProperties.Add(WidthPropertyMetadata);
                }
                else
                {
                    // SetReason.Merge lets the setter tell this change apart from an edit made
                    // through the Width property.
                    SetWidth(foreignInput.Width, SetReason.Merge);
                }

                // Same skip-or-copy rule as width, applied to the left margin.
                if (Merge.MergeExtensions.SkipProperty(Match, MarginLeftPropertyMetadata))
                {
                    skippedProperties.Add(MarginLeftPropertyMetadata);
                }
                else
                {
                    SetMarginLeft(foreignInput.MarginLeft, SetReason.Merge);
                }

                // Same skip-or-copy rule, applied to the top margin.
                if (Merge.MergeExtensions.SkipProperty(Match, MarginTopPropertyMetadata))
                {
                    skippedProperties.Add(MarginTopPropertyMetadata);
                }
                else
                {
                    SetMarginTop(foreignInput.MarginTop, SetReason.Merge);
                }

                // The effective width enum is merged by the same rule, independently of the raw
                // width string.
                if (Merge.MergeExtensions.SkipProperty(Match, EffectiveWidthPropertyMetadata))
                {
                    skippedProperties.Add(EffectiveWidthPropertyMetadata);
                }
                else
                {
                    SetEffectiveWidth(foreignInput.EffectiveWidth, SetReason.Merge);
                }

                // The last layout value. After this, skippedProperties holds every layout metadata
                // the merge left untouched.
                if (Merge.MergeExtensions.SkipProperty(Match, EffectiveMarginLeftPropertyMetadata))
                {
                    skippedProperties.Add(EffectiveMarginLeftPropertyMetadata);
                }
                else
                {
                    SetEffectiveMarginLeft(foreignInput.EffectiveMarginLeft, SetReason.Merge);
                }
            }

            /// <summary>
            /// Merges the Mandatory expression after the base merges its expressions. A skip here
            /// returns at once, so nothing after the skip check runs for this class.
            /// </summary>
            internal override void MergeExpressionsAndSQLExpressions(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeExpressionsAndSQLExpressions(skippedProperties);

                AbstractReferenceInput foreignInput = (AbstractReferenceInput)Match.ForeignObject;

                // Unlike the plain values, the skip check also receives the foreign expression
                // itself, so the decision can depend on what that expression holds.
                if (Merge.MergeExtensions.SkipProperty(Match, MandatoryPropertyMetadata, foreignInput?.Mandatory))
                {
                    skippedProperties.Add(MandatoryPropertyMetadata);
                    return;
                }

                // Each object referenced by the foreign expression is mapped to its local
                // counterpart through MatchTree.ForeignToLocal. This keeps the local Mandatory
                // pointing at local objects rather than at the foreign model.
                ServiceStudio.Expressions.AbstractExpression.SetExpression(this, MandatoryPropertyDescriptor, foreignInput.Mandatory, obj => MatchTree.ForeignToLocal(obj));

                // When the foreign expression exists, the local expression just set takes over the
                // foreign expression's Match. That match's LocalObject is then pointed back at the
                // local expression, linking the pair in both directions. If the foreign expression
                // is null, no linking happens.
                if (foreignInput.Mandatory != null)
                {
                    Mandatory.Match = foreignInput.Mandatory.Match;
                    Mandatory.Match.LocalObject = Mandatory;
                }
            }

            /// <summary>
            /// After the base refresh, the input bumps its own preview generation and that of its
            /// referers, but only when at least one tracked value changed.
            /// </summary>
            protected override void InnerRefreshState(RefreshReason reason, System.Func<PropertyMetadata, bool> wasSet, System.Func<string, ServiceStudio.Import.IImportAdditionalData> additionalDataGetter)
            {
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);

                // Any stops at the first tracked metadata reported as set. The two bumps therefore
                // happen once, whether one value or all six changed.
                if (TrackedPropertiesMetadata.Any(wasSet))
                {
                    IncreasePreviewGeneration(ContentObjectChangeType.Self);
                    IncreaseReferersPreviewGeneration();
                }
            }

            /// <summary>
            /// Gets a collection with the property descriptors of the kind.
            /// </summary>
            protected override System.Collections.Generic.List<PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    // Built on first read without a lock and then reused. It lists five layout
                    // descriptors; Mandatory is not among them.
                    if (specificProperties == null)
                    {
                        specificProperties = new System.Collections.Generic.List<PropertyDescriptors.IPropertyDescriptor>() {
                            WidthPropertyDescriptor,
                            MarginLeftPropertyDescriptor,
                            MarginTopPropertyDescriptor,
                            EffectiveWidthPropertyDescriptor,
                            EffectiveMarginLeftPropertyDescriptor
                        };
                    }

                    return specificProperties;
                }
            }

            /// <summary>
            /// Gets a collection with the property descriptors available in the property grid.
            /// </summary>
            protected override System.Collections.Generic.List<PropertyDescriptors.IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // Locks on the type object so the two static lists are created and filled by
                    // one thread at a time. Both null checks sit inside the lock, so the combined
                    // list is built at most once.
                    lock (typeof(AbstractReferenceInput))
                    {
                        if (inheritedProperties == null)
                        {
                            // inheritedProperties is created empty and nothing in this class adds
                            // to it. The combined list therefore holds the specific descriptors,
                            // in whatever order CustomizePropertiesOrder leaves them.
                            inheritedProperties = new System.Collections.Generic.List<PropertyDescriptors.IPropertyDescriptor>();
                        }
                        if (propertyCollection == null)
                        {
                            propertyCollection = new System.Collections.Generic.List<PropertyDescriptors.IPropertyDescriptor>();
                            propertyCollection.AddRange(inheritedProperties);
                            // This is a virtual call, so a further override of
                            // SpecificPropertyCollection in a subclass is the one whose
                            // descriptors end up cached here.
                            propertyCollection.AddRange(SpecificPropertyCollection);
                            CustomizePropertiesOrder(propertyCollection);
                        }
                        return propertyCollection;
                    }
                }
            }
        }

        public abstract partial class AbstractReferenceRow : AbstractReferenceServerWebWidget,
                                                     BridaNia.Model.UI.IWidgetSignature,
                                                     Interfaces.WebWidgetInterfaces.IAbstractRow,
                                                     HtmlModel.IHtmlElement,
                                                     IObjectWithExtendedProperties,
                                                     IParent<ReferenceExtendedProperty>, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature
        {
            /// <summary>
            /// Selects the extended properties that come from the system structure. The persistence
            /// attribute below names this delegate by its string name together with
            /// IgnoreFilterMembers.
            /// </summary>
            private static readonly Func<ReferenceExtendedProperty, bool> IsExtendedPropertyFromSystemStructure = x => x.FromSystemStructure;

            /// <summary>
            /// Starts as the empty sequence from Collections.EmptySequence. It is replaced by a
            /// sequence owned by the row during load or on the first AddChild.
            /// </summary>
            [PersistPropertyAttribute(PropertyValueModificationTracking.IgnoreFilterMembers, "IsExtendedPropertyFromSystemStructure", Flags=PropertyFlags.Cloned | PropertyFlags.PropertyCollectionForReferenceModel)]
            protected ISSSequence<ReferenceExtendedProperty> _extendedProperties = Collections.EmptySequence<ReferenceExtendedProperty>();

            protected class AbstractReferenceRowScopeCache : AbstractReferenceServerWebWidgetScopeCache
            {
                private AbstractReferenceRow Owner
                {
                    get
                    {
                        return (AbstractReferenceRow) owner;
                    }
                }

                public AbstractReferenceRowScopeCache(AbstractReferenceRow owner) : base(owner)
                {
                }

                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            protected class AbstractReferenceRowScopeEntry : AbstractReferenceServerWebWidgetScopeEntry
            {
                private AbstractReferenceRow Owner
                {
                    get
                    {
                        return (AbstractReferenceRow) OwnerObject;
                    }
                }

                public AbstractReferenceRowScopeEntry(global::ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, AbstractReferenceRow owner) : base(parent, context, owner)
                {
                }
            }
            private static List<PropertyDescriptors.IPropertyDescriptor> specificProperties;
            private static List<PropertyDescriptors.IPropertyDescriptor> inheritedProperties;
            private static List<PropertyDescriptors.IPropertyDescriptor> propertyCollection;
            /// <summary>
            /// Yields an empty sequence when either TextResources or its Resources is null, so
            /// callers through IWidgetSignature never get null.
            /// </summary>
            System.Collections.Generic.IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.UI.IWidgetSignature.TextResources
            {
                get
                {
                    var internalValue = this.TextResources?.Resources;
                    return internalValue ?? System.Linq.Enumerable.Empty<BridaNia.Model.ITextResource>();
                }
            }
            /// <summary>
            /// Converts the model Culture enum to a CultureInfo before delegating to the row's own
            /// translation method.
            /// </summary>
            void BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(global::BridaNia.Model.Enumerations.Culture culture, string id, string value)
            {
                CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            }

            /// <summary>
            /// Forwards the translation behavior for the given id unchanged.
            /// </summary>
            void BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(string id, global::BridaNia.Model.Enumerations.TranslationBehavior behavior)
            {
                CreateOrUpdateTranslationBehavior(id, behavior);
            }

            /// <summary>
            /// Concrete rows supply their kind here. The sealed override below returns it as the
            /// server-widget kind, so the two kinds cannot disagree.
            /// </summary>
            public abstract AbstractReferenceRowKind AbstractReferenceRowKind { get; }

            public sealed override AbstractReferenceServerWebWidgetKind AbstractReferenceServerWebWidgetKind
            {
                get { return AbstractReferenceRowKind; }
            }

            /// <summary>
            /// Rows offer no predefined extended-property values, so this is empty on every call.
            /// </summary>
            public System.Collections.Generic.IEnumerable<string> GetBasicExtendedPropertiesPredefinedValues()
            {
                return System.Linq.Enumerable.Empty<string>();
            }

            /// <summary>
            /// Exposes the same sequence through the non-generic interface by casting each element
            /// as it is enumerated.
            /// </summary>
            System.Collections.Generic.IEnumerable<AbstractExtendedProperty> IObjectWithExtendedProperties.ExtendedProperties
            {
                get { return this.ExtendedProperties.Cast<AbstractExtendedProperty>(); }
            }

            CollectionMetadata IObjectWithExtendedProperties.ExtendedPropertiesCollectionMetadata
            {
                get { return ExtendedPropertiesCollectionMetadata; }
            }

            /// <summary>
            /// Gets the extended properties of the row.
            /// </summary>
            public ISSSequence<ReferenceExtendedProperty> ExtendedProperties
            {
                get
                {
                    // Returns the field itself, so callers see later additions and removals.
                    return _extendedProperties;
                }

                // Private so that only this class swaps the whole sequence. If the reference is
                // unchanged, no undo record is made; otherwise the undo change-field operation is
                // created before the field is overwritten.
                private set
                {
                    if (!ReferenceEquals(_extendedProperties, value))
                    {
                        Undo.Operations.CreateChangeField(this, _extendedPropertiesGetter, _extendedPropertiesSetter);
                        _extendedProperties = value;
                    }
                }
            }

            /// <inheritdoc/>
            /// <seealso cref="PropertyMetadata"/>
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification="Needs to have the same complexity for all widgets.")]
            internal override void MergeSequencesOrder()
            {
                // Merges only the order of the extended properties, not their content, after the
                // base has merged its own sequences.
                base.MergeSequencesOrder();

                AbstractReferenceRow foreignRow = (AbstractReferenceRow)Match.ForeignObject;

                // The conditions short-circuit. A skipped collection or a null sequence never
                // calls MergeOrderWith, and a ChildMoved update is raised only when MergeOrderWith
                // reports that it reordered something.
                if (!Merge.MergeExtensions.SkipProperty(Match, BridaNia.Model.Implementation.CollectionIndex.ExtendedProperties)
                    && ExtendedProperties != null
                    && ExtendedProperties.MergeOrderWith(foreignRow.ExtendedProperties))
                {
                    OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
                }
            }

            /// <summary>Determines whether the object can accept children of the given kind in a determined collection.</summary>
            /// <param name="collectionIndex">The index of the collection in which the given kind will be added.</param>
            /// <param name="childKind">The kind of the child that will be accepted or not.</param>
            /// <returns><see langword="true"/> if the object can accept the given kind; <see langword="false"/> otherwise.</returns>
            public override bool AcceptsKindInCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, AbstractObjectKind childKind)
            {
                // For the extended-properties collection, only the ReferenceExtendedProperty kind
                // singleton is accepted, compared by reference, and only when that kind also
                // allows this row as its parent. Every other collection index is left to the base.
                if (collectionIndex == BridaNia.Model.Implementation.CollectionIndex.ExtendedProperties)
                {
                    return ReferenceEquals(childKind, AbstractExtendedPropertyKind<ReferenceExtendedProperty.Kind>.Instance) && childKind.IsAllowedIn(this);
                }

                return base.AcceptsKindInCollection(collectionIndex, childKind);
            }

            /// <summary>Gets the child collection at the given index, or <see langword="null"/> if it does not exist.</summary>
            /// <param name="collectionIndex">The index of the collection to get.</param>
            /// <param name="skipUnloadedObjects">Whether to skip collections of unloaded objects.</param>
            /// <returns>The child collection at the given index or, <see langword="null"/>.</returns>
            /// <remarks>
            /// The collection to get may have elements that have been read-protected. Thus, use this method wisely
            /// because its use may open security breaches.
            /// </remarks>
            protected override ISSCollection TryGetChildCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, bool skipUnloadedObjects)
            {
                // Returns the field directly for the extended-properties collection;
                // skipUnloadedObjects plays no part for it.
                if (collectionIndex == BridaNia.Model.Implementation.CollectionIndex.ExtendedProperties)
                {
                    return _extendedProperties;
                }

                return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }

            /// <summary>Initialize collection during load.</summary>
            /// <param name="collectionIndex">Index of the collection.</param>
            /// <param name="capacity">The expected number of items: if 0, use the default heap capacity.</param>
            /// <exception cref="System.ArgumentException">collectionIndex is not acceptable for this object.</exception>
            internal override void InitializeCollectionDuringLoad(BridaNia.Model.Implementation.CollectionIndex collectionIndex, int capacity)
            {
                // Prepares the extended-properties sequence before children are read from storage,
                // so loaded children land in a sequence owned by this row.
                if (collectionIndex == BridaNia.Model.Implementation.CollectionIndex.ExtendedProperties)
                {
                    // Which debug check applies depends on a feature flag. With the flag off, the
                    // existing sequence must be read-only. With it on, a writable one is also
                    // allowed when the collection index may contain system objects.
                    if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    {
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_extendedProperties.IsReadOnly);
                    }
                    else
                    {
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_extendedProperties.IsReadOnly || ModelExtensions.MayContainSystemObjects(collectionIndex));
                    }
                    // An empty sequence is simply replaced by a new owned sequence sized to the
                    // expected capacity; a capacity of 0 means the default.
                    if (_extendedProperties.IsEmpty())
                    {
                        _extendedProperties = Collections.CreateSSSequence<ReferenceExtendedProperty>(this, ExtendedPropertiesCollectionMetadata, capacity);
                    }
                    else
                    {
                        // A non-empty sequence must hold only system-structure properties. Those
                        // are kept and copied first, ahead of what the load adds. For example, 2
                        // existing system items and a capacity of 5 give a new sequence sized 7,
                        // with the 2 items already in it.
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_extendedProperties.All(x => x.FromSystemStructure));
                        var oldExtendedProperties = _extendedProperties;
                        _extendedProperties = Collections.CreateSSSequence<ReferenceExtendedProperty>(this, ExtendedPropertiesCollectionMetadata, capacity + oldExtendedProperties.Count);
                        _extendedProperties.AddAll(oldExtendedProperties);
                    }
                }
                else
                {
                    base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                }
            }

            /// <summary>
            /// Verifies if the child collection identified by <paramref name="collectionIndex"/>
            /// is empty.
            /// </summary>
            /// <param name="collectionIndex">Identifier of the collection to check for emptiness.</param>
            /// <returns>
            /// <see langword="true"/> if the specified child collection is empty; <see langword="false"/>
            /// otherwise.
            /// </returns>
            public override bool ChildCollectionIsEmpty(BridaNia.Model.Implementation.CollectionIndex collectionIndex)
            {
                // Reads through the property, which returns the same field that
                // TryGetChildCollection hands out.
                if (collectionIndex == BridaNia.Model.Implementation.CollectionIndex.ExtendedProperties)
                {
                   return this.ExtendedProperties.IsEmpty();
                }

                return base.ChildCollectionIsEmpty(collectionIndex);
            }

            /// <summary>
            /// The sequence is initialised and the child added inside the model-change wrapper so
            /// scope caches are updated. Listeners are notified afterwards, with OnAfterChildAdded
            /// running before the ChildCreated collection update.
            /// </summary>
            void IParent<ReferenceExtendedProperty>.AddChild(ReferenceExtendedProperty child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(
                    isLazyLoading,
                    delegate
                    {
                        // Reassigns through the private setter, so an undo record is made only
                        // when Collections.Initialize returns a different sequence from the
                        // current one.
                        ExtendedProperties = Collections.Initialize(ExtendedProperties, this, ExtendedPropertiesCollectionMetadata);
                        // AndCheckResult checks the result of Add, so a rejected add is noticed
                        // here rather than passing silently.
                        ExtendedProperties.Add(child).AndCheckResult();
                    });

                OnAfterChildAdded(child);

                OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
            }

            void IParent<ReferenceExtendedProperty>.RemoveChild(ReferenceExtendedProperty child)
            {
                // The index is taken before removal and checked, because OnAfterChildRemoved needs
                // the child's former position after the child has left the sequence.
                int indexInParent = this.ExtendedProperties.IndexOf(child).AndCheckResult();

                // Removal always passes false for lazy loading, unlike AddChild, which forwards
                // the caller's flag.
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, delegate
                {
                    this.ExtendedProperties.RemoveAt(indexInParent);
                });

                // Notification order is the reverse of AddChild: the ChildDeleted collection
                // update is raised first, then OnAfterChildRemoved with the old index.
                OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);

                OnAfterChildRemoved(child, indexInParent);
            }

            /// <summary>
            /// A change inside one extended property is raised as a ChildUpdated update on the
            /// whole collection. The original metadata, its owner and the change-tracking flag are
            /// passed along unchanged.
            /// </summary>
            void IParent<ReferenceExtendedProperty>.OnChildUpdate(ReferenceExtendedProperty child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            /// <summary>
            /// Every extended-property child lives in the same collection, so the child argument
            /// does not affect the result.
            /// </summary>
            CollectionMetadata IParent<ReferenceExtendedProperty>.GetChildCollectionMetadata(ReferenceExtendedProperty child)
            {
                return ExtendedPropertiesCollectionMetadata;
            }

            ISSCollection<ReferenceExtendedProperty> IParent<ReferenceExtendedProperty>.GetChildCollection(ReferenceExtendedProperty child)
            {
                return this.ExtendedProperties;
            }

            /// <summary>
            /// Gets the metadata for a child collection that can contain objects of the given kind.
            /// </summary>
            /// <param name="kind">The kind of the objects stored by the collection.</param>
            /// <returns>The metadata of the child collection containing objects of the given kind if the
            /// kind is a child; <see langword="null"/> otherwise.</returns>
            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
                // Only the ReferenceExtendedProperty kind singleton, compared by reference, maps
                // to the extended-properties collection. Other kinds are resolved by the base.
                if (ReferenceEquals(kind, AbstractExtendedPropertyKind<ReferenceExtendedProperty.Kind>.Instance))
                {
                    return ExtendedPropertiesCollectionMetadata;
                }

                return base.GetChildCollectionMetadataForKind(kind);
            }

            /// <summary>
            /// Metadata defining the extended properties collection.
            /// </summary>
            /// <value>An <see cref="CollectionMetadata">collection metadata</see> instance.</value>
            public static new readonly CollectionMetadata ExtendedPropertiesCollectionMetadata =
                new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.ExtendedProperties, "ExtendedProperties", false, false, true, false, false, false, false, null, "All", false, typeof(ReferenceExtendedProperty.Kind), false, false, false, false, false, false, false, false, false, false);

            /// <summary>
            /// Static accessors given to the undo change-field operation. They read and write the
            /// field directly, bypassing the undo recording done by the ExtendedProperties setter.
            /// </summary>
            private static readonly System.Func<WebWidgets.AbstractReferenceRow, ISSSequence<ReferenceExtendedProperty>> _extendedPropertiesGetter = obj => obj._extendedProperties;

            private static readonly System.Action<WebWidgets.AbstractReferenceRow, ISSSequence<ReferenceExtendedProperty>> _extendedPropertiesSetter = (obj, val) => obj._extendedProperties = val;

            /// <summary>Constructor for local objects.</summary>
            protected AbstractReferenceRow(AbstractObject parent) : base(parent)
            {
                // Each constructor begins from the empty sequence, so ExtendedProperties is never
                // null after construction.
                _extendedProperties = Collections.EmptySequence<ReferenceExtendedProperty>();

                EnterWriteLock();
                try
                {
                }
                finally
                {
                    ExitWriteLock();
                }
            }


            /// <summary>Constructor for reference objects.</summary>
            protected AbstractReferenceRow(BridaNia.ObjectKeys.ObjectKey key) : base(key)
            {
                // The reference-object constructor sets the same empty sequence but does not take
                // the write lock.
                _extendedProperties = Collections.EmptySequence<ReferenceExtendedProperty>();
            }

            /// <summary>Constructor for base objects.</summary>
            protected internal AbstractReferenceRow(AbstractObject parent, BridaNia.ObjectKeys.ObjectKey key) : base(parent, key)
            {
                _extendedProperties = Collections.EmptySequence<ReferenceExtendedProperty>();

                EnterWriteLock();
                try
                {
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Deserialization constructor.
            /// </summary>
            /// <param name="reader">
            /// Undo deserializer from where data must be read.
            /// </param>
            /// <remarks>
            /// Tied to <see cref="!:Serialize" />.
            /// </remarks>
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification="Generated code. Should have the same complexity for all instances in the same module.")]
            protected AbstractReferenceRow(ServiceStudio.Undo.IUndoDeserializer reader) : base(reader)
            {
                _extendedProperties = Collections.EmptySequence<ReferenceExtendedProperty>();

                // The undo reader fills the field in the same position where Serialize writes it,
                // after the base data.
                reader.Read(out _extendedProperties);
                // If the reader produced null, the empty sequence is put back so that readers of
                // ExtendedProperties never meet null.
                if (_extendedProperties == null)
                {
                    _extendedProperties = Collections.EmptySequence<ReferenceExtendedProperty>();
                }
            }

            /// <summary>
            /// Serialize object to stream.
            /// </summary>
            /// <param name="writer">An <see cref="!:IBinarySerializer">Undo serializer</see> to where the data must be written.</param>
            public override void Serialize(ServiceStudio.Serialization.IBinarySerializer writer)
            {
                // Base data is written before the sequence, the same order in which the
                // deserialization constructor reads them.
                base.Serialize(writer);

                // The sequence is written only when the serializer asks for this collection
                // metadata.
                if (writer.ShouldSerialize(ExtendedPropertiesCollectionMetadata))
                {
                    writer.Write(this.ExtendedProperties);
                }
            }

            /// <summary>Load child elements from XML.</summary>
            /// <param name="loader">An <see cref="!:IXmlDeserializer">XML deserializer</see> with the XaraXml as data source.</param>
            /// <remarks>This method should always be called after the object has been loaded (<see cref="!:IXmlSerializable.LoadFromXml"/>).</remarks>
            protected override void InnerLoadChildren(ServiceStudio.Serialization.IXmlDeserializer loader)
            {
                // Base children are loaded first. Extended properties follow only when the loader
                // accepts this collection, and they arrive through InitializeCollectionDuringLoad
                // and AddChild.
                base.InnerLoadChildren(loader);
                if (loader.ShouldLoad(ExtendedPropertiesCollectionMetadata))
                {
                    loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.ExtendedProperties);
                }
            }

            /// <summary>
            /// Saves the object's sub-elements into the XML document.
            /// </summary>
            /// <param name="saver">An <see cref="T:ServiceStudio.Serialization.IXmlSerializer">XML serializer</see>
            /// with the XML document as target.</param>
            /// <remarks>
            /// We only save the child objects inside a object's node if the object was created in the local scope of the application.
            /// If we are copying the object to the clipboard, we also have to save all the child objects. This is why we force the save if the IXmlSerializer
            /// object was sent as an ISubmittableFormatOperation.
            /// </remarks>
            public override void SaveChildren(ServiceStudio.Serialization.IXmlSerializer saver)
            {
                base.SaveChildren(saver);

                // The saver decides per object and collection. The current count is passed along
                // with the sequence it describes.
                if (saver.ShouldSave(this, ExtendedPropertiesCollectionMetadata))
                {
                    saver.SaveChildren(this, ExtendedPropertiesCollectionMetadata, this.ExtendedProperties, this.ExtendedProperties.Count);
                }
            }

            /// <summary>
            /// Rows always render as a table row element, whatever the concrete row kind.
            /// </summary>
            [DebuggerNonUserCode]
            public string HtmlTag
            {
                [DebuggerNonUserCode]
                get { return "tr"; }
            }

            /// <summary>
            /// Empty hook, so a row adds no CSS properties of its own unless a subclass overrides
            /// this.
            /// </summary>
            public virtual void GetCssPropertiesFromWidgetProperties(CssPropertyDictionary dictionary)
            {
            }

            /// <summary>
            /// Empty hook for inherited CSS properties, again left to subclasses to fill.
            /// </summary>
            public virtual void GetInheritedCssPropertiesFromWidgetProperties(CssPropertyDictionary dictionary)
            {
            }
            /// <summary>
            /// Gets a collection with the property descriptors of the kind.
            /// </summary>
            protected override System.Collections.Generic.List<PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    if (specificProperties == null)
                    {
                        // The row has a single specific descriptor, which wraps the
                        // extended-properties child collection for the property grid.
                        specificProperties = new System.Collections.Generic.List<PropertyDescriptors.IPropertyDescriptor>() {
                            new PropertyDescriptors.ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.ExtendedProperties, "ExtendedProperties")
                        };
                    }

                    return specificProperties;
                }
            }
            /// <summary>
            /// Gets a collection with the property descriptors available in the property grid.
            /// </summary>
            protected override System.Collections.Generic.List<PropertyDescriptors.IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    lock(typeof(AbstractReferenceRow)) // C# has a memory model that guarantees sequential consistency of lock.
                    {
                        // As in the input class, inheritedProperties starts empty and nothing here
                        // fills it, so the cached list holds the specific descriptor after
                        // ordering.
                        if (inheritedProperties == null)
                        {
                            inheritedProperties = new System.Collections.Generic.List<PropertyDescriptors.IPropertyDescriptor>();
                        }
                        if (propertyCollection == null)
                        {
                            propertyCollection = new System.Collections.Generic.List<PropertyDescriptors.IPropertyDescriptor>();
                            propertyCollection.AddRange(inheritedProperties);
                            propertyCollection.AddRange(SpecificPropertyCollection);
                            CustomizePropertiesOrder(propertyCollection);
                        }
                        return propertyCollection;
                    }
                }
            }

            /// <summary>
            /// At this level any read of Cells through IAbstractRow throws
            /// InvalidOperationException. Concrete row types must supply their own implementation
            /// for cells to be reachable this way.
            /// </summary>
            System.Collections.Generic.IEnumerable<Interfaces.WebWidgetInterfaces.IAbstractCell> Interfaces.WebWidgetInterfaces.IAbstractRow.Cells
            {
                get { throw new System.InvalidOperationException("This method has to be explicitely overriden");}
            }
        }
        public abstract partial class AbstractReferenceSingleRecordCell : WebWidgets.AbstractReferenceCellWithColumnAndRowSpan, BridaNia.Model.UI.IWidgetSignature, Interfaces.WebWidgetInterfaces.IAbstractSingleRecordCell
        {
            /// <summary>
            /// Cell type, one of Title, Detail or HeaderOrFooter according to the Type
            /// documentation. It is persisted with the same flags as the input's fields.
            /// </summary>
            [PersistPropertyAttribute(Flags=PropertyFlags.Cloned | PropertyFlags.PropertyCollectionForReferenceModel)]
            protected global::BridaNia.Model.Implementation.Enumerations.SingleRecordCellType _type;

            /// <summary>
            /// The scope cache for single-record cells adds no entries beyond the base.
            /// </summary>
            protected class AbstractReferenceSingleRecordCellScopeCache : AbstractReferenceCellWithColumnAndRowSpanScopeCache
            {
                private AbstractReferenceSingleRecordCell Owner
                {
                    get
                    {
                        return (AbstractReferenceSingleRecordCell) owner;
                    }
                }

                public AbstractReferenceSingleRecordCellScopeCache(AbstractReferenceSingleRecordCell owner) : base(owner)
                {
                }

                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            /// <summary>
            /// The scope entry adds no state and passes everything to the base entry.
            /// </summary>
            protected class AbstractReferenceSingleRecordCellScopeEntry : AbstractReferenceCellWithColumnAndRowSpanScopeEntry
            {
                private AbstractReferenceSingleRecordCell Owner
                {
                    get
                    {
                        return (AbstractReferenceSingleRecordCell) OwnerObject;
                    }
                }

                public AbstractReferenceSingleRecordCellScopeEntry(global::ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, AbstractReferenceSingleRecordCell owner) : base(parent, context, owner)
                {
                }
            }
            /// <summary>
            /// Unlike the static descriptor caches of the other two classes, this cache belongs to
            /// each instance and is filled by the Properties getter.
            /// </summary>
            private IEnumerable<PropertyDescriptors.PropertyDescriptor> properties;
            /// <summary>
            /// Yields an empty sequence when TextResources or its Resources is null.
            /// </summary>
            System.Collections.Generic.IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.UI.IWidgetSignature.TextResources
            {
                get
                {
                    var internalValue = this.TextResources?.Resources;
                    return internalValue ?? System.Linq.Enumerable.Empty<BridaNia.Model.ITextResource>();
                }
            }
            /// <summary>
            /// Converts the Culture enum to a CultureInfo before delegating.
            /// </summary>
            void BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(global::BridaNia.Model.Enumerations.Culture culture, string id, string value)
            {
                CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            }

            void BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(string id, global::BridaNia.Model.Enumerations.TranslationBehavior behavior)
            {
                CreateOrUpdateTranslationBehavior(id, behavior);
            }

            public abstract AbstractReferenceSingleRecordCellKind AbstractReferenceSingleRecordCellKind { get; }

            /// <summary>
            /// Sealed, so the inherited kind always comes from
            /// AbstractReferenceSingleRecordCellKind and concrete cells override only that.
            /// </summary>
            public sealed override AbstractReferenceCellWithColumnAndRowSpanKind AbstractReferenceCellWithColumnAndRowSpanKind
            {
                get { return AbstractReferenceSingleRecordCellKind; }
            }

            /// <summary>
            /// Gets and sets the value of the <b>Type</b> property.
            /// </summary>
            /// <value>
            /// Changing the value of the <b>Type</b> property to the same value will have no effect.
            /// </value>
            /// <exception cref="System.ArgumentOutOfRangeException">
            /// Trying to set an invalid value. Valid values are: <br/> 
            /// <c>Widget.SingleRecordCell.Type.Title</c><br/>
            /// <c>Widget.SingleRecordCell.Type.Detail</c><br/>
            /// <c>Widget.SingleRecordCell.Type.HeaderOrFooter</c>.
            /// </exception>
            public BridaNia.Model.Implementation.Enumerations.SingleRecordCellType Type
            {
                get
                {
                    return _type;
                }

                set
                {
                    // Sets the value with PropertyChanged as the reason, which separates edits
                    // made here from changes made for other reasons such as merges.
                    SetType(value, SetReason.PropertyChanged);
                }
            }

            /// <summary>
            /// Indicates if this widget should be ignored during the check made by CanMoveTo.
            /// </summary>
            public override bool IgnoreCanMoveCheck
            {
                get
                {
                    // Only HeaderOrFooter cells skip the CanMoveTo check. Title and Detail cells
                    // are still checked.
                    return this.Type == BridaNia.Model.Implementation.Enumerations.SingleRecordCellType.HeaderOrFooter;
                }
            }

            /// <summary>
            /// Gets a collection of <see cref="ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor"/>.
            /// </summary>
            public override IEnumerable<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> Properties
            {
                get
                {
                    // Built once per instance: the base properties followed by the Type descriptor
                    // at the end. ToArray takes a snapshot, so later changes to base.Properties
                    // are not reflected in it.
                    if (properties == null)
                    {
                        properties = base.Properties.Concat(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor[] {
                            TypePropertyDescriptor
                        }).ToArray();
                    }
                    return properties;
                }
            }

            /// <summary>
            /// Finds a PropertyDescriptor in this AbstractObjectKind by previously knowing the name of it.
            /// </summary>
            /// <param name="name">The name of the property</param>
            /// <returns>The static <see cref="ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor"/> found, null otherwise.</returns>
            public override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name)
            {
                // The name is compared with string equality, which is ordinal and case-sensitive.
                // Any name other than the Type descriptor's name is resolved by the base.
                if (name == TypePropertyDescriptor.Name)
                {
                    return TypePropertyDescriptor;
                }
                else
                {
                    return base.GetPropertyByName(name);
                }
            }
        }
    }
}
