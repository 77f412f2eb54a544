/*
 * Callbacks for a JavaScript editor's layout: the view pulls its dimensions from a handler and
 * reports widths and heights as separate changes.
 */
namespace ServiceStudio.View
{
    // Handlers ------------------------------------------------------------------------------------

    public delegate JSEditorDimensions JSEditorViewGetDimensionsEventHandler();

    public delegate void JSEditorViewWidthsChangedEventHandler(JSEditorWidths widths);

    public delegate void JSEditorViewHeightsChangedEventHandler(JSEditorHeights heights);
}
