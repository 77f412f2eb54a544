/*
 * Presenter exposing an ITextMergeEditorPresenter through a read-only property.
 */
using ServiceStudio.Commands;
using ServiceStudio.View;

namespace ServiceStudio.Presenter
{
    public interface IPresenterWithTextMergeEditorPresenter : IPresenter
    {
        ITextMergeEditorPresenter TextMergeEditorPresenter { get; }
    }
}
