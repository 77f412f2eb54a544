/*
 * Properties list callbacks: the view pulls properties info, resize info and predefined values per
 * property, and reports value changes, picks, action clicks, external editor clicks and double
 * clicks by property id, plus column width changes.
 */
namespace ServiceStudio.View
{
    /// <summary>
    /// Lists the same first four members as PropertySource in the same order, so their numeric
    /// values match, Inline 0 through Hidden 3.
    /// </summary>
    public enum PropertySourceLegacy
    {
        Inline,
        Inherited,
        Class,
        Hidden
    }

    // Handlers ------------------------------------------------------------------------------------

    public delegate PredefinedValue[] PropertiesListViewPredefinedValuesRequestedEventHandler(string propertyId);

    public delegate void PropertiesListViewPredefinedValuesShownEventHandler(string propertyId);

    public delegate PropertiesResizeInfo PropertiesListViewGetPropertiesResizeInfoEventHandler();

    public delegate ViewPropertiesInfo PropertiesListViewGetPropertiesInfoEventHandler();

    /// <summary>
    /// Same return type as the getter above; the two are separate events.
    /// </summary>
    public delegate ViewPropertiesInfo PropertiesListViewGetCleanPropertiesInfoEventHandler();

    public delegate void PropertiesListViewPropertyValueChangedEventHandler(string propertyId, string value, bool isPending);

    public delegate void PropertiesListViewPredefinedValuePickedEventHandler(string propertyId, PredefinedValue value, double position);

    public delegate void PropertiesListViewPropertyActionClickedEventHandler(string propertyId);

    public delegate void PropertiesListViewExternalEditorClickedEventHandler(string propertyId);

    public delegate void PropertiesListViewPropertiesWidthsChangedEventHandler(PropertiesWidths widths);

    public delegate void PropertiesListViewDoubleClickedEventHandler(string propertyId);
}
