using ServiceStudio.Model;

namespace ServiceStudio.Commands
{
    /// <summary>
    /// Anything a command can run on: a model object, a scope entry, a verify message, a selection.
    /// </summary>
    public interface ICommandTarget
    {
        ESpace OwnerESpace { get; }
        /// <summary>
        /// What telemetry records about the target of a command; targets that add nothing give an empty set.
        /// </summary>
        ServiceStudio.Telemetry.Data.TelemetryParameters GetTelemetryParameters() => new ServiceStudio.Telemetry.Data.TelemetryParameters();
    }
}
