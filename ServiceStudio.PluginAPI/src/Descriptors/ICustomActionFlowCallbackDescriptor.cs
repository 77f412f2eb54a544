namespace ServiceStudio.PluginAPI.Descriptors
{
    /// <summary>
    /// Marks the descriptors of callback flows (the flows a client runs around each call).
    /// </summary>
    public interface ICustomActionFlowCallbackDescriptor
    {
    }
}
