/*
 * Removes the selected model objects and then decides what to select, open or put the caret next
 * to. CommandCanExecute and CommandExecute are internal so that Cut and DeleteOutputParameter
 * reuse them. CommandExecute wraps RunDelete in a slow operation or a cancellable very slow
 * operation. RunDelete first drops nested targets and records what it needs from the model before
 * deleting: the previous tree element, the visible parents and the neighbor widgets. It then
 * deletes and picks the follow-up CommandResult from that saved state. DummyDelete reports
 * Delete's label, icon and shortcuts but is never enabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BridaNia.RuntimeCommon;
using BridaNia.ServiceStudio.ShortcutKeys;

using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Links;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.Variables;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.Presenter;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;

#nullable enable

namespace ServiceStudio.Commands
{
  public static partial class EditCommands
	{
    [Command(Icon=Images.Delete)]
    public sealed class Delete : EditCommand<Delete>
    {
      protected override ShortcutKey GetShortcutKey(ICommandTarget target, IPresenter targetPresenter, ShortcutKeysMappings mappings)
      {
        return mappings.DeleteShortcutKey;
      }

      protected override ShortcutKey GetAlternativeShortcutKey(ICommandTarget target, IPresenter targetPresenter, ShortcutKeysMappings mappings)
      {
        return mappings.DeleteAlternativeShortcutKey;
      }

      protected override string GetDisplayName(IEnumerable<AbstractObject> target, IPresenter targetPresenter)
      {
        // One DiagramEntity in the selection is enough to switch to the "delete in diagram" label;
        // for example, an entity plus a diagram entity gets the diagram label.
        var differentBehaviorElement = target.Any(obj => obj is DiagramEntity);
        if (!differentBehaviorElement)
        {
          return DisplayMessages.Command_Delete_Label_Delete;
        }  
        else
        {
          return DisplayMessages.Command_DeleteInDiagram_Label;
        }
      }

      protected override bool InnerCanExecute(IEnumerable<AbstractObject> target, IPresenter targetPresenter)
      {
        return base.InnerCanExecute(target) && CommandCanExecute(target, targetPresenter);
      }

      protected override CommandResult? InnerExecute(IEnumerable<AbstractObject> target, IPresenter targetPresenter)
      {
        return CommandExecute(target, targetPresenter);
      }

      protected override bool AppliesToContextMenu(IEnumerable<AbstractObject> objs)
      {
        // When FirstIfSingleOrDefault yields null, the command applies. A single object needs
        // either no special ordering or to be a placeholder argument widget.
        var singleObj = objs.FirstIfSingleOrDefault();
        // Placeholders are special ordered widgets but they can be deleted.
        return singleObj == null || !(singleObj).HasSpecialOrdering() || singleObj is IPlaceholderArgumentWidget;
      }

      protected override bool DisallowInteractionType(InteractionType interactionType)
      {
        // The bitwise test finds the nested-modal-dialog flag even when it is combined with other
        // interaction flags.
        return (interactionType & InteractionType.NestedInModalDialog) != 0;
      }

      protected override bool InnerAppliesTo(IEnumerable<AbstractObject> target, IPresenter targetPresenter)
      {
        return base.InnerAppliesTo(target, targetPresenter) && CommandAppliesTo(target, targetPresenter);
      }

      internal static bool CommandAppliesTo(IEnumerable<AbstractObject> target, IPresenter targetPresenter)
      {
        // Any output parameter in a non-empty selection excludes this command;
        // DeleteOutputParameter.InnerAppliesTo is the exact complement, so exactly one of the two
        // applies.
        return target.IsEmpty() || target.OfType<GenericOutputParameter>().IsEmpty();
      }

      internal static bool CommandCanExecute(IEnumerable<AbstractObject> target, IPresenter targetPresenter)
      {
        // A single widget is decided by its own CanBeDeleted rule, and FilterTarget is skipped.
        if (target.FirstIfSingleOrDefault() is IWidget widget)
        {
          return widget.CanBeDeleted();
        }
        if (target.Any())
        {
          // For several objects or a single non-widget, every filtered object must be
          // user-deletable; an empty selection falls through to false.
          var filteredTargets = FilterTarget(target);
          bool allCanBeDeleted = filteredTargets.All(obj => obj.CanBeUserDeleted);
          return allCanBeDeleted;
        }

        return false;
      }

      // Select only targets that can't be children/grand-children of other targets
      private static IEnumerable<AbstractObject> FilterTarget(IEnumerable<AbstractObject> target)
      {
        // If there's an element which is a child or grandchild of another element to delete, it shouldn't be deleted.
        target = target.Where(obj => !target.Any(otherObj => obj.IsChildOf(otherObj))).ToArray();

        // Custom widgets don't have a DirectChildren as the placeholders aren't part of the actual children.
        // Since we want to delete them, create a new list with the placeholders.
        target = target.SelectMany(obj =>
          obj is IPlaceholderArgumentWidget ?
            ((AbstractWidget)obj).GetChildWidgets().Cast<AbstractObject>() :
          obj is CustomPlaceholderWidget ?
            ((AbstractWidget)obj).GetChildWidgets().Cast<AbstractObject>() :
            obj.ToEnumerable()
        ).ToArray();

        // The nesting filter compares each object with the whole original selection, so the order
        // doesn't matter: selecting parent P and its grandchild G keeps only P.
        return target;
      }

      /// <summary>
      /// <see langword="null"/> in case of errors/cases we're expecting.
      /// </summary>
      internal static CommandResult? CommandExecute(IEnumerable<AbstractObject> target, IPresenter targetPresenter)
      {
        // Without the flag, RunDelete runs as a slow operation with a default token that is never
        // cancelled, and its result is returned as is.
        if (!FeaturesProvider.Values.WrapEditCommandsInDelayedVerySlowOperations)
        {
          return Runtime.Instance.DoSlowOperation(targetPresenter.Aggregator, () => RunDelete(target, targetPresenter, default));
        }
        else
        {
          // The result and the cancel flag are captured by the callback so that the outcome
          // produced inside the operation is available after it returns.
          CommandResult? result = null;
          bool wasCancelled = false;
          Runtime.Instance.DoVerySlowCancellableOperation(targetPresenter.Aggregator,  "Deleting...", 
            (token, _) =>
            {
              result = RunDelete(target, targetPresenter, token);
              if (token.IsCancellationRequested)
              {
                wasCancelled = true;
              }
            }, VerySlowOperationId.DeleteCommand, new Common.ExecutionBehavior() { DisplayDelay = TimeSpan.FromSeconds(5), PausesParentExecution = true, FlushPendingOperations = false });
          if (wasCancelled)
          {
            // A cancelled run throws instead of returning null. Elements already deleted before
            // the cancellation stay deleted.
            throw new AbortCommandException();
          }
          return result;
        }
      }

      /// <summary>
      /// Every value that depends on the model as it was is gathered before the deletion loop: the
      /// previous tree element, the visible parents, the neighbors and the tree visibility. Each
      /// cancellation check returns null.
      /// </summary>
      private static CommandResult? RunDelete(IEnumerable<AbstractObject> target, IPresenter targetPresenter, System.Threading.CancellationToken cancellationToken)
      {
        if(cancellationToken.IsCancellationRequested)
        {
          return null;
        }

        target = FilterTarget(target);

        // Find the element shown before the deleted one in the ESpaceTree while it still exists
        AbstractObject? previousElement = null;
        var singleObj = target.FirstIfSingleOrDefault();
        // Only a single element shown in the ESpace tree gets a previous element; a null singleObj
        // fails the == true test through ?. propagation.
        if (singleObj?.CollectionMetadata.IsShownInESpaceTree == true)
        {
          // For an orderable element that isn't first, the previous element is its predecessor in
          // the sequence: index 3 gives the element at index 2.
          if (singleObj.IsOrderable && singleObj.GetIndexInParentSequence() != 0)
          {
            // Check if there is an element before the selected one (deleted one)
            previousElement = singleObj.GetSequence()[singleObj.GetIndexInParentSequence() - 1];
          }
          else
          {
            // no element exists before the selected one.
            // Go over all the concerned DirectChildren until the selected one and
            // get the element right before it according to the criteria we established
            var allPreviousChildren = singleObj.GetParent().ChildCollections
              .Where(col => col.IsShownInESpaceTree && col.ESpaceTreeFolder == singleObj.CollectionMetadata.ESpaceTreeFolder)
              .SelectMany(col => col.GetCollection(singleObj.GetParent()).AsAbstractObjectEnumerable)
              .Where(o => o.IsUserVisible)
              .OrderBy(o => o);
            // The candidates are the parent's visible children in collections of the same tree
            // folder, sorted. For an order [A, B, C] with C deleted, B is chosen; with A deleted,
            // nothing is chosen.
            if (allPreviousChildren.First() != singleObj)
            {
              previousElement = allPreviousChildren.TakeWhile(o => o != singleObj).LastOrDefault();
            }
          }
        }

        // Collect the visible parents of the elements being deleted
        var parentsOfDeleted = new HashSet<AbstractObject>();
        // Each element adds its nearest user-visible ancestor, and the HashSet merges duplicates,
        // so two deleted siblings yield one parent.
        foreach (var elem in target)
        {
          if (cancellationToken.IsCancellationRequested)
          {
            return null;
          }

          AbstractObject parent;
          // Kinds flagged to open their grandparent skip one level, widgets in the selected editor
          // use their direct parent, and other elements prefer CustomViewParent when it is set.
          if (elem.AbstractObjectKind.OpenGrandParentInsteadOfParentWhenSelecting)
          {
            parent = elem.GetParent().GetParent();
          }
          else if (elem is AbstractWidget && targetPresenter == targetPresenter.Aggregator.SelectedEditor)
          {
            parent = elem.GetParent();
          }
          else
          {
            parent = elem.CustomViewParent ?? elem.GetParent();
          }
          // Climbs past ancestors that aren't user visible; this loop needs some ancestor to be
          // visible.
          while (!parent.IsUserVisible)
          {
            parent = parent.GetParent();
          }
          parentsOfDeleted.Add(parent);
        }

        // Used only for telemetry: disabled target nodes plus disabled nodes inside deleted action
        // flows. Two disabled nodes and a flow holding one disabled node report n = 3.
        int numDisabled = target.OfType<AbstractNode>().Count(n => n.IsDisabled);
        numDisabled += target.OfType<IActionFlow>().OfType<AbstractFlow>().SelectMany(f => f.Nodes).Count(n => n.IsDisabled);
        if (numDisabled > 0)
        {
          SSTelemetry.Command.General("Delete Disabled Elements", "DeleteDisabled", "", "", "", null, null, new TelemetryParameters { { "n", numDisabled } });
        }
        // Find widgets that can be merged after deleting the given target
        var contiguousWidgets = target.TryGetContiguousWidgets();
        // Without a contiguous widget run, a single selected widget is used on its own.
        if (contiguousWidgets.IsEmpty())
        {
          contiguousWidgets = (target.FirstIfSingleOrDefault() as AbstractWidget).ToEnumerable();
        }

        // The neighbors are captured before deletion; only those that are text widgets are kept as
        // merge candidates.
        AbstractWidget? leftNeighbor = contiguousWidgets.IsEmpty() ? null : contiguousWidgets.First().TryGetSiblingWidget(true);
        AbstractWidget? rightNeighbor = contiguousWidgets.IsEmpty() ? null : contiguousWidgets.Last().TryGetSiblingWidget(false);
        var neighborTexts = new[] { leftNeighbor as ITextWidget, rightNeighbor as ITextWidget }.Where( w => w != null);

        // Read before deletion; when every target's kind is shown in the ESpace tree, the later
        // step returns null instead of opening anything.
        var remainingElementsAreInSameESpaceTree = target.All(obj => obj.AbstractObjectKind.IsShownInESpaceTree);

        // Remove objects from model
        foreach (var elem in target.ToArray())
        {
          if (cancellationToken.IsCancellationRequested)
          {
            return null;
          }

          // Special care is needed when removing elements that can have TopLevelReferenceElement children because when these elements are removed, all children are removed as well
          // In this case, TopLevelReferenceElement need to be removed explicitly in order to have less impact in the model
          if (elem is ITopLevelReferenceElementParent elemWithRefChild)
          {
            // Reference children are deleted one by one first; ToArray snapshots DirectChildren so
            // that the deletions don't alter the sequence being walked.
            elemWithRefChild.AsAbstractObject.DirectChildren.OfType<ITopLevelReferenceElement>().ToArray().Apply((refElem) => refElem.TryDelete(false));

            if(cancellationToken.IsCancellationRequested)
            {
              return null;
            }

            // Only a reference element that is still loaded needs to be removed itself
            if((!elem.IsLoaded) || !(elem is ITopLevelReferenceElement))
            {
              continue;
            }
          }
          if (elem is ITopLevelReferenceElement refElem)
          {
            refElem.TryDelete(false);
          }
          else if (elem is Relationship relationship)
          {
            // A relationship is removed by deleting its Attribute, not the relationship itself.
            var attribute = relationship.Attribute;
            attribute.Delete();
          }
          else
          {
            elem.Delete();
          }

          if (cancellationToken.IsCancellationRequested)
          {
            return null;
          }
        }

        if (cancellationToken.IsCancellationRequested)
        {
          return null;
        }
        // The caret offset is taken from the left text before the merge, so it lands at the join:
        // a left text of 6 characters puts the caret at 6 in the merged widget.
        if (neighborTexts.CanMergeText())
        {
          var mergedTextWidget = (IWidgetWithEditableText)leftNeighbor!;
          var caret = new TextSelection(mergedTextWidget.Text.Length, 0);
          return CommandResult.Select(neighborTexts.MergeText().AsAbstractObject, null, caret);
        }

        var singleParent = parentsOfDeleted.FirstIfSingleOrDefault();
        // With exactly one visible parent that holds top-level widgets, the caret goes next to a
        // surviving neighbor, and the left one is preferred.
        if (singleParent is ITopLevelWidgetParent)
        {
          // Select a neighbor widget
          if (leftNeighbor?.GetParent() == singleParent)
          {
            return CommandResult.PutCaretAfterWidget(leftNeighbor);
          }
          if (rightNeighbor?.GetParent() == singleParent)
          {
            return CommandResult.PutCaretBeforeWidget(rightNeighbor);
          }
        }

        if (remainingElementsAreInSameESpaceTree)
        {
          // We are InPlace Editing a Folder and deleted an element. Don't open any elements to prevent tree from scrolling.
          return null;
        }

        // The tree element recorded before deletion is selected only when none of the earlier
        // outcomes applied.
        if (previousElement != null)
        {
          // Select previous element in the ESpaceTree.
          return CommandResult.Select(previousElement);
        }

        var expandedTemplate = targetPresenter.Aggregator.SelectedEditor;
        // If the single parent is the object open in the selected editor, it is reopened with the
        // same property in edition.
        if (singleParent != null && expandedTemplate != null && expandedTemplate.ObjectInEdition == singleParent)
        {
          return CommandResult.Open(expandedTemplate.ObjectInEdition!, expandedTemplate.PropertyInEdition);
        }

        // A parent that isn't user visible is replaced by its own parent, and unloaded objects are
        // dropped; parents are selected only when the command came from the selected editor's
        // presenter.
        IEnumerable<AbstractObject> objsInESpaceTree = parentsOfDeleted
          .Select(obj => obj.IsUserVisible ? obj : obj.GetParent()).Where(obj => obj.IsLoaded);
        if (objsInESpaceTree.IsEmpty())
        {
          return null;
        }

        if (targetPresenter != expandedTemplate)
        {
          return null;
        }

        return CommandResult.Select(objsInESpaceTree);
      }
    }

    // Delete command that can never be executed
    public class DummyDelete<TConcreteCommand, TargetType> : AutoRegistryCommand<TConcreteCommand, TargetType>
      where TConcreteCommand : DummyDelete<TConcreteCommand, TargetType>, new()
      where TargetType : class, ICommandTarget
    {
      /// <summary>
      /// Always disabled, while still reporting Delete's label, icon and shortcuts for targets of
      /// TargetType.
      /// </summary>
      protected override bool InnerCanExecute(TargetType target, IPresenter targetPresenter)
      {
        return false;
      }

      protected override string GetDisplayName(TargetType target, IPresenter targetPresenter)
      {
        return DisplayMessages.Command_Delete_Label_Delete;
      }

      protected override Icon GetIcon(TargetType target, IPresenter targetPresenter)
      {
        return Images.Delete.ToIcon();
      }

      public override ShortcutKey GetShortcutKey(ShortcutKeysMappings mappings)
      {
        return mappings.DeleteShortcutKey;
      }

      public override ShortcutKey GetAlternativeShortcutKey(ShortcutKeysMappings mappings)
      {
        return mappings.DeleteAlternativeShortcutKey;
      }
    }
  }
}
