/*
 * Expression editor presenter that owns a scope tree presenter and exposes its current text, a
 * status message, an integer help id and a change event.
 */
using ServiceStudio.Commands;

namespace ServiceStudio.Presenter
{
    public interface IExpressionEditorPresenter : IEditorPresenter, IPresenterWithScopeTree, ICommandTarget
    {
        string Text { get; }

        IScopeTreePresenter ScopeTreePresenter { get; }

        int HelpId { get; }

        string StatusMessage { get; }

        event System.Action ExpressionChanged;
    }
}
