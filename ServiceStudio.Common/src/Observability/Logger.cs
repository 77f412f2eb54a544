using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Telemetry.Data;

namespace ServiceStudio.Common.Observability
{
	/// <summary>
	/// An <see cref="ILogger"/> that writes each entry, under the logger's id, to the internal telemetry
	/// (<see cref="ITelemetryLogger"/>, which the runtime implements): the level, the message, the exception if any, the
	/// entry's parameters and the custom telemetry of the owner; and to each given <see cref="ILoggerSource"/>. Entries below
	/// <see cref="Verbosity"/> are skipped.
	/// </summary>
	public class Logger : ILogger
	{
		private readonly string id;
		private readonly ITelemetryLogger? telemetryLogger;
		private readonly ICustomTelemetryProvider? customTelemetry;
		private readonly ILoggerSource[] sources = new ILoggerSource[0];
		private bool disposed;

		/// <param name="id">The logger's id (a class id or a category); it titles every entry.</param>
		/// <param name="telemetryLogger">Where entries are written; with none, entries are dropped.</param>
		/// <param name="verbosity">The lowest level written; by default <see cref="LogLevel.Information"/>.</param>
		/// <param name="customTelemetry">The owner whose custom telemetry is added to every entry.</param>
		public Logger(string id, ITelemetryLogger? telemetryLogger, LogLevel? verbosity = null, ICustomTelemetryProvider? customTelemetry = null)
		{
			this.id = id;
			this.telemetryLogger = telemetryLogger;
			this.customTelemetry = customTelemetry;
			Verbosity = verbosity ?? LogLevel.Information;
		}

		/// <param name="sources">Further places every written entry goes to (a log file, ...), beside the telemetry.</param>
		public Logger(string id, ITelemetryLogger? telemetryLogger, IEnumerable<ILoggerSource> sources)
			: this(id, telemetryLogger)
		{
			this.sources = sources?.Where(source => source != null).ToArray() ?? new ILoggerSource[0];
		}

		public LogLevel Verbosity { get; }

		public void Log(LogLevel logLevel, string message, Func<TelemetryParameters>? getParameters = null)
		{
			Log(logLevel, message, null, getParameters);
		}

		public void Log(LogLevel logLevel, string message, Exception? exception, Func<TelemetryParameters>? getParameters = null)
		{
			if (disposed || (telemetryLogger == null && sources.Length == 0) || logLevel == LogLevel.None || logLevel < Verbosity)
			{
				return;
			}
			var data = new Dictionary<string, string>
			{
				{ "Level", logLevel.ToString() },
				{ "Message", message ?? string.Empty }
			};
			if (exception != null)
			{
				data["Exception"] = exception.ToString();
			}
			AddParameters(data, customTelemetry?.GetCustomTelemetry());
			// The parameters are only built here, once the entry is known to be written.
			AddParameters(data, getParameters?.Invoke());
			telemetryLogger?.LogToTelemetry(id, data);
			foreach (var source in sources)
			{
				source.Log(id, data);
			}
		}

		private static void AddParameters(Dictionary<string, string> data, TelemetryParameters? parameters)
		{
			if (parameters == null)
			{
				return;
			}
			foreach (var parameter in parameters)
			{
				data[parameter.Key] = parameter.Value?.ToString() ?? string.Empty;
			}
		}

		public void Dispose()
		{
			disposed = true;
		}
	}
}
