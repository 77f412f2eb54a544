/*
 * Empty standalone interface; implementing it only tags a type.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IServerExecuteActionClientSideTarget
    {
    }
}
