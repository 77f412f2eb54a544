/*
 * Models a reference table widget that owns an ordered sequence of row children and keeps three of
 * its own properties: Align, Style and Height. Requests that name the Rows collection index or the
 * row kind are handled here, and all other indexes and kinds are passed to the base class. Adding,
 * removing or updating a row runs inside the owner's scope-cache change wrapper and then raises
 * collection events in a fixed order. The same fields are read and written by the undo
 * constructor, by binary serialization and by XML load and save. Merge, visitor dispatch, CSS,
 * scope and preview refresh all build on these fields, and the property descriptor lists are
 * cached in static fields shared by every instance.
 */
namespace ServiceStudio.Model
{
    using System;
    using System.Diagnostics;
    using System.Linq;
    using System.Collections.Generic;
    using System.ComponentModel;
    using BridaNia.Model;
    using BridaNia.Model.UI;
    using BridaNia.Model.UI.Web;
    using BridaNia.Model.UI.Web.Widgets;
    using BridaNia.Model.Implementation;
    using BridaNia.Model.Implementation.Enumerations;
    using ServiceStudio.Model.HtmlModel;
    using BridaNia.MetaModel;
    using ServiceStudio.Serialization;
    using BridaNia.RuntimeCommon;
    using BridaNia.Internal.Db;
    using BridaNia.ObjectKeys;
    using ServiceStudio.Undo;
    using ServiceStudio.Model;
    using ServiceStudio.Model.Interfaces;
    using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
    using ServiceStudio.Merge;
    using ServiceStudio.ProcessWatcher;
    using ServiceStudio.Common.FeatureManagement;
    using ServiceStudio.Commands;
    using ServiceStudio.Scope;

    public static partial class WebWidgets {
        public sealed partial class ReferenceTable: AbstractReferenceTable, ITableWidgetSignature, ITable, ILegacyWidgetWithFormatting, IParent<WebWidgets.ReferenceTableRow> {
            /// <summary>
            /// Static cache that SpecificPropertyCollection fills on first use: the Height
            /// descriptor followed by a wrapper that exposes Rows. Every instance shares it.
            /// </summary>
            private static List<PropertyDescriptors.IPropertyDescriptor> specificProperties;
            /// <summary>
            /// Static cache of the descriptors taken from AbstractReferenceTable (width and the two
            /// margins). PropertyCollection fills it while holding a lock on the type.
            /// </summary>
            private static List<PropertyDescriptors.IPropertyDescriptor> inheritedProperties;
            /// <summary>
            /// Static cache of the full descriptor list: inherited entries, then specific entries,
            /// after CustomizePropertiesOrder has run on it. It is built once and then returned as
            /// the same list object.
            /// </summary>
            private static List<PropertyDescriptors.IPropertyDescriptor> propertyCollection;
            #region AbstractObject Overrides
            /// <summary>
            /// Runs after the base merge and reorders Rows to match the foreign table. The cast
            /// requires Match.ForeignObject to be a ReferenceTable.
            /// </summary>
            internal override void MergeSequencesOrder() {
                base.MergeSequencesOrder();

                var matchReferenceTable = (ReferenceTable)Match.ForeignObject;

                // The step is skipped when the match excludes Rows or Rows is null. A ChildMoved
                // update is raised only when MergeOrderWith reports true, so a sequence whose
                // order is unchanged raises no event.
                if (!Match.SkipProperty(CollectionIndex.Rows) && this.Rows != null && this.Rows.MergeOrderWith(matchReferenceTable.Rows))
                    this.OnCollectionUpdate(ReferenceTable.RowsCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
            }

            /// <summary>
            /// Child collections. <c>null</c> if there are no children collections.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> ChildCollections {
                // The iterator is lazy and yields the same three collections, in the same order,
                // each time it is enumerated: text resources, then rows, then extended properties.
                get {
                    yield return TextResourcesCollectionMetadata;
                    yield return RowsCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                }
            }

            /// <summary>
            /// Returns whether a child with the given kind is allowed in this Reference Table
            /// </summary>
            /// <param name="collectionIndex">collectionIndex</param>
            /// <param name="childKind">Containees child kind</param>
            /// <returns><c>true</c> if a child with the given kind is allowed in this Reference Table, <c>false</c> otherwise</returns>
            public override bool AcceptsKindInCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, AbstractObjectKind childKind) {
                // In Rows, a child is accepted only when its kind is exactly the row kind and that
                // kind also allows this table as its container. Any other collection index is
                // decided by the base class.
                if (collectionIndex == CollectionIndex.Rows)
                    return ReferenceTableRow.Kind.Instance == childKind && childKind.IsAllowedIn(this);
                else
                    return base.AcceptsKindInCollection(collectionIndex, childKind);
            }

            /// <summary>
            /// Returns the _rows field directly rather than going through the Rows property.
            /// skipUnloadedObjects is used only when the request is passed to the base.
            /// </summary>
            protected override ISSCollection TryGetChildCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, bool skipUnloadedObjects) {
                if (collectionIndex == CollectionIndex.Rows)
                    return (ISSCollection)_rows;
                else
                    return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }

            /// <summary>
            /// Runs during load to give Rows a sequence sized for the incoming children. Any other
            /// collection index is handled by the base.
            /// </summary>
            internal override void InitializeCollectionDuringLoad(BridaNia.Model.Implementation.CollectionIndex collectionIndex, int capacity) {
                if (collectionIndex == CollectionIndex.Rows) {
                    // Before the rows are replaced, _rows must still be read-only. When the
                    // feature flag is on, a collection index that may contain system objects is
                    // also allowed.
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
                        DebugExtensions.MustBeTrue(_rows.IsReadOnly);
                    } else {
                        DebugExtensions.MustBeTrue(_rows.IsReadOnly || ModelExtensions.MayContainSystemObjects(collectionIndex));
                    }

                    // When no rows exist yet, a new sequence is created with exactly the requested
                    // capacity.
                    if (_rows.IsEmpty())
                        _rows = Collections.CreateSSSequence<WebWidgets.ReferenceTableRow>(this, ReferenceTable.RowsCollectionMetadata, capacity);
                    else {
                        // Rows that already exist must all come from the system structure. They
                        // are kept, and they come before any rows loaded later.
                        DebugExtensions.MustBeTrue(_rows.All(x => x.FromSystemStructure));
                        var oldValues = _rows;
                        // The capacity makes room for both groups. For example, 2 existing system
                        // rows with capacity 5 give a sequence of capacity 7, into which the 2
                        // rows are copied first.
                        _rows = Collections.CreateSSSequence<WebWidgets.ReferenceTableRow>(this, ReferenceTable.RowsCollectionMetadata, capacity + oldValues.Count);
                        _rows.AddAll(oldValues);
                    }
                } else
                    base.InitializeCollectionDuringLoad(collectionIndex, capacity);
            }

            /// <summary>
            /// For Rows, the answer comes from the Rows property. Other indexes are answered by the
            /// base.
            /// </summary>
            public override bool ChildCollectionIsEmpty(BridaNia.Model.Implementation.CollectionIndex collectionIndex) {
                if (collectionIndex == CollectionIndex.Rows) {
                    return this.Rows.IsEmpty();
                } else
                    return base.ChildCollectionIsEmpty(collectionIndex);
            }
            #endregion

            #region IParent<WebWidgets.ReferenceTableRow> Members
            /// <summary>
            /// Any change to the rows sequence happens inside DoModelChangeAffectingScopeCaches, so
            /// scope caches see it. isLazyLoading is passed through to that wrapper.
            /// </summary>
            void IParent<WebWidgets.ReferenceTableRow>.AddChild(WebWidgets.ReferenceTableRow child, bool isLazyLoading) {
                this.OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                    // The value returned by Initialize is assigned back to Rows. This happens
                    // before Add, because a fresh table holds an empty read-only sequence.
                    this.Rows = this.Rows.Initialize(this, ReferenceTable.RowsCollectionMetadata, null);
                    this.Rows.Add(child).AndCheckResult();
                });

                // Notifications run only after the wrapper has finished: first the after-added
                // hook, then the ChildCreated collection update.
                this.OnAfterChildAdded(child);

                this.OnCollectionUpdate(ReferenceTable.RowsCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
            }

            void IParent<WebWidgets.ReferenceTableRow>.RemoveChild(WebWidgets.ReferenceTableRow child) {
                // The index is looked up and checked before removal because it is needed after the
                // row has gone. It is passed to OnAfterChildRemoved.
                int indexInParent = this.Rows.IndexOf(child).AndCheckResult();
                this.OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
                    this.Rows.RemoveAt(indexInParent);
                });

                // Removal signals in the reverse order from adding: the ChildDeleted collection
                // update first, then the after-removed hook with the old index.
                this.OnCollectionUpdate(ReferenceTable.RowsCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);

                this.OnAfterChildRemoved(child, indexInParent);
            }

            void IParent<WebWidgets.ReferenceTableRow>.OnChildUpdate(WebWidgets.ReferenceTableRow child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
                // A change inside a row is reported as a ChildUpdated update of Rows, carrying the
                // original metadata, its owner and the change-tracking flag. The after-updated
                // hook runs next.
                this.OnCollectionUpdate(ReferenceTable.RowsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                this.OnAfterChildUpdated(child);
            }

            /// <summary>
            /// The child argument is not used, because a row can only belong to Rows.
            /// </summary>
            CollectionMetadata IParent<WebWidgets.ReferenceTableRow>.GetChildCollectionMetadata(WebWidgets.ReferenceTableRow child) {
                return ReferenceTable.RowsCollectionMetadata;
            }

            /// <summary>
            /// Returns the Rows property no matter which row is passed in.
            /// </summary>
            ISSCollection<WebWidgets.ReferenceTableRow> IParent<WebWidgets.ReferenceTableRow>.GetChildCollection(WebWidgets.ReferenceTableRow child) {
                return this.Rows;
            }
            #endregion

            /// <summary>
            /// Maps the row kind to the Rows collection. Any other kind is resolved by the base.
            /// </summary>
            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind) {
                if (kind == ReferenceTableRow.Kind.Instance)
                    return RowsCollectionMetadata;
                return base.GetChildCollectionMetadataForKind(kind);
            }

            /// <summary>
            /// The default that InitializeDefaultValues assigns when Align still equals
            /// Align.Default.
            /// </summary>
            public BridaNia.Model.Implementation.Enumerations.Align AlignDefaultValue {
                get {
                    return BridaNia.Model.Implementation.Enumerations.Align.Default;
                }
            }

            /// <summary>
            /// Called from the constructors while the write lock is held and before OnAfterInit, so
            /// defaults are in place before init hooks run.
            /// </summary>
            private void InitializeDefaultValues() {
                //This if means that the property was not set when this instance is being loaded from JSON
                if (this.Align == BridaNia.Model.Implementation.Enumerations.Align.Default)
                    this.Align = AlignDefaultValue;
            }

            #region Constructors
            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="parent">Parent</param>
            public ReferenceTable(ReferenceWebBlock parent)
                : this(parent as IParent<AbstractReferenceTopLevelWidget>) { }

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="parent">Parent</param>
            public ReferenceTable(ReferenceCustomPlaceholderWidget parent)
                : this(parent as IParent<AbstractReferenceTopLevelWidget>) { }

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="parent">Parent</param>
            public ReferenceTable(AbstractReferenceCell parent)
                : this(parent as IParent<AbstractReferenceTopLevelWidget>) { }

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="parent">Parent</param>
            public ReferenceTable(AbstractReferenceContainer parent)
                : this(parent as IParent<AbstractReferenceTopLevelWidget>) { }

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="parent">Parent</param>
            public ReferenceTable(ReferenceIfBranch parent)
                : this(parent as IParent<AbstractReferenceTopLevelWidget>) { }

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="parent">Parent</param>
            public ReferenceTable(ReferenceListRecords parent)
                : this(parent as IParent<AbstractReferenceTopLevelWidget>) { }

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="parent">Parent</param>
            public ReferenceTable(ReferenceLink parent)
                : this(parent as IParent<AbstractReferenceTopLevelWidget>) { }

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="parent">Parent</param>
            public ReferenceTable(ReferenceEmailLink parent)
                : this(parent as IParent<AbstractReferenceTopLevelWidget>) { }

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="parent">Parent</param>
            public ReferenceTable(ReferencePlaceholder parent)
                : this(parent as IParent<AbstractReferenceTopLevelWidget>) { }

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="parent">Parent</param>
            public ReferenceTable(ReferencePlaceholderArgument parent)
                : this(parent as IParent<AbstractReferenceTopLevelWidget>) { }

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="parent">Parent</param>
            public ReferenceTable(IParent<AbstractReferenceTopLevelWidget> parent)
                : base(parent) {
                //Initialize the Init Sequence (only in here, to prevent a funny bug with non code generated patterns)
                this._rows = Collections.EmptySequence<WebWidgets.ReferenceTableRow>();

                // The write lock is taken around default initialization and OnAfterInit. The
                // finally block releases it even when either call throws.
                EnterWriteLock();
                try {
                    // Defaults come before OnAfterInit so that the init hook sees the final Align
                    // value.
                    this.InitializeDefaultValues();
                    this.OnAfterInit();
                } finally {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="key">Object Key</param>
            private ReferenceTable(ObjectKey key)
                : base(key) {
                //Initialize the Init Sequence (only in here, to prevent a funny bug with non code generated patterns)
                this._rows = Collections.EmptySequence<WebWidgets.ReferenceTableRow>();
            }

            /* New object construction for load from server */
            /// <summary>
            /// Constructor
            /// </summary>
            [ModelAPIConstructor]
            internal ReferenceTable(IParent<AbstractReferenceTopLevelWidget> parent, ObjectKey key)
                : base(parent, key) {
                //Initialize the Init Sequence (only in here, to prevent a funny bug with non code generated patterns)
                this._rows = Collections.EmptySequence<WebWidgets.ReferenceTableRow>();

                // Load-from-server construction takes the parent together with an existing key and
                // follows the same locked initialization as the parent-only constructor.
                EnterWriteLock();
                try {
                    this.InitializeDefaultValues();
                    this.OnAfterInit();
                } finally {
                    ExitWriteLock();
                }
            }
            #endregion

            #region Undo Reading
            //Needed for partial classes that implement properties, in order to know how to deserialize them
            partial void LoadPropertyValuesFromUndo(IUndoDeserializer reader);

            /// <summary>
            /// Undo Serialization Constructor
            /// </summary>
            /// <param name="reader">Reader</param>
            public ReferenceTable(IUndoDeserializer reader)
                : base(reader) {
                //Initialize the Init Sequence (only in here, to prevent a funny bug with non code generated patterns)
                this._rows = Collections.EmptySequence<WebWidgets.ReferenceTableRow>();

                // Fields are read in a fixed order (align, style, height, rows), so changing the
                // order or adding a field changes the expected undo stream layout.
                reader.Read<BridaNia.Model.Implementation.Enumerations.Align>(out this._align);
                reader.Read(out this._style);
                reader.Read(out this._height);
                reader.Read(out this._rows);
                // Stored rows may deserialize as null. They are replaced with the empty sequence,
                // so Rows is never null after an undo restore.
                if (this._rows == null)
                    this._rows = Collections.EmptySequence<WebWidgets.ReferenceTableRow>();
            }
            #endregion

            #region Native Serialization
            /// <summary>
            /// Binary form: the base fields come first, then each of the four values only when the
            /// writer asks for that metadata. The enum is written as a boxed Enum.
            /// </summary>
            public override void Serialize(IBinarySerializer writer) {
                base.Serialize(writer);
                if (writer.ShouldSerialize(AlignPropertyMetadata))
                    writer.Write((Enum)this._align);
                if (writer.ShouldSerialize(StylePropertyMetadata))
                    writer.Write(this._style);
                if (writer.ShouldSerialize(HeightPropertyMetadata))
                    writer.Write(this._height);
                if (writer.ShouldSerialize(RowsCollectionMetadata))
                    writer.Write(this.Rows);
            }

            /* Load from XML */
            //Needed for partial classes that implement properties, in order to know how to serialize them
            partial void LoadPropertyAttributesFromXML(IObjectAttributeReader loader);

            /// <summary>
            /// Reads the three attributes without checking whether they are present. Rows are not
            /// read here; InnerLoadChildren loads them.
            /// </summary>
            public override void LoadPropertyAttributes(IObjectAttributeReader loader) {
                base.LoadPropertyAttributes(loader);
                this._align = loader.GetEnum<BridaNia.Model.Implementation.Enumerations.Align>(AlignPropertyMetadata);
                this._style = loader.GetString(StylePropertyMetadata);
                this._height = loader.GetString(HeightPropertyMetadata);
            }

            //Needed for partial classes that implement properties, in order to know how to serialize them
            partial void SavePropertyAttributesInXML(IXmlSerializer saver);
            /// <summary>
            /// Each attribute is written only when the saver's ShouldSave accepts it for this
            /// object, so saved XML may leave some of them out.
            /// </summary>
            public override void SavePropertyAttributes(IXmlSerializer saver) {
                base.SavePropertyAttributes(saver);
                if (saver.ShouldSave(this, AlignPropertyMetadata))
                    saver.AddAttribute(AlignPropertyMetadata, (Enum)this._align);
                if (saver.ShouldSave(this, StylePropertyMetadata))
                    saver.AddAttribute(StylePropertyMetadata, this._style);
                if (saver.ShouldSave(this, HeightPropertyMetadata))
                    saver.AddAttribute(HeightPropertyMetadata, this._height);
            }

            /// <summary>
            /// Rows are loaded after the base children, and only when the loader asks for the Rows
            /// collection. They arrive through the same collection index that
            /// InitializeCollectionDuringLoad prepares.
            /// </summary>
            protected override void InnerLoadChildren(IXmlDeserializer loader) {
                base.InnerLoadChildren(loader);
                if (loader.ShouldLoad(RowsCollectionMetadata))
                    loader.LoadChildren(this, CollectionIndex.Rows);
            }

            //Needed for partial classes that implement properties, in order to know how to serialize them
            partial void SaveChildrenInXML(IXmlSerializer saver);
            /// <summary>
            /// Rows are written after the base children. The current count is passed with the
            /// sequence.
            /// </summary>
            public override void SaveChildren(IXmlSerializer saver) {
                base.SaveChildren(saver);
                if (saver.ShouldSave(this, RowsCollectionMetadata))
                    saver.SaveChildren(this, RowsCollectionMetadata, this.Rows, this.Rows.Count);
            }
            #endregion

            #region Visiting
            [DebuggerNonUserCode]
            public sealed override void Accept(WidgetVisitor visitor) {
                // The cast to ITable makes the visitor's ITable overload handle this widget.
                visitor.Visit((ITable)this);
            }

            protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor) {
                // Entry uses the ITable overload, and the visitor's result decides how the
                // recursive walk continues.
                return visitor.OnEnter((ITable)this);
            }

            protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor) {
                // Exit is also dispatched through ITable, matching the entry call.
                visitor.OnExit((ITable)this);
            }
            #endregion

            #region Stylesheets
            [DebuggerNonUserCode]
            public sealed override string[] CssClasses {
                [DebuggerNonUserCode]
                get {
                    // CSS class names come from splitting Style on the space character.
                    return StringUtils.SafeSplit(Style, ' ');
                }
            }
            public override void GetCssPropertiesFromWidgetProperties(ServiceStudio.Model.HtmlModel.CssPropertyDictionary dictionary) {
                base.GetCssPropertiesFromWidgetProperties(dictionary);
                // Height is turned into a CSS property and parsed into the dictionary after the
                // base widget properties have been added.
                CssParser.ParseHeight(WidgetExtensions.ToCssProperty(Height), dictionary);
            }
            #endregion

            #region Events
            protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason) {
                base.InnerOnAfterCollectionUpdate(collection, reason);
                // A change to Rows also raises the widget collection update with the same reason.
                // Other collections only go through the base handling.
                if (collection == RowsCollectionMetadata)
                    this.OnWidgetCollectionUpdated(reason);
            }
            #endregion

            #region Merge
            /// <summary>
            /// Fires all the property updates
            /// Needs to be overriden by controls that have want to implement their merge
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet) {
                // For each of Align, Style and Height, a property update is raised only when
                // wasSet reports that the merge set it.
                base.CallEventsForMergedProperties(wasSet);
                if (wasSet(ReferenceTable.AlignPropertyMetadata))
                    this.OnPropertyUpdate(ReferenceTable.AlignPropertyMetadata);
                if (wasSet(ReferenceTable.StylePropertyMetadata))
                    this.OnPropertyUpdate(ReferenceTable.StylePropertyMetadata);
                if (wasSet(ReferenceTable.HeightPropertyMetadata))
                    this.OnPropertyUpdate(ReferenceTable.HeightPropertyMetadata);
            }

            //Extension point for when here is behavior that is needed, but might be impossible to generate. ("I know is not generated but it is needed")
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties) {
                // For each of the three properties, the merge either records it as skipped in the
                // caller's set or copies the foreign value through its setter with
                // SetReason.Merge.
                base.MergeRegularProperties(skippedProperties);

                // The foreign match must be a ReferenceTable for this cast to succeed.
                ReferenceTable matchManual = (ReferenceTable)this.Match.ForeignObject;

                if (Match.SkipProperty(AlignPropertyMetadata))
                    skippedProperties.Add(AlignPropertyMetadata);
                else
                    this.SetAlign(matchManual.Align, SetReason.Merge);

                if (Match.SkipProperty(StylePropertyMetadata))
                    skippedProperties.Add(StylePropertyMetadata);
                else
                    this.SetStyle(matchManual.Style, SetReason.Merge);

                if (Match.SkipProperty(HeightPropertyMetadata))
                    skippedProperties.Add(HeightPropertyMetadata);
                else
                    this.SetHeight(matchManual.Height, SetReason.Merge);
            }
            #endregion

            #region Scope
            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) {
                // Each call creates a new scope entry wrapping this table for the given parent and
                // context.
                return new ReferenceTableScopeEntry(parent, context, this);
            }

            protected override ScopeCache CreateTopLevelScopeEntriesCache() {
                // The top-level scope cache is specific to reference tables and is built around
                // this instance.
                return new ReferenceTableScopeCache(this);
            }
            #endregion

            #region Refreshing
            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, ServiceStudio.Import.IImportAdditionalData> additionalDataGetter) {
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);
                // A change to any one of the three visual properties advances this widget's own
                // preview generation and then the preview generation of its referers.
                if (wasSet(ReferenceTable.AlignPropertyMetadata) || wasSet(ReferenceTable.StylePropertyMetadata) || wasSet(ReferenceTable.HeightPropertyMetadata)) {
                    this.IncreasePreviewGeneration(ContentObjectChangeType.Self);
                    this.IncreaseReferersPreviewGeneration();
                }
            }
            #endregion

            #region Property Descriptors
            /// <summary>
            /// Filled once without its own lock. PropertyCollection calls it while holding the type
            /// lock.
            /// </summary>
            protected override List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection {
                get {
                    if (specificProperties == null) {
                        // Height comes first, then a wrapper that presents the Rows child
                        // collection under the name "Rows".
                        specificProperties = new List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>() {
                            HeightPropertyDescriptor,
                            new ServiceStudio.Model.PropertyDescriptors.ChildrenWrapperPropertyDescriptor(CollectionIndex.Rows, "Rows")
                        };
                    }
                    return specificProperties;
                }
            }

            /// <summary>
            /// The shared list is built and read under a lock on the ReferenceTable type, and the
            /// same list object is returned to every instance.
            /// </summary>
            protected override List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> PropertyCollection {
                get {
                    lock (typeof(ReferenceTable)) {
                        if (inheritedProperties == null) {
                            inheritedProperties = new List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>() {
                                AbstractReferenceTable.WidthPropertyDescriptor,
                                AbstractReferenceTable.MarginLeftPropertyDescriptor,
                                AbstractReferenceTable.MarginTopPropertyDescriptor
                            };
                        }
                        if (propertyCollection == null) {
                            propertyCollection = new List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
                            propertyCollection.AddRange(inheritedProperties);
                            propertyCollection.AddRange(SpecificPropertyCollection);
                            // CustomizePropertiesOrder runs once, on the combined list, before it
                            // is cached. Its ordering is what every later call sees.
                            CustomizePropertiesOrder(propertyCollection);
                        }
                        return propertyCollection;
                    }
                }
            }

            /// <summary>
            /// The descriptor for Style is returned, which is the property that CssClasses splits
            /// into class names.
            /// </summary>
            public override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GetStyleProperty() {
                return StylePropertyDescriptor;
            }
            #endregion
        }
    }
}
