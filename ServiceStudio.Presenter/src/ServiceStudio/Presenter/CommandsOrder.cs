/*
 * Builds one shared registry that pairs each command key string with an InteractionItemOrder made
 * from a float main group and an int sub group. Each public field is set by a call to order, which
 * creates the value, stores it in Orders under the key and hands the same value back to the field.
 * So each entry can be reached two ways: by its field name in code, or by its key string through
 * Orders. All of this runs in the static field initializers, top to bottom in declaration order,
 * the first time the class is touched. That is why Orders has to be declared above the first call
 * to order.
 */
using System.Collections.Generic;
namespace ServiceStudio.Presenter
{
    /// <summary>
    /// The class has field initializers and no static constructor, so the runtime runs all of them
    /// together before the first static field is read. A caller reading Orders therefore sees every
    /// key that order registers, never a partly filled table. If any initializer throws, for
    /// example because order gets a null key, the failure surfaces as a TypeInitializationException
    /// at first use, and every later access to the class fails the same way.
    /// </summary>
    public static class CommandsOrder
    {
        /// <summary>
        /// This initializer sits above every order call, so the dictionary already exists when the
        /// first call writes into it. If it were moved below any field that calls order, it would
        /// still be null at that point and type initialization would fail. Keys use the default
        /// string comparer, which is ordinal and case-sensitive: "mainCommands_Save" will not find
        /// "MainCommands_Save". The readonly modifier fixes only the reference, so entries can
        /// still be added, replaced or removed through this public field. Dictionary enumeration
        /// order carries no meaning, so read positions from the stored values instead.
        /// </summary>
        public static readonly Dictionary<string, InteractionItemOrder> Orders = new Dictionary<string, InteractionItemOrder>();
        /// <summary>
        /// Creates one InteractionItemOrder from the two numbers, stores it in Orders under
        /// nameKey, and returns it, so each field initializer both registers and keeps its value.
        /// It writes through the indexer rather than Add, so a key passed twice does not throw. The
        /// later call replaces the earlier entry in Orders, while the earlier field keeps the value
        /// it got, and a lookup by that key then returns only the later one. It never checks
        /// whether another key already holds the same pair of numbers. A null nameKey makes the
        /// indexer throw ArgumentNullException during type initialization.
        /// </summary>
        private static InteractionItemOrder order(string nameKey, float mainGroup, int subGroup)
        {
            // An assignment expression evaluates to the value just assigned, which is why one
            // statement both registers the value and returns it. Because mainGroup is typed float,
            // callers may pass an int literal such as 3; C# converts it implicitly to 3.0f before
            // the call.
            return (Orders[nameKey] = new InteractionItemOrder(mainGroup, subGroup));
        }

        // Main toolbar left icons
        public static readonly InteractionItemOrder GoBack = order("MainCommands_GoBack", 1f, 1);
        /// <summary>
        /// GoBack above is (1, 1) and this entry is (1, 2), so main group 1 holds just these two.
        /// These calls pass 1f, while most calls further down pass plain int literals. The float
        /// that reaches order is the same either way, so 1f and 1 mean exactly the same main group
        /// here.
        /// </summary>
        public static readonly InteractionItemOrder GoForward = order("MainCommands_GoForward", 1f, 2);
        /// <summary>
        /// Its key starts with ToolbarCommands_ rather than the MainCommands_ prefix that most keys
        /// here carry. Anything that filters Orders by prefix has to allow for this key and for
        /// MostRecentlyUsed further down. It is the only entry in main group 2, at (2, 1).
        /// </summary>
        public static readonly InteractionItemOrder NewApplicationModule = order("ToolbarCommands_NewApplicationModule", 2f, 1);

        // Main toolbar right icons
        public static readonly InteractionItemOrder Upload = order("MainCommands_PublishAndGenerate", 3f, 1);
        /// <summary>
        /// From this line on, the main group is passed as the int 3, while Upload just above passes
        /// 3f. Both become 3.0f, so Upload (3, 1) and this entry (3, 2) are in the same main group
        /// and are told apart only by sub group. Upload is stored under
        /// MainCommands_PublishAndGenerate, a key that does not match its field name. A lookup in
        /// Orders built from the field name would miss it.
        /// </summary>
        public static readonly InteractionItemOrder Publish = order("MainCommands_Publish", 3, 2);
        public static readonly InteractionItemOrder PublishOnServerToolBar = order("MainCommands_PublishOnServerToolBar", 3, 3);
        public static readonly InteractionItemOrder PublishWithCommitMessage = order("MainCommands_PublishWithCommitMessage", 3, 4);
        /// <summary>
        /// The field name and the key differ here as well: RunFromModuleMenu is stored under
        /// MainCommands_StartDebuggerToolBar at (3, 5). The StartDebugger field in the Run menu
        /// block uses MainCommands_StartDebugger instead. The two keys are distinct, so neither
        /// overwrites the other and both keep their own entries, (3, 5) and (80, 2).
        /// </summary>
        public static readonly InteractionItemOrder RunFromModuleMenu = order("MainCommands_StartDebuggerToolBar", 3, 5);
        public static readonly InteractionItemOrder GenerateNativeBuild = order("MainCommands_GenerateNativeBuild", 3, 6);
        public static readonly InteractionItemOrder DownloadOtherVersion = order("MainCommands_DownloadOtherVersion", 3, 7);
        public static readonly InteractionItemOrder DownloadOtherVersionFromPTA = order("MainCommands_DownloadOtherVersionFromPTA", 3, 8);
        /// <summary>
        /// Registered as MainCommands_Login at (3, 9). LoginFromServer in main group 6 uses
        /// MainCommands_Login_ex, a different string under the case-sensitive comparer. So both
        /// survive in Orders, one in group 3 and one in group 6.
        /// </summary>
        public static readonly InteractionItemOrder LoginFromESpace = order("MainCommands_Login", 3, 9);
        /// <summary>
        /// This ends main group 3 at sub group 10. A new entry that belongs after it takes (3, 11).
        /// One that has to sit between existing entries needs the later sub groups renumbered by
        /// hand, because order accepts any pair without checking. Since the main group is a float,
        /// a value such as 3.5 can also be passed without touching the int sub groups.
        /// </summary>
        public static readonly InteractionItemOrder InviteTeammates = order("MainCommands_InviteTeammates", 3, 10);

        // Other main toolbar right icons
        public static readonly InteractionItemOrder NewApplication = order("MainCommands_NewApplicationFromServer", 4, 1);
        /// <summary>
        /// Main group 4 takes sub groups 1 to 5 in declaration order. NewApplication above is (4,
        /// 1), this entry is (4, 2) and ServerFileOpen closes the group at (4, 5). Like group 3 it
        /// is written with int literals, so every value reaching order is a whole-number float.
        /// </summary>
        public static readonly InteractionItemOrder NewMobileApplication = order("MainCommands_NewMobileApplicationFromServer", 4, 2);
        public static readonly InteractionItemOrder ServerOpenFromServer = order("MainCommands_ServerOpenFromServer", 4, 3);
        public static readonly InteractionItemOrder DownloadOnToolBar = order("MainCommands_DownloadOnToolBar", 4, 4);
        /// <summary>
        /// Closes main group 4 at sub group 5. The Most Recently Used entry below is registered
        /// under the key MostRecentlyUsed, with no MainCommands_ prefix, as (5, 1), the only entry
        /// in group 5.
        /// </summary>
        public static readonly InteractionItemOrder ServerFileOpen = order("MainCommands_ServerFileOpen", 4, 5);

        // Most Recently Used (MRU)
        public static readonly InteractionItemOrder MRU = order("MostRecentlyUsed", 5, 1);

        // Help Center
        public static readonly InteractionItemOrder OpenServiceCenter = order("MainCommands_OpenServiceCenter", 6, 1);
        /// <summary>
        /// Under the Help Center heading, main group 6 takes sub groups 1 to 4: OpenServiceCenter
        /// (6, 1) through SelectTestTenant (6, 4). The numbering does not restart at the blank line
        /// that follows; the three fields after it continue the same group.
        /// </summary>
        public static readonly InteractionItemOrder OpenAppDetailsMenu = order("MainCommands_OpenAppDetailsMenu", 6, 2);
        public static readonly InteractionItemOrder OpenAppsListMenu = order("MainCommands_OpenAppsListMenu", 6, 3);
        public static readonly InteractionItemOrder SelectTestTenant = order("MainCommands_SelectTestTenant", 6, 4);

        /// <summary>
        /// Continues main group 6 at sub group 5 with no heading of its own, and the run reaches
        /// LoginFromServer at (6, 7). A new entry in group 6 therefore starts at sub group 8, not
        /// 5. This is one of four AddRemoveReferences keys in the file, the others being
        /// InFolderContextMenu (8, 86), FromMenu (65, 2) and FromCacheFiles (118, 5). Each is a
        /// separate key with its own pair.
        /// </summary>
        public static readonly InteractionItemOrder AddRemoveReferencesFromToolBar = order("MainCommands_AddRemoveReferencesFromToolBar", 6, 5);
        /// <summary>
        /// MergeWithPublishedVersionFromMenu is registered separately at (67, 8), so the two merge
        /// entries carry unrelated numbers. Changing one pair leaves the other as it is.
        /// </summary>
        public static readonly InteractionItemOrder MergeWithPublishedVersionFromToolBar = order("MainCommands_MergeWithPublishedVersionFromToolBar", 6, 6);
        public static readonly InteractionItemOrder LoginFromServer = order("MainCommands_Login_ex", 6, 7);

        //Tests
        public static readonly InteractionItemOrder TestAction = order("MainCommands_TestAction", 7, 1);
        /// <summary>
        /// Main group 7 is shared by three headings. The test commands take sub groups 1 to 4, the
        /// list row commands continue from 5 to 22, and the comment and sub task entries go on to
        /// 26. Sub groups have to stay distinct across all three blocks, so a new entry in group 7
        /// takes 27, the first number after CreateStructureFromVariableTypeDefinition.
        /// </summary>
        public static readonly InteractionItemOrder RunSelectedTestCase = order("MainCommands_RunSelectedTestCase", 7, 2);
        public static readonly InteractionItemOrder RunSelectedTestCases = order("MainCommands_RunSelectedTestCases", 7, 3);
        /// <summary>
        /// RunDependentTestCases ends the test part of group 7 at sub group 4. The next field,
        /// NavigationCommands_Open, picks up at (7, 5) even though it sits under a different
        /// heading. Its key is the field name with MainCommands_ in front:
        /// MainCommands_NavigationCommands_Open.
        /// </summary>
        public static readonly InteractionItemOrder RunDependentTestCases = order("MainCommands_RunDependentTestCases", 7, 4);

        // Row in various lists
        public static readonly InteractionItemOrder NavigationCommands_Open = order("MainCommands_NavigationCommands_Open", 7, 5);
        public static readonly InteractionItemOrder OpenThemeStyleSheet = order("MainCommands_OpenThemeStyleSheet", 7, 6);
        /// <summary>
        /// OpenThemeEditorFromCtxMnu is (7, 7). OpenThemeEditorFromScreenTopBar in the formatting
        /// block is (47, 5). Each suffix makes a separate key, so the two are ordered
        /// independently.
        /// </summary>
        public static readonly InteractionItemOrder OpenThemeEditorFromCtxMnu = order("MainCommands_OpenThemeEditorFromCtxMnu", 7, 7);
        public static readonly InteractionItemOrder OpenScriptJavaScript = order("MainCommands_OpenScriptJavaScript", 7, 8);
        public static readonly InteractionItemOrder SelectInsideOwner = order("MainCommands_SelectInsideOwner", 7, 9);
        public static readonly InteractionItemOrder CreateDefaultImplementationFromObject = order("MainCommands_CreateDefaultImplementationFromObject", 7, 10);

        /// <summary>
        /// The key spells Goto with a lower-case t (MainCommands_GotoDefinition), while the field
        /// is GoToDefinition. Orders compares keys case-sensitively, so a lookup for
        /// MainCommands_GoToDefinition would not reach this entry. The same lower-case spelling
        /// runs through the next five keys, up to (7, 16).
        /// </summary>
        public static readonly InteractionItemOrder GoToDefinition = order("MainCommands_GotoDefinition", 7, 11);
        public static readonly InteractionItemOrder GoToDefinitionFromWebWidgetInsideLink = order("MainCommands_GotoDefinitionFromWebWidgetInsideLink", 7, 12);
        public static readonly InteractionItemOrder GoToDefinitionFromTextWebWidgetInEditModeInsideLink = order("MainCommands_GotoDefinitionFromTextWebWidgetInEditModeInsideLink", 7, 13);
        public static readonly InteractionItemOrder GoToDefinitionFromExpressionDefaultProperty = order("MainCommands_GotoDefinitionFromExpressionDefaultProperty", 7, 14);
        public static readonly InteractionItemOrder GoToDefinitionFromExpressionEditorScopeEntry = order("MainCommands_GotoDefinitionFromExpressionEditorScopeEntry", 7, 15);
        public static readonly InteractionItemOrder GoToDefinitionFromExpressionEditorScopeTreeFolder = order("MainCommands_GotoDefinitionFromExpressionEditorScopeTreeFolder", 7, 16);
        /// <summary>
        /// Unlike the five keys just above, this one spells GoTo with a capital T. So the keys in
        /// this run cannot be derived from the field names by one fixed pattern, and each must be
        /// copied exactly when looking it up in Orders.
        /// </summary>
        public static readonly InteractionItemOrder GoToDefinitionFromNavigationLink = order("MainCommands_GoToDefinitionFromNavigationLink", 7, 17);
        public static readonly InteractionItemOrder OpenDefaultProperty = order("MainCommands_OpenDefaultProperty", 7, 18);
        public static readonly InteractionItemOrder GoToParentContentNode = order("MainCommands_GoToParentContentNode", 7, 19);
        /// <summary>
        /// The field is named GoTo… but the key says Open…: GoToVariableTypeDefinition is stored as
        /// MainCommands_OpenVariableTypeDefinition at (7, 20). The next field is likewise stored as
        /// MainCommands_OpenAttributeTypeDefinition at (7, 21).
        /// </summary>
        public static readonly InteractionItemOrder GoToVariableTypeDefinition = order("MainCommands_OpenVariableTypeDefinition", 7, 20);
        public static readonly InteractionItemOrder GoToAttributeTypeDefinition = order("MainCommands_OpenAttributeTypeDefinition", 7, 21);
        public static readonly InteractionItemOrder GoToAdhocNodeDefinition = order("MainCommands_GoToAdhocNodeDefinition", 7, 22);

        // Comments
        public static readonly InteractionItemOrder ExpandCollapseComment = order("MainCommands_Comments_ExpandCollapseComment", 7, 23);

        /// <summary>
        /// SelectSubTask follows ExpandCollapseComment, which is (7, 23), under a different heading
        /// but still in main group 7, and takes sub group 24. The three fields here bring group 7
        /// to 26.
        /// </summary>
        public static readonly InteractionItemOrder SelectSubTask = order("MainCommands_SelectSubTask", 7, 24);
        public static readonly InteractionItemOrder CreateTestStub = order("MainCommands_CreateTestStub", 7, 25);
        public static readonly InteractionItemOrder CreateStructureFromVariableTypeDefinition = order("MainCommands_CreateStructureFromVariableTypeDefinition", 7, 26);

        // Tree
        public static readonly InteractionItemOrder AddProcess = order("MainCommands_AddProcess", 8, 1);
        /// <summary>
        /// The Tree block is one main group, 8, whose sub groups run from 1 to 117 in declaration
        /// order. Each field's sub group is therefore its position in the block: AddUserAction, the
        /// third entry, is (8, 3). Moving an item within the block while keeping the numbers
        /// consecutive means renumbering every entry after it by hand.
        /// </summary>
        public static readonly InteractionItemOrder AddWebFlow = order("MainCommands_AddWebFlow", 8, 2);
        public static readonly InteractionItemOrder AddUserAction = order("MainCommands_AddUserAction", 8, 3);
        public static readonly InteractionItemOrder AddClientActionFlow = order("MainCommands_AddClientActionFlow", 8, 4);
        /// <summary>
        /// The InsideFolder and Folder variants each get their own key and slot. AddUserAction (8,
        /// 3) and AddUserActionInsideFolder (8, 5) are separated by AddClientActionFlow at (8, 4),
        /// because sub groups follow the order in which the fields are declared.
        /// </summary>
        public static readonly InteractionItemOrder AddUserActionInsideFolder = order("MainCommands_AddUserActionInsideFolder", 8, 5);
        public static readonly InteractionItemOrder AddClientActionFlowInsideFolder = order("MainCommands_AddClientActionFlowInsideFolder", 8, 6);
        public static readonly InteractionItemOrder AddUserActionFolder = order("MainCommands_AddUserActionFolder", 8, 7);
        public static readonly InteractionItemOrder AddClientActionFlowFolder = order("MainCommands_AddClientActionFlowFolder", 8, 8);
        public static readonly InteractionItemOrder AddWebService = order("MainCommands_AddWebService", 8, 9);
        public static readonly InteractionItemOrder AddWebReference = order("MainCommands_AddWebReference", 8, 10);
        /// <summary>
        /// AddWebReferenceWithUnusedTypes is a separate key from AddWebReference, so it takes the
        /// next slot, (8, 11), rather than sharing (8, 10). Two fields only share a pair when the
        /// numbers are written the same.
        /// </summary>
        public static readonly InteractionItemOrder AddWebReferenceWithUnusedTypes = order("MainCommands_AddWebReferenceWithUnusedTypes", 8, 11);
        public static readonly InteractionItemOrder AddEntity = order("MainCommands_AddEntity", 8, 12);
        public static readonly InteractionItemOrder AddServerEntity = order("MainCommands_AddServerEntity", 8, 13);
        /// <summary>
        /// Three server entity keys sit side by side: AddServerEntity (8, 13), FromModelFolder (8,
        /// 14) and FromEntitiesFolder (8, 15). Each is looked up by its own string, so removing one
        /// frees its key but leaves a gap in the sub groups unless the later ones are renumbered.
        /// </summary>
        public static readonly InteractionItemOrder AddServerEntityFromModelFolder = order("MainCommands_AddServerEntityFromModelFolder", 8, 14);
        public static readonly InteractionItemOrder AddServerEntityFromEntitiesFolder = order("MainCommands_AddServerEntityFromEntitiesFolder", 8, 15);
        /// <summary>
        /// The static entity variants are declared in a different order from the server ones. The
        /// FromEntitiesFolder variant comes first at (8, 16), then the plain AddStaticEntity at (8,
        /// 17), then FromModelFolder at (8, 18). Sub groups follow declaration order, not any
        /// naming pattern.
        /// </summary>
        public static readonly InteractionItemOrder AddStaticEntityFromEntitiesFolder = order("MainCommands_AddStaticEntityFromEntitiesFolder", 8, 16);
        public static readonly InteractionItemOrder AddStaticEntity = order("MainCommands_AddStaticEntity", 8, 17);
        public static readonly InteractionItemOrder AddStaticEntityFromModelFolder = order("MainCommands_AddStaticEntityFromModelFolder", 8, 18);
        public static readonly InteractionItemOrder AddStructure = order("MainCommands_AddStructure", 8, 19);
        /// <summary>
        /// The two structure-from-JSON keys sit at (8, 20) and (8, 21), both after AddStructure at
        /// (8, 19). CreateStructureFromVariableTypeDefinition, by contrast, was registered in group
        /// 7 at sub group 26.
        /// </summary>
        public static readonly InteractionItemOrder CreateStructureFromJsonFromModelFolderContextMenu = order("MainCommands_CreateStructureFromJsonFromModelFolderContextMenu", 8, 20);
        public static readonly InteractionItemOrder CreateStructureFromJsonContextMenu = order("MainCommands_CreateStructureFromJsonContextMenu", 8, 21);
        public static readonly InteractionItemOrder AddSessionVariable = order("MainCommands_AddSessionVariable", 8, 22);
        public static readonly InteractionItemOrder AddSiteProperty = order("MainCommands_AddSiteProperty", 8, 23);
        public static readonly InteractionItemOrder AddTimer = order("MainCommands_AddTimer", 8, 24);
        public static readonly InteractionItemOrder AddRole = order("MainCommands_AddRole", 8, 25);
        public static readonly InteractionItemOrder AddUserException = order("MainCommands_AddUserException", 8, 26);
        /// <summary>
        /// AddUserExceptionFromSystemException is a key of its own at (8, 27), right after
        /// AddUserException at (8, 26). UserExceptionPaste in the edit block is in group 96 and
        /// unrelated to these two numbers.
        /// </summary>
        public static readonly InteractionItemOrder AddUserExceptionFromSystemException = order("MainCommands_AddUserExceptionFromSystemException", 8, 27);
        public static readonly InteractionItemOrder AddImage = order("MainCommands_AddImage", 8, 28);
        public static readonly InteractionItemOrder AddTheme = order("MainCommands_AddTheme", 8, 29);
        public static readonly InteractionItemOrder AddThemeNewRuntime = order("MainCommands_AddThemeNewRuntime", 8, 30);
        public static readonly InteractionItemOrder AddResource = order("MainCommands_AddResource", 8, 31);
        public static readonly InteractionItemOrder AddLocale = order("MainCommands_AddLocale", 8, 32);
        /// <summary>
        /// DisplayTranslationsDialog (8, 33) and DisplayTranslationsDialogFromFolder (8, 34) are
        /// adjacent only because they are declared one after the other.
        /// </summary>
        public static readonly InteractionItemOrder DisplayTranslationsDialog = order("MainCommands_DisplayTranslationsDialog", 8, 33);
        public static readonly InteractionItemOrder DisplayTranslationsDialogFromFolder = order("MainCommands_DisplayTranslationsDialogFromFolder", 8, 34);
        public static readonly InteractionItemOrder AddWebScreen = order("MainCommands_AddWebScreen", 8, 35);
        public static readonly InteractionItemOrder AddWebBlock = order("MainCommands_AddWebBlock", 8, 36);
        public static readonly InteractionItemOrder AddEmailScreen = order("MainCommands_AddEmailScreen", 8, 37);
        public static readonly InteractionItemOrder AddWebExternalSite = order("MainCommands_AddWebExternalSite", 8, 38);
        public static readonly InteractionItemOrder AddWebEntry = order("MainCommands_AddWebEntry", 8, 39);
        public static readonly InteractionItemOrder AddWebServiceMethod = order("MainCommands_AddWebServiceMethod", 8, 40);
        /// <summary>
        /// The input parameter keys take sub groups 41 to 46 and the output parameter keys 47 to
        /// 52. Adding a new input kind in its natural place, before AddGenericOutputParameter,
        /// would move every later sub group in group 8 up by one.
        /// </summary>
        public static readonly InteractionItemOrder AddGenericInputParameter = order("MainCommands_AddGenericInputParameter", 8, 41);
        public static readonly InteractionItemOrder AddSerializableInputParameter = order("MainCommands_AddSerializableInputParameter", 8, 42);
        public static readonly InteractionItemOrder AddURLSerializableInputParameter = order("MainCommands_AddURLSerializableInputParameter", 8, 43);
        public static readonly InteractionItemOrder AddDynamicURL = order("MainCommands_AddDynamicURL", 8, 44);
        public static readonly InteractionItemOrder AddConstantDBInputParameter = order("MainCommands_AddConstantDBInputParameter", 8, 45);
        public static readonly InteractionItemOrder AddProcessInput = order("MainCommands_AddProcessInput", 8, 46);
        public static readonly InteractionItemOrder AddGenericOutputParameter = order("MainCommands_AddGenericOutputParameter", 8, 47);
        public static readonly InteractionItemOrder AddSerializableOutputParameter = order("MainCommands_AddSerializableOutputParameter", 8, 48);
        public static readonly InteractionItemOrder AddActivityOutput = order("MainCommands_AddActivityOutput", 8, 49);
        public static readonly InteractionItemOrder AddProcessOutput = order("MainCommands_AddProcessOutput", 8, 50);
        public static readonly InteractionItemOrder AddScriptTaskOutputParameter = order("MainCommands_AddScriptTaskOutputParameter", 8, 51);
        public static readonly InteractionItemOrder AddScreenActionOuputParameter = order("MainCommands_AddScreenActionOuputParameter", 8, 52);
        public static readonly InteractionItemOrder AddLocalVariable = order("MainCommands_AddLocalVariable", 8, 53);
        /// <summary>
        /// The five handlers here take sub groups 54 to 58. The activity handlers further down,
        /// AddOnActivityReady to AddOnActivitySkip, repeat the same five-step pattern at 112 to
        /// 116.
        /// </summary>
        public static readonly InteractionItemOrder AddOnReady = order("MainCommands_AddOnReady", 8, 54);
        public static readonly InteractionItemOrder AddOnOpen = order("MainCommands_AddOnOpen", 8, 55);
        public static readonly InteractionItemOrder AddOnStart = order("MainCommands_AddOnStart", 8, 56);
        public static readonly InteractionItemOrder AddOnClose = order("MainCommands_AddOnClose", 8, 57);
        public static readonly InteractionItemOrder AddOnSkip = order("MainCommands_AddOnSkip", 8, 58);
        public static readonly InteractionItemOrder AddStaticRecord = order("MainCommands_AddStaticRecord", 8, 59);
        public static readonly InteractionItemOrder AddEntityAttribute = order("MainCommands_AddEntityAttribute", 8, 60);
        public static readonly InteractionItemOrder AddStructureAttribute = order("MainCommands_AddStructureAttribute", 8, 61);
        public static readonly InteractionItemOrder AddEntityIndex = order("MainCommands_AddEntityIndex", 8, 62);
        public static readonly InteractionItemOrder AddSimpleQueryParameter = order("MainCommands_AddSimpleQueryParameter", 8, 63);
        public static readonly InteractionItemOrder AddAdvancedQueryParameter = order("MainCommands_AddAdvancedQueryParameter", 8, 64);
        /// <summary>
        /// The query record and order-by keys come in pairs of a plain and a FromFolder form. For
        /// example AddQueryRecord is (8, 65) and AddQueryRecordFromFolder is (8, 66), and the
        /// WithPicker variant follows at 67.
        /// </summary>
        public static readonly InteractionItemOrder AddQueryRecord = order("MainCommands_AddQueryRecord", 8, 65);
        public static readonly InteractionItemOrder AddQueryRecordFromFolder = order("MainCommands_AddQueryRecordFromFolder", 8, 66);
        public static readonly InteractionItemOrder AddQueryRecordWithPicker = order("MainCommands_AddQueryRecordWithPicker", 8, 67);
        public static readonly InteractionItemOrder AddQueryCondition = order("MainCommands_AddQueryCondition", 8, 68);
        public static readonly InteractionItemOrder AddQueryOrderByParameter = order("MainCommands_AddQueryOrderByParameter", 8, 69);
        public static readonly InteractionItemOrder AddQueryOrderByParameterFromFolder = order("MainCommands_AddQueryOrderByParameterFromFolder", 8, 70);
        public static readonly InteractionItemOrder AddQueryOrderByAttribute = order("MainCommands_AddQueryOrderByAttribute", 8, 71);
        public static readonly InteractionItemOrder AddQueryOrderByAttributeFromFolder = order("MainCommands_AddQueryOrderByAttributeFromFolder", 8, 72);
        public static readonly InteractionItemOrder AddRecordEditorSimpleRecord = order("MainCommands_AddRecordEditorSimpleRecord", 8, 73);
        public static readonly InteractionItemOrder AddRecordEditorSimpleRecordWithPicker = order("MainCommands_AddRecordEditorSimpleRecordWithPicker", 8, 74);
        /// <summary>
        /// These four client entity keys sit in group 8 at 75 to 78. The EntitiesFolder variants
        /// are registered in group 12 and the entity diagram variants in group 31, so commands with
        /// similar names can carry unrelated numbers.
        /// </summary>
        public static readonly InteractionItemOrder AddClientEntity = order("MainCommands_AddClientEntity", 8, 75);
        public static readonly InteractionItemOrder AddClientEntityFromModelFolder = order("MainCommands_AddClientEntityFromModelFolder", 8, 76);
        public static readonly InteractionItemOrder AddClientEntityFromServerEntity = order("MainCommands_AddClientEntityFromServerEntity", 8, 77);
        public static readonly InteractionItemOrder AddClientEntityFromServerEntityFromModelFolder = order("MainCommands_AddClientEntityFromServerEntityFromModelFolder", 8, 78);
        public static readonly InteractionItemOrder AddServiceAPIMethod = order("MainCommands_AddServiceAPIMethod", 8, 79);
        public static readonly InteractionItemOrder AddEntityDiagram = order("MainCommands_AddEntityDiagram", 8, 80);
        public static readonly InteractionItemOrder ImportScript = order("MainCommands_ImportScript", 8, 81);
        public static readonly InteractionItemOrder ImportScriptFromModelFolder = order("MainCommands_ImportScriptFromModelFolder", 8, 82);
        public static readonly InteractionItemOrder AddScript = order("MainCommands_AddScript", 8, 83);
        public static readonly InteractionItemOrder AddFolder = order("MainCommands_AddFolder", 8, 84);
        /// <summary>
        /// SearchInOtherModules exists under three keys with three unrelated pairs:
        /// InFolderContextMenu here at (8, 85), InReferenceContextMenu at (20, 4) and
        /// FromModuleMenu at (65, 1). A change to one pair does not affect the other two.
        /// </summary>
        public static readonly InteractionItemOrder SearchInOtherModulesInFolderContextMenu = order("MainCommands_SearchInOtherModulesInFolderContextMenu", 8, 85);
        public static readonly InteractionItemOrder AddRemoveReferencesInFolderContextMenu = order("MainCommands_AddRemoveReferencesInFolderContextMenu", 8, 86);
        /// <summary>
        /// RemoveUnusedElements likewise has three keys: FromESpace (8, 87), FromReference (20, 6)
        /// and FromMenu (65, 3). Each field keeps its own value.
        /// </summary>
        public static readonly InteractionItemOrder RemoveUnusedElementsFromESpace = order("MainCommands_RemoveUnusedElementsFromESpace", 8, 87);
        public static readonly InteractionItemOrder OpenDataSyncBlock = order("MainCommands_OpenDataSyncBlock", 8, 88);
        public static readonly InteractionItemOrder ImportEntitiesFromExcelFromEntitiesFolderContextMenu = order("MainCommands_ImportEntitiesFromExcelFromEntitiesFolderContextMenu", 8, 89);
        public static readonly InteractionItemOrder ImportEntitiesFromExcelFromEntitiesFolderContextMenuFromModelFolder = order("MainCommands_ImportEntitiesFromExcelFromEntitiesFolderContextMenuFromModelFolder", 8, 90);
        public static readonly InteractionItemOrder IntegrateWithExternalDatabases = order("MainCommands_IntegrateWithExternalDatabases", 8, 91);
        public static readonly InteractionItemOrder AddWebPreparation = order("MainCommands_AddWebPreparation", 8, 92);
        public static readonly InteractionItemOrder AddQueueSMSPreparation = order("MainCommands_AddQueueSMSPreparation", 8, 93);
        public static readonly InteractionItemOrder AddEmailPreparation = order("MainCommands_AddEmailPreparation", 8, 94);
        public static readonly InteractionItemOrder AddTaskPreparation = order("MainCommands_AddTaskPreparation", 8, 95);
        public static readonly InteractionItemOrder AddSubTaskPreparation = order("MainCommands_AddSubTaskPreparation", 8, 96);
        /// <summary>
        /// AddTask (8, 97) is followed by two AddSubTask keys at 98 and 99. AddSubTaskPreparation,
        /// at (8, 96), sits in the preparation run just before them.
        /// </summary>
        public static readonly InteractionItemOrder AddTask = order("MainCommands_AddTask", 8, 97);
        public static readonly InteractionItemOrder AddSubTaskFromOwner = order("MainCommands_AddSubTaskFromOwner", 8, 98);
        public static readonly InteractionItemOrder AddSubTaskFromWidget = order("MainCommands_AddSubTaskFromWidget", 8, 99);
        public static readonly InteractionItemOrder AddListItem = order("MainCommands_AddListItem", 8, 100);
        public static readonly InteractionItemOrder AddWebScreenAction = order("MainCommands_AddWebScreenAction", 8, 101);
        public static readonly InteractionItemOrder AddTaskValidations = order("MainCommands_AddTaskValidations", 8, 102);
        public static readonly InteractionItemOrder AddAppliesTo = order("MainCommands_AddAppliesTo", 8, 103);
        /// <summary>
        /// The application-level event keys take 104 to 107, the message event keys 108 to 110, and
        /// the process and activity ones 111 to 116. There are no gaps in between.
        /// </summary>
        public static readonly InteractionItemOrder AddOnSessionStart = order("MainCommands_AddOnSessionStart", 8, 104);
        public static readonly InteractionItemOrder AddOnBeginWebRequest = order("MainCommands_AddOnBeginWebRequest", 8, 105);
        public static readonly InteractionItemOrder AddOnApplicationStart = order("MainCommands_AddOnApplicationStart", 8, 106);
        public static readonly InteractionItemOrder AddOnApplicationResume = order("MainCommands_AddOnApplicationResume", 8, 107);
        public static readonly InteractionItemOrder AddOnDeliveryReport = order("MainCommands_AddOnDeliveryReport", 8, 108);
        public static readonly InteractionItemOrder AddOnMobileOriginatedMessage = order("MainCommands_AddOnMobileOriginatedMessage", 8, 109);
        public static readonly InteractionItemOrder AddOnMobileTerminatedMessage = order("MainCommands_AddOnMobileTerminatedMessage", 8, 110);
        public static readonly InteractionItemOrder AddOnProcessStart = order("MainCommands_AddOnProcessStart", 8, 111);
        public static readonly InteractionItemOrder AddOnActivityReady = order("MainCommands_AddOnActivityReady", 8, 112);
        public static readonly InteractionItemOrder AddOnActivityOpen = order("MainCommands_AddOnActivityOpen", 8, 113);
        public static readonly InteractionItemOrder AddOnActivityStart = order("MainCommands_AddOnActivityStart", 8, 114);
        public static readonly InteractionItemOrder AddOnActivityClose = order("MainCommands_AddOnActivityClose", 8, 115);
        public static readonly InteractionItemOrder AddOnActivitySkip = order("MainCommands_AddOnActivitySkip", 8, 116);
        /// <summary>
        /// Closes group 8 at sub group 117. ExposeActionCommands below opens group 9 by itself, so
        /// a later entry that must stay in group 8 would be (8, 118).
        /// </summary>
        public static readonly InteractionItemOrder CreateExposedToClientSideActions = order("MainCommands_CreateExposedToClientSideActions", 8, 117);

        /// <summary>
        /// The only entry in main group 9, (9, 1), and it has no heading. It separates the Tree
        /// block in group 8 from the data preparation block in group 10.
        /// </summary>
        public static readonly InteractionItemOrder ExposeActionCommands = order("MainCommands_ExposeActionCommands", 9, 1);

        // Data preparation tab
        public static readonly InteractionItemOrder AddWebScreenDataSet = order("MainCommands_AddWebScreenDataSet", 10, 1);
        /// <summary>
        /// Main group 10 takes sub groups 1 to 3. The local data set key gets 2 and the data action
        /// key gets 3.
        /// </summary>
        public static readonly InteractionItemOrder AddWebScreenLocalDataSet = order("MainCommands_AddWebScreenLocalDataSet", 10, 2);
        public static readonly InteractionItemOrder AddDataAction = order("MainCommands_AddDataAction", 10, 3);

        // Email Flows
        public static readonly InteractionItemOrder CreateSendEmailServerAction = order("MainCommands_CreateSendEmailServerAction", 11, 1);

        // Add client entity from server entity
        public static readonly InteractionItemOrder AddClientEntityFromEntitiesFolder = order("MainCommands_AddClientEntityFromEntitiesFolder", 12, 1);
        /// <summary>
        /// Main group 12 holds just these two client entity keys from the entities folder, at (12,
        /// 1) and (12, 2), apart from the client entity keys in group 8.
        /// </summary>
        public static readonly InteractionItemOrder AddClientEntityFromServerEntityFromEntitiesFolder = order("MainCommands_AddClientEntityFromServerEntityFromEntitiesFolder", 12, 2);

        // View Entity Content
        public static readonly InteractionItemOrder ViewEntityData = order("MainCommands_ViewEntityData", 13, 1);

        // Entity
        public static readonly InteractionItemOrder EditEntity = order("MainCommands_EditEntity", 14, 1);
        /// <summary>
        /// Group 14 has EditEntity at (14, 1) and this key at (14, 2). EditStructure below is put
        /// in a group of its own, 15, rather than taking (14, 3).
        /// </summary>
        public static readonly InteractionItemOrder ViewRefEntityProperties = order("MainCommands_ViewRefEntityProperties", 14, 2);

        public static readonly InteractionItemOrder EditStructure = order("MainCommands_EditStructure", 15, 1);

        // Flows
        public static readonly InteractionItemOrder CreateListScreen = order("MainCommands_CreateListScreen", 16, 1);
        /// <summary>
        /// Group 16 takes four entries: the list and edit screen keys at 1 and 2, and the two
        /// sync-data keys at 3 and 4, read-only before read-write.
        /// </summary>
        public static readonly InteractionItemOrder CreateEditScreen = order("MainCommands_CreateEditScreen", 16, 2);
        public static readonly InteractionItemOrder CreateActionToSyncDataReadOnly = order("MainCommands_CreateActionToSyncDataReadOnly", 16, 3);
        public static readonly InteractionItemOrder CreateActionToSyncDataReadWrite = order("MainCommands_CreateActionToSyncDataReadWrite", 16, 4);

        /// <summary>
        /// Group 17 has no heading. It runs from AddClientSideAction at (17, 1) to
        /// AddServerExceptionHandlerFlow at (17, 4).
        /// </summary>
        public static readonly InteractionItemOrder AddClientSideAction = order("MainCommands_AddClientSideAction", 17, 1);
        public static readonly InteractionItemOrder AddWebBlockEvent = order("MainCommands_AddWebBlockEvent", 17, 2);
        public static readonly InteractionItemOrder AddExceptionHandlerFlow = order("MainCommands_AddExceptionHandlerFlow", 17, 3);
        public static readonly InteractionItemOrder AddServerExceptionHandlerFlow = order("MainCommands_AddServerExceptionHandlerFlow", 17, 4);

        // Tests
        public static readonly InteractionItemOrder AddSetup = order("MainCommands_AddSetup", 18, 1);
        /// <summary>
        /// Group 18 alternates a plain key with its ToFolder form. AddSetup is (18, 1),
        /// AddSetupToFolder (18, 2), and the tear-down pair follows at 3 and 4.
        /// </summary>
        public static readonly InteractionItemOrder AddSetupToFolder = order("MainCommands_AddSetupToFolder", 18, 2);
        public static readonly InteractionItemOrder AddTearDown = order("MainCommands_AddTearDown", 18, 3);
        public static readonly InteractionItemOrder AddTearDownToFolder = order("MainCommands_AddTearDownToFolder", 18, 4);
        public static readonly InteractionItemOrder AddTestCase = order("MainCommands_AddTestCase", 18, 5);
        public static readonly InteractionItemOrder AddTestCaseInsideFolder = order("MainCommands_AddTestCaseInsideFolder", 18, 6);
        public static readonly InteractionItemOrder AddTestCaseFolder = order("MainCommands_AddTestCaseFolder", 18, 7);
        public static readonly InteractionItemOrder AddTestStub = order("MainCommands_AddTestStub", 18, 8);

        /// <summary>
        /// Group 19 holds the run-tests keys: three whole-suite variants at 1 to 3, then the same
        /// three scoped to a folder at 4 to 6.
        /// </summary>
        public static readonly InteractionItemOrder RunAllTestCases = order("MainCommands_RunAllTestCases", 19, 1);
        public static readonly InteractionItemOrder RunFailingTestCases = order("MainCommands_RunFailingTestCases", 19, 2);
        public static readonly InteractionItemOrder RunTestCasesNeedingReprocessing = order("MainCommands_RunTestCasesNeedingReprocessing", 19, 3);
        public static readonly InteractionItemOrder RunAllFolderTestCases = order("MainCommands_RunAllFolderTestCases", 19, 4);
        public static readonly InteractionItemOrder RunFolderFailingTestCases = order("MainCommands_RunFolderFailingTestCases", 19, 5);
        public static readonly InteractionItemOrder RunFolderTestCasesNeedingReprocessing = order("MainCommands_RunFolderTestCasesNeedingReprocessing", 19, 6);

        public static readonly InteractionItemOrder RefreshWebReference = order("MainCommands_RefreshWebReference", 20, 1);
        /// <summary>
        /// The _Tree suffix is part of the key. The similar
        /// RefreshWebReferenceImportingChoice_Verify is a separate entry at (87, 39), so these two
        /// share no pair even though their names differ only in the suffix.
        /// </summary>
        public static readonly InteractionItemOrder RefreshWebReferenceImportingChoice_Tree = order("MainCommands_RefreshWebReferenceImportingChoice_Tree", 20, 2);
        public static readonly InteractionItemOrder RefreshWebReferenceImportingEnums_Tree = order("MainCommands_RefreshWebReferenceImportingEnums_Tree", 20, 3);
        public static readonly InteractionItemOrder SearchInOtherModulesInReferenceContextMenu = order("MainCommands_SearchInOtherModulesInReferenceContextMenu", 20, 4);
        public static readonly InteractionItemOrder RefreshReference = order("MainCommands_RefreshReference", 20, 5);
        public static readonly InteractionItemOrder RemoveUnusedElementsFromReference = order("MainCommands_RemoveUnusedElementsFromReference", 20, 6);
        public static readonly InteractionItemOrder OpenReferenceElementInProducerESpace = order("MainCommands_OpenReferenceElementInProducerESpace", 20, 7);
        public static readonly InteractionItemOrder OpenProducerESpace = order("MainCommands_OpenProducerESpace", 20, 8);
        /// <summary>
        /// The key carries an extra Tree_ segment, MainCommands_Tree_ChangePrefix, that the field
        /// name lacks. It closes group 20 at sub group 9.
        /// </summary>
        public static readonly InteractionItemOrder ChangePrefix = order("MainCommands_Tree_ChangePrefix", 20, 9);

        /// <summary>
        /// Group 21 alternates New and Delete: attribute at 1 and 2, index at 3 and 4, static
        /// record at 5 and 6.
        /// </summary>
        public static readonly InteractionItemOrder NewAttribute = order("MainCommands_NewAttribute", 21, 1);
        public static readonly InteractionItemOrder DeleteAttribute = order("MainCommands_DeleteAttribute", 21, 2);
        public static readonly InteractionItemOrder NewIndex = order("MainCommands_NewIndex", 21, 3);
        public static readonly InteractionItemOrder DeleteIndex = order("MainCommands_DeleteIndex", 21, 4);
        public static readonly InteractionItemOrder NewStaticRecord = order("MainCommands_NewStaticRecord", 21, 5);
        public static readonly InteractionItemOrder DeleteStaticRecord = order("MainCommands_DeleteStaticRecord", 21, 6);

        /// <summary>
        /// Group 22 is the expected record pair, New at 1 and Delete at 2, separate from the static
        /// record keys in group 21.
        /// </summary>
        public static readonly InteractionItemOrder NewExpectedRecord = order("MainCommands_NewExpectedRecord", 22, 1);
        public static readonly InteractionItemOrder DeleteExpectedRecord = order("MainCommands_DeleteExpectedRecord", 22, 2);

        /// <summary>
        /// Group 23 holds IgnoreColumn at 1 and UpdateExpectedRecords at 2.
        /// </summary>
        public static readonly InteractionItemOrder IgnoreColumn = order("MainCommands_IgnoreColumn", 23, 1);
        public static readonly InteractionItemOrder UpdateExpectedRecords = order("MainCommands_UpdateExpectedRecords", 23, 2);

        /// <summary>
        /// Undo has four separate keys with four pairs: this (24, 1), UndoInTextEditors (53, 1),
        /// ToolBarUndo (57, 1) and ToggleUndo (110, 5). Redo follows the first three at sub group
        /// 2.
        /// </summary>
        public static readonly InteractionItemOrder Undo = order("MainCommands_Undo", 24, 1);
        public static readonly InteractionItemOrder Redo = order("MainCommands_Redo", 24, 2);

        /// <summary>
        /// Group 25 runs to 8: two swap keys, two priority keys, SetAsIdentifier and
        /// ChangeJoinType, then the two sort keys.
        /// </summary>
        public static readonly InteractionItemOrder SwapConnectors = order("MainCommands_SwapConnectors", 25, 1);
        public static readonly InteractionItemOrder SwapConnectorsFromLink = order("MainCommands_SwapConnectorsFromLink", 25, 2);
        public static readonly InteractionItemOrder MovePriorityUp = order("MainCommands_MovePriorityUp", 25, 3);
        public static readonly InteractionItemOrder MovePriorityDown = order("MainCommands_MovePriorityDown", 25, 4);
        public static readonly InteractionItemOrder SetAsIdentifier = order("MainCommands_SetAsIdentifier", 25, 5);
        public static readonly InteractionItemOrder ChangeJoinType = order("MainCommands_ChangeJoinType", 25, 6);
        public static readonly InteractionItemOrder SortAscending = order("MainCommands_SortAscending", 25, 7);
        public static readonly InteractionItemOrder SortDescending = order("MainCommands_SortDescending", 25, 8);


        // Images
        public static readonly InteractionItemOrder ChangeImage = order("MainCommands_ChangeImage", 26, 1);
        /// <summary>
        /// The key here is MainCommands_SaveAs, without the suffix that the field name suggests. A
        /// lookup in Orders for "MainCommands_SaveAs" returns (26, 2), SaveImageAs's value. The
        /// SaveAs field is stored under "MainCommands_SaveAs_ExtFile" at (71, 1).
        /// </summary>
        public static readonly InteractionItemOrder SaveImageAs = order("MainCommands_SaveAs", 26, 2);
        public static readonly InteractionItemOrder AddLocalizedImage = order("MainCommands_AddLocalizedImage", 26, 3);
        /// <summary>
        /// The Images heading spans two main groups. Non-localized keys are in 26, from 1 to 3. The
        /// change and save keys for localized images open group 27, even though AddLocalizedImage
        /// stays in 26 at sub group 3.
        /// </summary>
        public static readonly InteractionItemOrder ChangeLocalizedImage = order("MainCommands_ChangeLocalizedImage", 27, 1);
        public static readonly InteractionItemOrder SaveLocalizedImageAs = order("MainCommands_SaveLocalizedImageAs", 27, 2);

        // Resources
        public static readonly InteractionItemOrder SaveResourceAs = order("MainCommands_SaveResourceAs", 28, 1);
        /// <summary>
        /// In group 28 the save key comes first and the change key second, the reverse of group 26,
        /// where ChangeImage is 1 and SaveImageAs is 2.
        /// </summary>
        public static readonly InteractionItemOrder ChangeResource = order("MainCommands_ChangeResource", 28, 2);

        /// <summary>
        /// Group 29 has no heading and runs from 1 to 3: OpenInBrowser, OpenTestEmailInBrowser and
        /// OpenWebServiceDocumentation.
        /// </summary>
        public static readonly InteractionItemOrder OpenInBrowser = order("MainCommands_OpenInBrowser", 29, 1);
        public static readonly InteractionItemOrder OpenTestEmailInBrowser = order("MainCommands_OpenTestEmailInBrowser", 29, 2);
        public static readonly InteractionItemOrder OpenWebServiceDocumentation = order("MainCommands_OpenWebServiceDocumentation", 29, 3);

        // Entity diagram
        public static readonly InteractionItemOrder AddEntityFromEntityDiagram = order("MainCommands_AddEntityFromEntityDiagram", 30, 1);
        /// <summary>
        /// The Entity diagram heading spans groups 30, 31 and 32. Server entity keys are in 30,
        /// client entity keys in 31, and the two refered/refering keys plus AddComment in 32.
        /// </summary>
        public static readonly InteractionItemOrder AddStaticEntityFromEntityDiagram = order("MainCommands_AddStaticEntityFromEntityDiagram", 30, 2);
        public static readonly InteractionItemOrder ShowServerEntity = order("MainCommands_ShowServerEntity", 30, 3);
        public static readonly InteractionItemOrder AddClientEntityFromEntityDiagram = order("MainCommands_AddClientEntityFromEntityDiagram", 31, 1);
        public static readonly InteractionItemOrder AddClientEntityFromServerEntityFromEntityDiagram = order("MainCommands_AddClientEntityFromServerEntityFromEntityDiagram", 31, 2);
        /// <summary>
        /// ShowClientEntity ends group 31 at 3. AddClientEntityFromEntityDiagram (31, 1) and its
        /// server entity variant (31, 2) sit with it, apart from the client entity keys in groups 8
        /// and 12.
        /// </summary>
        public static readonly InteractionItemOrder ShowClientEntity = order("MainCommands_ShowClientEntity", 31, 3);
        public static readonly InteractionItemOrder ShowReferedEntities = order("MainCommands_ShowReferedEntities", 32, 1);
        public static readonly InteractionItemOrder ShowReferingEntities = order("MainCommands_ShowReferingEntities", 32, 2);
        public static readonly InteractionItemOrder AddComment = order("MainCommands_AddComment", 32, 3);

        /// <summary>
        /// Group 33 holds the two screen keys, OpenScreenInBrowser at 1 and
        /// MarkScreenAsDefaultScreen at 2.
        /// </summary>
        public static readonly InteractionItemOrder OpenScreenInBrowser = order("MainCommands_OpenScreenInBrowser", 33, 1);
        public static readonly InteractionItemOrder MarkScreenAsDefaultScreen = order("MainCommands_MarkScreenAsDefaultScreen", 33, 2);

        /// <summary>
        /// Group 34 holds four CRUD wrapper keys. The single-entity forms come at 1 and 3, and the
        /// multiple forms at 2 and 4.
        /// </summary>
        public static readonly InteractionItemOrder CreateCrudWrappersForSingleEntity = order("MainCommands_CreateCrudWrappersForSingleEntity", 34, 1);
        public static readonly InteractionItemOrder CreateCrudWrappersForMultipleEntities = order("MainCommands_CreateCrudWrappersForMultipleEntities", 34, 2);
        public static readonly InteractionItemOrder CreateSingleCrudWrapperFromEntityAction = order("MainCommands_CreateSingleCrudWrapperFromEntityAction", 34, 3);
        public static readonly InteractionItemOrder CreateMultipleCrudWrappersFromEntityActions = order("MainCommands_CreateMultipleCrudWrappersFromEntityActions", 34, 4);

        // Multi select operations on guidance
        public static readonly InteractionItemOrder GetGuidanceForConsumersResultsPaneItem = order("MainCommands_GetGuidanceForConsumersResultsPaneItem", 35, 1);

        // Find usages and open all consumers
        public static readonly InteractionItemOrder FindUsages = order("MainCommands_FindUsages", 35, 2);
        /// <summary>
        /// Group 35 spans two headings. The guidance key takes (35, 1) and the find usages run
        /// continues from 2 to 11, so a new entry in group 35 takes sub group 12.
        /// </summary>
        public static readonly InteractionItemOrder FindUsagesInAllESpaces = order("MainCommands_FindUsagesInAllESpaces", 35, 3);
        public static readonly InteractionItemOrder FindUsagesInAllESpacesFromEntityDiagram = order("MainCommands_FindUsagesInAllESpacesFromEntityDiagram", 35, 4);
        public static readonly InteractionItemOrder FindUsagesInAllESpacesFromEntityAttribute = order("MainCommands_FindUsagesInAllESpacesFromEntityAttribute", 35, 5);
        public static readonly InteractionItemOrder FindUsagesInAllESpacesFromStructureAttribute = order("MainCommands_FindUsagesInAllESpacesFromStructureAttribute", 35, 6);
        public static readonly InteractionItemOrder FindUsagesInAllESpacesFromStaticRecord = order("MainCommands_FindUsagesInAllESpacesFromStaticRecord", 35, 7);
        public static readonly InteractionItemOrder FindUsagesInAllESpacesFromEntityAction = order("MainCommands_FindUsagesInAllESpacesFromEntityAction", 35, 8);
        public static readonly InteractionItemOrder FindUsagesInAllESpacesFromRoleAction = order("MainCommands_FindUsagesInAllESpacesFromRoleAction", 35, 9);
        public static readonly InteractionItemOrder FindObjectInAdhocTreeNodeUsages = order("MainCommands_FindObjectInAdhocTreeNodeUsages", 35, 10);
        public static readonly InteractionItemOrder FindInWidgetTreeCommand = order("MainCommands_FindInWidgetTreeCommand", 35, 11);

        /// <summary>
        /// Group 36 pairs each open or refresh key with its FromEntityDiagram form, 1 and 2 then 3
        /// and 4. The plain OpenAllConsumers and RefreshAllOpenConsumers keys are in group 65.
        /// </summary>
        public static readonly InteractionItemOrder OpenAllConsumersFromElement = order("MainCommands_OpenAllConsumersFromElement", 36, 1);
        public static readonly InteractionItemOrder OpenAllConsumersFromElementFromEntityDiagram = order("MainCommands_OpenAllConsumersFromElementFromEntityDiagram", 36, 2);
        public static readonly InteractionItemOrder RefreshAllOpenConsumersFromElement = order("MainCommands_RefreshAllOpenConsumersFromElement", 36, 3);
        public static readonly InteractionItemOrder RefreshAllOpenConsumersFromElementFromEntityDiagram = order("MainCommands_RefreshAllOpenConsumersFromElementFromEntityDiagram", 36, 4);

        // Language resources
        public static readonly InteractionItemOrder ImportLanguageResourcesFromContextMenu = order("MainCommands_ImportLanguageResourcesFromContextMenu", 37, 1);
        /// <summary>
        /// Import and export from the context menu share group 37, at 1 and 2. The FromMenu forms
        /// are split into groups 69 and 70, one entry each.
        /// </summary>
        public static readonly InteractionItemOrder ExportLanguageResourcesFromContextMenu = order("MainCommands_ExportLanguageResourcesFromContextMenu", 37, 2);

        // Expression Text and Widget In-Line Edit Mode
        // Expression related string conversions
        public static readonly InteractionItemOrder ConvertTextToExpression = order("MainCommands_ConvertTextToExpression", 38, 1);
        /// <summary>
        /// Group 38 runs over several headings, from ConvertTextToExpression at 1 up to MergeText
        /// at 32, with no restart at blank lines or headings. A new entry in group 38 takes 33, or
        /// needs later sub groups renumbered to fit in between.
        /// </summary>
        public static readonly InteractionItemOrder ConvertTextInEditModeToExpression = order("MainCommands_ConvertTextInEditModeToExpression", 38, 2);

        // Widget Container related actions
        public static readonly InteractionItemOrder RemoveEnclosingContainerFromChildWidget = order("MainCommands_RemoveEnclosingContainerFromWidget", 38, 3);
        /// <summary>
        /// RemoveEnclosingContainerFromChildWidget, just above, is stored under
        /// MainCommands_RemoveEnclosingContainerFromWidget, without "Child". Lookups in Orders must
        /// use that shorter key, which lands on (38, 3).
        /// </summary>
        public static readonly InteractionItemOrder RemoveEnclosingContainerFromTextWidgetInEditMode = order("MainCommands_RemoveEnclosingContainerFromTextWidgetInEditMode", 38, 4);

        public static readonly InteractionItemOrder RemoveEnclosingContainerFromMultipleSelection = order("MainCommands_RemoveEnclosingContainerFromMultipleSelection", 38, 5);
        public static readonly InteractionItemOrder RemoveContainerFromCaretPosition = order("MainCommands_RemoveContainerFromCaretPosition", 38, 6);
        public static readonly InteractionItemOrder RemoveContainerFromContainer = order("MainCommands_RemoveContainerFromContainer", 38, 7);
        /// <summary>
        /// The enclose keys come in pairs, normal and Alternative: widget at 8 and 9, text widget
        /// in edit mode at 10 and 11, multiple selection at 12 and 13.
        /// </summary>
        public static readonly InteractionItemOrder EncloseWidgetInContainer = order("MainCommands_EncloseWidgetInContainer", 38, 8);
        public static readonly InteractionItemOrder EncloseWidgetInAlternativeContainer = order("MainCommands_EncloseWidgetInAlternativeContainer", 38, 9);
        public static readonly InteractionItemOrder EncloseTextWidgetInEditModeInContainer = order("MainCommands_EncloseTextWidgetInEditModeInContainer", 38, 10);
        public static readonly InteractionItemOrder EncloseTextWidgetInEditModeInAlternativeContainer = order("MainCommands_EncloseTextWidgetInEditModeInAlternativeContainer", 38, 11);
        public static readonly InteractionItemOrder EncloseMultipleSelectionInContainer = order("MainCommands_EncloseMultipleSelectionInContainer", 38, 12);
        public static readonly InteractionItemOrder EncloseMultipleSelectionInAlternativeContainer = order("MainCommands_EncloseMultipleSelectionInAlternativeContainer", 38, 13);

        /// <summary>
        /// The six split keys here are in group 38 at 14 to 19. Their Toolbar counterparts, such as
        /// SplitInTwoToolbar, are separate keys in group 50 at 1 to 6, so moving one set does not
        /// move the other.
        /// </summary>
        public static readonly InteractionItemOrder SplitInTwo = order("MainCommands_SplitInTwo", 38, 14);
        public static readonly InteractionItemOrder SplitInThree = order("MainCommands_SplitInThree", 38, 15);
        public static readonly InteractionItemOrder SplitInFour = order("MainCommands_SplitInFour", 38, 16);
        public static readonly InteractionItemOrder SplitInTwoFromCaret = order("MainCommands_SplitInTwoFromCaret", 38, 17);
        public static readonly InteractionItemOrder SplitInThreeFromCaret = order("MainCommands_SplitInThreeFromCaret", 38, 18);
        public static readonly InteractionItemOrder SplitInFourFromCaret = order("MainCommands_SplitInFourFromCaret", 38, 19);

        public static readonly InteractionItemOrder SwapBranches = order("MainCommands_SwapBranches", 38, 20);

        /// <summary>
        /// As with the container key above, this field's key drops "Child": it is stored as
        /// MainCommands_RemoveEnclosingIfFromWidget at (38, 21).
        /// </summary>
        public static readonly InteractionItemOrder RemoveEnclosingIfFromChildWidget = order("MainCommands_RemoveEnclosingIfFromWidget", 38, 21);
        public static readonly InteractionItemOrder RemoveEnclosingIfFromTextWidgetInEditMode = order("MainCommands_RemoveEnclosingIfFromTextWidgetInEditMode", 38, 22);
        public static readonly InteractionItemOrder RemoveEnclosingIfFromMultipleSelection = order("MainCommands_RemoveEnclosingIfFromMultipleSelection", 38, 23);
        public static readonly InteractionItemOrder RemoveIfFromCaretPosition = order("MainCommands_RemoveIfFromCaretPosition", 38, 24);
        public static readonly InteractionItemOrder RemoveIfFromIf = order("MainCommands_RemoveIfFromIf", 38, 25);
        public static readonly InteractionItemOrder EncloseWidgetInIf = order("MainCommands_EncloseWidgetInIf", 38, 26);
        public static readonly InteractionItemOrder EncloseTextWidgetInEditModeInIf = order("MainCommands_EncloseTextWidgetInEditModeInIf", 38, 27);
        public static readonly InteractionItemOrder EncloseMultipleSelectionInIf = order("MainCommands_EncloseMultipleSelectionInIf", 38, 28);

        /// <summary>
        /// The two extract-to-block keys take 29 and 30 in group 38. The ExtractToAction and
        /// ExtractToServerAction keys are in group 95 at 3 to 6.
        /// </summary>
        public static readonly InteractionItemOrder ExtractToBlockSingleNode = order("MainCommands_ExtractToBlockSingleNode", 38, 29);
        public static readonly InteractionItemOrder ExtractToBlockMultipleWidgets = order("MainCommands_ExtractToBlockMultipleWidgets", 38, 30);

        public static readonly InteractionItemOrder SplitText = order("MainCommands_SplitText", 38, 31);
        /// <summary>
        /// MergeText closes group 38 at 32. RemoveLink below opens group 39.
        /// </summary>
        public static readonly InteractionItemOrder MergeText = order("MainCommands_MergeText", 38, 32);

        /// <summary>
        /// Group 39 runs from 1 to 10: four unlink keys, five link keys from 5 to 9, then
        /// ConvertToAutoComplete at 10.
        /// </summary>
        public static readonly InteractionItemOrder RemoveLink = order("MainCommands_RemoveLink", 39, 1);
        public static readonly InteractionItemOrder UnlinkWidget = order("MainCommands_UnlinkWidget", 39, 2);
        public static readonly InteractionItemOrder UnlinkWidgets = order("MainCommands_UnlinkWidgets", 39, 3);
        public static readonly InteractionItemOrder UnlinkWidgetFromTextSelection = order("MainCommands_UnlinkWidgetFromTextSelection", 39, 4);

        public static readonly InteractionItemOrder LinkWidgetWithDestinationPropertyTo = order("MainCommands_LinkWidgetWithDestinationPropertyTo", 39, 5);
        public static readonly InteractionItemOrder LinkWidgetWithoutDestinationPropertyTo = order("MainCommands_LinkWidgetWithoutDestinationPropertyTo", 39, 6);
        public static readonly InteractionItemOrder LinkWidgetsWithoutDestinationPropertyTo = order("MainCommands_LinkWidgetsWithoutDestinationPropertyTo", 39, 7);
        public static readonly InteractionItemOrder LinkWidgetTo = order("MainCommands_LinkWidgetTo", 39, 8);
        public static readonly InteractionItemOrder LinkTextSelectionTo = order("MainCommands_LinkTextSelectionTo", 39, 9);

        public static readonly InteractionItemOrder ConvertToAutoComplete = order("MainCommands_ConvertToAutoComplete", 39, 10);

        // Widget attributes
        public static readonly InteractionItemOrder EditDataTableAttributeFormula = order("MainCommands_EditDataTableAttributeFormula", 40, 1);
        /// <summary>
        /// The widget attribute keys are spread over four main groups: formula and group-by in 40,
        /// filter in 41, the enumerate filter in 42, and hide and delete in 43.
        /// </summary>
        public static readonly InteractionItemOrder GroupByDataTableAttribute = order("MainCommands_GroupByDataTableAttribute", 40, 2);
        public static readonly InteractionItemOrder FilterDataTableAttribute = order("MainCommands_FilterDataTableAttribute", 41, 1);
        public static readonly InteractionItemOrder EditEnumerateFilter = order("MainCommands_EditEnumerateFilter", 42, 1);
        public static readonly InteractionItemOrder HideDataTableAttribute = order("MainCommands_HideDataTableAttribute", 43, 1);
        public static readonly InteractionItemOrder DeleteDataTableAttribute = order("MainCommands_DeleteDataTableAttribute", 43, 2);

        // Keyboard
        public static readonly InteractionItemOrder MoveUp = order("MainCommands_MoveUp", 44, 1);
        /// <summary>
        /// MoveUp and MoveDown share group 44. AbstractInsertWidget is alone in 45. The
        /// property-pane move keys MoveUpFromProperty and MoveDownFromProperty are separate entries
        /// in group 91.
        /// </summary>
        public static readonly InteractionItemOrder MoveDown = order("MainCommands_MoveDown", 44, 2);
        public static readonly InteractionItemOrder AbstractInsertWidget = order("MainCommands_AbstractInsertWidget", 45, 1);

        /// <summary>
        /// Group 46 runs from 1 to 8. ToggleExpandAll is (46, 1), and the three device keys,
        /// Smartphone, Tablet and Desktop, take 5, 6 and 7 before the landscape key at 8.
        /// </summary>
        public static readonly InteractionItemOrder ToggleExpandAll = order("MainCommands_ToggleExpandAll", 46, 1);
        public static readonly InteractionItemOrder TogglePreviewMode = order("MainCommands_TogglePreviewMode", 46, 2);
        public static readonly InteractionItemOrder ToggleShowContentTree = order("MainCommands_ToggleShowContentTree", 46, 3);
        public static readonly InteractionItemOrder ToggleStylesEditor = order("MainCommands_ToggleStylesEditor", 46, 4);
        public static readonly InteractionItemOrder ToggleSmartphone = order("MainCommands_ToggleSmartphone", 46, 5);
        public static readonly InteractionItemOrder ToggleTablet = order("MainCommands_ToggleTablet", 46, 6);
        public static readonly InteractionItemOrder ToggleDesktop = order("MainCommands_ToggleDesktop", 46, 7);
        public static readonly InteractionItemOrder ToggleLandscapeMode = order("MainCommands_ToggleLandscapeMode", 46, 8);

        /// <summary>
        /// Group 47 has the three text style toggles at 1 to 3, then the style sheet and theme
        /// editor keys at 4 and 5.
        /// </summary>
        public static readonly InteractionItemOrder ToggleBold = order("MainCommands_ToggleBold", 47, 1);
        public static readonly InteractionItemOrder ToggleItalic = order("MainCommands_ToggleItalic", 47, 2);
        public static readonly InteractionItemOrder ToggleUnderline = order("MainCommands_ToggleUnderline", 47, 3);
        public static readonly InteractionItemOrder OpenStyleSheetEditor = order("MainCommands_OpenStyleSheetEditor", 47, 4);
        public static readonly InteractionItemOrder OpenThemeEditorFromScreenTopBar = order("MainCommands_OpenThemeEditorFromScreenTopBar", 47, 5);

        /// <summary>
        /// Group 48 puts the three current align keys at 1 to 3 and their Legacy keys at 4 to 6, in
        /// the same left, center, right order.
        /// </summary>
        public static readonly InteractionItemOrder ToggleAlignLeft = order("MainCommands_ToggleAlignLeft", 48, 1);
        public static readonly InteractionItemOrder ToggleAlignCenter = order("MainCommands_ToggleAlignCenter", 48, 2);
        public static readonly InteractionItemOrder ToggleAlignRight = order("MainCommands_ToggleAlignRight", 48, 3);
        public static readonly InteractionItemOrder ToggleAlignLeftLegacy = order("MainCommands_ToggleAlignLeftLegacy", 48, 4);
        public static readonly InteractionItemOrder ToggleAlignCenterLegacy = order("MainCommands_ToggleAlignCenterLegacy", 48, 5);
        public static readonly InteractionItemOrder ToggleAlignRightLegacy = order("MainCommands_ToggleAlignRightLegacy", 48, 6);

        /// <summary>
        /// Group 49 interleaves row and item moves: MoveRowUp 1, MoveItemUp 2, MoveRowDown 3,
        /// MoveItemDown 4. The column, insert and delete keys follow, and SplitCell ends the group
        /// at 17.
        /// </summary>
        public static readonly InteractionItemOrder MoveRowUp = order("MainCommands_MoveRowUp", 49, 1);
        public static readonly InteractionItemOrder MoveItemUp = order("MainCommands_MoveItemUp", 49, 2);
        public static readonly InteractionItemOrder MoveRowDown = order("MainCommands_MoveRowDown", 49, 3);
        public static readonly InteractionItemOrder MoveItemDown = order("MainCommands_MoveItemDown", 49, 4);
        public static readonly InteractionItemOrder MoveColumnLeft = order("MainCommands_MoveColumnLeft", 49, 5);
        public static readonly InteractionItemOrder MoveColumnRight = order("MainCommands_MoveColumnRight", 49, 6);
        public static readonly InteractionItemOrder InsertColumnToTheLeft = order("MainCommands_InsertColumnToTheLeft", 49, 7);
        public static readonly InteractionItemOrder InsertColumnToTheRight = order("MainCommands_InsertColumnToTheRight", 49, 8);
        public static readonly InteractionItemOrder InsertRowAbove = order("MainCommands_InsertRowAbove", 49, 9);
        public static readonly InteractionItemOrder InsertRowBelow = order("MainCommands_InsertRowBelow", 49, 10);
        public static readonly InteractionItemOrder InsertItemBefore = order("MainCommands_InsertItemBefore", 49, 11);
        public static readonly InteractionItemOrder InsertItemAfter = order("MainCommands_InsertItemAfter", 49, 12);
        public static readonly InteractionItemOrder DeleteColumn = order("MainCommands_DeleteColumn", 49, 13);
        public static readonly InteractionItemOrder DeleteRow = order("MainCommands_DeleteRow", 49, 14);
        public static readonly InteractionItemOrder DeleteItem = order("MainCommands_DeleteItem", 49, 15);
        public static readonly InteractionItemOrder MergeCells = order("MainCommands_MergeCells", 49, 16);
        public static readonly InteractionItemOrder SplitCell = order("MainCommands_SplitCell", 49, 17);

        /// <summary>
        /// The Toolbar split keys take group 50. Their sub groups repeat the order of the group 38
        /// keys, plain forms at 1 to 3 and FromCaret forms at 4 to 6.
        /// </summary>
        public static readonly InteractionItemOrder SplitInTwoToolbar = order("MainCommands_SplitInTwoToolbar", 50, 1);
        public static readonly InteractionItemOrder SplitInThreeToolbar = order("MainCommands_SplitInThreeToolbar", 50, 2);
        public static readonly InteractionItemOrder SplitInFourToolbar = order("MainCommands_SplitInFourToolbar", 50, 3);
        public static readonly InteractionItemOrder SplitInTwoToolbarFromCaret = order("MainCommands_SplitInTwoToolbarFromCaret", 50, 4);
        public static readonly InteractionItemOrder SplitInThreeToolbarFromCaret = order("MainCommands_SplitInThreeToolbarFromCaret", 50, 5);
        public static readonly InteractionItemOrder SplitInFourToolbarFromCaret = order("MainCommands_SplitInFourToolbarFromCaret", 50, 6);

        // Unit Test IDE (Output)
        public static readonly InteractionItemOrder CopyTestOutput = order("MainCommands_CopyTestOutput", 51, 1);

        /// <summary>
        /// Group 51 holds the two test output keys: CopyTestOutput at 1 and this one at 2.
        /// </summary>
        public static readonly InteractionItemOrder ExportTestOutputToExcel = order("MainCommands_ExportTestOutputToExcel", 51, 2);

        // Images Upload
        public static readonly InteractionItemOrder ImportImageFromSingleRecordTableContextMenu = order("MainCommands_ImportImageFromSingleRecordTableContextMenu", 52, 1);

        // Text editors
        public static readonly InteractionItemOrder UndoInTextEditors = order("MainCommands_UndoInTextEditors", 53, 1);
        /// <summary>
        /// The text editor undo/redo pair has its own group, 53, apart from Undo and Redo in group
        /// 24 and the toolbar pair in group 57.
        /// </summary>
        public static readonly InteractionItemOrder RedoInTextEditors = order("MainCommands_RedoInTextEditors", 53, 2);

        /// <summary>
        /// Group 54 holds only the comment and uncomment keys, at 1 and 2.
        /// </summary>
        public static readonly InteractionItemOrder CommentLines = order("MainCommands_CommentLines", 54, 1);
        public static readonly InteractionItemOrder UncommentLines = order("MainCommands_UncommentLines", 54, 2);

        /// <summary>
        /// Group 55 spans two headings. These three keys take 1 to 3, and FindStyleUsages under the
        /// Style Sheet Editor heading continues at (55, 4), so the next free sub group is 5.
        /// </summary>
        public static readonly InteractionItemOrder SynchronizeScopeTree = order("MainCommands_SynchronizeScopeTree", 55, 1);
        public static readonly InteractionItemOrder GoToDefinitionFromExpressionEditorCaretPosition = order("MainCommands_GoToDefinitionFromExpressionEditorCaretPosition", 55, 2);

        public static readonly InteractionItemOrder CompleteWord = order("MainCommands_CompleteWord", 55, 3);

        // Style Sheet Editor
        public static readonly InteractionItemOrder FindStyleUsages = order("MainCommands_FindStyleUsages", 55, 4);

        // Icon file operations
        public static readonly InteractionItemOrder UseDefaultIconFromContextMenu = order("MainCommands_UseDefaultIconFromContextMenu", 56, 1);
        /// <summary>
        /// Group 56 holds the icon keys from 1 to 5: two context menu keys, SaveIcon, then two
        /// FromProperty keys.
        /// </summary>
        public static readonly InteractionItemOrder ChangeIconFromContextMenu = order("MainCommands_ChangeIconFromContextMenu", 56, 2);
        public static readonly InteractionItemOrder SaveIcon = order("MainCommands_SaveIcon", 56, 3);
        public static readonly InteractionItemOrder ChangeIconFromProperty = order("MainCommands_ChangeIconFromProperty", 56, 4);
        public static readonly InteractionItemOrder SaveIconFromProperty = order("MainCommands_SaveIconFromProperty", 56, 5);

        // Toolbar Commands
        public static readonly InteractionItemOrder ToolBarUndo = order("MainCommands_ToolBarUndo", 57, 1);
        /// <summary>
        /// The toolbar undo/redo pair is group 57. The update and push keys below open group 58, so
        /// the two pairs never share a main group.
        /// </summary>
        public static readonly InteractionItemOrder ToolBarRedo = order("MainCommands_ToolBarRedo", 57, 2);
        public static readonly InteractionItemOrder UpdateFromToolBar = order("MainCommands_UpdateFromToolBar", 58, 1);
        public static readonly InteractionItemOrder PushFromToolBar = order("MainCommands_PushFromToolBar", 58, 2);

        // Help menu
        public static readonly InteractionItemOrder Help = order("MainCommands_Help", 59, 1);
        /// <summary>
        /// The Help heading covers groups 59 to 64. Help and ShowGuidedTour share 59, and the trial
        /// banner key is alone in 60.
        /// </summary>
        public static readonly InteractionItemOrder ShowGuidedTour = order("MainCommands_ShowGuidedTour", 59, 2);
        public static readonly InteractionItemOrder ShowStandardEditionTrialBanner = order("MainCommands_ShowStandardEditionTrialBanner", 60, 1);

        /// <summary>
        /// Group 61 runs from 1 to 4. Group 62 below starts with WhatsNew, whose key is
        /// MainCommands_ReleaseNotes, while ShowReleaseNotes is stored as
        /// MainCommands_ShowReleaseNotes. The two keys are distinct.
        /// </summary>
        public static readonly InteractionItemOrder ShowChat = order("MainCommands_ShowChat", 61, 1);
        public static readonly InteractionItemOrder CSATGiveUsFeedback = order("MainCommands_CSATGiveUsFeedback", 61, 2);
        public static readonly InteractionItemOrder OpenSupportCase = order("MainCommands_OpenSupportCase", 61, 3);
        public static readonly InteractionItemOrder WhatsNewBar = order("MainCommands_WhatsNewBar", 61, 4);
        public static readonly InteractionItemOrder WhatsNew = order("MainCommands_ReleaseNotes", 62, 1);
        public static readonly InteractionItemOrder ShowReleaseNotes = order("MainCommands_ShowReleaseNotes", 62, 2);
        public static readonly InteractionItemOrder Shortcuts = order("MainCommands_Shortcuts", 62, 3);
        public static readonly InteractionItemOrder About = order("MainCommands_About", 62, 4);
        /// <summary>
        /// The new-version check and GetHelpToolBar each sit alone, in groups 63 and 64.
        /// </summary>
        public static readonly InteractionItemOrder CheckForNewVersionMenu = order("MainCommands_CheckForNewVersionMenu", 63, 1);
        public static readonly InteractionItemOrder GetHelpToolBar = order("MainCommands_GetHelpToolBar", 64, 1);

        // Module menu
        public static readonly InteractionItemOrder SearchInOtherModulesFromModuleMenu = order("MainCommands_SearchInOtherModulesFromModuleMenu", 65, 1);
        /// <summary>
        /// The Module menu heading spans two groups: 65 from 1 to 5, and 66 for the two outdated
        /// consumer keys.
        /// </summary>
        public static readonly InteractionItemOrder AddRemoveReferencesFromMenu = order("MainCommands_AddRemoveReferencesFromMenu", 65, 2);
        public static readonly InteractionItemOrder RemoveUnusedElementsFromMenu = order("MainCommands_RemoveUnusedElementsFromMenu", 65, 3);
        public static readonly InteractionItemOrder OpenAllConsumers = order("MainCommands_OpenAllConsumers", 65, 4);
        public static readonly InteractionItemOrder RefreshAllOpenConsumers = order("MainCommands_RefreshAllOpenConsumers", 65, 5);
        public static readonly InteractionItemOrder OpenOutdatedConsumer = order("MainCommands_OpenOutdatedConsumer", 66, 1);
        public static readonly InteractionItemOrder OpenAndRefreshOutdatedConsumer = order("MainCommands_OpenAndRefreshOutdatedConsumer", 66, 2);

        // Process menu
        public static readonly InteractionItemOrder Clone = order("MainCommands_Clone", 67, 1);
        /// <summary>
        /// ConvertToReactiveCommand (67, 2) and ConvertToReactive (67, 4) are different keys.
        /// ConvertModuleToReactive is a third key, at (125, 2), so none of them overwrites another.
        /// </summary>
        public static readonly InteractionItemOrder ConvertToReactiveCommand = order("MainCommands_ConvertToReactiveCommand", 67, 2);
        public static readonly InteractionItemOrder ConvertModuleToService = order("MainCommands_ConvertModuleToService", 67, 3);
        public static readonly InteractionItemOrder ConvertToReactive = order("MainCommands_ConvertToReactive", 67, 4);
        public static readonly InteractionItemOrder ConvertModuleToLibrary = order("MainCommands_ConvertModuleToLibrary", 67, 5);
        public static readonly InteractionItemOrder ConvertTraditionalModuleToLibrary = order("MainCommands_ConvertTraditionalModuleToLibrary", 67, 6);
        public static readonly InteractionItemOrder ConvertServiceModuleToLibrary = order("MainCommands_ConvertServiceModuleToLibrary", 67, 7);
        public static readonly InteractionItemOrder MergeWithPublishedVersionFromMenu = order("MainCommands_MergeWithPublishedVersionFromMenu", 67, 8);
        public static readonly InteractionItemOrder CompareWithPublishedVersionFromMenu = order("MainCommands_CompareWithPublishedVersionFromMenu", 67, 9);
        public static readonly InteractionItemOrder CompareWithAnotherVersionOrFileFromMenu = order("MainCommands_CompareWithAnotherVersionOrFileFromMenu", 67, 10);
        /// <summary>
        /// The key ends in _ExtFile, like the SaveAs key below. Both are longer than the field
        /// names suggest, so lookups by field name would miss them.
        /// </summary>
        public static readonly InteractionItemOrder CompareWithFileUsingBase = order("MainCommands_CompareWithFileUsingBase_ExtFile", 67, 11);
        // Insert menu
        public static readonly InteractionItemOrder ImportImageFromInsertMenu = order("MainCommands_ImportImageFromInsertMenu", 68, 1);
        /// <summary>
        /// Group 68 holds the two Insert menu import keys. The similar image key from the entity
        /// context menu is in group 102 at 5.
        /// </summary>
        public static readonly InteractionItemOrder ImportEntitiesFromExcelFromInsertMenu = order("MainCommands_ImportEntitiesFromExcelFromInsertMenu", 68, 2);
        // Language Resources
        public static readonly InteractionItemOrder ImportLanguageResourcesFromMenu = order("MainCommands_ImportLanguageResourcesFromMenu", 69, 1);
        /// <summary>
        /// Export from the menu is alone in group 70. It does not share a group with the import key
        /// in 69.
        /// </summary>
        public static readonly InteractionItemOrder ExportLanguageResourcesFromMenu = order("MainCommands_ExportLanguageResourcesFromMenu", 70, 1);
        // Save menu
        public static readonly InteractionItemOrder Save = order("MainCommands_Save", 71, 1);
        /// <summary>
        /// Stored as MainCommands_SaveAs_ExtFile. The plain key MainCommands_SaveAs belongs to
        /// SaveImageAs at (26, 2), so the two do not collide.
        /// </summary>
        public static readonly InteractionItemOrder SaveAs = order("MainCommands_SaveAs_ExtFile", 71, 2);
        /// <summary>
        /// Group 72 has no heading and follows Save, which has group 71 to itself together with
        /// SaveAs. It holds ShowModelFeaturesUsages at 1 and the lock and unlock keys at 2 and 3.
        /// </summary>
        public static readonly InteractionItemOrder ShowModelFeaturesUsages = order("MainCommands_ShowModelFeaturesUsages", 72, 1);
        public static readonly InteractionItemOrder LockModule = order("MainCommands_LockModule", 72, 2);
        public static readonly InteractionItemOrder UnlockModule = order("MainCommands_UnlockModule", 72, 3);
        // Close menu
        public static readonly InteractionItemOrder Close = order("MainCommands_Close", 73, 1);
        /// <summary>
        /// Group 73 runs from 1 to 6, starting with Close. The CloseModule family follows in the
        /// order module, others, to the right, to the left, all.
        /// </summary>
        public static readonly InteractionItemOrder CloseModule = order("MainCommands_CloseModule", 73, 2);
        public static readonly InteractionItemOrder CloseOtherModules = order("MainCommands_CloseOtherModules", 73, 3);
        public static readonly InteractionItemOrder CloseModulesToTheRight = order("MainCommands_CloseModulesToTheRight", 73, 4);
        public static readonly InteractionItemOrder CloseModulesToTheLeft = order("MainCommands_CloseModulesToTheLeft", 73, 5);
        public static readonly InteractionItemOrder CloseAllModules = order("MainCommands_CloseAllModules", 73, 6);

        // Debug menu
        public static readonly InteractionItemOrder ToggleRecordSessionByKey = order("MainCommands_ToggleRecordSessionByKey", 74, 1);
        /// <summary>
        /// Group 74 runs from 1 to 7: two recording toggles, three insert keys and two run keys.
        /// </summary>
        public static readonly InteractionItemOrder ToggleRecordSessionByPath = order("MainCommands_ToggleRecordSessionByPath", 74, 2);
        public static readonly InteractionItemOrder InsertValidation = order("MainCommands_InsertValidation", 74, 3);
        public static readonly InteractionItemOrder InsertSelection = order("MainCommands_InsertSelection", 74, 4);
        public static readonly InteractionItemOrder InsertOpenProperty = order("MainCommands_InsertOpenProperty", 74, 5);
        public static readonly InteractionItemOrder RunRecordedSession = order("MainCommands_RunRecordedSession", 74, 6);
        public static readonly InteractionItemOrder RunRecordedSessionWithNoPersistedBreakpoints = order("MainCommands_RunRecordedSessionWithNoPersistedBreakpoints", 74, 7);

        // View menu
        public static readonly InteractionItemOrder ZoomOut = order("MainCommands_ZoomOut", 75, 1);
        /// <summary>
        /// The View menu starts with two zoom step keys in group 75. Fixed zoom levels come next in
        /// group 76, from 1 to 9, so Zoom100 is (76, 5).
        /// </summary>
        public static readonly InteractionItemOrder ZoomIn = order("MainCommands_ZoomIn", 75, 2);
        public static readonly InteractionItemOrder Zoom25 = order("MainCommands_Zoom25", 76, 1);
        public static readonly InteractionItemOrder Zoom35 = order("MainCommands_Zoom35", 76, 2);
        public static readonly InteractionItemOrder Zoom50 = order("MainCommands_Zoom50", 76, 3);
        public static readonly InteractionItemOrder Zoom75 = order("MainCommands_Zoom75", 76, 4);
        public static readonly InteractionItemOrder Zoom100 = order("MainCommands_Zoom100", 76, 5);
        public static readonly InteractionItemOrder Zoom125 = order("MainCommands_Zoom125", 76, 6);
        public static readonly InteractionItemOrder Zoom150 = order("MainCommands_Zoom150", 76, 7);
        public static readonly InteractionItemOrder Zoom175 = order("MainCommands_Zoom175", 76, 8);
        public static readonly InteractionItemOrder Zoom200 = order("MainCommands_Zoom200", 76, 9);
        /// <summary>
        /// ToggleShowGrid is alone in group 77. The seven ShowTab keys in group 78 use the tab
        /// number as their sub group, so ShowTab5 is (78, 5).
        /// </summary>
        public static readonly InteractionItemOrder ToggleShowGrid = order("MainCommands_ToggleShowGrid", 77, 1);
        public static readonly InteractionItemOrder ShowTab1 = order("MainCommands_ShowTab1", 78, 1);
        public static readonly InteractionItemOrder ShowTab2 = order("MainCommands_ShowTab2", 78, 2);
        public static readonly InteractionItemOrder ShowTab3 = order("MainCommands_ShowTab3", 78, 3);
        public static readonly InteractionItemOrder ShowTab4 = order("MainCommands_ShowTab4", 78, 4);
        public static readonly InteractionItemOrder ShowTab5 = order("MainCommands_ShowTab5", 78, 5);
        public static readonly InteractionItemOrder ShowTab6 = order("MainCommands_ShowTab6", 78, 6);
        public static readonly InteractionItemOrder ShowTab7 = order("MainCommands_ShowTab7", 78, 7);
        /// <summary>
        /// SynchronizeESpaceTree is alone in group 79. SynchronizeScopeTree is a different key at
        /// (55, 1).
        /// </summary>
        public static readonly InteractionItemOrder SynchronizeESpaceTree = order("MainCommands_SynchronizeESpaceTree", 79, 1);
        // Run menu
        public static readonly InteractionItemOrder Run = order("MainCommands_Run", 80, 1);
        /// <summary>
        /// Stored as MainCommands_StartDebugger at (80, 2). RunFromModuleMenu in group 3 uses
        /// MainCommands_StartDebuggerToolBar, so the two do not overwrite each other.
        /// </summary>
        public static readonly InteractionItemOrder StartDebugger = order("MainCommands_StartDebugger", 80, 2);
        public static readonly InteractionItemOrder StopDebugging = order("MainCommands_StopDebugging", 80, 3);
        public static readonly InteractionItemOrder SuspendCurrentRequests = order("MainCommands_SuspendCurrentRequests", 80, 4);
        /// <summary>
        /// The Run menu spans groups 80, 81 and 82. Request control and stepping take 81 from 1 to
        /// 5, and BreakOnAllErrors opens 82.
        /// </summary>
        public static readonly InteractionItemOrder AbortRequest = order("MainCommands_AbortRequest", 81, 1);
        public static readonly InteractionItemOrder ContinueRequest = order("MainCommands_ContinueRequest", 81, 2);
        public static readonly InteractionItemOrder StepOver = order("MainCommands_StepOver", 81, 3);
        public static readonly InteractionItemOrder StepInto = order("MainCommands_StepInto", 81, 4);
        public static readonly InteractionItemOrder StepOut = order("MainCommands_StepOut", 81, 5);
        public static readonly InteractionItemOrder BreakOnAllErrors = order("MainCommands_BreakOnAllErrors", 82, 1);
        public static readonly InteractionItemOrder SelectEntryESpace = order("MainCommands_SelectEntryESpace", 82, 2);
        public static readonly InteractionItemOrder SelectPTAEntryPoint = order("MainCommands_SelectPTAEntryPoint", 82, 3);

        // Locals and Watches
        public static readonly InteractionItemOrder GoToDefinitionFromVariableValue = order("MainCommands_GoToDefinitionFromVariableValue", 83, 1);
        /// <summary>
        /// Group 83 runs from 1 to 21 across breakpoints and watches. Object, caret position and
        /// text widget forms repeat for add, remove, toggle and continue, so a new form in the
        /// middle would shift every later number.
        /// </summary>
        public static readonly InteractionItemOrder GoToDefinitionFromBreakpoint = order("MainCommands_GoToDefinitionFromBreakpoint", 83, 2);
        public static readonly InteractionItemOrder AddBreakpointToObject = order("MainCommands_AddBreakpointToObject", 83, 3);
        public static readonly InteractionItemOrder RemoveBreakpointFromObject = order("MainCommands_RemoveBreakpointFromObject", 83, 4);
        public static readonly InteractionItemOrder EnableOrDisableBreakpointForObject = order("MainCommands_EnableOrDisableBreakpointForObject", 83, 5);
        public static readonly InteractionItemOrder AddBreakpointToCaretPosition = order("MainCommands_AddBreakpointToCaretPosition", 83, 6);
        public static readonly InteractionItemOrder RemoveBreakpointFromCaretPosition = order("MainCommands_RemoveBreakpointFromCaretPosition", 83, 7);
        public static readonly InteractionItemOrder EnableOrDisableBreakpointForCaretPosition = order("MainCommands_EnableOrDisableBreakpointForCaretPosition", 83, 8);
        public static readonly InteractionItemOrder AddBreakpointToTextWidgetInEditMode = order("MainCommands_AddBreakpointToTextWidgetInEditMode", 83, 9);
        public static readonly InteractionItemOrder RemoveBreakpointFromTextWidgetInEditMode = order("MainCommands_RemoveBreakpointFromTextWidgetInEditMode", 83, 10);
        public static readonly InteractionItemOrder EnableOrDisableBreakpointForTextWidgetInEditMode = order("MainCommands_EnableOrDisableBreakpointForTextWidgetInEditMode", 83, 11);
        public static readonly InteractionItemOrder RemoveBreakpoint = order("MainCommands_RemoveBreakpoint", 83, 12);
        public static readonly InteractionItemOrder EnableOrDisableBreakpoint = order("MainCommands_EnableOrDisableBreakpoint", 83, 13);
        public static readonly InteractionItemOrder AddWatchToObject = order("MainCommands_AddWatchToObject", 83, 14);
        public static readonly InteractionItemOrder AddWatchToCaretPosition = order("MainCommands_AddWatchToCaretPosition", 83, 15);
        public static readonly InteractionItemOrder AddWatchToTextWidgetInEditMode = order("MainCommands_AddWatchToTextWidgetInEditMode", 83, 16);
        public static readonly InteractionItemOrder AddWatch = order("MainCommands_AddWatch", 83, 17);
        public static readonly InteractionItemOrder RemoveWatch = order("MainCommands_RemoveWatch", 83, 18);
        public static readonly InteractionItemOrder ContinueToObjectBreakpoint = order("MainCommands_ContinueToObjectBreakpoint", 83, 19);
        public static readonly InteractionItemOrder ContinueToCaretPositionBreakpoint = order("MainCommands_ContinueToCaretPositionBreakpoint", 83, 20);
        public static readonly InteractionItemOrder ContinueToTextWidgetInEditModeBreakpoint = order("MainCommands_ContinueToTextWidgetInEditModeBreakpoint", 83, 21);

        //Breakpoints List
        public static readonly InteractionItemOrder RemoveAllBreakpoints = order("MainCommands_RemoveAllBreakpoints", 84, 1);
        /// <summary>
        /// Group 84 holds the bulk breakpoint keys at 1 to 3 and the two remove-all-watches keys at
        /// 4 and 5.
        /// </summary>
        public static readonly InteractionItemOrder EnableAllBreakpoints = order("MainCommands_EnableAllBreakpoints", 84, 2);
        public static readonly InteractionItemOrder DisableAllBreakpoints = order("MainCommands_DisableAllBreakpoints", 84, 3);
        public static readonly InteractionItemOrder RemoveAllWatches = order("MainCommands_RemoveAllWatches", 84, 4);
        public static readonly InteractionItemOrder RemoveAllWatchesDebuggerMenu = order("MainCommands_RemoveAllWatchesDebuggerMenu", 84, 5);

        /// <summary>
        /// The widget show keys take group 85 from 1 to 3. GoToDefinitionFromMessage is alone in
        /// group 86.
        /// </summary>
        public static readonly InteractionItemOrder WidgetShowAll = order("MainCommands_WidgetShowAll", 85, 1);
        public static readonly InteractionItemOrder WidgetShowTrueOrPreview = order("MainCommands_WidgetShowTrueOrPreview", 85, 2);
        public static readonly InteractionItemOrder WidgetShowFalse = order("MainCommands_WidgetShowFalse", 85, 3);

        public static readonly InteractionItemOrder GoToDefinitionFromMessage = order("MainCommands_GoToDefinitionFromMessage", 86, 1);

        // Make element valid
        public static readonly InteractionItemOrder CreateDefaultImplementationFromRequiredPropertyValue_Property = order("MainCommands_CreateDefaultImplementationFromRequiredPropertyValue_Property", 87, 1);
        /// <summary>
        /// Group 87 runs from 1 to 42 without restarting, including the lines under the exposing
        /// events heading. A new entry in group 87 takes 43 unless it is placed mid-run.
        /// </summary>
        public static readonly InteractionItemOrder CreateDefaultImplementationFromRequiredPropertyValue_PropertyIn = order("MainCommands_CreateDefaultImplementationFromRequiredPropertyValue_PropertyIn", 87, 2);
        public static readonly InteractionItemOrder CreateDefaultImplementationFromRequiredPropertyValue_PropertyIn_WithPrevious = order("MainCommands_CreateDefaultImplementationFromRequiredPropertyValue_PropertyIn_WithPrevious", 87, 3);
        public static readonly InteractionItemOrder CreateDefaultImplementationFromInvalidOptionalPropertyValue_PropertyIn_WithPrevious = order("MainCommands_CreateDefaultImplementationFromInvalidOptionalPropertyValue_PropertyIn_WithPrevious", 87, 4);
        public static readonly InteractionItemOrder DeleteInvalidOptionalPropertyValue = order("MainCommands_DeleteInvalidOptionalPropertyValue", 87, 5);
        public static readonly InteractionItemOrder CreateParameterFromInputParametersConsumer = order("MainCommands_CreateParameterFromInputParametersConsumer", 87, 6);
        public static readonly InteractionItemOrder CreateParameterFromReferenceParametersConsumer = order("MainCommands_CreateParameterFromReferenceParametersConsumer", 87, 7);
        public static readonly InteractionItemOrder CreateParameterFromCallFunctionExpressionElement = order("MainCommands_CreateParameterFromCallFunctionExpressionElement", 87, 8);
        public static readonly InteractionItemOrder DeleteUnusedElement = order("MainCommands_DeleteUnusedElement", 87, 9);
        public static readonly InteractionItemOrder DeleteUnusedLink = order("MainCommands_DeleteUnusedLink", 87, 10);
        public static readonly InteractionItemOrder DeleteQueryRecordWithoutRecord = order("MainCommands_DeleteQueryRecordWithoutRecord", 87, 11);
        public static readonly InteractionItemOrder DeleteRepeatedSortElement = order("MainCommands_DeleteRepeatedSortElement", 87, 12);
        /// <summary>
        /// DeleteUnexpectedArgumentFromCallFunctionExpressionElement (87, 13) and the AllSimilar
        /// form (87, 18) are separate keys, five sub groups apart, with four other AllSimilar keys
        /// between them.
        /// </summary>
        public static readonly InteractionItemOrder DeleteUnexpectedArgumentFromCallFunctionExpressionElement = order("MainCommands_DeleteUnexpectedArgumentFromCallFunctionExpressionElement", 87, 13);
        public static readonly InteractionItemOrder DeleteAllSimilarUnusedArgumentsFromInputParametersConsumer = order("MainCommands_DeleteAllSimilarUnusedArgumentsFromInputParametersConsumer", 87, 14);
        public static readonly InteractionItemOrder DeleteAllSimilarUnusedReferenceParameterArgumentsFromConsumer = order("MainCommands_DeleteAllSimilarUnusedReferenceParameterArgumentsFromConsumer", 87, 15);
        public static readonly InteractionItemOrder DeleteAllSimilarUnusedPlaceholderArgumentsFromWebBlockInstance = order("MainCommands_DeleteAllSimilarUnusedPlaceholderArgumentsFromWebBlockInstance", 87, 16);
        public static readonly InteractionItemOrder DeleteAllSimilarUnusedCustomEventHandlerFromCustomEventsConsumer = order("MainCommands_DeleteAllSimilarUnusedCustomEventHandlerFromCustomEventsConsumer", 87, 17);
        public static readonly InteractionItemOrder DeleteAllSimilarUnexpectedArgumentsFromCallFunctionExpressionElement = order("MainCommands_DeleteAllSimilarUnexpectedArgumentsFromCallFunctionExpressionElement", 87, 18);
        public static readonly InteractionItemOrder SetParameterOptionalFromInputParametersConsumer = order("MainCommands_SetParameterOptionalFromInputParametersConsumer", 87, 19);
        public static readonly InteractionItemOrder SetCustomEventOptionalFromCustomEventsConsumer = order("MainCommands_SetCustomEventOptionalFromCustomEventsConsumer", 87, 20);
        public static readonly InteractionItemOrder SetParameterOptionalFromArgumentExpressionElement = order("MainCommands_SetParameterOptionalFromArgumentExpressionElement", 87, 21);
        // Exposing client-side events - R11-54701: Quick fix to expose events
        public static readonly InteractionItemOrder ExposeProcessEvents = order("MainCommands_ExposeProcessEvents", 87, 22);
        /// <summary>
        /// Still group 87, at sub group 23, after ExposeProcessEvents at 22. The heading above does
        /// not start a new group.
        /// </summary>
        public static readonly InteractionItemOrder SetUpdateBehaviorToChangedAttributes = order("MainCommands_SetUpdateBehaviorToChangedAttributes", 87, 23);

        public static readonly InteractionItemOrder FixIncompatibleDataTypesInBinaryOperator = order("MainCommands_FixIncompatibleDataTypesInBinaryOperator", 87, 24);
        public static readonly InteractionItemOrder FixIncompatibleDataTypesInBinaryOperator2 = order("MainCommands_FixIncompatibleDataTypesInBinaryOperator2", 87, 25);
        public static readonly InteractionItemOrder FixIncompatibleDataTypesInIdentifier = order("MainCommands_FixIncompatibleDataTypesInIdentifier", 87, 26);

        public static readonly InteractionItemOrder FixInputMandatory = order("MainCommands_FixInputMandatory", 87, 27);
        /// <summary>
        /// The mandatory and max-length fix keys alternate Input and Attribute: 27 and 28, then the
        /// ComboBox forms at 29 and 30, then max length at 31 and 32.
        /// </summary>
        public static readonly InteractionItemOrder FixAttributeMandatory = order("MainCommands_FixAttributeMandatory", 87, 28);
        public static readonly InteractionItemOrder FixInputMandatoryComboBox = order("MainCommands_FixInputMandatoryComboBox", 87, 29);
        public static readonly InteractionItemOrder FixAttributeMandatoryComboBox = order("MainCommands_FixAttributeMandatoryComboBox", 87, 30);
        public static readonly InteractionItemOrder FixInputMaxLength = order("MainCommands_FixInputMaxLength", 87, 31);
        public static readonly InteractionItemOrder FixAttributeMaxLength = order("MainCommands_FixAttributeMaxLength", 87, 32);

        public static readonly InteractionItemOrder FixRedundantWithWithout = order("MainCommands_FixRedundantWithWithout", 87, 33);

        public static readonly InteractionItemOrder SetMethodToSubmit = order("MainCommands_SetMethodToSubmit", 87, 34);
        public static readonly InteractionItemOrder SetMethodToAjax = order("MainCommands_SetMethodToAjax", 87, 35);

        public static readonly InteractionItemOrder FixMaxRecordsMismatch = order("MainCommands_FixMaxRecordsMismatch", 87, 36);

        public static readonly InteractionItemOrder FixForEachMismatch = order("MainCommands_FixForEachMismatch", 87, 37);
        public static readonly InteractionItemOrder ConnectDestinations = order("MainCommands_ConnectDestinations", 87, 38);

        /// <summary>
        /// The _Verify suffix is part of the key. The matching _Tree key is in group 20 at 2, so
        /// the two have unrelated pairs.
        /// </summary>
        public static readonly InteractionItemOrder RefreshWebReferenceImportingChoice_Verify = order("MainCommands_RefreshWebReferenceImportingChoice_Verify", 87, 39);

        public static readonly InteractionItemOrder SetAsPublic = order("MainCommands_SetAsPublic", 87, 40);
        public static readonly InteractionItemOrder StopSortingByAttribute = order("MainCommands_StopSortingByAttribute", 87, 41);
        public static readonly InteractionItemOrder RemoveGroupByAttribute = order("MainCommands_RemoveGroupByAttribute", 87, 42);

        // Verify pane
        public static readonly InteractionItemOrder CopyVerifyMessageToClipboard = order("MainCommands_CopyVerifyMessageToClipboard", 88, 1);
        /// <summary>
        /// Group 88 holds the Verify pane keys from 1 to 9. GetGuidanceForServerPaneMessage sits at
        /// 3 and GetGuidanceForVerifyMessage at 6.
        /// </summary>
        public static readonly InteractionItemOrder CopyMessageDefinitionToClipboard = order("MainCommands_CopyMessageDefinitionToClipboard", 88, 2);
        public static readonly InteractionItemOrder GetGuidanceForServerPaneMessage = order("MainCommands_GetGuidanceForServerPaneMessage", 88, 3);
        public static readonly InteractionItemOrder HideWarning = order("MainCommands_HideWarning", 88, 4);
        public static readonly InteractionItemOrder ShowHiddenWarnings = order("MainCommands_ShowHiddenWarnings", 88, 5);
        public static readonly InteractionItemOrder GetGuidanceForVerifyMessage = order("MainCommands_GetGuidanceForVerifyMessage", 88, 6);
        public static readonly InteractionItemOrder HelpFromVerifyMessage = order("MainCommands_HelpFromVerifyMessage", 88, 7);
        public static readonly InteractionItemOrder HelpFromCustomVerifyMessage = order("MainCommands_HelpFromCustomVerifyMessage", 88, 8);
        public static readonly InteractionItemOrder HelpFromMessageDefinition = order("MainCommands_HelpFromMessageDefinition", 88, 9);

        // The Diff and Merge Commands are ordered to appear in a determined order with different commands and buttons
        public static readonly InteractionItemOrder AutoCheckDependencies = order("MainCommands_AutoCheckDependencies", 89, 1);
        /// <summary>
        /// The field is DiffAndMergeCommands_ShowSubmitFeedback, but the key is
        /// MainCommands_Merge_ShowSubmitFeedback. Only the key works in an Orders lookup.
        /// </summary>
        public static readonly InteractionItemOrder DiffAndMergeCommands_ShowSubmitFeedback = order("MainCommands_Merge_ShowSubmitFeedback", 89, 2);

        // The RefreshFromReference buttons and ContextMenu are ordered between 90.1 to 90.6
        public static readonly InteractionItemOrder RefreshFromReferenceTreeElementButton = order("MainCommands_RefreshFromReferenceTreeElementButton", 90, 1);
        public static readonly InteractionItemOrder RefreshFromReferenceTreeElementContextMenu = order("MainCommands_RefreshFromReferenceTreeElementContextMenu", 90, 2);
        public static readonly InteractionItemOrder RefreshFromReferenceTreeFolderButton = order("MainCommands_RefreshFromReferenceTreeFolderButton", 90, 3);
        public static readonly InteractionItemOrder RefreshFromReferenceTreeFolderContextMenu = order("MainCommands_RefreshFromReferenceTreeFolderContextMenu", 90, 4);
        public static readonly InteractionItemOrder RefreshFromReferenceListElementButton = order("MainCommands_RefreshFromReferenceListElementButton", 90, 5);
        public static readonly InteractionItemOrder RefreshFromReferenceListElementContextMenu = order("MainCommands_RefreshFromReferenceListElementContextMenu", 90, 6);
        /// <summary>
        /// AddAllPublicElements continues group 90 at 7, and RemoveAllPublicElements follows at 8.
        /// </summary>
        public static readonly InteractionItemOrder AddAllPublicElements = order("MainCommands_AddAllPublicElements", 90, 7);
        public static readonly InteractionItemOrder RemoveAllPublicElements = order("MainCommands_RemoveAllPublicElements", 90, 8);

        /// <summary>
        /// Group 91 runs from 1 to 10 for keys ending in FromProperty or a property name.
        /// MoveUpFromProperty and MoveDownFromProperty are 6 and 7, apart from MoveUp and MoveDown
        /// in group 44.
        /// </summary>
        public static readonly InteractionItemOrder CreateDefaultImplementationFromProperty = order("MainCommands_CreateDefaultImplementationFromProperty", 91, 1);
        public static readonly InteractionItemOrder LinkToNewScreenFromProperty = order("MainCommands_LinkToNewScreenFromProperty", 91, 2);
        public static readonly InteractionItemOrder CreateNewImageFromProperty = order("MainCommands_CreateNewImageFromProperty", 91, 3);
        public static readonly InteractionItemOrder CreateAttributeFromEntityProperty = order("MainCommands_CreateAttributeFromEntityProperty", 91, 4);
        public static readonly InteractionItemOrder RemoveAttributeFromEntityIndexAttributeProperty = order("MainCommands_RemoveAttributeFromEntityIndexAttributeProperty", 91, 5);
        public static readonly InteractionItemOrder MoveUpFromProperty = order("MainCommands_MoveUpFromProperty", 91, 6);
        public static readonly InteractionItemOrder MoveDownFromProperty = order("MainCommands_MoveDownFromProperty", 91, 7);
        public static readonly InteractionItemOrder CreateQueryFromSourceRecordListProperty = order("MainCommands_CreateQueryFromSourceRecordListProperty", 91, 8);
        public static readonly InteractionItemOrder CreateQueryWithFilterFromSourceRecordListProperty = order("MainCommands_CreateQueryWithFilterFromSourceRecordListProperty", 91, 9);
        public static readonly InteractionItemOrder CreateQueryFromSourceRecordProperty = order("MainCommands_CreateQueryFromSourceRecordProperty", 91, 10);

        // Left pane --> Commit history AND R17-9406 Commit History Evolution
        public static readonly InteractionItemOrder ShowOnlyCommitsOfCurrentESpace = order("MainCommands_ShowOnlyCommitsOfCurrentESpace", 92, 1);
        /// <summary>
        /// The commit history heading covers three groups: 92 and 93 hold one key each, and group
        /// 94 holds the two developer contact keys.
        /// </summary>
        public static readonly InteractionItemOrder RefreshCommitsAndDevelopers = order("MainCommands_RefreshCommitsAndDevelopers", 93, 1);
        public static readonly InteractionItemOrder StartSkypeChatWithDeveloper = order("MainCommands_StartSkypeChatWithDeveloper", 94, 1);
        public static readonly InteractionItemOrder SendEmailToDeveloper = order("MainCommands_SendEmailToDeveloper", 94, 2);

        public static readonly InteractionItemOrder MergeAssignsCommand = order("MainCommands_MergeAssignsCommand", 95, 1);
        /// <summary>
        /// Group 95 runs from 1 to 12. The merge keys take 1 and 2, the extract keys 3 to 6, the
        /// enable/disable toggles 7 to 10 and the disconnect keys 11 and 12.
        /// </summary>
        public static readonly InteractionItemOrder MergeSingleAggregateCommand = order("MainCommands_MergeSingleAggregateCommand", 95, 2);

        public static readonly InteractionItemOrder ExtractToActionMultipleNodes = order("MainCommands_ExtractToActionMultipleNodes", 95, 3);
        public static readonly InteractionItemOrder ExtractToActionSingleNode = order("MainCommands_ExtractToActionSingleNode", 95, 4);
        public static readonly InteractionItemOrder ExtractToServerActionMultipleNodes = order("MainCommands_ExtractToServerActionMultipleNodes", 95, 5);
        public static readonly InteractionItemOrder ExtractToServerActionSingleNode = order("MainCommands_ExtractToServerActionSingleNode", 95, 6);
        public static readonly InteractionItemOrder ToggleEnableSingleElement = order("MainCommands_ToggleEnableSingleElement", 95, 7);
        public static readonly InteractionItemOrder ToggleDisableSingleElement = order("MainCommands_ToggleDisableSingleElement", 95, 8);
        public static readonly InteractionItemOrder ToggleEnableMultipleElements = order("MainCommands_ToggleEnableMultipleElements", 95, 9);
        public static readonly InteractionItemOrder ToggleDisableMultipleElements = order("MainCommands_ToggleDisableMultipleElements", 95, 10);
        public static readonly InteractionItemOrder Disconnect = order("MainCommands_Disconnect", 95, 11);
        public static readonly InteractionItemOrder DisconnectMultipleNodes = order("MainCommands_DisconnectMultipleNodes", 95, 12);

        /// <summary>
        /// Group 96 runs from 1 to 18. Rename is (96, 1) and RenameFromEntityDiagram is (96, 16),
        /// separate keys with distant sub groups.
        /// </summary>
        public static readonly InteractionItemOrder Rename = order("MainCommands_Rename", 96, 1);
        public static readonly InteractionItemOrder RenameAdhocNodes = order("MainCommands_RenameAdhocNodes", 96, 2);
        public static readonly InteractionItemOrder Cut = order("MainCommands_Cut", 96, 3);
        // Cut text and Copy text are 96.4 and 96.6
        public static readonly InteractionItemOrder CutText = order("MainCommands_TextCut", 96, 4);

        public static readonly InteractionItemOrder Copy = order("MainCommands_Copy", 96, 5);
        public static readonly InteractionItemOrder CopyText = order("MainCommands_TextCopy", 96, 6);
        public static readonly InteractionItemOrder CopyValue = order("MainCommands_CopyValue", 96, 7);

        public static readonly InteractionItemOrder Paste = order("MainCommands_Paste", 96, 8);
        public static readonly InteractionItemOrder UserExceptionPaste = order("MainCommands_UserExceptiontPaste", 96, 9);
        // Paste text and Paste As are 96.10 and 96.11
        public static readonly InteractionItemOrder PasteText = order("MainCommands_TextPaste", 96, 10);

        /// <summary>
        /// In the comment above, "96.11" means main group 96 and sub group 11. The sub group is a
        /// separate int, so 96.10 and 96.1 are different positions: 96.1 is Rename.
        /// </summary>
        public static readonly InteractionItemOrder PasteAs = order("MainCommands_PasteAs", 96, 11);

        /// <summary>
        /// Delete and its three specific forms take 12 to 15. RemoveRecordObjectRepresentation is
        /// at 15, ahead of RenameFromEntityDiagram at 16.
        /// </summary>
        public static readonly InteractionItemOrder Delete = order("MainCommands_Delete", 96, 12);
        public static readonly InteractionItemOrder DeleteElementWithTypeHierarchyTreeViewNodeData = order("MainCommands_DeleteElementWithTypeHierarchyTreeViewNodeData", 96, 13);
        public static readonly InteractionItemOrder DeleteOutputParameter = order("MainCommands_DeleteOutputParameter", 96, 14);
        public static readonly InteractionItemOrder RemoveRecordObjectRepresentation = order("MainCommands_RemoveRecordObjectRepresentation", 96, 15);
        public static readonly InteractionItemOrder RenameFromEntityDiagram = order("MainCommands_RenameFromEntityDiagram", 96, 16);

        public static readonly InteractionItemOrder ChangeLabel = order("MainCommands_ChangeLabel", 96, 17);
        public static readonly InteractionItemOrder ChangeComment = order("MainCommands_ChangeComment", 96, 18);

        /// <summary>
        /// The align and distribute keys split into three groups of two: vertical alignment in 97,
        /// horizontal in 98 and distribution in 99.
        /// </summary>
        public static readonly InteractionItemOrder AlignNodesToTop = order("MainCommands_AlignNodesToTop", 97, 1);
        public static readonly InteractionItemOrder AlignNodesToBottom = order("MainCommands_AlignNodesToBottom", 97, 2);
        public static readonly InteractionItemOrder AlignNodesToLeft = order("MainCommands_AlignNodesToLeft", 98, 1);
        public static readonly InteractionItemOrder AlignNodesToRight = order("MainCommands_AlignNodesToRight", 98, 2);
        public static readonly InteractionItemOrder DistributeNodesHorizontally = order("MainCommands_DistributeNodesHorizontally", 99, 1);
        public static readonly InteractionItemOrder DistributeNodesVertically = order("MainCommands_DistributeNodesVertically", 99, 2);

        // Other commands
        public static readonly InteractionItemOrder GoTo = order("MainCommands_GoTo", 100, 1);
        /// <summary>
        /// The key carries an Edit_ segment: MainCommands_Edit_Find, for the FindInEditMenu field.
        /// Group 100 continues to ReplaceAll at 5.
        /// </summary>
        public static readonly InteractionItemOrder FindInEditMenu = order("MainCommands_Edit_Find", 100, 2);
        public static readonly InteractionItemOrder SelectPreviousResult = order("MainCommands_SelectPreviousResult", 100, 3);
        public static readonly InteractionItemOrder SelectNextResult = order("MainCommands_SelectNextResult", 100, 4);
        public static readonly InteractionItemOrder ReplaceAll = order("MainCommands_ReplaceAll", 100, 5);

        /// <summary>
        /// Group 101 keys also use Edit_ for the first two, EditPreferences and
        /// ShowConfigureAiAgent. SetModelFeatureStatus at 3 does not.
        /// </summary>
        public static readonly InteractionItemOrder EditPreferences = order("MainCommands_Edit_Preferences", 101, 1);
        public static readonly InteractionItemOrder ShowConfigureAiAgent = order("MainCommands_Edit_ShowConfigureAiAgent", 101, 2);
        public static readonly InteractionItemOrder SetModelFeatureStatus = order("MainCommands_SetModelFeatureStatus", 101, 3);

        /// <summary>
        /// Group 102 runs from 1 to 7 for entity context keys. ConvertToStaticEntity and
        /// ConvertToNonStaticEntity are 1 and 3, with CopyToClientEntity between them.
        /// </summary>
        public static readonly InteractionItemOrder ConvertToStaticEntity = order("MainCommands_ConvertToStaticEntity", 102, 1);
        public static readonly InteractionItemOrder CopyToClientEntity = order("MainCommands_CopyToClientEntity", 102, 2);
        public static readonly InteractionItemOrder ConvertToNonStaticEntity = order("MainCommands_ConvertToNonStaticEntity", 102, 3);
        public static readonly InteractionItemOrder BootstrapEntityFromExcelContextMenu = order("MainCommands_BootstrapEntityFromExcelContextMenu", 102, 4);
        public static readonly InteractionItemOrder ImportImageFromEntityContextMenu = order("MainCommands_ImportImageFromEntityContextMenu", 102, 5);
        public static readonly InteractionItemOrder CreateEntityDiagramFromSingleEntity = order("MainCommands_CreateEntityDiagramFromSingleEntity", 102, 6);
        public static readonly InteractionItemOrder CreateDatabaseViewFromEntity = order("MainCommands_CreateDatabaseViewFromEntity", 102, 7);

        /// <summary>
        /// The diagram-from-multiple-entities key is alone in group 103. The single-entity form is
        /// at (102, 6).
        /// </summary>
        public static readonly InteractionItemOrder CreateEntityDiagramFromMultipleEntities = order("MainCommands_CreateEntityDiagramFromMultipleEntities", 103, 1);

        public static readonly InteractionItemOrder ExportDiagramToImageFromEditor = order("MainCommands_ExportDiagramToImageFromEditor", 104, 1);
        public static readonly InteractionItemOrder ExportDiagramToImageFromTree = order("MainCommands_ExportDiagramToImageFromTree", 104, 2);

        /// <summary>
        /// BetaFeedback is alone in group 105, after the two export diagram keys in group 104.
        /// </summary>
        public static readonly InteractionItemOrder BetaFeedback = order("MainCommands_BetaFeedback", 105, 1);

        // Getting help
        public static readonly InteractionItemOrder GetGuidanceForFolder = order("MainCommands_GetGuidanceForFolder", 106, 1);
        /// <summary>
        /// Group 106 has GetGuidanceForFolder and the external database key. Groups 107 and 108
        /// hold further guidance keys, ending with the flow editor key at (108, 1).
        /// </summary>
        public static readonly InteractionItemOrder OpenHowToIntegrateWithExternalDB = order("MainCommands_OpenHowToIntegrateWithExternalDB", 106, 2);

        public static readonly InteractionItemOrder GetGuidanceForExpressionEditorScopeTree = order("MainCommands_GetGuidanceForExpressionEditorScopeTree", 107, 1);
        public static readonly InteractionItemOrder GetGuidanceForAbstractObject = order("MainCommands_GetGuidanceForAbstractObject", 107, 2);
        public static readonly InteractionItemOrder HowToTestActionFlows = order("MainCommands_HowToTestActionFlows", 107, 3);
        public static readonly InteractionItemOrder HowToTestActionNodes = order("MainCommands_HowToTestActionNodes", 107, 4);
        public static readonly InteractionItemOrder GetGuidanceForNoSelectionOnFlowEditors = order("MainCommands_GetGuidanceForNoSelectionOnFlowEditors", 108, 1);

        // Create extension points
        public static readonly InteractionItemOrder AddReferenceParameter = order("MainCommands_AddReferenceParameter", 109, 1);
        /// <summary>
        /// Group 109 holds the three extension point keys, from AddReferenceParameter at 1 to
        /// AddOnSubmitAction at 3.
        /// </summary>
        public static readonly InteractionItemOrder AddCustomRuntimeProperty = order("MainCommands_AddCustomRuntimeProperty", 109, 2);
        public static readonly InteractionItemOrder AddOnSubmitAction = order("MainCommands_AddOnSubmitAction", 109, 3);

        // Search
        public static readonly InteractionItemOrder FindByObjectKey = order("MainCommands_FindByObjectKey", 110, 1);
        public static readonly InteractionItemOrder FindByCompoundKey = order("MainCommands_FindByCompoundKey", 110, 2);
        public static readonly InteractionItemOrder FindAllDisabled = order("MainCommands_FindAllDisabled", 110, 3);
        public static readonly InteractionItemOrder CountObjectsByType = order("MainCommands_CountObjectsByType", 110, 4);
        /// <summary>
        /// ToggleUndo sits in group 110 with the search keys, at sub group 5. It has nothing to do
        /// with Undo at (24, 1), which is a different key.
        /// </summary>
        public static readonly InteractionItemOrder ToggleUndo = order("MainCommands_ToggleUndo", 110, 5);

        /// <summary>
        /// Group 111 puts the three expand keys at 1 to 3 and the matching collapse keys at 4 to 6,
        /// in the same order.
        /// </summary>
        public static readonly InteractionItemOrder ExpandAllChildren = order("MainCommands_ExpandAllChildren", 111, 1);
        public static readonly InteractionItemOrder ExpandAllContentTreeChildren = order("MainCommands_ExpandAllContentTreeChildren", 111, 2);
        public static readonly InteractionItemOrder ExpandAllFolderChildren = order("MainCommands_ExpandAllFolderChildren", 111, 3);
        public static readonly InteractionItemOrder CollapseAllChildren = order("MainCommands_CollapseAllChildren", 111, 4);
        public static readonly InteractionItemOrder CollapseAllContentTreeChildren = order("MainCommands_CollapseAllContentTreeChildren", 111, 5);
        public static readonly InteractionItemOrder CollapseAllFolderChildren = order("MainCommands_CollapseAllFolderChildren", 111, 6);

        // Dumpers, Messages and states
        public static readonly InteractionItemOrder GetExpressionGraph = order("MainCommands_GetExpressionGraph", 112, 1);
        /// <summary>
        /// Group 112 runs from 1 to 5, from GetExpressionGraph to DumpAllExpressionsToDisk.
        /// </summary>
        public static readonly InteractionItemOrder DumpNextNodeObjectGraph = order("MainCommands_DumpNextNodeObjectGraph", 112, 2);
        public static readonly InteractionItemOrder DumpPropertiesObjectGraph = order("MainCommands_DumpPropertiesObjectGraph", 112, 3);
        public static readonly InteractionItemOrder DumpObjectGraph = order("MainCommands_DumpObjectGraph", 112, 4);
        public static readonly InteractionItemOrder DumpAllExpressionsToDisk = order("MainCommands_DumpAllExpressionsToDisk", 112, 5);

        // Data availability
        public static readonly InteractionItemOrder EditDataAvailability = order("MainCommands_EditDataAvailability", 113, 1);

        // Load Models
        public static readonly InteractionItemOrder ForceCompleteLoad = order("MainCommands_ForceCompleteLoad", 114, 1);

        /// <summary>
        /// ForceCompleteLoad, just above, opens group 114, and these show keys continue it from 2
        /// to 7 without a heading of their own.
        /// </summary>
        public static readonly InteractionItemOrder ShowAnonymousStructures = order("MainCommands_ShowAnonymousStructures", 114, 2);
        public static readonly InteractionItemOrder ShowAssociatedAnonymousTypes = order("MainCommands_ShowAssociatedAnonymousTypes", 114, 3);
        public static readonly InteractionItemOrder ShowStructureDetails = order("MainCommands_ShowStructureDetails", 114, 4);
        public static readonly InteractionItemOrder ShowAutoVariables = order("MainCommands_ShowAutoVariables", 114, 5);
        public static readonly InteractionItemOrder ShowLocalizedTextResources = order("MainCommands_ShowLocalizedTextResources", 114, 6);
        public static readonly InteractionItemOrder ShowApplicableStyleSheet = order("MainCommands_ShowApplicableStyleSheet", 114, 7);
        /// <summary>
        /// The two prediction keys take group 115. The refer and rebind show keys take group 116
        /// from 1 to 4.
        /// </summary>
        public static readonly InteractionItemOrder ShowPropertyValuePredictions = order("MainCommands_ShowPropertyValuePredictions", 115, 1);
        public static readonly InteractionItemOrder ShowTopEntityAttributeNamesPredictions = order("MainCommands_ShowTopEntityAttributeNamesPredictions", 115, 2);
        public static readonly InteractionItemOrder ShowReferers = order("MainCommands_ShowReferers", 116, 1);
        public static readonly InteractionItemOrder ShowReferedObjects = order("MainCommands_ShowReferedObjects", 116, 2);
        public static readonly InteractionItemOrder ShowRebindData = order("MainCommands_ShowRebindData", 116, 3);
        public static readonly InteractionItemOrder ShowSoftwareUnits = order("MainCommands_ShowSoftwareUnits", 116, 4);

        // Signatures and caches
        public static readonly InteractionItemOrder GetSignatureFromServer = order("MainCommands_GetSignatureFromServer", 117, 1);
        /// <summary>
        /// Group 117 holds the four signature fetch keys. Group 118 below continues with the
        /// implicit parameter, type conversion and regenerate keys from 1 to 7.
        /// </summary>
        public static readonly InteractionItemOrder GetReferenceSignatureFromServer = order("MainCommands_GetReferenceSignatureFromServer", 117, 2);
        public static readonly InteractionItemOrder GetESpaceSignatureFromServer = order("MainCommands_GetESpaceSignatureFromServer", 117, 3);
        public static readonly InteractionItemOrder GetCachedSignatureFromReferenceableElement = order("MainCommands_GetCachedSignatureFromReferenceableElement", 117, 4);
        public static readonly InteractionItemOrder RefreshAndShowImplicitParameters = order("MainCommands_RefreshAndShowImplicitParameters", 118, 1);
        public static readonly InteractionItemOrder ShowTypeConversionsInArgument = order("MainCommands_ShowTypeConversionsInArgument", 118, 2);
        public static readonly InteractionItemOrder ShowTypeConversionsInAssign = order("MainCommands_ShowTypeConversionsInAssign", 118, 3);
        public static readonly InteractionItemOrder RegenerateAllSignatures = order("MainCommands_RegenerateAllSignatures", 118, 4);
        public static readonly InteractionItemOrder AddRemoveReferencesFromCacheFiles = order("MainCommands_AddRemoveReferencesFromCacheFiles", 118, 5);
        public static readonly InteractionItemOrder GenerateSignatureFromReferenceableElement = order("MainCommands_GenerateSignatureFromReferenceableElement", 118, 6);
        public static readonly InteractionItemOrder GenerateSignatureFromReferenceElement = order("MainCommands_GenerateSignatureFromReferenceElement", 118, 7);

        // Screen dependencies
        public static readonly InteractionItemOrder ShowDataSourceDependecies = order("MainCommands_ShowDataSourceDependecies", 119, 1);
        /// <summary>
        /// Group 119 holds the two dependency keys. Their key strings spell "Dependecies" exactly
        /// as in the field names.
        /// </summary>
        public static readonly InteractionItemOrder ShowScreenSourceDependecies = order("MainCommands_ShowScreenSourceDependecies", 119, 2);

        // Rebuild caches
        public static readonly InteractionItemOrder RebuildVerifyCaches = order("MainCommands_RebuildVerifyCaches", 120, 1);
        /// <summary>
        /// Group 120 runs from 1 to 9, starting with RebuildVerifyCaches and ending with
        /// RecalculateModelFeaturesUsages.
        /// </summary>
        public static readonly InteractionItemOrder RebuildReferers = order("MainCommands_RebuildReferers", 120, 2);
        public static readonly InteractionItemOrder RebuildReferersWithLogFile = order("MainCommands_RebuildReferersWithLogFile", 120, 3);
        public static readonly InteractionItemOrder RebuildToolsCache = order("MainCommands_RebuildToolsCache", 120, 4);
        public static readonly InteractionItemOrder RebuildMetaObjects = order("MainCommands_RebuildMetaObjects", 120, 5);
        public static readonly InteractionItemOrder RebuildCompilationUnits = order("MainCommands_RebuildCompilationUnits", 120, 6);
        public static readonly InteractionItemOrder RebuildRebindData = order("MainCommands_RebuildRebindData", 120, 7);
        public static readonly InteractionItemOrder ClearRebindData = order("MainCommands_ClearRebindData", 120, 8);
        public static readonly InteractionItemOrder RecalculateModelFeaturesUsages = order("MainCommands_RecalculateModelFeaturesUsages", 120, 9);

        // Invalidate caches
        public static readonly InteractionItemOrder InvalidateTypesUniqueIds = order("MainCommands_InvalidateTypesUniqueIds", 121, 1);
        /// <summary>
        /// Group 121 holds four invalidate keys, from InvalidateTypesUniqueIds at 1 to
        /// InvalidateVerifyCache at 4.
        /// </summary>
        public static readonly InteractionItemOrder InvalidateAllImplicitParameterNames = order("MainCommands_InvalidateAllImplicitParameterNames", 121, 2);
        public static readonly InteractionItemOrder InvalidateAllSaveCaches = order("MainCommands_InvalidateAllSaveCaches", 121, 3);
        public static readonly InteractionItemOrder InvalidateVerifyCache = order("MainCommands_InvalidateVerifyCache", 121, 4);

        // Clash with generation caches
        public static readonly InteractionItemOrder NameClashAllObjects = order("MainCommands_NameClashAllObjects", 122, 1);
        /// <summary>
        /// Group 122 runs from 1 to 4 under the name clash heading.
        /// </summary>
        public static readonly InteractionItemOrder SynchronizeAllArguments = order("MainCommands_SynchronizeAllArguments", 122, 2);
        public static readonly InteractionItemOrder SynchronizeAllPlaceholderArguments = order("MainCommands_SynchronizeAllPlaceholderArguments", 122, 3);
        public static readonly InteractionItemOrder CleanUnknownReferences = order("MainCommands_CleanUnknownReferences", 122, 4);

        // Type Conversions
        public static readonly InteractionItemOrder RefreshAllTypeConversions = order("MainCommands_RefreshAllTypeConversions", 123, 1);
        /// <summary>
        /// Group 123 holds four refresh keys at 1 to 4 and RecreateTypeConversionsInArgument at 5.
        /// </summary>
        public static readonly InteractionItemOrder RefreshTypeConversionsInAction = order("MainCommands_RefreshTypeConversionsInAction", 123, 2);
        public static readonly InteractionItemOrder RefreshTypeConversionsInArgument = order("MainCommands_RefreshTypeConversionsInArgument", 123, 3);
        public static readonly InteractionItemOrder RefreshTypeConversionsInAssign = order("MainCommands_RefreshTypeConversionsInAssign", 123, 4);
        public static readonly InteractionItemOrder RecreateTypeConversionsInArgument = order("MainCommands_RecreateTypeConversionsInArgument", 123, 5);

        // Reparse expressions
        public static readonly InteractionItemOrder ReparseExpressions = order("MainCommands_ReparseExpressions", 124, 1);
        /// <summary>
        /// Group 124 spans four headings, from ReparseExpressions at 1 to FillDetail at 18, with no
        /// restarts. A new entry in group 124 takes 19.
        /// </summary>
        public static readonly InteractionItemOrder ReparseSQLExpressions = order("MainCommands_ReparseSQLExpressions", 124, 2);

        // Web References
        public static readonly InteractionItemOrder RefreshWebReferenceLocal = order("MainCommands_RefreshWebReferenceLocal", 124, 3);
        public static readonly InteractionItemOrder ExportWebReferenceSchemas = order("MainCommands_ExportWebReferenceSchemas", 124, 4);
        public static readonly InteractionItemOrder DumpDotNetProxy = order("MainCommands_DumpDotNetProxy", 124, 5);
        public static readonly InteractionItemOrder ChangeURL = order("MainCommands_ChangeURL", 124, 6);
        public static readonly InteractionItemOrder GenerateXifFromWebReference = order("MainCommands_GenerateXifFromWebReference", 124, 7);

        // Scope
        public static readonly InteractionItemOrder ShowScope = order("MainCommands_ShowScope", 124, 8);
        public static readonly InteractionItemOrder ShowVariablesInScope = order("MainCommands_ShowVariablesInScope", 124, 9);
        public static readonly InteractionItemOrder ShowScopeCacheContents = order("MainCommands_ShowScopeCacheContents", 124, 10);
        /// <summary>
        /// These two keys carry the Edit_ segment (MainCommands_Edit_FindInScope and
        /// MainCommands_Edit_FindFunctionsInScope), like the Find key in group 100.
        /// </summary>
        public static readonly InteractionItemOrder FindInScope = order("MainCommands_Edit_FindInScope", 124, 11);
        public static readonly InteractionItemOrder FindFunctionsInScope = order("MainCommands_Edit_FindFunctionsInScope", 124, 12);
        public static readonly InteractionItemOrder RecursiveInvalidateTopLevelScopeEntriesCaches = order("MainCommands_RecursiveInvalidateTopLevelScopeEntriesCaches", 124, 13);
        public static readonly InteractionItemOrder IncreaseScopeEntryChildrenGeneration = order("MainCommands_IncreaseScopeEntryChildrenGeneration", 124, 14);

        // Debug Hashes calculation
        public static readonly InteractionItemOrder DebugHashCalculation = order("MainCommands_DebugHashCalculation", 124, 15);
        public static readonly InteractionItemOrder DebugHashCalculationWithInvalidation = order("MainCommands_DebugHashCalculationWithInvalidation", 124, 16);
        public static readonly InteractionItemOrder DebugMatchHashCalculation = order("MainCommands_DebugMatchHashCalculation", 124, 17);
        public static readonly InteractionItemOrder FillDetail = order("MainCommands_FillDetail", 124, 18);

        // Helper commands
        public static readonly InteractionItemOrder ConvertToMobile = order("MainCommands_ConvertToMobile", 125, 1);
        /// <summary>
        /// The Helper heading spans groups 125 and 126. The two convert keys take 125, and the rest
        /// start again at 1 in 126 and run to 8.
        /// </summary>
        public static readonly InteractionItemOrder ConvertModuleToReactive = order("MainCommands_ConvertModuleToReactive", 125, 2);
        public static readonly InteractionItemOrder ChangeActivationCode = order("MainCommands_ChangeActivationCode", 126, 1);
        public static readonly InteractionItemOrder ChangeProductId = order("MainCommands_ChangeProductId", 126, 2);
        public static readonly InteractionItemOrder ToggleIsOpenSource = order("MainCommands_ToggleIsOpenSource", 126, 3);
        /// <summary>
        /// CloneWithKnownKey is (126, 4). Clone is a separate key at (67, 1).
        /// </summary>
        public static readonly InteractionItemOrder CloneWithKnownKey = order("MainCommands_CloneWithKnownKey", 126, 4);
        public static readonly InteractionItemOrder SaveCustomClientForHaskell = order("MainCommands_SaveCustomClientForHaskell", 126, 5);
        public static readonly InteractionItemOrder SaveDataSetForHaskell = order("MainCommands_SaveDataSetForHaskell", 126, 6);
        public static readonly InteractionItemOrder SaveActionForHaskell = order("MainCommands_SaveActionForHaskell", 126, 7);
        public static readonly InteractionItemOrder SaveForTestQuery = order("MainCommands_SaveForTestQuery", 126, 8);

        /// <summary>
        /// FindAllChildrenOfType is alone in group 127. Group 128 then runs from 1 to 5, from
        /// NewSimpleQuery to RecalculateType.
        /// </summary>
        public static readonly InteractionItemOrder FindAllChildrenOfType = order("MainCommands_FindAllChildrenOfType", 127, 1);
        public static readonly InteractionItemOrder NewSimpleQuery = order("MainCommands_NewSimpleQuery", 128, 1);
        public static readonly InteractionItemOrder AddDynamicOrderBy = order("MainCommands_AddDynamicOrderBy", 128, 2);
        public static readonly InteractionItemOrder DumpDataSetTree = order("MainCommands_DumpDataSetTree", 128, 3);
        public static readonly InteractionItemOrder UpgradeQueryToDataSet = order("MainCommands_UpgradeQueryToDataSet", 128, 4);
        public static readonly InteractionItemOrder RecalculateType = order("MainCommands_RecalculateType", 128, 5);

        // Async Actions
        public static readonly InteractionItemOrder CreateActionUsingAsyncCode_Wait = order("MainCommands_CreateActionUsingAsyncCode_Wait", 129, 1);
        /// <summary>
        /// Group 129 holds two async keys, Wait at 1 and DontWait at 2.
        /// </summary>
        public static readonly InteractionItemOrder CreateActionUsingAsyncCode_DontWait = order("MainCommands_CreateActionUsingAsyncCode_DontWait", 129, 2);

        // New application, extension or library commands and templates bundle 
        public static readonly InteractionItemOrder NewBlankWebESpaceDebug = order("MainCommands_NewBlankWebESpaceDebug", 130, 1);
        /// <summary>
        /// Group 130 runs from 1 to 12: seven blank module keys, three template bundle keys, then
        /// two application keys.
        /// </summary>
        public static readonly InteractionItemOrder NewBlankMobileESpaceDebug = order("MainCommands_NewBlankMobileESpaceDebug", 130, 2);
        public static readonly InteractionItemOrder NewBlankServiceESpaceDebug = order("MainCommands_NewBlankServiceESpaceDebug", 130, 3);
        public static readonly InteractionItemOrder NewBlankReactiveESpaceDebug = order("MainCommands_NewBlankReactiveESpaceDebug", 130, 4);
        public static readonly InteractionItemOrder NewBlankMobileLibraryESpaceDebug = order("MainCommands_NewBlankMobileLibraryESpaceDebug", 130, 5);
        public static readonly InteractionItemOrder NewBlankReactiveLibraryESpaceDebug = order("MainCommands_NewBlankReactiveLibraryESpaceDebug", 130, 6);
        public static readonly InteractionItemOrder NewBlankWebLibraryESpaceDebug = order("MainCommands_NewBlankWebLibraryESpaceDebug", 130, 7);
        public static readonly InteractionItemOrder NewWebScreenTemplatesBundleESpace = order("MainCommands_NewWebScreenTemplatesBundleESpace", 130, 8);
        public static readonly InteractionItemOrder NewMobileScreenTemplatesBundleESpace = order("MainCommands_NewMobileScreenTemplatesBundleESpace", 130, 9);
        public static readonly InteractionItemOrder NewReactiveScreenTemplatesBundleESpace = order("MainCommands_NewReactiveScreenTemplatesBundleESpace", 130, 10);
        public static readonly InteractionItemOrder NewBlankMobileApplicationDebug = order("MainCommands_NewBlankMobileApplicationDebug", 130, 11);
        public static readonly InteractionItemOrder NewReactiveMobileApplicationDebug = order("MainCommands_NewReactiveMobileApplicationDebug", 130, 12);

        /// <summary>
        /// RecoverAndOpen and Logout share group 131, at 1 and 2.
        /// </summary>
        public static readonly InteractionItemOrder RecoverAndOpen = order("MainCommands_RecoverAndOpen", 131, 1);
        public static readonly InteractionItemOrder Logout = order("MainCommands_Logout", 131, 2);

        // Backstage Settings
        public static readonly InteractionItemOrder ToggleShowHiddenProperties = order("MainCommands_ToggleShowHiddenProperties", 132, 1);
        /// <summary>
        /// Group 132 runs from 1 to 9. The key for ToggleShowConflictsOnly carries a _ContextMenu
        /// suffix that the field lacks.
        /// </summary>
        public static readonly InteractionItemOrder ToggleShowEverythingInESpaceTree = order("MainCommands_ToggleShowEverythingInESpaceTree", 132, 2);
        public static readonly InteractionItemOrder ToggleAllowMultipleESpaces = order("MainCommands_ToggleAllowMultipleESpaces", 132, 3);
        public static readonly InteractionItemOrder ToggleDisableToolTips = order("MainCommands_ToggleDisableToolTips", 132, 4);
        public static readonly InteractionItemOrder ToggleDisableReferenceCache = order("MainCommands_ToggleDisableReferenceCache", 132, 5);
        public static readonly InteractionItemOrder ToggleDisableDecorationCache = order("MainCommands_ToggleDisableDecorationCache", 132, 6);
        public static readonly InteractionItemOrder ToggleEnableDetailsInDataSetOutput = order("MainCommands_ToggleEnableDetailsInDataSetOutput", 132, 7);
        public static readonly InteractionItemOrder ToggleShowConflictsOnly = order("MainCommands_ToggleShowConflictsOnly_ContextMenu", 132, 8);
        public static readonly InteractionItemOrder ManageAIPluginSettingsCommands = order("MainCommands_ManageAIPluginSettingsCommands", 132, 9);

        // Debug properties
        public static readonly InteractionItemOrder ToggleDumpImportWSResult = order("MainCommands_ToggleDumpImportWSResult", 133, 1);
        /// <summary>
        /// Group 133 holds two toggles. Group 134 below has the two server message keys at 1 and 2
        /// and five hide toggles from 3 to 7.
        /// </summary>
        public static readonly InteractionItemOrder ToggleTelemetryLoggerCommand = order("MainCommands_ToggleTelemetryLoggerCommand", 133, 2);

        public static readonly InteractionItemOrder IgnoreAllServerMessages = order("MainCommands_IgnoreAllServerMessages", 134, 1);
        public static readonly InteractionItemOrder IgnoreNoneServerMessages = order("MainCommands_IgnoreNoneServerMessages", 134, 2);
        public static readonly InteractionItemOrder ToggleHideMissingEntity = order("MainCommands_ToggleHideMissingEntity", 134, 3);
        public static readonly InteractionItemOrder ToggleHideMissingReference = order("MainCommands_ToggleHideMissingReference", 134, 4);
        public static readonly InteractionItemOrder ToggleHideMissingDependency = order("MainCommands_ToggleHideMissingDependency", 134, 5);
        public static readonly InteractionItemOrder ToggleHideModifiedReference = order("MainCommands_ToggleHideModifiedReference", 134, 6);
        public static readonly InteractionItemOrder ToggleHideMissingEntityAssociation = order("MainCommands_ToggleHideMissingEntityAssociation", 134, 7);

        /// <summary>
        /// Group 135 holds the import and export settings keys at 1 and 2, plus one more key at 3.
        /// </summary>
        public static readonly InteractionItemOrder ImportSettings = order("MainCommands_ImportSettings", 135, 1);
        public static readonly InteractionItemOrder ExportSettings = order("MainCommands_ExportSettings", 135, 2);
        public static readonly InteractionItemOrder FeatureTogglesDecrypt = order("MainCommands_FeatureTogglesDecrypt", 135, 3);

        // ByStructure Differ
        public static readonly InteractionItemOrder CompareAndMergeByStructure = order("MainCommands_CompareAndMergeByStructure", 136, 1);
        /// <summary>
        /// Group 136 holds the two by-structure keys, one with the published version variant at 2.
        /// </summary>
        public static readonly InteractionItemOrder CompareAndMergeWithPublishedVersionByStructure = order("MainCommands_CompareAndMergeWithPublishedVersionByStructure", 136, 2);

        // Export Preview Html
        public static readonly InteractionItemOrder ExportDesignHtml = order("MainCommands_ExportDesignHtml", 137, 1);
        /// <summary>
        /// Group 137 runs from 1 to 5, starting with ExportDesignHtml and ending with AddWidgets.
        /// </summary>
        public static readonly InteractionItemOrder IncreasePreviewGeneration = order("MainCommands_IncreasePreviewGeneration", 137, 2);
        public static readonly InteractionItemOrder ToggleShowWidgetRepresentationId = order("MainCommands_ToggleShowWidgetRepresentationId", 137, 3);
        public static readonly InteractionItemOrder ToggleShowMousePosition = order("MainCommands_ToggleShowMousePosition", 137, 4);
        public static readonly InteractionItemOrder AddWidgets = order("MainCommands_AddWidgets", 137, 5);

        // Copy and paste
        public static readonly InteractionItemOrder ShowClipboardContent = order("MainCommands_ShowClipboardContent", 138, 1);

        /// <summary>
        /// ShowClipboardContent, above the blank line, is (138, 1), and these continue the same
        /// group from 2 to 4.
        /// </summary>
        public static readonly InteractionItemOrder ImportClipboardContent = order("MainCommands_ImportClipboardContent", 138, 2);
        public static readonly InteractionItemOrder ExportClipboardContent = order("MainCommands_ExportClipboardContent", 138, 3);
        public static readonly InteractionItemOrder ToggleAllowToPasteFromOtherVersions = order("MainCommands_ToggleAllowToPasteFromOtherVersions", 138, 4);

        // WebView related
        public static readonly InteractionItemOrder CustomWebViewResourcePath = order("MainCommands_CustomWebViewResourcePath", 139, 1);
        /// <summary>
        /// Group 139 runs from 1 to 6 under the web view heading.
        /// </summary>
        public static readonly InteractionItemOrder DisableWebViewScriptTimeouts = order("MainCommands_DisableWebViewScriptTimeouts", 139, 2);
        public static readonly InteractionItemOrder TakeWebViewScreenShots = order("MainCommands_TakeWebViewScreenShots", 139, 3);
        public static readonly InteractionItemOrder TemporaryDebugCmd = order("MainCommands_TemporaryDebugCmd", 139, 4);
        public static readonly InteractionItemOrder ThrowNativeCrash = order("MainCommands_ThrowNativeCrash", 139, 5);
        public static readonly InteractionItemOrder ThrowNativeRenderProcessCrash = order("MainCommands_ThrowNativeRenderProcessCrash", 139, 6);

        // Lock analysis
        public static readonly InteractionItemOrder FindPossibleDeadlocks = order("MainCommands_FindPossibleDeadlocks", 140, 1);
        /// <summary>
        /// Group 140 holds the three lock analysis keys. GenerateBaselinesCommand is alone in group
        /// 141.
        /// </summary>
        public static readonly InteractionItemOrder EnableLockAnalysis = order("MainCommands_EnableLockAnalysis", 140, 2);
        public static readonly InteractionItemOrder DisableLockAnalysis = order("MainCommands_DisableLockAnalysis", 140, 3);

        public static readonly InteractionItemOrder GenerateBaselinesCommand = order("MainCommands_GenerateBaselinesCommand", 141, 1);

        // Crash tests
        public static readonly InteractionItemOrder CrashSS = order("MainCommands_CrashSS", 142, 1);
        /// <summary>
        /// Group 142 runs from 1 to 8, from CrashSS to DiscreetError.
        /// </summary>
        public static readonly InteractionItemOrder CrashSSUE = order("MainCommands_CrashSSUE", 142, 2);
        public static readonly InteractionItemOrder CrashSSUEVariant = order("MainCommands_CrashSSUEVariant", 142, 3);
        public static readonly InteractionItemOrder CrashSSUEVariantNewAPI = order("MainCommands_CrashSSUEVariantNewAPI", 142, 4);
        public static readonly InteractionItemOrder CrashSSInsidePresenter = order("MainCommands_CrashSSInsidePresenter", 142, 5);
        public static readonly InteractionItemOrder CrashCommunication = order("MainCommands_CrashCommunication", 142, 6);
        public static readonly InteractionItemOrder CrashOutOfMemory = order("MainCommands_CrashOutOfMemory", 142, 7);
        public static readonly InteractionItemOrder DiscreetError = order("MainCommands_DiscreetError", 142, 8);

        /// <summary>
        /// Group 143 holds three keys: RaiseSolutionVersion, GarbageCollect and
        /// RestorePresenterState.
        /// </summary>
        public static readonly InteractionItemOrder RaiseSolutionVersion = order("MainCommands_RaiseSolutionVersion", 143, 1);
        public static readonly InteractionItemOrder GarbageCollect = order("MainCommands_GarbageCollect", 143, 2);
        public static readonly InteractionItemOrder RestorePresenterState = order("MainCommands_RestorePresenterState", 143, 3);

        /// <summary>
        /// This key opens group 144 at 1, and the Misc heading below continues the same group from
        /// 2 to 5, ending at GetParsedXmlExpression.
        /// </summary>
        public static readonly InteractionItemOrder DeserializeSignaturesFromServer = order("MainCommands_DeserializeSignaturesFromServer", 144, 1);

        // Misc
        public static readonly InteractionItemOrder ShowLastExecutedSQL = order("MainCommands_ShowLastExecutedSQL", 144, 2);
        public static readonly InteractionItemOrder ShowServerPage = order("MainCommands_ShowServerPage", 144, 3);
        public static readonly InteractionItemOrder ShowEmptyWorkspace = order("MainCommands_ShowEmptyWorkspace", 144, 4);
        public static readonly InteractionItemOrder GetParsedXmlExpression = order("MainCommands_GetParsedXmlExpression", 144, 5);

        /// <summary>
        /// Group 145 holds three keys, from PerformanceLogs at 1 to TestHelpId at 3.
        /// </summary>
        public static readonly InteractionItemOrder PerformanceLogs = order("MainCommands_PerformanceLogs", 145, 1);
        public static readonly InteractionItemOrder TakeWorkspaceScreenshots = order("MainCommands_TakeWorkspaceScreenshots", 145, 2);
        public static readonly InteractionItemOrder TestHelpId = order("MainCommands_TestHelpId", 145, 3);

        // OutDoc
        public static readonly InteractionItemOrder SaveForOutDoc = order("MainCommands_SaveForOutDoc", 146, 1);
        /// <summary>
        /// The last registration: group 146 ends at 2. A new main group after it would be 147.
        /// Because order runs in declaration order, an entry added below this line is also the last
        /// to be written into Orders.
        /// </summary>
        public static readonly InteractionItemOrder SaveForOutDocumenter = order("MainCommands_SaveForOutDocumenter", 146, 2);
    }
}
