/*
 * Shows the left pane view, its collapsed-state events, a refresh call and the nested tools
 * module.
 */
namespace ServiceStudio.View;

public interface ILeftPaneViewModule
{
    ILeftPaneView View { get; }

    event LeftPaneViewGetLeftPaneStateEventHandler GetLeftPaneState;
    event LeftPaneViewLeftPaneCollapsedToggledEventHandler LeftPaneCollapsedToggled;

    void RefreshLeftPaneState();

    IToolsViewModule Tools { get; }
}
