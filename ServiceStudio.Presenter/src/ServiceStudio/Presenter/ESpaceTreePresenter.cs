/*
 * Drives the module's element tree: decides which objects, folders and ad hoc nodes appear, how
 * they are expanded, decorated and bolded, and how selection changes reach the rest of the tool.
 * In merge mode, the tree shows objects with merged content from both matched modules. Widget
 * children with merged content are moved into a synthetic Widgets folder, whose decoration is the
 * combined decoration of everything below it. Selection handlers run inside the top-level
 * presenter's delayed global refresh when this tree is parented directly by it, and raise the base
 * events directly otherwise. A drag started from this tree logs a telemetry event, and
 * pending-state diagnostics report the tab and the kinds of the selected nodes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.CrashAPI;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.Framework.Merge;
using ServiceStudio.View;
using ServiceStudio.Model;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.Framework.Commands;
using System.Runtime.CompilerServices;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.NRFlows;
using static ServiceStudio.Model.Reference;
using ServiceStudio.Presenter.Commands;
using ServiceStudio.PluginAPI;
using ServiceStudio.Merge;
using ServiceStudio.UserSettings;
using BridaNia.RuntimeCommon;
using ServiceStudio.Properties;
using CollectionIndex = BridaNia.Model.Implementation.CollectionIndex;

namespace ServiceStudio.Presenter;

public class ESpaceTreePresenter : AbstractObjectTreeEditorPresenter, IESpaceTreePresenter, IFrameworkESpaceTreePresenter, IPendingStateProvider
{


    /// <summary>
    /// The highlight predicate is optional; without it, no node is drawn bold (see IsBold). The
    /// drag handler attached here stays attached until Dispose removes it, so every instance must
    /// be disposed.
    /// </summary>
    public ESpaceTreePresenter(string id, IPresenter parentPresenter, MergeContext mergeContext, ITreeView view, string tab, string filterPlaceholder, Func<AbstractObject, bool> shallHighlightNode = null)
        : base(id, parentPresenter, mergeContext, view, TreeType.ESpaceTree, true, false, true, filterPlaceholder, Resources.Trees_ESpaceNoResults, string.Empty, tab, null)
    {
        _shallHighlightNode = shallHighlightNode;
        DragDropManager.DragStarted += UpdateLogsOnDrag;
    }

    /// <summary>
    /// Detaches the drag handler attached by the constructor, so a disposed tree no longer logs
    /// drags.
    /// </summary>
    public override void Dispose()
    {
        base.Dispose();
        DragDropManager.DragStarted -= UpdateLogsOnDrag;
    }

    /// <summary>
    /// Returns the object to be used as target for non-tree related operations (e.g. Export Definition)
    /// </summary>    
    public override AbstractObject ObjectCommandTarget
    {
        // With an empty selection the result is null. A first selected node that is not ad hoc
        // yields its own object. An ad hoc node yields the object from its IObjectInAdhocTreeNode
        // data, or null when its data is of another type.
        get
        {
            var firstSelected = SelectedNodes.FirstOrDefault();
            
            // It is possible for multiple adhoc tree nodes to be selected due to the Show Only relevant objects functionality
            // For purposes of identifying the right objects target, only the first one is accounted for and the target may
            // not be the topmost in the resulting list depending on the tree layout
            for (var curNode = firstSelected; curNode != null; curNode = curNode.Parent)
            {
                if (!curNode.IsAdhocNode)
                {
                    return SelectedNodes.FirstOrDefault()?.Object;
                }

                if (curNode.AdhocData is not IObjectInAdhocTreeNode objInAdhoc)
                {
                    return null;
                }

                return objInAdhoc.Object;
            }
            
            return null;
        }
    }

    public override InteractionType ContextMenuInteractionType => 
        InteractionType.ESpaceTreeContextMenu;
    
    protected override bool InnerShouldStoreState => true;

    protected override InteractionType NodeActionsInteractionType =>
        InteractionType.ESpaceTreeButton;

    /// <summary>
    /// The four folder names whose children are grouped through AddCustomFolderChildren and whose
    /// presence is decided in HasChildren. A set keeps the Contains checks cheap.
    /// </summary>
    private static readonly IEnumerable<string> ESpaceTileFolders = new HashSet<string>
    {
        ESpace.CustomClientsCollectionMetadata.ESpaceTreeFolder,
        ESpace.CustomServicesCollectionMetadata.ESpaceTreeFolder,
        ESpace.WebReferencesCollectionMetadata.ESpaceTreeFolder,
        ESpace.WebServicesCollectionMetadata.ESpaceTreeFolder
    };

    /// <summary>
    /// Set when a new screen or flow is created in merge-supported form.
    /// SelectionChangedProgramatically consumes it once to expand the newly selected node, then
    /// clears it.
    /// </summary>
    private bool _mergeWasClosed;
    private readonly Func<AbstractObject, bool> _shallHighlightNode;

    private bool IsMerge => MergeContext.IsMerge();

    /// <summary>
    /// Starts from the node for obj, if one exists, and walks up through its parents until the
    /// first folder node. It returns null when obj has no node or no folder lies above it.
    /// </summary>
    IFolder IFrameworkESpaceTreePresenter.GetFolderContaining(AbstractObject obj)
    {
        var node = GetNode(obj, false);
        while (node != null)
        {
            if (node.IsFolder)
            {
                return node.Folder as IFolder;
            }

            node = node.Parent;
        }

        return null;
    }

    /// <summary>
    /// When the single new object is a screen, screen flow or data screen action flow, this
    /// switches to that object's tab. It also arms _mergeWasClosed so the next programmatic
    /// selection expands the node.
    /// </summary>
    public override void OnAfterNewObjectChild(CommandResult cmdResult)
    {
        base.OnAfterNewObjectChild(cmdResult);

        var obj = cmdResult.Objects.FirstIfSingleOrDefault();
        if (IsSupportedByMerge(obj))
        {
            _mergeWasClosed = true;
            Aggregator.SelectESpaceTreePresenter(obj.GetESpaceTreeTab());
        }
    }

    /// <summary>
    /// In merge mode, fake folders (including the synthetic Widgets folder) take the OR of their
    /// subtree's decorations from GetDecoration, so a folder shows changes hidden in its collapsed
    /// children. All other nodes keep the base decoration.
    /// </summary>
    protected sealed override void Decorate(TreeViewNode<AbstractObject> node)
    {
        if (IsMerge &&
            IsFakeFolder(node))
        {
            node.Decoration = GetDecoration(node);
            return;
        }

        base.Decorate(node);
    }

    /// <summary>
    /// In merge mode, objects with missing differences stay collapsed unless they are new or
    /// existing containers. ReferenceAction, entity and structure nodes expand only when flagged as
    /// a new, modified or existing container, or with a modified status. Fake folders never
    /// auto-expand, and everything else expands. Outside merge, only the root and the listed
    /// top-level folders expand.
    /// </summary>
    protected override bool ShouldAutoExpand(TreeViewNode<AbstractObject> node)
    {
        if (IsMerge)
        {
            var obj = node.Object;
            if (obj != null)
            {
                if (obj.Match.Difference.HasMissingDifferences())
                {
                    if (!DifferenceType.NewContainer.IsSetIn(node.Object.Match.Difference) &&
                        !DifferenceType.ExistingContainer.IsSetIn(node.Object.Match.Difference))
                    {
                        return false;
                    }
                }

                if ((node.Object is ReferenceAction or AbstractEntity or AbstractStructure) &&
                    !DifferenceType.NewContainer.IsSetIn(node.Object.Match.Difference) &&
                    !DifferenceType.ModifiedContainer.IsSetIn(node.Object.Match.Difference) &&
                    !DifferenceType.ModifiedStatus.IsSetIn(node.Object.Match.Difference) &&
                    !DifferenceType.ExistingContainer.IsSetIn(node.Object.Match.Difference))
                {
                    return false;
                }
            }

            if (IsFakeFolder(node))
            {
                return false;
            }

            return true;
        }

        if (node.Parent == null)
        {
            return true;
        }

        if (node.IsFolder)
        {
            return node.Folder.Name.IsOneOf(
                CollectionsMetadata.ServerActionsCollection.ESpaceTreeFolder,
                CollectionsMetadata.Client_ActionsCollection.ESpaceTreeFolder,
                CollectionsMetadata.BusinessComponentsCollection.ESpaceTreeFolder,
                CollectionsMetadata.ScreensCollection.ESpaceTreeFolder,
                CollectionsMetadata.TestCases.ESpaceTreeFolder,
                CollectionsMetadata.AI.ESpaceTreeFolder,
                CollectionsMetadata.MobileScreensCollection.ESpaceTreeFolder,
                CollectionsMetadata.AmbientWideScreen.ESpaceTreeFolder,
                CollectionsMetadata.AdminAreasCollection.ESpaceTreeFolder);
        }

        return false;
    }

    /// <summary>
    /// The synthetic Widgets folder counts as fake, so the merge-only decoration, expansion and
    /// auto-expand rules for fake folders also apply to it.
    /// </summary>
    protected override bool IsFakeFolder(TreeViewNode<AbstractObject> node)
    {
        if (IsWidgetFolder(node))
        {
            return true;
        }
        return base.IsFakeFolder(node);
    }

    /// <summary>
    /// Top-level trees announce that a displayed element changed. In merge mode, expanding a fake
    /// folder also expands every shown descendant through ExpandObjectsOfInterestUnder.
    /// </summary>
    protected override void OnNodeExpanded(TreeViewNode<AbstractObject> node)
    {
        base.OnNodeExpanded(node);

        if (ParentPresenter == Aggregator)
        {
            Aggregator.OnEnvironmentChanged(EnvironmentChangeType.DisplayedPlatformElement);
        }

        if (IsMerge && 
            IsFakeFolder(node))
        {
            ExpandObjectsOfInterestUnder(node);
        }
    }

    /// <summary>
    /// When parented by the top-level presenter, the base notification and the folder-change notice
    /// run inside its delayed global refresh via SelectionChangedByUser. Otherwise the base handler
    /// is raised at once with an empty id array.
    /// </summary>
    protected override void OnSelectionChangedByUser(string[] objs)
    {
        if (ParentPresenter == Aggregator)
        {
            ((ITopLevelPresenter)Aggregator).DelayGlobalRefreshesIn(SelectionChangedByUser);
        }
        else
        {
            RaiseOnSelectionChangedByUser();
        }
    }

    /// <summary>
    /// The ShowEverythingInESpaceTree setting overrides every other rule. All on an empty
    /// ElementKinds list is true, so a collection with no element kinds is shown only when it
    /// already holds objects, as are collections whose kinds all need disabled features. Web
    /// references are shown only in web modules. Roles are shown only in new-runtime modules that
    /// are not libraries.
    /// </summary>
    protected override bool InnerMayContainObjectsShownInTree(AbstractObject parent, CollectionMetadata collection, bool parentIsOutsideNormalFolder, string parentFolderName)
    {
        if (Settings.Instance.ShowEverythingInESpaceTree)
        {
            return true;
        }

        if (collection.ElementKinds.All(IsRequiredFeatureDisabled))
        {
            return !collection.GetCollection(parent).IsEmpty();
        }

        switch (collection.Index)
        {
            case CollectionIndex.WebReferences:
                return parent.OwnerESpace.IsWebEspace;
            case CollectionIndex.Roles:
                if (parent.OwnerESpace.ESpaceType.IsNewRuntime())
                {
                    return !parent.OwnerESpace.IsLibraryEspace;
                }
                return false;
            default:
                if (IsMerge && IsMergedContent(parent))
                {
                    return true;
                }

                break;
        }

        return base.InnerMayContainObjectsShownInTree(parent, collection, parentIsOutsideNormalFolder, parentFolderName);
    }

    /// <summary>
    /// Only the four custom client, service and web reference and service collections are filtered
    /// here; the rest go straight to the base. Because &amp;&amp; binds tighter than ||, in merge
    /// mode a non-empty collection on the matched parent is enough. Otherwise the collection must
    /// belong to this tab and be non-empty on this parent.
    /// </summary>
    protected override bool HasChildrenShownInTree(AbstractObject parent, CollectionMetadata collection, bool parentIsOutsideNormalFolder, string parentFolderName)
    {
        if (!collection.IsOneOf(
                ESpace.CustomClientsCollectionMetadata,
                ESpace.CustomServicesCollectionMetadata,
                ESpace.WebReferencesCollectionMetadata,
                ESpace.WebServicesCollectionMetadata))
        {
            return base.HasChildrenShownInTree(parent, collection, parentIsOutsideNormalFolder, parentFolderName);
        }

        bool hasChildren;
        if (MergeContext.IsNone())
        {
            hasChildren = IsAnyClientAndServiceActionsCollection(collection) && !collection.GetCollection(parent).AsAbstractObjectEnumerable.IsEmpty();
        }
        else
        {
            hasChildren = !collection.GetCollection(parent.MatchedWith).AsAbstractObjectEnumerable.IsEmpty() ||
                          IsAnyClientAndServiceActionsCollection(collection) && !collection.GetCollection(parent).AsAbstractObjectEnumerable.IsEmpty();
        }

        // A false result is final; a true one still has to pass the base check.
        if (!hasChildren)
        {
            return hasChildren;
        }

        return base.HasChildrenShownInTree(parent, collection, parentIsOutsideNormalFolder, parentFolderName);
    }

    /// <summary>
    /// In service modules, the external logic and the two cloud integration folders are always
    /// kept, and the service API methods folder is never kept. The roles folder is kept only where
    /// the Role kind is allowed for the module's runtime kind. For any module, the four tile
    /// folders are kept only when some plugin implementation belongs to this tree's tab.
    /// </summary>
    protected override bool KeepEmptyFolder(AbstractObject parent, string folderName)
    {
        if (parent.OwnerESpace.IsServiceEspace)
        {
            if (CollectionsMetadata.ExternalLogicsCollection.ESpaceTreeFolder == folderName ||
                CollectionsMetadata.AWSIntegrationsCollection.ESpaceTreeFolder == folderName ||
                CollectionsMetadata.AzureIntegrationsCollection.ESpaceTreeFolder == folderName)
            {
                return true;
            }

            if (CollectionsMetadata.ReferenceServiceAPIMethodsCollection.ESpaceTreeFolder == folderName)
            {
                return false;
            }

            if (CollectionsMetadata.RolesCollection.ESpaceTreeFolder == folderName)
            {
                if (Role.Kind.Instance.IsAllowedInRuntimeKind(parent.OwnerESpace))
                {
                    return true;
                }

                return false;
            }
        }

        if (folderName.IsOneOf(
                CollectionsMetadata.CustomClientsCollection.ESpaceTreeFolder,
                CollectionsMetadata.CustomServicesCollection.ESpaceTreeFolder,
                CollectionsMetadata.WebReferencesCollection.ESpaceTreeFolder,
                CollectionsMetadata.WebServicesCollection.ESpaceTreeFolder))
        {
            return PluginProvider.Implementations.Any(pair => pair.GetESpaceTab().Equals(Tab));
        }

        return base.KeepEmptyFolder(parent, folderName);
    }

    /// <summary>
    /// Runs after the base has filled folders. Under a tile folder, each child folder is mapped to
    /// the collections it groups, keyed by the folder's name and parent. The custom elements folder
    /// gets web references and web services, and any other folder gets custom clients and services.
    /// Assignment overwrites any mapping the base made for the same key.
    /// </summary>
    protected override void AddCustomFolderChildren(TreeViewNode<AbstractObject> parentNode, IDictionary<Pair<string, AbstractObject>, IList<CollectionMetadata>> folders)
    {
        base.AddCustomFolderChildren(parentNode, folders);

        // Only tile folders are remapped; other parents keep the base result unchanged.
        if (ESpaceTileFolders.Contains(parentNode.Folder.Name))
        {
            foreach (var platformElement in SafeGetChildrenEvenWhenCollapsed(parentNode).Where(fakeFolder => fakeFolder.IsFolder))
            {
                var customCollections = new List<CollectionMetadata>();
                if (platformElement.DisplayName != Resources.ESpaceTree_CustomELements)
                {
                    customCollections.Add(ESpace.CustomClientsCollectionMetadata);
                    customCollections.Add(ESpace.CustomServicesCollectionMetadata);
                }
                else
                {
                    customCollections.Add(ESpace.WebReferencesCollectionMetadata);
                    customCollections.Add(ESpace.WebServicesCollectionMetadata);
                }


                folders[new Pair<string, AbstractObject>(platformElement.Folder.Name, platformElement.Folder.Parent)] = customCollections;
            }
        }
    }

    /// <summary>
    /// The four tile-folder collections never get custom children; their folders are built through
    /// AddCustomFolderChildren instead.
    /// </summary>
    protected override bool BlockCustomChildren(AbstractObject parent, string collectionFolder)
    {
        if (collectionFolder.IsOneOf(
                ESpace.CustomClientsCollectionMetadata.ESpaceTreeFolder,
                ESpace.CustomServicesCollectionMetadata.ESpaceTreeFolder,
                ESpace.WebReferencesCollectionMetadata.ESpaceTreeFolder,
                ESpace.WebServicesCollectionMetadata.ESpaceTreeFolder))
        {
            return true;
        }
        return base.BlockCustomChildren(parent, collectionFolder);
    }


    /// <summary>
    /// In merge mode, objects from the other side of the merge are rooted at the module matched to
    /// their own module. This keeps both sides under this tree's root.
    /// </summary>
    protected override AbstractObject GetRoot(AbstractObject obj)
    {
        if (!IsMerge)
        {
            return obj.OwnerESpace;
        }

        var theirsEspace = obj.OwnerESpace;
        if (IsFromThisTree(obj))
        {
            return theirsEspace;
        }

        return theirsEspace.MatchedWith;
    }

    protected override bool IsShownInTree(AbstractObject obj, AbstractObjectKind kind)
    {
        if (Settings.Instance.ShowEverythingInESpaceTree)
        {
            return true;
        }

        return base.IsShownInTree(obj, kind);
    }

    /// <summary>
    /// Objects with merged content are always shown in merge mode, whatever the folder rules would
    /// say.
    /// </summary>
    protected override bool InnerIsShownInTree(AbstractObject obj, string folderName, bool parentIsOutsideNormalFolder)
    {
        if (IsMerge && IsMergedContent(obj))
        {
            return true;
        }

        return base.InnerIsShownInTree(obj, folderName, parentIsOutsideNormalFolder);
    }

    /// <summary>
    /// Outside merge this is just a copy of the base children. In merge mode, a widget node drops
    /// its widget children, and the Widgets folder from GetFolderChildren lists the shown widgets
    /// of its parent node's object instead. That folder's parent is therefore expected to be a
    /// widget node with an object.
    /// </summary>
    protected sealed override IEnumerable<AbstractObject> GetChildren(TreeViewNode<AbstractObject> parentNode, bool sort)
    {
        List<AbstractObject> children = new();
        
        var originalChildren = base.GetChildren(parentNode, sort);

        children.AddRange(originalChildren);

        if (!IsMerge)
        {
            return children;
        }

        if (NodeIsWidget(parentNode.Object))
        {
            children.RemoveAll(widget => widget is IWidget);
        }

        if (!IsWidgetFolder(parentNode))
        {
            return children;
        }

        var widgets = parentNode.Parent.Object.DirectChildren.Where(child => child is IWidget && IsShownInTree(child.AsAbstractObject(), child.AsAbstractObject().AbstractObjectKind));
        children.AddRange(widgets);
        
        return children;
    }

    /// <summary>
    /// For a tile folder: in merge mode and on the Files tab it always has children, and elsewhere
    /// only when a plugin belongs to this tab. For a folder inside a tile folder, it is true if any
    /// object of the four tile collections on this parent, or on the matched parent in merge mode,
    /// maps to this folder name. Otherwise it is false.
    /// </summary>
    protected override bool HasChildren(AbstractObject parent, IEnumerable<CollectionMetadata> collections, string folderName, bool parentIsOutsideNormalFolder, string parentFolderName)
    {
        if (ESpaceTileFolders.Contains(folderName))
        {
            if (!MergeContext.IsNone() || Tab == Resources.ESpace_Tree_Tab_Files)
            {
                return true;
            }

            return PluginProvider.Implementations.Any(descriptor => descriptor.GetESpaceTab() == Tab);
        }

        if (parentFolderName.IsOneOf(ESpace.CustomClientsCollectionMetadata.ESpaceTreeFolder, ESpace.CustomServicesCollectionMetadata.ESpaceTreeFolder,
                                        ESpace.WebReferencesCollectionMetadata.ESpaceTreeFolder, ESpace.WebServicesCollectionMetadata.ESpaceTreeFolder))
        {
            // Intersecting with the parent's own child collections skips collections the parent
            // does not have, so GetCollection is only called on those it has.
            foreach (var collection in collections.Intersect(parent.ChildCollections))
            {
                if (!collection.IsOneOf(ESpace.CustomClientsCollectionMetadata,
                                        ESpace.CustomServicesCollectionMetadata,
                                        ESpace.WebServicesCollectionMetadata,
                                        ESpace.WebReferencesCollectionMetadata))
                {
                    continue;
                }

                if (!collection.GetCollection(parent).IsEmpty() ||
                    (!MergeContext.IsNone() && !collection.GetCollection(parent.MatchedWith).IsEmpty()))
                {
                    if (collection.GetCollection(parent).AsAbstractObjectEnumerable.Any(o => o.AbstractObjectKind.GetESpaceTreeFolderForObject(o) == folderName)
                        || (!MergeContext.IsNone() &&
                            collection.GetCollection(parent.MatchedWith).AsAbstractObjectEnumerable.Any(
                                o => o.AbstractObjectKind.GetESpaceTreeFolderForObject(o) == folderName)))
                    {
                        return true;
                    }
                }
            }

            return false;
        }
        return base.HasChildren(parent, collections, folderName, parentIsOutsideNormalFolder, parentFolderName);
    }

    /// <summary>
    /// In merge mode, widget nodes list folders first, so the synthetic Widgets folder appears
    /// before other children.
    /// </summary>
    protected sealed override bool ShowFoldersLast(TreeViewNode<AbstractObject> parentNode)
    {
        if (IsMerge && NodeIsWidget(parentNode.Object))
        {
            return false;
        }

        return base.ShowFoldersLast(parentNode);
    }

    /// <summary>
    /// Walks up from the given node to the first one that carries an object and returns that
    /// object's owner module. It returns null if no node on the path has an object.
    /// </summary>
    private ESpace GetSpaceFromCio(TreeViewNode<AbstractObject> cio)
    {
        TreeViewNode<AbstractObject> currentNode = cio;

        while (currentNode is not null)
        {
            if (currentNode.Object is not null)
            {
                return currentNode.Object.OwnerESpace;
            }
            currentNode = currentNode.Parent;
        }

        return null;
    }

    /// <summary>
    /// Outside merge, type-hierarchy roots take their ad hoc children from the provider and keep
    /// the read-only state of the node. An empty result falls through to the base, and merge mode
    /// always uses the base.
    /// </summary>
    protected override IEnumerable<IAdhocTreeViewNodeData> GetAdhocChildren(TreeViewNode<AbstractObject> parentNode)
    {
        if (MergeContext.IsNone())
        {
            IEnumerable<IAdhocTreeViewNodeData> children = Enumerable.Empty<IAdhocTreeViewNodeData>();
            if (parentNode.Object is ITreeElementWithTypeHierarchyRoot root)
            {
                children = children.Concat(AdhocTreeViewNodeDataProvider.GetAdhocChildren(root, parentNode.IsReadOnly));
            }

            // The integration builder node under the Integrations folder (behind the
            // ShowIntegrationBuilderElement flag) needs PlatformElementAdhocTreeNodeData, which is
            // not in the tree; that step is kept in ESpaceTreePresenter.OtherDesign.cs.

            if (!children.IsNullOrEmpty())
            {
                return children;
            }
        }
        return base.GetAdhocChildren(parentNode);
    }

    /// <summary>
    /// Mirrors OnSelectionChangedByUser for programmatic selection. The extra work in
    /// SelectionChangedProgramatically, including the one-time merge expansion, runs only through
    /// the top-level presenter.
    /// </summary>
    protected override void OnAfterSelectionChangedProgramatically()
    {
        if (ParentPresenter == Aggregator)
        {
            ((ITopLevelPresenter)Aggregator).DelayGlobalRefreshesIn(SelectionChangedProgramatically);
        }
        else
        {
            RaiseOnAfterSelectionChangedProgramatically();
        }
    }

    /// <summary>
    /// The Widgets folder is added first, ahead of the base folders, and only in merge mode for a
    /// widget node with at least one widget child that has merged content. It groups both runtimes'
    /// widget collections so either node kind fills it.
    /// </summary>
    protected override IEnumerable<TreeFolder<AbstractObject>> GetFolderChildren(TreeViewNode<AbstractObject> parentNode, bool sort)
    {
        var children = new List<TreeFolder<AbstractObject>>();

        if (IsMerge && NodeIsWidget(parentNode.Object))
        {
            if (parentNode.Object.DirectChildren.Any(child => child.Match.MergeState.HasMergedContent() && child is IWidget))
            {
                var widgetCollections = new List<CollectionMetadata>();
                widgetCollections.Add(Model.Nodes.AbstractWebContentNode.WidgetsCollectionMetadata);
                widgetCollections.Add(Model.NRNodes.AbstractWebContentNode.WidgetsCollectionMetadata);
                children.Add(new AbstractObjectFolder(Resources.ESpaceTree_Widgets, widgetCollections, parentNode.Object));
            }
        }

        children.AddRange(base.GetFolderChildren(parentNode, sort));

        return children;
    }

    /// <summary>
    /// Nodes without an object are never bold. The others are bold only when the optional highlight
    /// predicate exists and returns true.
    /// </summary>
    protected override bool IsBold(TreeViewNode<AbstractObject> node)
    {
        AbstractObject obj = node.Object;
        if (obj == null)
        {
            return false;
        }

        if (_shallHighlightNode?.Invoke(node.Object) ?? false)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Recognizes the synthetic Widgets folder by its display caption, so any folder with that
    /// caption is treated the same way.
    /// </summary>
    private bool IsWidgetFolder(TreeViewNode<AbstractObject> fakeFolder)
    {
        return fakeFolder.IsFolder && fakeFolder.DisplayName == Resources.ESpaceTree_Widgets;
    }

    /// <summary>
    /// In merge mode every collection qualifies. Custom clients and services qualify on the Custom
    /// tab or on a tab some plugin claims. Any other collection qualifies only on its own tree tab.
    /// </summary>
    private bool IsAnyClientAndServiceActionsCollection(CollectionMetadata collection)
    {
        if (!MergeContext.IsNone())
        {
            return true;
        }

        if (collection.IsOneOf(
                ESpace.CustomClientsCollectionMetadata,
                ESpace.CustomServicesCollectionMetadata))
        {
            if (Tab == Resources.ESpace_Tree_Tab_Custom)
            {
                return true;
            }

            return PluginProvider.Implementations.Any(descriptor => descriptor.GetESpaceTab() == Tab);
        }

        return Tab == collection.ESpaceTreeTab;
    }

    /// <summary>
    /// Covers the content node base types of both node models, so merge widget handling works the
    /// same for either runtime.
    /// </summary>
    private bool NodeIsWidget(AbstractObject nodeObject)
    {
        return nodeObject is Model.NRNodes.AbstractContentNode or Model.Nodes.AbstractContentNode;
    }

    private bool IsMergedContent(AbstractObject obj)
    {
        return obj.Match.MergeState.HasMergedContent();
    }

    /// <summary>
    /// A kind without a model feature counts as enabled. Otherwise it is disabled when the feature
    /// cannot be used here.
    /// </summary>
    private bool IsRequiredFeatureDisabled(AbstractObjectKind kind)
    {
        var modelFeature = kind.ModelFeature;
        if (modelFeature == null)
        {
            return false;
        }

        return !modelFeature.CanBeUsedInServiceStudio(Aggregator);
    }

    /// <summary>
    /// Expands every shown child and recurses only into those that have children. Hidden children,
    /// and everything below them, stay as they are.
    /// </summary>
    private void ExpandObjectsOfInterestUnder(TreeViewNode<AbstractObject> node)
    {
        foreach (var child in node.Children)
        {
            if (!IsShownInTree(child.Object, child.Object.AbstractObjectKind))
            {
                continue;
            }

            child.IsExpanded = true;

            if (!child.HasChildren)
            {
                continue;
            }

            ExpandObjectsOfInterestUnder(child);
        }
    }

    /// <summary>
    /// Recursive: a node's own decoration (none for object-less folders) is ORed with all
    /// descendants, including collapsed ones, then reduced for the merge context. For example, a
    /// folder holding one added and one modified child carries both flags before Reduce.
    /// </summary>
    private Decoration GetDecoration(TreeViewNode<AbstractObject> node)
    {
        var obj = node.Object;
        var decoration = obj == null ? Decoration.None : node.Object.GetDecoration(this);

        foreach (var child in SafeGetChildrenEvenWhenCollapsed(node))
        {
            var childDecoration = GetDecoration(child);
            decoration |= childDecoration;
        }

        return decoration.Reduce(MergeContext);
    }

    /// <summary>
    /// The base receives an empty id array, not the ids passed to OnSelectionChangedByUser.
    /// </summary>
    private void RaiseOnSelectionChangedByUser()
    {
        base.OnSelectionChangedByUser(Array.Empty<string>());
    }

    private void RaiseOnAfterSelectionChangedProgramatically()
    {
        base.OnAfterSelectionChangedProgramatically();
    }

    /// <summary>
    /// Runs inside the delayed global refresh. It raises the base event first, then signals a
    /// folder change only when exactly one folder node is selected.
    /// </summary>
    private void SelectionChangedByUser()
    {
        RaiseOnSelectionChangedByUser();

        var selectedNode = SelectedNodes.FirstIfSingleOrDefault();
        if (selectedNode != null && selectedNode.IsFolder)
        {
            Aggregator.OnEnvironmentChanged(EnvironmentChangeType.SelectedFolderChanged);
        }
    }

    /// <summary>
    /// Beyond the base event and the folder notice, this expands a single selected screen or flow
    /// once after OnAfterNewObjectChild armed _mergeWasClosed. The flag is cleared only when it
    /// fires.
    /// </summary>
    private void SelectionChangedProgramatically()
    {
        RaiseOnAfterSelectionChangedProgramatically();

        var selectedNode = SelectedNodes.FirstIfSingleOrDefault();
        if (selectedNode == null)
        {
            return;
        }

        if (selectedNode.IsFolder)
        {
            Aggregator.OnEnvironmentChanged(EnvironmentChangeType.SelectedFolderChanged);
        }

        if (_mergeWasClosed && IsSupportedByMerge(selectedNode.Object) && !selectedNode.IsExpanded)
        {
            _mergeWasClosed = false;
            selectedNode.IsExpanded = true;
        }
    }

    /// <summary>
    /// Screens, screen flows and data screen action flows are the only objects that trigger the
    /// post-creation tab switch and expansion.
    /// </summary>
    private bool IsSupportedByMerge(AbstractObject obj)
    {
        return obj is IWebScreen or IWebFlow or DataScreenActionFlow;
    }

    protected override string GetNodeTypeDescription(TreeViewNode<AbstractObject> node)
        => GetAbstractObjectFromNode(node).GetObjectKindDescription();

    /// <summary>
    /// Properties hold the tab and the kinds of the selected nodes only while this is the selected
    /// tree; otherwise they stay null. The kinds are joined with the comparison separator, so two
    /// selected nodes give one string.
    /// </summary>
    DiagnosticsInfo IPendingStateProvider.CreatePendingState()
    {
        Dictionary<string, string> selectedNodesData = null;
        if (Aggregator.GetSelectedESpaceTreePresenter() == this)
        {
            selectedNodesData = new()
            {
                {Resources.ESpaceTree, Tab},
                {Resources.Target_Kind, string.Join(Resources.ComparisonSeparator, SelectedNodes.Select(node => node.Kind))}
            };
        }
        return new()
        {
            Name = ESpaceTreeTabOriginTelemetryName,
            Properties = selectedNodesData
        };
    }

    /// <summary>
    /// Logs a telemetry event only for a valid drag whose source is this presenter, when exactly
    /// one node is selected, it is the dragged object, and it is an AbstractObject. Any exception
    /// thrown while logging is handled silently and ignored.
    /// </summary>
    private void UpdateLogsOnDrag()
    {
        const string finalLogString = "New Object Selected";

        Safe.Action(() =>
        {
            DragInfo draggedObj = DragDropManager.ObjectBeingDragged;
            if (draggedObj != null && draggedObj.IsValid
                && draggedObj.SourcePresenter == this)
            {
                var selectedItem = SelectedNodes.FirstIfSingleOrDefault();
                if (selectedItem != null
                    && selectedItem.AsDraggableObject == draggedObj.SourceObject)
                {
                    if (selectedItem.AsDraggableObject is AbstractObject abstractObject)
                    {
                        SSTelemetry.SystemEvent.Generic(finalLogString, parameters: new TelemetryParameters()
                        {
                            {Resources.Action_Attribute, finalLogString},
                            {Resources.Selected_Item, selectedItem.DisplayName },
                            {Resources.Is_Adhoc, selectedItem.IsAdhocNode },
                            {Resources.Parent_Item_Name, selectedItem.GetParent()?.DisplayName },
                            {Resources.Parent_Item_Path, abstractObject?.FullPath(includeESpace: true) },
                            {Resources.Parent_Item_Key, abstractObject?.Key.DatabaseValue() }
                        });
                    }
                }
            }
        }).ExecuteWithSilentErrorHandling(Safe.ErrorMessage, ExceptionType.Ignored);
    }

    /// <summary>
    /// The tab name is appended, so a tree on a tab named Logic reports ESpaceTree.Logic.
    /// </summary>
    public override string LocationNameForTelemetry => $"ESpaceTree.{Tab}";

    /// <summary>
    /// The origin the pending-state diagnostics give for this tree: its tab's telemetry location.
    /// </summary>
    private string ESpaceTreeTabOriginTelemetryName => LocationNameForTelemetry;

    /// <summary>
    /// The module collections this tree names by their tree folder: the ESpace collection metadata
    /// where the model holds the collection, else the caption of a folder it never fills.
    /// </summary>
    private static class CollectionsMetadata
    {
        /// <summary>
        /// Holds only a folder caption, for folders with no model collection, so those names can be
        /// compared like ESpaceTreeFolder values.
        /// </summary>
        internal sealed record FolderOnly(string ESpaceTreeFolder);

        public static readonly CollectionMetadata ServerActionsCollection = ESpace.UserActionsCollectionMetadata;
        public static readonly CollectionMetadata Client_ActionsCollection = ESpace.ClientActionFlowsCollectionMetadata;
        public static readonly CollectionMetadata ScreensCollection = ESpace.WebFlowsCollectionMetadata;
        public static readonly CollectionMetadata TestCases = ESpace.TestCasesCollectionMetadata;
        public static readonly CollectionMetadata ReferenceServiceAPIMethodsCollection = ESpace.ServiceAPIMethodsCollectionMetadata;
        public static readonly CollectionMetadata RolesCollection = ESpace.RolesCollectionMetadata;
        public static readonly CollectionMetadata CustomClientsCollection = ESpace.CustomClientsCollectionMetadata;
        public static readonly CollectionMetadata CustomServicesCollection = ESpace.CustomServicesCollectionMetadata;
        public static readonly CollectionMetadata WebReferencesCollection = ESpace.WebReferencesCollectionMetadata;
        public static readonly CollectionMetadata WebServicesCollection = ESpace.WebServicesCollectionMetadata;
        public static readonly CollectionMetadata IntegrationsCollection = ESpace.WebServicesCollectionMetadata;

        // chosen: the tree holds no value for this (captions of folders the model has no collection for)
        public static readonly FolderOnly BusinessComponentsCollection = new("Business Components");
        public static readonly FolderOnly AI = new("AI");
        public static readonly FolderOnly MobileScreensCollection = new("Mobile Screens");
        public static readonly FolderOnly AmbientWideScreen = new("Ambient Wide Screen");
        public static readonly FolderOnly AdminAreasCollection = new("Admin Areas");
        public static readonly FolderOnly ExternalLogicsCollection = new("External Logic");
        public static readonly FolderOnly AWSIntegrationsCollection = new("AWS Integrations");
        public static readonly FolderOnly AzureIntegrationsCollection = new("Azure Integrations");
    }
}
