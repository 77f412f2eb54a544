/*
 * Exposes the right pane view, events for reading and changing pane heights, a refresh call and
 * two nested modules.
 */
namespace ServiceStudio.View;

public interface IRightPaneViewModule
{
    IRightPaneView View { get; }

    event RightPaneViewGetPanesHeightEventHandler GetPanesHeight;
    event RightPaneViewPanesHeightChangedEventHandler PanesHeightChanged;

    void RefreshPanesHeight();

    ITreeAggregatorViewModule TreeAggregator { get; }

    IPropertiesPanelViewModule PropertiesPanel { get; }
}
