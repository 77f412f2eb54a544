using System;
using System.Net.Http;
using System.Net.Http.Headers;

using Newtonsoft.Json;
using BridaNia.Telemetry;
using BridaNia.Telemetry.Events;
using BridaNia.Telemetry.Extensions;
using ServiceStudio.Common;

namespace ServiceStudio.Telemetry {
    /// <summary>
    /// A sender that holds events until they are passed on; it must be disposed.
    /// </summary>
    interface IBufferedTelemetrySender: ITelemetrySender, IDisposable {
        /// <summary>
        /// Dispatches all events that were sent to the sender but were buffered.
        /// </summary>
        /// <param name="sender"></param>
        internal void DispatchBufferedTelemetryEvents(ITelemetrySender sender);
    }
}
