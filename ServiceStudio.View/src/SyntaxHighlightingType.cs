namespace ServiceStudio.View
{
    public enum SyntaxHighlightingType
    {
        /// <summary>
        /// Includes XML and CSharp, which LanguageType does not list.
        /// </summary>
        None,
        BridaNiaExpression,
        BridaNiaSQLExpression,
        JavaScript,
        JavaScriptNode,
        CSS,
        XML,
        InteractionScript,
        CSharp,
        // chosen: the tree holds no value for this
        DateTimeMask,
        Expression,
        HTML,
        NumberMask,
        Query,
        Text
    }
}
