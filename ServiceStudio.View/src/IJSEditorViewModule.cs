/*
 * Declares the JS editor module, with dimension events and a refresh call plus three nested
 * modules for properties, the scope tree and the JS input.
 */
namespace ServiceStudio.View;

public interface IJSEditorViewModule
{
    IJSEditorView View { get; }

    event JSEditorViewGetDimensionsEventHandler GetDimensions;
    event JSEditorViewHeightsChangedEventHandler HeightsChanged;
    event JSEditorViewWidthsChangedEventHandler WidthsChanged;

    void RefreshDimensions();

    IPropertiesPanelViewModule PropertiesPanel { get; }

    ITreeViewModule JsScopeTree { get; }

    ILanguageInputViewModule JsInput { get; }
}
