using System.Collections.Generic;
using ServiceStudio.Model;
namespace ServiceStudio.Presenter{public interface IDoublePresenter:IPresenter,IBasePresenter{AbstractObject SelectedLeftObject{get;}AbstractObject SelectedRightObject{get;}/// <summary>
/// Sets the currently selected object(s).
/// </summary>
/// <param name="selectedLeftObjects">The left selected objects.</param>
/// <param name="selectedRightObjects">The right selected objects.</param>
void SetSelectedObjects(IEnumerable<AbstractObject>selectedLeftObjects,IEnumerable<AbstractObject>selectedRightObjects);/// <summary>
/// Selects the first difference or conflict to appear. If a conflict is found, focus on it. Otherwise focus on the first difference.
/// </summary>
void SelectFirstDifferenceOrConflict();/// <summary>
/// Selects the first pending conflict to appear. If any and focus on it.
/// </summary>
void SelectFirstPendingConflict();/// <summary>
/// Selects the previous difference, if any exist, giving it focus.
/// </summary>
void SelectPreviousDifference();/// <summary>
/// Selects the next difference, if any exist, giving it focus.
/// </summary>
void SelectNextDifference();}}
