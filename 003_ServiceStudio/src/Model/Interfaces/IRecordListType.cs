namespace ServiceStudio.Model.Interfaces
{
    public interface IRecordListType
    {
        AbstractType ElementType { get; }
    }
}
