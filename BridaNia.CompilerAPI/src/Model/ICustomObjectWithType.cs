namespace BridaNia.CompilerAPI.Model
{
    /// <summary>
    /// A custom (plugin) object that has a data type, such as an action input or output or a structure attribute.
    /// </summary>
    public interface ICustomObjectWithType : IModelObjectWithType
    {
    }
}
