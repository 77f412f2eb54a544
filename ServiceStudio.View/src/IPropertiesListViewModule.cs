/*
 * Declares the properties list module. Events let the view fetch property, resize and clean
 * property info. Other events report external editor and action clicks, double-clicks, the
 * request, display and pick of predefined values, value changes and width changes. The host pushes
 * updates with RefreshProperties for one id and value or with RefreshView for the view. It can
 * also clear the list, refresh scroll, selection and text selection, focus the selected property,
 * or bring a property into view by id.
 */
namespace ServiceStudio.View;

public interface IPropertiesListViewModule
{
    IPropertiesListView View { get; }

    event PropertiesListViewGetPropertiesInfoEventHandler GetPropertiesInfo;
    event PropertiesListViewGetPropertiesResizeInfoEventHandler GetPropertiesResizeInfo;
    event PropertiesListViewGetCleanPropertiesInfoEventHandler GetCleanPropertiesInfo;
    event PropertiesListViewExternalEditorClickedEventHandler ExternalEditorClicked;
    event PropertiesListViewPropertyActionClickedEventHandler PropertyActionClicked;
    event PropertiesListViewDoubleClickedEventHandler DoubleClicked;
    event PropertiesListViewPredefinedValuesRequestedEventHandler PredefinedValuesRequested;
    event PropertiesListViewPredefinedValuesShownEventHandler PredefinedValuesShown;
    event PropertiesListViewPredefinedValuePickedEventHandler PredefinedValuePicked;
    event PropertiesListViewPropertyValueChangedEventHandler PropertyValueChanged;
    event PropertiesListViewPropertiesWidthsChangedEventHandler PropertiesWidthsChanged;

    void RefreshProperties(string propertyId, string value);

    void RefreshView();

    void Clear();

    void RefreshScrollPosition();

    void RefreshSelectedProperty();

    void RefreshTextSelection();

    void FocusSelectedProperty();

    void EnsurePropertyIsVisible(string propertyId);
}
