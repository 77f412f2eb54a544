/*
 * Compound record type, referable by name and in scope, that lists its attributes and a short
 * display name.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IRecordType: ICompoundType, IReferedInScope, IReferedByName
    {
        string ShortDisplayName { get; }
        global::System.Collections.Generic.IEnumerable<AbstractAttribute> GetAttributes();
    }
}
