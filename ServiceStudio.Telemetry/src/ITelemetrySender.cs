using System;
using System.Threading.Tasks;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Telemetry;
using BridaNia.Telemetry.Events;
using BridaNia.Telemetry.Extensions;

namespace ServiceStudio.Telemetry {

	/// <summary>
	/// Contract for sending telemetry. Usage events and bulk events go out only when reporting
	/// consent allows it, while error events ignore consent. Disposing the sender ends its use.
	/// </summary>
	public interface ITelemetrySender : IDisposable {

		/// <summary>
		/// Exposes the underlying telemetry instance the sender works with.
		/// </summary>
		BridaNia.Telemetry.Telemetry Telemetry { get; }

		/// <summary>Will send the telemetry event ONLY if 'Usage Reporting Policys' equals 'Allow Send'</summary>
		Guid Notify<T>(
			Func<T> getTelemetryEvent,
			Guid? relatedEventId = null,
			object custom = null,
			bool sendToProduction = false,
			Extension[] extensions = null
		) where T : TelemetryEvent;

		/// <summary>Will always send the telemetry event no matter the 'Usage Reporting Policys' status</summary>
		Guid NotifyError<T>(
			Func<T> getTelemetryEvent,
			Guid? relatedEventId = null,
			object custom = null,
			bool sendToProduction = false,
			/*This parameter only applies to development errors (production ones go directly to Forge)*/
			SegmentationKind? eSpaceType = null
		) where T : TelemetryEvent, ITelemetryErrorEvent;

		/// <summary>
		/// Attaches a file to an already-sent event through relatedEventId, so call this after the
		/// Notify call that returned that id. The returned task yields a string result.
		/// </summary>
		Task<string> UploadFile(Guid relatedEventId, byte[] file, string filename, bool sendToProduction = false);

		/// <summary>
		/// Will send the telemetry event ONLY if 'Usage Reporting Policys' equals 'Allow Send'
		/// The events created in the getTelemetryEvent function must implement ITelemetryBulkEvent
		/// </summary>
		Guid NotifyBulk<T>(
			Func<ITelemetryBulkEvent<T>> getTelemetryEvent,
			string category,
			Guid? relatedEventId = null,
			object custom = null,
			bool sendToProduction = false
		) where T : TelemetryEvent, ITelemetryBulkEvent<T>;
	}
}
