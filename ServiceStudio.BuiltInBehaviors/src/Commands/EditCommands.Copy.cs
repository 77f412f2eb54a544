/*
 * Places the selected model objects on the clipboard without removing them. Both the enablement
 * check and the execution first normalize the selection through FilterTarget, which swaps each
 * diagram entity for its entity and each placeholder argument widget for its child widgets.
 * CommandCanExecute and CommandExecute are internal so that Cut can reuse them before it deletes.
 * The copy itself is done by ClipboardManager.CopyToClipboard. It runs inside a cancellable very
 * slow operation when the feature flag is on; otherwise it runs as a slow operation or directly,
 * depending on the selection size.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BridaNia.RuntimeCommon;
using BridaNia.ServiceStudio.ShortcutKeys;

using ServiceStudio.Common.FeatureManagement;

using ServiceStudio.CopyPaste;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;

using ServiceStudio.Presenter;

namespace ServiceStudio.Commands
{
  public static partial class EditCommands
	{
    /// <summary>
    /// Copies the selected element(s) to the clipboard. This command does not delete the elements.
    /// </summary>
    [Command(DisplayName = "_Copy", ShortcutKey = ShortcutKey.Ctrl_C, Icon=Images.Copy, IsReadOnly = true)]
    public sealed class Copy : EditCommand<Copy>
    {
      /// <summary>
      /// Two passes: the first maps each DiagramEntity to its Entity and keeps other objects, the
      /// second expands each IPlaceholderArgumentWidget into its child widgets. Example: [diagram
      /// entity of E, placeholder holding widgets A and B] becomes [E, A, B]. ToArray after each
      /// pass materializes the result so later enumerations don't rerun the projections.
      /// </summary>
      private static IEnumerable<AbstractObject> FilterTarget(IEnumerable<AbstractObject> target)
      {
        target = target.Select(obj =>
          {
            if (obj is DiagramEntity)
            {
              return ((DiagramEntity)obj).Entity;
            }
            else
            {
              return obj;
            }
          }).ToArray();

        target = target.SelectMany(obj =>
          obj is IPlaceholderArgumentWidget ?
            ((AbstractWidget)obj).GetChildWidgets().Cast<AbstractObject>() :
            obj.ToEnumerable()
        ).ToArray();

        return target;
      }


      internal static bool CommandCanExecute(IEnumerable<AbstractObject> target)
      {
        target = FilterTarget(target);
        // An empty result, including a placeholder that has no child widgets, can't be copied;
        // otherwise a single copyable element is enough for this check.
        if (!target.IsEmpty())
        {
          return target.Any(elem => ClipboardManager.CanBeCopied(elem));
        }
        return false;
      }

      internal static void CommandExecute(IEnumerable<AbstractObject> target, IPresenter targetPresenter)
      {
        target = FilterTarget(target);

        // With the flag on, the copy runs as a cancellable operation whose progress display waits
        // five seconds; cancellation is read from the token after the copy and turned into
        // AbortCommandException once the operation returns.
        if (FeaturesProvider.Values.WrapEditCommandsInDelayedVerySlowOperations)
        {
          // Captured by the callback so that cancellation seen inside the operation can be acted
          // on after DoVerySlowCancellableOperation returns.
          bool wasCancelled = false;
          Runtime.Instance.DoVerySlowCancellableOperation(targetPresenter.Aggregator,  "Copying...",
            (token, _) =>
            {
              ClipboardManager.CopyToClipboard(target, targetPresenter, token);
              if (token.IsCancellationRequested)
              {
                wasCancelled = true;
              }
            }, VerySlowOperationId.CopyCommand, new Common.ExecutionBehavior() { DisplayDelay = TimeSpan.FromSeconds(5), PausesParentExecution = true, FlushPendingOperations = false });
          if (wasCancelled)
          {
            throw new AbortCommandException();
          }
        }
        else
        {
          // Example: six filtered elements go through DoSlowOperation, while five or fewer are
          // copied on the current thread; neither path can be cancelled, since both use a default
          // token.
          const int maxElementsByRunSlowOperation = 5;
          // If it is heavy, run the copy as a slow operation
          if ( target.CountBiggerThan(maxElementsByRunSlowOperation) )
          {
            Runtime.Instance.DoSlowOperation(targetPresenter.Aggregator,
              () => ClipboardManager.CopyToClipboard(target, targetPresenter, default(System.Threading.CancellationToken)));
          }
          else
          {
            // Otherwise just copy to clipboard in current thread
            ClipboardManager.CopyToClipboard(target, targetPresenter, default(System.Threading.CancellationToken));
          }
        }
      }

      /// <summary>
      /// Each check runs only if the previous one passed. The last check uses the original,
      /// unfiltered selection, so a single object whose CanBeCopied is false disables the command
      /// even when other elements could be copied.
      /// </summary>
      protected override bool InnerCanExecute(IEnumerable<AbstractObject> target, IPresenter targetPresenter)
      {
        bool ret = base.InnerCanExecute(target);
        if (ret)
        {
          ret = CommandCanExecute(target);
        }
        // At last, if a selected object can't be copied the command should not be enabled
        if (ret)
        {
          ret = target.All((obj) => obj.CanBeCopied());
        }
        return ret;
      }

      protected override CommandResult InnerExecute(IEnumerable<AbstractObject> target, IPresenter targetPresenter)
      {
        CommandExecute(target, targetPresenter);

        // Copying requests no change of selection or editor, so there is no result.
        return null;
      }

      protected override ShortcutKey GetAlternativeShortcutKey(ICommandTarget target, IPresenter targetPresenter, ShortcutKeysMappings mappings)
      {
        return mappings.CopyAlternativeShortcutKey;
      }
    }
  }
}
