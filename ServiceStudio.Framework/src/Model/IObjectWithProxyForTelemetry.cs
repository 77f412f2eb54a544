namespace ServiceStudio.Model
{
    /// <summary>
    /// Something whose telemetry is reported through a model object (the object itself, or the object a scope entry or an
    /// expression stands for); null when there is none.
    /// </summary>
    public interface IObjectWithProxyForTelemetry
    {
        AbstractObject GetProxyObjectForTelemetry();
    }
}
