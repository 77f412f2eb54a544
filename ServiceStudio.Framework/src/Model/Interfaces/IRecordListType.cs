/*
 * An IObject with a read-only ElementType property of type AbstractType.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IRecordListType : IObject
    {
        AbstractType ElementType { get; }
    }
}
