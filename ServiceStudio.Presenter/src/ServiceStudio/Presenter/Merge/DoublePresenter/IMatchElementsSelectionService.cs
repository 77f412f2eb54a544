/*
 * Tracks the check states of merge matches. It exposes a select-all toggle per pane and its state,
 * and sets one MergeUnitCheck on many matches, optionally reaching dependencies and all children.
 * It raises selection and conflict navigation events and is disposable.
 */
using System;
using System.Collections.Generic;
using ServiceStudio.Common;
using ServiceStudio.Framework.Merge;
using ServiceStudio.Merge;
using ServiceStudio.View;

namespace ServiceStudio.Presenter.Merge.DoublePresenter
{
    public interface IMatchElementsSelectionService : IDisposable
    {
        // Select all
        event Action SelectionChanged;

        // Conflict navigation
        event Action<Match> ConflictNavigationRequested;

        bool IsSelectAllEnabled { get; }
        MergeUnitCheck SelectAllState { get; }

        void ToggleSelectAllOn(MergePane pane);

        void SetSelection(IEnumerable<Match> matches, MergeUnitCheck check, bool checkDependencies = false, bool checkAllChildren = false);
    }
}
