/*
 * Extends IExceptionHandler without declaring any further members.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IServerExceptionHandler : IExceptionHandler
    {
    }
}
