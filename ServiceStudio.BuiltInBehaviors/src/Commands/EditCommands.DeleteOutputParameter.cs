/*
 * Deletes a selection that contains output parameters, asking first when this would remove every
 * output of a function. A Yes answer turns that function into a procedure, and any other answer
 * keeps that parameter. The remaining set goes to Delete.CommandExecute, so enablement and
 * follow-up selection match Delete.
 */
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.Common;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Presenter;

#nullable enable

namespace ServiceStudio.Commands
{
  public static partial class EditCommands
	{
    /// <summary>
    /// Deletes selected output parameters
    /// </summary>
    [Command(DisplayName = DisplayMessages.Command_Delete_Label_Delete, Icon=Images.Delete)]
    public sealed class DeleteOutputParameter : EditCommand<DeleteOutputParameter>
    {
      protected override ShortcutKey GetShortcutKey(ICommandTarget target, IPresenter targetPresenter, ShortcutKeysMappings mappings)
      {
        return mappings.DeleteShortcutKey;
      }

      protected override ShortcutKey GetAlternativeShortcutKey(ICommandTarget target, IPresenter targetPresenter, ShortcutKeysMappings mappings)
      {
        return mappings.DeleteAlternativeShortcutKey;
      }

      protected override bool InnerAppliesTo(IEnumerable<AbstractObject> target, IPresenter targetPresenter)
      {
        // Complement of Delete.CommandAppliesTo: applies only to non-empty selections with at
        // least one GenericOutputParameter.
        return !target.IsEmpty() && !target.OfType<GenericOutputParameter>().IsEmpty();
      }

      protected override bool InnerCanExecute(IEnumerable<AbstractObject> target, IPresenter targetPresenter)
      {
        return base.InnerCanExecute(target, targetPresenter) && Delete.CommandCanExecute(target, targetPresenter);
      }

      protected override bool DisallowInteractionType(InteractionType interactionType)
      {
        return (interactionType & InteractionType.NestedInModalDialog) != 0;
      }

      protected override CommandResult? InnerExecute(IEnumerable<AbstractObject> target, IPresenter targetPresenter)
      {
        if (target == null)
        {
          return Delete.CommandExecute(target, targetPresenter);
        }
        // A mutable copy of the selection: declined parameters are removed from it while the
        // original target is iterated.
        var outputParamsToDelete = new HashSet<AbstractObject>(target);
        foreach (var outputParam in target.OfType<GenericOutputParameter>())
        {
          // if we are trying to delete the last output param of a function, ask the user for confirmation and change to a procedure or abort
          if (outputParam.GetParent() is AbstractUserAction outputParent && outputParent.IsFunction && outputParent.OutputParameters.All(p => outputParamsToDelete.Contains(p)))
          {
            if (Runtime.Instance.ShowMessage(
              targetPresenter.Aggregator,
              CommandMessageId.UDFOneOutputOnlyWhenRemoving,
              outputParam.DisplayName, outputParent.DisplayName) == ShowMessageResult.Yes)
            {
              outputParent.IsFunction = false; // convert to procedure
            }
            else
            {
              outputParamsToDelete.Remove(outputParam); // remove from selection target
            }
          }
        }
        return Delete.CommandExecute(outputParamsToDelete, targetPresenter);
      }
    }
  }
}
