/*
 * Merge editor presenter that names the local and foreign sides, creates double web views, runs a
 * merge returning an IMergeActionResult, and closes the current editor.
 */
using ServiceStudio.Presenter.Merge;
using ServiceStudio.View;

namespace ServiceStudio.Presenter
{
    public interface IMergeEditorPresenter : IPresenter, System.IDisposable
    {
        event CurrentEditorChanged CurrentEditorChanged;

        string LocalDisplayName { get; }
        string ForeignDisplayName { get; }

        TViewInterface CreateDoubleView<TViewInterface>() where TViewInterface : IWebView;

        IMergeActionResult Merge(bool isFrom1CP);
        void CloseCurrentEditor();
    }
}
