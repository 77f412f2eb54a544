namespace BridaNia.Model.Plugins
{
    /// <summary>
    /// Design-time property value types; AbstractProperty.UnderlyingType reports one of these.
    /// </summary>
    public enum PropertyType
    {
        Boolean,
        Integer,
        LongInteger,
        String,
        Time,
        Date,
        DateTime,
        Decimal,
        Currency,
        Email,
        PhoneNumber,
        LegacyStyle,
        Style,
        Enum,
        Variable,
        SourceRecord,
        SourceRecordList,
        ObjectReference,
        Expression,
        WidgetReference,
        TypeReference,
        BuiltInProperty,
        ImageReference,
        BinaryData,
        LambdaExpression,
        EntityIdentifier,
        EntityTextIdentifier,
        EntityLongIdentifier,
        Any,
        InputParameterReference
    }
}
