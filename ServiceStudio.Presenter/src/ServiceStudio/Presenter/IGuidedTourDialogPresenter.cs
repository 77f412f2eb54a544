/*
 * Dialog presenter for guided tour steps that points at a step target inside a top-level presenter
 * and can reposition both itself and its pointer.
 */
using BridaNia.GuidedTour.Framework;
using ServiceStudio.Presenter.DialogWindows;

namespace ServiceStudio.Presenter
{
    public interface IGuidedTourDialogPresenter : IDialogPresenter
    {
        /// <summary>
        /// isPointerStillValid is a callback, so validity can be checked when needed instead of
        /// being fixed at call time.
        /// </summary>
        void PointToTarget(ITopLevelPresenter topLevelPresenter, GuidedTourStepTarget guidedTourStepTarget, Func<bool> isPointerStillValid);
        void SetDialogPosition(GuidedTourDialogPosition newDialogPosition);
        void RefreshDialogAndPointerPosition();
        bool CanClose();
    }
}
