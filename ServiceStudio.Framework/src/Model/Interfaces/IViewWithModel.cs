/*
 * Empty standalone interface; implementing it adds no members.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IViewWithModel
    {
    }
}
