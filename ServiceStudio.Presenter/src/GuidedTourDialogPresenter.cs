/*
 * Runs the guided tour dialog for a tour step. It finds the UI element the step names among the
 * top-level presenter's views and hands it, with the step's pointer info, to the dialog view. It
 * passes position and refresh requests straight through to the view, and allows closing only after
 * the user confirms.
 */
using BridaNia.GuidedTour.Framework;
using BridaNia.RuntimeCommon;
using ServiceStudio;
using ServiceStudio.Presenter;
using ServiceStudio.Presenter.DialogWindows;
using ServiceStudio.View;
using System;
using System.Linq;

internal class GuidedTourDialogPresenter : DialogWindowPresenter, IGuidedTourDialogPresenter, IDialogPresenter
{
  private readonly IGuidedTourDialogWindowView guidedTourView;
  private readonly IServerPagePresenter serverPagePresenter;

  public GuidedTourDialogPresenter(
    IGuidedTourDialogWindowView view,
    ITelemetryInteractionProvider telemetryProvider,
    IServerPagePresenter serverPagePresenter)
    : base(view, telemetryProvider)
  {
    this.guidedTourView = view;
    this.serverPagePresenter = serverPagePresenter;
  }

  public void PointToTarget(
    ITopLevelPresenter topLevelPresenter,
    GuidedTourStepTarget guidedTourStepTarget,
    Func<bool> isPointerStillValid)
  {
    // A view matches when its runtime type's full name equals the step's ElementPath. Each match
    // is asked for a target by ElementName with the default target type, and the first initialized
    // target wins. A null step, a null presenter or chain value, or no initialized target gives a
    // null pointer target.
    PointerTarget pointerTarget = guidedTourStepTarget == null ? (PointerTarget) null : topLevelPresenter?.GetAllOwnedViews(false)?.Where<IView>(view => view.GetType().FullName == guidedTourStepTarget.ElementPath).Select<IView, PointerTarget>(view => view.TryGetUIElementPointerTarget(guidedTourStepTarget.ElementName, default (PointerTargetType))).FirstOrDefault<PointerTarget>(target => target.IsInitialized);
    this.guidedTourView.PointToTarget(pointerTarget, guidedTourStepTarget?.PointerInfo);
  }

  public void SetDialogPosition(GuidedTourDialogPosition newDialogPosition)
  {
    this.guidedTourView.SetDialogPosition(newDialogPosition);
  }

  public void RefreshDialogAndPointerPosition()
  {
    this.guidedTourView.RefreshDialogAndPointerPosition();
  }

  public bool CanClose()
  {
    // The confirmation is shown over the server page presenter, and any answer other than Yes
    // keeps the dialog open.
    return Runtime.Instance.ShowMessage((IBaseTopLevelPresenter) this.serverPagePresenter, true, (MessageId) PresenterMessageId.GuidedTour_Close, Array.Empty<string>()) == ShowMessageResult.Yes;
  }
}
