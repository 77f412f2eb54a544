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
        InputParameterReference,
        // Used by ServiceStudio.Framework (PluginExtensions, CustomWidget, CustomProperty); added at the end so that the numbers above keep their values.
        AudioFile,
        Binded,
        Double,
        Entity,
        Enumeration,
        File,
        Html,
        Icon,
        Identifier,
        Image,
        Json,
        Open,
        Record,
        RecordList,
        Text,
        TextHeading,
        VideoFile,
        Web,
        Widget,
        Parameter,
        GeneralType,
        Media,
        // chosen: the tree holds no value for this
        StyleType
    }
}
