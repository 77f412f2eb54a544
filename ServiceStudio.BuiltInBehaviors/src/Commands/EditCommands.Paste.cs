/*
 * Paste is a multiple-target command whose inner commands turn context-menu, canvas,
 * single-selection and multiple-selection targets into an ExtendedPasteTarget. Each records
 * whether pasting may fall back to related containers. InnerCanExecute and InnerExecute try the
 * target and, for a node with a flow, that flow too. Objects go through CanPasteObjects and
 * PasteObjects, and text through CanPasteTextInto and PasteText. CanPasteObjects may swap the
 * target for a parent, custom view parent or grandparent target when fallback is allowed.
 * PasteObjects confirms singleton replacements and warnings with the user, then pastes directly,
 * as a slow operation, or as a cancellable very slow operation.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BridaNia.MetaModel.ModelFeatures;
using BridaNia.RuntimeCommon;
using BridaNia.ServiceStudio.ShortcutKeys;

using ServiceStudio.Commands.Auxiliar;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.CopyPaste;
using ServiceStudio.Framework.DependencyInjection;
using ServiceStudio.Framework.DependencyInjection.KnownServices;
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.NRNodes;
using static ServiceStudio.Model.ProcessNodes;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.Presenter;

#nullable enable

namespace ServiceStudio.Commands
{
  public static partial class EditCommands
	{
    [Command(DisplayName = DisplayMessages.Command_Paste_Label_Paste, Icon=Images.Paste, ShortcutKey = ShortcutKey.Ctrl_V )] // this can't be BeforeItem=Copy because of the edit menu
    public sealed class Paste : MultipleTargetCommand<Paste, EditCommands.ExtendedPasteTarget>
    {
      /// <summary>
      /// Pastes into the clicked target itself, with no fallback to its parent.
      /// </summary>
      [Command(ThrowExceptionOnAccessDenied=false, InteractionType = InteractionType.ContextMenu)]
      public sealed class FromContextMenu : InnerCommand<Paste.FromContextMenu, IPasteTarget>
      {
        protected override ExtendedPasteTarget GetRealTarget(IPasteTarget target, IPresenter targetPresenter)
        {
          return new ExtendedPasteTarget(target, targetPresenter, allowPasteFromSibling: false);
        }
      }

      /// <summary>
      /// With nothing selected on the canvas, the object open in the editor becomes the target;
      /// ObjectInEdition is expected to be non-null.
      /// </summary>
      [Command(ThrowExceptionOnAccessDenied=false, InteractionType = InteractionType.AllEditorContextMenus)]
      public sealed class FromEditorCanvas : InnerCommand<Paste.FromEditorCanvas, NoSelectionCommandTarget>
      {
        protected override ExtendedPasteTarget GetRealTarget(NoSelectionCommandTarget target, IPresenter targetPresenter)
        {
          return new ExtendedPasteTarget(target.ObjectInEdition!, targetPresenter, allowPasteFromSibling: false);
        }
      }

      /// <summary>
      /// Handles a single selection for every interaction type, with fallback allowed; it is hidden
      /// during a merge and when the target object doesn't apply.
      /// </summary>
      [Command(ThrowExceptionOnAccessDenied=false, InteractionType = InteractionType.All)]
      public sealed class FromSingleSelectionAlwaysShow : InnerCommand<Paste.FromSingleSelectionAlwaysShow, IPasteTarget>
      {
        protected override ExtendedPasteTarget GetRealTarget(IPasteTarget target, IPresenter targetPresenter)
        {
          return new ExtendedPasteTarget(target, targetPresenter, allowPasteFromSibling: true);
        }

        protected override bool InnerAppliesTo(IPasteTarget target, IPresenter targetPresenter)
        {
          if (targetPresenter.MergeContext.IsMerge())
          {
            return false;
          }

          return target.Object.AppliesToObject();
        }

        protected override bool InnerCanExecute(IPasteTarget target, IPresenter targetPresenter)
        {
          return base.InnerCanExecute(target, targetPresenter) && target.Object.CanExecute();
        }
      }

      [Command(ThrowExceptionOnAccessDenied=false, InteractionType = InteractionType.All)]
      public sealed class FromNoSelectionAlwaysShow : InnerCommand<Paste.FromNoSelectionAlwaysShow, NoSelectionCommandTarget>
      {
        public override bool MayApplyToReadOnlyPresenters => true; // Ctrl+V in Open Element can paste in One-Click Publish module

        protected override ExtendedPasteTarget GetRealTarget(NoSelectionCommandTarget target, IPresenter targetPresenter)
        {
          return new ExtendedPasteTarget(target.ObjectInEdition!, targetPresenter, allowPasteFromSibling: true);
        }

        /// <summary>
        /// Applies whenever a presenter exists and no merge is in progress.
        /// </summary>
        protected override bool InnerAppliesTo(NoSelectionCommandTarget target, IPresenter? targetPresenter)
        {
          if (targetPresenter == null || targetPresenter.MergeContext.IsMerge())
          {
            return false;
          }
          return true;
        }
      }

      [Command(ThrowExceptionOnAccessDenied=false, InteractionType = InteractionType.ContextMenu)]
      public sealed class FromMultipleSelectionAlwaysShow : InnerCommand<Paste.FromMultipleSelectionAlwaysShow, MultipleSelectionCommandTarget>
      {
        /// <summary>
        /// Finds one target for a multi-selection. Links are ignored and all remaining objects must
        /// share a parent. The result is a caret after the last selected widget when that parent
        /// holds top-level widgets and the widget isn't a placeholder; otherwise it is the shared
        /// parent. Returns null for a null target, a links-only selection or mixed parents.
        /// </summary>
        private IPasteTarget? InnerGetRealTarget(MultipleSelectionCommandTarget target)
        {
          if (target == null)
          {
            return null;
          }
          // Note this command won't execute if some of the selected objects are links, so we can safely filter down to all selected non-link objects
          var objectsAndTargets = target.TargetsAndObjects.Where(to => !(to.Second is AbstractLink)); // the pairs (targets, objects)
          if (objectsAndTargets.IsEmpty())
          {
            return null;
          }
          IEnumerable<AbstractObject> objects = objectsAndTargets.Select(to => to.Second); // only objects (interest part)
          AbstractObject? parent = objects.First().GetParent();

          // Check if all the objects belong to the same parent. If they're not from the same parent we can't paste into anything
          if (!objects.Skip(1).All(obj => obj.GetParent() == parent))
          {
            return null;
          }
          AbstractObject? lastSelectedObject = objects.Last();
          if (lastSelectedObject is AbstractWidget lastSelectedObjectAsWidget && parent is ITopLevelWidgetParent
            && !(lastSelectedObjectAsWidget is IPlaceholderWidget)) // In custom widgets, placeholders cannot contain widgets
          {
            // If the parent is a screen or block, and the last selected object is a widget, we want
            // to be able to paste content right after this object, not inside the container.
            return new WidgetCaretPosition((IWidgetCommandTarget)objectsAndTargets.Last().First, after: true);
          }
          else
          {
            return parent;
          }
        }

        /// <summary>
        /// A null from InnerGetRealTarget gives an ExtendedPasteTarget whose Target is null, which
        /// the outer InnerAppliesTo and InnerCanExecute both reject.
        /// </summary>
        protected override ExtendedPasteTarget GetRealTarget(MultipleSelectionCommandTarget target, IPresenter targetPresenter)
        {
          return new ExtendedPasteTarget(InnerGetRealTarget(target), targetPresenter, allowPasteFromSibling: false);
        }

        protected override bool InnerAppliesTo(MultipleSelectionCommandTarget target, IPresenter targetPresenter)
        {
          if (targetPresenter.MergeContext.IsMerge())
          {
            return false;
          }

          // Unlike Delete's all-objects rule, one applicable selected object is enough, both here
          // and in InnerCanExecute.
          return target.Objects.Any((obj) => obj.AppliesToObject());
        }

        protected override bool InnerCanExecute(MultipleSelectionCommandTarget target, IPresenter targetPresenter)
        {
          if(base.InnerCanExecute(target, targetPresenter))
          {
            return target.Objects.Any((obj) => obj.CanExecute());
          }
          else
          {
            return false;
          }
        }
      }

      /// <summary>
      /// Restricts which child collections of Object may receive the paste; CanPasteObjects builds
      /// it for the parent, custom view and grandparent fallbacks.
      /// </summary>
      private sealed class CollectionRestrictedPasteTarget : IPasteTarget
      {
        ESpace? ICommandTarget.OwnerESpace => this.Object?.OwnerESpace;

        public AbstractObject? Object { get; set; }
        public IEnumerable<CollectionMetadata>? Collections { get; set; }
      }

      protected override bool InnerAppliesTo(ExtendedPasteTarget extendedTarget, IPresenter targetPresenter)
      {
        if (targetPresenter.MergeContext.IsMerge())
        {
          return false;
        }

        // The resolved target can be null, for example when a multi-selection has no common
        // parent.
        if (extendedTarget == null || extendedTarget.Target == null)
        {
          return false;
        }

        IPasteTarget target = extendedTarget.Target;
        if (!target.Object.AppliesToObject())
        {
          return false;
        }

        return ClipboardManager.AnyPasteEverPossible(target, targetPresenter);
      }

      protected override bool InnerCanExecute(ExtendedPasteTarget extendedTarget, IPresenter targetPresenter)
      {
        if (extendedTarget == null || extendedTarget.Target == null)
        {
          return false;
        }

        IPasteTarget target = extendedTarget.Target;
        if (!target.Object.AppliesToObject() || !target.Object.CanExecute())
        {
          return false;
        }

        IPasteTarget? secondaryTarget = null;
        if (target is INodeWithFlow nodeWithFlow)
        {
          secondaryTarget = nodeWithFlow.Flow;
        }

        // Check the target first and then its flow, if there is one
        for (int i = 0; i < (secondaryTarget == null ? 1 : 2); i++)
        {
          if (ClipboardManager.CanPasteTextInto(target, targetPresenter))
          {
            return true;
          }

          var clipboard = ClipboardManager.PeekCurrentClipboardState();
          if (clipboard == null)
          {
            return false;
          }

          if (clipboard.ContainsObjects)
          {
            // Objects in an invalid version are accepted so that executing tells the user why they can't be pasted
            if (!clipboard.ContainsValidVersion())
            {
              return true;
            }

            // The ref may swap target for a fallback, but only the answer matters here; target is
            // overwritten with the flow for the next pass.
            if (CanPasteObjects(clipboard, ref target, targetPresenter, extendedTarget.AllowPasteFromSibling, out bool _))
            {
              return true;
            }
          }

          target = secondaryTarget!;
        }

        return false;
      }

      /// <param name="target">Target to paste into or to if can paste into <see cref="WidgetCaretPosition.Parent"/> instead</param>
      internal static bool CanPasteObjects(ClipboardManager clipboard, ref IPasteTarget target, IPresenter targetPresenter, bool allowPasteFromSibling, out bool usesConversion)
      {
        // Every CanPasteObjectsInto call sets usesConversion, so after a successful fallback it
        // describes that fallback, and after failure it keeps the last attempt's value.
        if (clipboard.CanPasteObjectsInto(target, targetPresenter, out usesConversion))
        {
          return true;
        }

        if (allowPasteFromSibling && target is not WidgetCaretPosition && target.Collections.IsEmpty()) // only the targets created by EditCommands.Paste.FromSingleSelectionAlwaysShow and EditCommands.Paste.FromNoSelectionAlwaysShow
        {
          // Try pasting into parent instead
          AbstractObject? parent = target.Object.GetParent();
          // First fallback, the parent: a widget under a top-level widget parent becomes a caret
          // right after itself; otherwise the parent is limited to the collection the target lives
          // in.
          if (parent != null)
          {
            IPasteTarget parentPasteTarget;
            if(target is IWidgetCommandTarget widgetTarget && parent is ITopLevelWidgetParent)
            {
              parentPasteTarget = new WidgetCaretPosition(widgetTarget, after: true);
            }
            else
            {
              // Paste to parent is the same as pasting to caret position within the node's
              // children collection, but allow child collections to be based only on folders
              // from the current child.
              parentPasteTarget = new CollectionRestrictedPasteTarget()
              {
                Object = parent,
                Collections = target.Object.CollectionMetadata.ToEnumerable()
              };
            }
            if(clipboard.CanPasteObjectsInto(parentPasteTarget, targetPresenter, out usesConversion))
            {
              // The caller's target is replaced through ref so that the paste later goes where
              // this check succeeded.
              target = parentPasteTarget;
              return true;
            }
          }

          // Try pasting into custom view model (i.e. going from tree to custom view)
          AbstractObject? customViewParent = target.Object.CustomViewParent;
          // Second fallback, the custom view parent, limited to its collections in the same ESpace
          // tree folder as the target.
          if(customViewParent != null)
          {
            string folder = target.Object.CollectionMetadata.ESpaceTreeFolder;
            var customViewParentPasteTarget = new CollectionRestrictedPasteTarget()
            {
              Object = customViewParent,
              Collections = target.Object.CustomViewParent!.ChildCollections.Where(col => col.ESpaceTreeFolder == folder)
            };
            if(clipboard.CanPasteObjectsInto(customViewParentPasteTarget, targetPresenter, out usesConversion))
            {
              target = customViewParentPasteTarget;
              return true;
            }
          }

          // Try pasting into custom view parent's custom view parent (i.e. going from custom view to tree)
          // In Properties we can add actions and UDFs and these and their outputs can be selected
          // By going to custom view parent, we can then paste actions and UDFs in the tree
          if(parent is {AbstractObjectKind.IsESpaceTreeGroupOwner: true})
          {
            string folder = target.Object.CollectionMetadata.ESpaceTreeFolder;
            var grandParentPasteTarget = new CollectionRestrictedPasteTarget()
            {
              Object = parent.GetParent(),
              Collections = parent.GetParent()!.ChildCollections.Where(col => col.ESpaceTreeFolder == folder)
            };
            if(clipboard.CanPasteObjectsInto(grandParentPasteTarget, targetPresenter, out usesConversion))
            {
              target = grandParentPasteTarget;
              return true;
            }
          }
        }

        return false;
      }

      // This can only be executed if CanExecute is true with the same clipboard
      protected override CommandResult? InnerExecute(ExtendedPasteTarget extendedTarget, IPresenter targetPresenter, ICommandTarget originalTarget)
      {
        var target = extendedTarget.Target!; // may receive the top of the tree of the node or element where the user wishes to paste
        // The clipboard may be null; pasting objects is then skipped, but pasting text is still
        // tried.
        var clipboard = ClipboardManager.GetCurrentClipboardState();

        IPasteTarget? secondaryTarget = null; // only set when the target is a node with a flow
        var nodeWithFlow = target as INodeWithFlow;
        if (nodeWithFlow != null)
        {
          secondaryTarget = nodeWithFlow.Flow;
        }

        // When a confirmation handler is registered and answers false, nothing is pasted; with no
        // handler, or a null answer, the paste goes on.
        var handler = AutoRegistryDependency.Get<IInteractionConfirmationService>()?.SingleOrDefault();
        if (handler?.CanPasteObjectInTarget(target, clipboard) == false)
        {
          return null;
        }

        CommandResult? resultFromSecondaryTarget = null;
        if (secondaryTarget != null)
        {
          // For the flow: without conversion the objects are pasted there at once; with conversion
          // the flow is used only if the node itself can't take them. Failing both, text is tried
          // on the flow. The node check passes target by ref, so a fallback it finds also changes
          // the primary target used below.
          if (clipboard != null && CanPasteObjects(clipboard, ref secondaryTarget, targetPresenter, extendedTarget.AllowPasteFromSibling, out bool secondaryUsesConversion))
          {
            if (!secondaryUsesConversion)
            {
              // paste objects in secondary target
              resultFromSecondaryTarget = PasteObjects(clipboard, secondaryTarget, originalTarget, targetPresenter);
            }
            else
            {
              if (!CanPasteObjects(clipboard, ref target, targetPresenter, extendedTarget.AllowPasteFromSibling, out bool primaryUsesConversion))
              {
                resultFromSecondaryTarget = PasteObjects(clipboard, secondaryTarget, originalTarget, targetPresenter);
              }
            }
          }
          else if (ClipboardManager.CanPasteTextInto(secondaryTarget, targetPresenter))
          {
            resultFromSecondaryTarget = PasteText(clipboard, secondaryTarget, targetPresenter, null);
          }
        }

        CommandResult? resultFromPrimaryTarget = null;
        if (clipboard != null && CanPasteObjects(clipboard, ref target, targetPresenter, extendedTarget.AllowPasteFromSibling, out bool usesConversion))
        {
          // Trace: the flow took the objects and the node needs conversion, so usesConversion is
          // true and the secondary result is set, and the node is skipped. Without conversion,
          // both receive the objects.
          if ((!usesConversion || resultFromSecondaryTarget == null) && // allow to paste objects in both primary and secondary targets, but only paste in secondary if primary fails
            (nodeWithFlow == null || target.Object == secondaryTarget!.Object.GetParent())) // prevent pasting in diferent nodes when pasting in configure tab
          {
            resultFromPrimaryTarget = PasteObjects(clipboard, target, originalTarget, targetPresenter);
          }
        }
        else if (ClipboardManager.CanPasteTextInto(target, targetPresenter))
        {
          // paste text in primary target
          resultFromPrimaryTarget = PasteText(clipboard, target, targetPresenter, null);
          // A text paste into the node that yields no result ends the command, and any result from
          // the flow is not returned.
          if (resultFromPrimaryTarget == null) return null;
        }

        if (resultFromPrimaryTarget != null || resultFromSecondaryTarget != null)
        {
          // Both results are combined with CommandResult's + operator, and every pasted
          // AbstractDataSet is reported to telemetry.
          var result = resultFromPrimaryTarget + resultFromSecondaryTarget;
            
          // Telemetry to capture Data Set created 
          result.Objects.Where(obj => obj is AbstractDataSet).Apply(o => DataSetTelemetryHelper.SendDataSetCreationTelemetry((AbstractDataSet)o, null));
          
          // A single pasted flow, content node of either node family, or named process activity is
          // opened in a new editor instead of being selected.
          if (result.Objects.IsSingle())
          {
            var singleResult = result.Objects.FirstOrDefault();
            switch (singleResult)
            {
              case AbstractFlow: // or the below
              case Model.Nodes.AbstractContentNode:
              case Model.NRNodes.AbstractContentNode:
              case AbstractNamedProcessActivity:
                return CommandResult.OpenNew(singleResult);
            }
          }
          return result;
        }

        // If the clipboard contains objects and deserialization failed because of version problems,
        // tell the user.
        if (clipboard != null && clipboard.ContainsObjects && !clipboard.ContainsValidVersion(out bool clipboardContainsModelFeatures, out IEnumerable<ModelFeature> missingModelFeatures))
        {
          if (!clipboardContainsModelFeatures)
          {
            Runtime.Instance.ShowMessage(targetPresenter.Aggregator, CommandMessageId.InvalidPasteVersion);
          }
          else if (missingModelFeatures.Any())
          {
            Runtime.Instance.ShowMessage(targetPresenter.Aggregator, CommandMessageId.InvalidPasteModelFeatures);
          }
        }

        return null;
      }

      internal static CommandResult? PasteText(ClipboardManager? clipboard, IPasteTarget target, IPresenter targetPresenter, IConversionFromText? conversionToUse)
      {
        // A widget in text edit mode pastes the text itself, and no command result is produced.
        if (target is IWidgetWithEditableTextInEditModeCommandTarget caretPosition)
        {
          caretPosition.PasteText();
          return null;
        }
        else
        {
          return ClipboardManager.PasteTextInto(target, targetPresenter, conversionToUse);
        }
      }

      /// <summary>
      /// Re-checks the target without a presenter. Each single-element collection entry that would
      /// replace an existing element is confirmed one by one; any answer other than Yes cancels
      /// before the model changes, because existing singletons are deleted only after all answers
      /// are Yes.
      /// </summary>
      internal static CommandResult? PasteObjects(ClipboardManager? clipboard, IPasteTarget target, ICommandTarget? originalTarget, IPresenter targetPresenter, IKindConversion? conversionToUse = null)
      {
        AbstractObject targetParent = target.Object;
        string targetParentLabel = targetParent.AbstractObjectKind.GetDisplayName(targetParent);
        if (!clipboard!.CanPasteObjectsInto(target, null))
        {
          return null;
        }

        var singleElementsInClipboard = clipboard.GetSingleElementsInCollectionsToOverride(target, conversionToUse);
        foreach (var pair in singleElementsInClipboard)
        {
          // Check if there is already another element of that kind in collection and clipboard,
          // then warn user that only one is allowed
          var messageResult = Runtime.Instance.ShowMessage(targetPresenter.Aggregator, 
            CommandMessageId.SingletonToOverrideInPaste, 
            pair.First.DisplayName, 
            targetParentLabel, 
            targetParent.DisplayName);
          if (messageResult != ShowMessageResult.Yes)
          {
            return null;
          }
        }
        ClipboardManager.DeleteSingleElementsInCollections(target, singleElementsInClipboard);

        var warnings = new List<string>();

        CommandResult? result;
        bool wasCancelled = false;
        // The very slow path is cancellable and shows progress after five seconds. Otherwise more
        // than five clipboard objects use a slow operation (6 go slow, 5 go direct), and both of
        // these paths use CancellationToken.None.
        if (FeaturesProvider.Values.WrapEditCommandsInDelayedVerySlowOperations)
        {
          CommandResult? innerResult = null;
          Runtime.Instance.DoVerySlowCancellableOperation(targetPresenter.Aggregator, 
            "Pasting...", (token, _) => 
            {
              innerResult = clipboard.PasteObjectsInto(target, originalTarget, targetPresenter, warnings, conversionToUse, token);
              if (token.IsCancellationRequested)
              {
                wasCancelled = true;
              }
            }, VerySlowOperationId.PasteCommand, new Common.ExecutionBehavior() { DisplayDelay = TimeSpan.FromSeconds(5), PausesParentExecution = true, FlushPendingOperations = false });
          result = innerResult;
        }
        else if (clipboard.NumObjectsInClipboard > 5)
        {
          result = Runtime.Instance.DoSlowOperation(targetPresenter.Aggregator,
           () => clipboard.PasteObjectsInto(target, originalTarget, targetPresenter, warnings, conversionToUse, System.Threading.CancellationToken.None));
        }
        else
        {
          result = clipboard.PasteObjectsInto(target, originalTarget, targetPresenter, warnings, conversionToUse, System.Threading.CancellationToken.None);
        }

        if (FeaturesProvider.Values.WrapEditCommandsInDelayedVerySlowOperations && wasCancelled)
        {
          throw new AbortCommandException();
        }

        // Warnings are joined one per line and shown only when no conversion was requested.
        // Declining aborts the command after the objects have already been pasted.
        if (warnings.Count > 0 && conversionToUse == null)
        {
          if (Runtime.Instance.ShowMessage(targetPresenter.Aggregator, CommandMessageId.WarningsInPaste, 
            string.Join(Environment.NewLine, warnings)) != ShowMessageResult.Yes)
          {
            // The user already saw the warnings, so abort without further messages
            throw new AbortCommandException();
          }
        }

        return result;
      }

      private static CommandResult? GetCommandResult(IPasteTarget target, IEnumerable<AbstractObject> pastedObjects)
      {
        var pastedElementsInside = pastedObjects.Where(obj => obj != null && obj.GetParent() == target.Object);
        if (!pastedElementsInside.IsEmpty())
        {
          return CommandResult.Select(pastedElementsInside);
        }
        return null;
      }

      protected override ShortcutKey GetAlternativeShortcutKey(ICommandTarget target, IPresenter targetPresenter, ShortcutKeysMappings mappings)
      {
        return mappings.PasteAlternativeShortcutKey;
      }

      /// <summary>
      /// Targets without sibling fallback set AllowToBubbleUpWhenDisabledOnKeyPress, so a key press
      /// on the disabled item may bubble up; the AlwaysShow variants with fallback don't set it.
      /// </summary>
      protected override void CustomizeInteractionItem(InteractionItem interactionItem, ExtendedPasteTarget? target, IPresenter targetPresenter, InteractionType interactionType)
      {
        if (target != null && target.AllowPasteFromSibling == false)
        {
          interactionItem.AllowToBubbleUpWhenDisabledOnKeyPress = true;
        }
      }
    }
  }
}
