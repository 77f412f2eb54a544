/*
 * Extends IObject only; implementing it adds no members and just tags a type.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IIntermediateObjectWithCommands : IObject
    {
    }
}
