/*
 * Describes a styles editor's state. CSSProperty is one declaration with its selectors, stylesheet
 * key, index, order, source and specificity. The editor keeps all style properties and the defined
 * ones as two separate arrays. It also holds the style classes, flags for which panels show, and
 * whether editing is blocked, with a reason. Suggestion lists cover colors, existing classes,
 * frequent styles, widths and left margins.
 */
namespace ServiceStudio.View
{
    public struct CSSProperty
    {
        public string name { get; set; }
        public string value {get; set; }
        public string[] selectors { get; set; }
        public string styleSheetKey { get; set; }
        public double index { get; set; }
        public double order { get; set; }
        public PropertySource source { get; set; }
        public string specificity { get; set; }
    }

    public struct StylesEditorInfo
    {
        public CSSProperty[] allStyleProperties { get; set; }
        public CSSProperty[] definedStyleProperties { get; set; }
        public string[] styleClasses { get; set; }
        public bool styleClassesIsExpression { get; set; }
        public bool showStyleClassesInput { get; set; }
        public bool showStyleOverview { get; set; }
        public bool showStylesInspector { get; set; }
        public bool isReadOnly { get; set; }
        public string readOnlyReason { get; set; }
        public string[] suggestedColors { get; set; }
        /// <summary>
        /// A single struct, not an array, so it is never null; when unset, its name and value are
        /// null.
        /// </summary>
        public CSSProperty alignmentTargetProperty { get; set; }
        public string[] existingClasses { get; set; }
        public string[] mostFrequentStyles { get; set; }
        public double selectionGeneration { get; set; }
        public string[] widthSuggestions { get; set; }
        public string[] marginLeftSuggestions { get; set; }
        public bool hasWritableTheme { get; set; }
        public bool stylesSuggestionsFeatureEnabled { get; set; }
    }
}
