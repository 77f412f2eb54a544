/*
 * Legacy standalone guided tour dialog. It points at a step's UI element in the currently selected
 * top-level presenter of the aggregator window. When the tutorial feature flag is on, it points
 * again once, after the target view's state or the target's context menu changes. It re-points
 * only if the step's validity callback still returns true. Closing first needs the base check to
 * pass, and needs user confirmation only when confirmClose was set.
 */
using BridaNia.GuidedTour.Framework;
using BridaNia.RuntimeCommon;
using ServiceStudio;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Common.TaskRunner;
using ServiceStudio.CrashAPI;
using ServiceStudio.Presenter;
using ServiceStudio.Presenter.DialogWindows;
using ServiceStudio.View;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

internal class LegacyGuidedTourDialogPresenter : StandaloneDialogPresenter, IGuidedTourDialogPresenter, IDialogPresenter
{
  private readonly IGuidedTourDialogWindowView guidedTourView;
  private readonly bool confirmClose;

  internal LegacyGuidedTourDialogPresenter(
    string name,
    AbstractPresenter parentPresenter,
    IGuidedTourDialogWindowView view,
    bool confirmClose)
    : base(name, parentPresenter, MergeContext.None, (IDialogWindowView) view)
  {
    this.guidedTourView = view;
    this.confirmClose = confirmClose;
  }

  public void PointToTarget(
    ITopLevelPresenter topLevelPresenter,
    GuidedTourStepTarget guidedTourStepTarget,
    Func<bool> isPointerStillValid)
  {
    // Both stay null for a null step. The re-pointing hooks below then never attach, and the view
    // receives a null target.
    PointerTarget pointerTarget = (PointerTarget) null;
    IView view = null;
    if (guidedTourStepTarget != null)
      pointerTarget = LegacyGuidedTourDialogPresenter.FindPointerTarget(topLevelPresenter, guidedTourStepTarget, out view);
    // Hooks attach only when the flag is on and FindPointerTarget produced a view. The
    // context-menu hook also needs a target.
    if (FeaturesProvider.Values.PGE_SAUCE_Tutorial && view != null)
    {
      if (pointerTarget != null)
        pointerTarget.ContextMenuChanged += new Action(OnContextMenuChanged);
      view.ViewStateChanged += new Action(OnViewStateChanged);
    }
    // The initial pointing always happens at once. The hooks only correct it later.
    this.guidedTourView.PointToTarget(pointerTarget, guidedTourStepTarget?.PointerInfo);

    // Each handler removes itself after its first run. The delegate it removes refers to the same
    // local function in the same call, so it equals the one added. A missing callback means no
    // re-pointing.
    void OnViewStateChanged()
    {
      if (isPointerStillValid != null && isPointerStillValid())
        this.PointToElement(guidedTourStepTarget, view);
      view.ViewStateChanged -= new Action(OnViewStateChanged);
    }

    void OnContextMenuChanged()
    {
      // A context-menu change does not point inline. It schedules ShowPointer on the task runner
      // and unsubscribes at once, so the validity check runs later, inside ShowPointer.
      TaskRunnerProvider.Instance.Run(new Action(ShowPointer), default (CancellationToken));
      pointerTarget.ContextMenuChanged -= new Action(OnContextMenuChanged);
    }

    void ShowPointer()
    {
      if (isPointerStillValid != null && isPointerStillValid())
        this.PointToElement(guidedTourStepTarget, view);
    }
  }

  private void PointToElement(GuidedTourStepTarget target, IView view)
  {
    // Only the given view is queried, with the step's own target type. An uninitialized target
    // leaves the current pointer untouched.
    PointerTarget pointerTarget = view.TryGetUIElementPointerTarget(target.ElementName, target.TargetType);
    if (!pointerTarget.IsInitialized)
      return;
    this.guidedTourView.PointToTarget(pointerTarget, target.PointerInfo);
  }

  private static PointerTarget FindPointerTarget(
    ITopLevelPresenter topLevelPresenter,
    GuidedTourStepTarget target,
    out IView view)
  {
    // Searches views owned by the aggregator window's selected top-level presenter, passing true
    // to GetAllOwnedViews. The view output comes from FirstIfSingleOrDefault over the matching
    // views. The returned target is the first initialized one, or null when there is no presenter
    // or no match.
    IEnumerable<IView> source = topLevelPresenter?.GetOwnerAggregatorWindow().SelectedTopLevelPresenter?.GetAllOwnedViews(true);
    IEnumerable<IView> values = source != null ? source.Where<IView>(ownedView => ownedView.GetType().FullName == target.ElementPath) : (IEnumerable<IView>) null;
    view = values?.FirstIfSingleOrDefault<IView>();
    return values?.Select<IView, PointerTarget>(ownedView => ownedView.TryGetUIElementPointerTarget(target.ElementName, target.TargetType)).FirstOrDefault<PointerTarget>(candidate => candidate.IsInitialized);
  }

  public void SetDialogPosition(GuidedTourDialogPosition newDialogPosition)
  {
    this.guidedTourView.SetDialogPosition(newDialogPosition);
  }

  public void RefreshDialogAndPointerPosition()
  {
    this.guidedTourView.RefreshDialogAndPointerPosition();
  }

  public override bool CanClose()
  {
    if (!base.CanClose())
      return false;
    if (!this.confirmClose)
      return true;
    // The confirmation is shown over the parent presenter's top-level presenter, and only Yes
    // allows closing.
    return Runtime.Instance.ShowMessage((IBaseTopLevelPresenter) this.ParentPresenter.TopLevelPresenter, true, (MessageId) PresenterMessageId.GuidedTour_Close, Array.Empty<string>()) == ShowMessageResult.Yes;
  }
}
