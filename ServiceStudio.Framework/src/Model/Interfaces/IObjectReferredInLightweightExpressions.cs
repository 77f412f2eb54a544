/*
 * Object giving the name by which lightweight expressions refer to it.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IObjectReferredInLightweightExpressions : IObject
    {
        string NameForExpression { get; }
    }
}
