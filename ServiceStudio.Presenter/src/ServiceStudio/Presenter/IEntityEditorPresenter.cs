/*
 * Editor presenter that is also an entity command target, adding a change event and an integer
 * help id.
 */
using ServiceStudio.Commands;

namespace ServiceStudio.Presenter
{
    public interface IEntityEditorPresenter : IEditorPresenter, IEntityEditorCommandTarget
    {
        event System.Action EntityChanged;

        int HelpId { get; }
    }
}
