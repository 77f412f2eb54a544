namespace ServiceStudio.Model.Interfaces
{
    public interface IClientSideDestination : IObject
    {
    }
}
