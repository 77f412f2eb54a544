using System;
using BridaNia.MetaModel.Enumerations;
using ServiceStudio.Commands;
using ServiceStudio.Common.FeatureManagement;
using BridaNia.Communication;
using ServiceStudio.Common.Observability;
using ServiceStudio.Mcp.Attention;
using ServiceStudio.Mcp.Common;
using ServiceStudio.Mcp.Model;
using ServiceStudio.Presenter;
using ServiceStudio.Presenter.Commands;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Telemetry;

namespace ServiceStudio.Mcp.Merge
{
  /// <summary>
  /// Result of merging the agent's OML into the open module.
  /// </summary>
  public sealed class OmlMergeOutcome
  {
    public bool Success { get; init; }
    public required string Message { get; init; }
  }

  /// <summary>
  /// Service Studio-backed implementation of <see cref="IOmlMergeProvider"/> — runs the agent's OML
  /// through <see cref="CompareAndMergeCommands.CompareAndMerge"/> against the open module. Every
  /// call is pinned onto the open module's UI thread via <see cref="CommonUtils.RunOnContext"/>,
  /// because the load and the merge both mutate the host module's model tree. Every failure is
  /// returned as an outcome message rather than thrown.
  /// </summary>
  internal sealed class ServiceStudioOmlMergeProvider : IOmlMergeProvider
  {
    private const string MergeAutoAcceptedLabel = "Mcp.MergeAutoAccepted";

    private const string McpSource = "MCP";
    private const string NoActiveModuleMessage = "No module is open in Service Studio.";
    private const string NotSignedInMessage =
      "Sign in to an environment in Service Studio before applying the agent's changes.";
    private const string MergedMessage = "All of the agent's changes were merged.";
    private const string MergeFailedMessage = "The merge failed. See the log for details.";

    private const string UnresolvedConflictsMessage =
      "The merge could not auto-resolve every change, so nothing was merged.";

    private const string MergeCancelledMessage = "The merge was cancelled in the Compare and Merge window.";

    private readonly ILogger logger;
    private readonly IStudioAttentionService attentionService;

    public ServiceStudioOmlMergeProvider(ILogger logger, IStudioAttentionService attentionService)
    {
      this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
      this.attentionService = attentionService ?? throw new ArgumentNullException(nameof(attentionService));
    }

    /// <param name="unattended">
    /// When <c>true</c>, runs with no human at the controls: the aggregator window is not brought to
    /// the foreground, and an accepted merge is reported as auto-accepted.
    /// </param>
    public OmlMergeOutcome Merge(byte[] omlBytes, string foreignOmlPath, Guid moduleInstanceId, bool unattended = false)
    {
      (IAggregatorPresenter aggregator, ESpace localESpace) =
        CommonUtils.GetAggregatorAndESpace(moduleInstanceId, "MCP merge", logger);

      // Both values must be present, because the aggregator supplies the UI context and the
      // developer id, and localESpace is the merge target.
      if (aggregator == null || localESpace == null)
      {
        logger.Log(LogLevel.Warning, $"No open module matches instance id '{moduleInstanceId}' for MCP merge");
        return new OmlMergeOutcome { Success = false, Message = NoActiveModuleMessage };
      }

      // Checked before dispatching to the UI thread, so a call made while a modal dialog is open
      // fails fast and doesn't queue behind it.
      if (CommonUtils.IsTopLevelBusy(aggregator))
      {
        logger.Log(LogLevel.Warning, "MCP merge blocked: Service Studio is busy (a modal dialog may be open)");
        return new OmlMergeOutcome
        {
          Success = false,
          Message = "Service Studio is busy — a dialog may be open or an operation may be in progress. " +
                    "Close any open dialog and try again."
        };
      }

      // The merge attributes its changes to the signed-in developer.
      if (string.IsNullOrEmpty(aggregator.DeveloperId))
      {
        logger.Log(LogLevel.Error, "MCP merge blocked: no developer is signed in, so the changes could not be attributed");
        return new OmlMergeOutcome { Success = false, Message = NotSignedInMessage };
      }

      try
      {
        OmlMergeOutcome outcome = null;
        // The load and the merge both mutate the host module's model tree — they must run on the
        // module's UI thread, not the MCP callback thread.
        CommonUtils.RunOnContext(aggregator, () =>
          outcome = TryMerge(omlBytes, foreignOmlPath, aggregator, localESpace, unattended));
        // A null outcome means the delegate never assigned a result, and that case is reported as
        // a failure.
        return outcome ?? new OmlMergeOutcome { Success = false, Message = MergeFailedMessage };
      }
      catch (Exception e)
      {
        logger.Log(LogLevel.Error, "MCP merge failed", e);
        return new OmlMergeOutcome { Success = false, Message = MergeFailedMessage };
      }
    }

    private OmlMergeOutcome TryMerge(byte[] omlBytes, string foreignOmlPath, IAggregatorPresenter aggregator, ESpace localESpace, bool unattended)
    {
      // The foreign eSpace is loaded as a merge side (isMergeContext) so the compare can match its
      // modules and references against the target's.
      ESpace foreignESpace = aggregator.LoadESpace(
        omlBytes,
        initialLastSavePath: null,
        onErrorFeedback: null,
        silentUpgrade: true,
        forceModified: false,
        localESpaceToCheckIPP: null,
        readOnlyMode: false,
        isIsolated: null,
        isMergeContext: true);

      if (foreignESpace == null)
      {
        logger.Log(LogLevel.Warning, $"Foreign OML at '{foreignOmlPath}' failed to load for MCP merge");
        return new OmlMergeOutcome { Success = false, Message = MergeFailedMessage };
      }

      // Stamping comes before the compare, so every object the merge brings in carries the
      // signed-in developer's attribution and not the file's.
      StampMcpProvenance(foreignESpace, aggregator.DeveloperId);
      StripBulkEntityActions(foreignESpace);

      if (!unattended)
      {
        // Brought to the foreground before the merge so the Compare and Merge window the call below
        // may open has a visible owner.
        IAggregatorWindow aggregatorWindow = aggregator.GetOwnerAggregatorWindow();
        if (aggregatorWindow != null)
          attentionService.BringToForeground(aggregatorWindow);
      }

      MergeOperationResult result = CompareAndMergeCommands.CompareAndMerge(
        aggregator,
        localESpace,
        foreignESpace,
        baseESpace: null,
        matchByStructureInsteadOfIdentity: false,
        automaticMerge: true,
        isFrom1CP: false,
        publishVersionComparison: null,
        automaticMergeHandler: null,
        unattended: unattended);

      // Every result that applied the foreign module (a merge, an override, a merge then publish)
      // counts as success. Cancel and Skip mean nothing was merged.
      if (result is MergeOperationResult.Merge or MergeOperationResult.Override or MergeOperationResult.MergeAndPublish)
      {
        if (unattended)
        {
          SSTelemetry.SystemEvent.Generic(MergeAutoAcceptedLabel);
        }

        return new OmlMergeOutcome { Success = true, Message = MergedMessage };
      }

      return new OmlMergeOutcome
      {
        Success = false,
        Message = unattended ? UnresolvedConflictsMessage : MergeCancelledMessage
      };
    }

    /// <summary>
    /// Re-stamps the loaded OML's model objects so the change is attributed to the signed-in
    /// developer "via MCP" (with a now timestamp) rather than to whoever produced the file, and
    /// clears the last-merged fields. Bypasses change tracking so the stamp doesn't mark
    /// everything as modified.
    /// </summary>
    internal static void StampMcpProvenance(ESpace foreignESpace, string developerId)
    {
      string attribution = developerId + " via " + McpSource;
      // A single timestamp is taken once, so every object in one merge gets the same
      // LastModifiedDate.
      DateTime stamp = DateTime.UtcNow;

      foreignESpace.DisableReadOnlyModeIn(() =>
        foreignESpace.DoWithoutTrackingChanges(() =>
        {
          foreach (IObjectWithChangeTracking obj in foreignESpace.GetAllChildrenOfType<IObjectWithChangeTracking>())
          {
            obj.CreatedBy = attribution;
            obj.LastModifiedBy = attribution;
            obj.LastModifiedDate = stamp;
            // Clears what the OML's source recorded as having last merged this eSpace.
            obj.LastMergedBy = null;
            // default is DateTime.MinValue, which stands for "never merged".
            obj.LastMergedDate = default;
          }
        }));
    }

    /// <summary>
    /// Refreshes the entity actions of every entity in the loaded OML, without tracking changes.
    /// A failure is logged and does not stop the merge.
    /// </summary>
    private void StripBulkEntityActions(ESpace foreignESpace)
    {
      try
      {
        foreignESpace.DisableReadOnlyModeIn(() =>
          foreignESpace.DoWithoutTrackingChanges(() =>
          {
            foreach (AbstractEntity entity in foreignESpace.GetAllChildrenOfType<AbstractEntity>())
              entity.RefreshEntityActions();
          }));
      }
      catch (Exception e)
      {
        logger.Log(LogLevel.Warning, "Failed to strip bulk entity actions from the merge OML", e);
      }
    }
  }
}
