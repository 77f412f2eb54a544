namespace ServiceStudio.Model.Interfaces
{
    public interface INonStubTestableAction : IObject
    {
    }
}
