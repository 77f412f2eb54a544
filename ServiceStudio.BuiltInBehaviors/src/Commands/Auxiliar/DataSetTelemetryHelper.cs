/*
 * Reports a newly created dataset as a telemetry system event named after the dataset's kind. The
 * event carries the parent's kind, whether the dataset is client or server side, and its full
 * path.
 */
using ServiceStudio.Model;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;

namespace ServiceStudio.Commands.Auxiliar;

internal static class DataSetTelemetryHelper
{
    internal static void SendDataSetCreationTelemetry(AbstractDataSet dataset, AbstractObject sourceObject = null)
    {
        string datasetKind = dataset.KindDisplayName();

        SSTelemetry.SystemEvent.Create(datasetKind, parameters: new ITelemetryParameters[] {
            new TelemetryParameters
            {
                { "parent", dataset.Parent.KindDisplayName() },
                { "kind", dataset.IsClientSide ? "Client" : "Server" },
                { "dataset", dataset.ObjectFullPath(false, true) },
                { "sourceObject", sourceObject != null ? sourceObject.ObjectFullPath(false, true) : null },
            }
        });
    }
}
