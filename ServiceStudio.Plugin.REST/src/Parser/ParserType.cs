namespace ServiceStudio.Plugin.REST.Parser
{
    /// <summary>
    /// Represents the parser simple type values for each type of the Swagger document
    /// </summary>
    public enum ParserType
    {
        /// <summary>
        /// Unknown is 0, so an unset value reads as unrecognised rather than as a real type.
        /// </summary>
        Unknown,
        Text,
        Integer,
        LongInteger,
        Decimal,
        Boolean,
        DateTime,
        Date,
        Time,
        BinaryData,
        /// <summary>
        /// Object and Array have no SimpleType counterpart and become structures or lists.
        /// </summary>
        Object,
        Array
    }
}
