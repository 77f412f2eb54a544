/*
 * An IObject exposing a read-only TaskValidations of the ServiceStudio.Model.ScriptFlows type.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IObjectWithTaskValidations : IObject
    {
        ServiceStudio.Model.ScriptFlows.TaskValidations TaskValidations { get; }
    }
}
