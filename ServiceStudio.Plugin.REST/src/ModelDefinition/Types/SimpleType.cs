namespace ServiceStudio.Plugin.REST.ModelDefinition.Types
{
    /// <summary>
    /// Represents the simple bridania types
    /// </summary>
    public enum SimpleType : int
    {
        /// <summary>
        /// Order here differs from ParserType, so map by name rather than casting numbers.
        /// </summary>
        Text,
        Integer,
        Decimal,
        LongInteger,
        Boolean,
        DateTime,
        BinaryData,
        Date,
        Time
    }
}
