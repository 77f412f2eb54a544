/*
 * Provides a toolbar button that either starts a personal-area run or jumps to the result of the
 * last one. It is shown only when sharing is enabled and the selected publish area is the personal
 * area. For an active, non-content module, the server messages pane's current process drives the
 * display name, the icon set and what executing does. CanShowOpenInBrowser is the common test for
 * all three. When it passes, the button opens the module in the browser. When it fails, the button
 * delegates to the Run command unless a publish of the active module is still running.
 */
using ServiceStudio.Model;
using BridaNia.RuntimeCommon;
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.Commands;
using ServiceStudio.ServerCommunications;
using System.Linq;

// ReSharper disable LocalizableElement

namespace ServiceStudio.Presenter.Commands
{
    [Command(InteractionType.Toolbar, "Run")]
    public sealed class RunOnServerToolBar : ServerCommand<RunOnServerToolBar, IAggregatorPresenter>
    {
        /// <summary>
        /// Open in browser is offered only when the server messages pane holds a process for this
        /// same module object, the module has no unsaved changes, and that process is neither still
        /// running nor ended in error.
        /// </summary>
        public static bool CanShowOpenInBrowser(IAggregatorPresenter target)
        {
            // Read once so the process check below compares against this same instance.
            var activeEspace = target.ActiveESpace;

            if (!OpenInBrowserUtils.CanOpenShowOpenInBrowser(activeEspace))
            {
                return false;
            }

            // SingleOrDefault yields null when the bottom pane has no server messages pane, and
            // the null-conditional then leaves serverProcess null.
            var serverMessagesPanePresenter = target.BottomPanePresenter.ChildPresenters.OfType<IServerMessagesPanePresenter>().SingleOrDefault();
            var serverProcess = serverMessagesPanePresenter?.ServerProcess;

            if (serverProcess == null)
            {
                return false;
            }

            // This is reference identity, not key equality, so a process built for another
            // instance of the same module fails.
            if (!ReferenceEquals(serverProcess.ESpace, activeEspace))
            {
                return false;
            }

            if (serverProcess.ESpace.WasModifiedSinceLastSave)
            {
                return false;
            }

            // Both error and Running reject, so a process in state success passes.
            return serverProcess.CurrentState != ServerOperationState.error
                && serverProcess.CurrentState != ServerOperationState.Running;
        }

        protected override bool InnerAppliesTo(IAggregatorPresenter target)
        {
            if (!base.InnerAppliesTo(target))
            {
                return false;
            }

            // With sharing off or no area selected, the button is hidden.
            if (target.IsPTASharingEnabled() && target.PublishInfoProvider.SelectedPublishArea != null)
            {
                return target.PublishInfoProvider.SelectedPublishArea == target.PublishInfoProvider.PersonalArea;
            }

            return false;
        }

        protected override bool InnerCanExecute(IAggregatorPresenter target, IPresenter targetPresenter)
        {
            // A missing active module or a content module disables it, which also selects the
            // log-window label and icons below.
            return target.ActiveESpace != null && !Constants.IsContentESpace(target.ActiveESpace.Key);
        }

        protected override string GetDisplayName(IAggregatorPresenter target, IPresenter targetPresenter)
        {
            // Gives three labels: executable with a browsable result, executable without one, and
            // not executable.
            if (InnerCanExecute(target, targetPresenter))
            {
                if (CanShowOpenInBrowser(target))
                {
                    return "Browse to Server Messages window";
                }

                return "Browse to Server Log window";
            }

            return "Browse to log window";
        }

        protected override Icon GetIcon(IAggregatorPresenter target, IPresenter targetPresenter)
        {
            if (InnerCanExecute(target, targetPresenter))
            {
                if (CanShowOpenInBrowser(target))
                {
                    return AccelWhiteIcons.browseTo24x24.ToIcon();
                }

                return AccelWhiteIcons.itemsLogs24x24.ToIcon();
            }

            return ServiceStudioIcons.BrowseToLog24X24.ToIcon();
        }

        protected override void CustomizeInteractionItem(InteractionItem interactionItem, IAggregatorPresenter target,
            IPresenter targetPresenter, InteractionType interactionType)
        {
            if (InnerCanExecute(target, targetPresenter))
            {
                // The logs icon is the default, and the branches below only change the hover,
                // pressed or animation icons, or swap it for the publish-ongoing icon.
                interactionItem.Icon = AccelWhiteIcons.itemsLogs24x24.ToIcon();

                if (target.ActiveESpace.CanBePublished(target))
                {
                    if (CanShowOpenInBrowser(target))
                    {
                        interactionItem.MouseOverIcon = AccelOrangeIcons.browseTo24x24.ToIcon();
                        interactionItem.PressedIcon = AccelOrangeIcons.browseTo24x24.ToIcon();
                    }
                    else
                    {
                        // While a publish is running, the icon is swapped for the animated ongoing
                        // pair and no hover or pressed icon is set.
                        var serverProcess = ServerProcess.GetStartedESpaceServerProcess(target);
                        if (serverProcess != null && serverProcess.ServerOperationType == ServerOperationType.Publish && serverProcess.CurrentState == ServerOperationState.Running)
                        {
                            interactionItem.Icon = AccelOrangeIcons.publishOngoing24x24.ToIcon();
                            interactionItem.AnimationIcon = AccelOrangeIcons.publishOngoingAnimated24x24.ToIcon();
                        }
                        else
                        {
                            interactionItem.MouseOverIcon = AccelOrangeIcons.itemsLogsMouseOver24x24.ToIcon();
                            interactionItem.PressedIcon = AccelOrangeIcons.itemsLogsMouseOver24x24.ToIcon();
                        }
                    }
                }
                else
                {
                    interactionItem.MouseOverIcon = AccelOrangeIcons.itemsLogsMouseOver24x24.ToIcon();
                    interactionItem.PressedIcon = AccelOrangeIcons.itemsLogsMouseOver24x24.ToIcon();
                }

                // Executable modules share the Run command's personal-area shortcut, while others
                // fall back to Ctrl+F5.
                interactionItem.ShortcutKey = ShortcutKeysMappings.Current.RunAndDebugPersonalAreaShortcutKey;
            }
            else
            {
                interactionItem.Icon = ServiceStudioIcons.BrowseToLog24X24.ToIcon();
                interactionItem.MouseOverIcon = ServiceStudioIcons.BrowseToLogOrange24X24.ToIcon();
                interactionItem.PressedIcon = ServiceStudioIcons.BrowseToLogOrange24X24.ToIcon();
                interactionItem.ShortcutKey = ShortcutKey.CtrlF5;
            }
        }

        protected override CommandResult InnerExecute(IAggregatorPresenter target, IPresenter targetPresenter)
        {
            // This is the same pane lookup as CanShowOpenInBrowser, but the process is kept only
            // if it is a Publish for the active module instance.
            var serverMessagesPanePresenter = target.BottomPanePresenter.ChildPresenters.OfType<IServerMessagesPanePresenter>().SingleOrDefault();
            var serverProcess = serverMessagesPanePresenter?.ServerProcess;

            if (serverProcess != null)
            {
                if (!ReferenceEquals(serverProcess.ESpace, target.ActiveESpace)
                    || serverProcess.ServerOperationType != ServerOperationType.Publish)
                {
                    serverProcess = null;
                }
            }

            // The browser test uses the unfiltered pane process. A finished process of another
            // operation type can therefore still open the browser, while serverProcess here stays
            // null and MarkFinished is skipped.
            if (CanShowOpenInBrowser(target))
            {
                OpenInBrowserUtils.ExecuteForDefaultScreen(target.ActiveESpace, target, true);
                // After browsing, a successful publish is marked finished.
                if (serverProcess != null && serverProcess.CurrentState == ServerOperationState.success)
                {
                    serverProcess.MarkFinished();
                }

                return null;
            }

            // With no matching publish, or one that is not running, execution is handed to the Run
            // command. A running publish makes the click do nothing and return null.
            if (serverProcess == null || serverProcess.CurrentState != ServerOperationState.Running)
            {
                return Run.Instance.Execute(target, targetPresenter);
            }

            return null;
        }
    }
}
