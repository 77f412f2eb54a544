using System.Collections.Generic;

namespace ServiceStudio.Common.Observability
{
	/// <summary>
	/// Low level telemetry connection 
	/// this interface is intended to log into the internal telemetry
	/// </summary>
	public interface ITelemetryLogger
	{
		// Log some data. Data is a collection where the keys are the collector property names and the values are the property values
		void LogToTelemetry(string title, Dictionary<string, string> data);
	}
}
