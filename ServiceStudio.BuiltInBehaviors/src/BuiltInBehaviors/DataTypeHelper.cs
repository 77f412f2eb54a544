/*
 * Classifies model types by their runtime type kind: a record counts as anonymous only when it is
 * not a named record, and lists are recognised by their underlying kind. The combined check reuses
 * the two narrower ones.
 */
using ServiceStudio.Model;

namespace ServiceStudio.BuiltInBehaviors
{
    public static class DataTypeHelper
    {
        public static bool IsAnonymousRecord(AbstractType type)
        {
            // A null type gives false. A type of Record kind that is an AbstractNamedRecord is
            // excluded.
            return type != null
                   && type.UnderlyingType == BridaNia.RuntimeCommon.TypeKind.Record
                   && !(type is AbstractNamedRecord);
        }

        public static bool IsList(AbstractType type)
        {
            // Both plain lists and record lists (lists with length) count as lists.
            return type != null && (type.UnderlyingType == BridaNia.RuntimeCommon.TypeKind.List || type.UnderlyingType == BridaNia.RuntimeCommon.TypeKind.RecordList);
        }

        public static bool IsAnonymousRecordList(AbstractType type)
        {
            // Only the List kind passes here, not RecordList. So a RecordList of anonymous records
            // returns false, even though IsList accepts it.
            return type is ListType listType
                   && listType.UnderlyingType == BridaNia.RuntimeCommon.TypeKind.List
                   && IsAnonymousRecord(listType.ElementType);
        }

        public static bool IsAnonymousRecordOrAnonymousRecordList(AbstractType type)
        {
            return IsAnonymousRecord(type) || IsAnonymousRecordList(type);
        }
 
    }
}
