namespace ServiceStudio.Model.Interfaces
{
    public interface IAttributeReferenceProvider : IObject
    {
    }
}
