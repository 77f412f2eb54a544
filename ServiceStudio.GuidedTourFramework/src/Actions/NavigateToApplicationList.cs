using BridaNia.GuidedTour.Framework.Actions;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Model;
using ServiceStudio.Presenter;
using ServiceStudio.GuidedTourFramework.Helper;
using ServiceStudio.GuidedTourFramework.Model;
using ServiceStudio.CrashAPI;

namespace ServiceStudio.GuidedTourFramework.Actions;

/// <summary>
/// Guided Tour action that navigates to Application List
/// </summary>
public sealed class NavigateToApplicationList : AbstractGuidedTourAction<ITopLevelPresenter, IGuidedTourSession>
{
  /// <summary>
  /// Constructor
  /// </summary>
  /// <param name="topLevelPresenter">Current top-level presenter</param>
  /// <param name="guidedTourSession">Guided tour session</param>
  public NavigateToApplicationList(ITopLevelPresenter topLevelPresenter, IGuidedTourSession guidedTourSession)
    : base(topLevelPresenter, guidedTourSession)
  { }
  
  /// <summary>
  /// Navigates to Application List when the tutorial feature is enabled
  /// </summary>
  protected override bool InnerExecute()
  {
    // With the tutorial feature off this action does nothing but still reports success.
    if (FeaturesProvider.Values.PGE_SAUCE_Tutorial)
    {
      NavigateToAppList();
    }

    return true;
  }

  private void NavigateToAppList()
  {
    // The window is found from the session's current parent presenter, not from TopLevelPresenter.
    var window = GuidedTourSession.ParentPresenter.GetOwnerAggregatorWindow();
    var serverPagePresenter = window.ServerPagePresenter;

    // The application list is shown even when the server page is already the current presenter.
    serverPagePresenter.ShowApplications();
    // The session and window are only redirected when the server page differs from the presenter
    // this action was built with.
    if (serverPagePresenter != TopLevelPresenter)
    {
      GuidedTourSession.ParentPresenter = serverPagePresenter;
      window.SelectedTopLevelPresenter = serverPagePresenter;
    }
  }
}
