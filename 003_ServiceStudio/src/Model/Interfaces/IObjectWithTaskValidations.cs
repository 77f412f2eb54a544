namespace ServiceStudio.Model.Interfaces
{
    public interface IObjectWithTaskValidations : IObject
    {
    }
}
