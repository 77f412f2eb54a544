namespace ServiceStudio.Model.Interfaces
{
    public interface ICompoundDataTypeProvider
    {
    }
}
