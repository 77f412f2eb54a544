/*
 * Places dragged objects just before or after a reference child inside a parent's ordered
 * collection. Handle rejects some targets, runs InnerHandle, and may then wrap newly created web
 * widgets in a fresh container. InnerHandle does one of three things: it splits a
 * multiple-selection drag into per-object drops and combines the results; it reorders an object
 * that is moving within its own collection; or it drops onto the parent, limited to the reference
 * child's collection, and then moves the created objects to the computed index. Adjacent text
 * widgets can be merged afterwards, and test-only drops build feedback without changing the model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Model.PropertyDescriptors;

using ServiceStudio.Model;
using ServiceStudio.DragDrop;
using BridaNia.RuntimeCommon;
using ServiceStudio.Presenter;
using ServiceStudio.Import;
using ServiceStudio.Clone;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.PluginAPI.Model;
using BridaNia.Model.Implementation;
using ContainerKind = ServiceStudio.Model.WebWidgets.Container.Kind;
using EmailContainerKind = ServiceStudio.Model.WebWidgets.EmailContainer.Kind;

namespace ServiceStudio.DragDrop
{
  public sealed class BeforeOrAfterChildGenericDropHandler : BeforeOrAfterChildAbstractDropHandler<BeforeOrAfterChildGenericDropHandler, IImportTarget>
  {
    /// <summary>
    /// Exposes the parent object but narrows the allowed collections, so the nested drop handler
    /// only places objects into the reference child's collection.
    /// </summary>
    private sealed class CollectionRestrictedDropTarget : IImportTarget, IDropTarget
    {
      public AbstractObject Object { get; set; }
      public IEnumerable<CollectionMetadata> Collections { get; set; }
    }

    /// <summary>
    /// Returns -1 with a null collection when the child is null or has a different parent. Returns
    /// -1 with the collection set when that collection is not a sequence; otherwise returns the
    /// child's position in it.
    /// </summary>
    private static int GetIndexOfObjectInParent(AbstractObject parent, AbstractObject child, out CollectionMetadata childCollection)
    {
      if (child == null || child.GetParent() != parent)
      {
        childCollection = null;
        return -1;
      }
      childCollection = child.CollectionMetadata;
      return childCollection.IsSequence ? childCollection.GetSequence(parent).AndCheckNotNull().IndexOf(child) : -1;
    }

    /// <summary>
    /// Entity actions, role actions and web reference methods are refused for before/after drops.
    /// </summary>
    protected override DropResult Handle(IImportTarget dropTarget, object referenceChild, bool after, DropParameters dropParameters)
    {
      if (dropTarget is IEntityAction || dropTarget is IRoleAction || dropTarget is WebReferenceMethod)
        return null;

      DropResult dropResult = InnerHandle(dropTarget, referenceChild, after, dropParameters);
      EncloseDropTargetInNewRowIfNecessary(ref dropResult, dropParameters, dropTarget as ITopLevelWebWidgetParent);
      return dropResult;
    }

    private DropResult InnerHandle(IImportTarget dropTarget, object referenceChild, bool after, DropParameters dropParameters)
    {
      #region Multiple selection drag
      // A multiple selection is handled by dropping each object separately at the same reference
      // point and combining the results.
      MultipleSelectionDrag multipleSelectionDrag = dropParameters.ObjectBeingDragged as MultipleSelectionDrag;
      if (multipleSelectionDrag != null)
      {
        IWidget dropTargetAsWidget = dropTarget as IWidget;
        if (dropTargetAsWidget != null && dropTargetAsWidget.IsNewRuntimeObject())
        {
          // When the target widget is a new runtime object, a selection holding any screen data
          // element, structure type or structure field is refused as a whole.
          if (multipleSelectionDrag.Objects.Any(o => o is IScreenDataElement || o is IStructureType || o is IStructureField))
            return null;
        }
        IEnumerable<IDraggableObject> objectsBeingDragged = multipleSelectionDrag.Objects.Cast<IDraggableObject>();
        // For an after drop, objects are processed in reverse, because each one lands right after
        // the reference and pushes the earlier ones down. For example, dropping A and B after R
        // first gives R,B and then R,A,B. Text merging is only allowed when exactly one object is
        // dragged.
        DropResult[] resultingDrops = (after ? objectsBeingDragged.Reverse() : objectsBeingDragged).Select(
                                         obj => HandleInDifferentTarget(dropTarget.Object, referenceChild, after,
                                           dropParameters.ForDifferentObject(obj, true)
                                                               .AllowingToMergeTextIf(objectsBeingDragged.IsSingle()))
                                       ).ToArray();

        // If any object fails to drop, or the objects disagree on drop type, target override or
        // location override, the whole drop is refused.
        if (resultingDrops.Any(dr => dr == null) ||
            !resultingDrops.Select(dr => dr.Feedback.DropType).Distinct().IsSingle() ||
            !resultingDrops.Select(dr => dr.Feedback.DropTargetOverride).Distinct().IsSingle() ||
            !resultingDrops.Select(dr => dr.Feedback.DropTargetRelativeLocationOverride).Distinct().IsSingle())
          return null;

        // Concatenates the feedback elements, kinds and objects of all the per-object drops, with
        // reordering disabled.
        return new DropResult(
          new DropFeedback(
            resultingDrops.First().Feedback.DropType,
            resultingDrops.SelectMany(dr => dr.Feedback.Elements),
            resultingDrops.First().Feedback.DropTargetOverride,
            resultingDrops.First().Feedback.DropTargetRelativeLocationOverride
          ),
          resultingDrops.SelectMany(dr => dr.NewOrUpdatedObjectKinds),
          resultingDrops.SelectMany(dr => dr.NewOrUpdatedObjects),
          false
        );
      }
        #endregion
      // Moving an object next to itself would change nothing, so it is refused.
      if (dropParameters.ObjectBeingDragged == referenceChild && AllowedDropTypes.MoveOrOpen.IsSetIn(dropParameters.AllowedDropTypes))
        return null;

      CollectionMetadata collection;
      // The reference must be a direct child of the target and belong to a sequence collection;
      // otherwise there is no position to drop at.
      int referenceObjectIndex = GetIndexOfObjectInParent(dropTarget.Object, referenceChild as AbstractObject, out collection);
      if (referenceObjectIndex < 0)
        return null;

      // Example: a reference at index 3 gives drop index 4 for an after drop and 3 for a before
      // drop.
      int dropIndex = after ? referenceObjectIndex + 1 : referenceObjectIndex;

      AbstractObject objectBeingDragged = dropParameters.ObjectBeingDragged as AbstractObject;
      // This branch reorders an object that already sits in the same collection of the same
      // parent.
      if (objectBeingDragged != null
           && objectBeingDragged.GetParent() == dropTarget.Object
           && collection == objectBeingDragged.CollectionMetadata
           && AllowedDropTypes.MoveOrOpen.IsSetIn(dropParameters.AllowedDropTypes))
      {
        CollectionMetadata objectCollection;
        int objectIndex = GetIndexOfObjectInParent(dropTarget.Object, objectBeingDragged, out objectCollection);

        // Taking the object out of its old slot shifts later items down by one. Example: the
        // object is at 1 and the reference at 3 with after; the drop index 4 becomes 3.
        if (objectIndex < dropIndex)
          dropIndex--;

        // An equal index means the object would not move; that case, or any failed check, falls to
        // the else branch, which refuses the drop when moves are allowed.
        if (objectIndex != dropIndex && objectCollection.Index == collection.Index && !objectBeingDragged.IsReadOnly && objectBeingDragged.CanMoveToNewAbsoluteIndex(dropIndex))
        {
          if (!dropParameters.TestOnly)
          {
            // The old neighbours are captured before the move, because once the widget leaves they
            // become adjacent and may merge.
            if (dropParameters.AllowToMergeText)
            {
              AbstractWidget widgetBeingDragged = objectBeingDragged as AbstractWidget;
              ITextWidget prevText = (widgetBeingDragged == null ? null : widgetBeingDragged.TryGetSiblingWidget(true) as ITextWidget);
              ITextWidget nextText = (widgetBeingDragged == null ? null : widgetBeingDragged.TryGetSiblingWidget(false) as ITextWidget);

              IEnumerable<ITextWidget> mergingTextWidgets = new[]
                                                            {
                                                              prevText,
                                                              nextText
                                                            }.Where(w => w != null);

              // The move happens first, then the former neighbours are merged if they can be.
              objectBeingDragged.MoveToNewAbsoluteIndex(dropIndex);
              if (mergingTextWidgets.CanMergeText())
                mergingTextWidgets.MergeText();

              // Neighbours are read again at the new position, and the moved object is included if
              // it is text itself.
              ITextWidget objectBeingDraggedAsText = objectBeingDragged as ITextWidget;
              prevText = (objectBeingDraggedAsText == null ? null : objectBeingDraggedAsText.AsAbstractWidget.TryGetSiblingWidget(true) as ITextWidget);
              nextText = (objectBeingDraggedAsText == null ? null : objectBeingDraggedAsText.AsAbstractWidget.TryGetSiblingWidget(false) as ITextWidget);

              mergingTextWidgets = new[]
                                   {
                                     prevText,
                                     objectBeingDraggedAsText,
                                     nextText
                                   }.Where(w => w != null);

              if (mergingTextWidgets.CanMergeText())
              {
                // The caret goes at the end of the moved text inside the merged result. Example: a
                // 5-character previous text and a 3-character moved text give offset 8 with length
                // 0.
                TextSelection textSelection = new TextSelection(
                      (prevText == null ? 0 : prevText.Text.Length) +
                      (objectBeingDraggedAsText == null ? 0 : objectBeingDraggedAsText.Text.Length),
                      0
                    );

                AbstractObject mergedText = mergingTextWidgets.MergeText().AsAbstractObject;
                return new DropResult(
                  new DropFeedback(DropType.Move, objectBeingDragged.Icon, objectBeingDragged.DisplayName),
                  mergedText.AbstractObjectKind,
                  mergedText,
                  false,
                  textSelection
                );
              }
            }
            else
            {
              objectBeingDragged.MoveToNewAbsoluteIndex(dropIndex);
            }
          }
          return new DropResult(
            new DropFeedback(DropType.Move, objectBeingDragged.Icon, objectBeingDragged.DisplayName),
            objectBeingDragged.AbstractObjectKind,
            objectBeingDragged,
            false
          );
        }
        else if (AllowedDropTypes.MoveOrOpen.IsSetIn(dropParameters.AllowedDropTypes))
          return null;
      }

      // Every sibling from the drop index to the end will be shifted, so each one must allow its
      // index to change.
      int currentDropIndex = dropIndex;
      ISSSequence referenceSequence = collection.GetSequence(dropTarget.Object);
      while (currentDropIndex < referenceSequence.Count)
      {
        if (!referenceSequence[currentDropIndex++].CanChangeIndex())
          return null;
      }

      IDropTarget dropTargetToUse;
      // The parent object is used directly only when no collections were given and either the
      // parent is a widget, or it is a content node whose collection holds widget kinds. In every
      // other case the drop is limited to the reference child's collection.
      if ((!(dropTarget.Object is AbstractWidget) || !dropTarget.Collections.IsEmpty())
          && (!(dropTarget.Object is IContentNode) || !dropTarget.Collections.IsEmpty() || !typeof(AbstractWidgetKind).IsAssignableFrom(collection.ElementKindType)))
      {
        dropTargetToUse = new CollectionRestrictedDropTarget
                          {
                            Object = dropTarget.Object,
                            Collections = collection.ToEnumerable()
                          };
      }
      else
      {
        dropTargetToUse = dropTarget.Object;
      }

      // The drop is first handled as an over drop on the parent, and its resulting objects are
      // moved into position below.
      DropResult result = HandleInDifferentTarget(dropTargetToUse, OverDropTargetRelativeLocation.Instance, dropParameters);
      if (result == null)
        return null;

      // When the result cannot be reordered, or any object in it is not orderable, nothing is
      // moved. The feedback points at the parent as an over drop, unless overrides are already
      // set.
      if (!result.AllowReorder || result.NewOrUpdatedObjects.Any(obj => !obj.IsOrderable))
      {
        return new DropResult(
          new DropFeedback(
            result.Feedback.DropType,
            result.Feedback.Elements,
            result.Feedback.DropTargetOverride ?? dropTarget.Object,
            result.Feedback.DropTargetRelativeLocationOverride ?? OverDropTargetRelativeLocation.Instance
          ),
          result.NewOrUpdatedObjectKinds,
          result.NewOrUpdatedObjects,
          false,
          result.TextSelection,
          result.PropertyToSelect
        );
      }

      if (!dropParameters.TestOnly)
      {
        // Objects are sorted, reversed, and each moved to the same index. The last one goes in
        // first and each earlier one pushes it down, so the final order matches the sort.
        foreach (AbstractObject newObject in result.NewOrUpdatedObjects.OrderBy(o => o).Reverse())
          newObject.MoveToNewAbsoluteIndex(dropIndex);

        IGridChildWidget droppedGridChild = result.NewOrUpdatedObjects.FirstIfSingleOrDefault() as IGridChildWidget;
        // A single newly created grid child that behaves as fill parent by default, dropped below
        // all its siblings, gets an explicit fill-parent width.
        if (droppedGridChild != null && droppedGridChild.GridLayout.BehavesAsFillParentByDefault() && droppedGridChild.New
            && dropParameters.ExtraInfo != null && dropParameters.ExtraInfo.IsBelowAllSiblingWidgets)
          droppedGridChild.Width = "(fill parent)";

        if (dropParameters.AllowToMergeText)
        {
          ITextWidget droppedText = result.NewOrUpdatedObjects.FirstIfSingleOrDefault() as ITextWidget;
          ITextWidget prevText = (droppedText == null ? null : droppedText.AsAbstractWidget.TryGetSiblingWidget(true) as ITextWidget);
          ITextWidget nextText = (droppedText == null ? null : droppedText.AsAbstractWidget.TryGetSiblingWidget(false) as ITextWidget);

          IEnumerable<ITextWidget> mergingTextWidgets = new[]
                                                        {
                                                          prevText,
                                                          droppedText,
                                                          nextText
                                                        }.Where(w => w != null);
          // A dropped text that is empty, or still equal to its default property value, is not
          // merged with its neighbours.
          if (droppedText == null || (!StringUtils.IsEmpty(droppedText.Text) && !droppedText.AsAbstractObject.DefaultProperty.GetDefaultValue(droppedText.AsAbstractObject).Equals(droppedText.Text)))
          {
            if (mergingTextWidgets.CanMergeText())
            {
              // As in the move case, the caret goes right after the dropped text within the merged
              // text: previous length plus dropped length.
              TextSelection textSelection = new TextSelection(
                    (prevText == null ? 0 : prevText.Text.Length) +
                    (droppedText == null ? 0 : droppedText.Text.Length),
                    0
                  );
              AbstractObject mergedText = mergingTextWidgets.MergeText().AsAbstractObject;
              return new DropResult(result.Feedback, mergedText.AbstractObjectKind, mergedText, false, textSelection);
            }
          }
        }
      }

      return result;
    }

    /// <summary>
    /// Runs only for real create-or-copy drops under a top-level parent, outside a multiple
    /// selection, and with no target override. When widgets are dropped below all siblings, they
    /// are moved into a new container created in the parent, and the result is replaced by that
    /// container.
    /// </summary>
    internal static void EncloseDropTargetInNewRowIfNecessary(ref DropResult dropTarget, DropParameters dropParameters, ITopLevelWebWidgetParent parent)
    {
      if (parent == null ||
          dropTarget == null ||
          dropParameters.TestOnly ||
          !AllowedDropTypes.CopyOrCreate.IsSetIn(dropParameters.AllowedDropTypes) ||
          dropParameters.IsInsideMultipleSelectionDrag ||
          dropTarget.Feedback.DropTargetOverride != null)
        return;

      // Every new or updated object must be a web widget; if any is not, or there are none, the
      // result stays unchanged.
      var droppedWidgets = dropTarget.NewOrUpdatedObjects.Select(obj => obj as AbstractWebWidget);
      if (droppedWidgets.IsEmpty() || droppedWidgets.Any(obj => obj == null))
      {
        return;
      }

      // Email screens use the email container kind, and all other owners use the regular container
      // kind.
      bool parentIsEmail = droppedWidgets.First().Owner is ServiceStudio.Model.Nodes.EmailScreen;

      AbstractObjectKind containerInstance = parentIsEmail ? (AbstractObjectKind)AbstractContainerKind<EmailContainerKind>.Instance : AbstractContainerKind<ContainerKind>.Instance;

      bool hasManyDroppedWidgets = droppedWidgets.Count() != 1;
      // Wrapping happens only if every dropped widget is allowed inside the chosen container kind.
      if (!droppedWidgets.Any(w => !w.AbstractWebWidgetKind.IsAllowedInKind(containerInstance)))
      {
        // A single widget that is already fill parent is not wrapped, but two or more widgets
        // always are.
        if ((dropParameters.ExtraInfo != null && dropParameters.ExtraInfo.IsBelowAllSiblingWidgets) && (hasManyDroppedWidgets || !IsFillParent(droppedWidgets.Single())))
        {
          AbstractObject container = ((IDraggableKind)containerInstance).CreateInstanceInParent(parent.AsAbstractObject);

          List<AbstractObject> newDroppedWidgets = new List<AbstractObject>();
          // Widgets are moved into the container in reverse order, and each moved widget is
          // collected and passed on in the replacement result.
          droppedWidgets.Reverse()
                        .Apply(w =>
                               {
                                 AbstractWebWidget converted = (AbstractWebWidget)ObjectCloner.MoveObject(w, container, null, false);
                                 newDroppedWidgets.Add(converted);
                               });

          dropTarget = new DropResult(
                         dropTarget.Feedback,
                         container.AbstractObjectKind.ToEnumerable(),
                         container.ToEnumerable(),
                         dropTarget.AllowReorder,
                         dropTarget.TextSelection,
                         dropTarget.PropertyToSelect,
                         newDroppedWidgets
                       );
        }
      }
    }

    /// <summary>
    /// True only for grid children whose width is fill parent and whose layout also behaves as fill
    /// parent by default.
    /// </summary>
    private static bool IsFillParent(AbstractWebWidget widget)
    {
      IGridChildWidget gridChildWidget = widget as IGridChildWidget;
      return gridChildWidget != null && gridChildWidget.GridLayout.IsWidthFillParent() && gridChildWidget.GridLayout.BehavesAsFillParentByDefault();
    }

    /// <summary>
    /// Looks at the sibling the widget reports for true (the previous-side lookup used for prevText
    /// elsewhere) and returns whether that sibling's grid layout forces a wrap.
    /// </summary>
    private static bool LastSiblingForcesWrap(AbstractWebWidget droppedWidget)
    {
      IGridChildWidget siblingGridChild = droppedWidget.TryGetSiblingWidget(true) as IGridChildWidget;
      return siblingGridChild != null && siblingGridChild.GridLayout.WidgetForcesWrap();
    }
  }
}
