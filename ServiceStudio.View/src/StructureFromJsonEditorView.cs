/*
 * JSON-to-structure dialog: submit passes the structure name and raw JSON text; cancel passes
 * nothing.
 */
namespace ServiceStudio.View
{
    // Handlers ------------------------------------------------------------------------------------

    public delegate void StructureFromJsonEditorViewCancelClickedEventHandler();

    public delegate void StructureFromJsonEditorViewStructureSubmittedEventHandler(string structureName, string jsonText);
}
