using System;
using ServiceStudio.CrashAPI;
using ServiceStudio.Presenter;
using ServiceStudio.GuidedTourFramework.Helper;
using ServiceStudio.GuidedTourFramework.Model;
using BridaNia.GuidedTour.Framework.Actions;

namespace ServiceStudio.GuidedTourFramework.Actions;

/// <summary>
/// Guided Tour action that focuses UI element identified by its name
/// </summary>
public sealed class FocusUIElementAction : AbstractGuidedTourAction<ITopLevelPresenter, IGuidedTourSession>
{
  /// <summary>
  /// Constructor
  /// </summary>
  /// <param name="topLevelPresenter">Current top-level presenter</param>
  /// <param name="guidedTourSession">Guided tour session</param>
  public FocusUIElementAction(ITopLevelPresenter topLevelPresenter, IGuidedTourSession guidedTourSession)
    : base(topLevelPresenter, guidedTourSession)
  { }

  /// <summary>
  /// Focuses on the UI element identified received by parameter
  /// </summary>
  protected override bool InnerExecute()
  {
    // A failure to find or focus the element is swallowed and logged so the tour step does not
    // stop.
    Safe.Action(() =>
    {
      // ActionParameters must be a GuidedTourStepTarget; any other type throws, and that exception
      // is handled silently by the wrapper.
      UIElementInfoBehaviorsHelper.FocusUIElement((BridaNia.GuidedTour.Framework.GuidedTourStepTarget)ActionParameters);
    }).ExecuteWithSilentErrorHandling("Tutorial-FocusUIElementAction");

    // Always reports success, even when focusing failed.
    return true;
  }
}
