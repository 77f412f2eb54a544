/*
 * Builds a tree with a single root, the JavascriptNode, showing only objects and collections whose
 * kinds match an allow-list of the node, its JS parameters, client actions, folders and
 * references. Outside a merge, it adds fake folders under the root. One holds client actions and
 * appears when the node has an ancestor with screen actions. The other, named by
 * ServiceStudioFolderName, holds the module's client action flows, folders, references and system
 * actions. Context menu, shortcut and edit-menu interactions are enabled only when the command
 * target consists of JS parameters or that client actions folder.
 */
using ServiceStudio.Properties;
namespace ServiceStudio.Presenter
{
  using System;
  using System.Collections.Generic;
  using System.Linq;

  using BridaNia.RuntimeCommon;

  using ServiceStudio.Commands;
  using ServiceStudio.Model;
  using ServiceStudio.Model.Interfaces;
  using static ServiceStudio.Model.NRFlows;
  using static ServiceStudio.Model.NRNodes;
  using static ServiceStudio.Model.Variables;
  using ServiceStudio.View;

  public class JSScopeTreePresenter : AbstractObjectTreeEditorPresenter, IJSScopeTreePresenter
  {
    readonly JavascriptNode jsNode;

    /// <summary>
    /// Kind types are matched together with their descendants. The same list filters individual
    /// objects in IsShownInTree and whole collections in InnerMayContainObjectsShownInTree.
    /// </summary>
    readonly Type[] allowedTypesToClient = {
      typeof(JavascriptNode.Kind),

      typeof(JSInputParameter.Kind),
      typeof(JSOutputParameter.Kind),

      typeof(ClientScreenActionFlow.Kind),
      typeof(ClientActionFlow.Kind),

      typeof(ModelFolder.Kind),

      typeof(Reference.Kind),
      typeof(ReferenceClientAction.Kind),
      typeof(ReferenceModelFolder.Kind)
    };

    /// <summary>
    /// Single selection, with a root that cannot collapse and is always visible; telemetry labels
    /// are empty.
    /// </summary>
    public JSScopeTreePresenter(string id, IPresenter parentPresenter, MergeContext mergeContext, ITreeView view, JavascriptNode jsNode)
      : base(id, parentPresenter, mergeContext, view, TreeType.Objects, allowMultipleSelection: false, canRootsCollapse: false,
          rootsAlwaysVisible: true, filterPlaceholder: Resources.FilterJSEditor_Tooltip, telemetryArea: string.Empty,
          telemetryLabel: string.Empty, tab: string.Empty)
    {
      this.jsNode = jsNode;
      AddRoots(jsNode.ToEnumerable());
    }

    public override InteractionType ContextMenuInteractionType
    {
      get
      {
        return SupportsMultipleSelectionAndIsCommandableByMenu()
                    ? InteractionType.ContextMenu
                    : InteractionType.None;
      }
    }

    public override InteractionType ShortcutKeysInteractionType
    {
      get
      {
        return SupportsMultipleSelectionAndIsCommandableByMenu()
                     ? base.ShortcutKeysInteractionType
                     : InteractionType.None;
      }
    }

    protected override bool AllowsEditMenuInteractions => SupportsMultipleSelectionAndIsCommandableByMenu();

    protected override bool InnerShouldStoreState => true;

    protected override bool AllowDrop => true;

    /// <summary>
    /// Expands nodes without a parent and the direct children of the root.
    /// </summary>
    protected override bool ShouldAutoExpand(TreeViewNode<AbstractObject> node)
    {
      return node.Parent == null || RootNodes.Contains(node.Parent);
    }

    /// <summary>
    /// Every object maps to the node as its root.
    /// </summary>
    protected override AbstractObject GetRoot(AbstractObject obj)
    {
      return this.jsNode;
    }

    protected override string GetNodeTypeDescription(TreeViewNode<AbstractObject> node)
    {
      return this.GetAbstractObjectFromNode(node).GetObjectKindDescription();
    }

    /// <summary>
    /// Error and warning markers are suppressed on the root node only.
    /// </summary>
    protected override bool ShowErrorsAndWarnings(AbstractObject obj)
    {
      return obj != this.jsNode;
    }

    protected override bool IsShownInTree(AbstractObject obj, AbstractObjectKind kind)
    {
      return this.allowedTypesToClient.Any(type => kind.GetType().IsTypeOrDescendantOf(type));
    }

    protected override bool InnerMayContainObjectsShownInTree(AbstractObject parent, CollectionMetadata collection,
      bool parentIsOutsideNormalFolder, string parentFolderName)
    {
      return this.allowedTypesToClient.Any(type => collection.ElementKindType.IsTypeOrDescendantOf(type));
    }

    /// <summary>
    /// Inside a folder named ClientActionsFolderName, objects whose kind is exactly the
    /// ClientScreenActionFlow instance are hidden. Descendant kinds are not checked here.
    /// </summary>
    protected override bool InnerIsShownInTree(AbstractObject obj, string folderName, bool parentIsOutsideNormalFolder)
    {
      if (folderName == Resources.ClientActionsFolderName && obj.AbstractObjectKind == ClientScreenActionFlow.Kind.Instance)
        return false;

      return base.InnerIsShownInTree(obj, folderName, parentIsOutsideNormalFolder);
    }

    protected override IEnumerable<TreeFolder<AbstractObject>> GetFolderChildren(TreeViewNode<AbstractObject> parentNode, bool sort)
    {
      var parentObject = parentNode.Object;
      var jsNode = this.jsNode;

      if (parentObject == jsNode)
      {
        IEnumerable<AbstractObjectFolder> specialFolderChildren = Enumerable.Empty<AbstractObjectFolder>();

        // The client actions folder is added only when the node has an ancestor implementing
        // INodeWithScreenActions.
        if (parentNode.Object.FindParent<INodeWithScreenActions>() != null)
        {
          specialFolderChildren = specialFolderChildren.Concat(new[]
          {
            new AbstractObjectFolder(Resources.ClientActionsFolderName,
              AbstractWebInteractiveContentNode.ClientActionsCollectionMetadata.ToEnumerable<CollectionMetadata>(),
              jsNode)
          });
        }

        // During a merge, the root gets only its base children, so neither fake folder is added.
        if (!MergeContext.IsNone())
          return base.GetFolderChildren(parentNode, sort);

        specialFolderChildren = specialFolderChildren.Concat(new[]
        {
            new AbstractObjectFolder(Resources.ServiceStudioFolderName,
              ESpace.ClientActionFlowsCollectionMetadata.ToEnumerable<CollectionMetadata>()
              .Concat(ESpace.FoldersCollectionMetadata).Concat(ESpace.ReferencesCollectionMetadata).Concat(ESpace.SystemActionsCollectionMetadata),
              jsNode)
        });

        return base.GetFolderChildren(parentNode, sort).Concat(specialFolderChildren);
      }

      return base.GetFolderChildren(parentNode, sort);
    }

    /// <summary>
    /// Both folders added in GetFolderChildren count as fake, matched by name.
    /// </summary>
    protected override bool IsFakeFolder(TreeViewNode<AbstractObject> node)
    {
      return node.Folder != null && node.Folder.Name.IsOneOf(Resources.ClientActionsFolderName, Resources.ServiceStudioFolderName);
    }

    bool SupportsMultipleSelectionAndIsCommandableByMenu()
    {
      return SupportsMultipleSelectionAndIsCommandableByMenu(CommandTarget);
    }

    /// <summary>
    /// This check is recursive: a multiple selection qualifies only when every target does, and an
    /// empty one passes through All. For example, a JSInputParameter selected together with a
    /// client action flow gives false.
    /// </summary>
    bool SupportsMultipleSelectionAndIsCommandableByMenu(ICommandTarget target)
    {
      switch (target)
      {
        case MultipleSelectionCommandTarget selectionTarget:
          return selectionTarget.Targets.All(SupportsMultipleSelectionAndIsCommandableByMenu);
        case IFolder folderWrapper when folderWrapper.Name == Resources.ClientActionsFolderName:
          return true;
        case JSInputParameter _:
        case JSOutputParameter _:
          return true;
        default:
          return false;
      }
    }
  }
}
