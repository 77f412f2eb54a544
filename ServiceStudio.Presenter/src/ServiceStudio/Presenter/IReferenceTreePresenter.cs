/*
 * Tree editor presenter over Match nodes with a settable root, check-state queries and toggling,
 * check, expand and collapse events, and remove and refresh actions for single matches and for
 * folders.
 */
using ServiceStudio.Commands;
using ServiceStudio.Merge;
using ServiceStudio.View;

namespace ServiceStudio.Presenter
{
    /// <summary>
    ///  reference tree presenter interface
    /// </summary>
    public interface IReferenceTreePresenter : ITreeEditorPresenter<Match>
    {
        IView View { get; }

        event System.Action<TreeViewNode<Match>> CheckChanged;
        event System.Action<TreeViewNode<Match>> NodeExpanded;
        event System.Action<TreeViewNode<Match>> NodeCollapsed;
        void SetRoot(Match match);
        bool ShowRemoveButton(Match match);
        bool ShowRefreshButton(Match match);
        /// <summary>
        /// Returns bool?, so a null result gives a third check state besides checked and unchecked.
        /// </summary>
        bool? IsChecked(TreeViewNode<Match> node);
        bool IsCheckBoxEnabled(TreeViewNode<Match> node);
        /// <summary>
        /// These TreeFolder&lt;Match&gt; overloads apply the same button queries and refresh to
        /// folders as well as single matches.
        /// </summary>
        bool ShowRemoveButton(TreeFolder<Match> folder);
        bool ShowRefreshButton(TreeFolder<Match> folder);
        void RefreshMatch(Match match);
        void RefreshMatch(TreeFolder<Match> folder);
        void TriggerSetIsChecked(Match match, bool value);
        void Clear();
    }
}
