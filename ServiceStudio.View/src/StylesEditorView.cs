/*
 * Styles editor callbacks: the view pulls styles info and reports alignment, focus, raw style
 * text, class list and per-property changes, plus requests to open a style sheet or promote styles
 * to a class.
 */
namespace ServiceStudio.View
{
    // Handlers ------------------------------------------------------------------------------------

    public delegate void StylesEditorViewAlignmentChangedEventHandler(Alignment align);

    public delegate void StylesEditorViewFocusChangedEventHandler(bool hasFocus);

    public delegate StylesEditorInfo StylesEditorViewGetStylesInfoEventHandler();

    /// <summary>
    /// Reports focus per layout property by name, unlike the editor-wide focus callback above.
    /// </summary>
    public delegate void StylesEditorViewLayoutPropertyFocusChangedEventHandler(string propertyName, bool focused);

    public delegate void StylesEditorViewOpenStyleSheetEventHandler(string className);

    /// <summary>
    /// Opens a style sheet by key at a rule index that arrives as a double.
    /// </summary>
    public delegate void StylesEditorViewOpenStyleSheetForRuleEventHandler(string styleSheetKey, double ruleIndex);

    public delegate void StylesEditorViewPromoteToClassEventHandler(string context);

    public delegate void StylesEditorViewRawStylesChangedEventHandler(string styles);

    public delegate void StylesEditorViewStyleClassesChangedEventHandler(string[] styleClasses);

    public delegate void StylesEditorViewStylesChangedEventHandler(
        string[] changedProperties,
        string[] values,
        string propertyChangedByUser);
}
