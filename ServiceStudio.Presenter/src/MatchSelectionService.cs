/*
 * Keeps the checked state of a fixed set of merge matches and changes it from select-all toggles
 * and explicit selection requests. Both paths end in SetSelectionWithoutChangeEvent, which asks
 * the user before unchecking matches that still have unresolved conflicts, then writes each
 * match's check to its tree and to the match itself. Before or after applying, a mixed set of
 * per-match checks is remembered so that a later toggle can bring it back. SelectionChanged is
 * raised once after each request, and ConflictNavigationRequested when the user chooses to go to a
 * conflict.
 */
using ServiceStudio;
using ServiceStudio.Merge;
using ServiceStudio.Framework.Merge;
using ServiceStudio.Model;
using ServiceStudio.Presenter;
using ServiceStudio.Presenter.Merge.DoublePresenter;
using ServiceStudio.View;

using System;
using System.Collections.Generic;
using System.Linq;

using ServiceStudio.Framework.Merge.Metrics;

internal sealed class MatchSelectionService : IMatchElementsSelectionService, IDisposable
{
    /// <summary>
    /// Per-match checks remembered by RecordPendingConflicts and reapplied by
    /// RestorePendingConflicts; only kept when the recorded checks are mixed.
    /// </summary>
    private readonly Dictionary<Match, MergeUnitCheck> mPendingConflictMatches = new();
    private Action? mSelectionChanged;
    private Action<Match>? mConflictNavigationRequested;

    public MatchSelectionService(
        IAggregatorPresenter aggregator,
        IEnumerable<Match>? matches = null)
    {
        this.aggregator = aggregator;
        // The matches are copied into a set, so duplicates collapse and later changes to the
        // caller's sequence have no effect; null gives an empty set.
        var matchesSnapshot = matches?.ToHashSet() ?? [];
        this.matches = matchesSnapshot;
        // Fixed here: Dispose empties the set but does not change this flag.
        IsSelectAllEnabled = this.matches.Count > 0;
    }

    public event Action? SelectionChanged
    {
        add => mSelectionChanged += value;
        remove => mSelectionChanged = (Action?)Delegate.Remove(mSelectionChanged, value);
    }

    public event Action<Match>? ConflictNavigationRequested
    {
        add => mConflictNavigationRequested += value;
        remove => mConflictNavigationRequested = (Action<Match>?)Delegate.Remove(mConflictNavigationRequested, value);
    }

    public bool IsSelectAllEnabled { get; }

    /// <summary>
    /// All checks equal and none Undecided yields that check, e.g. {Checked, Checked} gives
    /// Checked; {Checked, UnChecked} or any Undecided gives Indeterminate. An empty set yields
    /// default(MergeUnitCheck).
    /// </summary>
    public MergeUnitCheck SelectAllState
    {
        get
        {
            MergeUnitCheck? resolvedState = null;

            foreach (var check in matches.Select(match => MergeUnitCheckExtensions.GetMergeUnitCheck(match)))
            {
                var checkStateIsTriStated = check != MergeUnitCheck.Undecided
                                          && (!resolvedState.HasValue
                                          || resolvedState == check);

                if (checkStateIsTriStated)
                {
                    resolvedState = check;
                    continue;
                }

                return MergeUnitCheck.Indeterminate;
            }

            return resolvedState.GetValueOrDefault();
        }
    }

    public void ToggleSelectAllOn(MergePane pane)
    {
        if (!this.IsSelectAllEnabled)
        {
            return;
        }

        var directionCheck = ResolveSelectAllDirection(pane);
        var currentCheck = SelectAllState;

        // Toggling toward the state already shown first brings back a remembered mixed state, if
        // one exists.
        if (currentCheck == directionCheck && RestorePendingConflicts())
        {
            return;
        }

        // E.g. on the local pane the direction is UnChecked: Indeterminate goes to UnChecked, and
        // UnChecked with nothing remembered goes to Invert(UnChecked).
        var unitCheck = currentCheck == directionCheck
            ? MergeUnitCheckExtensions.Invert(directionCheck)
            : directionCheck;

        // Leaving Indeterminate records the mixed checks before they are overwritten, which is
        // what RestorePendingConflicts later reapplies.
        SetSelectionCore(this.matches, unitCheck, PendingConflictPolicy.Preserve, checkAllDependencies: false, checkAllChildren: false,
            currentCheck == MergeUnitCheck.Indeterminate ? ChangeKind.RecordBeforeApply : ChangeKind.None);
    }

    public void SetSelection(
        IEnumerable<Match> matches,
        MergeUnitCheck check,
        bool checkDependencies = false,
        bool checkAllChildren = false)
    {
        this.SetSelectionCore(matches, check, PendingConflictPolicy.ResetToUndecided, checkDependencies, checkAllChildren,
            ChangeKind.RecordAfterApply);
    }

    private void SetSelectionCore(
        IEnumerable<Match> matches,
        MergeUnitCheck check,
        PendingConflictPolicy pendingConflictPolicy,
        bool checkAllDependencies,
        bool checkAllChildren,
        ChangeKind conflictConfirmationMode)
    {
        try
        {
            this.SetSelectionWithoutChangeEvent(matches, check, pendingConflictPolicy, checkAllDependencies, checkAllChildren, conflictConfirmationMode);
        }
        finally
        {
            // In finally so listeners hear about the request even when the conflict prompt cancels
            // it or applying throws.
            mSelectionChanged?.Invoke();
        }
    }

    public void Dispose()
    {
        mSelectionChanged = null;
        mConflictNavigationRequested = null;
        matches.Clear();
        mPendingConflictMatches.Clear();
    }


    private void SetSelectionWithoutChangeEvent(
        IEnumerable<Match> matches,
        MergeUnitCheck check,
        PendingConflictPolicy pendingConflictPolicy,
        bool checkAllDependencies,
        bool checkAllChildren,
        ChangeKind conflictConfirmationMode)
    {
        // Materialised once because the matches are enumerated several times below.
        var matchCollection = matches as IReadOnlyCollection<Match> ?? matches.ToArray();
        var unchecking = check == MergeUnitCheck.UnChecked;

        // Only unchecking triggers the conflict prompt; checking never asks.
        var matchesWithConflicts = unchecking
            ? matchCollection.Where(match => match.HasConflictsToResolve)
                .ToArray()
            : Array.Empty<Match>();

        if (matchesWithConflicts.Length != 0)
        {
            var decision = this.ResolveConflictDecision(matchesWithConflicts);
            // Approved falls through to apply the selection; Canceled and navigation stop here
            // without changing the requested check.
            switch (decision)
            {
                case Priority.Canceled:
                    ApplyConflictPolicy(matchesWithConflicts, pendingConflictPolicy, checkAllDependencies, checkAllChildren);
                    return;
                case Priority.WantsToSelectPendingConflict:
                    mConflictNavigationRequested?.Invoke(matchesWithConflicts[0]);
                    ApplyConflictPolicy(matchesWithConflicts, pendingConflictPolicy, checkAllDependencies, checkAllChildren);
                    return;
            }
        }

        if (conflictConfirmationMode == ChangeKind.RecordBeforeApply)
        {
            RecordPendingConflicts(matchCollection);
        }

        ApplySelection(matchCollection, check, checkAllDependencies, checkAllChildren);

        if (conflictConfirmationMode == ChangeKind.RecordAfterApply)
        {
            RecordPendingConflicts(matchCollection);
        }
    }

    private void RecordPendingConflicts(IEnumerable<Match> matches)
    {
        this.mPendingConflictMatches.Clear();

        foreach (var match in matches)
        {
            this.mPendingConflictMatches[match] = MergeUnitCheckExtensions.GetMergeUnitCheck(match);
        }

        var pendingChecks = this.mPendingConflictMatches.Values.Distinct()
            .ToArray();
        // A uniform fully checked or unchecked state has nothing worth restoring, so the record is
        // dropped.
        if (pendingChecks is { Length: 1 } && pendingChecks[0] is MergeUnitCheck.UnChecked or MergeUnitCheck.Checked)
        {
            this.mPendingConflictMatches.Clear();
        }
    }

    private static void ApplyConflictPolicy(
        Match[] matches,
        PendingConflictPolicy pendingConflictPolicy,
        bool checkAllDependencies,
        bool checkAllChildren)
    {
        // Select-all leaves conflicting matches as they were; explicit selection resets them to
        // Undecided.
        if (pendingConflictPolicy == PendingConflictPolicy.Preserve)
        {
            return;
        }

        foreach (var match in matches)
        {
            MergeUtils.SetIsChecked(match, MergeUnitCheck.Undecided, checkAllDependencies, checkAllChildren);
        }
    }

    private bool RestorePendingConflicts()
    {
        if (this.mPendingConflictMatches.Count == 0)
        {
            return false;
        }

        // Reapplied without dependency or child propagation; the record is not cleared, so it can
        // be restored again.
        foreach (var (match, check) in this.mPendingConflictMatches)
        {
            ApplySelection(match, check);
        }

        // Raised here because this path does not go through SetSelectionCore.
        mSelectionChanged?.Invoke();
        return true;
    }

    private static void ApplySelection(
        IReadOnlyCollection<Match> matches,
        MergeUnitCheck check,
        bool checkAllDependencies = false,
        bool checkAllChildren = false)
    {
        foreach (var match in matches)
        {
            ApplySelection(match, check, checkAllDependencies, checkAllChildren);
        }
    }

    private static void ApplySelection(
        Match match,
        MergeUnitCheck check,
        bool checkAllDependencies = false,
        bool checkAllChildren = false)
    {
        // The tree's saved merge status is updated before the match's own check.
        match.Tree.SaveMergeStatusForElement(match, check, checkAllDependencies, checkAllChildren);
        MergeUtils.SetIsChecked(match, check, checkAllDependencies, checkAllChildren);
    }

    private Priority ResolveConflictDecision(
        Match[] matches)
    {
        // One match is named by its local object; several are named by the first match's tree
        // eSpace, with conflicts summed. Callers pass at least one match.
        var displayName = matches.Length == 1
            ? matches[0].LocalObject.DisplayName
            : matches[0].Tree.LocalESpace.DisplayName;
        var count = matches.Length == 1
            ? matches[0].CalculateNumberOfConflictsToResolveInSelfAndChildren()
            : matches.Sum(static match => match.CalculateNumberOfConflictsToResolveInSelfAndChildren());
        var description = BuildConflictDescription(count);

        var result = Runtime.Instance.ShowMessage(
            this.aggregator,
            PresenterMessageId.Merge_UnresolvedGranularConflicts,
            displayName,
            description);
        this.TrackTelemetry(matches[0], static telemetry => telemetry.RegisterGoToConflictModalDisplayed());

        switch (result)
        {
            // Custom1 resolves every conflict with the local version so unchecking can proceed;
            // any result other than the two custom buttons counts as canceling.
            case ShowMessageResult.Custom1:
                foreach (var match in matches)
                {
                    match.ResolveWithLocalVersionAllConflictsToResolveInSelfAndChildren();
                }

                this.TrackTelemetry(matches[0], static telemetry => telemetry.RegisterGoToConflictModalSolvedWithLocal());
                return Priority.Approved;
            case ShowMessageResult.Custom2:
                this.TrackTelemetry(matches[0], static telemetry => telemetry.RegisterGoToConflictModalAccepted());
                return Priority.WantsToSelectPendingConflict;
            default:
                this.TrackTelemetry(matches[0], static telemetry => telemetry.RegisterGoToConflictModalCanceled());
                return Priority.Canceled;
        }
    }

    private static string BuildConflictDescription(int conflictCount)
        => $"{(conflictCount <= 1 ? "There is" : "There are")} {conflictCount} unresolved conflict{(conflictCount > 1 ? "s" : "")}";

    private void TrackTelemetry(Match match, Action<IMergeMetricsContext> action)
    {
        // Skipped when the tree has no metrics context.
        if (match.Tree.MergeMetricsContext is { } telemetry)
        {
            action(telemetry);
        }
    }

    private readonly HashSet<Match> matches;
    private readonly IAggregatorPresenter aggregator;

    /// <summary>
    /// Local unchecks and the remote side of the double pane checks; any other pane throws.
    /// </summary>
    private static MergeUnitCheck ResolveSelectAllDirection(MergePane pane) => pane switch
    {
        MergePane.Local => MergeUnitCheck.UnChecked,
        MergePane.DoublePaneRemote => MergeUnitCheck.Checked,
        _ => throw new ArgumentException($"Unexpected MergePane value: {pane}", nameof(pane)),
    };
}
