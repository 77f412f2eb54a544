using BridaNia.Model;

namespace ServiceStudio.PluginAPI.Model.Integration
{
    /// <summary>
    /// An attribute of a plugin structure.
    /// </summary>
    public interface ICustomStructureAttribute : ICustomObjectWithType, IStructureField, IModelObjectWithDescription
    {
        IProperty LengthPropertyDescriptor { get; }
    }
}
