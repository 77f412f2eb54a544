/*
 * Holds the fixed strings and numbers the presenter layer shares: image paths built by joining a
 * folder prefix with a file name, invariant English texts, format patterns with {0} placeholders,
 * help ids, and the names and groups used by the properties pane. Most members are compile-time
 * constants, so their values are copied into each caller when that caller is built. The few static
 * readonly fields are filled once, during type initialization, mostly by calls to
 * StringResources.LookupString. Each nested class initializes on its own, and reading a constant
 * never triggers initialization, while the first read of a readonly field does.
 */
namespace ServiceStudio.Presenter
{
    #region Constants Classes

    /// <summary>
    /// Static, so it is never instantiated. Its three readonly fields depend on the static
    /// constructor below. The nested classes are initialized separately and do not cause that
    /// constructor to run.
    /// </summary>
    public static class PresenterConstants
    {
        /// <summary>
        /// Assigned in the static constructor, not here. It holds whatever the lookup returned, and
        /// being readonly it cannot change after type initialization.
        /// </summary>
        public static readonly string MergePropertiesGroup;
        /// <summary>
        /// string.Empty is not a compile-time constant, so this has to be a readonly field rather
        /// than a const. Callers therefore read it at run time, and it always holds the empty
        /// string.
        /// </summary>
        public static readonly string PropertiesEmptyCaptionDefaultValue;
        /// <summary>
        /// Filled by its own resource lookup. Like the other readonly fields here, it stays fixed
        /// for the rest of the process once the class has initialized.
        /// </summary>
        public static readonly string IntegrationBuilderElementDisplayName;

        /// <summary>
        /// Runs once, at the first access to a static field of PresenterConstants itself. If any
        /// lookup throws, the runtime wraps the exception in a TypeInitializationException, and
        /// every later access to these fields fails with that same error.
        /// </summary>
        static PresenterConstants()
        {
            // None of the three assignments reads another field, so their order does not matter.
            MergePropertiesGroup = StringResources.LookupString(48773);
            PropertiesEmptyCaptionDefaultValue = string.Empty;
            // Uses a lookup key distinct from the one for MergePropertiesGroup, so the two fields
            // are set independently.
            IntegrationBuilderElementDisplayName = StringResources.LookupString(48792);
        }

        #region Icon Paths

        /// <summary>
        /// Every path is a constant expression, so the concatenation with the folder prefix happens
        /// at compile time. For example, New becomes "ServiceStudio.Presenter/Images/New.ico". The
        /// file extension is part of each value, so switching a file between .ico and .png means
        /// editing its constant.
        /// </summary>
        public static class Icons
        {
            // For back compatibility, we have to make sure that our resources dictionary proploading mechanism can recognize between those 2 paths
            const string imagesPath = @"ServiceStudio.Presenter/Images/";
            /// <summary>
            /// Success and Info are built on this prefix, so Success resolves to
            /// "ServiceStudio.WebViewImplementation.Framework/Framework/Icons/Tick.png" instead of
            /// a path under imagesPath.
            /// </summary>
            const string imagesPathNewFramework = @"ServiceStudio.WebViewImplementation.Framework/Framework/Icons/";

            /// <summary>
            /// Other assemblies that read these constants keep the old text until they are rebuilt,
            /// because the compiler copies const values into each caller.
            /// </summary>
            public const string New = imagesPath + @"New.ico";
            public const string Undo = imagesPath + @"Undo.ico";
            public const string Redo = imagesPath + @"Redo.ico";
            public const string Edit = imagesPath + @"Edit.png";
            public const string ShowTree = imagesPath + @"ShowTree.ico";
            public const string Preview = imagesPath + @"Preview.ico";
            public const string Orientation = imagesPath + @"Orientation.ico";
            /// <summary>
            /// The file name HelpMenuGrey.ico differs from the constant name. HelpBlue32 is a
            /// separate PNG, so changing one of these leaves the other untouched.
            /// </summary>
            public const string Help = imagesPath + @"HelpMenuGrey.ico";
            public const string HelpBlue32 = imagesPath + @"Help32.png";
            public const string Suggestion = imagesPath + @"Suggestion.ico";
            public const string AskCommunity = imagesPath + @"AskCommunity.ico";
            public const string SubmitFeedback = imagesPath + @"SubmitFeedback.ico";
            public const string SubmitFeedbackMainToolbar = imagesPath + @"SubmitFeedbackMainToolbar.ico";
            /// <summary>
            /// Resolves to Megaphone.ico, a file name unrelated to the constant name. Search by
            /// constant, not by file.
            /// </summary>
            public const string CSATSubmitFeedbackMainToolbar = imagesPath + @"Megaphone.ico";
            public const string GetHelp = imagesPath + @"Help16.png";
            /// <summary>
            /// Holds the same string as GetHelp, "ServiceStudio.Presenter/Images/Help16.png". The
            /// two are still separate constants, so editing one does not change the other.
            /// </summary>
            public const string GetHelpMainToolbar = imagesPath + @"Help16.png";
            public const string Warning = imagesPath + @"Warning.png";
            // chosen: the tree holds no value for this (the server messages pane's warning and copy icons)
            public const string WarningSS = imagesPath + @"WarningSS.png";
            public const string NotificationCopyShortcut = imagesPath + @"NotificationCopyShortcut.png";
            /// <summary>
            /// DebuggerError further down holds this same path, so both show Error.png.
            /// </summary>
            public const string Error = imagesPath + @"Error.png";
            public const string Ok = imagesPath + @"Ok.png";
            public const string Checkmark = imagesPath + @"Checkmark.png";
            /// <summary>
            /// One of two entries here that use the second folder prefix. Its file name, Tick.png,
            /// does not follow the constant name.
            /// </summary>
            public const string Success = imagesPathNewFramework + @"Tick.png";
            public const string Find = imagesPath + @"Find.ico";
            public const string Previous = imagesPath + @"Previous.ico";
            public const string Next = imagesPath + @"Next.ico";
            public const string Information = imagesPath + @"Information.ico";
            /// <summary>
            /// Differs from Information both in folder and in format: Information is imagesPath +
            /// "Information.ico", while this one is a PNG under the second prefix.
            /// </summary>
            public const string Info = imagesPathNewFramework + @"Info.png";
            public const string SelectServer = imagesPath + @"SelectServer.ico";
            public const string Download = imagesPath + @"Download.ico";
            public const string Upload = imagesPath + @"Upload.ico";
            public const string HtmlTag = imagesPath + @"HtmlTag.ico";
            public const string ToggleDesktop = imagesPath + @"Desktop.ico";
            public const string ToggleTablet = imagesPath + @"Tablet.ico";
            public const string ToggleSmartphone = imagesPath + @"Smartphone.ico";
            public const string RecordEditor = imagesPath + @"RecordEditor.ico";
            public const string ExpressionEditor = imagesPath + @"ExpressionEditor.ico";
            /// <summary>
            /// Shares ExpressionEditor.ico with ExpressionEditor above, so both editors show the
            /// same image.
            /// </summary>
            public const string QueryConditionEditor = imagesPath + @"ExpressionEditor.ico";
            /// <summary>
            /// Not built on either prefix. This is a literal under
            /// "ServiceStudio.Framework/Images/", as are AdvancedQueryEditor, DataSetEditor and
            /// BreakOnAllErrors.
            /// </summary>
            public const string SimpleQueryEditor = @"ServiceStudio.Framework/Images/SimpleQuery.ico";
            public const string AdvancedQueryEditor = @"ServiceStudio.Framework/Images/AdvancedQuery.ico";
            public const string Merge = imagesPath + @"Merge.ico";
            public const string DataSetEditor = @"ServiceStudio.Framework/Images/DataSet.ico";
            public const string FindAll = imagesPath + @"FindAll.ico";
            public const string ActiveRequest = imagesPath + @"ActiveRequest.ico";
            public const string InactiveRequest = imagesPath + @"InactiveRequest.ico";
            public const string StopDebugging = imagesPath + @"StopDebugging.ico";
            public const string SuspendCurrentRequests = imagesPath + @"SuspendCurrentRequests.ico";
            public const string AbortRequest = imagesPath + @"AbortRequest.ico";
            public const string ContinueRequest = imagesPath + @"ContinueRequest.ico";
            public const string StepInto = imagesPath + @"StepInto.ico";
            public const string StepOver = imagesPath + @"StepOver.ico";
            public const string StepOut = imagesPath + @"StepOut.ico";
            /// <summary>
            /// Its file, ExceptionHandler.ico, lives under the ServiceStudio.Framework folder
            /// rather than beside the other debugger icons, which are under imagesPath.
            /// </summary>
            public const string BreakOnAllErrors = @"ServiceStudio.Framework/Images/ExceptionHandler.ico";
            public const string ConcurrentUser = imagesPath + @"ConcurrentUser.ico";
            public const string DebuggerRunning = imagesPath + @"DebuggerRunning.ico";
            public const string DebuggerStopped = imagesPath + @"DebuggerStopped.ico";
            public const string DebuggerSuspended = imagesPath + @"DebuggerSuspended.ico";
            public const string AutoCheckDependencies = imagesPath + @"AutoCheckDependencies.png";
            public const string GoBack = imagesPath + @"GoBack.ico";
            public const string GoForward = imagesPath + @"GoForward.ico";
            public const string WhatsNew = imagesPath + @"WhatsNew.ico";
            public const string WhatsNewNotification = imagesPath + @"WhatsNewNotification.ico";
            /// <summary>
            /// The Overlay* entries from here down to OverlayTransparent are all .ico files under
            /// imagesPath. The three Overlay_ModuleStatus entries that follow break that pattern
            /// with a .gif and two .png files.
            /// </summary>
            public const string OverlayAssignedRight = imagesPath + @"OverlayAssignedRight.ico";
            public const string OverlayClientAssignedRight = imagesPath + @"OverlayClientAssignedRight.ico";
            public const string OverlayDelete = imagesPath + @"OverlayDelete.ico";
            public const string OverlayUpdate = imagesPath + @"OverlayUpdate.ico";
            public const string OverlayCreate = imagesPath + @"OverlayCreate.ico";
            public const string OverlayMultiple = imagesPath + @"OverlayMultiple.ico";
            public const string OverlayModified = imagesPath + @"OverlayModified.ico";
            public const string OverlayIncompatible = imagesPath + @"OverlayIncompatible.ico";
            public const string OverlayMissing = imagesPath + @"OverlayMissing.ico";
            public const string OverlayUnavailable = imagesPath + @"OverlayUnavailable.ico";
            public const string OverlayUnloadable = imagesPath + @"OverlayUnloadable.ico";
            public const string OverlayRefreshed = imagesPath + @"OverlayRefreshed.ico";
            public const string OverlayTransparent = imagesPath + @"OverlayTransparent.ico";
            /// <summary>
            /// The only .gif among the overlays. Its file name is OverlayInfo, not the constant
            /// name.
            /// </summary>
            public const string Overlay_ModuleStatusInfo = imagesPath + @"OverlayInfo.gif";
            public const string Overlay_ModuleStatusWarning = imagesPath + @"OverlayWarning.png";
            public const string Overlay_ModuleStatusError = imagesPath + @"OverlayError.png";
            public const string AddRemoveReferences = imagesPath + @"AddRemoveReferences.ico";
            public const string AddRemoveReferencesForgeIcon = imagesPath + @"FindInForge.png";
            public const string RefreshReferenceSmall = imagesPath + @"RefreshReferenceSmall.png";
            public const string RefreshReference = imagesPath + @"RefreshReference.ico";
            public const string Solution = imagesPath + @"Solution.ico";
            public const string DownloadAndOpen = imagesPath + @"DownloadOpen.ico";
            public const string CommentLines = imagesPath + @"CommentLines.ico";
            public const string UncommentLines = imagesPath + @"UncommentLines.ico";
            public const string Training = imagesPath + @"Training.ico";
            public const string ExpandInlineRecord = imagesPath + @"ExpandInlineRecord.png";
            public const string RemoveInlineRecord = imagesPath + @"RemoveInlineRecord.png";
            public const string AddListItem = imagesPath + @"AddListItem.png";
            public const string RemoveListItem = imagesPath + @"RemoveListItem.png";
            public const string Recorder = imagesPath + @"Recorder.ico";
            public const string RecorderRecord = imagesPath + @"RecorderRecord.ico";
            public const string RecorderStart = imagesPath + @"RecorderStart.ico";
            public const string RecorderStop = imagesPath + @"RecorderStop.ico";
            public const string ApplicationNew = imagesPath + @"ApplicationNew.png";
            public const string ApplicationInstall = imagesPath + @"ApplicationInstall.png";
            public const string ApplicationDefault = imagesPath + @"ApplicationDefault.png";
            /// <summary>
            /// The file name begins with a digit, "5MinutesTutorialStart.png". Only the constant
            /// name spells the number out.
            /// </summary>
            public const string ApplicationFiveMinutesTutorialStart = imagesPath + @"5MinutesTutorialStart.png";
            /// <summary>
            /// The HelpCardsDialog entries add a subfolder, so this resolves to
            /// "ServiceStudio.Presenter/Images/HelpCardsDialog/DataUseCase.png".
            /// </summary>
            public const string HelpCardsDialogDataUseCase = imagesPath + @"HelpCardsDialog/DataUseCase.png";
            public const string HelpCardsDialogLookAndFeelUseCase = imagesPath + @"HelpCardsDialog/LookAndFeelUseCase.png";
            public const string HelpCardsDialogScreensUseCase = imagesPath + @"HelpCardsDialog/ScreensUseCase.png";
            public const string HelpCardsDialogSampleData = imagesPath + @"HelpCardsDialog/SampleData.png";
            public const string HelpCardsDialogWithoutData = imagesPath + @"HelpCardsDialog/WithoutData.png";
            public const string HelpCardsDialogWithoutScreen = imagesPath + @"HelpCardsDialog/WithoutScreen.png";
            public const string BridaNiaGlow = imagesPath + @"BridaNiaGlow.png";
            public const string EmptyTab = imagesPath + @"EmptyTab.png";
            /// <summary>
            /// Each area from here to Tests has one path per state, differing only by the _On or
            /// _Off suffix. For example, Logic_On and Logic_Off point to Logic_On.png and
            /// Logic_Off.png.
            /// </summary>
            public const string Interface_On = imagesPath + @"Interface_On.png";
            public const string Interface_Off = imagesPath + @"Interface_Off.png";
            public const string MobileInterface_On = imagesPath + @"MobileInterface_On.png";
            public const string MobileInterface_Off = imagesPath + @"MobileInterface_Off.png";
            public const string ReactiveInterface_On = imagesPath + @"ReactiveInterface_On.png";
            public const string ReactiveInterface_Off = imagesPath + @"ReactiveInterface_Off.png";
            public const string LibraryInterface_On = imagesPath + @"LibraryInterface_On.png";
            public const string LibraryInterface_Off = imagesPath + @"LibraryInterface_Off.png";
            public const string Logic_On = imagesPath + @"Logic_On.png";
            public const string Logic_Off = imagesPath + @"Logic_Off.png";
            public const string Data_On = imagesPath + @"Data_On.png";
            public const string Data_Off = imagesPath + @"Data_Off.png";
            public const string Processes_On = imagesPath + @"Processes_On.png";
            public const string Processes_Off = imagesPath + @"Processes_Off.png";
            public const string Tests_On = imagesPath + @"Tests_On.png";
            public const string Tests_Off = imagesPath + @"Tests_Off.png";
            public const string Server = imagesPath + @"Server.ico";
            public const string ServiceCenter = imagesPath + @"ServiceCenter.ico";
            /// <summary>
            /// Shares the base name Publish with the next constant and differs only in extension,
            /// .png here and .ico there. OpenInBrowserAsPng and OpenInBrowser follow the same
            /// pairing.
            /// </summary>
            public const string PublishAsPng = imagesPath + @"Publish.png";
            public const string Publish = imagesPath + @"Publish.ico";
            /// <summary>
            /// The publish button has separate files for each state: Disabled, MouseOver and
            /// Pressed. A VerifyErrors set repeats the MouseOver and Pressed variants. Each state
            /// is its own file, not derived from another.
            /// </summary>
            public const string Publish_Disabled = imagesPath + @"Publish_Disabled.ico";
            public const string Publish_MouseOver = imagesPath + @"Publish_MouseOver.ico";
            public const string Publish_Pressed = imagesPath + @"Publish_Pressed.ico";
            public const string Publish_VerifyErrors = imagesPath + @"Publish_VerifyErrors.ico";
            public const string Publish_VerifyErrors_MouseOver = imagesPath + @"Publish_VerifyErrors_MouseOver.ico";
            public const string Publish_VerifyErrors_Pressed = imagesPath + @"Publish_VerifyErrors_Pressed.ico";
            /// <summary>
            /// Two PNGs named for an animation, one base and one _Top. They differ from the .ico
            /// button states above.
            /// </summary>
            public const string Publish_Animation = imagesPath + @"Publish_Animation.png";
            public const string Publish_Animation_Top = imagesPath + @"Publish_Animation_Top.png";
            public const string GenerateMobileApp = imagesPath + @"GenerateMobileApp.ico";
            public const string OpenInBrowserAsPng = imagesPath + @"OpenInBrowser.png";
            public const string OpenInBrowser = imagesPath + @"OpenInBrowser.ico";
            /// <summary>
            /// Its file name uses hyphens and a leading digit, "1-cp-button-open-browser.ico",
            /// unlike the neighbouring OpenInBrowser files.
            /// </summary>
            public const string One_CP_OpenInBrowser = imagesPath + @"1-cp-button-open-browser.ico";
            public const string OpenInBrowser_MouseOver = imagesPath + @"OpenInBrowser_MouseOver.ico";
            public const string OpenInBrowser_Pressed = imagesPath + @"OpenInBrowser_Pressed.ico";
            public const string ContentTree = imagesPath + @"ContentTree.png";
            public const string Skype = imagesPath + @"Skype.ico";
            public const string MoveModule = imagesPath + @"MoveModule.png";
            public const string DeleteModule = imagesPath + @"DeleteModule.png";
            /// <summary>
            /// Lowercase, hyphenated file names, as with the two window icons that follow. Path
            /// strings are kept exactly as written, including case.
            /// </summary>
            public const string PopOut = imagesPath + @"pop-out.png";
            public const string PopOutHover = imagesPath + @"pop-out-hover.png";
            public const string OpenInANewWindow = imagesPath + @"open-in-new-window16.png";
            public const string DockToMainWindow = imagesPath + @"dock-to-main-window16.png";
            public const string MultipleSelection = imagesPath + @"MultipleSelection.ico";
            public const string ToggleDisable = imagesPath + @"ToggleDisable.ico";
            public const string ToggleDisableClient = imagesPath + @"ToggleDisableClient.ico";
            /// <summary>
            /// Same string as Error, "ServiceStudio.Presenter/Images/Error.png".
            /// </summary>
            public const string DebuggerError = imagesPath + @"Error.png";
            public const string ClientEntityFromDatabaseDialogLocalAttributesPicker = imagesPath + @"LocalAttributesPicker.png";
            public const string TrashBin = imagesPath + @"Trash.png";
            public const string IntegrationBuilder = imagesPath + @"IntegrationConnector32.png";
            public const string ChatWithUs = imagesPath + @"ChatIcon.png";
            public const string Marketplace = imagesPath + @"Marketplace.png";
            public const string YourConnectors = imagesPath + @"YourConnectors.png";
            public const string ClickPublish = imagesPath + @"ClickPublish.png";
            public const string Target = imagesPath + @"Target16.png";
            public const string Hamburger = imagesPath + @"Hamburger.png";
            public const string Calendar = imagesPath + @"Calendar.png";

            /// <summary>
            /// Unlike the paths above, these seven entries come from StringResources.LookupString.
            /// They run in Icons' type initializer no later than the first read of StepIcons, and
            /// reading an Icons constant does not trigger them. readonly fixes only the array
            /// reference, so every reader shares one array whose elements can still be assigned.
            /// </summary>
            public static readonly string[] StepIcons = { StringResources.LookupString(48830), StringResources.LookupString(48853), StringResources.LookupString(47372), StringResources.LookupString(47419), StringResources.LookupString(47442), StringResources.LookupString(47497), StringResources.LookupString(47520) };
        }

        #endregion Icon Paths

        #region Property Display Texts and Tooltips

        // NOTE: These strings have no translation so UT dont check for missing Translation
        public static class PropertyDescriptions
        {
            /// <summary>
            /// Plain text with no placeholder, so it can be shown without formatting.
            /// </summary>
            public const string NewArgument = "Creates a new pass-through argument";
            /// <summary>
            /// A string.Format pattern with one slot. Formatting it with "x" gives "The value of
            /// the previous argument 'x'". Formatting it with no arguments throws a
            /// FormatException.
            /// </summary>
            public const string UnusedArgument = "The value of the previous argument '{0}'";
            /// <summary>
            /// Same text as UnusedArgument, but a separate constant, so editing one leaves the
            /// other as it is.
            /// </summary>
            public const string UnusedReferenceParameterArgument = "The value of the previous argument '{0}'";
            public const string UnusedCustomEventHandler = "The value of the previous event handler '{0}'";
            /// <summary>
            /// No quotes around {0}, unlike the argument and event handler variants. With 2 it
            /// reads "The value of the previous condition 2".
            /// </summary>
            public const string UnusedSwitchCondition = "The value of the previous condition {0}";
            /// <summary>
            /// With 3 it yields "Determines the condition that triggers the execution of link 3".
            /// </summary>
            public const string SwitchCondition = "Determines the condition that triggers the execution of link {0}";
            // chosen: the tree holds no value for this
            public const string StaticRecordGeneratedByBridaNia = "This value is generated automatically.";
            /// <summary>
            /// A title and description pair, both without placeholders.
            /// </summary>
            public const string URLPatternTitle = "URL Pattern";
            public const string URLPatternDescription = "The pattern of the URLs of this screen.";
            /// <summary>
            /// These readonly fields are filled by the static constructor below. That constructor
            /// runs when any of them is first read, not when one of the consts above is used.
            /// </summary>
            public static readonly string ArgumentForParameterWithoutDescription;
            public static readonly string ReferenceParameterArgumentForParameterWithoutDescription;
            public static readonly string CustomEventHandlerForCustomEventWithoutDescription;
            public static readonly string AttributeValueForAttributeWithoutDescription;
            public static readonly string EventFilterForAttributeWithoutDescription;
            public static readonly string PermissionForRoleWithoutDescription;
            public static readonly string RecordListToExcelAttributeForAttributeWithoutDescription;
            public static readonly string TestValueForParameterWithoutDescription;
            public static readonly string TestValueForAttributeWithoutDescription;
            /// <summary>
            /// Each field gets one LookupString call. Several fields share a key, so their texts
            /// are equal by construction, and giving one of them its own text needs a different
            /// key.
            /// </summary>
            static PropertyDescriptions()
            {
                // Uses the same key as TestValueForParameterWithoutDescription, so both fields
                // always hold the same text.
                ArgumentForParameterWithoutDescription = StringResources.LookupString(47583);
                ReferenceParameterArgumentForParameterWithoutDescription = StringResources.LookupString(47612);
                CustomEventHandlerForCustomEventWithoutDescription = StringResources.LookupString(47151);
                // Key 47176 is shared by four fields: this one, EventFilter,
                // RecordListToExcelAttribute and TestValueForAttribute.
                AttributeValueForAttributeWithoutDescription = StringResources.LookupString(47176);
                EventFilterForAttributeWithoutDescription = StringResources.LookupString(47176);
                // The only field here looked up with this key.
                PermissionForRoleWithoutDescription = StringResources.LookupString(47213);
                RecordListToExcelAttributeForAttributeWithoutDescription = StringResources.LookupString(47176);
                // Repeats the key used by ArgumentForParameterWithoutDescription.
                TestValueForParameterWithoutDescription = StringResources.LookupString(47583);
                TestValueForAttributeWithoutDescription = StringResources.LookupString(47176);
            }
        }

        // NOTE: These strings have no translation so UT dont check for missing Translation
        public static class Captions
        {
            // NOTE: these are invariant since the action should be localized on the module library
            public const string GeneralPicker = "Select {0}";
            // NOTE: these are invariant since they are used for shortcut keys access
            public const string GeneralMenu = "Menu";
        }

        /// <summary>
        /// Fixed English labels. The tooltip variants differ from the menu ones only by a trailing
        /// "...", for example "Give feedback" and "Give feedback...".
        /// </summary>
        public static class DisplayNames
        {
            // Help > Submit Feedback menu item
            public const string GiveFeedback = "Give feedback";

            // Help > Submit Feedback tooltip on the toolbar
            public const string GiveFeedbackTooltip = "Give feedback...";

            // 1CP default version history view title
            public const string ViewVersions = "View Versions";

            // 1CP default version history view title with ellipsis for toolbar tooltip
            public const string ViewVersionsWithEllipsis = "View Versions...";

            // 1CP default publish
            public const string Publish = "1-Click Publish";

            // 1CP default publish with comments
            public const string PublishWithCommitMessage = "1-Click Publish with Message";

            // 1CP publish from commandline
            public const string PublishFromCommandLine = "Publish from Command Line";

            // 1CP commitMessage dialogue title
            public const string CommitMessageDialogTitle = "Publish with Message";
        }

        // Help id constants
        public static class HelpIds
        {
            // Find - Replace references
            public const int Find = 1010;

            // Preferences dialogs references
            public const int Preferences = 1012;

            // Simple Query Editor
            public const int SimpleQueryEditor = 9004;

            // Advanced Query Editor
            public const int AdvancedQueryEditor = 9005;

            // Variable Selector
            public const int VariableSelector = 15002;

            // Expression Editor
            public const int ExpressionEditor = 1009;

            // Query Condition Editor
            public const int QueryConditionEditor = 9003;

            // Record Editor
            public const int RecordEditor = 15014;

            // Type Picker
            public const int TypePicker = 17250;

            // Add/Remove References
            public const int AddRemoveReferences = 30227;

            // Diff report
            public const int DiffReport = 15010;

            // Translations Behavior
            public const int TranslationsBehavior = 17006;

            // Debugger Pane
            public const int DebuggerPane = 16012;

            // Version Conflict
            public const int VersionConflict = 15030;

            // Web Editor (Email editor)
            public const int WebEditor = 4030;

            // SMS Editor
            public const int SMSEditor = 5031;

            // Destination
            public const int SelectDestination = 15012;

            // Select Server
            public const int SelectServer = 15027;

            // TimerSchedule Editor
            public const int TimerScheduleEditor = 13002;

            // Select Entry eSpace
            public const int SelectEntryESpace = 15034;

            // EntityEditor
            public const int EntityEditor = 15009;

            // Download
            public const int Download = 15025;

            // Download Version
            public const int DownloadVersion = 15026;

            //Data Set editor
            public const int DataSetEditor = 17202;

            //Edit data
            public const int EditDataEditor = 30408;

            //DataAsserts editor
            public const int DataAssertEditor = 0;

            //Javascript editor
            public const int JavascriptEditor = 30108;

            //Server side debugger
            public const int Debugger = 30134;

            //Styles editor
            public const int StylesEditor = 30148;

            //Empty Flow
            public const int EmptyFlow = 30170;

            //Screen Template editor
            public const int EditScreenTemplate = 30185;

            // Executed Sql Viewer
            public const int ExecutedSQLViewer = 30194;

            // System Requirements
            public const int SystemRequirementsDE = 30222;

            // Databases
            public const int HelpDatabases = 30205;

            // Databases with modules
            public const int HelpDatabasesWithModules = 30217;

            // Generate apps
            public const int GeneratingAppsHelpId = 30089;

            // Theme Editor
            public const int ThemeEditor = 30255;

            // Generating Android Apps
            public const int GeneratingAndroidAppsHelpId = 30258;

            // Generating Ios Apps
            public const int GeneratingIOSAppsHelpId = 30259;

            //Entities indexes
            public const int EntityEditorNoIndexes = 30286;

            // 5 minutes tutorial
            public const int ApplicationFiveMinutesTutorial = 30288;

            // Companies case studies
            public const int CompaniesCaseStudies = 30299;

            // Generated builds explanation and how to fix
            public const int MobileGeneratedBuildsExplanation = 30393;

            // MCP server configuration
            public const int McpConfiguration = 30803;
        }

        // NOTE: These strings have no translation so UT dont check for missing Translation
        public static class Messages
        {
            /// <summary>
            /// The two titles are sentence-cased, while Installed and Updated are lower-case single
            /// words. Those two read as fragments to place inside longer text.
            /// </summary>
            public static class ForgeHiddenAppsInstallation
            {
                public const string InstallationMessageTitle = "Installation successful";
                public const string UpdateMessageTitle = "Update successful";

                public const string Installed = "installed";
                public const string Updated = "updated";
            }
            // NOTE: These strings have no translation so UT dont check for missing Translation
            public static class ServerPageLoadingMessages
            {
                /// <summary>
                /// Each status text ends with "...".
                /// </summary>
                public const string Loading = "Loading...";
                public const string AnalyzeDependencies = "Analyzing dependencies...";
                public const string PreparingApp = "Preparing the app for you...";
            }

            /// <summary>
            /// A heading, a URL suffix and sentences to go around a link. None of them carries a
            /// placeholder.
            /// </summary>
            public static class ServerUnavailableHyperlink
            {
                /// <summary>
                /// A relative path with no leading slash. Joined by plain concatenation, it forms a
                /// valid address only if the base it is appended to ends with a slash.
                /// </summary>
                public const string MessageUrlSuffix = @"goto/home";
                /// <summary>
                /// Ends with a space, so any text joined after it stays separated. Trimming that
                /// space would run the words together.
                /// </summary>
                public const string MessageUrlTrueChangeText = @"Free up your personal environment resources (CPU and memory). ";
                public const string MessageHeader = @"Limit exceeded";
                public const string TextAfterUrl = @"It has reached its resource limit. You won't lose any data.";
            }
        }

        /// <summary>
        /// Format patterns for item names in the properties pane. Several are just "{0}", so
        /// string.Format returns the argument's text unchanged; Argument with "Count" gives
        /// "Count".
        /// </summary>
        public static class PropertyDisplayNames
        {
            public const string NewArgument = "(New Argument)";
            public const string NewEntityIndexAttribute = "Add Attribute";
            public const string Argument = "{0}";
            /// <summary>
            /// Appends " (Unused)", so "Count" becomes "Count (Unused)".
            /// </summary>
            public const string UnusedArgument = "{0} (Unused)";
            public const string ReferenceParameterArgument = "{0}";
            public const string UnusedReferenceParameterArgument = "{0} (Unused)";
            public const string CustomEventHandler = "{0}";
            /// <summary>
            /// Unlike UnusedArgument, it adds no suffix, so used and unused event handlers format
            /// to the same text.
            /// </summary>
            public const string UnusedCustomEventHandler = "{0}";
            /// <summary>
            /// With 2 it gives "Condition 2". The unused form below gives "Condition 2 (Unused)".
            /// </summary>
            public const string SwitchCondition = "Condition {0}";
            public const string UnusedSwitchCondition = "Condition {0} (Unused)";
            public const string EventFilter = "{0}";
            public const string UnusedRecordLiteralField = "{0} (Unused)";
        }

        /// <summary>
        /// Entries ending in "..." without {0} are fixed labels. The others need one format
        /// argument; GeneralEditor with "Style" gives "Style Editor...".
        /// </summary>
        public static class PropertyPredefinedValues
        {
            /// <summary>
            /// Same text as ReuseUnusedReferenceParameterArgument and
            /// ReuseUnusedRecordLiteralField. The three are separate constants.
            /// </summary>
            public const string ReuseUnusedArgument = "Use Unused Argument '{0}'";
            public const string ReuseUnusedReferenceParameterArgument = "Use Unused Argument '{0}'";
            public const string ReuseUnusedCustomEventHandler = "Use Unused Event Handler '{0}'";
            public const string ReuseUnusedSwitchCondition = "Use Unused Condition {0}";
            public const string ExpressionEditor = "Expression Editor...";
            public const string QueryConditionEditor = "Query Condition Editor...";
            public const string ExpressionViewer = "Expression Viewer...";
            public const string QueryConditionViewer = "Query Condition Viewer...";
            public const string RecordViewer = "Record Viewer...";
            public const string RecordEditor = "Record Editor...";
            public const string GeneralEditor = "{0} Editor...";
            public const string GeneralViewer = "{0} Viewer...";
            /// <summary>
            /// Equals Captions.GeneralPicker plus a trailing "...". With "Role" it gives "Select
            /// Role...".
            /// </summary>
            public const string GeneralPicker = "Select {0}...";
            public const string AnotherEvent = "Another Event...";
            public const string TypeViewer = "Type Viewer...";
            public const string ReuseUnusedRecordLiteralField = "Use Unused Argument '{0}'";
        }

        // chosen: the tree holds no value for these (names, groups and URL pattern pieces of the properties pane)
        public const string VERIFY_MODEL = "Verify Model";
        /// <summary>
        /// A prefix string. Concatenated with 0 it gives "ExtendedEvent_0".
        /// </summary>
        public const string PropertiesOfExtendedEvent_ColectionIndex = "ExtendedEvent_";
        /// <summary>
        /// A single underscore.
        /// </summary>
        public const string PropertiesOfExtendedEvent_Name = "_";

        /// <summary>
        /// Capitalized display texts for boolean values, separate from bool.ToString's "True" and
        /// "False".
        /// </summary>
        public static class BooleanPropertyDisplayValues
        {
            public const string YES = "Yes";
            public const string NO = "No";
        }

        public static class CommandsDisplayName
        {
            /// <summary>
            /// Invariant command labels with no placeholders.
            /// </summary>
            public const string ADD_PERMISSION = "Add Permission";
            public const string REMOVE_PERMISSION = "Remove Permission";
        }

        public static class PropertyGroupKeys
        {
            /// <summary>
            /// The key text "Editor". PropertyGroups below holds a separate set of group labels.
            /// </summary>
            public const string EDITOR = "Editor";
        }

        public static class PropertyGroups
        {
            /// <summary>
            /// Group labels "Value" and "Permissions". Matching any of them by string comparison
            /// depends on the exact case used here.
            /// </summary>
            public const string VALUE = "Value";
            public const string PERMISSIONS = "Permissions";
        }

        public static class PropertyNames
        {
            /// <summary>
            /// A prefix. Joined with "Admin" it gives "Permission_Admin".
            /// </summary>
            public const string PERMISSION_PREFIX = "Permission_";
            /// <summary>
            /// Equals the text of the identifier "TestValue", so nameof(TestValue) would produce
            /// the same string.
            /// </summary>
            public const string TestValue = "TestValue";
        }

        /// <summary>
        /// Pieces of the URL pattern shown for a screen: "Page?Param={Param}" with the querystring structure,
        /// "Page/{Param}" otherwise, an optional parameter wrapped in "[...]".
        /// </summary>
        public static class URLPatternExtenderFormats
        {
            /// <summary>
            /// Single-character pieces meant to be concatenated. The names do not describe the
            /// characters; for example, QueryOnlyControl holds "/" and QueryControl holds "=".
            /// </summary>
            public const string EmptyControl = "?";
            public const string QueryControl = "=";
            public const string QueryOnlyControl = "/";
            /// <summary>
            /// RawValuePrefix + "Id" + RawValueSuffix gives "{Id}".
            /// </summary>
            public const string RawValuePrefix = "{";
            public const string RawValueSuffix = "}";
            /// <summary>
            /// Separator holds "[" and EmptySuffix holds "]". Together they bracket a part, as in
            /// "[" + "/{Id}" + "]" giving "[/{Id}]".
            /// </summary>
            public const string Separator = "[";
            public const string EmptySuffix = "]";
        }
        #endregion
    }

    #endregion
}
