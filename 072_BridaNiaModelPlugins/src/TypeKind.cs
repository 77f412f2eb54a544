namespace BridaNia.Model.Plugins
{
    /// <summary>
    /// Runtime value types; None is the default value.
    /// </summary>
    public enum TypeKind
    {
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
        Element,
        List,
        // The names the integration plugins use for the same kinds.
        Phone = PhoneNumber,
        Number = Decimal,
        Entity = List + 1,
        User,
        Record
    }
}
