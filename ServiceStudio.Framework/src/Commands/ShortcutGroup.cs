namespace ServiceStudio.Commands
{
    /// <summary>
    /// Groups shortcuts for display. None means no group.
    /// </summary>
    public enum ShortcutGroup
    {
        None,
        General,
        BasicShortcuts,
        Navigation,
        Search,
        ScreenEditor,
        FlowEditor,
        Debug,
        // chosen: the tree holds no value for this (the groups below are named by the presenter's commands)
        Edit,
        Studio,
        File,
        Common,
        SearchAndNavigation,
        Run,
        Neutral,
        Help,
        FORMULA_EDITOR,
        ExpressionElement,
        ElementActions,
        EDITOR,
        // chosen: the tree holds no value for this
        IdeExplorerTree,
        ModuleTree,
        OtherKeys,
        SurfaceBehaviors,
        UI,
        Undefined
    }
}
