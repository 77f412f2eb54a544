/*
 * Creates the tutorial's first application on a background task. It moves the window to the server
 * page and builds an ApplicationInfo from the login's company data and the kind and template
 * chosen for the requested app type. It then either shows the plugin application editor with
 * CreateApplication as its callback, or, when no editor is registered, creates the application
 * directly. After creation it closes the tour dialog, opens the new application, creates its
 * module and renames the module to the server's application name. Finally it queues the creation
 * of a first screen from a template in MainFlow. ActionParameters must be a UseCaseAppType, and
 * each stage reports failures through silent error handling under its own label.
 */
using BridaNia.GuidedTour.Framework.Actions;
using ServiceStudio.Presenter;
using ServiceStudio.Presenter.Commands;
using ServiceStudio.Common.TaskRunner;
using ServiceStudio.CrashAPI;
using ServiceStudio.Commands;
using ServiceStudio.Presenter.StartFromAppUseCase;
using BridaNia.RuntimeCommon;
using ServiceStudio.GuidedTourFramework.Model;
using System;
using System.Linq;
using ServiceStudio.Model;
using static ServiceStudio.Model.NRFlows;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Editors;
using ServiceStudio.PluginAPI.Workspace;
using ServiceStudio.Presenter.DialogWindows;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.View;
using APIApplicationInfo = ServiceStudio.ServerCommunications.API.ApplicationInfo;
using UseCaseAppType = ServiceStudio.PluginAPI.Workspace.UseCaseAppType;

namespace ServiceStudio.GuidedTourFramework.Actions;

/// <summary>
/// Guided Tour action that opens simplified application wizard
/// </summary>
public sealed class OpenSimplifiedApplicationWizard : AbstractGuidedTourAction<ITopLevelPresenter, IGuidedTourSession>
{
  private const string TelemetryLabel = "OpenSimplifiedApplicationWizard";

  /// <summary>
  /// The cast throws if ActionParameters is not a UseCaseAppType. It is only read inside
  /// OpenApplicationWizard, which runs within the Safe wrapper.
  /// </summary>
  private string AppType => ((UseCaseAppType)ActionParameters).AppType;

  private string AppUseCase => ((UseCaseAppType)ActionParameters).UseCase;

  /// <summary>
  /// Constructor
  /// </summary>
  /// <param name="topLevelPresenter">Current top-level presenter</param>
  /// <param name="guidedTourSession">Guided tour session</param>
  public OpenSimplifiedApplicationWizard(ITopLevelPresenter topLevelPresenter, IGuidedTourSession guidedTourSession) : base(topLevelPresenter, guidedTourSession)
  { }

  /// <inheritdoc />
  protected override bool InnerExecute()
  {
    // The work is queued, so the action returns true at once, whatever the wizard or the creation
    // later does.
    TaskRunnerProvider.Instance.Run(() =>
    {
      Safe.Action(OpenApplicationWizard).ExecuteWithSilentErrorHandling(TelemetryLabel);
    });

    return true;
  }

  /// <summary>
  /// Navigates to the server page
  /// </summary>
  private IServerPagePresenter MoveToServerPagePresenter(IGuidedTourSession guidedTourSession)
  {
    var window = guidedTourSession.ParentPresenter.GetOwnerAggregatorWindow();
    var serverPagePresenter = window.ServerPagePresenter;

    // The switch happens only when the server page is not this action's own presenter. The
    // session's ParentPresenter is repointed so that later steps target the server page.
    if (serverPagePresenter != TopLevelPresenter)
    {
      serverPagePresenter.ShowApplications();
      guidedTourSession.ParentPresenter = serverPagePresenter;
      window.SelectedTopLevelPresenter = serverPagePresenter;
    }

    return serverPagePresenter;
  }

  /// <summary>
  /// Opens simplified application wizard
  /// </summary>
  private void OpenApplicationWizard()
  {
    IServerPagePresenter serverPagePresenter = MoveToServerPagePresenter(GuidedTourSession);

    //Getting Login info
    var loggedUserResult = serverPagePresenter.ServerCommunicationsProvider?.LoginInfo;

    // Returns a tuple: appTemplateKey supplies the stored template value, and appKind is cast to
    // the model's segmentation kind.
    var appKindAndTemplateKey = StartFromAppUseCaseProvider.GetAppKindAndTemplateKeyForTutorial(AppType);

    // Name and icon are null when there is no login info or company data. The editor branch passes
    // that null name through as is.
    var editorInfo = new ApplicationInfo
    {
      TemplateKey = appKindAndTemplateKey.appTemplateKey.DatabaseValue(),
      ApplicationKind = (BridaNia.Model.Plugins.SegmentationKind)appKindAndTemplateKey.appKind,
      Name = loggedUserResult?.CompanyInfo?.Name,
      Description = "",
      PrimaryColor = "#DC3023",
      PreProcessedIcon = loggedUserResult?.CompanyInfo?.Logo
    };

    Editor<ApplicationInfo, ApplicationInfoEditorContext> editor = PluginProvider.GetEditor<ApplicationInfo, ApplicationInfoEditorContext>();

    if(editor != null)
    {
      // The editor calls CreateApplication with the user's input. That callback returns an error
      // detail string, or null when the application was created.
      editor.ShowDialog(Runtime.Instance.GetPluginWorkspace(serverPagePresenter), editorInfo, appInfo => CreateApplication(appInfo, serverPagePresenter, GuidedTourSession),
        ShouldApplicationWizardClose, new ApplicationInfoEditorContext(){ ShouldJumpToNewAppInfo = true });
    }
    else
    {
      // Without an editor, the tutorial app name for the use case is used whenever no company name
      // is available.
      editorInfo.Name = loggedUserResult?.CompanyInfo?.Name ?? StartFromAppUseCaseProvider.GetTutorialAppName(AppUseCase);
      CreateApplication(editorInfo, serverPagePresenter, GuidedTourSession);
    }
  }

  /// <summary>
  /// Closing is allowed when the wizard produced an app or the tour has stopped. Otherwise closing
  /// the wizard also closes the tour dialog, and the wizard stays open if that dialog refuses to
  /// close.
  /// </summary>
  private bool ShouldApplicationWizardClose(ApplicationInfo appInfo)
  {
    if (appInfo != null || !GuidedTourSession.IsRunning)
    {
      return true;
    }

    if (!GuidedTourSession.GuidedTourDialogPresenter.CanClose())
    {
      return false;
    }

    GuidedTourSession.GuidedTourDialogPresenter.Close(true);
    return true;

  }

  private string CreateApplication(ApplicationInfo appInfo, IServerPagePresenter serverPagePresenter, IGuidedTourSession guidedTourSession)
  {
    var newApplicationData = ApplicationCommands.ConvertToAPIApplicationInfo(appInfo);

    var errorMessage = ApplicationCommands.CreateApplicationFromDetails(serverPagePresenter, newApplicationData, out var newAppKey);

    if (errorMessage != null)
    {
      // Only the detail text is handed back to the editor. On this path nothing is opened and no
      // module is created.
      return errorMessage.Detail;
    }

    // If there is no error but also no key, the method returns null without opening anything.
    if (newAppKey != null)
    {
      newApplicationData.Key = newAppKey;

      Safe.Action(() =>
      {
        // Close the wizard in order to avoid conflicts when opening the frontend
        guidedTourSession.IsRunning = false;
        // IsRunning was cleared just before this line, so any later ShouldApplicationWizardClose
        // call returns true without touching the dialog.
        guidedTourSession.GuidedTourDialogPresenter.Close(true);


        serverPagePresenter.ShowApplication(newAppKey, appInfo.Name);
        serverPagePresenter.CreateApplicationModule(newApplicationData);

        // This reads whichever presenter became selected after the application was opened. The
        // remaining steps run only if that presenter is an aggregator.
        var aggregatorPresenter = TopLevelPresenter.GetOwnerAggregatorWindow().SelectedTopLevelPresenter;
        if(aggregatorPresenter is IAggregatorPresenter aggregator)
        {
          guidedTourSession.ParentPresenter = aggregator;
          RenameModuleIfNeeded(serverPagePresenter, newApplicationData, aggregator);

          TaskRunnerProvider.Instance.Run( () =>
           {
             OpenScreenTemplates(aggregator);
           });
        }

      }).ExecuteWithSilentErrorHandling("OpenSimplifiedApplicationWizard - OnCreateApplication");
    }
    return null;
  }

  /// <summary>
  /// The module is renamed only when the server reports a name different from the ESpace display
  /// name. A CommunicationException leaves appInfo null and skips the rename.
  /// </summary>
  static void RenameModuleIfNeeded(IServerPagePresenter serverPagePresenter, APIApplicationInfo newApplicationData, IAggregatorPresenter aggregator)
  {
    Safe.Action(() =>
    {
      APIApplicationInfo appInfo = null;
      try
      {
        //we need this in order to get the new app name
        appInfo = serverPagePresenter.ServerCommunicationsProvider.ApplicationManagementService.GetApplicationDetails(newApplicationData.Key);
      }
      catch (BridaNia.Communication.Identity.Exceptions.CommunicationException) { }


      if (appInfo != null && appInfo.Name != aggregator.ActiveESpace.DisplayName)
      {

        Command.Execute(aggregator.GetPresenterContext(), "Rename Module", () =>
        {
          aggregator.ActiveESpace.SetName(appInfo.Name);
        });
      }
    }).ExecuteWithSilentErrorHandling("OpenSimplifiedApplicationWizard - Rename Module");
  }

  void OpenScreenTemplates(IAggregatorPresenter aggregator)
  {
    Safe.Action(() =>
    {
      var eSpace = aggregator.ActiveESpace;
      var workspace = Runtime.Instance.GetPluginWorkspace(aggregator);
      // The flow is found by its display name. When no flow is called MainFlow, no template
      // command runs.
      var mainFlow = eSpace.NRWebFlows.FirstOrDefault(flow => flow.DisplayName == "MainFlow");

      if (mainFlow != null)
      {
        Command.Execute(aggregator.GetPresenterContext(), "Select a Screen Template", () =>
        {
          // The command is matched by its DisplayName. If none matches, the command body returns
          // null.
          var createNewScreenFromTemplate = PluginProvider.Commands.FirstOrDefault(c => c.DisplayName.Equals("CreateNewScreenFromTemplateCommand"));
          if (createNewScreenFromTemplate != null)
          {
            var cmdResult = createNewScreenFromTemplate.Execute(mainFlow, new CustomCommandArgs(workspace));
            var modelObjects = cmdResult.NewObjects;

            // A null or empty result counts as a cancel. Otherwise the first object created is
            // opened.
            if (modelObjects.IsNullOrEmpty())
            {
              //user cancelled
              return null;
            }

            return CommandResult.Open(modelObjects.First().AsAbstractObject());
          }

          return null;
        });
      }
    }).ExecuteWithSilentErrorHandling("OpenSimplifiedApplicationWizard - OpenScreenTemplates");
  }
}
