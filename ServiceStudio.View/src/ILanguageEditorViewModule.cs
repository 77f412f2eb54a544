/*
 * Offers the language editor view, tab events, and a call to select a tab by id.
 */
namespace ServiceStudio.View;

public interface ILanguageEditorViewModule
{
    ILanguageEditorView View { get; }

    event LanguageEditorViewGetTabsEventHandler GetTabs;
    event LanguageEditorViewTabChangedEventHandler TabChanged;

    void SetSelectedTab(string tabId);
}
