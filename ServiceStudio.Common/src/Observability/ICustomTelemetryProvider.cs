/*
 * Lets a component supply its own telemetry parameters on request.
 */
using ServiceStudio.Telemetry.Data;

namespace ServiceStudio.Common.Observability;

public interface ICustomTelemetryProvider
{
	TelemetryParameters GetCustomTelemetry();
}
