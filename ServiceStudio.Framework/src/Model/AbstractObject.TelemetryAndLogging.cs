/*
 * Gives every model object the telemetry and logging interface members by explicit implementation,
 * so they are reachable only through those interfaces. The two telemetry-parameter methods each
 * build a new parameter set that holds the object itself under the key "object". The two
 * event-name methods both return the object's global compound key serialized to a string.
 * FilterMessage rebuilds a verify message so that it points at this object.
 */
namespace ServiceStudio.Model {
    using System;
    using System.Linq;
    using ServiceStudio;
    using ServiceStudio.Import;
    using ServiceStudio.Properties;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.Presenter;
    using ServiceStudio.Merge;
    using ServiceStudio.Common.Observability;
    using ServiceStudio.Undo;

    /// <summary>
    /// Members of AbstractObject.ParentDependentActions.cs of another telemetry/logging design (left out of the build).
    /// </summary>
    public abstract partial class AbstractObject {
        #region IObjectWithProxyForTelemetryImplementation
        /// <summary>
        /// A new parameter set is built on every call, so callers never share one set and each gets
        /// exactly one entry, "object", holding this instance.
        /// </summary>
        ServiceStudio.Telemetry.Data.TelemetryParameters ServiceStudio.Telemetry.Data.IObjectWithProxyForTelemetry.GetTelemetryParameters() {
            ServiceStudio.Telemetry.Data.TelemetryParameters telemetryParameters = new ServiceStudio.Telemetry.Data.TelemetryParameters();
            telemetryParameters.Add("object", this);
            return telemetryParameters;
        }
        #endregion
        #region ILoggable implementation
        
        /// <summary>
        /// The event name and the event property type below are the same string: the serialized
        /// global compound key built from this object.
        /// </summary>
        string ServiceStudio.Common.Observability.ILoggable.AmplitudeEventName() {
            return GlobalCompoundKey.Create(this).SerializeToString();
        }
        
        string ServiceStudio.Common.Observability.ILoggable.AmplitudeEventPropertyType() {
            return GlobalCompoundKey.Create(this).SerializeToString();
        }
        
        /// <summary>
        /// Copies the property names, message id and parameters of the given message into a new one
        /// whose subject is this object; the message passed in is left as it was.
        /// </summary>
        ServiceStudio.Verify.VerifyMessage ServiceStudio.Common.Observability.ILoggable.FilterMessage(ServiceStudio.Verify.VerifyMessage msg) {
            return new ServiceStudio.Verify.VerifyMessage(((ServiceStudio.Model.Interfaces.IObject)(this)), msg.PropertyNames, msg.MessageId, msg.MessageParameters);
        }
        #endregion
        #region IHasTelemetryParameters implementation
        /// <summary>
        /// Same result as the other telemetry interface: a fresh set with this object under
        /// "object".
        /// </summary>
        ServiceStudio.Telemetry.Data.TelemetryParameters ServiceStudio.PluginAPI.IHasTelemetryParameters.GetTelemetryParameters() {
            ServiceStudio.Telemetry.Data.TelemetryParameters telemetryParameters = new ServiceStudio.Telemetry.Data.TelemetryParameters();
            telemetryParameters.Add("object", this);
            return telemetryParameters;
        }
        #endregion
    }
}
