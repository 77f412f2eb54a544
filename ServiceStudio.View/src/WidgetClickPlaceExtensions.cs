/*
 * Maps a click place to a relative position: both Over places give Over, Before gives Before, and
 * every other place gives After.
 */
using BridaNia.RuntimeCommon;

namespace ServiceStudio.View;

public static class WidgetClickPlaceExtensions
{
    public static WidgetRelativePosition ToWidgetRelativePosition(this WidgetClickPlace wcp)
    {
        return wcp.IsOver() ? WidgetRelativePosition.Over :
            wcp == WidgetClickPlace.Before ? WidgetRelativePosition.Before :
            WidgetRelativePosition.After;
    }

    public static bool IsOver(this WidgetClickPlace wcp) => wcp.IsOneOf(WidgetClickPlace.Over, WidgetClickPlace.OverAdornerVisualChilds);
}
