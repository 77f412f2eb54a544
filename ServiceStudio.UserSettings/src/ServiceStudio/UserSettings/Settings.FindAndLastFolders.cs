/*
 * Holds user preferences on the partial Settings class: find and replace options, the last folders
 * used by the open, save, import and export dialogs, version-check and locale choices, the last
 * table edit operations and a flow editor zoom. Every setter here follows one pattern. It compares
 * the incoming value with its backing field using != and, only when they differ, stores it and
 * then calls NotifyAndSave with a lambda that selects the same property. The field is written
 * before that call, so anything NotifyAndSave reads back through the property already sees the new
 * value.
 */
namespace ServiceStudio.UserSettings
{
    using System;
    using BridaNia.RuntimeCommon.ObfuscationProperties;
    using ServiceStudio.Common;
    using ServiceStudio.Telemetry;

    public sealed partial class Settings : BindableObject
    {

        /// <summary>
        /// Setting true twice in a row stores the value and calls NotifyAndSave once; the second
        /// assignment finds the field already true and does nothing.
        /// </summary>
        public bool FindMatchWholeWord
        {
            get
            {
                return this.findMatchWholeWord;
            }
            set
            {
                // This guard is what makes redundant assignments free. Without it, every bind or
                // refresh that writes back an unchanged value would call NotifyAndSave again.
                if (this.findMatchWholeWord != value)
                {
                    this.findMatchWholeWord = value;
                    // The lambda names the property by member access, so the compiler checks it
                    // and a rename keeps it in step with the property.
                    this.NotifyAndSave(s => s.FindMatchWholeWord);
                }
            }
        }

        /// <summary>
        /// A bool toggle, so flipping false to true and back to false makes two NotifyAndSave
        /// calls, one per real change.
        /// </summary>
        public bool FindLocalScope
        {
            get
            {
                return this.findLocalScope;
            }
            set
            {
                if (this.findLocalScope != value)
                {
                    this.findLocalScope = value;
                    this.NotifyAndSave(s => s.FindLocalScope);
                }
            }
        }

        /// <summary>
        /// String != compares values ordinally and case-sensitively. Changing "abc" to "ABC" counts
        /// as a change, and null and "" are distinct, so going from null to "" also stores and
        /// notifies.
        /// </summary>
        public string ReplaceString
        {
            get
            {
                return this.replaceString;
            }
            set
            {
                if (this.replaceString != value)
                {
                    this.replaceString = value;
                    this.NotifyAndSave(s => s.ReplaceString);
                }
            }
        }

        /// <summary>
        /// Flipping between true and false makes one NotifyAndSave call per real change;
        /// reassigning the current value is skipped.
        /// </summary>
        public bool IsFind
        {
            get
            {
                return this.isFind;
            }
            set
            {
                if (this.isFind != value)
                {
                    this.isFind = value;
                    this.NotifyAndSave(s => s.IsFind);
                }
            }
        }

        /// <summary>
        /// DateTime != compares only the tick count and ignores Kind. A UTC value and a local value
        /// with identical ticks are treated as equal and skipped, while a value just one tick later
        /// stores and notifies.
        /// </summary>
        public DateTime LastNewVersionCheckDate
        {
            get
            {
                return this.lastNewVersionCheckDate;
            }
            set
            {
                if (this.lastNewVersionCheckDate != value)
                {
                    this.lastNewVersionCheckDate = value;
                    this.NotifyAndSave(s => s.LastNewVersionCheckDate);
                }
            }
        }

        /// <summary>
        /// Kept as text exactly as given, with no parsing or trimming in the setter, so " 1.0" and
        /// "1.0" differ and each would be stored.
        /// </summary>
        public string VersionToSkipDownloadString
        {
            get
            {
                return this.versionToSkipDownloadString;
            }
            set
            {
                if (this.versionToSkipDownloadString != value)
                {
                    this.versionToSkipDownloadString = value;
                    this.NotifyAndSave(s => s.VersionToSkipDownloadString);
                }
            }
        }

        /// <summary>
        /// Any string, null included, is stored as is; the setter does not check that it names a
        /// real locale.
        /// </summary>
        public string SelectedLocale
        {
            get
            {
                return this.selectedLocale;
            }
            set
            {
                if (this.selectedLocale != value)
                {
                    this.selectedLocale = value;
                    this.NotifyAndSave(s => s.SelectedLocale);
                }
            }
        }

        /// <summary>
        /// Same compare-store-notify pattern as the other settings; the setter neither checks nor
        /// normalizes the value, so any string is stored as given.
        /// </summary>
        public string SelectedBehavior
        {
            get
            {
                return this.selectedBehavior;
            }
            set
            {
                if (this.selectedBehavior != value)
                {
                    this.selectedBehavior = value;
                    this.NotifyAndSave(s => s.SelectedBehavior);
                }
            }
        }

        /// <summary>
        /// Folder paths are compared as plain strings, not as file system paths. C:\Work, C:\Work\
        /// and c:\work count as three different values, and switching between them stores and
        /// notifies each time.
        /// </summary>
        public string LastOpenESpaceFolder
        {
            get
            {
                return this.lastOpenESpaceFolder;
            }
            set
            {
                if (this.lastOpenESpaceFolder != value)
                {
                    this.lastOpenESpaceFolder = value;
                    this.NotifyAndSave(s => s.LastOpenESpaceFolder);
                }
            }
        }

        /// <summary>
        /// Tracked separately from the open folder, so saving to a folder leaves
        /// LastOpenESpaceFolder untouched, and the reverse also holds.
        /// </summary>
        public string LastSaveESpaceFolder
        {
            get
            {
                return this.lastSaveESpaceFolder;
            }
            set
            {
                if (this.lastSaveESpaceFolder != value)
                {
                    this.lastSaveESpaceFolder = value;
                    this.NotifyAndSave(s => s.LastSaveESpaceFolder);
                }
            }
        }

        /// <summary>
        /// Open-side folder for images, independent of the save-side LastSaveImageFolder.
        /// </summary>
        public string LastOpenImageFolder
        {
            get
            {
                return this.lastOpenImageFolder;
            }
            set
            {
                if (this.lastOpenImageFolder != value)
                {
                    this.lastOpenImageFolder = value;
                    this.NotifyAndSave(s => s.LastOpenImageFolder);
                }
            }
        }

        /// <summary>
        /// Save-side partner of LastOpenImageFolder; setting one never changes the other.
        /// </summary>
        public string LastSaveImageFolder
        {
            get
            {
                return this.lastSaveImageFolder;
            }
            set
            {
                if (this.lastSaveImageFolder != value)
                {
                    this.lastSaveImageFolder = value;
                    this.NotifyAndSave(s => s.LastSaveImageFolder);
                }
            }
        }

        /// <summary>
        /// Open-side folder for icons, compared as plain text like the other folder settings.
        /// </summary>
        public string LastOpenIconFolder
        {
            get
            {
                return this.lastOpenIconFolder;
            }
            set
            {
                if (this.lastOpenIconFolder != value)
                {
                    this.lastOpenIconFolder = value;
                    this.NotifyAndSave(s => s.LastOpenIconFolder);
                }
            }
        }

        /// <summary>
        /// Save-side partner of LastOpenIconFolder, kept as its own value.
        /// </summary>
        public string LastSaveIconFolder
        {
            get
            {
                return this.lastSaveIconFolder;
            }
            set
            {
                if (this.lastSaveIconFolder != value)
                {
                    this.lastSaveIconFolder = value;
                    this.NotifyAndSave(s => s.LastSaveIconFolder);
                }
            }
        }

        /// <summary>
        /// Open-side folder for resources; its save-side partner is LastSaveResourceFolder.
        /// </summary>
        public string LastOpenResourceFolder
        {
            get
            {
                return this.lastOpenResourceFolder;
            }
            set
            {
                if (this.lastOpenResourceFolder != value)
                {
                    this.lastOpenResourceFolder = value;
                    this.NotifyAndSave(s => s.LastOpenResourceFolder);
                }
            }
        }

        /// <summary>
        /// Stored as a raw string; the setter does not check that it is a well-formed URL.
        /// </summary>
        public string BridaNiaUrl
        {
            get
            {
                return this.bridaNiaUrl;
            }
            set
            {
                if (this.bridaNiaUrl != value)
                {
                    this.bridaNiaUrl = value;
                    this.NotifyAndSave(s => s.BridaNiaUrl);
                }
            }
        }

        /// <summary>
        /// Save-side partner of LastOpenResourceFolder, compared and stored on its own.
        /// </summary>
        public string LastSaveResourceFolder
        {
            get
            {
                return this.lastSaveResourceFolder;
            }
            set
            {
                if (this.lastSaveResourceFolder != value)
                {
                    this.lastSaveResourceFolder = value;
                    this.NotifyAndSave(s => s.LastSaveResourceFolder);
                }
            }
        }

        /// <summary>
        /// Open-side folder for text resources, kept apart from the general resource folders.
        /// </summary>
        public string LastOpenTextResourceFolder
        {
            get
            {
                return this.lastOpenTextResourceFolder;
            }
            set
            {
                if (this.lastOpenTextResourceFolder != value)
                {
                    this.lastOpenTextResourceFolder = value;
                    this.NotifyAndSave(s => s.LastOpenTextResourceFolder);
                }
            }
        }

        /// <summary>
        /// Save-side partner of LastOpenTextResourceFolder.
        /// </summary>
        public string LastSaveTextResourceFolder
        {
            get
            {
                return this.lastSaveTextResourceFolder;
            }
            set
            {
                if (this.lastSaveTextResourceFolder != value)
                {
                    this.lastSaveTextResourceFolder = value;
                    this.NotifyAndSave(s => s.LastSaveTextResourceFolder);
                }
            }
        }

        /// <summary>
        /// Import-side folder for Excel files; LastExportExcelFolder tracks the export side
        /// separately.
        /// </summary>
        public string LastImportExcelFolder
        {
            get
            {
                return this.lastImportExcelFolder;
            }
            set
            {
                if (this.lastImportExcelFolder != value)
                {
                    this.lastImportExcelFolder = value;
                    this.NotifyAndSave(s => s.LastImportExcelFolder);
                }
            }
        }

        /// <summary>
        /// Export-side partner of LastImportExcelFolder, changed only by its own setter.
        /// </summary>
        public string LastExportExcelFolder
        {
            get
            {
                return this.lastExportExcelFolder;
            }
            set
            {
                if (this.lastExportExcelFolder != value)
                {
                    this.lastExportExcelFolder = value;
                    this.NotifyAndSave(s => s.LastExportExcelFolder);
                }
            }
        }

        /// <summary>
        /// Open-side folder for scripts, compared as plain text.
        /// </summary>
        public string LastOpenScriptFolder
        {
            get
            {
                return this.lastOpenScriptFolder;
            }
            set
            {
                if (this.lastOpenScriptFolder != value)
                {
                    this.lastOpenScriptFolder = value;
                    this.NotifyAndSave(s => s.LastOpenScriptFolder);
                }
            }
        }

        /// <summary>
        /// Save-side partner of LastOpenScriptFolder.
        /// </summary>
        public string LastSaveScriptFolder
        {
            get
            {
                return this.lastSaveScriptFolder;
            }
            set
            {
                if (this.lastSaveScriptFolder != value)
                {
                    this.lastSaveScriptFolder = value;
                    this.NotifyAndSave(s => s.LastSaveScriptFolder);
                }
            }
        }

        /// <summary>
        /// Import-side folder for organizations, separate from the export side.
        /// </summary>
        public string LastImportOrganizationsFolder
        {
            get
            {
                return this.lastImportOrganizationsFolder;
            }
            set
            {
                if (this.lastImportOrganizationsFolder != value)
                {
                    this.lastImportOrganizationsFolder = value;
                    this.NotifyAndSave(s => s.LastImportOrganizationsFolder);
                }
            }
        }

        /// <summary>
        /// Export-side partner of LastImportOrganizationsFolder.
        /// </summary>
        public string LastExportOrganizationsFolder
        {
            get
            {
                return this.lastExportOrganizationsFolder;
            }
            set
            {
                if (this.lastExportOrganizationsFolder != value)
                {
                    this.lastExportOrganizationsFolder = value;
                    this.NotifyAndSave(s => s.LastExportOrganizationsFolder);
                }
            }
        }

        /// <summary>
        /// A bool flag, so only a real flip between true and false stores and notifies.
        /// </summary>
        public bool InstalledAppFromBridaNiaTab
        {
            get
            {
                return this.installedAppFromBridaNiaTab;
            }
            set
            {
                if (this.installedAppFromBridaNiaTab != value)
                {
                    this.installedAppFromBridaNiaTab = value;
                    this.NotifyAndSave(s => s.InstalledAppFromBridaNiaTab);
                }
            }
        }

        /// <summary>
        /// Holds a file path as text; the setter does not check whether the file or its folder
        /// exists.
        /// </summary>
        public string PerformanceLogFile
        {
            get
            {
                return this.performanceLogFile;
            }
            set
            {
                if (this.performanceLogFile != value)
                {
                    this.performanceLogFile = value;
                    this.NotifyAndSave(s => s.PerformanceLogFile);
                }
            }
        }

        /// <summary>
        /// Typed as string rather than bool, so the comparison is textual: "true" and "True" count
        /// as different values and switching between them stores and notifies.
        /// </summary>
        public string BreakdownConnections
        {
            get
            {
                return this.breakdownConnections;
            }
            set
            {
                if (this.breakdownConnections != value)
                {
                    this.breakdownConnections = value;
                    this.NotifyAndSave(s => s.BreakdownConnections);
                }
            }
        }

        /// <summary>
        /// Also a string, with the same textual comparison as BreakdownConnections, so any casing
        /// or spacing change counts as a change.
        /// </summary>
        public string DisableFeedback
        {
            get
            {
                return this.disableFeedback;
            }
            set
            {
                if (this.disableFeedback != value)
                {
                    this.disableFeedback = value;
                    this.NotifyAndSave(s => s.DisableFeedback);
                }
            }
        }

        /// <summary>
        /// Here != uses whatever equality TableMoveOperation defines. If it is a reference type
        /// without an operator overload, two distinct instances with equal contents still count as
        /// a change and trigger NotifyAndSave.
        /// </summary>
        public TableMoveOperation LastTableMoveOperation
        {
            get
            {
                return this.lastTableMoveOperation;
            }
            set
            {
                if (this.lastTableMoveOperation != value)
                {
                    this.lastTableMoveOperation = value;
                    this.NotifyAndSave(s => s.LastTableMoveOperation);
                }
            }
        }

        /// <summary>
        /// Same equality rule as LastTableMoveOperation, applied to TableInsertOperation.
        /// </summary>
        public TableInsertOperation LastTableInsertOperation
        {
            get
            {
                return this.lastTableInsertOperation;
            }
            set
            {
                if (this.lastTableInsertOperation != value)
                {
                    this.lastTableInsertOperation = value;
                    this.NotifyAndSave(s => s.LastTableInsertOperation);
                }
            }
        }

        /// <summary>
        /// Same equality rule as LastTableMoveOperation, applied to TableDeleteOperation.
        /// </summary>
        public TableDeleteOperation LastTableDeleteOperation
        {
            get
            {
                return this.lastTableDeleteOperation;
            }
            set
            {
                if (this.lastTableDeleteOperation != value)
                {
                    this.lastTableDeleteOperation = value;
                    this.NotifyAndSave(s => s.LastTableDeleteOperation);
                }
            }
        }

        /// <summary>
        /// Compared with the != that ShouldShow provides; only a value that differs under that
        /// operator is stored and notified.
        /// </summary>
        public ShouldShow ShouldShowExternalWebPortalTutorial
        {
            get
            {
                return this.shouldShowExternalWebPortalTutorial;
            }
            set
            {
                if (this.shouldShowExternalWebPortalTutorial != value)
                {
                    this.shouldShowExternalWebPortalTutorial = value;
                    this.NotifyAndSave(s => s.ShouldShowExternalWebPortalTutorial);
                }
            }
        }

        /// <summary>
        /// A bool flag; reassigning its current value is skipped, so NotifyAndSave runs only on a
        /// real flip.
        /// </summary>
        public bool DisableAutoConnectToLastServer
        {
            get
            {
                return this.disableAutoConnectToLastServer;
            }
            set
            {
                if (this.disableAutoConnectToLastServer != value)
                {
                    this.disableAutoConnectToLastServer = value;
                    this.NotifyAndSave(s => s.DisableAutoConnectToLastServer);
                }
            }
        }

        /// <summary>
        /// Double != follows IEEE rules. NaN != NaN is true, so assigning NaN calls NotifyAndSave
        /// on every set, even when the field already holds NaN. 0.0 and -0.0 compare equal, so
        /// switching between them is skipped. Setting 1.0 over 1.0 does nothing, while 1.0 to 1.25
        /// stores and notifies.
        /// </summary>
        public double LastFlowEditorZoomValue
        {
            get
            {
                return this.lastFlowEditorZoomValue;
            }
            set
            {
                if (this.lastFlowEditorZoomValue != value)
                {
                    this.lastFlowEditorZoomValue = value;
                    this.NotifyAndSave(s => s.LastFlowEditorZoomValue);
                }
            }
        }

    }
}
