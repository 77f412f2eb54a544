/*
 * Describes one search in a tree as four flags plus a presenter id, and turns them into telemetry
 * parameters keyed by shared constants. Callers set the public fields, then call
 * ToTelemetryParameters; nothing is checked, so unset fields go out as their defaults.
 */
using ServiceStudio.Telemetry.Data;

namespace ServiceStudio.Presenter;

public class TelemetrySearchInTreeEvent
{
    public bool HasTextFilter;
    public bool HasFilteredResults;
    public bool HasSelection;
    public bool HasFilteredNodeInSelection;
    public string TreePresenterId;


    public TelemetryParameters ToTelemetryParameters()
    {
        TelemetryParameters telemetryParameters = new TelemetryParameters();
        telemetryParameters.Add(Constants.TELEMETRY_NAME, TreePresenterId);
        // Concatenation with a null id yields the prefix alone.
        telemetryParameters.Add(Constants.TELEMETRY_CONTEXT, Constants.TELEMETRY_CONTEXT_PREFIX + TreePresenterId);
        // The feature value is the same for every instance.
        telemetryParameters.Add(Constants.TELEMETRY_FEATURE, Constants.TELEMETRY_SEARCH_IN_TREE);

        telemetryParameters.Add(Constants.TELEMETRY_SEARCH_IN_TREE_HAS_FILTER_TEXT, HasTextFilter);
        telemetryParameters.Add(Constants.TELEMETRY_SEARCH_IN_TREE_HAS_SELECTION, HasSelection);
        telemetryParameters.Add(Constants.TELEMETRY_SEARCH_IN_TREE_HAS_FILTERED_NODE_IN_SELECTION,HasFilteredNodeInSelection);
        telemetryParameters.Add(Constants.TELEMETRY_SEARCH_IN_TREE_HAS_FILTERED_RESULTS, HasFilteredResults);
        return telemetryParameters;
    }
}
