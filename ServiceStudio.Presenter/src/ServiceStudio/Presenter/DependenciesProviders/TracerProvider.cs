/*
 * Holds the ITracer given at construction and returns it unchanged as the default tracer.
 */
using BridaNia.Model.DependenciesProviders;
using ServiceStudio.Common.Observability;

namespace ServiceStudio.Presenter.DependenciesProviders
{
    public class TracerProvider : ITracerProvider
    {
        private ITracer tracer;
        public TracerProvider(ITracer tracer)
        {
            this.tracer = tracer;
        }
        public ITracer Default => tracer;
    }
    
}
