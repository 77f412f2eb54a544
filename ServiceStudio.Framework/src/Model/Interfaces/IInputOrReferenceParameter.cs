/*
 * Combines IArgumentParameter and IObjectWithTypeProperty, and adds a read-only string Name.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IInputOrReferenceParameter : IArgumentParameter, IObjectWithTypeProperty
    {
        string Name { get; }
    }
}
