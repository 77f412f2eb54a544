/*
 * Creates a tracer for a scope. When no logger is supplied, it first builds a Logger from the
 * class id, the runtime instance and the optional telemetry provider.
 */
using ServiceStudio.Common.Observability;

namespace ServiceStudio.Presenter;

public static class FactoryHelper
{
    internal static ITracer CreateTracer(string classId = "c51145bd-413a-5a26-a359-5d8ac540844b", string scope = "BridaNia.ServiceStudio",
        ICustomTelemetryProvider customTelemetryProvider = null, ILogger logger = null)
    {
        if (logger == null)
        {
            logger = new Logger(classId, Runtime.Instance, null, customTelemetryProvider);
        }

        return new Tracer(logger, scope);
    }
}
