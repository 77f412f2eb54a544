/*
 * Tab callbacks for a language editor: the view pulls its tabs and reports the newly selected tab
 * by its id.
 */
namespace ServiceStudio.View
{
    // Handlers ------------------------------------------------------------------------------------

    public delegate TabInfo[] LanguageEditorViewGetTabsEventHandler();

    public delegate void LanguageEditorViewTabChangedEventHandler(string newTabId);
}
