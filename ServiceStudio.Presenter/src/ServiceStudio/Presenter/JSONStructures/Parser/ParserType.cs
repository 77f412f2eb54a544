namespace ServiceStudio.Presenter.JSONStructures.Parser
{
    /// <summary>
    /// This enum contains all the possible types supported when parsing Json and XML structures.
    /// Step: The control of a wizard that is taking care of the structures.
    /// </summary>
    public enum ParserType
    {
        /// <summary>
        /// Used when a structure type is unknow.
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// Used when a structure type is text.
        /// </summary>
        Text = 1,
        /// <summary>
        /// Used when a structure type is integer.
        /// </summary>
        Integer = 2,
        /// <summary>
        /// Used when a structure type is a long integer.
        /// </summary>
        LongInteger = 3,
        /// <summary>
        /// Used when a structure type is a decimal.
        /// </summary>
        Decimal = 4,
        /// <summary>
        /// Used when a structure type is a boolean.
        /// </summary>
        Boolean = 5,
        /// <summary>
        /// Used when a structure type is a date time.
        /// </summary>
        DateTime = 6,
        /// <summary>
        /// Used when a structure type is a date.
        /// </summary>
        Date = 7,
        /// <summary>
        /// Used when a structure type is a time.
        /// </summary>
        Time = 8,
        /// <summary>
        /// Used when a structure type is a binary data.
        /// </summary>
        BinaryData = 9,
        /// <summary>
        /// Used when a structure type is a object.
        /// </summary>
        Object = 10,
        /// <summary>
        /// Used when a structure type is an array.
        /// </summary>
        Array = 11,
        // chosen: the tree holds no value for this
        Undefined = 12
    }
}
