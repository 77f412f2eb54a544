/*
 * Defines the text editor context-menu commands for scope tree synchronization, auto-complete,
 * commenting and uncommenting lines, and expanding or collapsing everything. Each command follows
 * the same three steps: InnerAppliesTo tests whether a presenter implements the matching editor
 * interface and allows the feature, InnerCanExecute reads a state flag from it, and InnerExecute
 * calls the action and returns null. Synchronize Scope Tree works on the parent presenter; every
 * other command works on the target presenter itself. No method here reads the
 * ITextSelectionCommandTarget argument.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using static ServiceStudio.Model.Nodes;
using ShortcutKeys = BridaNia.ServiceStudio.ShortcutKeys;


namespace ServiceStudio.Presenter.Commands;

public static class TextEditorPresenterCommands
{
    [Command(InteractionType.TextEditorContextMenu, "_Synchronize Scope Tree", ShortcutKey = ShortcutKeys.ShortcutKey.ALT_O, ShortcutGroup = ShortcutGroup.FORMULA_EDITOR, ShortcutPosition = 13, ShortcutDescription = "Navigate to the target element in the Expression Editor")]
    public sealed class SynchronizeScopeTree : AutoRegistryCommand<SynchronizeScopeTree, ITextSelectionCommandTarget>
    {
        protected override bool InnerAppliesTo(ITextSelectionCommandTarget target, IPresenter targetPresenter)
        {
            // The as-cast with null-coalescing makes the command not apply when the parent
            // presenter is missing or does not implement IPresenterWithScopeTree.
            return (targetPresenter.ParentPresenter as IPresenterWithScopeTree)?.AllowsScopeTreeSynchronization ?? (false);
        }

        protected override bool InnerCanExecute(ITextSelectionCommandTarget target, IPresenter targetPresenter)
        {
            // Reads the state flag from the same parent presenter that InnerAppliesTo tested.
            return (targetPresenter.ParentPresenter as IPresenterWithScopeTree).IsScopeTreeSynchronizationEnabledForCurrentState;
        }

        protected override CommandResult InnerExecute(ITextSelectionCommandTarget target, IPresenter targetPresenter)
        {
            (targetPresenter.ParentPresenter as IPresenterWithScopeTree).SynchronizeWithScopeTree();
            return null;
        }
    }

    [Command(InteractionType.TextEditorContextMenu, "Auto Comp_lete", ShortcutDescription = "Auto-complete", ShortcutGroup = ShortcutGroup.EDITOR, ShortcutPosition = 14)]
    public sealed class CompleteWord : AutoRegistryCommand<CompleteWord, ITextSelectionCommandTarget>
    {
        protected override bool InnerAppliesTo(ITextSelectionCommandTarget target, IPresenter targetPresenter)
        {
            // Applies only when the target presenter itself implements IEditorWithAutoComplete and
            // AllowsAutoComplete returns true; a presenter of any other type yields false.
            return (targetPresenter as IEditorWithAutoComplete)?.AllowsAutoComplete() ?? (false);
        }

        protected override bool InnerCanExecute(ITextSelectionCommandTarget target, IPresenter targetPresenter)
        {
            // A hard cast: it throws InvalidCastException if the presenter does not implement
            // IEditorWithAutoComplete, so it expects the InnerAppliesTo test to have passed.
            return ((IEditorWithAutoComplete)targetPresenter).CanAutoComplete;
        }

        protected override CommandResult InnerExecute(ITextSelectionCommandTarget target, IPresenter targetPresenter)
        {
            ((IEditorWithAutoComplete)targetPresenter).AutoComplete();
            return null;
        }

        /// <summary>
        /// Takes the key from the supplied mappings rather than from a fixed key in the attribute,
        /// so the shortcut follows whatever the mappings assign to auto-complete.
        /// </summary>
        public override ShortcutKeys.ShortcutKey GetShortcutKey(ShortcutKeys.ShortcutKeysMappings mappings)
        {
            return mappings.AutoCompleteShortcutKey;
        }
    }

    [Command(InteractionType.TextEditorContextMenu, "Comment", "ServiceStudio.Presenter/Images/CommentLines.ico")]
    public sealed class CommentLines : AutoRegistryCommand<CommentLines, ITextSelectionCommandTarget>
    {
        protected override bool InnerAppliesTo(ITextSelectionCommandTarget target, IPresenter targetPresenter)
        {
            // Comment and Uncomment share this applicability test, so both apply or neither does;
            // only their CanExecute flags differ.
            return (targetPresenter as IEditorWithComments)?.AllowsComments() ?? (false);
        }

        protected override bool InnerCanExecute(ITextSelectionCommandTarget target, IPresenter targetPresenter)
        {
            return ((IEditorWithComments)targetPresenter).CanCommentLines;
        }

        protected override CommandResult InnerExecute(ITextSelectionCommandTarget target, IPresenter targetPresenter)
        {
            ((IEditorWithComments)targetPresenter).CommentLines();
            return null;
        }
    }

    [Command(InteractionType.TextEditorContextMenu, "Uncomment", "ServiceStudio.Presenter/Images/UncommentLines.ico")]
    public sealed class UncommentLines : AutoRegistryCommand<UncommentLines, ITextSelectionCommandTarget>
    {
        protected override bool InnerAppliesTo(ITextSelectionCommandTarget target, IPresenter targetPresenter)
        {
            return (targetPresenter as IEditorWithComments)?.AllowsComments() ?? (false);
        }

        protected override bool InnerCanExecute(ITextSelectionCommandTarget target, IPresenter targetPresenter)
        {
            // Enablement comes from CanUncommentLines, which is read separately from the
            // CanCommentLines flag that CommentLines uses.
            return ((IEditorWithComments)targetPresenter).CanUncommentLines;
        }

        protected override CommandResult InnerExecute(ITextSelectionCommandTarget target, IPresenter targetPresenter)
        {
            ((IEditorWithComments)targetPresenter).UncommentLines();
            return null;
        }
    }

    public sealed class ExpandAll : AutoRegistryCommand<ExpandAll, ITextSelectionCommandTarget>
    {
        protected override bool InnerAppliesTo(ITextSelectionCommandTarget target, IPresenter targetPresenter)
        {
            // Expand All and Collapse All share this test on IEditorWithExpand; each then checks
            // its own Can flag.
            return (targetPresenter as IEditorWithExpand)?.AllowsExpandAndCollapse() ?? (false);
        }

        protected override bool InnerCanExecute(ITextSelectionCommandTarget target, IPresenter targetPresenter)
        {
            return ((IEditorWithExpand)targetPresenter).CanExpandAll;
        }

        protected override CommandResult InnerExecute(ITextSelectionCommandTarget target, IPresenter targetPresenter)
        {
            ((IEditorWithExpand)targetPresenter).ExpandAll();
            return null;
        }
    }

    [Command(InteractionType.TextEditorContextMenu, "Collapse All", IsReadOnly = true)]
    public sealed class CollapseAll : AutoRegistryCommand<CollapseAll, ITextSelectionCommandTarget>
    {
        protected override bool InnerAppliesTo(ITextSelectionCommandTarget target, IPresenter targetPresenter)
        {
            return (targetPresenter as IEditorWithExpand)?.AllowsExpandAndCollapse() ?? (false);
        }

        protected override bool InnerCanExecute(ITextSelectionCommandTarget target, IPresenter targetPresenter)
        {
            // Like every hard cast in these commands, this one expects the presenter type that
            // InnerAppliesTo checked.
            return ((IEditorWithExpand)targetPresenter).CanCollapseAll;
        }

        protected override CommandResult InnerExecute(ITextSelectionCommandTarget target, IPresenter targetPresenter)
        {
            ((IEditorWithExpand)targetPresenter).CollapseAll();
            return null;
        }
    }
}
