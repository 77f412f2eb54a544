/*
 * Manages the standalone and modal editors held by the aggregator's editor manager. It opens them,
 * tracks them in the standaloneEditors and modalEditors collections, and closes them in bulk.
 * ShowModalEditor and DisplayStandaloneEditor2 attach each editor's events to a helper object that
 * handles its removal, and they undo the registration if showing the editor throws.
 * WaitForProgressToEnd force-closes open editors, then cancels progress and polls for up to ten
 * half-second rounds, sending a telemetry event if editors or progress remain. Private helpers
 * refresh the view, menu and tree selection and raise environment-change notifications through the
 * owner.
 */
#region Using Directives

using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.DragDrop;
using ServiceStudio.Presenter.Progress;
using ServiceStudio.ServerCommunications;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.View;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Presenter;
using System;
using System.Linq;
using System.Collections.Generic;
using ServiceStudio.CrashAPI;
using System.Threading;

#endregion

namespace ServiceStudio.Presenter
{
    public partial class AggregatorPresenter : AbstractPresenter, IAggregatorDropTarget, IAggregatorPresenterWithPublishSupport
    {
        internal partial class StandaloneEditorManager : IPropertyEditPresenter
        {
            public void CloseTrackedEditors(bool switchedWorkspace = false)
            {
                // Closing an editor may change standaloneEditors through its Closed handler, so
                // the loop runs over a snapshot instead.
                var activePresentersCopy = standaloneEditors.ToList();

                // A workspace switch closes editors with ForceClose; otherwise each editor gets a
                // normal Close.
                if (switchedWorkspace)
                {
                    activePresentersCopy.Apply(p => p.ForceClose());
                }
                else
                {
                    activePresentersCopy.Apply(p => p.Close());
                }
            }

            public bool WaitForProgressToEnd(bool force = false)
            {
                // Any exception is handled by the silent error wrapper with a looked-up message
                // instead of propagating, and the result comes from WaitForProgressOrReport.
                return ExecutionExtensions.ExecuteWithSilentErrorHandling(
                    Safe.Function<bool>(WaitForProgressOrReport),
                    StringResources.LookupString(23072),
                    ExceptionType.PresentationLayer,
                    null,
                    null);
            }

            private void CloseAllEditors(bool forceClose = false)
            {
                var openEditorsCopy = OpenStandaloneEditors.ToList();

                if (forceClose)
                {
                    openEditorsCopy.Apply(p => p.ForceClose());
                }
                else
                {
                    openEditorsCopy.Apply(p => p.Close());
                }
            }

            public void CloseUnlockedEditors()
            {
                // Editors that allow state restore stay open. ToArray takes a snapshot of the
                // filter before any Close runs.
                standaloneEditors.Where(p => !p.AllowsStateRestore()).ToArray().Apply(p => p.Close());
            }

            public void RefreshChildPresentersDeferred()
            {
                RunWithBusyCounter(RefreshChildPresentersNow);
            }

            public bool ShowModalEditor(AbstractStandaloneEditorPresenter newPresenter, bool showAsPopupWindow = false, ExecutionBehavior executionBehavior = null)
            {
                var removal = new StandaloneEditorRemoval { Owner = this, Editor = newPresenter };

                // While playback is running the editor is not shown and false is returned. No
                // events have been subscribed yet, so nothing needs undoing.
                if (Runtime.Instance.Playbacker.IsRunning)
                {
                    return false;
                }

                // Closing starts false and the removal object's handlers are expected to set it.
                // The check after DisplayModal relies on this starting value.
                removal.Closing = false;
                removal.OperationName = "ShowModalStandalone_" + newPresenter.Id;

                owner.GetGeneralLogger().LogOperation("ShowModalStandalone", removal.OperationName);

                DebugExtensions.MustBe(newPresenter.ParentPresenter, owner);

                // Both handlers are attached before the editor is added and displayed, so
                // activation and closing during the modal loop reach the removal object.
                newPresenter.Activated += removal.NotifyChanged;
                newPresenter.Closed += removal.RemoveStandaloneEditor;

                try
                {
                    modalEditors.Add(newPresenter);

                    var result = newPresenter.View.DisplayModal(showAsPopupWindow, executionBehavior);

                    // DisplayModal returns only once the modal has ended, so by this point the
                    // Closed path should have set Closing.
                    DebugExtensions.MustBeTrue(removal.Closing, $"Presenter {newPresenter.Id} was removed from 'activePresenters' list without the Closed event being called? Bug in view?");

                    // Outside a command the owner raises the change at once with
                    // OnEnvironmentChanged2. Inside a command it only records it with
                    // NotifyEnvironmentChanged2.
                    if (!Command.IsInsideCommand(owner))
                    {
                        owner.OnEnvironmentChanged2(EnvironmentChangeType.ShowingStandaloneBubble);
                    }
                    else
                    {
                        owner.NotifyEnvironmentChanged2(EnvironmentChangeType.ShowingStandaloneBubble);
                    }

                    return result;
                }
                catch
                {
                    owner.GetGeneralLogger().LogOperation("ErrorShowModalStandalone", removal.OperationName);
                    // On failure the editor is removed from modalEditors and closed before the
                    // exception is rethrown, so no half-shown modal stays tracked.
                    modalEditors.Remove(newPresenter);
                    newPresenter.Close();
                    throw;
                }
                finally
                {
                    // This runs on every exit path, so the next EnsureCommandRepeatId call
                    // produces a fresh id.
                    commandRepeatId = Guid.Empty;
                }
            }

            public void DisplayStandaloneEditor2(AbstractStandaloneEditorPresenter newPresenter)
            {
                var actions = new StandaloneEditorActions { Owner = this, Editor = newPresenter };

                newPresenter.Closed += actions.CloseEditor2;

                actions.Presenter = newPresenter as IPresenterWithEditorWithSelectionPresenter;
                // The user-selection hook is attached only when the editor implements the
                // selection interface and has a selection presenter.
                if (actions.Presenter?.SelectionPresenter != null)
                {
                    actions.Presenter.SelectionPresenter.SelectionChangedByUser += actions.RemovePresenter;
                }

                // The editor is tracked before Display, so a throwing Display can still be found
                // and closed below.
                standaloneEditors.Add(newPresenter);

                try
                {
                    newPresenter.View.Display(actions.ActivateEditor);
                }
                catch
                {
                    // The editor is closed only if it is still tracked, because its Closed handler
                    // may already have removed it.
                    if (standaloneEditors.Contains(newPresenter))
                        newPresenter.Close();
                    throw;
                }
            }

            /// <summary>
            /// Return the current undo repeat ID.
            /// </summary>
            /// <remarks>
            /// Generates a new GUID when needed.
            /// </remarks>
            public Guid EnsureCommandRepeatId()
            {
                // Guid.Empty means no current id. Once generated, the same id is returned until
                // ShowModalEditor's finally clears it.
                if (commandRepeatId.Equals(Guid.Empty))
                {
                    commandRepeatId = Guid.NewGuid();
                }
                return commandRepeatId;
            }

            private void RefreshEnvironmentState()
            {
                // Nothing is refreshed or notified unless the AppOpen option can load. The view
                // and menu steps are each gated by their own option.
                if (!owner.changeNotifier.CanLoadWithOption(ActionMode.AppOpen))
                    return;

                if (owner.changeNotifier.CanLoadWithOption(ActionMode.UpdateView))
                {
                    owner.refreshController.RefreshView2(null);
                }

                if (owner.changeNotifier.CanLoadWithOption(ActionMode.UpdateMenu))
                {
                    owner.mainMenuManager.UpdateToolbar();
                }

                NotifyEnvironmentChanged();
            }

            private void NotifyEnvironmentChanged()
            {
                // This uses HasLoadOption rather than CanLoadWithOption, and it raises the general
                // change only while environment tracking is on.
                if (owner.changeNotifier.HasLoadOption(ActionMode.AppOpen))
                    return;

                if (owner.changeNotifier.IsEnvironmentTracking)
                {
                    owner.OnEnvironmentChanged2(EnvironmentChangeType.General);
                }
            }

            private void ShowStarsForPresenters()
            {
                // Stars are skipped inside a command or when there is no multiple-editors
                // presenter.
                if (Command.IsInsideCommand(owner) || owner.multipleEditorsPresenter == null)
                    return;

                var presenters = new List<IPresenter> { owner.multipleEditorsPresenter.SelectedEditor };
                presenters.Add(owner.commandBarHost.SpaceTreePresenter);

                // OfType keeps only presenters that support animation and drops a null
                // SelectedEditor.
                owner.animationsService.ShowStars(presenters.OfType<IPresenterWithAnimation>());
            }

            private void UpdateTreeSelection(IEditorPresenter editor)
            {
                // When a tree presenter is found, it is registered with its current selection.
                // Otherwise the registration is cleared with nulls.
                if (owner.TryGetESpaceTreePresenter(editor, out var treePresenter))
                {
                    owner.RegisterTree2(treePresenter, treePresenter.SelectedNodes);
                    return;
                }

                owner.RegisterTree2(null, null);
            }

            private bool WaitForProgressOrReport()
            {
                // Editors are force-closed first, so the loop below waits only on work that
                // outlives the close.
                CloseAllEditors(true);

                var attempts = 10;
                // Each round cancels progress and sleeps 500 ms, for at most about 5 seconds. For
                // example, if everything clears after 3 rounds, attempts is 7 and the result is
                // true; using up all 10 rounds leads to the report.
                while (attempts > 0 && (AbstractProgressProvider.Instance.Count(owner) != 0 || OpenStandaloneEditors.Count() != 0))
                {
                    AbstractProgressProvider.Instance.Cancel(owner);
                    Thread.Sleep(500);
                    attempts--;
                }

                if (attempts > 0)
                    return true;

                // The IDs of editors still open are joined with a looked-up separator to form the
                // telemetry parameter.
                var openEditorIds = string.Join(StringResources.LookupString(23204), OpenStandaloneEditors.Select(p => p.Id));

                SSTelemetry.SystemEvent.Generic(
                    StringResources.LookupString(23225),
                    null,
                    null,
                    StringResources.LookupString(23263),
                    new TelemetryParameters { { StringResources.LookupString(21773), openEditorIds } },
                    false);

                return false;
            }

            private void RefreshChildPresentersNow()
            {
                owner.RefreshChildPresenters();
            }
        }
    }
}
