using ServiceStudio.Common.Observability;
using ServiceStudio.CrashAPI;
using ServiceStudio.Telemetry;

namespace BridaNia.Model.DependenciesProviders
{
    public interface ILoggersProvider : IProvider
    {
        /// <summary>
        /// Obtain the logger for general use.
        /// </summary>
        IGeneralLogger GeneralLogger { get; }
        
        /// <summary>
        /// Obtain the logger to record info for the <see cref="SaveMergeCommand"/>.
        /// </summary>
        ILogger MergeLogger { get; }

        /// <summary>
        /// Logger for the references manager.
        /// </summary>
        ILogger ReferencesManagerLogger { get; }
    }
}
