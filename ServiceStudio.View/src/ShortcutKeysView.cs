/*
 * Shortcut list callbacks: the view pulls groups, reports filter text with a flag named
 * keySearched, and reports closing.
 */
namespace ServiceStudio.View
{
    // Handlers ------------------------------------------------------------------------------------

    public delegate ShortcutsGroup[] ShortcutKeysViewGetGroupsEventHandler();

    public delegate void ShortcutKeysViewFilterAppliedEventHandler(bool keySearched, string text);

    public delegate void ShortcutKeysViewCloseEventHandler();
}
