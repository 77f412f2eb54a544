/*
 * Merges ITestableAction, IAction and IReferedByName into one type, adding no members.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface INonStubTestableAction : ITestableAction, IAction, IReferedByName
    {
    }
}
