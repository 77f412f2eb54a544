namespace BridaNia.RuntimeCommon {

    /// <summary>
    /// The kinds of data type of the platform's language: the basic types, the identifier and
    /// reference types of entities, and the compound ones (records, structures, lists).
    /// </summary>
    public enum TypeKind {
        None,
        Text,
        Integer,
        Decimal,
        LongInteger,
        Boolean,
        DateTime,
        EntityReferenceLongInteger,
        EntityReference,
        EntityReferenceText,
        BinaryData,
        PhoneNumber,
        Email,
        Currency,
        Date,
        Time,
        Object,
        List,
        Undefined,
        LongText,
        Binary,
        Record,
        RecordList,
        ListRecord,
        BasicList,
        Structure,
        Entity,
        Identifier,
        EntityIdentifier,
        TextIdentifier,
        IntegerIdentifier,
        LongIntegerIdentifier,
        TextEntityReference,
        LongIntegerReference,
        Enumeration,
        Mixed
    }
}
