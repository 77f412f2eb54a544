/*
 * Builds the main window caption and the toolbar and menu items for an aggregator presenter, and
 * runs undo and redo. CaptionUpdater and MainMenuManager use the same gate on the presenter's
 * changeNotifier: while it is suspended, or an update of the same kind is already pending, they
 * only record the pending option and return. MainMenuManager merges editor and presenter
 * interactions with the undo and redo entries from the presenter's undoRedoHandler.
 * EnumerationScope remembers commands that ran longer than its merge window and sends any later
 * undo or redo of them through the very slow operation path. Dispose must be called to drop its
 * subscription to the static UndoManager event.
 */
using Avalonia.Controls;
using ServiceStudio.Common;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using System.Collections.Concurrent;
using ServiceStudio.Model;
using ServiceStudio.ServerCommunications;
using ServiceStudio.Undo;
using BridaNia.ObjectKeys;
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Telemetry;
using BridaNia.ServiceStudio.ShortcutKeys;
using Condition = System.Func<bool>;
using BridaNia.MetaModel;
using IEditorPresenter = ServiceStudio.Presenter.AbstractEditorPresenter;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common.Observability;
using ServiceStudio.View;

namespace ServiceStudio.Presenter
{
    using PluginAPI.Model;

    public partial class AggregatorPresenter : AbstractPresenter, IAggregatorPresenterWithPublishSupport, ICustomTelemetryProvider
    {
        #region Caption

        private partial class CaptionUpdater
        {
            /// <summary>
            /// Rebuilds the caption, icon and status bar info. showAsModified reaches ResolveIcon
            /// only when a loaded eSpace is active; the pending-caption branch passes null.
            /// </summary>
            public void RefreshView2(bool? showAsModified = null)
            {
                // Deferral gate: if updates are suspended or a caption refresh is already pending,
                // it only records the Caption option and returns without touching the view.
                if (presenter.changeNotifier.HasLoadOption(ActionMode.Suspended) || presenter.changeNotifier.HasLoadOption(ActionMode.Caption))
                {
                    presenter.changeNotifier.SetLoadOption(ActionMode.Caption);
                    return;
                }
                presenter.changeNotifier.CanLoadWithOption(ActionMode.Caption);

                // With a loaded eSpace, the caption is built from the model. Otherwise the text
                // stored by SetPendingCaption is shown, if there is any.
                if (presenter.ActiveESpace?.IsLoaded == true)
                {
                    // Clears the pending caption so that, once the eSpace is unloaded, a stale
                    // pending text does not reappear.
                    iconName = null;
                    var header = presenter.contextState;

                    // Example: DisplayName "Orders" with owner application "Shop" gives "Orders"
                    // plus "Shop" wrapped in the bracket messages. PTA_TEXT is appended only when
                    // the header uses PTA and PTA versioning is enabled.
                    var caption = presenter.ActiveESpace.DisplayName +
                                  (BridaNia.RuntimeCommon.StringUtils.IsEmpty(header.OwnerApplicationName)
                                      ? string.Empty
                                      : Messages.DIALOG_BRACKET_OPEN_ALL + header.OwnerApplicationName + Messages.DIALOG_BRACKET_CLOSE_ALL)
                                  + (header.IsUsingPTA && presenter.IsPTAVersioningEnabled() ? Messages.PTA_TEXT : "");

                    // The modified marker is prefixed after the rest is built, so it always leads
                    // the caption.
                    caption = (presenter.ActiveESpace.WasModifiedSinceLastSave ? Messages.MODIFIED_FOR_CAPTION_NEW : string.Empty) + caption;

                    // Only in debug mode, and only when a user name is known, the user name is
                    // appended between the two accessibility messages.
                    if (Runtime.Instance.DebugMode && !presenter.CurrentUserName.IsNullOrEmpty())
                    {
                        caption += Messages.ACCESSIBILITY__AT_CAPTION + presenter.CurrentUserName + Messages.ACCESSIBILITY_ERROR__AT_CAPTION;
                    }

                    presenter.View.Caption = caption;
                    presenter.View.Icon = ResolveIcon(showAsModified);
                }
                else if (!BridaNia.RuntimeCommon.StringUtils.IsEmpty(iconName))
                {
                    // The pending text is shown as the caption, and the icon is resolved without a
                    // modified override.
                    presenter.View.Caption = iconName;
                    presenter.View.Icon = ResolveIcon(null);
                }

                // The status bar gets two save statuses, from GetESpaceSaveStatus with false and
                // with true. This runs whether or not the caption itself was rebuilt above.
                if (presenter.ActiveESpace is { IsLoaded: true })
                {
                    presenter.statusBarPresenter.SetESpaceInfo(
                        AggregatorPresenterExtensions.GetESpaceSaveStatus(presenter, presenter.ActiveESpace, false),
                        AggregatorPresenterExtensions.GetESpaceSaveStatus(presenter, presenter.ActiveESpace, true));
                }
            }

            /// <summary>
            /// Stores a caption to show while no loaded eSpace is active, then refreshes right
            /// away. That refresh may itself be deferred by the gate.
            /// </summary>
            public void SetPendingCaption(string caption)
            {
                iconName = caption;
                RefreshView2();
            }
        }

        #endregion // Caption

        #region Toolbar Items

        private class MainMenuManager
        {
            private readonly AggregatorPresenter presenter;

            public MainMenuManager(AggregatorPresenter presenter)
            {
                this.presenter = presenter;
            }

            public InteractionType InteractionKind
            {
                get
                {
                    return (InteractionType)297237575406454752L;
                }
            }

            /// <summary>
            /// Lazily concatenates, in this order: the active editor's menu interactions, the
            /// presenter's own, undo entries, redo entries, and then navigation entries when
            /// several editors are present.
            /// </summary>
            public IEnumerable<InteractionItem> GetInteractionItems()
            {
                var editor = presenter.ActiveEditor;
                // Without an active editor, or when the editor yields null, the editor part
                // becomes an empty sequence, so the concatenation below never starts from null.
                IEnumerable<InteractionItem> items = (editor != null
                    ? CommandExtensions.ApplicableInteractions(editor, presenter.ActiveCommandTarget, InteractionType.Menu, false)
                    : null) ?? Enumerable.Empty<InteractionItem>();

                items = items
                    .Concat(CommandExtensions.ApplicableInteractions(presenter, presenter, InteractionType.Menu, false))
                    .Concat(presenter.undoRedoHandler.GetUndoItems())
                    .Concat(presenter.undoRedoHandler.GetRedoItems());

                if (presenter.multipleEditorsPresenter != null)
                {
                    items = items.Concat(presenter.multipleEditorsPresenter.GetNavigationEntries());
                }

                return items;
            }

            /// <summary>
            /// Pushes the combined interactions, passed through InOrder, to the top pane's toolbar.
            /// The same gate as the caption applies, using the Toolbar option.
            /// </summary>
            public void UpdateToolbar()
            {
                if (presenter.changeNotifier.HasLoadOption(ActionMode.Suspended) || presenter.changeNotifier.HasLoadOption(ActionMode.Toolbar))
                {
                    presenter.changeNotifier.SetLoadOption(ActionMode.Toolbar);
                    return;
                }
                presenter.changeNotifier.CanLoadWithOption(ActionMode.Toolbar);

                presenter.topPanePresenter.SetToolbarItems(GetInteractionItems().InOrder());
            }

            /// <summary>
            /// The server toolbar is not gated by changeNotifier; it is set directly from the
            /// presenter's shortcut interactions.
            /// </summary>
            public void UpdateServerToolbar()
            {
                presenter.topPanePresenter.SetServerToolbarItems(presenter.GetShortcutInteractions().InOrder());
            }
        }

        #endregion // Toolbar Items

        #region Undo class

        private partial class EnumerationScope : IDisposable
        {
            #region Consts

            /// <summary>
            /// Maximum number of undo or redo steps listed in a dropdown. Older steps are
            /// summarized in one disabled footer item.
            /// </summary>
            private const int UndoHistoryLimit = 20;
            private const string UndoLabel = "Undo", RedoLabel = "Redo";

            #endregion // Consts

            #region Attributes
            private readonly AggregatorPresenter presenter;
            private readonly IDisposable undoSubscription;
            /// <summary>
            /// Shared counter handed by reference to TryRunExclusive on every undo request.
            /// </summary>
            private int pendingCount;
            /// <summary>
            /// Commands whose execution took longer than this are remembered in recentCommandIds.
            /// </summary>
            private readonly TimeSpan MergeWindow = TimeSpan.FromSeconds(10);

            /// <summary>
            /// Ids of commands that, when undone or redone, use the very slow operation path with a
            /// progress text. The list is created with 100.
            /// </summary>
            private readonly MRUList<Guid> recentCommandIds = new MRUList<Guid>(100);

            #endregion // Attributes

            #region Constructors

            /// <summary>
            /// Subscribes to the static CommandComplete event and to the merge-undo command. Both
            /// subscriptions are released in Dispose.
            /// </summary>
            public EnumerationScope(AggregatorPresenter presenter)
            {
                this.presenter = presenter;
                // The event is static and shared across presenters, so the handler filters by
                // presenter id.
                UndoManager.CommandComplete += OnUndoCommandComplete;
                // The callback asks the user to confirm a merge undo. Only a confirmation sets
                // HasMergeUndo, and the answer is returned to UndoManager.
                undoSubscription = UndoManager.SubscribeToUndoCommand(presenter, Messages.MERGE_UNDO_COMMAND,
                    () =>
                    {
                        bool confirmed = MergeUndoWarning.AbstractMergeUndoWarningProvider.Instance.PromptUserToConfirmMergeUndo(presenter);
                        if (confirmed)
                        {
                            presenter.HasMergeUndo = true;
                        }
                        return confirmed;
                    });
            }

            #endregion // Constructors

            /// <summary>
            /// Yields exactly one undo item and one redo item. The descriptions are read only when
            /// the iterator is enumerated, so they reflect the undo stack at that moment.
            /// </summary>
            public IEnumerable<InteractionItem> GetOrderedItems(InteractionItemOrder undoOrder, InteractionItemOrder redoOrder, InteractionType interactionType)
            {
                var undoDescription = UndoManager.GetUndoDescription(presenter);
                var canUndo = !BridaNia.RuntimeCommon.StringUtils.IsEmpty(undoDescription);
                // The item is enabled only when an undo description exists. The text then appends
                // the separator and the description with accelerators removed.
                yield return new InteractionItem(interactionType, StringResources.LookupString(20483))
                {
                    Icon = StringResources.LookupString(20486).ToIcon(),
                    Action = UndoFromToolbar,
                    ShortcutKey = ShortcutKeysMappings.Current.UndoShortcutKey,
                    Order = undoOrder,
                    Text = StringResources.LookupString(20542) + (canUndo ? StringResources.LookupString(20528) + undoDescription.WithoutAccelerators() : ""),
                    IsEnabled = canUndo
                };

                var redoDescription = UndoManager.GetRedoDescription(presenter);
                var canRedo = !BridaNia.RuntimeCommon.StringUtils.IsEmpty(redoDescription);
                yield return new InteractionItem(interactionType, StringResources.LookupString(20534))
                {
                    Icon = StringResources.LookupString(20553).ToIcon(),
                    Action = RedoFromToolbar,
                    ShortcutKey = ShortcutKeysMappings.Current.RedoShortcutKey,
                    Order = redoOrder,
                    Text = StringResources.LookupString(20577) + (canRedo ? StringResources.LookupString(20528) + redoDescription.WithoutAccelerators() : ""),
                    IsEnabled = canRedo
                };
            }

            /// <summary>
            /// Snapshots the undo descriptions into an array and builds dropdown entries that call
            /// UndoTo with the chosen depth.
            /// </summary>
            public IEnumerable<InteractionItem> GetUndoItems()
            {
                return CreateUndoRedoItems(
                    UndoManager.GetUndoDescriptions(presenter).ToArray(), CommandsOrder.ToolBarUndo,
                    Messages.UNDO, Messages.UNDO.ToIcon(),
                    ShortcutKeysMappings.Current.UndoShortcutKey,
                    UndoTo
                );
            }

            public IEnumerable<InteractionItem> GetRedoItems()
            {
                return CreateUndoRedoItems(
                    UndoManager.GetRedoDescriptions(presenter).ToArray(), CommandsOrder.ToolBarRedo,
                    Messages.REDO, Messages.REDO.ToIcon(),
                    ShortcutKeysMappings.Current.RedoShortcutKey,
                    RedoTo
                );
            }

            /// <summary>
            /// Does nothing when UndoManager reports that nothing can be undone. Otherwise
            /// PerformUndo runs through TryRunExclusive, labelled with UndoLabel.
            /// </summary>
            public void TryUndo(int count, bool ignoreMergeableFlag = false)
            {
                if (!UndoManager.CanUndo(presenter, true))
                {
                    return;
                }

                PresenterExtensions.TryRunExclusive(ref pendingCount, () => PerformUndo(count, ignoreMergeableFlag), UndoLabel);
            }

            /// <summary>
            /// Redo runs directly, without TryRunExclusive; count is the number of steps to redo.
            /// </summary>
            public void TryRedo(int count)
            {
                DebugExtensions.MustBeTrue(UndoManager.CanRedo(presenter));
                // Notified before the redo starts, as PerformUndo does before undoing.
                Command.CallBeforeCommandStart();
                if (!UndoManager.CanRedo(presenter))
                {
                    return;
                }

                // If any command about to be redone ran longer than the merge window, or was
                // remembered explicitly, the very slow path with a progress bar text is used.
                // Otherwise the plain slow operation is used.
                if (UndoManager.GetIdOfCommandsToRedo(presenter, count).Any(g => recentCommandIds.Contains(g)))
                {
                    Runtime.Instance.DoVerySlowOperation(presenter, Messages.PROPERTY_TOOLWINDOW_REDO_PROGRESSBAR_TEXT,
                        () => UndoManager.Redo(presenter, count), VerySlowOperationId.Redo);
                }
                else
                {
                    Runtime.Instance.DoSlowOperation(presenter, () => UndoManager.Redo(presenter, count));
                }

                // Redo reports the same Undone change type as undo.
                presenter.OnEnvironmentChanged2(EnvironmentChangeType.Undone);
                // The saved status must be recomputed before the check below, which reads it. A
                // redo can bring the model back to its saved state.
                presenter.OwnerESpace.UpdateSavedStatus();

                // When the model matches the last save again, the concrete presenter reruns its
                // post-load refresh and initialization.
                if (!presenter.OwnerESpace.WasModifiedSinceLastSave)
                {
                    presenter.Concrete().RefreshAfterLoad();
                    presenter.Concrete().CompleteInitialization();
                }
            }

            private void UndoFromToolbar()
            {
                TryUndo(1, false);
            }

            private void RedoFromToolbar()
            {
                TryRedo(1);
            }

            private void UndoTo(int count)
            {
                TryUndo(count, false);
            }

            private void RedoTo(int count)
            {
                TryRedo(count);
            }

            /// <summary>
            /// Mirrors TryRedo's body for undo and passes ignoreMergeableFlag on to
            /// UndoManager.Undo.
            /// </summary>
            private void PerformUndo(int count, bool ignoreMergeableFlag = false)
            {
                Command.CallBeforeCommandStart();
                if (UndoManager.GetIdOfCommandsToUndo(presenter, count).Any(g => recentCommandIds.Contains(g)))
                {
                    Runtime.Instance.DoVerySlowOperation(presenter, Messages.PROPERTY_TOOLWINDOW_UNDO_PROGRESSBAR_TEXT,
                        () => UndoManager.Undo(presenter, count, ignoreMergeableFlag), VerySlowOperationId.Undo);
                }
                else
                {
                    Runtime.Instance.DoSlowOperation(presenter,
                        () => UndoManager.Undo(presenter, count, ignoreMergeableFlag));
                }

                presenter.OnEnvironmentChanged2(EnvironmentChangeType.Undone);
                presenter.OwnerESpace.UpdateSavedStatus();

                if (!presenter.OwnerESpace.WasModifiedSinceLastSave)
                {
                    presenter.Concrete().RefreshAfterLoad();
                    presenter.Concrete().CompleteInitialization();
                }
            }

            /// <summary>
            /// Records a completed command only when it belongs to this presenter, took longer than
            /// MergeWindow, and is not already listed. Example: a 12 s command is added, while one
            /// of exactly 10 s is skipped.
            /// </summary>
            private void OnUndoCommandComplete(string presenterKey, Guid commandId, TimeSpan commandExecutionTime)
            {
                if (presenterKey != presenter.Id)
                {
                    return;
                }

                if (commandExecutionTime <= MergeWindow)
                {
                    return;
                }

                if (recentCommandIds.Contains(commandId))
                {
                    return;
                }

                recentCommandIds.AddFirst(commandId);
            }

            /// <summary>
            /// Outside a command, or without an owner eSpace, nothing is remembered. Otherwise the
            /// current command id is added so that later undo or redo of it takes the very slow
            /// path.
            /// </summary>
            public void RememberCurrentCommand()
            {
                var eSpace = presenter.OwnerESpace;
                if (eSpace == null || !Command.IsInsideCommand(presenter))
                {
                    return;
                }

                recentCommandIds.AddFirst(UndoManager.GetCurrentCommandId(presenter.OwnerESpace));
            }

            /// <summary>
            /// Returns false outside a command or without an owner eSpace. Otherwise it reports
            /// whether the current command id is in recentCommandIds.
            /// </summary>
            public bool IsCurrentCommandRemembered()
            {
                var eSpace = presenter.OwnerESpace;
                if (eSpace == null || !Command.IsInsideCommand(presenter))
                {
                    return false;
                }

                return recentCommandIds.Contains(UndoManager.GetCurrentCommandId(presenter.OwnerESpace));
            }

            /// <summary>
            /// Unsubscribing from the static event stops it from keeping this instance alive and
            /// from calling it after disposal.
            /// </summary>
            public void Dispose()
            {
                undoSubscription?.Dispose();
                UndoManager.CommandComplete -= OnUndoCommandComplete;
            }

            /// <summary>
            /// descriptions is treated as ordered oldest first, so the last element is the next
            /// step, at level 1. The item at level k runs executeAction(k), which undoes or redoes
            /// k steps.
            /// </summary>
            private static IEnumerable<InteractionItem> CreateUndoRedoItems(
                string[] descriptions, InteractionItemOrder order,
                string name, Icon icon, ShortcutKey shortcutKey, Action<int> executeAction)
            {
                // With an empty stack, a single disabled item still defines the combo box parent,
                // so the toolbar control keeps its text, icon and shortcut.
                if (descriptions.Length == 0)
                {
                    yield return new InteractionItem(InteractionType.Menu, name)
                    {
                        IsEnabled = false,
                        Order = order,

                        ParentItemText = name,
                        ParentItemIcon = icon,
                        ParentItemShortcutKey = shortcutKey,
                        ParentItemIsComboBox = true,

                        IsDefaultInsideParent = true,
                        AllowsRepeatedInvocation = true
                    };
                    yield break;
                }

                // The parent text names the most recent step, for example "Undo" plus the last
                // description.
                var parentItemText = name + " " + descriptions[descriptions.Length - 1].WithoutAccelerators();
                // Walks from newest to oldest, at most UndoHistoryLimit items. Example: 25
                // descriptions gives i = 24 down to 5, which is levels 1 to 20; 3 descriptions
                // gives levels 1 to 3.
                for (int i = descriptions.Length - 1, level = 1; i >= Math.Max(0, descriptions.Length - UndoHistoryLimit); i--, level++)
                {
                    // A fresh local for each iteration, so each lambda keeps its own step count.
                    int steps = level; // create a scoped variable for each action (lambda captures)
                    yield return new InteractionItem(InteractionType.Menu, name)
                    {
                        Action = () => executeAction(steps),
                        ShortcutKey = (level == 1) ? shortcutKey : default(ShortcutKey),

                        Order = order,
                        Text = ((level == 1) ? ">" + name + " " : name + " ") + descriptions[i].WithoutAccelerators(),

                        ParentItemText = parentItemText,
                        ParentItemIcon = icon,
                        ParentItemShortcutKey = shortcutKey,
                        ParentItemIsComboBox = true,

                        IsDefaultInsideParent = (steps == 1),
                        AllowsRepeatedInvocation = true
                    };
                }

                // Example: 25 descriptions leaves 5 unlisted, and the disabled footer reports that
                // number together with the lowercased name.
                if (descriptions.Length > UndoHistoryLimit)
                {
                    yield return new InteractionItem(InteractionType.Menu, name)
                    {
                        Order = order,
                        Text = Messages.PROPERTY_TOOLWINDOW_UNDO_PREVIEW_MOST_RECENT + (descriptions.Length - UndoHistoryLimit) + Messages.PROPERTY_TOOLWINDOW_UNDO_PREVIEW_ACTIONS + name.ToLower() + " " + Messages.PROPERTY_TOOLWINDOW_UNDO_STACK,
                        IsEnabled = false,

                        ParentItemText = parentItemText,
                        ParentItemIcon = icon,
                        ParentItemShortcutKey = shortcutKey,
                        ParentItemIsComboBox = true
                    };
                }
            }
        }

        #endregion // Undo class
    }
}
