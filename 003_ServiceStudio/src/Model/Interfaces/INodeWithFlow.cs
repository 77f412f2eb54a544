namespace ServiceStudio.Model.Interfaces
{
    public interface INodeWithFlow
    {
        AbstractFlow Flow { get; }
    }
}
