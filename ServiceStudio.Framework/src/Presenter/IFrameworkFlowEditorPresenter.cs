/*
 * Extends an editor presenter with two integer pairs: the mouse position recorded before a context
 * menu opened, and the viewport's default position.
 */
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Presenter
{
    public interface IFrameworkFlowEditorPresenter : IEditorPresenter, IPresenter, IBasePresenter
    {
        Pair<int, int> GetMousePositionBeforeOpeningContextMenu();

        Pair<int, int> GetViewportDefaultPosition();
    }
}
