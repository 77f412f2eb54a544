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
        Record,
        // Used by ServiceStudio.Framework and missing here; numbers past those in use.
        Structure = 22,
        ListRecord = 23,
        IntegerIdentifier = 24,
        LongIntegerIdentifier = 25,
        TextIdentifier = 26,
        StaticRecord = 27,
        WebReference = 28,
        NullType = 29,
        Password = 30,
        Void = 31,
        Html = 32,
        Web = 33,
        Json = 34,
        Identifier = 35,
        Double = 36,
        Open = 37,
        Undefined = 38,
        NullBinaryData = 39,
        Binary = 40,
        EmailAddress = 41,
        NullImage = 42,
        Image = 43,
        Timer = 44,
        // Used by the Widgets plugin (ServiceStudio.Plugin.Widgets). // chosen: the tree holds no value for this
        Geography = 45,
        GeographyCollection = 46,
        GeographyPoint = 47,
        // Used by the NRWidgets plugin (ServiceStudio.Plugin.NRWidgets). // chosen: the tree holds no value for this
        Dictionary = 48,
    }
}
