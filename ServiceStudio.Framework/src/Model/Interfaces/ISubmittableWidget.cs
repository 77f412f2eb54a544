/*
 * Standalone interface with no members; implementing it only tags a type.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface ISubmittableWidget
    {
    }
}
