using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using System;
using ServiceStudio.Serialization;
using BridaNia.Model.Implementation;
using ServiceStudio.Model.Interfaces;
namespace ServiceStudio.Model {
  public static class OrderingExtensions {

    /// <summary>
    ///  Moves 'obj' before it's sibling.
    /// </summary>
    /// <param name="obj"></param>
    public static void MoveBefore(this IObject obj) {
      CanMoveBefore(obj).MustBeTrue();
      obj.AsAbstractObject.Execute(MoveBeforeAction.Instance);
    }

    /// <summary>
    ///  Moves 'obj' after it's sibling.
    /// </summary>
    /// <param name="obj"></param>
    public static void MoveAfter(this IObject obj) {
      CanMoveAfter(obj).MustBeTrue();
      obj.AsAbstractObject.Execute(MoveAfterAction.Instance);
    }

    /// <summary>
    ///  Moves obj to a new index inside the parent sequence.
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="newAbsoluteIndex">The new index</param>
    public static void MoveToNewAbsoluteIndex(this IObject obj, int newAbsoluteIndex) {

      obj.IsOrderable().MustBeTrue();
      // IgnoreCanMoveCheck skips only the permission check; the orderable check above still
      // applies.
      if (!obj.AsAbstractObject.IgnoreCanMoveCheck) {
        obj.CanMoveToNewAbsoluteIndex(newAbsoluteIndex).MustBeTrue();
      }

      obj.AsAbstractObject.Execute(new MoveToAction(newAbsoluteIndex, false));
    }

    /// <summary>
    ///  Moves 'obj' to index+1 in the parent sequence between it's siblings.
    /// </summary>
    /// <param name="obj"></param>
    public static void MoveAfterSibling(this IObject obj, IObject sibling) {

      obj.IsOrderable().MustBeTrue();
      sibling.IsOrderable().MustBeTrue();

      int myIndex = GetIndexInParentSequence(obj);
      int siblingIndex = GetIndexInParentSequence(sibling);

      // Already right after the sibling. When obj comes earlier, the sibling's index drops by one
      // once obj is removed, so siblingIndex is the target: obj at 1 and sibling at 4 means obj
      // moves to 4.
      if (myIndex == siblingIndex + 1) {
        return;
      }
      else if(myIndex > siblingIndex) {
        obj.MoveToNewAbsoluteIndex(siblingIndex + 1);
      } else {
        obj.MoveToNewAbsoluteIndex(siblingIndex);
      }
    }

    /// <summary>
    ///  Moves 'obj' to index-1 in the parent sequence between it's siblings.
    /// </summary>
    /// <param name="obj"></param>
    public static void MoveBeforeSibling(this IObject obj, IObject sibling) {

      obj.IsOrderable().MustBeTrue();
      sibling.IsOrderable().MustBeTrue();

      int myIndex = GetIndexInParentSequence(obj);
      int siblingIndex = GetIndexInParentSequence(sibling);

      // Already right before the sibling. From before it, removing obj shifts the sibling down, so
      // siblingIndex - 1 is the target; from after it, obj takes the sibling's current index.
      if (myIndex + 1 == siblingIndex) {
        return;
      }
      else if (myIndex > siblingIndex) {
        obj.MoveToNewAbsoluteIndex(siblingIndex);
      }
      else {
        obj.MoveToNewAbsoluteIndex(siblingIndex - 1);
      }
    }

    /// <summary>
    ///  Moves 'obj' in the sequence to a relative new index.
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="newRelativeIndex">The relative new index</param>
    public static void MoveToNewRelativeIndex(this IObject obj, int newRelativeIndex) {

      obj.IsOrderable().MustBeTrue();

      // A zero offset is a no-op and is returned before any permission check or action runs.
      if (newRelativeIndex != 0) {
        if (!obj.AsAbstractObject.IgnoreCanMoveCheck) {
          obj.CanMoveToNewRelativeIndex(newRelativeIndex).MustBeTrue();
        }
        obj.AsAbstractObject.Execute(new MoveToAction(newRelativeIndex, true));
      }
    }

    /// <summary>
    ///  Gets the 0 based index of obj in the inheriting sequence.
    /// </summary>
    /// <param name="obj"></param>
    /// <returns>The 0 based index of obj within the inheriting sequence.</returns>
    public static int GetIndexInParentSequence(this IObject obj) {
      obj.IsOrderable().MustBeTrue();
      return GetSequence(obj).IndexOf(obj.AsAbstractObject);
    }

    /// <summary>
    ///  Gets the inheriting sequence.
    /// </summary>
    /// <param name="obj"></param>
    /// <returns>The inheriting sequence.</returns>
    public static ISSSequence GetSequence(this IObject obj) {
      obj.IsOrderable().MustBeTrue();
      return obj.AsAbstractObject.CollectionMetadata.GetSequence(obj.AsAbstractObject.GetParent());
    }

    /// <summary>
    /// Checks if it's possible to call obj.MoveBefore().
    /// </summary>
    /// <param name="obj"></param>
    /// <returns>true if it's possible.</returns>
    public static bool CanMoveBefore(this IObject obj) {
      return obj.IsOrderable() && obj.CanMoveToNewRelativeIndex(-1);
    }

    /// <summary>
    /// Checks if it's possible to call obj.MoveAfter().
    /// </summary>
    /// <param name="obj"></param>
    /// <returns>true if it's possible.</returns>
    public static bool CanMoveAfter(this IObject obj) {
      return obj.IsOrderable() && obj.CanMoveToNewRelativeIndex(1);
    }

    /// <summary>
    /// Checks if it's possible to call obj.MoveToNewAbsoluteIndex(newAbsoluteIndex).
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="newAbsoluteIndex">The new index</param>
    /// <returns>true if it's possible.</returns>
    public static bool CanMoveToNewAbsoluteIndex(this IObject obj, int newAbsoluteIndex) {

      // Both the moving object and the object currently at the target slot must allow index
      // changes; the target index must lie within 0..Count-1.
      if (!obj.IsOrderable() || !obj.CanChangeIndex()) {
        return false;
      }

      ISSSequence sequence = GetSequence(obj);

      return newAbsoluteIndex >= 0 && newAbsoluteIndex <= sequence.Count - 1 && sequence[newAbsoluteIndex].CanChangeIndex();
    }

    /// <summary>
    /// Checks if it's possible to call obj.MoveToNewRelativeIndex(newRelativeIndex).
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="newRelativeIndex">The new relative index</param>
    /// <returns>true if it's possible.</returns>
    public static bool CanMoveToNewRelativeIndex(this IObject obj, int newRelativeIndex) {

      if (!obj.IsOrderable()) {
        return false;
      }
      else if (newRelativeIndex == 0) {
        return true;
      }
      else if(!obj.CanChangeIndex()) {
        return false;
      }

      ISSSequence sequence = GetSequence(obj);
      // Example: obj at index 2 with offset -1 targets 1, which must exist and allow a change.
      int targetIndex = sequence.IndexOf(obj.AsAbstractObject) + newRelativeIndex;

      return targetIndex >= 0 && targetIndex <= sequence.Count - 1 && sequence[targetIndex].CanChangeIndex();
    }

    /// <summary>
    /// Checks if the index of the obj can be changed in relation to it's inheriting sequence.
    /// </summary>
    /// <param name="obj"></param>
    public static bool CanChangeIndex(this IObject obj) {
      if (!obj.IsOrderable()) {
        return false;
      }
      else if (obj.AsAbstractObject.IsReadOnly) {
        WebWidgets.AbstractSingleRecordCell singleRecordCell = obj as WebWidgets.AbstractSingleRecordCell;
        if(singleRecordCell != null && singleRecordCell.Type == BridaNia.Model.Implementation.Enumerations.SingleRecordCellType.Link) {
          return true;
        } else {
          return false;
        }
      }
      else {
        return true;
      }
    }

    /// <summary>
    ///  Gets the sequence that holds the child within the parent.
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="child"></param>
    /// <returns>The child sequence.</returns>
    public static ISSSequence<ChildType> GetChildSequence<ChildType>(this IParent<ChildType> parent, ChildType child)
      where ChildType : AbstractObject {

      child.IsOrderable.MustBeTrue();
      return (ISSSequence<ChildType>)parent.GetChildCollection(child);
    }

    /// <summary>
    ///  Moves a child in a parent child sequence.
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="child">The child to move.</param>
    /// <param name="newIndex">The new index</param>
    /// <param name="isRelative">True if the index of the child is relative, false otherwise.</param>
    public static void MoveChildTo<ChildType>(this IParent<ChildType> parent, ChildType child, int newIndex, bool isRelative)
      where ChildType : AbstractObject {

      child.IsOrderable.MustBeTrue();

      var childSequence = GetChildSequence(parent, child);
      int oldIndex;
      AbstractObject realParent = parent.AsAbstractObject;

      // The sequence reports the previous index, so the after-move notification can carry both
      // positions.
      childSequence.ChangeIndex(child, newIndex, isRelative, out oldIndex);

      // A move doesn't require a cleanup. Move operations are local to the sequence, since the edited object is moved within 
      // its parent.
      realParent.OnCollectionUpdate(parent.GetChildCollectionMetadata(child), UpdateReason.ChildMoved, null, null);


      // Receives newIndex as passed, which may be a relative offset when isRelative is true, not
      // the resulting position.
      realParent.OnAfterChildMoved(child, oldIndex, newIndex);
    }

    /// <summary>
    ///  Checks if an IObject is orderable, i.e, it's inside an ISSSequence.
    /// </summary>
    /// <param name="obj"></param>
    /// <returns>true if obj is orderable.</returns>
    public static bool IsOrderable(this IObject obj) {
      return obj.AsAbstractObject.IsOrderable;
    }

    /// <summary>
    ///  Moves an obj in to the end of it's parent sequence.
    /// </summary>
    /// <param name="obj"></param>
    public static void MoveToEnd(this IObject obj) {

      obj.IsOrderable().MustBeTrue();

      // For an empty sequence this is -1, which the index check rejects; when IgnoreCanMoveCheck
      // is set, -1 is passed to the action unchecked.
      int lastIndex = GetSequence(obj).Count - 1;
      if (!obj.AsAbstractObject.IgnoreCanMoveCheck) {
        obj.CanMoveToNewAbsoluteIndex(lastIndex).MustBeTrue();
      }
      obj.AsAbstractObject.Execute(new MoveToAction(lastIndex, false));
    }


    /// <summary>
    /// Stateless, so one shared instance serves all calls; the -1 offset moves the child one place
    /// toward the start.
    /// </summary>
    sealed class MoveBeforeAction : ParentDependentAction {
      private MoveBeforeAction() { }
      public override void Execute<Type>(IParent<Type> parent, Type child) {
        parent.MoveChildTo(child, -1, true);
      }
      public static readonly MoveBeforeAction Instance = new MoveBeforeAction();
    }
    sealed class MoveAfterAction : ParentDependentAction {
      private MoveAfterAction() { }
      public override void Execute<Type>(IParent<Type> parent, Type child) {
        parent.MoveChildTo(child, 1, true);
      }
      public static readonly MoveAfterAction Instance = new MoveAfterAction();
    }

    /// <summary>
    /// Holds either an absolute index or an offset, depending on relative; the object's Execute
    /// supplies the typed parent.
    /// </summary>
    sealed class MoveToAction : ParentDependentAction {
      private readonly int newIndex;
      private readonly bool relative;
      public MoveToAction(int newIndex, bool relative) {
        this.newIndex = newIndex;
        this.relative = relative;
      }

      public override void Execute<Type>(IParent<Type> parent, Type child) {
        parent.MoveChildTo(child, this.newIndex, this.relative);
      }
    }
  }
}
