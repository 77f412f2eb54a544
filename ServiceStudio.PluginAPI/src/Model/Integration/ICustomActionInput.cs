using BridaNia.Model;

namespace ServiceStudio.PluginAPI.Model.Integration
{
    /// <summary>
    /// An input parameter of a plugin action or flow.
    /// </summary>
    public interface ICustomActionInput : ICustomObjectWithType, IModelObjectWithDescription
    {
        IProperty IsMandatoryPropertyDescriptor { get; }
    }
}
