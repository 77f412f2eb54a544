/*
 * Extends IObject with no members, serving purely as a type tag.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IViewDataSource : IObject
    {
    }
}
