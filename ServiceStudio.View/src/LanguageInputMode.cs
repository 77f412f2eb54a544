namespace ServiceStudio.View
{
    /// <summary>
    /// Represents a language input view mode.
    /// </summary>
    public enum LanguageInputMode
    {
        /// <summary>
        /// Distinct from LanguageType; the two enums list different members and must not be cast
        /// into each other.
        /// </summary>
        None,
        CSS,
        JavaScript,
        JSON,
        CustomJavascript,
        // chosen: the tree holds no value for this
        CSharp,
        Expression,
        HTML,
        Java,
        MarkDown,
        PlainText,
        SQL,
        Text
    }
}
