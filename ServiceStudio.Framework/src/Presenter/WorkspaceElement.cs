/*
 * Names workspace elements such as panes, pages, tabs, menus and toolbar items. Most values join
 * an area and an element inside it with an underscore.
 */
namespace ServiceStudio.Presenter {
    public enum WorkspaceElement {
        BottomPane_TrueChange,
        StatusBar_Server,
        ServerPage_NewApplication,
        ApplicationDetailsPage_CreateModule,
        ApplicationDetailsPage_NavigateBack,
        ApplicationDetailsPage_HomeModule,
        BridaNia_Tab,
        Server_Tab,
        FlowEditor_NodeSuggestions,
        Help_Menu,
        OpenInBrowser,
        Module_RightPane,
        Module_EditorWrapper,
        GuidedAssistance_ToolbarItem
    }
}
