/*
 * For model objects that expose their name as a property.
 */
namespace BridaNia.CompilerAPI.Model
{
    public interface IModelObjectWithName
    {
        string Name { get; }
    }
}
