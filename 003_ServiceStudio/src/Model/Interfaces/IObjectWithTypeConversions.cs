namespace ServiceStudio.Model.Interfaces
{
    public interface IObjectWithTypeConversions : IObject
    {
    }
}
