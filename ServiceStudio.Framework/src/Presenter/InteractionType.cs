using System;

namespace ServiceStudio.Presenter {

    /// <summary>
    /// Bit flags: each value is one bit of a 64-bit long so menus can be combined with OR.
    /// </summary>
    [Flags]
    public enum InteractionType : long {
        /// <summary>
        /// Single bits run from 1L &lt;&lt; 0 to 1L &lt;&lt; 60; a new one takes the next free bit
        /// and All must grow with it.
        /// </summary>
        None = 0L,
        /// <summary>
        /// A surface with no plugin entry point (see PluginExtensions.AsPluginInteractionType); zero, like None.
        /// </summary>
        Other = None,
        ESpaceTreeContextMenu = 1L << 0,
        QueryTreeContextMenu = 1L << 1,
        FlowEditorContextMenu = 1L << 2,
        UIEditorContextMenu = 1L << 3,
        ServerMenu = 1L << 4,
        ModuleMenu = 1L << 5,
        ViewMenu = 1L << 6,
        EditMenu = 1L << 7,
        DebuggerMenu = 1L << 8,
        HelpMenu = 1L << 9,
        DebugMenu = 1L << 10,
        MainToolBar = 1L << 11,
        ServerToolBar = 1L << 12,
        LearnToolBar = 1L << 13,
        UIEditorToolBar = 1L << 14,
        DebuggerToolBar = 1L << 15,
        RecordEditorContextMenu = 1L << 16,
        BreakpointListContextMenu = 1L << 17,
        ThreadTreeContextMenu = 1L << 18,
        VariableContainersTreeContextMenu = 1L << 19,
        TextEditorContextMenu = 1L << 20,
        VerifyMessageContextMenu = 1L << 21,
        VerifyMessageSuggestions = 1L << 22,
        MergeEditorToolBar = 1L << 23,
        ESpaceTreeButton = 1L << 24,
        ExpressionEditorScopeTreeContextMenu = 1L << 25,
        QueryTestOutputsDataGridContextMenu = 1L << 26,
        ReferenceTreeContextMenu = 1L << 27,
        ReferenceListContextMenu = 1L << 28,
        PropertySuggestions = 1L << 29,
        EntityEditorAttributesToolBar = 1L << 30,
        EntityEditorIndicesToolBar = 1L << 31,
        EntityEditorPredefinedRecordsToolBar = 1L << 32,
        ReferenceTreeButton = 1L << 33,
        ReferenceListButton = 1L << 34,
        ServerMessagesPaneButton = 1L << 35,
        ServerMessagesPaneContextMenu = 1L << 36,
        StandaloneEditorButton = 1L << 37,
        TableEditorElement = 1L << 38,
        AddRemoveReferencesButton = 1L << 39,
        AddRemoveReferencesToolBar = 1L << 40,
        ServerMessages = 1L << 41,
        FindResultsPaneButton = 1L << 42,
        BrowserToolBar = 1L << 43,
        DataAssertExpectedRecordsToolBar = 1L << 44,
        WindowContextMenu = 1L << 45,
        ESpaceTreeTabSelector = 1L << 46,
        BreadcrumbToolBar = 1L << 47,
        CommitMessageContextMenu = 1L << 48,
        CommitMessageSuggestions = 1L << 49,
        DevelopersListContentMenu = 1L << 50,
        ActivityToolBar = 1L << 51,
        DataSetEditorContextMenu = 1L << 52,
        ModuleTabContextMenu = 1L << 53,
        StructureEditorAttributesToolBar = 1L << 54,
        FindUsagesInAllESpacesContextMenu = 1L << 55,
        EnableElementsMenuItems = 1L << 56,
        DataSetEditorToolbar = 1L << 57,
        SupportMenu = 1L << 58,
        SingleClick = 1L << 59,

        /// <summary>
        /// Composite masks; each is the OR of the bits it names.
        /// </summary>
        AllAbstractObjectTreesContextMenus = ESpaceTreeContextMenu | QueryTreeContextMenu,
        AllEditorContextMenus = AllAbstractObjectTreesContextMenus | FlowEditorContextMenu | UIEditorContextMenu | DataSetEditorContextMenu,
        CommonMainMenus = EditMenu | HelpMenu | DebugMenu | ModuleTabContextMenu | SupportMenu,
        ModuleMainMenus = ModuleMenu | ViewMenu | DebuggerMenu,
        AllMainMenus = ServerMenu | ModuleMainMenus | CommonMainMenus,
        AllMainToolBars = MainToolBar | ServerToolBar | LearnToolBar,
        AllDebuggerContextMenus = BreakpointListContextMenu | ThreadTreeContextMenu | VariableContainersTreeContextMenu,
        EnableElementsContextMenu = EditMenu | EnableElementsMenuItems,
        DummyInteractionItems = ServerMessagesPaneButton | StandaloneEditorButton | TableEditorElement | AddRemoveReferencesButton | ServerMessages | FindResultsPaneButton,
        /// <summary>
        /// Sets bits 0 to 60, that is every single value; with a new bit 61 this would miss it.
        /// </summary>
        All = (1L << 61) - 1,
        /// <summary>
        /// Surfaces that appear inside modal dialogs.
        /// </summary>
        NestedInModalDialog = MergeEditorToolBar | ReferenceTreeContextMenu | ReferenceListContextMenu | ReferenceTreeButton | ReferenceListButton | AddRemoveReferencesToolBar,
        /// <summary>
        /// Every context menu (a command tagged with it shows in whichever context menu its target appears).
        /// </summary>
        ContextMenu = ESpaceTreeContextMenu | QueryTreeContextMenu | FlowEditorContextMenu | UIEditorContextMenu | RecordEditorContextMenu
            | BreakpointListContextMenu | ThreadTreeContextMenu | VariableContainersTreeContextMenu | TextEditorContextMenu | VerifyMessageContextMenu
            | ExpressionEditorScopeTreeContextMenu | QueryTestOutputsDataGridContextMenu | ReferenceTreeContextMenu | ReferenceListContextMenu
            | ServerMessagesPaneContextMenu | WindowContextMenu | CommitMessageContextMenu | DevelopersListContentMenu | DataSetEditorContextMenu
            | ModuleTabContextMenu | FindUsagesInAllESpacesContextMenu,
        /// <summary>
        /// Every menu: the main menus and the context menus.
        /// </summary>
        Menu = AllMainMenus | ContextMenu,
        /// <summary>
        /// Every toolbar.
        /// </summary>
        Toolbar = MainToolBar | ServerToolBar | LearnToolBar | UIEditorToolBar | DebuggerToolBar | MergeEditorToolBar | EntityEditorAttributesToolBar
            | EntityEditorIndicesToolBar | EntityEditorPredefinedRecordsToolBar | AddRemoveReferencesToolBar | BrowserToolBar | DataAssertExpectedRecordsToolBar
            | BreadcrumbToolBar | ActivityToolBar | StructureEditorAttributesToolBar | DataSetEditorToolbar,
        // chosen: the tree holds no value for this
        /// <summary>
        /// The App top menu of the presenter, a surface of its own: the next free bit.
        /// </summary>
        App = 1L << 60,
        /// <summary>
        /// Surface names the presenter's commands and panes use; each is the OR of the surfaces above that it stands for.
        /// </summary>
        AggregatorWindow = AllMainMenus | AllMainToolBars,
        AttributeItemToolbar = EntityEditorAttributesToolBar | StructureEditorAttributesToolBar,
        Button = ESpaceTreeButton | ReferenceTreeButton | ReferenceListButton | ServerMessagesPaneButton | StandaloneEditorButton | AddRemoveReferencesButton | FindResultsPaneButton,
        ContextMenuEdit = ContextMenu | EditMenu,
        DataSetEditor = DataSetEditorContextMenu | DataSetEditorToolbar,
        Delete = ContextMenu | EditMenu,
        EditString = ContextMenu | EditMenu,
        Global = AllMainMenus | AllMainToolBars,
        OnDiagram = FlowEditorContextMenu | UIEditorContextMenu,
        TopLevelWindow = AllMainMenus | AllMainToolBars,
        VerifyMessages = VerifyMessageContextMenu | VerifyMessageSuggestions,
        WidgetTreeItemContextMenu = UIEditorContextMenu | ESpaceTreeContextMenu,
    }
}
