/*
 * Extends the partial settings class with three kinds of properties. The download dialog sizes and
 * the two meeting-prompt flags are serialized; their setters act only when the value changes,
 * storing it and calling NotifyAndSave with an expression that selects the property. The XmlIgnore
 * properties are kept out of the XML, so they are neither written nor read back. Their setters
 * store a changed value but call NotifyIfCurrentInstance on every assignment, even when nothing
 * changed. The two WindowState properties are serialized under fixed element names and are plain
 * get/set, with no notification.
 */
using ServiceStudio.Common;
using System;
using System.Xml.Serialization;
using BridaNia.ObjectKeys;
namespace ServiceStudio.UserSettings {

    public sealed partial class Settings : BindableObject {

        /// <summary>
        /// The equality guard makes setting the current value a no-op: if the height is already
        /// 300, assigning 300 skips NotifyAndSave. No range check is done, so zero or negative
        /// sizes are stored and saved unchanged.
        /// </summary>
        public int DownloadSmallerDialogHeight {
            get { return downloadSmallerDialogHeight; }
            set {
                if (downloadSmallerDialogHeight != value) {
                    downloadSmallerDialogHeight = value;
                    // The lambda names this property through the expression rather than a string
                    // literal, so renaming the property keeps the call in step.
                    NotifyAndSave(settings => settings.DownloadSmallerDialogHeight);
                }
            }
        }
        
        /// <summary>
        /// Same guard-then-save pattern as the smaller height. Each dimension is saved on its own,
        /// so resizing both width and height produces two NotifyAndSave calls.
        /// </summary>
        public int DownloadDialogHeight {
            get { return downloadDialogHeight; }
            set {
                if (downloadDialogHeight != value) {
                    downloadDialogHeight = value;
                    NotifyAndSave(settings => settings.DownloadDialogHeight);
                }
            }
        }

        /// <summary>
        /// Width pairs with DownloadDialogHeight. A caller updating both receives two separate
        /// notifications, not one combined update.
        /// </summary>
        public int DownloadDialogWidth {
            get { return downloadDialogWidth; }
            set {
                if (downloadDialogWidth != value) {
                    downloadDialogWidth = value;
                    NotifyAndSave(settings => settings.DownloadDialogWidth);
                }
            }
        }

        /// <summary>
        /// This property has no XmlIgnore attribute and is public read/write, so XmlSerializer
        /// includes it. Its value therefore survives a save and reload, unlike the flags further
        /// down.
        /// </summary>
        public bool HasSeenBookAMeetingAfter1CP {
            get { return hasSeenBookAMeetingAfter1CP; }
            set {
                if (hasSeenBookAMeetingAfter1CP != value) {
                    hasSeenBookAMeetingAfter1CP = value;
                    NotifyAndSave(settings => settings.HasSeenBookAMeetingAfter1CP);
                }
            }
        }

        /// <summary>
        /// Persisted like the flag above and kept as a separate setting, so setting one flag leaves
        /// the other untouched.
        /// </summary>
        public bool HasSeenBookAMeetingAfterFailed1CP {
            get { return hasSeenBookAMeetingAfterFailed1CP; }
            set {
                if (hasSeenBookAMeetingAfterFailed1CP != value) {
                    hasSeenBookAMeetingAfterFailed1CP = value;
                    NotifyAndSave(settings => settings.HasSeenBookAMeetingAfterFailed1CP);
                }
            }
        }
        
        /// <summary>
        /// XmlIgnore excludes this flag from serialization, so it lives only on the in-memory
        /// instance.
        /// </summary>
        [XmlIgnore]
        public bool ShowHiddenProperties {
            get { return showHiddenProperties; }
            set {
                if (showHiddenProperties != value) {
                    showHiddenProperties = value;
                }
                // The notify call sits outside the if. Assigning true twice in a row stores the
                // value once but notifies twice, so listeners must tolerate repeats. Unlike
                // NotifyAndSave, nothing here saves.
                NotifyIfCurrentInstance(settings => settings.ShowHiddenProperties);
            }
        }

        /// <summary>
        /// Same in-memory, always-notify pattern as ShowHiddenProperties.
        /// </summary>
        [XmlIgnore]
        public bool ShowHiddenElementsInTree {
            get { return showHiddenElementsInTree; }
            set {
                if (showHiddenElementsInTree != value) {
                    showHiddenElementsInTree = value;
                }
                NotifyIfCurrentInstance(settings => settings.ShowHiddenElementsInTree);
            }
        }

        /// <summary>
        /// Part of a group of Hide toggles with identical setters. Each toggle is an independent
        /// bool with its own notification, so flipping one never changes another.
        /// </summary>
        [XmlIgnore]
        public bool ToggleHideMissingDependency {
            get { return toggleHideMissingDependency; }
            set {
                if (toggleHideMissingDependency != value) {
                    toggleHideMissingDependency = value;
                }
                NotifyIfCurrentInstance(settings => settings.ToggleHideMissingDependency);
            }
        }

        [XmlIgnore]
        public bool ToggleHideModifiedReference {
            get { return toggleHideModifiedReference; }
            set {
                if (toggleHideModifiedReference != value) {
                    toggleHideModifiedReference = value;
                }
                NotifyIfCurrentInstance(settings => settings.ToggleHideModifiedReference);
            }
        }

        [XmlIgnore]
        public bool ToggleHideMissingReference {
            get { return toggleHideMissingReference; }
            set {
                if (toggleHideMissingReference != value) {
                    toggleHideMissingReference = value;
                }
                NotifyIfCurrentInstance(settings => settings.ToggleHideMissingReference);
            }
        }

        /// <summary>
        /// Same toggle pattern, applied to missing entities.
        /// </summary>
        [XmlIgnore]
        public bool ToggleHideMissingEntity {
            get { return toggleHideMissingEntity; }
            set {
                if (toggleHideMissingEntity != value) {
                    toggleHideMissingEntity = value;
                }
                NotifyIfCurrentInstance(settings => settings.ToggleHideMissingEntity);
            }
        }

        [XmlIgnore]
        public bool ToggleHideMissingEntityAssociation {
            get { return toggleHideMissingEntityAssociation; }
            set {
                if (toggleHideMissingEntityAssociation != value) {
                    toggleHideMissingEntityAssociation = value;
                }
                NotifyIfCurrentInstance(settings => settings.ToggleHideMissingEntityAssociation);
            }
        }

        /// <summary>
        /// Not serialized, so any value set here applies only to the instance it is set on. The
        /// notification fires on every assignment.
        /// </summary>
        [XmlIgnore]
        public bool AllowMultipleESpaces {
            get { return allowMultipleESpaces; }
            set {
                if (allowMultipleESpaces != value) {
                    allowMultipleESpaces = value;
                }
                NotifyIfCurrentInstance(settings => settings.AllowMultipleESpaces);
            }
        }
        
        /// <summary>
        /// Same unconditional-notify setter as the other ignored flags.
        /// </summary>
        [XmlIgnore]
        public bool ShowEverythingInESpaceTree {
            get { return showEverythingInESpaceTree; }
            set {
                if (showEverythingInESpaceTree != value) {
                    showEverythingInESpaceTree = value;
                }
                NotifyIfCurrentInstance(settings => settings.ShowEverythingInESpaceTree);
            }
        }
        
        /// <summary>
        /// Same in-memory, always-notify pattern. Reading the flag is just a field read.
        /// </summary>
        [XmlIgnore]
        public bool DisableReferenceCache {
            get { return disableReferenceCache; }
            set {
                if (disableReferenceCache != value) {
                    disableReferenceCache = value;
                }
                NotifyIfCurrentInstance(settings => settings.DisableReferenceCache);
            }
        }
        
        [XmlIgnore]
        public bool DisableDecorationCache {
            get { return disableDecorationCache; }
            set {
                if (disableDecorationCache != value) {
                    disableDecorationCache = value;
                }
                NotifyIfCurrentInstance(settings => settings.DisableDecorationCache);
            }
        }
        
        /// <summary>
        /// Works with DumpImportWSResultFile. The two are set and notified independently, and
        /// neither setter checks the other.
        /// </summary>
        [XmlIgnore]
        public bool DumpImportWSResult {
            get { return dumpImportWSResult; }
            set {
                if (dumpImportWSResult != value) {
                    dumpImportWSResult = value;
                }
                NotifyIfCurrentInstance(settings => settings.DumpImportWSResult);
            }
        }

        /// <summary>
        /// String comparison with != is by value, so null and the empty string count as different.
        /// Changing from null to "" stores the new value. The setter accepts any string without
        /// validation.
        /// </summary>
        [XmlIgnore]
        public string DumpImportWSResultFile {
            get { return dumpImportWSResultFile; }
            set {
                if (dumpImportWSResultFile != value) {
                    dumpImportWSResultFile = value;
                }
                NotifyIfCurrentInstance(settings => settings.DumpImportWSResultFile);
            }
        }

        /// <summary>
        /// Setter follows the ignored-flag pattern.
        /// </summary>
        [XmlIgnore]
        public bool DisableToolTips {
            get { return disableToolTips; }
            set {
                if (disableToolTips != value) {
                    disableToolTips = value;
                }
                NotifyIfCurrentInstance(settings => settings.DisableToolTips );
            }
        }

        /// <summary>
        /// Same pattern. The extra space before the parenthesis has no effect.
        /// </summary>
        [XmlIgnore]
        public bool ShowWidgetRepresentationId {
            get { return showWidgetRepresentationId; }
            set {
                if (showWidgetRepresentationId != value) {
                    showWidgetRepresentationId = value;
                }
                NotifyIfCurrentInstance (settings => settings.ShowWidgetRepresentationId );
            }
        }

        /// <summary>
        /// Func&lt;ObjectKey, bool&gt; is a delegate type, which XmlSerializer cannot serialize, so
        /// XmlIgnore is required here. The != check uses delegate equality (same target and
        /// method), so assigning a new but equivalent lambda counts as a change. Null is accepted
        /// and stored.
        /// </summary>
        [XmlIgnore]
        public Func<ObjectKey, bool> AllowProtectedESpacesAndExtensions {
            get { return allowProtectedESpacesAndExtensions; }
            set {
                if (allowProtectedESpacesAndExtensions != value) {
                    allowProtectedESpacesAndExtensions = value;
                }
                NotifyIfCurrentInstance(settings => settings.AllowProtectedESpacesAndExtensions);
            }
        }
        
        /// <summary>
        /// The same ignored-flag pattern applies to this and the following Allow flags.
        /// </summary>
        [XmlIgnore]
        public bool AllowTestAction {
            get { return allowTestAction; }
            set {
                if (allowTestAction != value) {
                    allowTestAction = value;
                }
                NotifyIfCurrentInstance(settings => settings.AllowTestAction);
            }
        }

        /// <summary>
        /// Holds a string only in memory. Null and empty are distinct values under !=, and the
        /// setter notifies on every assignment.
        /// </summary>
        [XmlIgnore]
        public string TestQueryLastExecutedSQL {
            get { return testQueryLastExecutedSQL; }
            set {
                if (testQueryLastExecutedSQL != value) {
                    testQueryLastExecutedSQL = value;
                }
                NotifyIfCurrentInstance(settings => settings.TestQueryLastExecutedSQL);
            }
        }

        /// <summary>
        /// Same always-notify setter as the other ignored flags.
        /// </summary>
        [XmlIgnore]
        public bool AllowModelFeaturesCommands {
            get { return allowModelFeaturesCommands; }
            set {
                if (allowModelFeaturesCommands != value) {
                    allowModelFeaturesCommands = value;
                }
                NotifyIfCurrentInstance(settings => settings.AllowModelFeaturesCommands);
            }
        }

        /// <summary>
        /// Same pattern as AllowModelFeaturesCommands.
        /// </summary>
        [XmlIgnore]
        public bool AllowProtectedModuleCommands {
            get { return allowProtectedModuleCommands; }
            set {
                if (allowProtectedModuleCommands != value) {
                    allowProtectedModuleCommands = value;
                }
                NotifyIfCurrentInstance(settings => settings.AllowProtectedModuleCommands);
            }
        }
        
        /// <summary>
        /// Same always-notify pattern.
        /// </summary>
        [XmlIgnore]
        public bool AllowShowAllReferersCommand {
            get { return allowShowAllReferersCommand; }
            set {
                if (allowShowAllReferersCommand != value) {
                    allowShowAllReferersCommand = value;
                }
                NotifyIfCurrentInstance(settings => settings.AllowShowAllReferersCommand);
            }
        }

        /// <summary>
        /// A string setter with no validation: a null, empty or nonexistent path is stored as
        /// given, and listeners are notified regardless.
        /// </summary>
        [XmlIgnore]
        public string CustomWebViewResourcePath {
            get { return customWebViewResourcePath; }
            set {
                if (customWebViewResourcePath != value) {
                    customWebViewResourcePath = value;
                }
                NotifyIfCurrentInstance(settings => settings.CustomWebViewResourcePath);
            }
        }

        /// <summary>
        /// Same in-memory, always-notify flag pattern.
        /// </summary>
        [XmlIgnore]
        public bool DisableWebViewExecutionTimeouts {
            get { return disableWebViewExecutionTimeouts; }
            set {
                if (disableWebViewExecutionTimeouts != value) {
                    disableWebViewExecutionTimeouts = value;
                }
                NotifyIfCurrentInstance(settings => settings.DisableWebViewExecutionTimeouts);
            }
        }

        /// <summary>
        /// Last of the ignored flags. The notify call also runs when the value is unchanged.
        /// </summary>
        [XmlIgnore]
        public bool ShowConflictsOnly {
            get { return showConflictsOnly; }
            set {
                if (showConflictsOnly != value) {
                    showConflictsOnly = value;
                }
                NotifyIfCurrentInstance(settings => settings.ShowConflictsOnly);
            }
        }
        
        /// <summary>
        /// XmlElement fixes the serialized element name, so renaming the property keeps existing
        /// XML readable. The setter has no equality check and no notification, so assigning a new
        /// state raises no change event and triggers no save.
        /// </summary>
        [XmlElement("AggregatorWindowState")]
        public WindowState AggregatorWindowState {
            get { return aggregatorWindowState; }
            set { aggregatorWindowState = value; }
        }
        
        /// <summary>
        /// Same fixed-name, notification-free pattern as AggregatorWindowState.
        /// </summary>
        [XmlElement("StyleSheetEditorState")]
        public WindowState StyleSheetEditorState {
            get { return styleSheetEditorState; }
            set { styleSheetEditorState = value; }
        }
    }


}
