/*
 * Lets callers that hold only untyped presenter pairs run typed merge steps. Each public method
 * casts both presenters to P and asks one of the abstract resolvers for a match. It then either
 * reports whether a match exists or passes the match to ApplySelection, which changes the
 * selection. CanvasMatchOperation implements the resolvers over the difference matches of two
 * canvas editor presenters and is used through its shared Instance.
 */
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.Merge;
using ServiceStudio.Model;
using ServiceStudio.Presenter;

internal abstract class MergeOperationBase<P, M> : IPresenterPairActions, IPresenterPairComparer
    where P : IPresenter
    where M : class
{
    #region API
    /// <summary>
    /// Steps from the current selection to the next difference in the chosen direction and selects
    /// it. The last resolver argument is passed as false.
    /// </summary>
    public void ReorderPresenter(IPresenter localPresenter, IPresenter foreignPresenter, bool isStepToIncorrect)
    {
        P LocalPresenter = (P)localPresenter;
        P ForeignPresenter = (P)foreignPresenter;

        M match = ResolveNextDifferenceWithDirection(LocalPresenter, ForeignPresenter, isStepToIncorrect, false);

        ApplySelection(LocalPresenter, ForeignPresenter, match);
    }

    public void InsertPresenterBefore(IPresenter localPresenter, IPresenter foreignPresenter)
    {
        P LocalPresenter = (P)localPresenter;
        P ForeignPresenter = (P)foreignPresenter;

        M match = ResolveSelectedMatch(LocalPresenter, ForeignPresenter);
        ApplySelection(LocalPresenter, ForeignPresenter, match);
    }

    public bool HasUnfilteredDifference(IPresenter localPresenter, IPresenter foreignPresenter)
    {
        return FindFirstUnfilteredDifference((P)localPresenter, (P)foreignPresenter) != null;
    }

    /// <summary>
    /// Answers through the same lookup as HasUnfilteredDifference, so for this class both questions
    /// give the same result.
    /// </summary>
    bool IPresenterPairComparer.IsDescendantOf(IPresenter localPresenter, IPresenter foreignPresenter) => HasUnfilteredDifference(localPresenter, foreignPresenter);

    public bool IsSiblingOf(IPresenter localPresenter, IPresenter foreignPresenter)
    {
        return ResolveNextDifference((P)localPresenter, (P)foreignPresenter) != null;
    }

    public bool ArePresentersRelated(IPresenter localPresenter, IPresenter foreignPresenter)
    {
        return FindFirstDifference((P)localPresenter, (P)foreignPresenter) != null;
    }

    public void SwapPresenters(IPresenter localPresenter, IPresenter foreignPresenter)
    {
        P LocalPresenter = (P)localPresenter;
        P ForeignPresenter = (P)foreignPresenter;

        M match = FindFirstUnfilteredDifference(LocalPresenter, ForeignPresenter);
        ApplySelection(LocalPresenter, ForeignPresenter, match);
    }

    /// <summary>
    /// Unlike the other query methods, this one also changes the selection: when a match is found
    /// it is selected before true is returned.
    /// </summary>
    public bool CanSwapPresenters(IPresenter localPresenter, IPresenter foreignPresenter)
    {
        P LocalPresenter = (P)localPresenter;
        P ForeignPresenter = (P)foreignPresenter;

        M match = ResolveNextDifference(LocalPresenter, ForeignPresenter);
        if (match != null)
        {
            ApplySelection(LocalPresenter, ForeignPresenter, match);
            return true;
        }
        return false;
    }
    #endregion

    /// <summary>
    /// Each resolver returns null when there is no suitable match, and the public methods treat
    /// null as "nothing to do".
    /// </summary>
    protected abstract M ResolveNextDifference(P localPresenter, P foreignPresenter);
    protected abstract M ResolveNextDifferenceWithDirection(P localPresenter, P foreignPresenter, bool isStepToIncorrect, bool ignored);
    protected abstract M ResolveSelectedMatch(P localPresenter, P foreignPresenter);
    protected abstract M FindFirstUnfilteredDifference(P localPresenter, P foreignPresenter);
    protected abstract M FindFirstDifference(P localPresenter, P foreignPresenter);
    protected abstract void ApplySelection(P localPresenter, P foreignPresenter, M match);

}

internal sealed class CanvasMatchOperation : MergeOperationBase<AbstractCanvasEditorPresenter, Match>
{
    /// <summary>
    /// Shared instance; the class has no fields, so one instance serves every caller.
    /// </summary>
    public static readonly CanvasMatchOperation Instance = new CanvasMatchOperation();

    /// <summary>
    /// A null match is a no-op. When both sides of the match exist, only the local presenter's
    /// selection is changed.
    /// </summary>
    protected override void ApplySelection(AbstractCanvasEditorPresenter localPresenter, AbstractCanvasEditorPresenter foreignPresenter, Match match)
    {
        if (match == null)
        {
            return;
        }

        if (match.LocalObject != null)
        {
            localPresenter.SetSelectionAsChangedByUser(match.LocalObject.ToEnumerable());
        }
        else if (match.ForeignObject != null)
        {
            foreignPresenter.SetSelectionAsChangedByUser(match.ForeignObject.ToEnumerable());
        }
    }

    /// <summary>
    /// For canvases the "next" difference is simply the first single-sided difference, so
    /// IsSiblingOf, CanSwapPresenters and HasUnfilteredDifference agree.
    /// </summary>
    protected override Match ResolveNextDifference(AbstractCanvasEditorPresenter localPresenter, AbstractCanvasEditorPresenter foreignPresenter)
    {
        return FindFirstUnfilteredDifference(localPresenter, foreignPresenter);
    }

    /// <summary>
    /// Unlike FindFirstUnfilteredDifference, this counts any differing match, including ones where
    /// the object exists on both sides.
    /// </summary>
    protected override Match FindFirstDifference(AbstractCanvasEditorPresenter localPresenter, AbstractCanvasEditorPresenter foreignPresenter)
    {
        if (localPresenter != null && foreignPresenter != null)
        {
            return localPresenter.GetAllDifferentMatches(foreignPresenter).FirstOrDefault();
        }
        else
        {
            return null;
        }
    }

    protected override Match ResolveSelectedMatch(AbstractCanvasEditorPresenter localPresenter, AbstractCanvasEditorPresenter foreignPresenter)
    {
        if (localPresenter == null && foreignPresenter == null)
        {
            return null;
        }

        // The local selection wins. The foreign selection is used only when the local presenter is
        // null or has nothing selected. The cast throws if the first selected item is not an
        // AbstractObject.
        AbstractObject selectedElement = (AbstractObject)(localPresenter?.Selection.FirstOrDefault() ?? foreignPresenter?.Selection.FirstOrDefault());

        return selectedElement?.ForcedMatchOrMatch;
    }

    /// <summary>
    /// Finds the difference after the selected one, wrapping around at the end. With differences
    /// [A,B,C] stepping forward: if B is selected it returns C, and if C is selected it returns A.
    /// When isStepToIncorrect is set, the lists are reversed, so the same logic steps backward.
    /// </summary>
    protected override Match ResolveNextDifferenceWithDirection(AbstractCanvasEditorPresenter localPresenter, AbstractCanvasEditorPresenter foreignPresenter, bool isStepToIncorrect, bool ignored)
    {
        if (localPresenter == null && foreignPresenter == null)
        {
            return null;
        }

        AbstractObject selectedElement = (AbstractObject)(localPresenter?.Selection.FirstOrDefault() ?? foreignPresenter?.Selection.FirstOrDefault());

        // With no local presenter, only the foreign side's differences are used, with null as the
        // other side.
        IEnumerable<Match> matches = localPresenter == null ? foreignPresenter.GetAllDifferentMatches(null) : localPresenter.GetAllDifferentMatches(foreignPresenter);

        if (matches.IsEmpty())
        {
            return null;
        }

        if (isStepToIncorrect)
        {
            matches = matches.Reverse();
        }

        Match selectedMatch = selectedElement?.ForcedMatchOrMatch;

        if (selectedMatch != null)
        {
            var nonSelectedMatchesAfterSelection = matches.SkipWhile(match => match != selectedMatch);

            // The selected match is not itself a difference, for example an unchanged object. Its
            // position is then taken from the full match order instead.
            if (nonSelectedMatchesAfterSelection.IsEmpty())
            {
                var allMatches = localPresenter == null ? foreignPresenter.GetAllDifferentMatches(null) : localPresenter.GetAllMatches(foreignPresenter);

                if (isStepToIncorrect)
                {
                    allMatches = allMatches.Reverse();
                }
                // Removes the differences that come before the selection in the full order. With
                // all matches [A,X,B], differences [A,B] and X selected, this leaves [B]. If
                // nothing is left, it falls back to the first difference.
                var nonSelectedMatchesBeforeSelection = matches.Except(allMatches.TakeWhile(match => match != selectedMatch));

                if (nonSelectedMatchesBeforeSelection.Any())
                    matches = nonSelectedMatchesBeforeSelection;
            }
            else
            {
                // Drops the selected match itself. If it was the last one, matches stays whole,
                // which wraps to the first difference.
                var selectedElementAndNonSelectedMatchesAfterSelection = matches
                    .SkipWhile(match => match != selectedMatch).Skip(1);

                if (!selectedElementAndNonSelectedMatchesAfterSelection.IsEmpty())
                {
                    matches = selectedElementAndNonSelectedMatchesAfterSelection;
                }
            }
        }

        return matches.FirstOrDefault();
    }

    /// <summary>
    /// Needs both presenters. It keeps only matches flagged OnlyOneExists, that is, objects present
    /// on just one side.
    /// </summary>
    protected override Match FindFirstUnfilteredDifference(AbstractCanvasEditorPresenter localPresenter, AbstractCanvasEditorPresenter foreignPresenter)
    {
        if (localPresenter == null || foreignPresenter == null)
        {
            return null;
        }
        IEnumerable<Match> match = localPresenter.GetAllDifferentMatches(foreignPresenter).Where(item => DifferenceType.OnlyOneExists.IsSetIn(item.Difference));
        if (match == null)
        {
            return null;
        }
        if (match.IsEmpty())
        {
            return null;
        }
        return match.FirstOrDefault();
    }
}
