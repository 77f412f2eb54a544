/*
 * Provider exposing one default ITracer from the observability library.
 */
using ServiceStudio.Common.Observability;

namespace BridaNia.Model.DependenciesProviders
{
    public interface ITracerProvider : IProvider
    {
        ITracer Default { get; }
    }
}
