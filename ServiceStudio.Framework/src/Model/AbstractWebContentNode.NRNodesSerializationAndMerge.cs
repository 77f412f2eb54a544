/*
 * Connects a web content node's five tracking properties, its style-sheet child and its top-level
 * widget collection to the model's persistence, undo and merge machinery. Static PropertyMetadata
 * and CollectionMetadata objects act as shared keys. The binary serializer, the XML attribute and
 * child savers and loaders, the merge routine and the merged-property event dispatch each test one
 * of these keys before touching the matching backing field. The undo-reader constructor reads
 * fields in the same order that Serialize writes them, so the two must change together. A style
 * sheet is created after init, and again on import or merge refresh when it is missing.
 */
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Merge;
using ServiceStudio.Import;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.CopyPaste;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.ObjectKeys;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model;
using BridaNia.RuntimeCommon;
using System.ComponentModel;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Collections;
using IWidget = ServiceStudio.Model.Interfaces.IWidget;

namespace ServiceStudio.Model
{
    public static partial class NRNodes
    {
        public abstract partial class AbstractWebContentNode : AbstractContentNode,
            IObjectWithWebStyleSheet, IScreenFlowNodeWithNavigationLinks, IDownloadAndOpenTarget, ITopLevelWebWidgetParent,
            IWebContentNode, INodeWithFlowInNameUsedInReference, IObjectWithChangeTracking
        {
            /// <summary>
            /// Lazily built cache behind ApplicableStyleSheet. A null value means it has not been
            /// built yet or was dropped by InvalidateApplicableStyleSheetCache, and
            /// IsApplicableStyleSheetUndefined reports exactly this null test.
            /// </summary>
            internal CombinedWebStyleSheet applicableStyleSheet;
            /// <summary>
            /// Metadata keys for the tracking properties. Serialize, the XML saver and loader,
            /// MergeRegularProperties and CallEventsForMergedProperties all look up the same
            /// instances, so a key must exist before any of those paths run.
            /// </summary>
            public static readonly PropertyMetadata CreatedByPropertyMetadata;
            public static readonly PropertyMetadata LastModifiedByPropertyMetadata;
            public static readonly PropertyMetadata LastModifiedDatePropertyMetadata;
            public static readonly PropertyMetadata LastMergedByPropertyMetadata;
            public static readonly PropertyMetadata LastMergedDatePropertyMetadata;
            /// <summary>
            /// Static caches shared by every instance. They are filled on first use by
            /// SpecificPropertyCollection and PropertyCollection and are never rebuilt afterwards.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            private static List<IPropertyDescriptor> propertyCollection;
            #region Constructors

            /// <summary>
            /// Builds the five property metadata objects once per type. Their arguments match
            /// except for the names and the third argument, which is false for CreatedBy and true
            /// for the other four.
            /// </summary>
            static AbstractWebContentNode()
            {
                CreatedByPropertyMetadata = new PropertyMetadata("CreatedBy",
                    "CreatedBy",
                    false,
                    string.Empty,
                    false,
                    false,
                    false,
                    false,
                    true,
                    false,
                    true,
                    false,
                    true,
                    false,
                    false,
                    false,
                    false,
                    true,
                    null);
                LastModifiedByPropertyMetadata = new PropertyMetadata(
                    "LastModifiedBy",
                    "LastModifiedBy",
                    true,
                    string.Empty,
                    false,
                    false,
                    false,
                    false,
                    true,
                    false,
                    true,
                    false,
                    true,
                    false,
                    false,
                    false,
                    false,
                    true,
                    null);
                LastModifiedDatePropertyMetadata = new PropertyMetadata(
                    "LastModifiedDate",
                    "LastModifiedDate",
                    true,
                    string.Empty,
                    false,
                    false,
                    false,
                    false,
                    true,
                    false,
                    true,
                    false,
                    true,
                    false,
                    false,
                    false,
                    false,
                    true,
                    null);
                LastMergedByPropertyMetadata = new PropertyMetadata(
                    "LastMergedBy",
                    "LastMergedBy",
                    true,
                    string.Empty,
                    false,
                    false,
                    false,
                    false,
                    true,
                    false,
                    true,
                    false,
                    true,
                    false,
                    false,
                    false,
                    false,
                    true,
                    null);
                LastMergedDatePropertyMetadata = new PropertyMetadata(
                    "LastMergedDate",
                    "LastMergedDate",
                    true,
                    string.Empty,
                    false,
                    false,
                    false,
                    false,
                    true,
                    false,
                    true,
                    false,
                    true,
                    false,
                    false,
                    false,
                    false,
                    true,
                    null);

            }

            protected AbstractWebContentNode(AbstractEntity parent, string name) : this((IParent<AbstractNode>)parent, name) { }

            protected AbstractWebContentNode(AbstractFlow parent, string name) : this((IParent<AbstractNode>)parent, name) { }

            protected AbstractWebContentNode(AbstractWebInteractiveContentNode parent, string name) : this((IParent<AbstractNode>)parent, name) { }

            /// <summary>
            /// Starts the widget sequence empty instead of null, so that Widgets.Count in
            /// SaveChildren and the Serialize call work before any widget is added. The write lock
            /// is released in a finally block.
            /// </summary>
            protected AbstractWebContentNode(IParent<AbstractNode> parent, string name) : base(parent, name)
            {
                _widgets = Collections.EmptySequence<NRWebWidgets.AbstractTopLevelWidget>();
                base.EnterWriteLock();
                try
                {
                }
                finally
                {
                    base.ExitWriteLock();
                }
            }

            /// <summary>
            /// Runs the base initialisation first, then constructs a WebStyleSheet with this node
            /// as its parent. The new object is not kept here; InnerRefreshState repeats the same
            /// construction only when StyleSheet is still null.
            /// </summary>
            public override void OnAfterInit()
            {
                base.OnAfterInit();
                new WebStyleSheet(this);
            }

            /// <summary>
            /// The key-only constructor sets up the empty widget sequence and nothing else. It
            /// takes no parent and no lock.
            /// </summary>
            protected AbstractWebContentNode(ObjectKey key) : base(key)
            {
                _widgets = Collections.EmptySequence<NRWebWidgets.AbstractTopLevelWidget>();
            }

            protected internal AbstractWebContentNode(IParent<AbstractNode> parent, ObjectKey key, string name) : base(parent, key, name)
            {
                _widgets = Collections.EmptySequence<NRWebWidgets.AbstractTopLevelWidget>();
                base.EnterWriteLock();
                try
                {
                }
                finally
                {
                    base.ExitWriteLock();
                }
            }

            /// <summary>
            /// Rebuilds the node from an undo stream after the base reader has consumed its own
            /// part. The seven reads follow the field order used by Serialize, so inserting a field
            /// in one place without the other shifts every later value. A null widget sequence read
            /// from the stream is replaced with an empty one, which keeps the non-null rule the
            /// other constructors set up.
            /// </summary>
            protected AbstractWebContentNode(IUndoDeserializer reader) : base(reader)
            {
                _widgets = Collections.EmptySequence<NRWebWidgets.AbstractTopLevelWidget>();
                reader.Read(out this._createdBy);
                reader.Read(out this._lastModifiedBy);
                reader.Read(out this._lastModifiedDate);
                reader.Read(out this._lastMergedBy);
                reader.Read(out this._lastMergedDate);
                reader.Read(out this._styleSheet);
                reader.Read(out this._widgets);
                if (this._widgets == null)
                {
                    this._widgets = Collections.EmptySequence<NRWebWidgets.AbstractTopLevelWidget>();
                }
            }

            #endregion

            #region Serialization

            #region Binary

            #region Serializer
            /// <summary>
            /// The base class writes first. Each field is then written only when the writer accepts
            /// its metadata, in the order the undo-reader constructor reads them: the three strings
            /// and two dates interleaved as declared, then the style sheet, then the widgets.
            /// </summary>
            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);
                if (writer.ShouldSerialize(CreatedByPropertyMetadata))
                {
                    writer.Write(_createdBy);
                }
                if (writer.ShouldSerialize(LastModifiedByPropertyMetadata))
                {
                    writer.Write(_lastModifiedBy);
                }
                if (writer.ShouldSerialize(LastModifiedDatePropertyMetadata))
                {
                    writer.Write(_lastModifiedDate);
                }
                if (writer.ShouldSerialize(LastMergedByPropertyMetadata))
                {
                    writer.Write(_lastMergedBy);
                }
                if (writer.ShouldSerialize(LastMergedDatePropertyMetadata))
                {
                    writer.Write(_lastMergedDate);
                }
                if (writer.ShouldSerialize(StyleSheetCollectionMetadata))
                {
                    // The style sheet and widgets are written through their properties, whereas
                    // the tracking values above are written straight from their backing fields.
                    writer.Write(StyleSheet);
                }
                if (writer.ShouldSerialize(WidgetsCollectionMetadata))
                {
                    writer.Write<NRWebWidgets.AbstractTopLevelWidget>(Widgets);
                }
            }
            #endregion
            #endregion

            #region Attributes

            #region Loader
            /// <summary>
            /// Reads only the five tracking attributes as plain values. The style sheet and widgets
            /// are children and are loaded separately by InnerLoadChildren.
            /// </summary>
            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);
                this._createdBy = loader.GetString(CreatedByPropertyMetadata);
                this._lastModifiedBy = loader.GetString(LastModifiedByPropertyMetadata);
                this._lastModifiedDate = loader.GetDateTime(LastModifiedDatePropertyMetadata);
                this._lastMergedBy = loader.GetString(LastMergedByPropertyMetadata);
                this._lastMergedDate = loader.GetDateTime(LastMergedDatePropertyMetadata);
            }
            #endregion
            #region Saver
            /// <summary>
            /// The saver decides per property, through ShouldSave, whether an attribute is emitted.
            /// A skipped property simply produces no attribute, and the loader's GetString or
            /// GetDateTime then provides whatever that reader returns for an absent attribute.
            /// </summary>
            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);
                if (saver.ShouldSave(this, CreatedByPropertyMetadata))
                {
                    saver.AddAttribute(CreatedByPropertyMetadata, _createdBy);
                }
                if (saver.ShouldSave(this, LastModifiedByPropertyMetadata))
                {
                    saver.AddAttribute(LastModifiedByPropertyMetadata, _lastModifiedBy);
                }
                if (saver.ShouldSave(this, LastModifiedDatePropertyMetadata))
                {
                    saver.AddAttribute(LastModifiedDatePropertyMetadata, _lastModifiedDate);
                }
                if (saver.ShouldSave(this, LastMergedByPropertyMetadata))
                {
                    saver.AddAttribute(LastMergedByPropertyMetadata, _lastMergedBy);
                }
                if (saver.ShouldSave(this, LastMergedDatePropertyMetadata))
                {
                    saver.AddAttribute(LastMergedDatePropertyMetadata, _lastMergedDate);
                }
            }
            #endregion
            #endregion

            #region Children

            #region Loader
            /// <summary>
            /// Loads children after the base class, style sheet first and then widgets. For
            /// widgets, the result of LoadCacheableChildren is stored in _widgetsIsLoaded, which
            /// records whether that collection was actually loaded.
            /// </summary>
            protected override void InnerLoadChildren(IXmlDeserializer loader)
            {
                base.InnerLoadChildren(loader);
                if (loader.ShouldLoad(StyleSheetCollectionMetadata))
                {
                    loader.LoadChildren(this, StyleSheetCollectionMetadata.Index);
                }
                if (loader.ShouldLoad(WidgetsCollectionMetadata))
                {
                    _widgetsIsLoaded = loader.LoadCacheableChildren(this, (CollectionIndex)WidgetsCollectionMetadata.Index);
                }
            }
            #endregion
            #region Saver
            /// <summary>
            /// Saves the single style-sheet child, then the widgets as a cacheable collection,
            /// passing the current count alongside the sequence.
            /// </summary>
            public override void SaveChildren(IXmlSerializer saver)
            {
                base.SaveChildren(saver);
                if (saver.ShouldSave(this, StyleSheetCollectionMetadata))
                {
                    saver.SaveChild(this, StyleSheetCollectionMetadata, StyleSheet);
                }
                if (saver.ShouldSave(this, WidgetsCollectionMetadata))
                {
                    saver.SaveCacheableChildren(this, WidgetsCollectionMetadata, Widgets, Widgets.Count);
                }
            }
            #endregion
            #endregion

            #endregion

            #region Base Class Implementations

            #region Child Moved

            /// <summary>
            /// After the base bookkeeping, a moved widget that is not a grid child has its index
            /// change forwarded to GridLayout. For example, moving such a widget from index 0 to
            /// index 2 calls OnAfterChildWidgetMoved(0, 2). Grid child widgets and non-widget
            /// children are not reported.
            /// </summary>
            internal override void OnAfterChildMoved(AbstractObject child, int oldIndexInParent, int newIndexInParent)
            {
                base.OnAfterChildMoved(child, oldIndexInParent, newIndexInParent);
                if (child is IWidget && !(child is IGridChildWidget))
                {
                    this.GridLayout.OnAfterChildWidgetMoved(oldIndexInParent, newIndexInParent);
                }
            }

            #endregion

            #region Child Removed

            /// <summary>
            /// Uses the same filter as the move handler. A removed top-level widget that was at
            /// index 3 results in OnAfterChildWidgetRemoved(3), which lets GridLayout account for
            /// the removal.
            /// </summary>
            protected override void OnAfterChildRemoved(AbstractObject child, int oldIndexInParent)
            {
                base.OnAfterChildRemoved(child, oldIndexInParent);
                if (child is IWidget && !(child is IGridChildWidget))
                {
                    this.GridLayout.OnAfterChildWidgetRemoved(oldIndexInParent);
                }
            }

            #endregion

            /// <summary>
            /// Only updates to the widget collection reach OnWidgetCollectionUpdated. Style-sheet
            /// collection updates are handled by the base class alone.
            /// </summary>
            protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
            {
                base.InnerOnAfterCollectionUpdate(collection, reason);
                if (collection == WidgetsCollectionMetadata)
                {
                    this.OnWidgetCollectionUpdated(reason);
                }
            }

            /// <summary>
            /// Raises a property-update event for each tracking property that the merge actually
            /// set, after the base class has raised its own. If a merge set only LastMergedDate,
            /// exactly one event fires.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);
                if (wasSet(CreatedByPropertyMetadata))
                {
                    this.OnPropertyUpdate(CreatedByPropertyMetadata);
                }
                if (wasSet(LastModifiedByPropertyMetadata))
                {
                    this.OnPropertyUpdate(LastModifiedByPropertyMetadata);
                }
                if (wasSet(LastModifiedDatePropertyMetadata))
                {
                    this.OnPropertyUpdate(LastModifiedDatePropertyMetadata);
                }
                if (wasSet(LastMergedByPropertyMetadata))
                {
                    this.OnPropertyUpdate(LastMergedByPropertyMetadata);
                }
                if (wasSet(LastMergedDatePropertyMetadata))
                {
                    this.OnPropertyUpdate(LastMergedDatePropertyMetadata);
                }
            }

            #region Merge Object
            /// <summary>
            /// Copies the tracking properties from the matched foreign node, which is cast to
            /// AbstractWebContentNode. Each property is either recorded in skippedProperties, when
            /// the match says to skip it, or assigned through its setter with SetReason.Merge. The
            /// base class merges its own properties first.
            /// </summary>
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);
                AbstractWebContentNode mergeObjectWebContentNode = (AbstractWebContentNode)Match.ForeignObject;
                if (Match.SkipProperty(CreatedByPropertyMetadata))
                {
                    skippedProperties.Add(CreatedByPropertyMetadata);
                }
                else
                {
                    this.SetCreatedBy(mergeObjectWebContentNode.CreatedBy, SetReason.Merge);
                }
                if (Match.SkipProperty(LastModifiedByPropertyMetadata))
                {
                    skippedProperties.Add(LastModifiedByPropertyMetadata);
                }
                else
                {
                    this.SetLastModifiedBy(mergeObjectWebContentNode.LastModifiedBy, SetReason.Merge);
                }
                if (Match.SkipProperty(LastModifiedDatePropertyMetadata))
                {
                    skippedProperties.Add(LastModifiedDatePropertyMetadata);
                }
                else
                {
                    this.SetLastModifiedDate(mergeObjectWebContentNode.LastModifiedDate, SetReason.Merge);
                }
                if (Match.SkipProperty(LastMergedByPropertyMetadata))
                {
                    skippedProperties.Add(LastMergedByPropertyMetadata);
                }
                else
                {
                    this.SetLastMergedBy(mergeObjectWebContentNode.LastMergedBy, SetReason.Merge);
                }
                if (Match.SkipProperty(LastMergedDatePropertyMetadata))
                {
                    skippedProperties.Add(LastMergedDatePropertyMetadata);
                    // Returning here only skips the final assignment. The result is the same as
                    // the if/else pattern used for the other four properties.
                    return;
                }
                this.SetLastMergedDate(mergeObjectWebContentNode.LastMergedDate, SetReason.Merge);
            }
            #endregion

            #region Refresh State
            /// <summary>
            /// An imported or merged node can arrive without a style sheet. For those two reasons
            /// one is created before the base refresh runs, so the base code already sees it. Other
            /// refresh reasons leave a missing style sheet as it is.
            /// </summary>
            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
            {
                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                {
                    if (this.StyleSheet == null)
                    {
                        new WebStyleSheet(this);
                    }
                }
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);
            }
            #endregion

            #region Properties
            /// <summary>
            /// The descriptor order is fixed: the five tracking properties, then wrapper
            /// descriptors for the StyleSheet and Widgets collections. PropertyCollection appends
            /// this list after the inherited Name descriptor.
            /// </summary>
            protected override List<IPropertyDescriptor> SpecificPropertyCollection
            {
                [DebuggerStepThrough]
                get
                {
                    if (specificProperties == null)
                    {
                        specificProperties = new List<IPropertyDescriptor>
                            {
                                CreatedByPropertyDescriptor,
                                LastModifiedByPropertyDescriptor,
                                LastModifiedDatePropertyDescriptor,
                                LastMergedByPropertyDescriptor,
                                LastMergedDatePropertyDescriptor,
                                new ChildrenWrapperPropertyDescriptor(
                                    CollectionIndex.StyleSheet, "StyleSheet"),
                                new ChildrenWrapperPropertyDescriptor(
                                    CollectionIndex.Widgets, "Widgets")
                            };
                    }
                    return specificProperties;
                }
            }

            /// <summary>
            /// Builds the combined list once under a lock on the type object, so concurrent first
            /// callers do not create two lists. Name comes first, then the specific descriptors,
            /// and CustomizePropertiesOrder may reorder the list in place. The resulting list is
            /// shared by every instance.
            /// </summary>
            protected override List<IPropertyDescriptor> PropertyCollection
            {
                [DebuggerStepThrough]
                get
                {
                    lock (typeof(AbstractWebContentNode))
                    {
                        if (inheritedProperties == null)
                        {
                            inheritedProperties = new List<IPropertyDescriptor>
                            {
                                 NamePropertyDescriptor
                            };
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
            #endregion

            #endregion

            #region AbstractWebContentNodeKind Get

            /// <summary>
            /// Exposes AbstractWebContentNodeKind through the common kind interface.
            /// </summary>
            public ICommonWebContentNodeKind CommonWebContentNodeKind
            {
                get { return this.AbstractWebContentNodeKind; }
            }

            #endregion

            #region NameUsedInReference
            /// <summary>
            /// The referer is ignored. The name is the parent's name, a backslash, then this node's
            /// name; for a parent named Flow1 and a node named Home the result is Flow1\Home.
            /// </summary>
            public override string GetNameUsedInReference(AbstractObject referer)
            {
                return GetParent().Name + "\\" + Name;
            }

            /// <summary>
            /// Builds the display counterpart of GetNameUsedInReference, using display names on
            /// both sides of the backslash.
            /// </summary>
            public override string GetDisplayNameUsedInReference(AbstractObject referer)
            {
                return GetParent().DisplayName + "\\" + DisplayName;
            }

            #endregion

            #region IObjectWithCombinedStyleSheet Members

            /// <summary>
            /// Builds the combined style sheet on the first access after construction or after an
            /// invalidation, and returns that cached instance until the next invalidation.
            /// </summary>
            public override CombinedWebStyleSheet ApplicableStyleSheet
            {
                get
                {
                    if (applicableStyleSheet == null)
                    {
                        applicableStyleSheet = new CombinedWebStyleSheet(this);
                    }
                    return applicableStyleSheet;
                }
            }

            public bool IsApplicableStyleSheetUndefined()
            {
                return applicableStyleSheet == null;
            }

            /// <summary>
            /// Registers an invalidate-cache operation for the CombinedStyleSheet type whose
            /// callback runs this same method on the object. It then drops the cached sheet and
            /// forces a view refresh, so the next ApplicableStyleSheet access rebuilds the sheet.
            /// </summary>
            public void InvalidateApplicableStyleSheetCache()
            {
                Operations.CreateInvalidateCache(this, Operations.CacheType.CombinedStyleSheet, obj => obj.InvalidateApplicableStyleSheetCache());
                this.applicableStyleSheet = null;
                ForceViewRefresh();
            }

            #endregion

            #region IScreenFlowNodeWithNavigationLinks
            /// <summary>
            /// Every outgoing link created from this node is a new navigation link from this node
            /// to the destination.
            /// </summary>
            public override AbstractLink LinkTo(AbstractNode destination)
            {
                return new Links.Navigation(this, destination);
            }

            /// <summary>
            /// Pairs the single navigation link kind with that kind's own label.
            /// </summary>
            public override Pair<AbstractLinkKind, String> GetNextLinkKindAndDisplayName()
            {
                return Pair.Create<AbstractLinkKind, String>(AbstractLinkKind<Links.Navigation.Kind>.Instance, AbstractLinkKind<Links.Navigation.Kind>.Instance.LinkLabel);
            }

            /// <summary>
            /// The target must implement IWebDestination, or the cast throws. The status is Exact
            /// when any client-side event among this node's children points at that destination,
            /// and None otherwise, so there is no partial status.
            /// </summary>
            public NavigationLinkStatus GetNavigationLinkStatus(AbstractNode targetNode)
            {
                IWebDestination destination = (IWebDestination)targetNode;
                return this.GetAllChildrenOfType<NREvents.AbstractClientSideEvent>().Any(onClick => onClick.Destination == destination)
                    ? NavigationLinkStatus.Exact
                    : NavigationLinkStatus.None;
            }

            #region Invalidation of GetNavigationLinkStatus

            /// <summary>
            /// Starts a fresh invalidation pass with an empty set of visited nodes.
            /// </summary>
            public void InvalidateNavigationLinksStatus()
            {
                InvalidateNavigationLinksStatus(new HashSet<ObjectKey>());
            }

            /// <summary>
            /// HashSet.Add returns false when the key was already recorded, so a node reached again
            /// in the same pass returns false without touching its links, and cycles end. On the
            /// first visit every link is cast to a navigation link and has its status invalidated.
            /// </summary>
            public virtual bool InvalidateNavigationLinksStatus(HashSet<ObjectKey> visitedNodes)
            {
                if (visitedNodes.Add(Key))
                {
                    ((IEnumerable)this.Links).Cast<Links.Navigation>().Apply(link => link.InvalidateStatus());
                    return true;
                }
                return false;
            }

            #endregion
            #endregion

            /// <summary>
            /// Tells the base class which collection holds this node's top-level widgets.
            /// </summary>
            protected override CollectionMetadata GetWidgetsCollectionMetadata()
            {
                return WidgetsCollectionMetadata;
            }

        #region Collection Metadata

        /// <summary>
        /// Collection keys for the style-sheet child and the widget collection. Serialization, XML
        /// child loading and saving, and InnerOnAfterCollectionUpdate compare against these same
        /// instances.
        /// </summary>
        public static readonly CollectionMetadata StyleSheetCollectionMetadata = new CollectionMetadata(CollectionIndex.StyleSheet, "StyleSheet", false, false, true, true, false, true, false, null, "Interface", false, typeof(WebStyleSheet.Kind), false, false, false, false, false, false, false, false, false, false);
        public static readonly CollectionMetadata WidgetsCollectionMetadata = new CollectionMetadata(CollectionIndex.Widgets, "Widgets", false, true, true, false, false, true, false, null, "All", false, typeof(NRWebWidgets.AbstractTopLevelWidgetKind), false, false, false, false, false, false, false, false, false, false);

        #endregion

        #region Create Data Members

        #region Property Metadata

        /// <summary>
        /// These raw accessors read and write the backing fields directly and take no SetReason,
        /// unlike the Set methods used during merge.
        /// </summary>
        private static string _createdByGetter(AbstractWebContentNode obj)
        {
            return obj._createdBy;
        }

        private static void _createdBySetter(AbstractWebContentNode obj, string val)
        {
            obj._createdBy = val;
        }

        private static string _lastModifiedByGetter(AbstractWebContentNode obj)
        {
            return obj._lastModifiedBy;
        }

        private static void _lastModifiedBySetter(AbstractWebContentNode obj, string val)
        {
            obj._lastModifiedBy = val;
        }

        private static DateTime _lastModifiedDateGetter(AbstractWebContentNode obj)
        {
            return obj._lastModifiedDate;
        }

        private static void _lastModifiedDateSetter(AbstractWebContentNode obj, DateTime val)
        {
            obj._lastModifiedDate = val;
        }

        private static string _lastMergedByGetter(AbstractWebContentNode obj)
        {
            return obj._lastMergedBy;
        }

        private static void _lastMergedBySetter(AbstractWebContentNode obj, string val)
        {
            obj._lastMergedBy = val;
        }

        private static DateTime _lastMergedDateGetter(AbstractWebContentNode obj)
        {
            return obj._lastMergedDate;
        }

        private static void _lastMergedDateSetter(AbstractWebContentNode obj, DateTime val)
        {
            obj._lastMergedDate = val;
        }

        #endregion

        #region Children Metadata

        /// <summary>
        /// These are raw accessors for the style-sheet child and the widget sequence. The widget
        /// setter does not replace a null value with an empty sequence, whereas the constructors
        /// do.
        /// </summary>
        private static WebStyleSheet _styleSheetGetter(AbstractWebContentNode obj)
        {
            return obj._styleSheet;
        }

        private static void _styleSheetSetter(AbstractWebContentNode obj, WebStyleSheet val)
        {
            obj._styleSheet = val;
        }

        private static ISSSequence<NRWebWidgets.AbstractTopLevelWidget> _widgetsGetter(AbstractWebContentNode obj)
        {
            return obj._widgets;
        }

        private static void _widgetsSetter(AbstractWebContentNode obj, ISSSequence<NRWebWidgets.AbstractTopLevelWidget> val)
        {
            obj._widgets = val;
        }

        #endregion

        #endregion

        #region Properties Lists

        #region Property Metadata

        /// <summary>
        /// Property-grid descriptor for CreatedBy. It ties the display info to
        /// CreatedByPropertyMetadata and reads and writes through the public CreatedBy property
        /// rather than the backing field. The lambda inside the info returns null for every object.
        /// </summary>
        internal static readonly PropertyDescriptors.StringPropertyDescriptor<AbstractWebContentNode> CreatedByPropertyDescriptor = new PropertyDescriptors.StringPropertyDescriptor<AbstractWebContentNode>(
             new PropertyDescriptorInfo(
                 PropertyType.CreatedBy,
                 "CreatedBy",
                 "Created By",
                 null,
                 null,
                 false,
                 false,
                 false,
                 false,
                 false,
                 true,
                 false,
                 (obj) =>
                 {
                     return null;
                 },
                 null
             ),
             (o) => CreatedByPropertyMetadata,
             (obj) => obj.CreatedBy,
             (obj, val) => { obj.CreatedBy = val; },
    false);
        /// <summary>
        /// Built the same way as the CreatedBy descriptor, for LastModifiedBy, with a lambda that
        /// also returns null.
        /// </summary>
        internal static readonly PropertyDescriptors.StringPropertyDescriptor<AbstractWebContentNode> LastModifiedByPropertyDescriptor = new PropertyDescriptors.StringPropertyDescriptor<AbstractWebContentNode>(
             new PropertyDescriptorInfo(
                 PropertyType.LastModifiedBy,
                 "LastModifiedBy",
                 "Last Modified By",
                 null,
                 null,
                 false,
                 false,
                 false,
                 false,
                 false,
                 true,
                 false,
                 (obj) =>
                 {
                     return null;
                 },
                 null
             ),
             (o) => LastModifiedByPropertyMetadata,
             (obj) => obj.LastModifiedBy,
             (obj, val) => { obj.LastModifiedBy = val; },
    false);
        /// <summary>
        /// The date descriptors use DateTimePropertyDescriptor, whose lambda returns
        /// default(DateTime), which is DateTime.MinValue. Unlike the string descriptors, they pass
        /// no trailing boolean argument.
        /// </summary>
        internal static readonly PropertyDescriptors.DateTimePropertyDescriptor<AbstractWebContentNode> LastModifiedDatePropertyDescriptor = new PropertyDescriptors.DateTimePropertyDescriptor<AbstractWebContentNode>(
             new PropertyDescriptorInfo(
                 PropertyType.LastModifiedDate,
                 "LastModifiedDate",
                 "Last Modified Date",
                 null,
                 null,
                 false,
                 false,
                 false,
                 false,
                 false,
                 true,
                 false,
                 (obj) =>
                 {
                     return default(DateTime);
                 },
                 null
             ),
             (o) => LastModifiedDatePropertyMetadata,
             (obj) => obj.LastModifiedDate,
             (obj, val) => { obj.LastModifiedDate = val; });
        /// <summary>
        /// Built the same way as the other string descriptors, for LastMergedBy, and bound to
        /// LastMergedByPropertyMetadata.
        /// </summary>
        internal static readonly PropertyDescriptors.StringPropertyDescriptor<AbstractWebContentNode> LastMergedByPropertyDescriptor = new PropertyDescriptors.StringPropertyDescriptor<AbstractWebContentNode>(
             new PropertyDescriptorInfo(
                 PropertyType.LastMergedBy,
                 "LastMergedBy",
                 "Last Merged By",
                 null,
                 null,
                 false,
                 false,
                 false,
                 false,
                 false,
                 true,
                 false,
                 (obj) =>
                 {
                     return null;
                 },
                 null
             ),
             (o) => LastMergedByPropertyMetadata,
             (obj) => obj.LastMergedBy,
             (obj, val) => { obj.LastMergedBy = val; },
    false);
        /// <summary>
        /// Built the same way as the LastModifiedDate descriptor, for LastMergedDate, and bound to
        /// LastMergedDatePropertyMetadata.
        /// </summary>
        internal static readonly PropertyDescriptors.DateTimePropertyDescriptor<AbstractWebContentNode> LastMergedDatePropertyDescriptor = new PropertyDescriptors.DateTimePropertyDescriptor<AbstractWebContentNode>(
             new PropertyDescriptorInfo(
                 PropertyType.LastMergedDate,
                 "LastMergedDate",
                 "Last Merged Date",
                 null,
                 null,
                 false,
                 false,
                 false,
                 false,
                 false,
                 true,
                 false,
                 (obj) =>
                 {
                     return default(DateTime);
                 },
                 null
             ),
             (o) => LastMergedDatePropertyMetadata,
             (obj) => obj.LastMergedDate,
             (obj, val) => { obj.LastMergedDate = val; });

        #endregion

        #endregion
        }
    }
}
