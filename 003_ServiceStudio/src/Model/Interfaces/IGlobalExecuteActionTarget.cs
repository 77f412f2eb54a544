namespace ServiceStudio.Model.Interfaces
{
    public interface IGlobalExecuteActionTarget : IObject
    {
    }
}
