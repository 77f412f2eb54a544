namespace ServiceStudio.Model.Interfaces
{
    public interface INonStubTestableAction : IAction, IReferedByName
    {
    }
}
