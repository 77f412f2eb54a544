/*
 * Supplies the shared model behaviour of web content nodes that own a style sheet and a tree of
 * widgets. It saves those two child collections, keeps the grid layout in step when top-level
 * widgets move or are removed, and merges five audit properties from a matched foreign node. It
 * also keeps a nullable cache of whether the widgets can submit, which verification fills and
 * widget or OnSubmitAction collection changes clear. Other parts cache the combined style sheet,
 * work out navigation link status through nested web blocks, and implement the plugin interfaces.
 * AbstractWebInteractiveContentNode adds input parameters, JavaScript, a preparation and screen
 * actions, whose private setters record undoable field changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.ObjectKeys;
using BridaNia.Model;
using BridaNia.Model.Enumerations;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.RuntimeCommon;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.API;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Undo.OperationClasses;
using ServiceStudio.Verify;
using IContentNode = ServiceStudio.PluginAPI.Model.UI.IContentNode;
using IObjectWithWidgets = ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets;
using ITheme = ServiceStudio.PluginAPI.Model.UI.ITheme;
using IModelObjectWithName = ServiceStudio.PluginAPI.Model.IModelObjectWithName;
using IWidget = ServiceStudio.Model.Interfaces.IWidget;
using ICommonContentNodeKind = ServiceStudio.Model.Interfaces.ICommonContentNodeKind;
using ICommonWebContentNodeKind = ServiceStudio.Model.Interfaces.ICommonWebContentNodeKind;
using IWidgetOwner = ServiceStudio.Model.Interfaces.IWidgetOwner;
using ITopLevelWidgetParent = ServiceStudio.Model.Interfaces.ITopLevelWidgetParent;
using IContentObject = ServiceStudio.Model.Interfaces.IContentObject;

namespace ServiceStudio.Model
{
    public static partial class Nodes
    {
        public abstract partial class AbstractWebContentNode : Nodes.AbstractContentNode, IServerWebContentNode, IWidgetOwner, ITopLevelWidgetParent, IContentObject, IObjectWithWebStyleSheet, ITopLevelWebWidgetParent, IServerScreenFlowNodeWithNavigationLinks, IContentNode
        {
            /// <summary>
            /// Built on first read of ApplicableStyleSheet and reset to null by
            /// InvalidateApplicableStyleSheetCache; null means not built yet.
            /// </summary>
            private CombinedWebStyleSheet applicableStyleSheet;
            /// <summary>
            /// The three flags act as one cache: null means stale, and
            /// UpdateSubmitAndSubmitableWidgetsCache recomputes them only when at least one is
            /// null, while OnAfterCollectionUpdate sets all three back to null.
            /// </summary>
            internal bool? submitableWidgetFound;
            internal bool? submitWidgetFound;
            internal bool? locallyBoundSubmitableWidgetFound;
        /// <summary>
        /// InnerVerifyNode uses this descriptor to attach the cache message to the cache property
        /// itself.
        /// </summary>
        public abstract global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GetCachePropertyDescriptor();
        /// <summary>
        /// InnerVerifyNode tests GetCache() &gt; 0, and a lifted comparison with null is false, so
        /// both null and 0 skip the cache check.
        /// </summary>
        public abstract int? GetCache();
            /// <summary>
            /// The three descriptor lists are static, so every instance of every subclass shares
            /// them once they are built.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            private static List<IPropertyDescriptor> propertyCollection;
            /// <summary>
            /// Runs the base save first, then the style sheet, then the widgets; the saver decides
            /// separately for each collection whether it is written, and widgets are passed with
            /// their count as cacheable children.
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


            /// <summary>
            /// Only top-level widgets that are not grid children change the grid layout, so other
            /// moved children reach only the base handler.
            /// </summary>
            internal override void OnAfterChildMoved(AbstractObject child, int oldIndexInParent, int newIndexInParent)
            {
                base.OnAfterChildMoved(child, oldIndexInParent, newIndexInParent);
                if (child is IWidget && (!(child is IGridChildWidget))) // grid children are always ignored in the Grid
                {
                    GridLayout.OnAfterChildWidgetMoved(oldIndexInParent, newIndexInParent);
                }
            }

            /// <summary>
            /// Same filter as for moves: only a removed non-grid widget shifts the grid layout's
            /// positions.
            /// </summary>
            protected override void OnAfterChildRemoved(AbstractObject child, int oldIndexInParent)
            {
                base.OnAfterChildRemoved(child, oldIndexInParent);
                if (child is IWidget && (!(child is IGridChildWidget))) // grid children are always ignored in the Grid
                {
                    GridLayout.OnAfterChildWidgetRemoved(oldIndexInParent);
                }
            }


            /// <summary>
            /// The base update runs first; only a change to the widgets collection is also
            /// forwarded to OnWidgetCollectionUpdated.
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
            /// Raises a property update only for those of the five audit properties that the merge
            /// actually set, as reported by the wasSet predicate.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);

                if (wasSet(CreatedByPropertyMetadata)) OnPropertyUpdate(CreatedByPropertyMetadata);
                if (wasSet(LastModifiedByPropertyMetadata)) OnPropertyUpdate(LastModifiedByPropertyMetadata);
                if (wasSet(LastModifiedDatePropertyMetadata)) OnPropertyUpdate(LastModifiedDatePropertyMetadata);
                if (wasSet(LastMergedByPropertyMetadata)) OnPropertyUpdate(LastMergedByPropertyMetadata);
                if (wasSet(LastMergedDatePropertyMetadata)) OnPropertyUpdate(LastMergedDatePropertyMetadata);
            }

            /// <summary>
            /// Copies each audit property from the matched foreign node unless Match says to skip
            /// it; skipped properties go into skippedProperties so the caller knows which were left
            /// alone.
            /// </summary>
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);

                // The cast throws if the foreign object is not an AbstractWebContentNode.
                var other = (AbstractWebContentNode)Match.ForeignObject;

                //------------------ AbstractWebContentNode specific properties
                if (Match.SkipProperty(CreatedByPropertyMetadata))
                {
                    skippedProperties.Add(CreatedByPropertyMetadata);
                }
                else
                {
                    SetCreatedBy(other.CreatedBy, SetReason.Merge);
                }

                if (Match.SkipProperty(LastModifiedByPropertyMetadata))
                {
                    skippedProperties.Add(LastModifiedByPropertyMetadata);
                }
                else
                {
                    SetLastModifiedBy(other.LastModifiedBy, SetReason.Merge);
                }

                if (Match.SkipProperty(LastModifiedDatePropertyMetadata))
                {
                    skippedProperties.Add(LastModifiedDatePropertyMetadata);
                }
                else
                {
                    SetLastModifiedDate(other.LastModifiedDate, SetReason.Merge);
                }

                if (Match.SkipProperty(LastMergedByPropertyMetadata))
                {
                    skippedProperties.Add(LastMergedByPropertyMetadata);
                }
                else
                {
                    SetLastMergedBy(other.LastMergedBy, SetReason.Merge);
                }

                if (Match.SkipProperty(LastMergedDatePropertyMetadata))
                {
                    skippedProperties.Add(LastMergedDatePropertyMetadata);
                }
                else
                {
                    SetLastMergedDate(other.LastMergedDate, SetReason.Merge);
                }
            }

            /// <summary>
            /// After an import or merge the node may arrive without a style sheet, so one is
            /// created before the base refresh runs.
            /// </summary>
            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet,
                Func<string, IImportAdditionalData> additionalDataGetter)
            {
                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                {
                    // The new object is not assigned here; only its constructor receives this
                    // node.
                    if (StyleSheet == null) new WebStyleSheet(this);
                }
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);
            }

            /// <summary>
            /// Built on first use with no lock of its own; PropertyCollection reads it inside its
            /// lock. Order is the five audit descriptors, then the StyleSheet and Widgets child
            /// wrappers.
            /// </summary>
            protected override List<IPropertyDescriptor> SpecificPropertyCollection
            {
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

                            new ChildrenWrapperPropertyDescriptor(CollectionIndex.StyleSheet, "StyleSheet"),
                            new ChildrenWrapperPropertyDescriptor(CollectionIndex.Widgets, "Widgets"),
                        };
                    }

                    return specificProperties;
                }
            }

            /// <summary>
            /// Built once as Name followed by the specific descriptors, then reordered by
            /// CustomizePropertiesOrder; later calls return the same list.
            /// </summary>
            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    lock (typeof(AbstractWebContentNode)) // This lock is needed because this method can also be executed by another thread (during the last continue as screenshot)
                    {
                        if (inheritedProperties == null)
                        {
                            inheritedProperties = new List<IPropertyDescriptor>
                            {
                                NamePropertyDescriptor,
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


            /// <summary>
            /// Returns early when all three flags are known; otherwise it resets all three to false
            /// and recomputes them from the node and every widget in AllWidgets.
            /// </summary>
            protected void UpdateSubmitAndSubmitableWidgetsCache()
            {
                if (submitWidgetFound != null &&
                    submitableWidgetFound != null &&
                    locallyBoundSubmitableWidgetFound != null)
                    return;

                submitableWidgetFound = false;
                locallyBoundSubmitableWidgetFound = false;
                submitWidgetFound = false;

                //Handle On Submit action in Web Blocks
                IServerWebBlock block = this as IServerWebBlock;
                // A web block with an OnSubmitAction counts as able to submit even if none of its
                // widgets can; the widget scan still runs to fill the other two flags.
                if (block != null && block.OnSubmitAction != null)
                {
                    submitWidgetFound = true;
                }

                // The loop stops at the first widget that can submit, so the two submittable flags
                // reflect only the widgets before it and that widget itself.
                foreach (AbstractWidget widget in this.AllWidgets)
                {
                    if (widget.BehavesAs<ISubmittableWidget>())
                    {
                        // Discard inputs that are bound to Reference Variables (list and records), since they cannot be submitted. [51311]
                        // If the reference variable is bound to another reference variable (in the next level), do not ignore the widget
                        submitableWidgetFound = true;
                        // A submittable widget that does not implement IWidgetWithVariables counts
                        // as locally bound.
                        IWidgetWithVariables varWidget = widget as IWidgetWithVariables;
                        if (varWidget == null || !varWidget.IsBoundToReferenceParameter())
                        {
                            locallyBoundSubmitableWidgetFound = true;
                        }
                    }

                    if (widget.CanSubmit())
                    {
                        submitWidgetFound = true;
                        break;
                    }
                }
            }

            /// <summary>
            /// Changes to the widgets or to a web block's OnSubmitAction can change what submits,
            /// so the cached flags are dropped here.
            /// </summary>
            protected override void OnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
            {
                base.OnAfterCollectionUpdate(collection, reason);

                if (collection == WidgetsCollectionMetadata || collection == Nodes.WebBlock.OnSubmitActionCollectionMetadata)
                {
                    // Each ChangeField is recorded before its field is cleared, so undo restores
                    // the flag value held before the update.
                    ChangeField<AbstractWebContentNode, bool?>.Create(this, node => node.submitWidgetFound, (node, value) => node.submitWidgetFound = value, false);
                    ChangeField<AbstractWebContentNode, bool?>.Create(this, node => node.submitableWidgetFound, (node, value) => node.submitableWidgetFound = value, false);
                    ChangeField<AbstractWebContentNode, bool?>.Create(this, node => node.locallyBoundSubmitableWidgetFound, (node, value) => node.locallyBoundSubmitableWidgetFound = value, false);
                    submitWidgetFound = null;
                    submitableWidgetFound = null;
                    locallyBoundSubmitableWidgetFound = null;
                }
            }


            /// <summary>
            /// The submit cache is refreshed first because the checks below read it. Example: a
            /// node with one input bound to a local variable and no widget that can submit gives
            /// submit false and locally bound true, so UnsubmitableInputs_NoLinks is added with the
            /// node's Name.
            /// </summary>
            protected override void InnerVerifyNode(Action<VerifyMessage> addMessage)
            {
                base.InnerVerifyNode(addMessage);

                UpdateSubmitAndSubmitableWidgetsCache();

                if (submitWidgetFound == false && locallyBoundSubmitableWidgetFound == true)
                {
                    addMessage(new VerifyMessage(this, VerifyMessageId.UnsubmitableInputs_NoLinks, Name));
                }

                // With a cache value above zero, any input parameter whose Type is set and is not
                // a constant database type yields InvalidPropertyValue_NoCache on the cache
                // property; parameters with a null Type are ignored.
                if (GetCache() > 0)
                {
                    // The cast requires the node to implement IInputParametersProvider, as
                    // AbstractWebInteractiveContentNode does.
                    if (((IInputParametersProvider)this).Parameters.Any(i => i.Type != null && !i.Type.IsConstantDbType()))
                    {
                        addMessage(new VerifyMessage(this, GetCachePropertyDescriptor(), VerifyMessageId.InvalidPropertyValue_NoCache));
                    }
                }
            }
            /// <summary>
            /// Both reference names are produced by the screen flow helpers, which receive this
            /// node and the referring object.
            /// </summary>
            public override string GetNameUsedInReference(AbstractObject referer)
            {
                return Flows.AbstractScreenFlow.GetNameUsedInReference(this, referer);
            }

            public override string GetDisplayNameUsedInReference(AbstractObject referer)
            {
                return Flows.AbstractScreenFlow.GetDisplayNameUsedInReference(this, referer);
            }

            #region StyleSheets
            /// <summary>
            /// The getter creates the combined style sheet on first read, so it never returns null.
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
            /// <summary>
            /// Unlike reading ApplicableStyleSheet, this check never builds the cache.
            /// </summary>
            public bool IsApplicableStyleSheetUndefined()
            {
                return applicableStyleSheet == null;
            }

            /// <summary>
            /// Resets the applicable style sheet cached instance.
            /// </summary>
            public void InvalidateApplicableStyleSheetCache()
            {
                // The undo operation's action calls this method again, so undoing also drops the
                // cache; the view is then refreshed so it picks up the cleared value.
                Operations.CreateInvalidateCache(this, Operations.CacheType.CombinedStyleSheet, (obj) => obj.InvalidateApplicableStyleSheetCache());
                applicableStyleSheet = null;
                ForceViewRefresh();
            }

            #endregion

            #region Navigation Links

            /// <summary>
            /// Every link made from this node is a navigation link, whatever kind of node the
            /// destination is.
            /// </summary>
            public override AbstractLink LinkTo(AbstractNode destination)
            {
                return new Links.Navigation(this, destination);
            }

            public override Pair<AbstractLinkKind, string> GetNextLinkKindAndDisplayName()
            {
                return Pair.Create((AbstractLinkKind)ServiceStudio.Model.Links.Navigation.Kind.Instance, ServiceStudio.Model.Links.Navigation.Kind.Instance.LinkLabel);
            }

            /// <summary>
            /// Checks in order: a WebDestination child aimed at the target gives Set, a submit
            /// on-click event aimed at it gives Expression, then nested blocks are asked, with Set
            /// from any block taking priority over Expression; otherwise Unset. The cast throws if
            /// targetNode is not an IWebDestination.
            /// </summary>
            public NavigationLinkStatus GetNavigationLinkStatus(AbstractNode targetNode)
            {
                IWebDestination destination = (IWebDestination)targetNode;
                //Web Internal Navigation Link
                if (this.GetAllChildrenOfType<Nodes.WebDestination>().Any(destinationNode => destinationNode.Destination == destination))
                {
                    return NavigationLinkStatus.Set;
                }

                //Submit Internal Link
                if (this.GetAllChildrenOfType<WebWidgetEvents.AbstractSubmitWidgetOnClickEvent>().Any(onClick => onClick.Destination == destination))
                {
                    return NavigationLinkStatus.Expression;
                }

                //Check Blocks on Web Blocks
                IEnumerable<WebWidgets.AbstractWebBlockInstance> webBlocks = this.GetAllChildrenOfType<WebWidgets.AbstractWebBlockInstance>();

                // OfType drops source blocks that are null or do not provide navigation links, and
                // each remaining block runs this same check on its own children.
                if (webBlocks.Select(widget => widget.SourceWebBlock).OfType<IScreenFlowNodeWithNavigationLinks>()
                    .Any(contentNode => contentNode.GetNavigationLinkStatus(targetNode) == NavigationLinkStatus.Set))
                {
                    return NavigationLinkStatus.Set;
                }
                if (webBlocks.Select(widget => widget.SourceWebBlock).OfType<IScreenFlowNodeWithNavigationLinks>()
                    .Any(contentNode => contentNode.GetNavigationLinkStatus(targetNode) == NavigationLinkStatus.Expression))
                {
                    return NavigationLinkStatus.Expression;
                }

                return NavigationLinkStatus.Unset;
            }


            /// <summary>
            /// Starts a walk with an empty visited set.
            /// </summary>
            public void InvalidateNavigationLinksStatus()
            {
                InvalidateNavigationLinksStatus(new HashSet<ObjectKey>());
            }
            
            /// <summary>
            /// Adding the key fails if the node was already visited, so its links are invalidated
            /// only once per walk and false tells overrides not to continue from it. The cast
            /// throws if any outgoing link is not a navigation link.
            /// </summary>
            public virtual bool InvalidateNavigationLinksStatus(HashSet<ObjectKey> visitedNodes)
            {
                if (visitedNodes.Add(Key))
                {
                    Links.Cast<Links.Navigation>().Apply(link => link.InvalidateStatus());
                    return true;
                }
                return false;
            }
            #endregion

            /// <summary>
            /// Lets the base class find this node's widget collection.
            /// </summary>
            protected override CollectionMetadata GetWidgetsCollectionMetadata()
            {
                return WidgetsCollectionMetadata;
            }

            #region Interface implementations

            AbstractStyleSheet IObjectWithWebStyleSheet.StyleSheet { get { return StyleSheet; } }

            /// <summary>
            /// The theme comes from the widget helpers and is cast to the plugin interface.
            /// </summary>
            ITheme IContentNode.ThemeBeingUsed => (ITheme)WidgetExtensions.GetThemeBeingUsed(this);

            /// <summary>
            /// The grid type is worked out by the grid layout helper and converted to the plugin
            /// enumeration.
            /// </summary>
            ServiceStudio.PluginAPI.Model.UI.GridType IContentNode.GridType => AbstractGridLayoutHelper.GetGridType(this).AsPlugInGridType();

            /// <summary>
            /// Plugins see all widgets in AllWidgets, not only the top-level ones that
            /// GetChildAtIndex indexes.
            /// </summary>
            IEnumerable<ServiceStudio.PluginAPI.Model.UI.IWidget> IObjectWithWidgets.Widgets => this.AllWidgets.Cast<ServiceStudio.PluginAPI.Model.UI.IWidget>();

            ServiceStudio.PluginAPI.Model.UI.ICustomWidget IObjectWithWidgets.CreateWidget(ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor customObjectDescriptor) => PluginExtensions.CreateWidget(this, customObjectDescriptor, null);

            /// <summary>
            /// Widgets of the requested plugin type are made by the legacy factory with this node
            /// as owner.
            /// </summary>
            WidgetType IObjectWithWidgets.CreateWidget<WidgetType>() => LegacyWidgetFactory.CreateWidget<WidgetType>(this);

            /// <summary>
            /// An index outside the top-level widgets gives null instead of throwing.
            /// </summary>
            ServiceStudio.PluginAPI.Model.UI.IWidget IObjectWithWidgets.GetChildAtIndex(int index) => index < 0 || index >= Widgets.Count ? null : (ServiceStudio.PluginAPI.Model.UI.IWidget)Widgets[index];

            /// <summary>
            /// Lists every CSS class of the combined style sheet, building that sheet if it is not
            /// cached yet.
            /// </summary>
            public IEnumerable<string> ApplicableCssClasses => this.ApplicableStyleSheet != null ? this.ApplicableStyleSheet.AllCssClasses : Enumerable.Empty<string>();

            /// <summary>
            /// Both kind properties return the same AbstractWebContentNodeKind object, typed for
            /// different interfaces.
            /// </summary>
            public ICommonWebContentNodeKind CommonWebContentNodeKind => this.AbstractWebContentNodeKind;

            public IServerWebContentNodeKind ServerWebContentNodeKind => this.AbstractWebContentNodeKind;

            /// <summary>
            /// Writes go through SetName rather than a direct field assignment.
            /// </summary>
            string IModelObjectWithName.Name
            {
                get => Name;
                set => SetName(value);
            }

            IServerContentNodeKind IServerContentNode.ServerContentNodeKind => this.AbstractContentNodeKind;
            ICommonContentNodeKind ServiceStudio.Model.Interfaces.IContentNode.CommonContentNodeKind => this.AbstractContentNodeKind;

            /// <summary>
            /// Reads and writes the style sheet's EffectiveValue, so a StyleSheet must exist;
            /// InnerRefreshState creates one after an import or merge.
            /// </summary>
            string IContentNode.StyleSheet { get => this.StyleSheet.EffectiveValue; set => this.StyleSheet.EffectiveValue = value; }

            #endregion
        }

        public abstract partial class AbstractWebInteractiveContentNode : Nodes.AbstractWebContentNode, IFlowNode, IInputParametersProvider, INodeWithScreenActions, IReferedByName, IObjectWithPreparation
        {
            /// <summary>
            /// Starts as an empty sequence and collection rather than null, so readers can
            /// enumerate them before anything is set.
            /// </summary>
            private ISSSequence<Variables.SerializableInputParameter> _inputParameters = Collections.EmptySequence<Variables.SerializableInputParameter>();
            private ISSCollection<Flows.WebScreenAction> _screenActions = Collections.EmptyCollection<Flows.WebScreenAction>();
            /// <summary>
            /// Stays null until its private setter assigns it.
            /// </summary>
            private JavaScript _javaScript;
            private Flows.WebPreparation _preparation;
            #region IFlowNode Implementation

            /// <summary>
            /// The wrapper reads Metadata through a delegate, so each access reflects the current
            /// collection.
            /// </summary>
            ISequence<IMetadata> IFlowNode.Metadata => new SequenceOfModelObjects<IMetadata, AbstractMetadata>(() => this.Metadata, c => c);

            /// <summary>
            /// Yields an empty sequence when the node has no text resources.
            /// </summary>
            IEnumerable<ITextResource> IFlowNode.TextResources => TextResources?.Resources ?? Enumerable.Empty<ITextResource>();

            /// <summary>
            /// The new metadata object is created by ModelFactory with this node passed as its
            /// first argument.
            /// </summary>
            T IFlowNode.CreateMetadata<T>(string name, string managedBy) =>
               ModelFactory.Create<T>(this, null, name, managedBy);

            /// <summary>
            /// The plugin culture enumeration is converted to a CultureInfo before the translation
            /// is stored.
            /// </summary>
            void IFlowNode.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value) =>
                this.CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);

            void IFlowNode.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
            {
                this.CreateOrUpdateTranslationBehavior(id, behavior);
            }

            #endregion

            public abstract AbstractWebInteractiveContentNodeKind AbstractWebInteractiveContentNodeKind { get; }

            /// <summary>
            /// Sealed so that the web content kind is always the interactive kind supplied by
            /// subclasses.
            /// </summary>
            public sealed override AbstractWebContentNodeKind AbstractWebContentNodeKind => AbstractWebInteractiveContentNodeKind;

            #region Properties Private Setters / Getters
            /// <summary>
            /// The private setters act only when the reference changes; they record an undoable
            /// field change with the matching getter and setter before assigning, so undo restores
            /// the old value.
            /// </summary>
            public ISSSequence<Variables.SerializableInputParameter> InputParameters
            {
                get { return _inputParameters; }
                private set
                {
                    if (_inputParameters != value)
                    {
                        Operations.CreateChangeField(this, _inputParametersGetter, _inputParametersSetter);
                        _inputParameters = value;
                    }
                }
            }

            /// <summary>
            /// Same undo pattern as InputParameters: no change is recorded when the same object is
            /// assigned again.
            /// </summary>
            public JavaScript JavaScript
            {
                get { return _javaScript; }
                private set
                {
                    if (_javaScript != value)
                    {
                        Operations.CreateChangeField(this, _javaScriptGetter, _javaScriptSetter);
                        _javaScript = value;
                    }
                }
            }

            /// <summary>
            /// Assigning the current preparation again records nothing.
            /// </summary>
            public Flows.WebPreparation Preparation
            {
                get { return _preparation; }
                private set
                {
                    if (_preparation != value)
                    {
                        Operations.CreateChangeField(this, _preparationGetter, _preparationSetter);
                        _preparation = value;
                    }
                }
            }

            /// <summary>
            /// Replacing the screen actions collection is recorded for undo before the field
            /// changes.
            /// </summary>
            public ISSCollection<Flows.WebScreenAction> ScreenActions
            {
                get { return _screenActions; }
                private set
                {
                    if (_screenActions != value)
                    {
                        Operations.CreateChangeField(this, _screenActionsGetter, _screenActionsSetter);
                        _screenActions = value;
                    }
                }
            }
            #endregion
        }
    }
}
