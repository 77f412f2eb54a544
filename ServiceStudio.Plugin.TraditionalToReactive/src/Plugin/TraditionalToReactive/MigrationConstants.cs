using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using BridaNia.ObjectKeys;

namespace ServiceStudio.Plugin.TraditionalToReactive
{
    /// <summary>
    /// The ObjectKeys and names of the reference modules the conversion points the module at (BridaNiaReactiveMigration,
    /// BridaNiaUI, BridaNiaCharts) and of the traditional modules it replaces (RichWidgets, BridaniaUIWeb, BridaniaChartsWeb).
    /// The keys are the identities of elements of those published modules; the tree holds none of them (nor the bundled
    /// BridaNiaReactiveMigration.dat), so each key here is a fresh one: a conversion binds to a published module only where
    /// its keys match these.
    /// </summary>
    internal static partial class MigrationConstants
    {
        // Keys of the modules.
        internal static readonly ObjectKey ReferenceKeyBridaNiaCharts = ObjectKey.NewKey(new Guid("ada9747d-215f-4482-88be-619c6158297f")); // chosen: the tree holds no value for this
        internal static readonly ObjectKey ReferenceKeyBridaNiaReactiveMigration = ObjectKey.NewKey(new Guid("2cf84867-655d-44b8-9a67-43f940928c2d")); // chosen: the tree holds no value for this
        internal static readonly ObjectKey ReferenceKeyBridaNiaUI = ObjectKey.NewKey(new Guid("04904530-c9ad-4737-be28-7bb97c0132ac")); // chosen: the tree holds no value for this
        internal static readonly ObjectKey ReferenceKeyBridaniaChartsWeb = ObjectKey.NewKey(new Guid("3137ffd5-1bb5-4556-8ad2-c2e5e8c9b925")); // chosen: the tree holds no value for this
        internal static readonly ObjectKey ReferenceKeyBridaniaUIWeb = ObjectKey.NewKey(new Guid("6e137a82-72a0-4d2a-8c83-f1909910b836")); // chosen: the tree holds no value for this
        internal static readonly ObjectKey ReferenceKeyRichWidgets = ObjectKey.NewKey(new Guid("26e8fcda-bd04-44a9-a8f6-210638746cba")); // chosen: the tree holds no value for this

        // Keys of the web flows of BridaNiaReactiveMigration.
        internal static readonly ObjectKey ReferenceWebFlowKeyContent = ObjectKey.NewKey(new Guid("8575a746-bd46-4f68-bbd0-9f350089438a")); // chosen: the tree holds no value for this
        internal static readonly ObjectKey ReferenceWebFlowKeyControl = ObjectKey.NewKey(new Guid("b9c5324d-873d-47f9-88b2-e53049586273")); // chosen: the tree holds no value for this
        internal static readonly ObjectKey ReferenceWebFlowKeyForm = ObjectKey.NewKey(new Guid("1600c948-deff-4180-a313-37a09dc5234a")); // chosen: the tree holds no value for this
        internal static readonly ObjectKey ReferenceWebFlowKeyLayouts = ObjectKey.NewKey(new Guid("69b229cc-1ba3-4d5b-ae77-e46f38032261")); // chosen: the tree holds no value for this
        internal static readonly ObjectKey ReferenceWebFlowKeyLayoutsOther = ObjectKey.NewKey(new Guid("7e4f19e0-a67b-4f94-83d9-edd8b5163ebd")); // chosen: the tree holds no value for this
        internal static readonly ObjectKey ReferenceWebFlowKeyLibraries = ObjectKey.NewKey(new Guid("12528777-ec9a-4c52-a71b-3897bfa0d2f9")); // chosen: the tree holds no value for this
        internal static readonly ObjectKey ReferenceWebFlowKeyMigrationUtils = ObjectKey.NewKey(new Guid("e2e41767-1233-4c70-b406-65659c927c00")); // chosen: the tree holds no value for this
        internal static readonly ObjectKey ReferenceWebFlowKeyNumbers = ObjectKey.NewKey(new Guid("8fd0251a-1225-43cb-a661-2a4dcd139d61")); // chosen: the tree holds no value for this
        internal static readonly ObjectKey ReferenceWebFlowKeyPrivate = ObjectKey.NewKey(new Guid("ed69a1ce-8e6d-49af-90e2-0cfcc9ca35f4")); // chosen: the tree holds no value for this
        internal static readonly ObjectKey ReferenceWebFlowKeyRichWidgets = ObjectKey.NewKey(new Guid("ea8cf02c-f792-41ae-82ee-b18a890413d7")); // chosen: the tree holds no value for this
        internal static readonly ObjectKey ReferenceWebFlowKeyStructure = ObjectKey.NewKey(new Guid("0d44b5de-aa5f-4829-8089-b262e2df7299")); // chosen: the tree holds no value for this
        internal static readonly ObjectKey ReferenceWebFlowKeyUserManagement = ObjectKey.NewKey(new Guid("a53a3104-25a9-4186-b64f-a9461194b26f")); // chosen: the tree holds no value for this

        // Keys of the web blocks of BridaNiaReactiveMigration.
        internal static readonly ObjectKey ReferenceWebBlockKeyAlignCenter = ObjectKey.NewKey(new Guid("24991ae7-4a77-4ba7-970b-323e9fa200a0")); // chosen: the tree holds no value for this
        internal static readonly ObjectKey ReferenceWebBlockKeyAllowAddToIOSHome = ObjectKey.NewKey(new Guid("809f9b16-a84e-427b-8f66-4e147c7a9bfa")); // chosen: the tree holds no value for this
        internal static readonly ObjectKey ReferenceWebBlockKeyAnimatedLabel = ObjectKey.NewKey(new Guid("9ad1713c-fa0a-41af-9b22-f4b7604a3036")); // chosen: the tree holds no value for this
        internal static readonly ObjectKey ReferenceWebBlockKeyApplicationSwitcher = ObjectKey.NewKey(new Guid("4566e6e6-33b5-49be-97df-356fd1c90223")); // chosen: the tree holds no value for this
        internal static readonly ObjectKey ReferenceWebBlockKeyBadge = ObjectKey.NewKey(new Guid("9bd73a39-e889-4079-979a-2e03cb4339b2")); // chosen: the tree holds no value for this
        internal static readonly ObjectKey ReferenceWebBlockKeyCSSVarsPonyfill = ObjectKey.NewKey(new Guid("700ed9bb-c086-4b0c-a7fa-9f2e614b1516")); // chosen: the tree holds no value for this
        internal static readonly ObjectKey ReferenceWebBlockKeyCard = ObjectKey.NewKey(new Guid("cc2d388d-17c9-456f-9fbe-3de02ffdcdd8")); // chosen: the tree holds no value for this
        internal static readonly ObjectKey ReferenceWebBlockKeyChangePassword = ObjectKey.NewKey(new Guid("3f91b623-82cb-4ac9-b4c5-c9a4eaded0e5")); // chosen: the tree holds no value for this
        internal static readonly ObjectKey ReferenceWebBlockKeyClosestPolyfill = ObjectKey.NewKey(new Guid("151e8530-e95d-406f-b24a-6cd8f9213478")); // chosen: the tree holds no value for this
        internal static readonly ObjectKey ReferenceWebBlockKeyDeviceDetection = ObjectKey.NewKey(new Guid("67000b08-a042-4b69-8e50-f23935f4675d")); // chosen: the tree holds no value for this
        internal static readonly ObjectKey ReferenceWebBlockKeyDropDownMenu = ObjectKey.NewKey(new Guid("2ec596bc-b0ca-4eb7-89ed-ed04d308e8be")); // chosen: the tree holds no value for this
        internal static readonly ObjectKey ReferenceWebBlockKeyEditMyInfo = ObjectKey.NewKey(new Guid("2faad9e8-695b-48d9-b1a5-6e56ef698422")); // chosen: the tree holds no value for this
        internal static readonly ObjectKey ReferenceWebBlockKeyFeedbackAjaxWait = ObjectKey.NewKey(new Guid("5b5927b3-d0ba-49d9-b01b-dfae4c4a18f5")); // chosen: the tree holds no value for this
        internal static readonly ObjectKey ReferenceWebBlockKeyFeedbackMessage = ObjectKey.NewKey(new Guid("026d8615-91f7-4924-842f-d196af241a24")); // chosen: the tree holds no value for this
        internal static readonly ObjectKey ReferenceWebBlockKeyFileUpload = ObjectKey.NewKey(new Guid("f10131b6-7a5b-4e32-91e3-8299a5190820")); // chosen: the tree holds no value for this
        internal static readonly ObjectKey ReferenceWebBlockKeyFormDependencies = ObjectKey.NewKey(new Guid("84cd9231-89b5-49cc-8fe1-986a77dc3170")); // chosen: the tree holds no value for this
        internal static readonly ObjectKey ReferenceWebBlockKeyIcon = ObjectKey.NewKey(new Guid("882d7673-bf52-4cb7-9c88-744577daa14c")); // chosen: the tree holds no value for this
        internal static readonly ObjectKey ReferenceWebBlockKeyIconBadge = ObjectKey.NewKey(new Guid("d3dddc8d-95dc-4bdf-bc58-f2dab39b8b76")); // chosen: the tree holds no value for this
        internal static readonly ObjectKey ReferenceWebBlockKeyInputCalendar = ObjectKey.NewKey(new Guid("d8a64b56-011c-426c-b333-6708a273fb71")); // chosen: the tree holds no value for this
        internal static readonly ObjectKey ReferenceWebBlockKeyInput_AutoComplete = ObjectKey.NewKey(new Guid("7a33602e-158f-4e9f-b8bf-9ebe07a3dbac")); // chosen: the tree holds no value for this
        internal static readonly ObjectKey ReferenceWebBlockKeyInput_SetFocus = ObjectKey.NewKey(new Guid("2c610f45-b501-437b-a5ad-b22c8913add0")); // chosen: the tree holds no value for this
        internal static readonly ObjectKey ReferenceWebBlockKeyJavaScriptNode = ObjectKey.NewKey(new Guid("5d820fad-a2d6-44ae-918b-83efdda56a67")); // chosen: the tree holds no value for this
        internal static readonly ObjectKey ReferenceWebBlockKeyJson5_2_1_0 = ObjectKey.NewKey(new Guid("34aa3610-6dd5-444d-8ce2-4e3dfb0b5416")); // chosen: the tree holds no value for this
        internal static readonly ObjectKey ReferenceWebBlockKeyLayoutLogin = ObjectKey.NewKey(new Guid("d9da8286-30fa-49e0-8454-6fc1eb1e54b5")); // chosen: the tree holds no value for this
        internal static readonly ObjectKey ReferenceWebBlockKeyLayoutMenuSide = ObjectKey.NewKey(new Guid("ef33de93-012d-421c-8359-99be18a1fae9")); // chosen: the tree holds no value for this
        internal static readonly ObjectKey ReferenceWebBlockKeyLayoutMenuTop = ObjectKey.NewKey(new Guid("35baf66b-6ce1-47c2-bf64-bed1a9e7577c")); // chosen: the tree holds no value for this
        internal static readonly ObjectKey ReferenceWebBlockKeyLayoutPopup = ObjectKey.NewKey(new Guid("e71fc64e-7d8c-4805-ac7a-143139ffe7b2")); // chosen: the tree holds no value for this
        internal static readonly ObjectKey ReferenceWebBlockKeyLayoutWidgets = ObjectKey.NewKey(new Guid("3e9aafd5-f5ac-45e6-b106-0354d1515433")); // chosen: the tree holds no value for this
        internal static readonly ObjectKey ReferenceWebBlockKeyLayout_Chicago = ObjectKey.NewKey(new Guid("83b3f860-17e6-42ff-8be5-aacfa80e06e2")); // chosen: the tree holds no value for this
        internal static readonly ObjectKey ReferenceWebBlockKeyLayout_Email = ObjectKey.NewKey(new Guid("fa6c476a-638f-4c51-b1a4-f1594401258b")); // chosen: the tree holds no value for this
        internal static readonly ObjectKey ReferenceWebBlockKeyLayout_London = ObjectKey.NewKey(new Guid("c29838ea-fa16-4839-aced-e7dbfa3ce3cb")); // chosen: the tree holds no value for this
        internal static readonly ObjectKey ReferenceWebBlockKeyLayout_Popup = ObjectKey.NewKey(new Guid("5c9c9494-06b7-49aa-845b-817ba11315e7")); // chosen: the tree holds no value for this
        internal static readonly ObjectKey ReferenceWebBlockKeyListCounter = ObjectKey.NewKey(new Guid("6e8ab4c5-10fe-47ae-a721-bc7bf9017066")); // chosen: the tree holds no value for this
        internal static readonly ObjectKey ReferenceWebBlockKeyListNavigation = ObjectKey.NewKey(new Guid("0624e31b-0108-4a07-bc45-d7030fe76c0e")); // chosen: the tree holds no value for this
        internal static readonly ObjectKey ReferenceWebBlockKeyListSortColumn = ObjectKey.NewKey(new Guid("e24dc7cd-9468-4e46-99f0-bf5a5396cb33")); // chosen: the tree holds no value for this
        internal static readonly ObjectKey ReferenceWebBlockKeyList_BulkSelect = ObjectKey.NewKey(new Guid("b238b764-b3e1-4fae-accf-a63956231d15")); // chosen: the tree holds no value for this
        internal static readonly ObjectKey ReferenceWebBlockKeyLoginForm = ObjectKey.NewKey(new Guid("d52370c1-46b5-4be3-b3ca-366b05d29107")); // chosen: the tree holds no value for this
        internal static readonly ObjectKey ReferenceWebBlockKeyMenuSlider = ObjectKey.NewKey(new Guid("c8c60947-ef4c-46a9-aed8-6006462ab9d2")); // chosen: the tree holds no value for this
        internal static readonly ObjectKey ReferenceWebBlockKeyModal = ObjectKey.NewKey(new Guid("c7ba7b85-57d2-4e03-979c-425fb83fe42c")); // chosen: the tree holds no value for this
        internal static readonly ObjectKey ReferenceWebBlockKeyPopup_Editor = ObjectKey.NewKey(new Guid("17e57649-6c8f-4979-88ce-73f6122c8252")); // chosen: the tree holds no value for this
        internal static readonly ObjectKey ReferenceWebBlockKeyRTL = ObjectKey.NewKey(new Guid("7267eb29-fad8-487f-88cd-cdd30f48caac")); // chosen: the tree holds no value for this
        internal static readonly ObjectKey ReferenceWebBlockKeyResponsiveTableRecords = ObjectKey.NewKey(new Guid("56a35306-081f-4bc3-93eb-21333bfb5f0a")); // chosen: the tree holds no value for this
        internal static readonly ObjectKey ReferenceWebBlockKeyServiceStudioPreview = ObjectKey.NewKey(new Guid("ee6a854c-8458-4ef0-8edf-97745674e702")); // chosen: the tree holds no value for this
        internal static readonly ObjectKey ReferenceWebBlockKeyUnescapedExpression = ObjectKey.NewKey(new Guid("182c52fc-e97c-4cfa-abf1-b015cc97f50a")); // chosen: the tree holds no value for this
        internal static readonly ObjectKey ReferenceWebBlockKeyWebsiteSection = ObjectKey.NewKey(new Guid("e8ad75b4-585f-4ec2-b97f-8ae8f92da806")); // chosen: the tree holds no value for this

        // Keys of the themes of BridaNiaReactiveMigration.
        internal static readonly ObjectKey ReferenceThemeKeyBaseTheme = ObjectKey.NewKey(new Guid("941edb5f-973e-4908-83ce-2e408b5ad247")); // chosen: the tree holds no value for this
        internal static readonly ObjectKey ReferenceThemeKeyLondon = ObjectKey.NewKey(new Guid("edf06de4-04ae-4b85-9307-c5cfe080f57a")); // chosen: the tree holds no value for this
        internal static readonly ObjectKey ReferenceThemeKeyLondonFluid = ObjectKey.NewKey(new Guid("1ef6253d-5bf5-41ea-9504-5a911ea26ba6")); // chosen: the tree holds no value for this

        // Keys of the client actions.
        internal static readonly ObjectKey ReferenceClientActionKeyAddFaviconTag = ObjectKey.NewKey(new Guid("1e0be0a7-9410-469e-bc57-249740acef20")); // chosen: the tree holds no value for this
        internal static readonly ObjectKey ReferenceClientActionKeyDatePrettyFormat = ObjectKey.NewKey(new Guid("e7c98648-669e-44cc-a5f4-d84a40a083b0")); // chosen: the tree holds no value for this
        internal static readonly ObjectKey ReferenceClientActionKeyDateTimePrettyFormat = ObjectKey.NewKey(new Guid("32eea212-1d9d-4656-87fe-ba8305ad3d4e")); // chosen: the tree holds no value for this
        internal static readonly ObjectKey ReferenceClientActionKeyFeedbackMessage = ObjectKey.NewKey(new Guid("018b2f9e-4025-4832-9068-56cee3da307f")); // chosen: the tree holds no value for this
        internal static readonly ObjectKey ReferenceClientActionKeyGetPersonalAreaName = ObjectKey.NewKey(new Guid("5bbaecd6-444f-48c2-bc2b-909f468e4be8")); // chosen: the tree holds no value for this
        internal static readonly ObjectKey ReferenceClientActionKeyGetUser = ObjectKey.NewKey(new Guid("b291397b-56db-4117-860d-4001198d164e")); // chosen: the tree holds no value for this
        internal static readonly ObjectKey ReferenceClientActionKeyInputAutoCompleteGetIdentifier = ObjectKey.NewKey(new Guid("fe6684c4-3d69-429a-84f4-1b42e6133579")); // chosen: the tree holds no value for this
        internal static readonly ObjectKey ReferenceClientActionKeyInputAutoCompleteShowList = ObjectKey.NewKey(new Guid("53fc1cd0-935d-4033-9a9c-717d78c40be8")); // chosen: the tree holds no value for this
        internal static readonly ObjectKey ReferenceClientActionKeyInputFocusFirstInvalid = ObjectKey.NewKey(new Guid("99896d95-6d47-4f35-8297-c4849ff2531f")); // chosen: the tree holds no value for this
        internal static readonly ObjectKey ReferenceClientActionKeyListNavigationGetStartIndex = ObjectKey.NewKey(new Guid("b913078a-1b60-46df-b35b-e91411234a25")); // chosen: the tree holds no value for this
        internal static readonly ObjectKey ReferenceClientActionKeyListNavigationResetStartIndex = ObjectKey.NewKey(new Guid("341373cf-3a21-40a6-a8cb-cf2661b8efc2")); // chosen: the tree holds no value for this
        internal static readonly ObjectKey ReferenceClientActionKeyMenuGetStyle = ObjectKey.NewKey(new Guid("e07dd976-b6c7-4c60-b01a-b0f047f4d8bc")); // chosen: the tree holds no value for this
        internal static readonly ObjectKey ReferenceClientActionKeyPopupEditorClose = ObjectKey.NewKey(new Guid("485c2a65-691f-4d00-a5bd-b5e6b3ca55c3")); // chosen: the tree holds no value for this
        internal static readonly ObjectKey ReferenceClientActionKeyPopupEditorNotify = ObjectKey.NewKey(new Guid("2531ecb2-0787-4305-959e-93d9712b937b")); // chosen: the tree holds no value for this
        internal static readonly ObjectKey ReferenceClientActionKeyReplaceURLDomain = ObjectKey.NewKey(new Guid("5d46674f-2586-462d-a332-f33a47d8c495")); // chosen: the tree holds no value for this
        internal static readonly ObjectKey ReferenceClientActionKeyToggleModal = ObjectKey.NewKey(new Guid("00cda124-4078-478e-ab63-a4dcdfdb19bc")); // chosen: the tree holds no value for this

        // Keys of the client actions (the reactive AddFaviconTag).
        internal static readonly ObjectKey ReferenceNewClientActionKeyAddFaviconTag = ObjectKey.NewKey(new Guid("ca1435b0-15f8-4e19-b44b-d4bf9feeeac7")); // chosen: the tree holds no value for this

        // Keys of the server actions.
        internal static readonly ObjectKey ReferenceActionKeySanitizeSQLOrderBy = ObjectKey.NewKey(new Guid("bd2185f9-9728-4975-8a90-f0f4b07d19e4")); // chosen: the tree holds no value for this

        // The block the converted unescaped expressions are pointed at: the UnescapedExpression block of the MigrationUtils flow.
        internal static readonly ObjectKey UnescapedExpressionWebBlockKey = ReferenceWebBlockKeyUnescapedExpression;

        // The names under which the converted module's own copy of the unescaped-expression flow and block is created
        // (ESpaceConverter deletes them by these names once the reference block replaces them).
        internal const string REFERENCE_FLOW_NAME = "MigrationUtils_t0d313t3";
        internal const string REFERENCE_UNESCAPED_EXPRESSION_NAME = "UnescapedExpression_t0d313t3";

        // The module names the conversion adds references under (ESpaceConverter refreshes them by these names).
        internal static readonly Dictionary<ObjectKey, string> ReferenceModuleNamesByKey = new()
        {
            { ReferenceKeyBridaNiaReactiveMigration, "BridaNiaReactiveMigration" },
            { ReferenceKeyBridaNiaUI, "BridaNiaUI" },
            { ReferenceKeyBridaNiaCharts, "BridaNiaCharts" },
        };

        // The traditional modules whose elements the conversion replaces with the migration references' own, so they are
        // not converted as producers.
        internal static readonly HashSet<ObjectKey> ProducersThatDontNeedToBeMigrated = new()
        {
            ReferenceKeyRichWidgets, ReferenceKeyBridaniaUIWeb, ReferenceKeyBridaniaChartsWeb,
        };

        // The client actions of BridaNiaReactiveMigration, by the names ESpaceConverter seeds them under.
        internal static readonly HashSet<string> ReferenceClientActionNames = new()
        {
            "Feedback_Message", "GetPersonalAreaName", "GetUser", "List_Navigation_GetStartIndex", "List_Navigation_ResetStartIndex",
            "Menu_GetStyle", "ReplaceURLDomain", "AddFaviconTag", "Input_FocusFirstInvalid", "Popup_Editor_Close", "Popup_Editor_Notify",
            "Input_AutoComplete_ShowList", "Input_AutoComplete_GetIdentifier", "Date_PrettyFormat", "DateTime_PrettyFormat", "ToggleModal",
        };

        // The modules whose server actions have a client-side counterpart in BridaNiaReactiveMigration.
        internal static readonly string[] ConvertibleServerActionReferenceModuleKeys = { ReferenceKeyRichWidgets.ToString() };

        // The reference structure that the converted upload widgets use.
        internal static readonly SimpleStructureReference ReferenceStructureUploadedFile = new()
        {
            Name = "UploadedFile", Key = ObjectKey.NewKey(new Guid("584f41ff-59a8-4862-8241-c52aeae7d6ec")) /* chosen: the tree holds no value for this */,
            ReferenceModuleKey = ReferenceKeyBridaNiaReactiveMigration,
        };

        // The tables below map elements of the traditional modules to those of the migration references: they are data of the
        // published modules that the tree does not hold. chosen: the tree holds no value for these, so each is empty and the
        // conversion keeps (or reports) the elements it would map.
        internal static readonly Dictionary<ObjectKey, ObjectKey> ConvertedWidgets = new();
        internal static readonly Dictionary<ObjectKey, WidgetFieldMappings> OUIWidgetFieldMappings = new();
        internal static readonly Dictionary<ObjectKey, string> ServerToClientActionMapping = new();
        internal static readonly Dictionary<string, SimpleStaticEntityReference> Entities = new();
        internal static readonly Dictionary<string, SimpleStructureReference> Structures = new();
        internal static readonly Dictionary<ObjectKey, IReadOnlyList<(string Reactive, string Traditional)>> StructureFieldRenames = new();
        internal static readonly List<OUIFlowEntry> BlocksToSeed = new();
        internal static readonly List<(ObjectKey ReferenceModuleKey, string Name, ObjectKey Key)> ClientActionsToSeed = new();

        // The note ESpaceConverter writes into a converted module's description names the original module and its key.
        private static readonly Lazy<Regex> conversionNoticeRegex = new(() => GeneratedHistoricalMigrationId);

        /// <summary>
        /// Each read goes through the shared lazy field, so the pattern is built only once.
        /// </summary>
        internal static System.Text.RegularExpressions.Regex ConversionNoticeRegex => conversionNoticeRegex.Value;
    }
}
