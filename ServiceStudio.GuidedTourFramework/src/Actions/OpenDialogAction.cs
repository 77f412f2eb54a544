using BridaNia.GuidedTour.Framework.Actions;
using ServiceStudio.CrashAPI;
using ServiceStudio.Presenter;
using ServiceStudio.Presenter.GuidedDataIntegration;
using ServiceStudio.PluginAPI.GuidedTour;
using ServiceStudio.GuidedTourFramework.Model;
using ServiceStudio.View;
using System;
using System.Threading.Tasks;
using ServiceStudio.Common.FeatureManagement;

namespace ServiceStudio.GuidedTourFramework.Actions;

/// <summary>
/// Guided Tour action that opens a dialog
/// </summary>
public sealed class OpenDialogAction : AbstractGuidedTourAction<ITopLevelPresenter, IGuidedTourSession>
{
  /// <summary>
  /// Dialogs that are supported in the Guided Tour Dialog Action
  /// </summary>
  public enum Dialog
  {
    /// <summary>
    /// Wizard to customize the first application
    /// </summary>
    CustomizeFirstAppDialog,

    /// <summary>
    /// Dialog shown at the end of the tutorial with the next steps
    /// </summary>
    NextStepsDialog,

    /// <summary>
    /// Search dialog, asked for when the sample apps walkthrough ends
    /// </summary>
    Search // chosen: the tree holds no value for this
  }

  /// <summary>
  /// Constructor
  /// </summary>
  /// <param name="topLevelPresenter">Current top-level presenter</param>
  /// <param name="guidedTourSession">Guided tour session</param>
  public OpenDialogAction(ITopLevelPresenter topLevelPresenter, IGuidedTourSession guidedTourSession)
    : base(topLevelPresenter, guidedTourSession)
  { }
  
  /// <summary>
  /// Opens the dialog with the received parameters (OpenDialogAction.Dialog)
  /// </summary>
  protected override bool InnerExecute()
  {
    // ActionParameters is expected to hold a Dialog value; any other value, including null,
    // matches no case, opens nothing and still reports success.
    switch (ActionParameters)
    {
      case Dialog.CustomizeFirstAppDialog:
        CustomizeFirstAppProvider.ShowDialog(TopLevelPresenter);
        break;
      case Dialog.NextStepsDialog:
        // Stays null unless the guided data integration feature is on, so the end dialog then gets
        // no follow-up callback.
        Action<OnboardingEvent> executeAfterDialogClosed = null;
        if (FeaturesProvider.Values.PGE_GuidedDataIntegration)
        {
          executeAfterDialogClosed = evt =>
          {
            // Only a ConnectData choice from a plugin session leads on to the data dialog; any
            // other event or session type does nothing after closing.
            if (evt == OnboardingEvent.ConnectData && GuidedTourSession is IPluginGuidedTourSession pluginGuidedTourSession)
            {
              // An empty journey id is passed on as null rather than as the all-zero text form.
              var tutorialJourneyIdStr = pluginGuidedTourSession.TutorialJourneyId != Guid.Empty ? pluginGuidedTourSession.TutorialJourneyId.ToString() : null;
              Task.Factory.StartNew(() => GuidedDataIntegrationProvider.SafeShowGetYourDataDialog(TopLevelPresenter, TopLevelPresenter.OwnerESpace, tutorialJourneyIdStr));
            }
          };
        }

        // The end dialog is shown on a separate task, so this action returns without waiting for
        // it to close; failures are logged silently rather than thrown to the caller.
        Task.Factory.StartNew( () =>
        {
          Safe.Action(() =>
          {
            // Parameters are passed only when the session is the concrete GuidedTourSession;
            // otherwise null is sent.
            OnboardingProvider.GetOnboardingFor(GuidedTourSession.GuidedTourType)?.ShowEndDialog(TopLevelPresenter, (GuidedTourSession as GuidedTourSession)?.Parameters, executeAfterDialogClosed);
          }).ExecuteWithSilentErrorHandling("Tutorial-OpenDialogAction-NextStepsDialog");

        });
        break;
    }
    // Returns true whichever branch ran, even when no dialog matched.
    return true;
  }
}
