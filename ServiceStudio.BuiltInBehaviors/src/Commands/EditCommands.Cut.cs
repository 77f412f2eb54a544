/*
 * Cut is Copy followed by Delete, and it reuses their internal CommandCanExecute and
 * CommandExecute so that both commands' rules apply.
 */
using System.Collections.Generic;
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.Presenter;
using ServiceStudio.Model;

namespace ServiceStudio.Commands
{
  public static partial class EditCommands
  {
    /// <summary>
    /// Copies the selected element(s) to the clipboard and delete them.
    /// </summary>
    [Command(DisplayName = "Cu_t", ShortcutKey = ShortcutKey.Ctrl_X, Icon = Images.Cut)]
    public sealed class Cut : EditCommand<Cut>
    {
      protected override bool InnerCanExecute(IEnumerable<AbstractObject> target, IPresenter targetPresenter)
      {
        // Enabled only if the selection can be both copied and deleted; && short-circuits, so
        // Delete's check runs only after Copy's passes.
        return base.InnerCanExecute(target) && Copy.CommandCanExecute(target) && Delete.CommandCanExecute(target, targetPresenter);
      }

      protected override CommandResult InnerExecute(IEnumerable<AbstractObject> target, IPresenter targetPresenter)
      {
        // Copy must run while the elements still exist. If the copy is cancelled it throws
        // AbortCommandException, so Delete never runs.
        Copy.CommandExecute(target, targetPresenter);

        return Delete.CommandExecute(target, targetPresenter);
      }

      protected override ShortcutKey GetAlternativeShortcutKey(ICommandTarget target, IPresenter targetPresenter, ShortcutKeysMappings mappings)
      {
        return mappings.CutAlternativeShortcutKey;
      }
    }
  }
}
