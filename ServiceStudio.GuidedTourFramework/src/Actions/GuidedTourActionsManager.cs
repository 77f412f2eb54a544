using BridaNia.GuidedTour.Framework;
using BridaNia.GuidedTour.Framework.Actions;
using BridaNia.GuidedTour.Framework.Model;
using ServiceStudio.GuidedTourFramework.Model;
using System.Collections.Generic;

using IGuidedTourTopLevelPresenter = ServiceStudio.Presenter.ITopLevelPresenter;

namespace ServiceStudio.GuidedTourFramework.Actions;

/// <inheritdoc cref="BridaNia.GuidedTour.Framework.Model.IGuidedTourActionsManager"/>
public class GuidedTourActionsManager : IGuidedTourActionsManager
{
  /// <summary>
  /// One shared instance per action kind; parameters set on an action stay in place across later
  /// invocations.
  /// </summary>
  private readonly IDictionary<GuidedTourAction, IGuidedTourAction> innerActionsList;

  /// <summary>
  /// GuidedTourActionsManager constructor
  /// </summary>
  /// <param name="topLevelPresenter">Current top-level presenter</param>
  /// <param name="guidedTourSession">Guided tour session</param>
  public GuidedTourActionsManager(IGuidedTourTopLevelPresenter topLevelPresenter, IGuidedTourSession guidedTourSession)
  {
    innerActionsList = new Dictionary<GuidedTourAction, IGuidedTourAction>
    {
      { GuidedTourAction.OpenESpaceTreeTab, new OpenESpaceTreeTabAction(topLevelPresenter) },
      { GuidedTourAction.OpenApplicationModule, new OpenApplicationModuleAction(topLevelPresenter) },
      { GuidedTourAction.OpenDialog, new OpenDialogAction(topLevelPresenter, guidedTourSession) },
      { GuidedTourAction.CheckAllScreensAsAnonymous, new CheckAllScreensAsAnonymous(topLevelPresenter) },
      { GuidedTourAction.OpenSimplifiedApplicationWizard, new OpenSimplifiedApplicationWizard(topLevelPresenter, guidedTourSession) },
      { GuidedTourAction.NavigateToApplicationList, new NavigateToApplicationList(topLevelPresenter, guidedTourSession) },
      { GuidedTourAction.FocusUIElement, new FocusUIElementAction(topLevelPresenter, guidedTourSession) },
      { GuidedTourAction.MainContentPointerSetup, new MainContentPointerSetup(topLevelPresenter, guidedTourSession) },
      { GuidedTourAction.ExpressionInAcceleratorPointerSetup, new ExpressionInAcceleratorPointerSetup(topLevelPresenter, guidedTourSession) },
      { GuidedTourAction.SelectObject, new SelectObject(topLevelPresenter, guidedTourSession) },
  };
  }

  /// <summary>
  ///   Invokes the action received by parameter with the parameters also received by parameter
  /// </summary>
  /// <param name="innerAction">GuidedTourAction to invoke</param>
  /// <param name="parameters">Parameters to use in the action invoked</param>
  /// <returns><code>true</code> if the action is None. Otherwise the result of executing the action</returns>
  public bool InvokeInnerAction(GuidedTourAction innerAction, object parameters)
  {
    // None is a no-op step that counts as success.
    if (innerAction == GuidedTourAction.None)
    {
      return true;
    }

    // A kind not registered in the constructor throws KeyNotFoundException.
    var action = innerActionsList[innerAction];
    // Null parameters leave the parameters from the previous invocation in place rather than
    // clearing them.
    if (parameters != null)
    {
      action.ActionParameters = parameters;
    }
    return action.Execute();
  }
}
