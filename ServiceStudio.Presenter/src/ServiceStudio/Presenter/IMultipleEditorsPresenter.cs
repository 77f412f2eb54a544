/*
 * Hosts several canvas editors looked up by object and property descriptor and tracks which one is
 * selected. It can go back to an earlier editor, lists navigation entries and creates web views. A
 * separate internal state interface records the selected editor's id.
 */
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.View;
using System.Collections.Generic;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Presenter
{
    public interface IMultipleEditorsPresenter : IPresenter, IEditorPresenterHost
    {
        event System.Action SelectedEditorChanged;

        /// <summary>
        /// Unlike the other parameterless selection events, this one carries a bool.
        /// </summary>
        event System.Action<bool> SelectedEditorActivated;
        event System.Action SelectedEditorCommandTargetChanged;
        event System.Action SelectedEditorSelectionChangedByUser;

        IEnumerable<AbstractCanvasEditorPresenter> Editors { get; }
        AbstractCanvasEditorPresenter SelectedEditor { get; }
        bool CanGoBack { get; }

        void SelectEditor(AbstractObject obj, PropertyDescriptor prop);

        void Reload();

        bool HasEditorFor(AbstractObject obj, PropertyDescriptor prop);
        /// <summary>
        /// Editors are added as a Pair of presenter and view, so each canvas editor arrives
        /// together with its IEditorView.
        /// </summary>
        void AddEditor(Pair<AbstractCanvasEditorPresenter, IEditorView> pair);
        /// <summary>
        /// refreshESpaceTreeBold lets the caller choose whether closing also refreshes bold state
        /// in the eSpace tree.
        /// </summary>
        void CloseEditor(AbstractCanvasEditorPresenter editor, bool refreshESpaceTreeBold);
        void ClearState();
        void GoBack();

        T CreateEditorView<T>() where T : IWebView;
        
        IEnumerable<InteractionItem> GetNavigationEntries();
    }

    /// <summary>
    /// Interface for presenter state to be stored when switching between versions
    /// </summary>
    internal interface IMultipleEditorsPresenterState : IPresenterState
    {
        /// <summary>
        /// Holds the selected editor as a string id, so the stored state keeps no presenter
        /// reference.
        /// </summary>
        string SelectedEditorPresenterId { get; }
    }
}
