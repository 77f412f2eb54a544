/*
 * Declares a two-sided merge editor presenter with left and right text selections and a settable
 * flag for which side is selected.
 */
using System.Collections.Generic;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Presenter
{
    public interface ITextMergeEditorPresenter : IPresenter
    {
        TextSelection LeftTextSelection { get; set; }
        TextSelection RightTextSelection { get; set; }
        /// <summary>
        /// Three queries return ranges as pairs of text selections: those with differences, those
        /// with conflicts, and those with conflicts still to resolve.
        /// </summary>
        IEnumerable<Pair<TextSelection, TextSelection>> GetRangesWithDifferences();
        IEnumerable<Pair<TextSelection, TextSelection>> GetRangesWithConflicts();
        IEnumerable<Pair<TextSelection, TextSelection>> GetRangesWithConflictsToResolve();
        bool IsLeftEditorSelected { get; set; }
    }
}
