/*
 * Name, description and runtime name accessors shared by model objects.
 */
namespace BridaNia.CompilerAPI.Model
{
    public interface IModelObject
    {
        string GetName();

        string GetDescription();

        string GetRuntimeName();
    }
}
