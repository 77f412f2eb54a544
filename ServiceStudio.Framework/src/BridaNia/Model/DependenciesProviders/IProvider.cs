namespace BridaNia.Model.DependenciesProviders
{
    /// <summary>
    /// A dependency provider (loggers, tracer, ...) that <see cref="Providers"/> registers and hands out by type and id.
    /// </summary>
    public interface IProvider
    {
    }
}
