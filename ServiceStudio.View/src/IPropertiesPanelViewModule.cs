/*
 * Declares the properties panel module. Its events fetch objects info and background state and
 * report companion editor, properties list and help activity. The host sets help visibility and
 * the shortcut text, refreshes objects info, loads a companion view by name, picks the active
 * inner panel and reaches the nested properties list.
 */
namespace ServiceStudio.View;

public interface IPropertiesPanelViewModule
{
    IPropertiesPanelView View { get; }

    event PropertiesPanelViewGetObjectsInfoEventHandler GetObjectsInfo;
    event PropertiesPanelViewIsBackgroundFilledInEventHandler IsBackgroundFilledIn;
    event PropertiesPanelViewCompanionEditorActivatedEventHandler CompanionEditorActivated;
    event PropertiesPanelViewPropertiesListActivatedEventHandler PropertiesListActivated;
    event PropertiesPanelViewHelpRequestedEventHandler HelpRequested;

    bool IsHelpVisible { get; set; }

    string HelpKeyboardShortcut { get; set; }

    void RefreshObjectsInfo();

    void LoadCompanionView(string companionViewName);

    void SetActiveInnerPanel(InnerPanel panel);

    IPropertiesListViewModule PropertiesList { get; }
}
