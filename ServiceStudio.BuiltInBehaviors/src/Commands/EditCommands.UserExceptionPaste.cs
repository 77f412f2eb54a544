/*
 * Handles Ctrl+V when the selected object is the user-exception system entry, pasting clipboard
 * objects into the eSpace that owns it. InnerAppliesTo limits the command to that single entry and
 * hides it during a merge. InnerCanExecute peeks at the clipboard and reuses Paste.CanPasteObjects
 * with sibling fallback enabled. InnerExecute then fetches the clipboard again and calls
 * Paste.PasteObjects on the eSpace.
 */
using ServiceStudio.CopyPaste;
using ServiceStudio.Model;
using BridaNia.Model.Implementation;
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.Presenter;

namespace ServiceStudio.Commands
{
  public static partial class EditCommands
  {
    [Command(DisplayName = "Paste", Icon = Images.Paste, ShortcutKey = ShortcutKey.Ctrl_V, InteractionType = InteractionType.All, ThrowExceptionOnAccessDenied = false)]
    public class UserExceptionPaste : AutoRegistryCommand<UserExceptionPaste, ServiceStudio.Model.SystemException>
    {
      protected override bool InnerCanExecute(Model.SystemException target, IPresenter targetPresenter)
      {
        ClipboardManager clipboard = ClipboardManager.PeekCurrentClipboardState();
        if (clipboard == null)
        {
          return false;
        }

        // A user exception pastes into its owning eSpace, with sibling fallback allowed.
        IPasteTarget eSpace = target.OwnerESpace;
        return EditCommand.CanExecute(target.OwnerESpace) && EditCommands.Paste.CanPasteObjects(clipboard, ref eSpace, targetPresenter, allowPasteFromSibling: true, out bool usesConversion);
      }

      protected override CommandResult InnerExecute(Model.SystemException target, IPresenter targetPresenter)
      {
        // A missing clipboard at execution ends the command with no result.
        ClipboardManager clipboard = ClipboardManager.GetCurrentClipboardState();
        if (clipboard == null)
        {
          return null;
        }
        // The eSpace is both the paste target and the original target.
        return EditCommands.Paste.PasteObjects(clipboard, target.OwnerESpace, target.OwnerESpace, targetPresenter);
      }

      protected override bool InnerAppliesTo(Model.SystemException target, IPresenter targetPresenter)
      {
        if (targetPresenter.MergeContext.IsMerge())
        {
          return false;
        }

        // Applies only to the system exception whose key is the user exception key, and never
        // during a merge.
        return base.InnerAppliesTo(target, targetPresenter) && target.OwnerESpace.AppliesToObject() && target.Key == FixedKeys.UserException;
      }
    }
  }
}
