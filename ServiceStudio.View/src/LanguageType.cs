namespace ServiceStudio.View
{
    /// <summary>
    /// Represents the type of language a file uses.
    /// </summary>
    public enum LanguageType
    {
        /// <summary>
        /// Member order differs from LanguageInputMode, so convert between them by name, never by
        /// numeric value.
        /// </summary>
        None,
        JavaScript,
        CustomJavaScript,
        JSON,
        CSS,
        BridaNiaExpression,
        BridaNiaSQLExpression,
        CustomJSON,
        // chosen: the tree holds no value for this
        AdvancedSQLLanguageType,
        BridaNiaLanguage,
        CSharp,
        Default,
        Expression,
        HTML,
        InlineHTML,
        Java,
        MarkDown,
        Markdown,
        MobileActionsLanguageType,
        PlainText,
        SQL,
        Spreadsheet
    }
}
