/*
 * Presents the debugger's threads pane as a tree of concurrent users, threads and stack frames
 * whose roots come from a supplied delegate. On each refresh the roots are read again and handed
 * to the base tree editor, which then calls the overrides here for parents, children, names,
 * icons, tooltips and root validity. The icon and tooltip come from one dispatch on the element
 * type, so GetIcon and GetToolTip each run the same computation and keep one of its two outputs.
 * Drag, drop and folders are switched off, and only top-level nodes auto-expand.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using BridaNia.RuntimeCommon;
using BridaNia.RuntimeCommon.ObfuscationProperties;
using ServiceStudio.Hashes;
using ServiceStudio.Model;
using ServiceStudio.Presenter.Debugger;
using ServiceStudio.View;
using ServiceStudio.View.Debugger;


namespace ServiceStudio.Presenter;

public sealed class ThreadTreePresenter : AbstractTreeEditorPresenter<IThreadTreeElement>, IThreadTreePresenter
{
    private static readonly Icon RunningUnknownThreadIcon = "Debugger_RunningThread".ToIcon();
    private static readonly Icon RunningThreadIcon = "Debugger_RunningThread".ToIcon();
    private static readonly Icon ConcurrentUserIcon = "ConcurrentUser".ToIcon();
    private static readonly string NotActiveStackFrameIconOverlay = "Debugger_NotActiveStackFrame";
    private static readonly string ModifiedStackFrameIconOverlay = "Debugger_ModifiedStackFrame";
    /// <summary>
    /// Called on every refresh and again whenever a thread's active state is computed, so it should
    /// return the current roots each time.
    /// </summary>
    private readonly Func<IEnumerable<IThreadTreeElement>> rootsGetter;

    private const string ActiveRequestTooltip = "This is the active request";
    private const string NotActiveRequestTooltip = "This is not the active request. Double-click it to make the active request";
    private const string ElementKindName = "element";
    private const string PersonalAreaName = "your Personal Area";
    private const string PublicAreaName = "the Public Area";
    private const string RunActionName = "Run";
    private const string PublishActionName = "1CP";
    private const string UpdateItInAreaFormat = "\nYou should '{0}' again to update it in {1}";
    private const string DifferentVersionFormat = "The server has a different version of this {0}.{1}";
    private const string FromOtherESpaceFormat = "This {0} is from the '{1}' eSpace";
    private const string UpdateAreaFormat = "\nYou should '{0}' again to update {1}";
    private const string NotInESpaceFormat = "This {0} doesn't exist in the eSpace. {1}";


    /// <summary>
    /// The roots delegate is only stored here and is not called until the first refresh.
    /// </summary>
    public ThreadTreePresenter(
        string                                id,
        IPresenter                            parentPresenter,
        ITreeView                             view,
        Func<IEnumerable<IThreadTreeElement>> rootsGetter)
        : base(
            id,
            parentPresenter,
            MergeContext.None,
            view,
            TreeType.ST_THREADS,
            false,
            true,
            true,
            string.Empty,
            false,
            string.Empty,
            string.Empty)
    {
        this.rootsGetter = rootsGetter;
    }

    protected override bool AllowDrag => false;

    protected override bool AllowDrop => false;

    override protected void InnerRefreshView()
    {
        // The roots are copied into an array and added before the base refresh runs, so the
        // rebuilt tree reflects the roots as they are now.
        AddRoots(rootsGetter().ToArray());
        base.InnerRefreshView();
    }

    [DoNotObfuscate]
    public bool ElementIsReadOnly(IThreadTreeElement obj) => IsReadOnly(obj);

    /// <summary>
    /// Concurrent users get a fixed icon and a null tooltip, and any element type without a case
    /// here throws, so a new kind of element must be added before it can be drawn.
    /// </summary>
    private void GetIconAndTooltip(
        IThreadTreeElement element,
        out Icon           icon,
        out string         tooltipDescription)
    {
        switch (element)
        {
            case ExtendedThreadData threadData:
                GetThreadElementIconAndTooltip(threadData, out icon, out tooltipDescription);
                break;
            case ExtendedStackElement stackElement:
                GetStackFrameElementIconAndTooltip(stackElement, out icon, out tooltipDescription);
                break;
            case ConcurrentUser:
                icon = ConcurrentUserIcon;
                tooltipDescription = null;
                break;
            default:
                throw new InvalidOperationException("Unrecognized thread tree element type.");
        }
    }

    private void GetThreadElementIconAndTooltip(
        ExtendedThreadData threadData,
        out Icon           icon,
        out string         tooltipDescription)
    {
        var aggregatorPresenter = Aggregator;
        DebugExtensions.MustBe(threadData.Aggregator, aggregatorPresenter);
        var isFromConcurrentUser = threadData.IsFromConcurrentUser();
        // A concurrent user's thread skips the active check and gets an empty tooltip rather than
        // null, so GetToolTip shows nothing instead of falling back to the base tooltip.
        if (isFromConcurrentUser)
        {
            icon = RunningUnknownThreadIcon;
            tooltipDescription = string.Empty;
            return;
        }

        // Because && binds tighter than ||, a thread is active if it is queued for removal and is
        // the only root, or if the pane's active stack frame belongs to the same OwnerThreadData;
        // with two roots and no active frame, it is not active.
        var isActive = threadData.QueuedForRemove && this.rootsGetter().IsSingle() ||
            ((IDebuggerPanePresenter)ParentPresenter).ActiveStackElement != null &&
            ((IDebuggerPanePresenter)ParentPresenter).ActiveStackElement.Thread.OwnerThreadData.Equals(threadData.OwnerThreadData);
        icon = isActive ? RunningThreadIcon : RunningUnknownThreadIcon;

        tooltipDescription = isActive ? ActiveRequestTooltip : NotActiveRequestTooltip;
    }

    /// <summary>
    /// Resolves the frame's kind name, falling back to "element", and its wording from the thread's
    /// InPTA flag, then ends in one of three cases: the function is found, the eSpace is not found,
    /// or the eSpace is found without the function.
    /// </summary>
    private void GetStackFrameElementIconAndTooltip(
        ExtendedStackElement stackElement,
        out Icon             icon,
        out string           tooltipDescription)
    {
        var ownerStackElement = stackElement.OwnerStackElement;
        var aggregatorPresenter = stackElement.Thread.Aggregator;
        var aggregatorPresenter2 = Aggregator;
        DebugExtensions.MustBe(aggregatorPresenter, aggregatorPresenter2);
        var funcType = GetAbstractObjectKind(ownerStackElement.FunctionType);
        var text = funcType == null ? ElementKindName : funcType.DisplayName;
        // InPTA true picks "your Personal Area" with "Run"; false picks "the Public Area" with
        // "1CP".
        var transient = stackElement.Thread.OwnerThreadData.InPTA;
        var text2 = transient ? PersonalAreaName : PublicAreaName;
        var text3 = transient ? RunActionName : PublishActionName;
        var isFromConcurrentUser = stackElement.Thread.IsFromConcurrentUser();
        var espace = ownerStackElement.FunctionId.TryGetESpace(Aggregator);
        if (espace != null)
        {
            var abstractObject = ownerStackElement.FunctionId.TryGetObject(Aggregator);
            if (abstractObject != null)
            {
                icon = abstractObject.Icon;
                // A differing debug hash marks the frame as modified; with no kind and InPTA true
                // the tooltip reads "The server has a different version of this element." followed
                // by the line "You should 'Run' again to update it in your Personal Area".
                if (abstractObject.GetHash(HashType.DEBUG) != ownerStackElement.FunctionId.DebuggerHash())
                {
                    icon = icon.WithOverlay(ModifiedStackFrameIconOverlay);
                    // Concurrent users get no update hint, so their tooltip stops after the first
                    // sentence.
                    var value = isFromConcurrentUser ? "" : string.Format(UpdateItInAreaFormat, text3, text2);
                    tooltipDescription = string.Format(DifferentVersionFormat, text, value);
                }
                else
                {
                    // Null makes GetToolTip fall back to the base tooltip for an unchanged frame.
                    tooltipDescription = null;
                }

                return;
            }
        }

        // Without a resolved kind, the icon is built from the not-active overlay name itself.
        icon = funcType != null ? funcType.Icon : NotActiveStackFrameIconOverlay.ToIcon();
        if (espace == null)
        {
            // The eSpace is not loaded: the tooltip names the frame's own eSpace, and no overlay
            // is added; IsReadOnly treats this same case as read-only.
            tooltipDescription = string.Format(FromOtherESpaceFormat, text, ownerStackElement.ESpaceName);
            return;
        }

        var value2 = isFromConcurrentUser ? "" : string.Format(UpdateAreaFormat, text3, text2);
        tooltipDescription = string.Format(NotInESpaceFormat, text, value2);

        // The not-active overlay is added only when the eSpace is loaded but the function is not
        // in it.
        icon = icon.WithOverlay(NotActiveStackFrameIconOverlay);
    }

    /// <summary>
    /// An empty tag returns null without a lookup, and any exception from WithTagName also yields
    /// null, so an unknown tag falls back to the "element" name and the default icon instead of
    /// failing while drawing.
    /// </summary>
    [DebuggerNonUserCode]
    private static AbstractObjectKind? GetAbstractObjectKind(
        string tagName)
    {
        try
        {
            return tagName.IsEmpty() ? null : AbstractObjectKind.WithTagName(tagName);
        }
        catch
        {
            return null;
        }
    }

    protected override bool ShouldAutoExpand(TreeViewNode<IThreadTreeElement> node)
    {
        // Only nodes with no parent expand on their own; threads and frames below them stay
        // collapsed.
        return node.Parent == null;
    }

    /// <summary>
    /// Only stack frames whose function's eSpace cannot be resolved are read-only; threads and
    /// concurrent users never are.
    /// </summary>
    protected override bool IsReadOnly(IThreadTreeElement obj)
    {
        return obj is ExtendedStackElement stackElement &&
               stackElement.OwnerStackElement.FunctionId.TryGetESpace(stackElement.Thread.Aggregator) == null;
    }

    protected override string GetDisplayName(IThreadTreeElement obj)
    {
        return obj.DisplayName;
    }

    /// <summary>
    /// Follows Parent links to the top; an element with no parent is its own root.
    /// </summary>
    protected override IThreadTreeElement GetRoot(IThreadTreeElement obj)
    {
        while (obj.Parent != null)
        {
            obj = obj.Parent;
        }

        return obj;
    }

    protected override TreeFolder<IThreadTreeElement> GetFolder(IThreadTreeElement obj)
    {
        // No element is placed in a folder, and GetFolderChildren returns none, so the tree holds
        // only elements.
        return null;
    }

    protected override IEnumerable<IThreadTreeElement> GetChildren(TreeViewNode<IThreadTreeElement> parentNode, bool sort)
    {
        return parentNode.Object.Children;
    }

    protected override IEnumerable<TreeFolder<IThreadTreeElement>> GetFolderChildren(TreeViewNode<IThreadTreeElement> parentNode, bool sort)
    {
        return [];
    }

    protected override Icon GetIcon(IThreadTreeElement obj)
    {
        GetIconAndTooltip(obj, out var result, out _);
        return result;
    }

    protected override string GetToolTip(TreeViewNode<IThreadTreeElement> node)
    {
        GetIconAndTooltip(node.Object, out _, out var result);
        // Only a null tooltip falls back to the base one; an empty string is shown as is.
        return result ?? base.GetToolTip(node);
    }

    protected override string GetNodeTypeDescription(TreeViewNode<IThreadTreeElement> node)
    {
        return node.Kind;
    }

    protected override IThreadTreeElement GetParent(IThreadTreeElement obj)
    {
        return obj.Parent;
    }

    protected override bool IsShownInTree(IThreadTreeElement obj, string folderName)
    {
        return true;
    }

    public override InteractionType ContextMenuInteractionType => InteractionType.ThreadTreeContextMenu;

    protected override bool RootNodeIsValid(TreeViewNode<IThreadTreeElement> node)
    {
        // A root stays valid while its concurrent user is still listed for this aggregator, or
        // while its thread (a frame's own thread) is still concurrent or paused; any other object
        // type is invalid.
        return node.Object is ConcurrentUser concurrentUser ? DebuggerManager.GetConcurrentUsers(Aggregator).Contains(concurrentUser) :
            node.Object is ExtendedStackElement extendedStackElement ? DebuggerManager.IsConcurrentOrPausedThread(extendedStackElement.Thread) :
            node.Object is ExtendedThreadData threadData && DebuggerManager.IsConcurrentOrPausedThread(threadData);
    }

    public override bool IsShown(AbstractObject obj)
    {
        // No AbstractObject is ever reported as shown in this tree.
        return false;
    }
}
