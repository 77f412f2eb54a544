namespace ServiceStudio.View
{
    /// <summary>
    /// Kind of values that a given property can have.
    /// </summary>
    public enum PropertyValueKind
    {
        /// <summary>
        /// Enumeration or text.
        /// </summary>
        Text,

        /// <summary>
        /// Numeric.
        /// </summary>
        Number,

        /// <summary>
        /// Boolean.
        /// </summary>
        Boolean,

        /// <summary>
        /// Date or time.
        /// </summary>
        DateTime,

        /// <summary>
        /// Variable.
        /// </summary>
        Variable,

        /// <summary>
        /// Lambda expression.
        /// </summary>
        Lambda,

        /// <summary>
        /// One image.
        /// </summary>
        Image,

        /// <summary>
        /// List of values.
        /// </summary>
        List,

        /// <summary>
        /// An object of some type.
        /// </summary>
        Object,

        /// <summary>
        /// Block placeholder.
        /// </summary>
        BlockPlaceholder,

        /// <summary>
        /// Interaction script.
        /// </summary>
        Script,
        // chosen: the tree holds no value for this
        Binary,
        Enumeration,
        FilePath,
        GuidValue,
        NameReference,
        PlaceholderName,
        ScreenTemplateContent,
        WidgetExpression
    }
}
