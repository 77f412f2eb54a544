/*
 * Named float constants that identify command groups, numbered 1 through 146, each exactly one
 * above the previous, so each name maps to a distinct group. Because they are const, their values
 * are copied into each caller when it is built, and a changed value reaches callers only once they
 * are rebuilt. Whole numbers this small are exact in float, so equality tests against them behave
 * as they would with integers.
 */
namespace ServiceStudio.Presenter;

/// <summary>
/// Only constants live here; the class is static, so it cannot be instantiated or inherited.
/// </summary>
public static class CommandsGroups
{
    /// <summary>
    /// Navigation holds the lowest value, 1.
    /// </summary>
    public const float Navigation = 1f;
    /// <summary>
    /// File1 to File5 take 2 to 6; inserting a new group after File5 without renumbering would
    /// collide with DoubleClickAndTesting at 7.
    /// </summary>
    public const float File1 = 2f;
    public const float File2 = 3f;
    public const float File3 = 4f;
    public const float File4 = 5f;
    public const float File5 = 6f;
    public const float DoubleClickAndTesting = 7f;
    public const float Processes = 8f;
    public const float ExposeAction = 9f;
    public const float NRDataSources = 10f;
    public const float NREmailScaffolding = 11f;
    public const float ClientEntitiesInEntitiesFolder = 12f;
    public const float ViewEntityData = 13f;
    public const float EditEntity = 14f;
    public const float EditStructure = 15f;
    public const float Scaffolding = 16f;
    public const float NRScreenAndWebBlockActions = 17f;
    /// <summary>
    /// Tests and Tests2 sit next to each other at 18 and 19, while DataAssertEditor and
    /// DataAssertEditor2 follow a few lines later at 22 and 23.
    /// </summary>
    public const float Tests = 18f;
    public const float Tests2 = 19f;
    public const float Refresh = 20f;
    public const float EntityEditor = 21f;
    public const float DataAssertEditor = 22f;
    public const float DataAssertEditor2 = 23f;
    /// <summary>
    /// Undo at 24 is a different group from UndoInTextEditors at 53 and ToolBarUndo at 57.
    /// </summary>
    public const float Undo = 24f;
    public const float Modify = 25f;
    public const float Image = 26f;
    public const float LocalizedImage = 27f;
    public const float Resource = 28f;
    public const float OpenInBrowser = 29f;
    public const float EntityDiagramDatabase = 30f;
    public const float EntityDiagramLocalStorage = 31f;
    public const float EntityDiagram = 32f;
    public const float ScreenMisc = 33f;
    public const float CrudWrappers = 34f;
    public const float FindUsages = 35f;
    public const float RefreshReferences = 36f;
    public const float ContextMenuImportExport = 37f;
    /// <summary>
    /// The UIEditorContextMenu names are split: _Misc and _Link are 38 and 39, but
    /// UIEditorContextMenu itself is 45.
    /// </summary>
    public const float UIEditorContextMenu_Misc = 38f;
    public const float UIEditorContextMenu_Link = 39f;
    /// <summary>
    /// The four DataSetEditorContextMenu groups run from 40 to 43, with the two filter groups
    /// between Attribute1 and Attribute2.
    /// </summary>
    public const float DataSetEditorContextMenu_Attribute1 = 40f;
    public const float DataSetEditorContextMenu_Attribute_ArbitraryFilter = 41f;
    public const float DataSetEditorContextMenu_Attribute_EnumerateFilter = 42f;
    public const float DataSetEditorContextMenu_Attribute2 = 43f;
    public const float Order = 44f;
    public const float UIEditorContextMenu = 45f;
    /// <summary>
    /// The five UIEditorToolBar groups form an unbroken run from 46 to 50.
    /// </summary>
    public const float UIEditorToolBar_View = 46f;
    public const float UIEditorToolBar_Formatting = 47f;
    public const float UIEditorToolBar_Alignment = 48f;
    public const float UIEditorToolBar_TableOperations = 49f;
    public const float UIEditorToolBar_SplitOperations = 50f;
    public const float TestOutput = 51f;
    public const float ImportImage_BootrastrapFromExcel = 52f;
    public const float UndoInTextEditors = 53f;
    public const float Commenting = 54f;
    public const float TextEditorNonEditingCommands = 55f;
    public const float Icons = 56f;
    public const float ToolBarUndo = 57f;
    public const float Branching = 58f;
    /// <summary>
    /// HelpMenu through HelpMenu5 take 59 to 63.
    /// </summary>
    public const float HelpMenu = 59f;
    public const float HelpMenu2 = 60f;
    public const float HelpMenu3 = 61f;
    public const float HelpMenu4 = 62f;
    public const float HelpMenu5 = 63f;
    public const float ToolbarSmartGuidance = 64f;
    /// <summary>
    /// Only numbered ServerInteraction groups exist here, 65 and 66.
    /// </summary>
    public const float ServerInteraction2 = 65f;
    public const float ServerInteraction3 = 66f;
    public const float FileCloneAndMerge = 67f;
    /// <summary>
    /// ImportExport to ImportExport4 run from 68 to 71, separate from ContextMenuImportExport at
    /// 37.
    /// </summary>
    public const float ImportExport = 68f;
    public const float ImportExport2 = 69f;
    public const float ImportExport3 = 70f;
    public const float ImportExport4 = 71f;
    public const float SupportModeCommands = 72f;
    public const float Close = 73f;
    public const float Recorder = 74f;
    public const float ZoomOperations = 75f;
    public const float ZoomValues = 76f;
    public const float View = 77f;
    public const float ViewTabs = 78f;
    public const float SynchronizeESpaceTree = 79f;
    /// <summary>
    /// Debugger groups span 80 to 84, with Debugger_Contextual at 83 sitting between Group3 and
    /// Group4.
    /// </summary>
    public const float Debugger_Group1 = 80f;
    public const float Debugger_Group2 = 81f;
    public const float Debugger_Group3 = 82f;
    public const float Debugger_Contextual = 83f;
    public const float Debugger_Group4 = 84f;
    public const float DesignMode_Contextual = 85f;
    public const float VerifyMessages = 86f;
    public const float VerifyMessages2 = 87f;
    /// <summary>
    /// VerifyMessages, VerifyMessages2 and Messages are 86, 87 and 88.
    /// </summary>
    public const float Messages = 88f;
    public const float DiffReportExtra = 89f;
    public const float AddRemoveReferences = 90f;
    public const float Properties = 91f;
    public const float ActivityPaneToolBar = 92f;
    public const float ActivityPaneToolBar2 = 93f;
    public const float DevelopersList = 94f;
    public const float NodeCommands = 95f;
    public const float Edit = 96f;
    public const float OperationsVertical = 97f;
    public const float OperationsHorizontal = 98f;
    public const float OperationsDistribute = 99f;
    public const float Find = 100f;
    public const float Preferences = 101f;
    public const float Advanced = 102f;
    public const float CreateEntityDiagramFromMultipleEntities = 103f;
    public const float EntityDiagramToImage = 104f;
    public const float Beta = 105f;
    public const float Documentation = 106f;
    public const float GuidedAssistance = 107f;
    public const float GuidanceForNoSelectionTarget = 108f;
    /// <summary>
    /// From here to the end, Debug-prefixed groups fill 109 to 146, broken only by the three Toggle
    /// groups and Settings at 132 to 135.
    /// </summary>
    public const float DebugAdd = 109f;
    public const float DebugGeneral = 110f;
    public const float DebugTree2 = 111f;
    public const float DebugExpressions = 112f;
    public const float DebugEditData = 113f;
    public const float DebugLoadSave = 114f;
    public const float DebugShowAIPredictions = 115f;
    public const float DebugShow1 = 116f;
    public const float DebugShow2 = 117f;
    public const float DebugShow3 = 118f;
    public const float DebugShow4 = 119f;
    /// <summary>
    /// DebugDo1 to DebugDo6 are 120 to 125.
    /// </summary>
    public const float DebugDo1 = 120f;
    public const float DebugDo2 = 121f;
    public const float DebugDo3 = 122f;
    public const float DebugDo4 = 123f;
    public const float DebugDo5 = 124f;
    public const float DebugDo6 = 125f;
    public const float DebugMisc = 126f;
    public const float DebugFindAllChildrenOfType = 127f;
    public const float DebugDataSet = 128f;
    public const float DebugConcurrency = 129f;
    public const float DebugEspaces = 130f;
    public const float DebugServer = 131f;
    public const float ToggleSettings = 132f;
    public const float ToggleLoggerSettings = 133f;
    public const float ToggleIgnoreServerMessages = 134f;
    public const float Settings = 135f;
    public const float DebugMerge = 136f;
    public const float DebugContentEditor = 137f;
    public const float DebugClipboard = 138f;
    public const float DebugWebViews = 139f;
    public const float DebugConcurrency2 = 140f;
    /// <summary>
    /// DebugMisc2 to DebugMisc7 run from 141 to 146, apart from DebugMisc at 126.
    /// </summary>
    public const float DebugMisc2 = 141f;
    public const float DebugMisc3 = 142f;
    public const float DebugMisc4 = 143f;
    public const float DebugMisc5 = 144f;
    public const float DebugMisc6 = 145f;
    /// <summary>
    /// DebugMisc7 holds the highest value, 146, so a group appended after it would take 147 to keep
    /// the sequence.
    /// </summary>
    public const float DebugMisc7 = 146f;
}
