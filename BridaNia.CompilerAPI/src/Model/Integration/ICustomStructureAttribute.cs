namespace BridaNia.CompilerAPI.Model.Integration
{
    /// <summary>
    /// Represents an attribute of a custom (or plugin) structure: a typed object with plugin properties,
    /// listed by <see cref="ICustomStructure.GetStructureAttributes"/>.
    /// </summary>
    public interface ICustomStructureAttribute : ICustomObjectWithType, ICustomObjectWithProperties
    {
    }
}
