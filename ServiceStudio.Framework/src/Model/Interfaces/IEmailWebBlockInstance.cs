/*
 * Empty nested interface that refines IAbstractWebBlockInstance, so implementers gain no extra
 * members.
 */
namespace ServiceStudio.Model.Interfaces
{
    public static partial class WebWidgetInterfaces
    {
        public interface IEmailWebBlockInstance : IAbstractWebBlockInstance
        {
        }
    }
}
