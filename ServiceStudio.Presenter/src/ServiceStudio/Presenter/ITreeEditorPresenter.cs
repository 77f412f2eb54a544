/*
 * Declares the untyped side of a tree editor presenter. It has events for expand or collapse,
 * filter changes and checked-node changes, a numeric button group filter with its click event, and
 * a multi-selection flag. It can also dump itself to an IndentedWriter and exposes read-only node
 * collections.
 */
using System;
using System.Collections.Generic;
using ServiceStudio.Common;
using ServiceStudio.View;

namespace ServiceStudio.Presenter
{
    public interface ITreeEditorPresenter : IEditorWithSelectionPresenter
    {
        event Action<TreeViewNode> ExpandedOrCollapsed;

        event Action FilterChanged;

        event Action<double> ButtonGroupFilterClicked;

        event Action CheckedNodesChanged;

        double SelectedButtonGroupFilter { get; set; }

        bool AllowMultipleSelection { get; }

        void ActivateAndBlink();

        void Dump(IndentedWriter writer);

        IEnumerable<TreeViewNode> RootNodes { get; }

        IEnumerable<TreeViewNode> SelectedNodes { get; }

        IEnumerable<TreeViewNode> CheckedNodes { get; }
    }
}
