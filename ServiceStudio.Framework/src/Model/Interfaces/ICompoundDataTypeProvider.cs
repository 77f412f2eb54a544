/*
 * Supplies types on request: a list type for an element type, and an anonymous structure built
 * from string, type and previous-value triplets. It also gives the basic type for a TypeKind.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface ICompoundDataTypeProvider
    {
        ServiceStudio.Model.ListType GetListType(ServiceStudio.Model.AbstractType elementType);
        ServiceStudio.Model.AnonymousStructure GetAnonymousStructure(System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Triplet<string, ServiceStudio.Model.AbstractType, ServiceStudio.Model.PreviousValue>> fields);
        ServiceStudio.Model.AbstractType GetBasicTypeForUnderlyingType(BridaNia.RuntimeCommon.TypeKind underlyingType);
    }
}
