/*
 * Side-by-side merge presenter with left and right selections, each possibly null. It moves
 * through differences: to the first difference or conflict, the first pending conflict, or the
 * previous or next difference.
 */
using System.Collections.Generic;
using ServiceStudio.Model;

namespace ServiceStudio.Presenter.Merge.DoublePresenter
{
    public interface IDoublePresenter : IPresenter, IBasePresenter
    {
        AbstractObject? SelectedLeftObject { get; }
        AbstractObject? SelectedRightObject { get; }

        void SetSelectedObjects(IEnumerable<AbstractObject>? selectedLeftObjects, IEnumerable<AbstractObject>? selectedRightObjects);
        void SelectFirstDifferenceOrConflict();
        void SelectFirstPendingConflict();
        void SelectPreviousDifference();
        void SelectNextDifference();
    }
}
