/*
 * Combines IExecuteActionTarget and IInputParametersProvider without declaring any members of its
 * own.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IGlobalExecuteActionTarget : IExecuteActionTarget, IInputParametersProvider
    {
    }
}
