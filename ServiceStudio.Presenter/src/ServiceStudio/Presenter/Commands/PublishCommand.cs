/*
 * Publishes a module to the connected server and reports each step in a server messages pane.
 * ExecutePublish uses a runtime-wide map to refuse a second concurrent publish for the same
 * presenter. It also checks open debug sessions and pending server operations, then creates a
 * PublishProcess and starts it inside a tracing context through PublishRun. PublishProcess runs on
 * a task runner: it checks the module type is supported, offers reference updates, and then drives
 * a PublishPipeline whose start loop sends the request and repeats it with replace once the user
 * confirms. On success it updates the module's publish state, restarts debugging and offers
 * open-in-browser buttons, while static helpers build model statistics for telemetry.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BridaNia.Communication;
using BridaNia.Communication.Identity.Exceptions;
using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.Presenter;
using BridaNia.Model.UI;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.RuntimeCommon.ObfuscationProperties;
using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Common.Observability;
using ServiceStudio.Common.TaskRunner;
using ServiceStudio.CrashAPI;
using ServiceStudio.Framework;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Presenter.AddRemoveReferences;
using ServiceStudio.Presenter.Debugger;
using ServiceStudio.Presenter.Notifications;
using ServiceStudio.Presenter.NotificationsService.Sound;
using ServiceStudio.Presenter.StartFromAppUseCase;
using ServiceStudio.ServerCommunications;
using ServiceStudio.ServerCommunications.API;
using ServiceStudio.ServerCommunications.Pipeline;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.UserSettings;
using ServiceStudio.Verify;
using ServiceStudio.View;
using ServiceStudio.View.Notifications;
using Flows = ServiceStudio.Model.Flows;
using NRFlows = ServiceStudio.Model.NRFlows;
using Nodes = ServiceStudio.Model.Nodes;
using NRNodes = ServiceStudio.Model.NRNodes;
using IWidget = BridaNia.Model.UI.IWidget;

namespace ServiceStudio.Presenter.Commands
{
  /// <summary>Implements the logic to publish an eSpace.</summary>
  public abstract partial class PublishCommand<TConcreteCommandType, TTargetType> : ServerCommand<TConcreteCommandType, TTargetType>
    where TConcreteCommandType : ServerCommand<TConcreteCommandType, TTargetType>, new()
    where TTargetType : class, IAggregatorPresenter
  {
    /// <summary>
    /// Because this is a static field of a generic class, each closed instantiation of the command
    /// gets its own logger instance.
    /// </summary>
    private static readonly ILogger Logger = new Logger("PublishCommand", Runtime.Instance);

    internal const String UnsetLabel = null;
    private const String Retry = "Retry publish";

    /// <summary>
    /// Serves as the title of the progress pane created in ExecutePublish and as the operation
    /// title that PublishProcess passes to ServerProcess.
    /// </summary>
    internal const String OneClickPublishTitle = "1-Click Publish";
    /// <summary>
    /// Label of the button added after a successful publish; the button lets the user pick a screen
    /// or entry to open.
    /// </summary>
    internal const String OpenInBrowserLabel = "Open in Browser";
    /// <summary>
    /// Passed as the hint text of the open-in-browser button built in PublishProcess.InnerExecute.
    /// </summary>
    internal const String ErrorsHint = "Click to view the errors. Once they're fixed, you'll be able to publish.";
    private const String PublishSuccessful = "Published successfully";
    private const String PublishFailed = "Publish failed";
    private const String Show = "Show";

    /// <summary>
    /// The command is enabled only when an active module is open and no server operation is pending
    /// for the target, so a publish cannot be started while another one is running.
    /// </summary>
    protected override bool InnerCanExecute(TTargetType target)
    {
      return CanPublishInActiveESpace(target) && !ServerProcess.IsProcessPending(target);
    }

    /// <summary>
    /// Virtual so that derived commands can change which targets may publish; the base rule needs a
    /// non-null target with an opened active module.
    /// </summary>
    protected virtual bool CanPublishInActiveESpace(TTargetType target)
    {
      return target != null && target.HasOpenedActiveESpace;
    }

    /// <summary>
    /// Synchronous form of execution. It stops any server process already started for the
    /// aggregator, runs the base execution, and then polls until no started process remains, so the
    /// caller only gets the result after the publish has ended.
    /// </summary>
    protected CommandResult RecorderExecute(TTargetType target, IPresenter targetPresenter, string additionalInfo = null)
    {
      ServerProcess espaceServerProcess = ServerProcess.GetStartedESpaceServerProcess(PresenterExtensions.Aggregator(targetPresenter));
      if (espaceServerProcess != null)
      {
        // The lookup is repeated after Stop because the earlier reference describes the process
        // that was just stopped; the assertion below expects the new lookup to return null.
        espaceServerProcess.Stop();
        espaceServerProcess = ServerProcess.GetStartedESpaceServerProcess(PresenterExtensions.Aggregator(targetPresenter));
      }
      // Debug-time check that the base execution starts with no process registered for the
      // aggregator.
      DebugExtensions.MustNotBeSet(espaceServerProcess);
      CommandResult result = base.RecorderExecute(target, targetPresenter, null);

      // Wait until the started process ends
      while (ServerProcess.GetStartedESpaceServerProcess(PresenterExtensions.Aggregator(targetPresenter)) != null)
      {
        // Polls every half second; the loop has no upper bound and ends only when the lookup
        // returns null.
        Thread.Sleep(500);
      }
      return result;
    }

    /// <summary>
    /// True when there is an active module that is not a content module and either CanBePublished
    /// approves it or the target is interactive. For unattended targets CanBePublished must
    /// therefore pass, while interactive targets skip that check.
    /// </summary>
    protected static bool ESpaceCanBePublished(TTargetType target)
    {
      return target != null && target.ActiveESpace != null && (target.ActiveESpace.CanBePublished(target) || !target.IsUnattended) &&
        !Constants.IsContentESpace(target.ActiveESpace.Key);
    }

    /// <summary>
    /// Retrying is offered only on production installations and only while no retry has been
    /// counted for the active module; for example, a PublishRetryCount of 1 disables it. The target
    /// and its active module must be non-null.
    /// </summary>
    internal static bool CanRetryPublish(TTargetType target)
    {
      return ((ITopLevelPresenter)target.Concrete()).ServerCommunicationsProvider.InstallationKind ==
                 InstallationKind.Production &&
                 target.ActiveESpace.PublishRetryCount == 0;
    }

    /// <summary>
    /// Requires PTA versioning or sharing to be enabled on the aggregator and the publish info
    /// provider to be flagged as using PTA. After that, the same zero-retry rule as CanRetryPublish
    /// applies.
    /// </summary>
    internal static bool IsPtaPublishAllowed(TTargetType target)
    {
      bool pTAVersioningEnabled = target.Concrete().IsPTAVersioningOrSharingEnabled();
      if (!pTAVersioningEnabled || !target.PublishInfoProvider.IsUsingPTA)
      {
        return false;
      }
      return target.ActiveESpace.PublishRetryCount == 0;
    }

    /// <summary>
    /// Allowed only when the feature flag is on, the target is interactive, the module has no owner
    /// application name, and it has not been uploaded to the current server. In short, this is a
    /// publish of a module that is not yet in any application.
    /// </summary>
    internal static bool CanPublishIndependentModule(TTargetType target)
    {
      return FeaturesProvider.Values.PublishIndependentModuleToApplication &&
         !target.IsUnattended && StringUtils.IsEmpty(target.PublishInfoProvider.OwnerApplicationName) &&
         !((ITopLevelPresenter)target).ESpaceUploadedToCurrentServer(target.ActiveESpace);
    }

    /// <summary>
    /// Shows a searchable dialog that lists the applications accepting development modules of this
    /// module type, plus an Others entry at the top that is preselected. Returns true only when a
    /// concrete ApplicationInfo results.
    /// </summary>
    internal static bool TryGetTargetApplication(TTargetType target, out ApplicationInfo application)
    {
      Item? selectedApp = null;
      var applications = ApplicationCommands.GetFilteredApplications((ITopLevelPresenter)target, Constants.OthersApplicationKey, ModuleKind.DevelopmentModule, target.ActiveESpace.ESpaceType);

      var otherItems = applications.Select(x => new Item { key = x.Key.ToString(), name = x.Name }).ToList();

      var othersItem = new Item { name = "Others", key = Constants.OthersApplicationKey.ToString() };
      // Inserted at index 0 so the Others item is listed first and can be passed below as the
      // default selection.
      otherItems.Insert(0, othersItem);

      // If the dialog returns true and the callback never set an item, the default Others choice
      // is taken. In every other case a selected item is resolved by matching its key string
      // against the filtered applications, and no match or no selection yields null.
      if (SelectItemDialogHelper.ShowSelectItemDialog(
          (ITopLevelPresenter)target,
          "Search Application",
          "Where would you like to publish the eSpace to?",
          "search application by name",
          "Cancel",
          otherItems,
          othersItem,
          item => selectedApp = item,
          "No results for {filter}") && !selectedApp.HasValue)
      {
        application = new ApplicationInfo { Name = "Others", Key = Constants.OthersApplicationKey };
      }
      else
      {
        application = selectedApp.HasValue ? applications.FirstOrDefault(x => x.Key.ToString() == selectedApp.Value.key) : null;
      }

      return application != null;
    }

    /// <summary>
    /// Checks that the chosen application agrees with the module's pending move. A module flagged
    /// to move to independent modules must target the Others key, and any other module must target
    /// a different key. A null application never matches.
    /// </summary>
    internal static bool MatchesPublishTarget(ApplicationInfo application, ESpace eSpace)
    {
      if (application == null)
      {
        return false;
      }

      if (eSpace.MoveToIndependentModulesOnPublish)
      {
        return application.Key == Constants.OthersApplicationKey;
      }

      return application.Key != Constants.OthersApplicationKey;
    }

    /// <summary>
    /// Stores the chosen application on the process; RegisterRecentModule later moves the module
    /// there when this was set.
    /// </summary>
    private static void AssignTargetApplication(PublishProcess process, ApplicationInfo application)
    {
      process.SetTargetApplication(application);
    }

    /// <summary>Publishes the specified e-space. </summary>    
    /// <param name="target">The eSpace instance to publish. </param>
    public CommandResult Push(TTargetType target, IPresenter targetPresenter, ESpace eSpace)
    {
      // Publishes an explicitly given module rather than the target's active one; InnerExecute
      // takes the same path with the active module.
      return ExecutePublish(target, targetPresenter, eSpace);
    }

    protected override CommandResult InnerExecute(TTargetType target, IPresenter targetPresenter)
    {
      return ExecutePublish(target, targetPresenter, target.ActiveESpace);
    }

    /// <summary>
    /// Every return in this method gives null. This holds when another publish is executing for the
    /// presenter, when the user declines publishing while debugging, when a server operation is
    /// pending, and after starting the run, whose RunPublish returns null.
    /// </summary>
    protected virtual CommandResult ExecutePublish(TTargetType target, IPresenter targetPresenter, ESpace currentESpace, string commitMessage = null)
    {
      // Bundles the inputs of this call; PublishRun keeps it so that it can reach the target and
      // its pane later.
      var context = new PublishContext { Target = target, ESpace = currentESpace, Command = this, TargetPresenter = targetPresenter };
      bool addedToExecutingPublish = false;
      try
      {
        var run = new PublishRun { Context = context };
        // The runtime-wide map keyed by presenter id acts as a guard: TryAdd fails while a publish
        // is executing for this presenter. The finally block removes the entry only when this call
        // added it, so a rejected call never clears another call's entry.
        addedToExecutingPublish = Runtime.Instance.AggregatorsExecutingPublish.TryAdd(targetPresenter.Id, 0);
        if (!addedToExecutingPublish)
        {
          return null;
        }

        // If they have an object open in debug mode, when they Publish, they may forget they are in debug mode
        if (DebuggerManager.HasOpenDebugSession(target, currentESpace, false) &&
            Runtime.Instance.ShowMessage(target, PresenterMessageId.OneCP_PublishWhileDebugging, Array.Empty<string>()) == ShowMessageResult.No)
        {
          return null;
        }

        // Before we upload, let's create a custom progress pane for our needs
        run.ServerOperationId = target.NewServerMessagesPane(currentESpace, OneClickPublishTitle, currentESpace.LastSavePath == null ? 3 : 4);

        bool debugging = DebuggerManager.HasOpenDebugSession(target, currentESpace, true);
        // Builds a flag set from two checks: Devices when a session is open with the false
        // argument and SuiteCenter when one is open with true. Both open gives Devices |
        // SuiteCenter and neither gives zero; InnerExecute compares this value to None to decide
        // whether to restart debugging.
        DebugSessionTarget hasOpenDebugSession = (DebuggerManager.HasOpenDebugSession(target, currentESpace, false) ? DebugSessionTarget.Devices : 0)
                    | (debugging ? DebugSessionTarget.SuiteCenter : 0);

        // Only one server operation per ESpace at a time
        if (ServerProcess.IsProcessPending(target))
        {
          // Names the verb of the running operation, if any, and the module, then stops without
          // creating a process.
          Runtime.Instance.ShowMessage(
            target,
            PresenterMessageId.ServerOperationsRunning,
            ServerProcess.GetActiveProcess(target)?.ServerOperationVerb, currentESpace.Name);
          return null;
        }

        // The process receives the pane id created above, so all of its step messages land in the
        // same pane.
        run.Process = new PublishProcess(this, (ICommandTarget)target, targetPresenter, run.ServerOperationId, currentESpace, commitMessage, hasOpenDebugSession);
        // The start time is recorded here, so the durations computed in InnerExecute and
        // PublishedESpaceFinish include the setup that follows.
        run.Process.MarkStart();
        run.Tracer = target.GetTracer();
        // RunPublish only calls Process.Start, so the finally block releases the per-presenter
        // guard once starting returns. SetElapsed is passed as the callback that receives an
        // optional duration; PublishedESpaceFinish later adds that stored value to its own figure.
        return run.Tracer.DoWithContext<CommandResult>("Publish_1CP", run.RunPublish, true, "",
          new Dictionary<string, object> { { StringResources.LookupString(281825), true } }, run.Process.SetElapsed);
      }
      finally
      {
        if (addedToExecutingPublish)
        {
          Runtime.Instance.AggregatorsExecutingPublish.TryRemove(targetPresenter.Id, out _);
        }
      }
    }

    /// <returns>
    /// Area to display in the publish command
    /// </returns>
    public static string GetPublishAreaDisplayName(string area)
    {
      if (area == null)
      {
        return "Others";
      }
      var special = area.EndsWith("s") ? "'" : "'s";
      return $"{area}{special} Area";
    }

    /// <summary>
    /// Update panel
    /// </summary>
    /// <param name="panePresenter">progress bar presenter</param>
    /// <param name="message">text message that is going to be updated in the panel</param>
    static void UpdatePanel(IServerMessagesPanePresenter panePresenter, string message)
    {
      // A missing pane is ignored. Each text is wrapped in the automatic-merge message and added
      // as a step, and message recycling is then turned on for the pane.
      if (panePresenter != null)
      {
        MessageDefinition messageDefinition = MessageDefinition.GetMessage(PresenterMessageId.Merge_AutomaticMerge, message);
        panePresenter.AddStepMessage(messageDefinition, true);
        panePresenter.UseMessageRecycling = true;
      }
    }

    /// <summary>
    /// Ends the given pane's operation as unsuccessful, showing the start message and a Retry
    /// button.
    /// </summary>
    private void ExecuteESpacePublish(TTargetType concreteAggregator, IPresenter targetPresenter, int serverOperationId, ESpace espace, MessageDefinition startProgressMessage)
    {
      TTargetType localTarget = concreteAggregator;
      IPresenter localTargetPresenter = targetPresenter;
      PublishCommand<TConcreteCommandType, TTargetType> localCmd = this;
      // The lambda captures these locals and the module, so pressing Retry runs a fresh
      // ExecutePublish with the same target, presenter and module.
      Action buttonAction = () => localCmd.ExecutePublish(localTarget, localTargetPresenter, espace);

      IServerMessagesPanePresenter clientMessagesPane = concreteAggregator.GetServerMessagesPanePresenter(serverOperationId);
      if (clientMessagesPane != null)
      {
        clientMessagesPane.AddMessage(startProgressMessage, false);
        clientMessagesPane.EndServerOperation(false, new[] { Triplet.Create<string, Icon, Action>("Retry", Icon.Empty, buttonAction) });
      }
    }

    private static void LogToTelemetry(Exception ex, string message)
    {
      // Sends only the exception's stack trace under the given message; the null-conditional skips
      // logging when there is no runtime instance.
      Runtime.Instance?.LogToTelemetry(message, new Dictionary<string, string>
      {
        { "exception", ex.StackTrace.ToString() }
      });
    }

    /// <summary>
    /// Wraps statistics building and sending in a tracing activity that the finally block stops
    /// even on failure. An exception from building or sending is not rethrown. Instead, a separate
    /// generic telemetry event records the activation code, module key, name, type, error message
    /// and stack trace.
    /// </summary>
    private static async Task SendPublishStatisticsAsync(ESpace eSpace, ServerLicensingInfo? licensingInfo, TTargetType target)
    {
      Activity activity = target.GetTracer().StartActivity(StringResources.LookupString(279753), "");
      try
      {
        try
        {
          // Taken before building, so EventDuration covers both gathering the counts and sending
          // them.
          DateTime startTime = DateTime.UtcNow;
          PublishStatistics statistics = BuildPublishStatistics(eSpace, licensingInfo, target);
          await SendEventStatisticsAsync(eSpace, target, statistics, startTime).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
          var data = new TelemetryParameters
          {
            { StringResources.LookupString(279780), licensingInfo?.ActivationCode },
            { StringResources.LookupString(279797), eSpace.Key.ToString() },
            { StringResources.LookupString(280323), eSpace.Name.ToString() },
            { StringResources.LookupString(280344), eSpace.ESpaceType.ToString() },
            { StringResources.LookupString(280341), ex.Message },
            { StringResources.LookupString(280356), ex.StackTrace }
          };
          SSTelemetry.Statistics.Generic(StringResources.LookupString(279762), data);
        }
      }
      finally
      {
        activity?.Stop();
      }
    }

    /// <summary>
    /// Runs a full Verify on the module and walks its model to fill one telemetry record, so the
    /// cost grows with module size. Warnings are split by message text: the ordinary warnings leave
    /// out one looked-up text, and the performance suggestions keep only another.
    /// </summary>
    private static PublishStatistics BuildPublishStatistics(ESpace eSpace, ServerLicensingInfo? licensingInfo, TTargetType target)
    {
      // The counter is used below both as the text-resource visitor and as the feature-usage
      // filter, so it must be bound to the same module.
      var counter = new TranslationCounter { ESpace = eSpace };
      IEnumerable<VerifyMessage> messages = counter.ESpace.Verify();
      // These are deferred queries, so each Count and GroupBy below enumerates the verify messages
      // again.
      IEnumerable<VerifyMessage> warningMessages = messages.Where(m => m.Type == MessageType.Warning);
      IEnumerable<VerifyMessage> warnings = warningMessages.Where(m => !m.MessageDefinition.Message.Equals(StringResources.LookupString(281196)));
      IEnumerable<VerifyMessage> performanceSuggestions = warningMessages.Where(m => m.MessageDefinition.Message.Equals(StringResources.LookupString(281200)));

      // Visits every text resource of the module and fills the counter's translation tallies,
      // which are read near the end of this method.
      counter.ESpace.ApplyToTextResources(counter.CountTextResource);

      // Also yields the tutorial journey id and whether a tutorial is running, through out
      // parameters that are stored further down.
      UseCaseAppType useCaseAppType = StartFromAppUseCaseProvider.GetCurrentUseCaseAppType((ITopLevelPresenter)target, out string journeyId, out bool isRunningTutorial);

      var statistics = new PublishStatistics
      {
        ActivationCode = licensingInfo?.ActivationCode,
        SerialNumber = licensingInfo?.Serial,
        ESpaceKey = eSpace.Key.ToString(),
        ESpaceType = eSpace.ESpaceType.ToString()
      };

      // CountByMessage groups by MessageId; for example, three warnings with id A and one with id
      // B give [{A,3},{B,1}] with a Count of 4.
      statistics.Warnings = new WarningsStatistics
      {
        Count = warnings.Count(),
        CountByMessage = warnings.GroupBy(m => m.MessageId).Select(g => new MessageStatistics { Message = g.First().MessageId.ToString(), Count = g.Count() }).ToArray()
      };
      statistics.Reminders = messages.Count(m => m.Type == MessageType.Reminder);
      statistics.Entities = eSpace.Entities.Count();
      statistics.EntitiesUsedByUser = ESpaceExtensions.GetEntities(eSpace).Count();
      statistics.LocalEntities = eSpace.Entities.Where(e => e.IsClientEntity).Count();
      statistics.StaticEntities = eSpace.Entities.Where(e => e.IsStaticEntity).Count();
      statistics.EntityAttributes = eSpace.Entities.Select(e => e.Attributes.Count).Sum();
      statistics.StaticEntityRecords = eSpace.Entities.Where(e => e.IsStaticEntity).Select(e => e.StaticRecords.Count).Sum();
      statistics.Structures = eSpace.Structures.Count();
      statistics.StructureAttributes = eSpace.Structures.Select(s => s.Attributes.Count).Sum();
      statistics.ScreensObjectKeys = eSpace.GetAllChildrenOfType<IWebScreen>().Select(s => s.ObjectKey.ToString()).ToArray();
      statistics.Screens = eSpace.GetAllChildrenOfType<IWebScreen>().Count();
      statistics.ScreensCreatedByUser = ESpaceExtensions.GetWebScreens(eSpace).Count();
      // The block total adds up both block node types. Screen destinations are counted only for
      // NRNodes blocks, while sample content counts both types; a block has sample content when at
      // least one placeholder has children.
      statistics.Blocks = eSpace.GetAllChildrenOfType<NRNodes.WebBlock>().Count() + eSpace.GetAllChildrenOfType<Nodes.WebBlock>().Count();
      statistics.BlocksWithScreenDestinations = eSpace.GetAllChildrenOfType<NRNodes.WebBlock>().Count(b => b.HasScreenDestination);
      statistics.BlocksWithSampleContent =
        eSpace.GetAllChildrenOfType<NRNodes.WebBlock>().Count(b => b.Placeholders.Any(p => p.AsAbstractObject.HasChildren)) +
        eSpace.GetAllChildrenOfType<Nodes.WebBlock>().Count(b => b.Placeholders.Any(p => p.AsAbstractObject.HasChildren));
      statistics.NonScreenActions = eSpace.GetAllChildrenOfType<Flows.AbstractUserAction>().Count();
      statistics.NonScreenClientActions = eSpace.GetAllChildrenOfType<NRFlows.AbstractClientActionFlow>().Count();
      statistics.PerformanceSuggestionWarnings = new WarningsStatistics
      {
        Count = performanceSuggestions.Count(),
        CountByMessage = performanceSuggestions.GroupBy(m => m.MessageId).Select(g => new MessageStatistics { Message = g.First().MessageId.ToString(), Count = g.Count() }).ToArray()
      };
      // One size entry per image, taken from the length of its binary, so the array grows with the
      // number of images.
      statistics.Images = new ImagesStatistics
      {
        Count = eSpace.Images.Count(),
        ImagesSize = eSpace.Images.Select(i => i.Binary.Length).ToArray()
      };
      statistics.HasReferenceToSampleDataModule = eSpace.References.Any(r => r.ReferenceKey == Constants.SampleData_DB);
      statistics.IsTemplatesBundle = eSpace.IsTemplateBundle;
      statistics.Widgets = eSpace.GetAllChildrenOfType<AbstractWidget>().Count();
      statistics.ServerActions = eSpace.UserActions.Count();
      statistics.ClientActions = eSpace.ClientActionFlows.Count();
      statistics.ScreenClientActions = eSpace.GetAllChildrenOfType<NRFlows.ClientScreenActionFlow>().Count();
      statistics.ScreenServerActions = eSpace.GetAllChildrenOfType<Flows.WebScreenAction>().Count();
      statistics.DataActions = eSpace.GetAllChildrenOfType<NRFlows.DataScreenActionFlow>().Count();
      statistics.JSNodes = eSpace.GetAllChildrenOfType<NRNodes.JavascriptNode>().Count();
      statistics.Timers = eSpace.Timers.Count();
      statistics.Processes = eSpace.Processes.Count();
      statistics.Scripts = eSpace.Scripts.Count();
      // Reference and invisible style sheets are excluded; the CSS class counts of the remaining
      // sheets are summed.
      statistics.NrOfCSSClasses = eSpace.GetAllChildrenOfType<AbstractStyleSheet>()
        .Where(s => !(s is ReferenceWebStyleSheet) && !(s is InvisibleWebStyleSheet))
        .Select(s => s.AllCssClasses.Count())
        .Sum();
      // Lines are counted by splitting on newline and counting the parts, so text without a
      // newline counts 1 and a trailing newline adds an empty part. For example, a, newline, b,
      // newline counts 3. Null node text or null module JavaScript counts 0.
      statistics.NrOfJSLinesOfCode =
        eSpace.GetAllChildrenOfType<NRNodes.JavascriptNode>().Select(n => n.JavascriptSourceText?.Split('\n', StringSplitOptions.None).Count() ?? 0).Sum() +
        (eSpace.JavaScript?.Value?.Split('\n', StringSplitOptions.None).Count() ?? 0);
      // Keeps the UUIDs of every feature with at least one usage in this module; Distinct drops
      // repeated UUIDs.
      statistics.ModelFeatures = ServiceStudio.ModelFeatures.ModelFeatures.All
        .Where(counter.HasFeatureUsage)
        .Select(f => f.Uuid.ToString())
        .Distinct()
        .ToArray();
      statistics.IsRunningTutorial = isRunningTutorial;
      statistics.TutorialAppType = useCaseAppType?.AppType;
      statistics.TutorialJourneyId = journeyId;
      statistics.AppUseCase = useCaseAppType?.UseCase;
      statistics.Industry = StartFromAppUseCaseProvider.Industry;
      statistics.Aggregates = eSpace.GetAllChildrenOfType<Nodes.AbstractDataSet>().Count();
      statistics.AdvancedSQL = eSpace.GetAllChildrenOfType<Nodes.AdvancedQuery>().Count();
      statistics.Locales = eSpace.Locales.Count();
      // These tallies come from the CountTextResource pass above.
      statistics.TranslatedResources = counter.TranslatedResources2;
      statistics.NonTranslatedResources = counter.NonTranslatedResources;
      statistics.TranslationsOnProperties = counter.TranslationsOnProperties;
      statistics.TranslationsOnExpressionTextLiterals = counter.TranslationsOnExpressionTextLiterals;
      statistics.TranslationsOnJavaScriptTextLiterals = counter.TranslationsOnJavaScriptTextLiterals;
      statistics.ResourcesMarkedAsNotDefined = counter.ResourcesMarkedAsNotDefined;
      statistics.ResourcesMarkedAsTranslate = counter.ResourcesMarkedAsTranslate;
      statistics.ResourcesMarkedAsDontTranslate = counter.ResourcesMarkedAsDontTranslate;
      // Accelerator use is read from widget metadata; see IsFromAccelerator and
      // GetUsedAcceleratorNames.
      statistics.WidgetsFromAccelerators = eSpace.GetAllChildrenOfType<AbstractWidget>().Where(IsFromAccelerator).Count();
      statistics.UsedAcceleratorNames = GetUsedAcceleratorNames(eSpace.GetAllChildrenOfType<AbstractWidget>());
      // Display names are lower-cased before being compared with looked-up strings, and the
      // resource must also be deployed to the target directory to count.
      statistics.HasSiteMapsResource = eSpace.GetAllChildrenOfType<AbstractResource>().Any(r =>
        r.DisplayName.ToLower().Equals(StringResources.LookupString(281220)) && r.DeployAction == DeployAction.DeployToTargetDirectory);
      statistics.HasRobotsResource = eSpace.GetAllChildrenOfType<AbstractResource>().Any(r =>
        r.DisplayName.ToLower().Equals(StringResources.LookupString(281232)) && r.DeployAction == DeployAction.DeployToTargetDirectory);
      statistics.NrOfSecretSiteProperties = eSpace.SiteProperties.Count(p => p.IsSecret);
      return statistics;
    }

    /// <summary>
    /// Runs on a thread-pool task through Task.Run. It fills ApplicationKey only when logged in,
    /// asking the application information service for the module's key, then sets EventDuration and
    /// sends the record. An exception inside the task surfaces at the await in
    /// SendPublishStatisticsAsync and reaches its catch.
    /// </summary>
    private static async Task SendEventStatisticsAsync(ESpace eSpace, TTargetType target, PublishStatistics statistics, DateTime startTime)
    {
      await Task.Run(() =>
      {
        Activity activity = target.GetTracer().StartActivity(StringResources.LookupString(279680), "");
        statistics.ApplicationKey = ((ITopLevelPresenter)target).ServerCommunicationsProvider.IsLoggedIn
          ? new ApplicationInformationService(target).GetModuleApplicationKey(eSpace)?.AsGuid.ToString()
          : null;
        // Duration() keeps the span non-negative even if the clock moved backwards.
        statistics.EventDuration = (DateTime.UtcNow - startTime).Duration();
        SSTelemetry.Statistics.Generic(StringResources.LookupString(279719), statistics);
        activity?.Stop();
      });
    }

    /// <summary>
    /// For each UI widget, takes the value of the first metadata entry whose name matches the
    /// looked-up string. Non-UI widgets and widgets without that entry are skipped, and a name may
    /// appear many times. The cast requires that entry to be TextMetadata, and any other type
    /// throws.
    /// </summary>
    private static IEnumerable<string> GetUsedAcceleratorNames(IEnumerable<AbstractWidget> widgets)
    {
      var names = new List<string>();
      foreach (AbstractWidget widget in widgets)
      {
        if (!(widget is IWidget uiWidget))
        {
          continue;
        }
        IMetadata metadata = uiWidget.Metadata.FirstOrDefault(m => m.Name == StringResources.LookupString(281261));
        if (metadata != null)
        {
          names.Add(((TextMetadata)(object)metadata).MetadataValue);
        }
      }
      return names;
    }

    /// <summary>
    /// True when any metadata entry with the looked-up name holds true; the cast inside the
    /// predicate requires such entries to be BooleanMetadata.
    /// </summary>
    private static bool IsFromAccelerator(AbstractWidget widget)
    {
      return widget is IWidget uiWidget &&
        uiWidget.Metadata.Any(m => m.Name == StringResources.LookupString(281277) && ((BooleanMetadata)(object)m).MetadataValue);
    }

    /// <summary>
    /// Concatenates looked-up fragments around the module name, choosing the first fragment by
    /// whether the module is a library.
    /// </summary>
    private static string GetPublishSuccessMessage(bool isLibrary, string moduleName)
    {
      return (isLibrary ? StringResources.LookupString(282447) : StringResources.LookupString(282419)) +
        StringResources.LookupString(282439) + moduleName + StringResources.LookupString(282436);
    }

    /// <summary>
    /// Same shape as the success text, built from a different set of looked-up fragments.
    /// </summary>
    private static string GetPublishFailureMessage(bool isLibrary, string moduleName)
    {
      return (isLibrary ? StringResources.LookupString(282464) : StringResources.LookupString(282452)) +
        StringResources.LookupString(282488) + moduleName + StringResources.LookupString(282493);
    }

    /// <summary>
    /// A server process for one publish: ExecutePublish creates it, PublishRun starts it, and
    /// InnerStart runs it on a task runner inside a tracing context whose completion sends upload
    /// telemetry. The commit message, catalog id, publish id and target application kept here feed
    /// PublishPipeline and RegisterRecentModule.
    /// </summary>
    [DoNotObfuscate]
    internal sealed class PublishProcess : ServerProcess
    {
      /// <summary>
      /// A separate static logger with its own category, apart from the outer command's logger.
      /// </summary>
      private static readonly Logger Logger = new Logger("PublishESpaceProcess", Runtime.Instance);

      /// <summary>
      /// Set from the pipeline result in InnerExecute and reported later by PublishedESpaceFinish.
      /// </summary>
      private bool publishSucceeded;

      /// <summary>
      /// Local time set by MarkStart; the duration reported in InnerExecute and
      /// PublishedESpaceFinish is measured from it.
      /// </summary>
      private DateTime publishStartTime;

      /// <summary>
      /// Whole seconds stored by SetElapsed and added to the response time in
      /// PublishedESpaceFinish.
      /// </summary>
      private double extraMessageDuration;

      private readonly DebugSessionTarget hasOpenDebugSession;

      private readonly string commitMessage;

      private readonly ServerCommunicationsProvider serverCommunicationsProvider;

      /// <summary>
      /// Holds -1 until SetCatalogId is called; it is sent as PublishOptions.CatalogId on every
      /// start attempt.
      /// </summary>
      private int catalogId;

      private string publishId;

      /// <summary>
      /// Non-null only after SetTargetApplication; when it is set, RegisterRecentModule moves the
      /// module to this application.
      /// </summary>
      private ApplicationInfo applicationInfo;

      /// <summary>
      /// Makes ESpace.OnUpload run once per process, even though UploadESpace can run again after
      /// reference updates or broken-reference handling.
      /// </summary>
      private bool uploadStarted;

      protected override String RetryButtonMessage => "Retry publish";

      protected override Icon RetryButtonIcon => Icon.Empty;

      public PublishProcess(ICommand parentPublishCommand, ICommandTarget target, IPresenter targetPresenter, int serverOperationId, ESpace espace, string commitMessage, DebugSessionTarget hasOpenDebugSession)
        : base(parentPublishCommand, target, targetPresenter, serverOperationId, ServerOperationType.Publish, OneClickPublishTitle, "Publishing...", espace)
      {
        this.commitMessage = commitMessage;
        this.hasOpenDebugSession = hasOpenDebugSession;
        this.catalogId = -1;
        // The concrete provider is captured once; every later server call and host lookup of this
        // process uses it.
        serverCommunicationsProvider = targetPresenter.Aggregator.ServerCommunicationsProvider.Concrete();
      }

      public void MarkStart()
      {
        publishStartTime = DateTime.Now;
      }

      /// <summary>
      /// How much did the 1CP take to connect to router
      /// </summary>
      public void SetElapsed(TimeSpan? extraMessageDuration)
      {
        // Rounds to whole seconds, and a missing value counts as 0; for example, 2.6 s is stored
        // as 3.
        this.extraMessageDuration = extraMessageDuration.HasValue ? Math.Round(extraMessageDuration.Value.TotalSeconds) : 0;
      }

      /// <summary>
      /// Builds the message texts the pipeline should ignore from five user-setting toggles, each
      /// adding one looked-up string. With every toggle off, the array is empty. The
      /// PublishPipeline constructor reads it once.
      /// </summary>
      public string[] GetMessagesToIgnore()
      {
        var messages = new List<string>();
        if (Settings.Instance.ToggleHideMissingDependency)
        {
          messages.Add(StringResources.LookupString(282581));
        }
        if (Settings.Instance.ToggleHideModifiedReference)
        {
          messages.Add(StringResources.LookupString(282618));
        }
        if (Settings.Instance.ToggleHideMissingReference)
        {
          messages.Add(StringResources.LookupString(282127));
        }
        if (Settings.Instance.ToggleHideMissingEntity)
        {
          messages.Add(StringResources.LookupString(282141));
        }
        if (Settings.Instance.ToggleHideMissingEntityAssociation)
        {
          messages.Add(StringResources.LookupString(282158));
        }
        return messages.ToArray();
      }

      internal void SetTargetApplication(ApplicationInfo application)
      {
        applicationInfo = application;
      }

      /// <summary>
      /// For a module that has a save path, step 1 is reported as a save first. UploadESpace then
      /// runs as a very slow operation with a progress text, and its result is returned.
      /// </summary>
      internal bool SaveESpaceBeforePublish()
      {
        if (ESpace.LastSavePath != null)
        {
          AddServerStepMessage(1, MessageDefinition.GetMessage(PresenterMessageId.OneCP_Save, ESpace.Name), false);
        }

        return RuntimeImplementation.Instance.DoVerySlowOperation<bool>(
          targetPresenter.TopLevelPresenter,
          "Storing changes...",
          UploadESpace,
          VerySlowOperationId.Backup1CP);
      }

      /// <summary>
      /// Produces eSpaceBytes through CreateBackup. SafeExecute turns a save exception into false
      /// instead of letting it propagate, and a failure adds a not-possible message and a retry
      /// button. The tracing activity is stopped on both outcomes.
      /// </summary>
      internal bool UploadESpace()
      {
        Activity activity = targetPresenter.TopLevelPresenter.GetTracer().StartActivity(StringResources.LookupString(282177), "");
        if (!uploadStarted)
        {
          ESpace.OnUpload();
          uploadStarted = true;
        }

        bool saved = Runtime.SafeExecute<bool>(ExceptionType.Save, ex => false, CreateBackup, targetPresenter.GetPresenterContext());
        if (!saved)
        {
          AddServerMessage(MessageDefinition.GetMessage(PresenterMessageId.FileSave_NotPossible_1CP));
          AddRetryButton();
        }
        activity?.Stop();
        return saved;
      }

      /// <summary>
      /// Returns true for a valid module. Otherwise it ends the pane's operation as failed, with a
      /// save-errors message and a button that reruns the Publish command, and returns false so
      /// that HandleBrokenReferences stops.
      /// </summary>
      internal bool ReportSaveErrors()
      {
        if (ESpace.IsValid)
        {
          return true;
        }

        IServerMessagesPanePresenter panePresenter = PresenterExtensions.Aggregator(targetPresenter).GetServerMessagesPanePresenter(ServerOperationId);
        if (panePresenter != null)
        {
          panePresenter.AddMessage(MessageDefinition.GetMessage(PresenterMessageId.FileSave_Errors_1CP), false);
          panePresenter.EndServerOperation(false, new[] { Triplet.Create<string, Icon, Action>(StringResources.LookupString(282206), Icon.Empty, RetryPublish) });
        }
        return false;
      }

      /// <summary>
      /// Like the publish id below, this value goes into the PublishOptions of every start attempt
      /// made by the pipeline.
      /// </summary>
      internal void SetCatalogId(int catalogId)
      {
        this.catalogId = catalogId;
      }

      internal void SetPublishId(string publishId)
      {
        this.publishId = publishId;
      }

      /// <summary>
      /// Stores the info relevant to identify the eSpace on the server and moves it to the selected application.
      /// </summary>
      private void RegisterRecentModule()
      {
        // Called from PublishPipeline.OnBeforeCompile. It stores a recent-module entry with the
        // server host, module identity, pending application, isolation flag, save path and UTC
        // time.
        var localSettings = Settings.Instance;
        RecentItemInfo recentItemInfo = new RecentItemInfo
        {
          HostInfo = serverCommunicationsProvider.LoginInfo.HostInfo,
          ESpace = ESpace.Name,
          ESpaceKey = ESpace.Key.ToString(),
          ApplicationKey = ESpace.PendingApplicationKey?.ToString(),
          ApplicationIsIsolated = ESpace.IsInIsolated,
          Path = ESpace.LastSavePath,
          LastOpenedDate = DateTime.UtcNow
        };

        localSettings.StoreRecentModule(recentItemInfo);

        // A move happens only when an application was handed to SetTargetApplication.
        if (applicationInfo != null)
        {
          MoveModule();
        }
      }

      /// <summary>
      /// Moves the eSpace to another application on the Platform Server.
      /// </summary>
      private void MoveModule()
      {
        // Moves the module from the Others application to the chosen one. The owner name on the
        // publish info provider is updated only if the call does not throw, and a communication
        // failure is shown as a server message instead of ending the publish.
        try
        {
          serverCommunicationsProvider.MoveModuleBetweenApps(
            Constants.OthersApplicationKey,
            applicationInfo.Key,
            ModuleKind.DevelopmentModule,
            ESpace.Key,
            out IMessage message);

          ConcreteAggregator.PublishInfoProvider.OwnerApplicationName = applicationInfo.Name;
        }
        catch (CommunicationException ex)
        {
          Runtime.Instance.ShowPlatformServerMessage(ConcreteAggregator, ex.ToMessageDefinition(((ITopLevelPresenter)ConcreteAggregator).ServerCommunicationsProvider.LoginInfo.HostInfo));
        }
      }

      /// <summary>
      /// Called from PublishPipeline.OnBeforeUpload, so the warnings are reported before the upload
      /// step.
      /// </summary>
      [DoNotObfuscate]
      internal void LogOneCPCategories()
      {
        StatisticsWarningsPublish(VerifyMessage.OneCPCategories);
      }

      /// <summary>
      /// Adds a warning message for each category that has visible verification messages
      /// </summary>
      private void StatisticsWarningsPublish(Dictionary<string, string> problemCategories)
      {
        // For each category key, runs Verify again and adds a message if any visible verification
        // message has exactly that text. The key is passed pluralized, as is and in lower case,
        // along with the category value. Verify runs once per category, so the cost scales with
        // the size of the table.
        problemCategories.Apply(category =>
        {
          if (ESpace.Verify().Any(x => !x.IsHidden && x.MessageDefinition.Message.Equals(category.Key)))
          {
            MessageDefinition messageDef = MessageDefinition.GetMessage(PresenterMessageId.OneCP_ImportantWarnings,
              Pluralizer.ToPlural(category.Key), Pluralizer.ToPlural(category.Key.ToLowerInvariant()), category.Value);
            AddServerMessage(messageDef);
          }
        });
      }

      /// <summary>
      /// Maps a step whose outcome could not be checked to a message. Compile and deploy get their
      /// own unknown-state messages, while upload throws because no outcome can be reported for it.
      /// Any other step passes a null id to OnCheckProcessUnknownFinish.
      /// </summary>
      private void OnCheckProcessStepUnknown(AbstractEspace1CPProcess.Step step)
      {
        MessageId messageId = null;
        switch (step)
        {
          case AbstractEspace1CPProcess.Step.Upload:
            throw new InvalidOperationException("Publish cannot run without knowing it's logic");
          case AbstractEspace1CPProcess.Step.Compile:
            messageId = PresenterMessageId.UnknownCheckingCompilation;
            break;
          case AbstractEspace1CPProcess.Step.Deploy:
            messageId = PresenterMessageId.UnknownCheckingPublishing;
            break;
        }
        OnCheckProcessUnknownFinish(messageId);
      }

      /// <summary>
      /// Adds the pane step and sets InnerState for each pipeline step. Compile uses the
      /// new-runtime message for new-runtime modules, with a minification parameter unless the
      /// module is a library. Deploy names the database and application server for web and service
      /// modules, and libraries switch to the publish-without-deploy message.
      /// </summary>
      private void OnProcessStep(AbstractEspace1CPProcess.Step step)
      {
        MessageId stepMessageId = null;
        ServerOperationInnerState innerOpState = ServerOperationInnerState.Uploading;
        // Empty by default, so a step without parameters passes no arguments.
        string[] messageParams = new string[0];

        switch (step)
        {
          case AbstractEspace1CPProcess.Step.Upload:
            stepMessageId = PresenterMessageId.OneCP_Upload;
            innerOpState = ServerOperationInnerState.Uploading;
            break;

          case AbstractEspace1CPProcess.Step.Compile:
            stepMessageId = PresenterMessageId.OneCP_Compile;

            if (ESpace.IsNewRuntime)
            {
              stepMessageId = PresenterMessageId.OneCP_NRCompile;

              if (!ESpace.IsLibraryEspace)
                messageParams = new string[] { "JavaScript minification" };
            }

            innerOpState = ServerOperationInnerState.Compiling;
            break;

          case AbstractEspace1CPProcess.Step.Deploy:
            stepMessageId = PresenterMessageId.OneCP_Publish;

            if (ESpace.IsWebEspace || ESpace.IsServiceEspace)
            {
              // Configure the publish message according to the database provider of the environment
              string dbProviderName = serverCommunicationsProvider.DatabaseProviderKey.Serialize() == DBMSType.SqlServer.ToString() ? "SQL Database" : serverCommunicationsProvider.DatabaseProviderKey.Serialize();
              messageParams = new string[] { dbProviderName + " schema", "deployment on " + serverCommunicationsProvider.ApplicationServerKind };
            }
            // Checked after the web and service branch, so a library keeps any parameters set
            // there but switches to the no-deploy message.
            if (ESpace.IsLibraryEspace)
            {
              stepMessageId = PresenterMessageId.OneCP_PublishWithoutDeploy;
            }

            innerOpState = ServerOperationInnerState.Publishing;
            break;
        }

        AddStep(stepMessageId, true, messageParams);
        InnerState = innerOpState;
      }

      /// <summary>
      /// If a module is being used, we need to check for possible broken references, and deal with them if need be.
      /// </summary>
      private void CheckForReferenceUpdates()
      {
        // Feature-flagged. When the user chooses to refresh references the module has changed, so
        // it is uploaded again to rebuild eSpaceBytes before PublishPipeline reads them in its
        // constructor.
        if (!FeaturesProvider.Values.ShowManageDependenciesBeforePublishing)
        {
          return;
        }

        if (ServerOperations.CheckForIncompatibleOrMissingReferences(PresenterExtensions.Aggregator(targetPresenter), ESpace, true, true) == RefreshReferencesAnswer.RefreshReferences)
        {
          UploadESpace();
        }
      }

      protected override void InnerStart(string processName, string parentActivityId, CancellationToken token = default)
      {
        // Runs Execute on the task runner with the cancellation token, inside a tracing context
        // named by processName or a looked-up default. PublishedESpaceFinish is registered as the
        // completion callback that sends the upload telemetry.
        TaskRunnerProvider.Instance.Run(() =>
          targetPresenter.Aggregator.GetTracer().DoWithContext(
            processName ?? StringResources.LookupString(281139),
            () => Execute(token),
            true,
            parentActivityId,
            new Dictionary<string, object> { { StringResources.LookupString(281165), true } },
            PublishedESpaceFinish),
          token);
      }

      private void PublishedESpaceFinish(TimeSpan? extraMessageDuration)
      {
        // The duration is the wall time since MarkStart in whole seconds, clamped at 0 if the
        // clock moved back.
        var duration = Math.Round(Math.Max((DateTime.Now - publishStartTime).TotalSeconds, 0.0));
        // The response figure below adds this rounded value to the one saved by SetElapsed; for
        // example, 1.4 s here and 2 s saved give 3.
        var responseData = extraMessageDuration.HasValue ? Math.Round(extraMessageDuration.Value.TotalSeconds) : 0;

        string eventName = "UploadInfo";

        var properties = new TelemetryParameters
        {
          { StringResources.LookupString(282298), publishSucceeded },
          { "EventDurationSeconds", duration },
          { "interactionOpenFportResponse", responseData + this.extraMessageDuration },
          { "LicenseSerialBytes", serverCommunicationsProvider?.ServerLicensingInfo?.Serial ?? "licenseInformationLoaded" },
          { "UploadESpaceType", ESpace?.Key?.DatabaseValue() }
        };

        SSTelemetry.Statistics.Generic(eventName, properties);
      }

      /// <summary>Publishes the eSpace. </summary>
      protected override bool InnerExecute(CancellationToken token)
      {
        // Stops early with an unsupported-type message only when neither the server's templates
        // service nor the local runtime supports the module type.
        bool supportedApp = serverCommunicationsProvider.TemplatesService.IsSegmentationKindSupported(ESpace.ESpaceType);

        if (!supportedApp && !Runtime.Instance.IsSegmentationKindSupported(ESpace.ESpaceType))
        {
          AddServerMessage(MessageDefinition.GetMessage(PresenterMessageId.OneCP_UnsupportedAppType, ESpace.ESpaceType.DisplayName()));
          return false;
        }

        // Must run before the pipeline is built, because the pipeline takes eSpaceBytes when it is
        // constructed.
        CheckForReferenceUpdates();

        AbstractEspace1CPProcess espace1CpProcess = new PublishPipeline(this, serverCommunicationsProvider);
        // The pipeline's result is kept in the field because PublishedESpaceFinish reports it once
        // the traced work ends.
        publishSucceeded = espace1CpProcess.Execute(token);

        // After cancellation this returns false before any notification, settings update or
        // message.
        if (token.IsCancellationRequested)
        {
          return false;
        }

        // Both outcomes update user-setting counters through silent handlers, so a settings error
        // cannot change the publish result. Success resets the consecutive-failure counter to 0,
        // and failure increments it.
        if (publishSucceeded)
        {
          NotifyPublishSucceeded();
          // Clears the pending move flag, so MatchesPublishTarget treats later publishes as
          // ordinary ones.
          ESpace.MoveToIndependentModulesOnPublish = false;
          ExecutionExtensions.ExecuteWithSilentErrorHandling(Safe.Action(() => Settings.Instance.UserSuccessful1CPs++),
            StringResources.LookupString(280875), ExceptionType.UserSettings, null, null);
          ExecutionExtensions.ExecuteWithSilentErrorHandling(Safe.Action(() => Settings.Instance.CountOfConsecutiveUserFailed1CPs = 0),
            StringResources.LookupString(280898), ExceptionType.UserSettings, null, null);
        }
        else
        {
          NotifyPublishFailed();
          ExecutionExtensions.ExecuteWithSilentErrorHandling(Safe.Action(() => Settings.Instance.CountOfConsecutiveUserFailed1CPs++),
            StringResources.LookupString(280969), ExceptionType.UserSettings, null, null);
          return false;
        }

        if (hasOpenDebugSession != DebugSessionTarget.None)
        {
          // Re-open the debugging session on the newly published space
          IAggregatorPresenter aggregator = PresenterExtensions.Aggregator(targetPresenter);
          // With no entry key the module is not an entry point of the aggregator, and debugging is
          // not restarted.
          ObjectKey openSpaceKey = aggregator.EntryPointsList.GetEntryESpaceKeyFor(ESpace);
          if (openSpaceKey != null)
          {
            DebuggerManager.StartDebugSession(aggregator, ESpace, aggregator.EntryPointsList.GetEntryESpaceNameFor(ESpace), openSpaceKey, false, hasOpenDebugSession, true, AddServerMessage);
          }
        }

        MessageDefinition message;

        // Library modules get a message with only their name; other modules include the protocol,
        // host and module name.
        if (ESpace.IsLibraryEspace)
        {
          message = MessageDefinition.GetMessage(PresenterMessageId.OneCP_FinishOkWithoutDeploy, ESpace.Name);
        }
        else
        {
          message = MessageDefinition.GetMessage(PresenterMessageId.OneCP_FinishOk, serverCommunicationsProvider.Protocol, serverCommunicationsProvider.LoginInfo.HostInfo.GetCompleteHostName(), ESpace.Name);
        }

        AddServerMessage(message);

        // Records publish metadata on the module. PublishRetryCount returns to 0, so
        // CanRetryPublish and HandleBrokenReferences start fresh on the next publish.
        ESpace.LastPublishDuration = Math.Max((DateTime.Now - publishStartTime).TotalSeconds, 0.0);
        ESpace.LastPublishESpaceName = ESpace.Name;
        ESpace.IsPublishedVersion = true;
        ESpace.PublishRetryCount = 0;

        IEnumerable<Pair<string, object>> buttonsList;
        object buttonSender;

        // New-runtime modules list their screens sorted by display name and default to the
        // module's default screen or else the first screen. Traditional modules list web entries
        // in their own sort order and default to the entry marked as default.
        if (ESpace.IsNewRuntime)
        {
          var orderedScreens = ESpace.GetAllChildrenOfType<NRNodes.WebScreen>().OrderBy(screen => screen.DisplayName);

          buttonsList = orderedScreens.Select(screen => Pair.Create<string, object>(screen.DisplayName, screen));

          buttonSender = (IWebDestinationWithUrl)ESpace.DefaultScreen ?? orderedScreens.FirstOrDefault();
        }
        else
        {
          var orderedEntries = ESpace.GetAllChildrenOfType<Nodes.WebEntry>().OrderBy(entry => entry);

          buttonsList = orderedEntries.Select(entry => Pair.Create<string, object>(entry.DisplayName, entry));

          buttonSender = orderedEntries.FirstOrDefault(entry => entry.IsDefault);
        }

        // No button is added when there is nothing to open; if no default was found, the first
        // listed item is preselected.
        if (!buttonsList.IsEmpty())
        {
          ButtonWithOptions openInBrowserButton = new ButtonWithOptions(
            ESpace,
            OpenInBrowserLabel,
            Icon.Empty,
            ErrorsHint,
            buttonsList,
            buttonSender ?? buttonsList.First().Second,
            OpenInBrowserButtonAction);

          AddButtonWithOptions(openInBrowserButton);
        }
        return true;
      }

      /// <summary>
      /// The notification's action opens the default screen, and it is visible only when the module
      /// can be opened in a browser.
      /// </summary>
      private void NotifyPublishSucceeded()
      {
        Notify(StringResources.LookupString(281026),
          GetPublishSuccessMessage(ESpace.IsLibraryEspace, ESpace.DisplayName),
          StringResources.LookupString(281067),
          NotificationSound.Done,
          new[]
          {
            new NotificationAction
            {
              Label = StringResources.LookupString(280576),
              Action = OpenDefaultScreenInBrowser,
              IsVisible = OpenInBrowserUtils.CanOpenShowOpenInBrowser(ESpace)
            }
          });
      }

      /// <summary>
      /// The failure notification carries an action that brings the owning aggregator forward, but
      /// the action is hidden.
      /// </summary>
      private void NotifyPublishFailed()
      {
        Notify(StringResources.LookupString(280592),
          GetPublishFailureMessage(ESpace.IsLibraryEspace, ESpace.DisplayName),
          StringResources.LookupString(280609),
          NotificationSound.Input,
          new[]
          {
            new NotificationAction
            {
              Label = StringResources.LookupString(280681),
              Action = ActivateOwner,
              IsVisible = false
            }
          });
      }

      /// <summary>
      /// Nothing is shown when there is no active top-level presenter or when that presenter is
      /// this aggregator. So notifications appear only while the user works in another window; they
      /// are displayed there but owned by this aggregator.
      /// </summary>
      private void Notify(string title, string message, string icon, NotificationSound sound, NotificationAction[] actions)
      {
        ITopLevelPresenter activePresenter = NotificationExtensions2.GetActiveTopLevelPresenter(ConcreteAggregator);
        if (activePresenter == null || ReferenceEquals(activePresenter, ConcreteAggregator))
        {
          return;
        }

        NotificationsManager.Instance.Notify(new Notification
        {
          OwnerId = ConcreteAggregator.Id,
          DisplayInOwnerId = activePresenter.Id,
          Title = title,
          Message = message,
          Icon = icon,
          Duration = NotificationDuration.Default,
          Actions = actions
        }, sound);
      }

      private void ActivateOwner()
      {
        NotificationExtensions2.ActivateAggregator(ConcreteAggregator);
      }

      /// <summary>
      /// Activates the owner first; if activation fails or the module cannot be opened, nothing
      /// happens. MarkFinished runs only after the browser call returns without a communication
      /// error.
      /// </summary>
      private void OpenDefaultScreenInBrowser()
      {
        if (!NotificationExtensions2.ActivateAggregator(ConcreteAggregator) || !OpenInBrowserUtils.CanOpenShowOpenInBrowser(ESpace))
        {
          return;
        }

        try
        {
          OpenInBrowserUtils.ExecuteForDefaultScreen(ESpace, ConcreteAggregator, false);
          MarkFinished();
        }
        catch (CommunicationException ex)
        {
          Runtime.Instance.ShowPlatformServerMessage(ConcreteAggregator, ex.ToMessageDefinition(serverCommunicationsProvider.LoginInfo.HostInfo));
        }
      }

      /// <summary>
      /// An unsaved module has its presenter state stored and is serialized in memory without a
      /// backup, and this always reports success. A saved module is exported to its save path, and
      /// the export result decides success. Either way eSpaceBytes holds what the pipeline will
      /// upload.
      /// </summary>
      private bool CreateBackup()
      {
        if (ESpace.LastSavePath == null)
        {
          Logger.Log(LogLevel.Information, "Forcing module Store");
          ESpace.StorePresenterState();
          Logger.Log(LogLevel.Information, StringResources.LookupString(280748));
          eSpaceBytes = ESpace.GetBytes(null, ESpace.SaveMode.WithoutBackup, false, false);
          Logger.Log(LogLevel.Information, $"Saved module has {eSpaceBytes.Length}");
          return true;
        }

        Logger.Log(LogLevel.Information, "Storing module changes");
        bool exported = PresenterExtensions.Aggregator(targetPresenter).TryExportESpace(ESpace, ESpace.LastSavePath, out eSpaceBytes);
        Logger.Log(LogLevel.Information, $"Backup module (has {eSpaceBytes?.Length ?? 0}");
        return exported;
      }

      /// <summary>
      /// Runs the registered Publish command afresh for the same target and presenter instead of
      /// restarting this process.
      /// </summary>
      private void RetryPublish()
      {
        AutoRegistryType<Publish>.Instance.Execute(target, targetPresenter);
      }

      /// <summary>
      /// The destination comes from the button's option list and must match the cast below: a
      /// new-runtime screen or a web entry. Null is ignored.
      /// </summary>
      private void OpenInBrowserButtonAction(object destination)
      {
        if (destination == null)
        {
          return;
        }

        try
        {
          if (ESpace.IsNewRuntime)
          {
            OpenInBrowserUtils.Execute((NRNodes.WebScreen)destination, (ITopLevelPresenter)PresenterExtensions.Aggregator(targetPresenter), false);
          }
          else
          {
            OpenInBrowserUtils.Execute((Nodes.WebEntry)destination, PresenterExtensions.Aggregator(targetPresenter), false);
          }
          MarkFinished();
        }
        catch (CommunicationException ex)
        {
          Runtime.Instance.ShowPlatformServerMessage(ConcreteAggregator, ex.ToMessageDefinition(serverCommunicationsProvider.LoginInfo.HostInfo));
        }
      }

      /// <summary>
      /// Binds the base publish pipeline to this process. It sends the start request, checks the
      /// result through the publish service, and forwards step and lifecycle hooks to the owner.
      /// The message handler and bytes are taken from the owner at construction, so the owner's
      /// upload must be finished by then.
      /// </summary>
      internal class PublishPipeline : BaseEspace1CPProcess
      {
        private PublishProcess owner;

        private ServerCommunicationsProvider communicationsProvider;

        /// <summary>
        /// Limit on broken-reference retries; when PublishRetryCount reaches it,
        /// HandleBrokenReferences aborts and resets the count.
        /// </summary>
        private const int MaxRetryCount = 3;

        private ESpace PublishedESpace => owner.ESpace;

        public PublishPipeline(PublishProcess owner, ServerCommunicationsProvider communicationsProvider)
          : base(owner.MessageHandler, owner.eSpaceBytes)
        {
          this.messagesToIgnore = owner.GetMessagesToIgnore();
          this.owner = owner;
          this.communicationsProvider = communicationsProvider;
        }

        /// <summary>
        /// Loops only when the server asks to replace an existing module and the user confirms; the
        /// next pass sends ReplaceExisting as true. Without an aggregator, replace is assumed from
        /// the start and the server version and broken-reference checks are switched off.
        /// </summary>
        protected override IPublishRequestResult InnerStart(CancellationToken cancellationToken)
        {
          IAggregatorPresenter aggregator = PresenterExtensions.Aggregator(owner.targetPresenter);
          bool withoutAggregator = owner.ConcreteAggregator == null;
          bool replaceExisting = withoutAggregator;
          bool isPublishStillRunning;
          IPublishRequestResult publishRequestResult;

          do
          {
            if (cancellationToken.IsCancellationRequested)
            {
              return null;
            }

            // Reset on each pass, so the loop ends unless the replace branch below sets it again.
            isPublishStillRunning = false;

            var options = new PublishOptions
            {
              ApplicationKey = PublishedESpace.PendingApplicationKey,
              CatalogId = owner.catalogId,
              AbortOnNewBrokenReferences = !withoutAggregator,
              CheckServerVersion = !withoutAggregator,
              CommitMessage = owner.commitMessage,
              ReplaceExisting = replaceExisting,
              LastCheckedServerVersion = PublishedESpace.LastComparedToVersion,
              LastCheckedBrokenReferences = PublishedESpace.LastCheckedBrokenReferences,
              PublishId = owner.publishId
            };

            // A pending republish builds the module version from the stored version id; otherwise
            // it is built from the uploaded bytes.
            var moduleVersion = PublishedESpace.VersionIdToRepublish.HasValue
              ? new ModuleVersion(PublishedESpace.VersionIdToRepublish.Value)
              : new ModuleVersion(ESpaceBytes);

            // A null provider or publish service gives a null result, which the check below treats
            // as a generic start error.
            publishRequestResult = communicationsProvider?.PublishService?.Start1CP(moduleVersion, options);
            // Logged before the null check, so failed starts are recorded too.
            LogPublishTelemetry(publishRequestResult, options);

            // One-shot state on the module is cleared right after the request, whatever the
            // result, so a later publish does not reuse it.
            PublishedESpace.LastSolvedConflictVersion = 0;
            PublishedESpace.LastCheckedBrokenReferences = null;
            PublishedESpace.VersionIdToRepublish = null;
            PublishedESpace.LastServerFragments = null;

            // A null result or a missing version comparison stops the process and returns null.
            if (publishRequestResult?.VersionComparison == null)
            {
              owner.AddServerMessage(MessageDefinition.GetMessage(PresenterMessageId.OneCP_GenericStart1CPError));
              owner.Stop(false, true);
              return null;
            }

            // A merged comparison or a needed catalog stops the owner with a concurrent-publishing
            // message, and the method goes on to the checks below with this result.
            if (publishRequestResult.VersionComparison.Result == VersionComparisonResult.Merged || publishRequestResult.NeedsCatalog)
            {
              owner.AddServerMessage(MessageDefinition.GetMessage(PresenterMessageId.OneCP_ConcurrentPublishing));
              owner.Stop(false, false);
            }

            // If replace is needed, ask the user and publish again with replace
            if (publishRequestResult.NeedsReplace && !replaceExisting)
            {
              // Progress is paused while the confirmation dialog is shown. The answer sets
              // replaceExisting for the next request and also decides whether the loop repeats.
              // The messages are passed by ref, so the call can replace them.
              owner.PauseProgress();
              var publishRequestMessages = publishRequestResult.Messages;
              isPublishStillRunning = replaceExisting = ServerOperations.ConfirmOverwriteESpace(aggregator, owner.ServerOperationName, owner.ESpace, communicationsProvider, ref publishRequestMessages);
              owner.ResumeProgress();
              // continue jumps to the while condition; if the user declined, the loop ends and
              // this result is returned.
              continue;
            }

            // After a request without errors, clears the PTA flag, and with PTA versioning it
            // records the module as synced for this host.
            if (!publishRequestResult.HasErrors && owner.ConcreteAggregator != null && owner.ConcreteAggregator.IsPTAVersioningOrSharingEnabled())
            {
              owner.ConcreteAggregator.PublishInfoProvider.IsUsingPTA = false;
              if (owner.ConcreteAggregator.IsPTAVersioningEnabled())
              {
                Settings.Instance.SynchedPTAModules.MarkPTAModuleAsSynced(communicationsProvider.LoginInfo.HostInfo.HostName, PublishedESpace.Key.ToString());
              }
            }

            // This bookkeeping needs an aggregator and a result that either has a version id or
            // does not need one. Unsaved modules are marked as saved with the uploaded bytes, and
            // then the upload info, aggregator, activity pane and module instances are refreshed.
            if (!publishRequestResult.HasErrors && !withoutAggregator && (publishRequestResult.VersionId != 0 || !publishRequestResult.NeedsVersionId))
            {
              if (PublishedESpace.LastSavePath == null)
              {
                PublishedESpace.MarkAsSaved(ESpaceBytes);
              }
              ServerOperations.SetLastUploadInfo(PublishedESpace, aggregator);
              owner.ConcreteAggregator.RefreshAfterLoad();
              owner.ConcreteAggregator.BottomPanePresenter.ActivityPanePresenter.WakeRefreshThread(true);
              ESpaceInstances.OnESpaceUpload(PublishedESpace);
            }
          }
          while (isPublishStillRunning);

          return publishRequestResult;
        }

        private void LogPublishTelemetry(IPublishRequestResult publishRequestResult, PublishOptions options)
        {
          // nameof on a generic type gives the name without type arguments, so the event is always
          // named PublishCommand.
          string pluginName = nameof(PublishCommand<TConcreteCommandType, TTargetType>);

          var data = new TelemetryParameters
          {
            { "publishRequestResultNull", publishRequestResult == null },
            { "espaceNull", PublishedESpace == null },
            { "serverCommunicationsProviderNull", communicationsProvider == null },
            { "publishRequestResultMessagesNull", publishRequestResult?.Messages != null },
            { "VersionComparisonResult", publishRequestResult?.VersionComparison?.Result },
            { "ESpaceBytesNull", communicationsProvider == null },
            { "ESpaceType", PublishedESpace?.Key?.DatabaseValue() },
            { "Esp_Key", PublishedESpace?.Key },
            { "publishRequestResultVersionId", publishRequestResult?.VersionId },
            { "options.LastCheckedServerVersion", options.LastCheckedServerVersion },
            { "options.LastCheckedBrokenReferences", options.LastCheckedBrokenReferences },
            { "options.ApplicationKey", options.ApplicationKey },
            { "options.CatalogId", options.CatalogId },
            { "options.PublishId", options.PublishId }
          };

          // Sent once per start attempt, carrying null checks of the result and module and the
          // options used.
          SSTelemetry.Statistics.Generic(pluginName, data);
        }

        /// <summary>Allows external components to react to a new event. </summary>
        protected override void OnNewMessage(IMessage message)
        {
          // Base handling runs first; a message whose id equals the looked-up string then triggers
          // broken-reference handling.
          base.OnNewMessage(message);

          if (message.Id == StringResources.LookupString(281591))
          {
            HandleBrokenReferences(message);
          }
        }

        /// <summary>
        /// Lets the user manage the broken references and publishes again, up to a maximum number of retries.
        /// </summary>
        /// <param name="message">The message associated with the publish process.</param>    
        private void HandleBrokenReferences(IMessage message)
        {
          // Once three Continue answers have been counted and broken references appear again, the
          // publish is aborted with a message and the count goes back to 0. Otherwise the process
          // is stopped and the user manages the references. A Continue answer, or a successful
          // refresh and upload, starts a new Publish command.
          if (PublishedESpace.PublishRetryCount == MaxRetryCount)
          {
            owner.AddServerMessage(MessageDefinition.GetMessage(PresenterMessageId.OneCP_PublishAbortedNewBrokenReferencesAfterMaxRetries, MaxRetryCount.ToString()));
            PublishedESpace.PublishRetryCount = 0;
            return;
          }
          owner.AddServerMessage(message.MessageDefinition);

          IAggregatorPresenter concreteAggregator = owner.ConcreteAggregator;

          // The process is stopped before the dialog opens, so the current run ends whatever the
          // user answers.
          owner.Stop(false, false);

          var answer = ServerOperations.CheckForIncompatibleOrMissingReferences(concreteAggregator, owner.ESpace, false, true);
          switch (answer)
          {
            case RefreshReferencesAnswer.Continue:
              // Stores the base pipeline's VersionID so the next InnerStart builds the module
              // version from it instead of the bytes.
              PublishedESpace.VersionIdToRepublish = VersionID;
              PublishedESpace.PublishRetryCount++;
              break;
            case RefreshReferencesAnswer.Error:
              return;
            case RefreshReferencesAnswer.RefreshReferences:
              // The command is cleaned up before the save check; an invalid module ends here, with
              // the save-errors pane left by ReportSaveErrors.
              Command.EndCommandCleanup(false, concreteAggregator);
              if (!owner.ReportSaveErrors())
              {
                return;
              }
              bool uploadSucceeded = false;
              // The upload runs inside a command named after the module, and the lambda reports
              // its success through the captured flag.
              Command.Execute(owner.targetPresenter.GetPresenterContext(), $"Publish \"{PublishedESpace.Name}\" after manage dependencies", () =>
              {
                uploadSucceeded = owner.UploadESpace();
                return null;
              });
              if (!uploadSucceeded)
              {
                return;
              }
              break;
          }

          // Reached for Continue and for a refresh whose upload succeeded; Error answers and
          // failed saves or uploads return earlier.
          AutoRegistryType<Publish>.Instance.Execute(owner.target, owner.targetPresenter);
        }

        /// <summary>
        /// Checks whether the publish was successful or not.
        /// </summary>
        /// <param name="publishRequestResult">The <see cref="IPublishRequestResult"/> that contains the result of the request made to the server.</param>
        /// <returns> A <see cref="CheckPublishResult"/> with the result of if the publish was successful.</returns>
        protected override CheckPublishResult CheckPublish(IPublishRequestResult publishRequestResult)
        {
          // Returns the default CheckPublishResult when the provider has no publish service.
          var publishService = communicationsProvider.PublishService;
          if (publishService == null)
          {
            return default;
          }

          return publishService.CheckPublish(publishRequestResult);
        }

        protected override int InitialStep
        {
          get
          {
            // Starts at step 2 for saved modules, because step 1 is the save reported by
            // SaveESpaceBeforePublish; unsaved modules start at 1.
            if (PublishedESpace.LastSavePath != null)
            {
              return 2;
            }
            return 1;
          }
        }

        protected override void AddStep(AbstractEspace1CPProcess.Step step)
        {
          // Keeps the base step handling and then mirrors the step in the owner's pane and
          // InnerState.
          base.AddStep(step);
          owner.OnProcessStep(step);
        }

        protected override void OnBeforeCompile()
        {
          owner.RegisterRecentModule();
        }

        protected override void OnBeforeUpload()
        {
          owner.LogOneCPCategories();
        }

        protected override void OnCheckProcessUnknownFinish(AbstractEspace1CPProcess.Step step)
        {
          owner.OnCheckProcessStepUnknown(step);
        }

        /// <summary>
        /// Deploy is checked for every module whose IsServiceCenter is false.
        /// </summary>
        protected override bool CheckDeployProcess => !PublishedESpace.IsServiceCenter;

        protected override void OnAfterPublish()
        {
          // Without an aggregator there is no debugger to update, so the hook does nothing.
          if (owner.ConcreteAggregator == null)
          {
            return;
          }

          DebuggerManager.UpdateDebuggerStatus(owner.ConcreteAggregator);
          // After the debugger status is refreshed, the module's opened-from source is reset to
          // Unknown.
          owner.ESpace.ESpaceOpenedFrom = ESpaceOpenedFromSource.Unknown;
        }
      }
    }

    /// <summary>
    /// Telemetry record filled by BuildPublishStatistics; SendEventStatisticsAsync adds
    /// ApplicationKey and EventDuration before sending it.
    /// </summary>
    [Serializable]
    [DoNotObfuscate]
    private class PublishStatistics : ITelemetryParameters
    {
      public string ActivationCode { get; set; }
      public string SerialNumber { get; set; }
      public string ApplicationKey { get; set; }
      public string ESpaceKey { get; set; }
      public string ESpaceType { get; set; }
      public WarningsStatistics Warnings { get; set; }
      public int Reminders { get; set; }
      public int Entities { get; set; }
      public int EntitiesUsedByUser { get; set; }
      public int LocalEntities { get; set; }
      public int StaticEntities { get; set; }
      public int EntityAttributes { get; set; }
      public int StaticEntityRecords { get; set; }
      public int Structures { get; set; }
      public int StructureAttributes { get; set; }
      public int Screens { get; set; }
      public int ScreensCreatedByUser { get; set; }
      public int Blocks { get; set; }
      public int BlocksWithSampleContent { get; set; }
      public int BlocksWithScreenDestinations { get; set; }
      public int NonScreenActions { get; set; }
      public int NonScreenClientActions { get; set; }
      public int Widgets { get; set; }
      public int ServerActions { get; set; }
      public int ClientActions { get; set; }
      public int JSNodes { get; set; }
      public int Timers { get; set; }
      public int Processes { get; set; }
      public int Scripts { get; set; }
      public int NrOfCSSClasses { get; set; }
      public int NrOfJSLinesOfCode { get; set; }
      public int ScreenClientActions { get; set; }
      public int ScreenServerActions { get; set; }
      public int DataActions { get; set; }
      public int Aggregates { get; set; }
      public int AdvancedSQL { get; set; }
      public int Locales { get; set; }
      public int TranslatedResources { get; set; }
      public int NonTranslatedResources { get; set; }
      public int TranslationsOnProperties { get; set; }
      public int TranslationsOnExpressionTextLiterals { get; set; }
      public int TranslationsOnJavaScriptTextLiterals { get; set; }
      public int ResourcesMarkedAsNotDefined { get; set; }
      public int ResourcesMarkedAsTranslate { get; set; }
      public int ResourcesMarkedAsDontTranslate { get; set; }
      public int WidgetsFromAccelerators { get; set; }
      public TimeSpan EventDuration { get; set; }
      public ImagesStatistics Images { get; set; }
      public WarningsStatistics PerformanceSuggestionWarnings { get; set; }
      public bool HasReferenceToSampleDataModule { get; set; }
      public bool IsTemplatesBundle { get; set; }
      public IEnumerable<string> ModelFeatures { get; set; }
      public bool IsRunningTutorial { get; set; }
      public string AppUseCase { get; set; }
      public string TutorialAppType { get; set; }
      public string Industry { get; set; }
      public bool HasSiteMapsResource { get; set; }
      public bool HasRobotsResource { get; set; }
      public int NrOfSecretSiteProperties { get; set; }
      public IEnumerable<string> UsedAcceleratorNames { get; set; }
      public string TutorialJourneyId { get; set; }
      public IEnumerable<string> ScreensObjectKeys { get; set; }
    }

    /// <summary>
    /// One entry per message id, with the number of warnings that carry it.
    /// </summary>
    [Serializable]
    [DoNotObfuscate]
    private class MessageStatistics
    {
      public string Message { get; set; }
      public int Count { get; set; }
    }

    /// <summary>
    /// The total plus a per-id breakdown; because both are built from the same warnings, Count
    /// equals the sum of the breakdown counts.
    /// </summary>
    [Serializable]
    [DoNotObfuscate]
    private class WarningsStatistics
    {
      public int Count { get; set; }
      public MessageStatistics[] CountByMessage { get; set; }
    }

    /// <summary>
    /// The image count and the byte length of each image, in the order the module enumerates them.
    /// </summary>
    [Serializable]
    [DoNotObfuscate]
    private class ImagesStatistics
    {
      public int Count { get; set; }
      public int[] ImagesSize { get; set; }
    }

    /// <summary>
    /// Holds the inputs of one ExecutePublish call for the PublishRun that uses them.
    /// </summary>
    private sealed class PublishContext
    {
      public TTargetType Target;
      public ESpace ESpace;
      public PublishCommand<TConcreteCommandType, TTargetType> Command;
      public IPresenter TargetPresenter;
      public Action DelayAndRefreshAction;

      /// <summary>
      /// Blocks the calling thread for three seconds and then shows first-step feedback on the
      /// target.
      /// </summary>
      internal void DelayAndRefresh()
      {
        Thread.Sleep(3000);
        SingletonBase.Instance.ShowFirstStepFeedback((ITopLevelPresenter)Target, false);
      }
    }

    private sealed partial class PublishRun
    {
      public ITracer Tracer;
      public PublishProcess Process;
      public int ServerOperationId;
      public PublishContext Context;
      public Action<MessageDefinition> AddMessageAction;

      /// <summary>
      /// Looks the pane up by the run's operation id on every call; a pane that no longer exists is
      /// skipped.
      /// </summary>
      internal void AddMessageToPane(MessageDefinition message)
      {
        Context.Target.GetServerMessagesPanePresenter(ServerOperationId)?.AddMessage(message, false);
      }

      /// <summary>
      /// Starts the publish process, which runs on its own thread and reports in the messages
      /// pane; the command gives no result of its own.
      /// </summary>
      internal CommandResult RunPublish()
      {
        Process.Start();
        return null;
      }
    }

    /// <summary>
    /// Sends merge text to one fixed pane through UpdatePanel, so a single string callback can
    /// report merge steps.
    /// </summary>
    private sealed class MergeMessageWriter
    {
      public IServerMessagesPanePresenter Pane;

      internal void AddMergeMessage(string message)
      {
        UpdatePanel(Pane, message);
      }
    }

    /// <summary>
    /// Accumulates translation tallies while ApplyToTextResources visits each text resource, and
    /// answers model feature usage for the same module.
    /// </summary>
    private sealed class TranslationCounter
    {
      public int ResourcesMarkedAsTranslate;
      public int ResourcesMarkedAsNotDefined;
      public int ResourcesMarkedAsDontTranslate;
      public int TranslatedResources2;
      public int TranslationsOnProperties;
      public int TranslationsOnExpressionTextLiterals;
      public int TranslationsOnJavaScriptTextLiterals;
      public int NonTranslatedResources;
      public ESpace ESpace;

      /// <summary>
      /// Each visit adds at most one to the three behavior tallies. Only Translate resources go
      /// further: one with no translation counts as non-translated, and otherwise it counts as
      /// translated and by resource kind. For example, a translated property adds one each to
      /// ResourcesMarkedAsTranslate, TranslatedResources2 and TranslationsOnProperties.
      /// </summary>
      internal void CountTextResource(AbstractObject obj, string propertyName, TextResourceType resourceType, string text)
      {
        TextResource textResource = obj.GetTextResource(propertyName);
        TranslationBehavior behavior = obj.GetTranslationBehavior(textResource, propertyName);

        ResourcesMarkedAsTranslate += behavior == TranslationBehavior.Translate ? 1 : 0;
        ResourcesMarkedAsNotDefined += behavior == TranslationBehavior.NotDefined ? 1 : 0;
        ResourcesMarkedAsDontTranslate += behavior == TranslationBehavior.DontTranslate ? 1 : 0;

        if (behavior != TranslationBehavior.Translate)
        {
          return;
        }

        if (!obj.HasAnyTranslation(propertyName))
        {
          NonTranslatedResources++;
          return;
        }

        TranslatedResources2++;
        switch (resourceType)
        {
          case TextResourceType.Property:
            TranslationsOnProperties++;
            break;
          case TextResourceType.ExpressionTextLiteral:
            TranslationsOnExpressionTextLiterals++;
            break;
          case TextResourceType.JavaScriptTextLiteral:
            TranslationsOnJavaScriptTextLiterals++;
            break;
        }
      }

      /// <summary>
      /// True when the feature has at least one usage in the module; BuildPublishStatistics uses it
      /// as the filter over all model features.
      /// </summary>
      internal bool HasFeatureUsage(ModelFeature feature)
      {
        return ServiceStudio.ModelFeatures.ModelFeatures.GetUsages(feature, ESpace).Any();
      }
    }
  }
}
