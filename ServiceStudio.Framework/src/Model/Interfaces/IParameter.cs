/*
 * Extends IReferedByName only, and declares no members of its own.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IParameter : IReferedByName
    {
    }
}
