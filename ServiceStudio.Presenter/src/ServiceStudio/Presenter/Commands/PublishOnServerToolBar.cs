/*
 * Defines four publish commands that share the PublishCommand base and differ mainly in when they
 * apply and how they start a publish. The toolbar button switches between publishing and opening
 * the app in a browser, based on the active module's save and upload state and on the server
 * process shown in the server messages pane. When it publishes, it hands off to the Publish
 * command's instance from AutoRegistryType. The commit-message variant shows a dialog and
 * publishes through Publish.ExecuteWithMessage once the user confirms. The command-line variant
 * checks only ESpaceCanBePublished.
 */
using System;
using System.Linq;
using BridaNia.Communication.Identity.Exceptions;
using ServiceStudio.Model;
using ServiceStudio.ServerCommunications;
using ServiceStudio.Commands;
using ServiceStudio.Presenter.Commands;
using BridaNia.RuntimeCommon;
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.Presenter;
using ServiceStudio.ServerCommunications.API;

namespace ServiceStudio.Presenter.Commands
{

  /// <summary>
  /// Represents the 1-Click Publish command used by the "1-Click Publish" button in ToolBar.
  /// </summary>
  [Command(InteractionType.ServerToolBar, "1-Click Publish", ThrowExceptionOnAccessDenied = false)]
  public sealed class PublishOnServerToolBar : PublishCommand<PublishOnServerToolBar, IAggregatorPresenter>
  {

    /// <summary>
    /// Returns true only when the last upload still matches the active module. Unless
    /// SimulateUploadedAndNotModifed is set, the module must be the published version, unmodified
    /// since save, and uploaded to the current server, with a non-default upload time no earlier
    /// than its last save. For example, saved at 10:05 but uploaded at 10:00 gives false.
    /// </summary>
    public static bool CanShowOpenInBrowser(IAggregatorPresenter target)
    {
      var eSpace = target.ActiveESpace;
      if (!OpenInBrowserUtils.CanOpenShowOpenInBrowser(eSpace))
      {
        return false;
      }
      if (!eSpace.SimulateUploadedAndNotModifed)
      {
        if (!eSpace.IsPublishedVersion || eSpace.WasModifiedSinceLastSave)
          return false;
        if (!target.ESpaceUploadedToCurrentServer(eSpace))
          return false;
        if (eSpace.LastUploadDateTime == default(DateTime))
          return false;
        if (eSpace.LastUploadDateTime < eSpace.LastSaveDateTime)
          return false;
      }

      // SingleOrDefault yields null when there is no server messages pane and throws if there is
      // more than one; the ?. then leaves serverProcess null.
      var serverProcess = ((IAggregatorPresenter)target).BottomPanePresenter.ChildPresenters.OfType<IServerMessagesPanePresenter>().SingleOrDefault()?.ServerProcess;
      if (serverProcess != null)
      {
        if (serverProcess.ESpace == eSpace)
        {
          // A running or cancelled operation on this same module keeps the button in publish mode.
          // Processes for other modules are not considered here.
          if (serverProcess.CurrentState.IsOneOf(ServerOperationState.CANCELLED, ServerOperationState.Running))
          {
            return false;
          }
        }
      }
      return true;
    }

    /// <summary>
    /// The base check must pass first. With PTA sharing on, a selected publish area must differ
    /// from the personal area; having no area selected still counts as applicable.
    /// </summary>
    protected override bool InnerAppliesTo(IAggregatorPresenter target)
    {
      if (base.InnerAppliesTo(target))
      {
        if (target.IsPTASharingEnabled())
        {
          if (target.PublishInfoProvider.SelectedPublishArea != null)
          {
            return target.PublishInfoProvider.SelectedPublishArea != target.PublishInfoProvider.PersonalArea;
          }
          else
          {
            return true;
          }
        }
        else
        {
          return true;
        }
      }
      return false;
    }

    protected override bool CanPublishInActiveESpace(IAggregatorPresenter target)
    {
      ESpace activeESpace = null;
      if (target != null)
      {
        activeESpace = target.ActiveESpace;
      }
      // A null target, a null active module or a content module key returns false without
      // consulting the base check.
      if (activeESpace != null && !Constants.IsContentESpace(target.ActiveESpace.Key))
      {
        return base.CanPublishInActiveESpace(target);
      }
      return false;
    }

    protected override bool InnerCanExecute(IAggregatorPresenter target, IPresenter targetPresenter)
    {
      // The command is disabled while ServerProcess.IsProcessPending reports a pending process for
      // the target.
      return CanPublishInActiveESpace(target) && !ServerProcess.IsProcessPending(target);
    }

    protected override string GetDisplayName(IAggregatorPresenter target, IPresenter targetPresenter)
    {
      // GetIcon makes the same two checks, so the label and the icon always agree.
      if (CanPublishInActiveESpace(target))
      {
        if (CanShowOpenInBrowser(target))
        {
          return "Open in Browser";
        }
      }
      return "1-Click Publish";
    }

    protected override Icon GetIcon(IAggregatorPresenter target, IPresenter targetPresenter)
    {
      if (CanPublishInActiveESpace(target))
      {
        if (CanShowOpenInBrowser(target))
        {
          return "Action_OpenInBrowser".ToIcon();
        }
      }
      return "Action_Publish1Click".ToIcon();
    }

    protected override void CustomizeInteractionItem(InteractionItem interactionItem, IAggregatorPresenter target, IPresenter targetPresenter, InteractionType interactionType)
    {
      if (CanPublishInActiveESpace(target))
      {
        // A module that cannot be published gets warning icons and a tooltip. The early return
        // means no shortcut key is set on this item.
        if (!target.ActiveESpace.CanBePublished(target))
        {
          interactionItem.Icon = "Tree_NotPublishable".ToIcon();
          interactionItem.MouseOverIcon = "Action_PublishNotPossible".ToIcon();
          interactionItem.PressedIcon = "Action_PublishBusy".ToIcon();
          interactionItem.ToolTipOverride = ResourceLoader.GetString("Misc_PublishDisabledESpaceWarning", LibraryNames.Presenter);
          return;
        }
        else
        {
          if (CanShowOpenInBrowser(target))
          {
            interactionItem.MouseOverIcon = "Action_OpenInBrowserHover".ToIcon();
            interactionItem.PressedIcon = "Action_OpenInBrowserBusy".ToIcon();
            return;
          }
          else
          {
            var serverProcess = ServerProcess.GetActiveProcess(target);
            // While a publish is running, the item shows progress and animation icons and returns
            // before the shortcut is set.
            if (serverProcess != null && serverProcess.ServerOperationType == ServerOperationType.Publish && serverProcess.CurrentState == ServerOperationState.Running)
            {
              interactionItem.Icon = "Action_PublishInProgressLarge".ToIcon();
              interactionItem.AnimationIcon = "Action_PublishBusyAnimation".ToIcon();
              return;
            }
            interactionItem.MouseOverIcon = "Action_PublishHover".ToIcon();
            interactionItem.PressedIcon = "Action_PublishBusy".ToIcon();
          }
        }
      }
      else
      {
        interactionItem.Icon = "Action_PublishNotPossible".ToIcon();
        interactionItem.MouseOverIcon = "Action_PublishNotPossible".ToIcon();
        interactionItem.PressedIcon = "Action_PublishNotPossible".ToIcon();
      }
      // This is reached only from the plain publish branch and the not-possible branch. The
      // not-publishable, open-in-browser and running branches all return before it.
      interactionItem.ShortcutKey = ShortcutKey.Ctrl_Shift_F7;
    }

    protected override CommandResult InnerExecute(IAggregatorPresenter target, IPresenter targetPresenter)
    {
      var ownerPanel = ((IAggregatorPresenter)target).BottomPanePresenter.ChildPresenters.OfType<IServerMessagesPanePresenter>().SingleOrDefault();
      ServerProcess serverProcess = null;
      if (ownerPanel != null)
      {
        serverProcess = ownerPanel.ServerProcess;
      }
      // Only a publish process for the active module is kept; any other process in the pane is
      // treated as absent from here on.
      var serverProcessToCancel = serverProcess;
      if (serverProcessToCancel != null)
      {
        if (serverProcessToCancel.ESpace != ((IBaseAggregatorPresenter)target).ActiveESpace || serverProcessToCancel.ServerOperationType != ServerOperationType.Publish)
        {
          serverProcessToCancel = null;
        }
      }
      if (CanShowOpenInBrowser(target))
      {
        var activeESpace = ((IBaseAggregatorPresenter)target).ActiveESpace;
        try
        {
          OpenInBrowserUtils.ExecuteForDefaultScreen(activeESpace, target, false);
          // The process is marked finished only after the browser call succeeds and only if its
          // state is SUCCESS. If the call throws, this step is skipped.
          if (serverProcessToCancel != null)
          {
            if (serverProcessToCancel.CurrentState == ServerOperationState.SUCCESS)
            {
              serverProcessToCancel.MarkFinished();
            }
          }
        }
        catch (CommunicationException cce)
        {
          // A communication failure is reported as a platform server message built with the
          // current host info. The method returns null in both outcomes.
          Runtime.Instance.ShowPlatformServerMessage((IBaseTopLevelPresenter)target, cce.ToMessageDefinition(target.ServerCommunicationsProvider.LoginInfo.HostInfo));
        }
        return null;
      }
      if (serverProcessToCancel != null)
      {
        // A click during a running publish of this module does nothing, so a second publish is not
        // started.
        if (serverProcessToCancel.CurrentState == ServerOperationState.Running)
        {
          return null;
        }
      }
      // In every other case the real publish is delegated to the Publish command instance.
      return AutoRegistryType<Publish>.Instance.Execute(target, targetPresenter);
    }

  }


  /// <summary>
  /// Represents the Publish from Command Line command.
  /// </summary>
  [Command(InteractionType.None, "Publish from Command Line", ThrowExceptionOnAccessDenied = false)]
  public sealed class PublishFromCommandLine : PublishCommand<PublishFromCommandLine, IAggregatorPresenter>
  {

    /// <summary>
    /// Only ESpaceCanBePublished is checked; the base active-module checks are skipped.
    /// </summary>
    protected override bool CanPublishInActiveESpace(IAggregatorPresenter target)
    {
      return ESpaceCanBePublished(target);
    }

  }

  /// <summary>
  /// Represents the Publish command used by the "Publish" contextual menu item.
  /// </summary>
  [Command(InteractionType.ContextMenu, "1-Click Publish", "ServiceStudio.Presenter/Images/Publish.ico", ShortcutKey = ShortcutKey.Ctrl_Shift_F7, ShortcutDescription = "1-Click Publish", ShortcutGroup = ShortcutGroup.Studio, ShortcutPosition = 1, ThrowExceptionOnAccessDenied = false)]
  public sealed class Publish : PublishCommand<Publish, IAggregatorPresenter>
  {

    protected override bool CanPublishInActiveESpace(IAggregatorPresenter target)
    {
      // Requires both ESpaceCanBePublished and the base check.
      return ESpaceCanBePublished(target) && base.CanPublishInActiveESpace(target);
    }

    internal CommandResult ExecuteWithMessage(IAggregatorPresenter target, IPresenter targetPresenter, string commitMessage)
    {
      // Publishes the current active module with the given message. PublishWithCommitMessage calls
      // this from its dialog handler.
      return ExecutePublish(target, targetPresenter, target.ActiveESpace, commitMessage);
    }

  }

  /// <summary>
  /// Represents the Publish with Commit Message command used by the "Publish with Commit Message" contextual menu item.
  /// </summary>
  [Command(InteractionType.ContextMenu | InteractionType.ServerToolBar, "1-Click Publish with Message", "ServiceStudio.Presenter/Images/Publish.ico", ShortcutDescription = "1-Click Publish with Message", ShortcutPosition = 2, ThrowExceptionOnAccessDenied = false)]
  public sealed class PublishWithCommitMessage : PublishCommand<PublishWithCommitMessage, IAggregatorPresenter>
  {

    public override BridaNia.ServiceStudio.ShortcutKeys.ShortcutKey GetShortcutKey(
      BridaNia.ServiceStudio.ShortcutKeys.ShortcutKeysMappings mappings)
    {
      // The shortcut comes from the user's key mappings, not from the Command attribute.
      return mappings.PublishWithCommitMessageShortcutKey;
    }

    public override ShortcutGroup ShortcutGroup
    {
      get
      {
        return ShortcutGroup.Studio;
      }
    }

    protected override bool CanPublishInActiveESpace(IAggregatorPresenter target)
    {
      return ESpaceCanBePublished(target) && base.CanPublishInActiveESpace(target);
    }

    protected override CommandResult InnerExecute(IAggregatorPresenter target, IPresenter targetPresenter)
    {
      // The dialog callback subscribes to Confirmed, so publishing happens later in that handler;
      // InnerExecute itself returns null before any publish runs.
      CommitMessageDialogHelper.ShowCommitMessageDialog(target, delegate (ServiceStudio.Presenter.CommitMessage.ICommitMessagePresenter commitMessagePresenter)
      {
        commitMessagePresenter.Confirmed += delegate (bool userConfirmed, string commitMessage)
        {
          if (userConfirmed)
          {
            var result = AutoRegistryType<Publish>.Instance.ExecuteWithMessage(target, targetPresenter, commitMessage);
            // Retries while a result is returned with Repeat set, reusing the same commit message
            // on each attempt.
            while (result != null && result.Repeat)
              result = AutoRegistryType<Publish>.Instance.ExecuteWithMessage(target, targetPresenter, commitMessage);
          }
        };
      });

      return null;
    }

  }

}
