/*
 * Left pane presenter with a settable LeftPaneVisibility and an event that carries the new
 * LeftPaneState.
 */
using ServiceStudio.View;

namespace ServiceStudio.Presenter
{
    public interface ILeftPanePresenter : IPresenter
    {
        event System.Action<LeftPaneState> LeftPaneStateChanged;

        ILeftPaneView View { get; }
        LeftPaneState LeftPaneVisibility { get; set; }
    }
}
