namespace ServiceStudio.Model.Interfaces
{
    public interface IExecuteActionClientSideTarget
    {
    }
}
