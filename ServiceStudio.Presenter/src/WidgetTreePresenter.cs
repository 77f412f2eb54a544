/*
 * Presents the widgets of the object being edited as a tree with exactly one root folder. Icons,
 * interaction types, display checks and drop validation are delegated to the editor presenter and
 * drop target validator passed in. The root WidgetOwnerFolder is added at construction. Child
 * nodes come from each WidgetViewInfo's own children, and change detection uses the widgets' view
 * and preview generations. Labels come from the virtual GetWidgetText, which subclasses override,
 * and then have their multi-line markers rewritten. Decoration adds an error state to each widget
 * node, and drag and drop is allowed only outside read-only mode.
 */
using ServiceStudio.Model.HtmlModel;
using BridaNia.Model.Implementation;
using ServiceStudio.CrashAPI;
using ServiceStudio.Model;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.Presenter;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Common;
using ServiceStudio.Merge;
using ServiceStudio.Properties;
using ServiceStudio.View;
using BridaNia.RuntimeCommon;

using static ServiceStudio.Model.HtmlModel.IHtmlContextProvider;

class WidgetTreePresenter : AbstractTreeEditorPresenter<WidgetViewInfo>, IPresenter, IWidgetTreeEditorPresenter
{
    private const string MultiLineNodeSeparator = "↵";

    private readonly IEditorWithSelectionPresenter                               _editorPresenter;
    private readonly IDropTargetValidator                                        _dropTargetValidator;
    private readonly IWidgetErrorStateProvider                                   _errorStateProvider;

    public WidgetTreePresenter(string id, IEditorWithSelectionPresenter editorPresenter, IDropTargetValidator dropTargetValidator, MergeContext mergeContext, WidgetOwnerFolder contentProvider, ITreeView view, IWidgetErrorStateProvider errorStateProvider)
            : base(id, editorPresenter.AsPresenter(), mergeContext, view, TreeType.Multi, mergeContext.IsNone(), false, true, null, true, nameof(WidgetTreePresenter), string.Empty, null, null, 0)
    {
        _editorPresenter         = editorPresenter;
        _dropTargetValidator     = dropTargetValidator;
        _errorStateProvider      = errorStateProvider;

        // Exactly one root is required: GetChildren and InnerRefreshView call Single(), which
        // throws when there are no roots or more than one.
        AddRoots(contentProvider.ToEnumerable());
    }

    protected override bool IsAwareOfMouseMotionEvents => true;

    protected override bool ShouldAutoExpand(TreeViewNode<WidgetViewInfo> node)
    {
        // Outside a merge, a node auto-expands only if it is its parent's only child, so a node
        // with a sibling stays collapsed. During a merge, and for nodes without a parent, every
        // node auto-expands.
        if (!MergeContext.IsMerge() && node.Parent != null)
        {
            return node.Parent.Children.FirstIfSingleOrDefault() == node;
        }

        return true;
    }

    /// <summary>
    /// Both folder icons show the edited object's icon, since the single folder stands for that
    /// object.
    /// </summary>
    protected override Icon GetIcon(TreeFolder<WidgetViewInfo> folder) => _editorPresenter.ObjectInEdition.Icon;

    protected override Icon GetExpandedIcon(TreeFolder<WidgetViewInfo> folder) => _editorPresenter.ObjectInEdition.Icon;

    protected override Icon GetIcon(WidgetViewInfo viewInfo) => viewInfo.Widget.AsAbstractWidget.Icon;

    public override InteractionType ContextMenuInteractionType => ((IPresenterWithContextMenuInteraction)_editorPresenter).ContextMenuInteractionType;

    public override InteractionType ShortcutKeysInteractionType => _editorPresenter.ShortcutKeysInteractionType;

    protected override bool AllowDrag => !ReadOnlyMode;

    protected override bool AllowMultipleDrag => !ReadOnlyMode;

    protected override bool AllowDrop => !ReadOnlyMode;

    protected override bool InnerShouldStoreState => false;

    protected override bool IsShownInTree(WidgetViewInfo viewInfo, string folderName) => true;

    public override bool CanDisplayKind(AbstractObjectKind kind) => _editorPresenter.CanDisplayKind(kind);

    protected override string GetNodeTypeDescription(TreeViewNode<WidgetViewInfo> node) => node.Kind;

    /// <summary>
    /// Non-empty text wins; otherwise the display name is returned whether or not it differs from
    /// the kind's default name.
    /// </summary>
    protected virtual string GetWidgetText(AbstractWidget widget)
    {
        switch (widget)
        {
            case ITextWidget textWidget when !textWidget.Text.IsEmpty():
                return textWidget.Text;
        }

        var displayName = widget.DisplayName;

        if (!displayName.IsEmpty() && displayName != widget.AbstractWidgetKind.GetDisplayName(widget))
        {
            return displayName;
        }

        return displayName;
    }

    /// <summary>
    /// The separator character is removed outright and each newline becomes a "⤶" arrow, so that
    /// "a\nb" shows on one row as "a⤶b".
    /// </summary>
    private static string ReplaceMultiLineWithLandscapeArrows(string displayName) => displayName.Replace(MultiLineNodeSeparator, null).Replace("\n", "⤶");

    protected override string GetDisplayName(WidgetViewInfo viewInfo) => ReplaceMultiLineWithLandscapeArrows(GetWidgetText(viewInfo.Widget.AsAbstractWidget));

    /// <summary>
    /// Folder nodes get no tooltip.
    /// </summary>
    protected override string GetToolTip(TreeViewNode<WidgetViewInfo> node) => node.IsFolder ? null : node.Object.Widget.AsAbstractWidget.GetToolTipForEditor(this, MergeContext.IsNone());

    /// <summary>
    /// No folder or root is derived from a view info, so nesting comes only from GetChildren and
    /// GetParent.
    /// </summary>
    protected override TreeFolder<WidgetViewInfo> GetFolder(WidgetViewInfo viewInfo) => null;

    protected override WidgetViewInfo GetRoot(WidgetViewInfo viewInfo) => null;

    protected override string GetRootFolderName(WidgetViewInfo viewInfo) => _editorPresenter.ObjectInEdition.DisplayName;

    protected override IEnumerable<TreeFolder<WidgetViewInfo>> GetFolderChildren(TreeViewNode<WidgetViewInfo> parentNode, bool sort) => Enumerable.Empty<TreeFolder<WidgetViewInfo>>();

    /// <summary>
    /// A widget node lists its view info's children, while the folder node asks the single root
    /// WidgetOwnerFolder.
    /// </summary>
    protected override IEnumerable<WidgetViewInfo> GetChildren(TreeViewNode<WidgetViewInfo> parentNode, bool sort) => !parentNode.IsFolder ? parentNode.Object.GetChildren() : RootFolders.Cast<WidgetOwnerFolder>().Single().GetChildViews();

    protected override WidgetViewInfo GetParent(WidgetViewInfo viewInfo) => viewInfo.GetParent();

    protected override bool RootNodeIsValid(TreeViewNode<WidgetViewInfo> rootNode) => true;

    /// <summary>
    /// A null view info stands for the root folder, so the edited object's generation is used
    /// instead.
    /// </summary>
    protected override long GetGeneration(WidgetViewInfo viewInfo) => viewInfo?.Widget.AsAbstractWidget.ViewGeneration ?? _editorPresenter.ObjectInEdition.ViewGeneration;

    /// <summary>
    /// The edited object is cast to IContentObject here, so it must implement that interface
    /// whenever the root's generation is read.
    /// </summary>
    protected override long GetChildCollectionsGeneration(WidgetViewInfo viewInfo) => viewInfo?.Widget.AsAbstractWidget.ChildrenPreviewGeneration ?? ((IContentObject)_editorPresenter.ObjectInEdition).ChildrenPreviewGeneration;

    protected override void InnerRefreshView()
    {
        base.InnerRefreshView();

        // expand single root node
        var node = RootNodes.Single();

        // Expand single node at all times and not only at the beginning
        if (node.HasChildren)
        {
            node.IsExpanded = true;
        }
    }

    /// <summary>
    /// The folder node is never a drop target, before, after or inside.
    /// </summary>
    protected override bool IsDropBeforeOrAfterPossible(DragInfo objectBeingDragged, AllowedDropTypes allowedDropTypes, TreeViewNode<WidgetViewInfo> node) => !node.IsFolder && _dropTargetValidator.IsDropBeforeOrAfterPossible(objectBeingDragged, allowedDropTypes, node.Object);

    protected override bool IsDropInsidePossible(DragInfo objectBeingDragged, AllowedDropTypes allowedDropTypes, TreeViewNode<WidgetViewInfo> node) => !node.IsFolder && _dropTargetValidator.IsDropInsidePossible(objectBeingDragged, allowedDropTypes, node.Object);

    public override bool IsShown(AbstractObject obj) => false;

    public override AbstractObject                   ObjectInEdition  => _editorPresenter.ObjectInEdition;
    public override ISelectionOrdering               SelectionOrdering => ((IPresenterWithSelectionOrdering)_editorPresenter).SelectionOrdering;

    protected override void Decorate(TreeViewNode<WidgetViewInfo> node)
    {
        base.Decorate(node);

        if(node.IsFolder)
        {
            return;
        }

        // The provider's WidgetErrorState is mapped back to the tree's ErrorState by
        // GetErrorState.
        node.ErrorState = GetErrorState(_errorStateProvider.GetWidgetErrorState(node.Object.Widget.AsAbstractWidget));
    }

    bool IPresenter.IsRoot(AbstractObject obj) => obj is IWidgetOwner;

    public override void OnAfterDragDrop() => _dropTargetValidator.ShowWidgetTree();

    protected override void CloseChildPresenter(string childPresenterId)
    {
    }

    /// <summary>
    /// Setting Selection lets callers select the nodes for the given widgets.
    /// </summary>
    public void SetWidgets(IEnumerable<WidgetViewInfo> viewInfos) => Selection = viewInfos;

    protected override (TreeViewNode<WidgetViewInfo> newTarget, DragDropDecoration newDecoration) GetNewDropTargetNodeAndDecoration(DragDropDecoration dragDropDecoration, TreeViewNode<WidgetViewInfo> treeViewNode)
    {
        // Dropping as a child onto a node that already has children is redirected to that node's
        // last child with the InsertAsParent decoration, after expanding the node so the target is
        // visible.
        if (dragDropDecoration == DragDropDecoration.InsertAsChild)
        {
            if (treeViewNode.HasChildren)
            {
                treeViewNode.IsExpanded = true;

                return (treeViewNode.Children.Last(), DragDropDecoration.InsertAsParent);
            }
        }

        return base.GetNewDropTargetNodeAndDecoration(dragDropDecoration, treeViewNode);
    }

    /// <summary>
    /// None and any other value become Ok.
    /// </summary>
    private static ErrorState GetErrorState(WidgetErrorState widgetErrorState) => widgetErrorState switch
        {
                WidgetErrorState.Warning => ErrorState.Warning,
                WidgetErrorState.Error => ErrorState.Error,
                _ => ErrorState.Ok
        };
}
