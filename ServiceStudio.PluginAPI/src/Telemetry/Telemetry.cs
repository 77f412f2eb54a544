/*
 * Lets a plugin report named events tagged with its assembly name; each Event call is forwarded
 * through one static event shared by every Telemetry instance, with TelemetryParameters as the
 * key/value payload.
 */
using System;
using System.Collections.Generic;

namespace ServiceStudio.PluginAPI.Telemetry {
#pragma warning disable 1591
    public class Telemetry {

        private readonly string pluginId;

        internal delegate void TelemetryEventHandler(string pluginId, string eventName, string eventEmitter, TelemetryParameters parameters);
        internal static event TelemetryEventHandler EventAdded;
        
        private Telemetry(string pluginId) {
            this.pluginId = pluginId;
        }

        /// <summary>
        /// The assembly's simple name becomes the plugin id for all events this instance sends.
        /// </summary>
        public Telemetry(System.Reflection.Assembly pluginAssembly)
            : this(pluginAssembly.GetName().Name) { }

        public virtual void Event(string eventName, string eventEmitter, TelemetryParameters parameters = null) {
            EventAdded(pluginId, eventName, eventEmitter, parameters);
        }
    }

    public class TelemetryParameters : Dictionary<string, object> {
        /// <summary>
        /// Records type, message and stack trace, nesting the inner exception's parameters under
        /// "inner" recursively, one level per inner exception.
        /// </summary>
        public static TelemetryParameters FromException(Exception e) {
            TelemetryParameters parameters = new TelemetryParameters();
            parameters.Add("type", e.GetType().FullName);
            parameters.Add("message", e.Message);
            parameters.Add("stack", e.StackTrace);
            if (e.InnerException != null) {
                parameters.Add("inner", FromException(e.InnerException));
            }
            return parameters;
        }

        public TelemetryParameters Merge(TelemetryParameters other) {
            return Merge(this, other);
        }

        /// <summary>
        /// If either argument is null the other is returned as is; otherwise both are copied into a
        /// new dictionary, p2 last, so p2 wins on shared keys.
        /// </summary>
        public static TelemetryParameters Merge(TelemetryParameters p1, TelemetryParameters p2) {
            if (p1 == null) {
                return p2;
            } else if (p2 == null) {
                return p1;
            } else {
                var parameters = new TelemetryParameters();
                foreach (var param in p1) { parameters[param.Key] = param.Value; }
                foreach (var param in p2) { parameters[param.Key] = param.Value; }
                return parameters;
            }
        }
    }
#pragma warning restore 1591
}
