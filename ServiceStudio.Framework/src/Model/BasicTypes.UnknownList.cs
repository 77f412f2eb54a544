using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model;

public static partial class BasicTypes
{
    public sealed partial class UnknownList : AbstractURLSerializableType, IRecordListType, ISignatureVisibleReferenceElement
    {
    }
}
