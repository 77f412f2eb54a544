/*
 * Offers a paste in which the user picks how the clipboard content is converted, for text as well
 * as for objects of a single kind. InnerAppliesTo decides whether the command shows, counting the
 * possible conversions for the target and, for a node with a flow, for that flow too. InnerExecute
 * asks GetConversions for the same candidates, lets the user pick one, and passes it to
 * Paste.PasteObjects or Paste.PasteText. Each conversion is pasted into the target recorded with
 * it, so one choice may land in the node and another in its flow.
 */
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.Common;
using ServiceStudio.CopyPaste;
using ServiceStudio.Import;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Presenter;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;

namespace ServiceStudio.Commands
{
  public static partial class EditCommands
	{
    [Command(DisplayName = DisplayMessages.Command_PasteAs_Label_PasteAs, Icon = Images.Paste, ShortcutKey = ShortcutKey.Ctrl_Alt_V, ShortcutDescription = DisplayMessages.Shortcut_PasteAs_Label_Description, ShortcutGroup = ShortcutGroup.BasicShortcuts, ShortcutPosition = 3 )]
    public sealed class PasteAs : MultipleTargetCommand<PasteAs, IPasteTarget>
    {
      /// <summary>
      /// The clicked target is used unchanged, so none of the parent or custom-view fallbacks that
      /// Paste applies are tried here.
      /// </summary>
      [Command(ThrowExceptionOnAccessDenied=false, InteractionType = InteractionType.ContextMenu)]
      public sealed class FromContextMenu : InnerCommand<PasteAs.FromContextMenu, IPasteTarget>
      {
        protected override IPasteTarget GetRealTarget(IPasteTarget target, IPresenter targetPresenter)
        {
          return target;
        }
      }

      [Command(ThrowExceptionOnAccessDenied=false, InteractionType = InteractionType.AllEditorContextMenus)]
      public sealed class FromEditorCanvas : InnerCommand<PasteAs.FromEditorCanvas, NoSelectionCommandTarget>
      {
        /// <summary>
        /// From the canvas, the paste goes into the object the editor has open.
        /// </summary>
        protected override IPasteTarget GetRealTarget(NoSelectionCommandTarget target, IPresenter targetPresenter)
        {
          return target.ObjectInEdition!;
        }
      }

      /// <summary>
      /// A null target or one the object checks reject hides the command before the clipboard is
      /// inspected.
      /// </summary>
      protected override bool InnerAppliesTo(IPasteTarget target, IPresenter targetPresenter)
      {
        if (target == null || !target.Object.AppliesToObject())
        {
          return false;
        }

        if (!ClipboardManager.AnyPasteEverPossible(target, targetPresenter))
        {
          return false;
        }

        bool canPasteText = ClipboardManager.CanPasteTextInto(target, targetPresenter);
        // Paste As is offered for text only with at least two text conversions.
        if (canPasteText && !ConversionFromText.GetConversions(target, targetPresenter).IsEmptyOrSingle())
        {
          return true;
        }

        // Peek only reads the clipboard state to decide visibility; execution fetches it again.
        ClipboardManager? clipboard = ClipboardManager.PeekCurrentClipboardState();
        if (clipboard == null)
        {
          return false;
        }

        if (clipboard.ContainsObjects)
        {
          // Unlike Paste, invalid versions hide Paste As, since no conversion could apply.
          if (!clipboard.ContainsValidVersion())
          {
            // clipboard has objects in invalid versions
            return false;
          }

          IPasteTarget? secondaryTarget = null;
          if (target is INodeWithFlow nodeWithFlow)
          {
            secondaryTarget = nodeWithFlow.Flow;
          }

          // Objects that paste directly into the node come first; the flow is only consulted below
          // when the node accepts them without text.
          if (clipboard.CanPasteObjectsInto(target, targetPresenter))
          {
            // When both text and objects can be pasted into the node, the user already has more
            // than one kind of result to pick from, so the command shows.
            if (canPasteText)
            {
              return true;
            }
            else
            {
              // IsSingle is false both for zero and for two or more imports. For example, one kind
              // with three imports shows the command, while one kind with exactly one import hides
              // it.
              if (secondaryTarget == null)
              {
                // ... and show Paste As menu if the kind of the item in is not text-supporting and there's more than one available conversion
                return clipboard.KindsInClipboard.IsSingle() && !((IEnumerable<IKindConversion>)clipboard.GetSupportedImportsForSingleKindInClipboard(target, targetPresenter)).IsSingle();
              }
              else
              { // target AND secondary target canPasteObjects
                // ... show Paste As menu if the kind of the item in is not text-supporting and there's more than one available conversion between the two targets
                return clipboard.KindsInClipboard.IsSingle() && !((IEnumerable<IKindConversion>)clipboard.GetSupportedImportsForSingleKindInClipboard(target, targetPresenter).Concat(clipboard.GetSupportedImportsForSingleKindInClipboard(secondaryTarget, targetPresenter))).IsSingle();
              }
            }
          }
          else // Show a Paste As menu if you can't paste objects in target but you can in secondary target
          {
            // The node itself refuses the objects, so only the imports into its flow are counted.
            if (secondaryTarget != null)
            {
              return clipboard.KindsInClipboard.IsSingle() && !((IEnumerable<IKindConversion>)clipboard.GetSupportedImportsForSingleKindInClipboard(secondaryTarget, targetPresenter)).IsSingle();
            }
          }
        }
        return false;
      }

      protected override CommandResult? InnerExecute(IPasteTarget target, IPresenter targetPresenter, ICommandTarget originalTarget)
      {
        var clipboardToUse = ClipboardManager.GetCurrentClipboardState();

        // The out dictionary records, for each conversion, whether it targets the node or its
        // flow.
        var availableConversions = GetConversions(target, targetPresenter, clipboardToUse, out var conversionsTargets).ToArray();
        if (availableConversions.Length == 0)
        {
          return null;
        }

        // A null answer from the dialog ends the command without pasting.
        int? optionsResult = Runtime.Instance.SelectOption(
          targetPresenter.Aggregator,
          availableConversions.Select(conv => conv.TargetKind).ToArray(),
          CommandMessageId.SelectConversion,
          GetDisplayName(target, targetPresenter)
        );
        if (optionsResult != null)
        {
          // The option index matches availableConversions, since the options were built from it in
          // order.
          var selectedConversion = availableConversions[optionsResult.Value];

          // Object conversions go through the full object paste, including single-element override
          // prompts; anything else is a text conversion.
          if (selectedConversion is IKindConversion converterFromClipboard)
          {
            var conversionTarget = conversionsTargets[selectedConversion];
            return EditCommands.Paste.PasteObjects(clipboardToUse, conversionTarget, originalTarget, targetPresenter, converterFromClipboard);
          }
          else
          {
            var converterFromText = (IConversionFromText)selectedConversion;
            return EditCommands.Paste.PasteText(clipboardToUse, conversionsTargets[selectedConversion], targetPresenter, converterFromText);
          }
        }
        return null;
      }

      /// <summary>
      /// Object conversions come first for the node and then its flow; text conversions are added
      /// only for target kinds not yet listed, each remembering its paste target.
      /// </summary>
      public static List<IConversionToObject> GetConversions(IPasteTarget target, IPresenter targetPresenter, ClipboardManager? clipboard, out IDictionary<IConversionToObject, IPasteTarget> conversionsTargets)
      {
        Dictionary<IConversionToObject, IPasteTarget> conversionsTargetsTemp = new Dictionary<IConversionToObject, IPasteTarget>();
        IPasteTarget? secondTarget = null;
        if (target is INodeWithFlow nodeWithFlow)
        {
          secondTarget = nodeWithFlow.Flow;
        }
        List<IConversionToObject> availableConversions = new List<IConversionToObject>();
        // A clipboard holding several kinds gets no object conversions at all, only the text ones
        // below.
        if (clipboard != null && clipboard.KindsInClipboard.IsSingle()) // only convert a single kind of item
        {
          availableConversions.AddRange(clipboard.GetSupportedImportsForSingleKindInClipboard(target, targetPresenter).Cast<IConversionToObject>());
          availableConversions.Apply(conv => conversionsTargetsTemp.Add(conv, target));
          if (secondTarget != null)
          {
            var secondaryAvailableConversions = clipboard.GetSupportedImportsForSingleKindInClipboard(secondTarget, targetPresenter).Cast<IConversionToObject>();
            secondaryAvailableConversions.Apply(conv => conversionsTargetsTemp.Add(conv, secondTarget));
            availableConversions.AddRange(secondaryAvailableConversions);
          }
        }
        if (ClipboardManager.CanPasteTextInto(target, targetPresenter))
        {
          foreach (var textConv in ConversionFromText.GetConversions(target, targetPresenter))
          {
            if (!availableConversions.Any(conv => conv.TargetKind == textConv.TargetKind))
            {
              availableConversions.Add(textConv);
              conversionsTargetsTemp.Add(textConv, target);
            }
          }
          // The node's text conversions are added before the flow's, so a kind offered by both
          // keeps the node as its target.
          if (secondTarget != null)
          {
            foreach (var textConv in ConversionFromText.GetConversions(secondTarget, targetPresenter))
            {
              if (!availableConversions.Any(conv => conv.TargetKind == textConv.TargetKind))
              {
                availableConversions.Add(textConv);
                conversionsTargetsTemp.Add(textConv, secondTarget);
              }
            }
          }
        }
        conversionsTargets = conversionsTargetsTemp;
        return availableConversions;
      }
    }
  }
}
