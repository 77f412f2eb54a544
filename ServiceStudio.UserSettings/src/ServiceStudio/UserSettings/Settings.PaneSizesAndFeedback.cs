/*
 * Keeps a group of user setting values, numeric, boolean, string and date, as properties of the
 * partial Settings class, each backed by a private field. Every setter follows one pattern: it
 * returns early when the new value equals the current backing field, otherwise it writes the field
 * and then calls NotifyAndSave with a lambda that selects the same property. Because of the early
 * return, assigning an unchanged value runs no NotifyAndSave call at all. Because the field is
 * written before the call, reading the property while NotifyAndSave runs already yields the new
 * value. The setters check nothing beyond equality, so each value is stored exactly as given.
 */
#region
using System;
using ServiceStudio.Common;
#endregion

namespace ServiceStudio.UserSettings {
    public sealed partial class Settings : BindableObject {

        /// <summary>
        /// A double compared with ==, so 1.5 followed by 1.5 returns early. NaN never equals
        /// itself, so assigning NaN while NaN is stored fails the check and calls NotifyAndSave on
        /// every such assignment.
        /// </summary>
        public double LastTextEditorZoomValue {
            get {
                return lastTextEditorZoomValue;
            }

            // The setter only compares with the current value; no range or sign check is made
            // before storing.
            set {
                // This equality guard is what keeps repeated identical assignments from calling
                // NotifyAndSave again.
                if (lastTextEditorZoomValue == value) {
                    return;
                }

                // The field is written first so that the property already returns the new value
                // when NotifyAndSave is called on the next line.
                lastTextEditorZoomValue = value;
                // The lambda names the property by symbol rather than as a string, so a
                // refactoring rename of the property also updates this call.
                NotifyAndSave(s => s.LastTextEditorZoomValue);
            }
        }

        /// <summary>
        /// Same double comparison as the text editor zoom; the two zoom values are stored in
        /// separate fields and changing one leaves the other untouched.
        /// </summary>
        public double LastDiagramEntityFlowEditorZoomValue {
            get {
                return lastDiagramEntityFlowEditorZoomValue;
            }

            set {
                if (lastDiagramEntityFlowEditorZoomValue == value) {
                    return;
                }

                lastDiagramEntityFlowEditorZoomValue = value;
                NotifyAndSave(s => s.LastDiagramEntityFlowEditorZoomValue);
            }
        }

        /// <summary>
        /// A boolean has only two values, so a setter call either returns early or flips the flag
        /// and calls NotifyAndSave once.
        /// </summary>
        public bool ShowOnlyCommitsOfCurrentESpace {
            get {
                return showOnlyCommitsOfCurrentESpace;
            }

            set {
                if (showOnlyCommitsOfCurrentESpace == value) {
                    return;
                }

                showOnlyCommitsOfCurrentESpace = value;
                NotifyAndSave(s => s.ShowOnlyCommitsOfCurrentESpace);
            }
        }

        /// <summary>
        /// No range check: zero or negative minutes are stored as given, with only equality against
        /// the current value tested.
        /// </summary>
        public int ActivityPaneRefreshIntervalInMinutes {
            get {
                return activityPaneRefreshIntervalInMinutes;
            }

            set {
                if (activityPaneRefreshIntervalInMinutes == value) {
                    return;
                }

                activityPaneRefreshIntervalInMinutes = value;
                NotifyAndSave(s => s.ActivityPaneRefreshIntervalInMinutes);
            }
        }

        public int DeveloperOperationsActivityThresholdInMinutes {
            get {
                return developerOperationsActivityThresholdInMinutes;
            }

            set {
                if (developerOperationsActivityThresholdInMinutes == value) {
                    return;
                }

                developerOperationsActivityThresholdInMinutes = value;
                NotifyAndSave(s => s.DeveloperOperationsActivityThresholdInMinutes);
            }
        }

        /// <summary>
        /// Stored independently of DeveloperOperationsFirstPingDelayInMinues; neither setter reads
        /// or adjusts the other value.
        /// </summary>
        public int DeveloperOperationsPingIntervalInMinues {
            get {
                return developerOperationsPingIntervalInMinues;
            }

            set {
                if (developerOperationsPingIntervalInMinues == value) {
                    return;
                }

                developerOperationsPingIntervalInMinues = value;
                NotifyAndSave(s => s.DeveloperOperationsPingIntervalInMinues);
            }
        }

        public int DeveloperOperationsFirstPingDelayInMinues {
            get {
                return developerOperationsFirstPingDelayInMinues;
            }

            set {
                if (developerOperationsFirstPingDelayInMinues == value) {
                    return;
                }

                developerOperationsFirstPingDelayInMinues = value;
                NotifyAndSave(s => s.DeveloperOperationsFirstPingDelayInMinues);
            }
        }

        /// <summary>
        /// Changing this flag does not touch AutoSaveInterval, and changing the interval does not
        /// touch this flag; each calls NotifyAndSave for its own property only.
        /// </summary>
        public bool AutoSaveEnabled {
            get {
                return autoSaveEnabled;
            }

            set {
                if (autoSaveEnabled == value) {
                    return;
                }

                autoSaveEnabled = value;
                NotifyAndSave(s => s.AutoSaveEnabled);
            }
        }

        /// <summary>
        /// An int with no bounds: for example, assigning 0 while 5 is stored writes 0 and calls
        /// NotifyAndSave.
        /// </summary>
        public int AutoSaveInterval {
            get {
                return autoSaveInterval;
            }

            set {
                if (autoSaveInterval == value) {
                    return;
                }

                autoSaveInterval = value;
                NotifyAndSave(s => s.AutoSaveInterval);
            }
        }

        /// <summary>
        /// Ordinary flag setter; its field is read and written only through this property here.
        /// </summary>
        public bool UseShortRequestConnectionInDebugger {
            get {
                return useShortRequestConnectionInDebugger;
            }

            set {
                if (useShortRequestConnectionInDebugger == value) {
                    return;
                }

                useShortRequestConnectionInDebugger = value;
                NotifyAndSave(s => s.UseShortRequestConnectionInDebugger);
            }
        }

        /// <summary>
        /// String == compares contents, so an equal string in a different instance returns early.
        /// Null and the empty string are different values, so switching between them stores and
        /// saves.
        /// </summary>
        public string SelectedTargetForClientSideDebugger {
            get {
                return selectedTargetForClientSideDebugger;
            }

            set {
                if (selectedTargetForClientSideDebugger == value) {
                    return;
                }

                selectedTargetForClientSideDebugger = value;
                NotifyAndSave(s => s.SelectedTargetForClientSideDebugger);
            }
        }

        /// <summary>
        /// Pane sizes here are strings, so equality is exact text: assigning "200.0" while "200" is
        /// stored counts as a change and calls NotifyAndSave, though the number is the same.
        /// </summary>
        public string PropertiesHeightWhenOpen {
            get {
                return propertiesHeightWhenOpen;
            }

            set {
                if (propertiesHeightWhenOpen == value) {
                    return;
                }

                propertiesHeightWhenOpen = value;
                NotifyAndSave(s => s.PropertiesHeightWhenOpen);
            }
        }

        /// <summary>
        /// Same string semantics as the other sizes; the setter does not check that the text parses
        /// as a number.
        /// </summary>
        public string EspaceTreeHeight {
            get {
                return espaceTreeHeight;
            }

            set {
                if (espaceTreeHeight == value) {
                    return;
                }

                espaceTreeHeight = value;
                NotifyAndSave(s => s.EspaceTreeHeight);
            }
        }

        /// <summary>
        /// The left and right widths live in separate fields; updating both in turn calls
        /// NotifyAndSave twice, once per property.
        /// </summary>
        public string DebuggerPaneLeftAreaWidth {
            get {
                return debuggerPaneLeftAreaWidth;
            }

            set {
                if (debuggerPaneLeftAreaWidth == value) {
                    return;
                }

                debuggerPaneLeftAreaWidth = value;
                NotifyAndSave(s => s.DebuggerPaneLeftAreaWidth);
            }
        }

        public string DebuggerPaneRightAreaWidth {
            get {
                return debuggerPaneRightAreaWidth;
            }

            set {
                if (debuggerPaneRightAreaWidth == value) {
                    return;
                }

                debuggerPaneRightAreaWidth = value;
                NotifyAndSave(s => s.DebuggerPaneRightAreaWidth);
            }
        }

        /// <summary>
        /// Expanded state is a boolean, unlike the string sizes around it.
        /// </summary>
        public bool ToolbarExpanded {
            get {
                return toolbarExpanded;
            }

            set {
                if (toolbarExpanded == value) {
                    return;
                }

                toolbarExpanded = value;
                NotifyAndSave(s => s.ToolbarExpanded);
            }
        }

        /// <summary>
        /// Stored as text like the other area sizes; a null assignment while a non-null value is
        /// stored is a change and is saved.
        /// </summary>
        public string RightAreaWidth {
            get {
                return rightAreaWidth;
            }

            set {
                if (rightAreaWidth == value) {
                    return;
                }

                rightAreaWidth = value;
                NotifyAndSave(s => s.RightAreaWidth);
            }
        }

        /// <summary>
        /// Width and height of this pane are separate properties, so resizing in both directions
        /// gives two setter calls and two NotifyAndSave calls.
        /// </summary>
        public string WorkspaceMultipleEditorPaneWidth {
            get {
                return workspaceMultipleEditorPaneWidth;
            }

            set {
                if (workspaceMultipleEditorPaneWidth == value) {
                    return;
                }

                workspaceMultipleEditorPaneWidth = value;
                NotifyAndSave(s => s.WorkspaceMultipleEditorPaneWidth);
            }
        }

        public string WorkspaceMultipleEditorPaneHeight {
            get {
                return workspaceMultipleEditorPaneHeight;
            }

            set {
                if (workspaceMultipleEditorPaneHeight == value) {
                    return;
                }

                workspaceMultipleEditorPaneHeight = value;
                NotifyAndSave(s => s.WorkspaceMultipleEditorPaneHeight);
            }
        }

        /// <summary>
        /// Same text-equality rule as PropertiesHeightWhenOpen: only an exact string match skips
        /// the save.
        /// </summary>
        public string BottomPaneHeightWhenOpen {
            get {
                return bottomPaneHeightWhenOpen;
            }

            set {
                if (bottomPaneHeightWhenOpen == value) {
                    return;
                }

                bottomPaneHeightWhenOpen = value;
                NotifyAndSave(s => s.BottomPaneHeightWhenOpen);
            }
        }

        /// <summary>
        /// The four AddRemoveReferences sizes are independent fields; no setter checks how the top,
        /// bottom, left and right values relate to each other.
        /// </summary>
        public string AddRemoveReferencesTopAreaHeight {
            get {
                return addRemoveReferencesTopAreaHeight;
            }

            set {
                if (addRemoveReferencesTopAreaHeight == value) {
                    return;
                }

                addRemoveReferencesTopAreaHeight = value;
                NotifyAndSave(s => s.AddRemoveReferencesTopAreaHeight);
            }
        }

        public string AddRemoveReferencesBottomAreaHeight {
            get {
                return addRemoveReferencesBottomAreaHeight;
            }

            set {
                if (addRemoveReferencesBottomAreaHeight == value) {
                    return;
                }

                addRemoveReferencesBottomAreaHeight = value;
                NotifyAndSave(s => s.AddRemoveReferencesBottomAreaHeight);
            }
        }

        public string AddRemoveReferencesLeftAreaWidth {
            get {
                return addRemoveReferencesLeftAreaWidth;
            }

            set {
                if (addRemoveReferencesLeftAreaWidth == value) {
                    return;
                }

                addRemoveReferencesLeftAreaWidth = value;
                NotifyAndSave(s => s.AddRemoveReferencesLeftAreaWidth);
            }
        }

        public string AddRemoveReferencesRightAreaWidth {
            get {
                return addRemoveReferencesRightAreaWidth;
            }

            set {
                if (addRemoveReferencesRightAreaWidth == value) {
                    return;
                }

                addRemoveReferencesRightAreaWidth = value;
                NotifyAndSave(s => s.AddRemoveReferencesRightAreaWidth);
            }
        }

        /// <summary>
        /// Plain flag setter; the early return makes repeated assignment of the same value have no
        /// effect.
        /// </summary>
        public bool OpenInBrowser {
            get {
                return openInBrowser;
            }

            set {
                if (openInBrowser == value) {
                    return;
                }

                openInBrowser = value;
                NotifyAndSave(s => s.OpenInBrowser);
            }
        }

        public bool ShowAggregatesInPopupWindow {
            get {
                return showAggregatesInPopupWindow;
            }

            set {
                if (showAggregatesInPopupWindow == value) {
                    return;
                }

                showAggregatesInPopupWindow = value;
                NotifyAndSave(s => s.ShowAggregatesInPopupWindow);
            }
        }

        /// <summary>
        /// This dimension is an int, so it compares numerically and holds only whole values, unlike
        /// the string pane sizes above.
        /// </summary>
        public int DataSetEditorHeight {
            get {
                return dataSetEditorHeight;
            }

            set {
                if (dataSetEditorHeight == value) {
                    return;
                }

                dataSetEditorHeight = value;
                NotifyAndSave(s => s.DataSetEditorHeight);
            }
        }

        /// <summary>
        /// Paired with DataSetEditorHeight but stored and saved on its own.
        /// </summary>
        public int DataSetEditorWidth {
            get {
                return dataSetEditorWidth;
            }

            set {
                if (dataSetEditorWidth == value) {
                    return;
                }

                dataSetEditorWidth = value;
                NotifyAndSave(s => s.DataSetEditorWidth);
            }
        }

        /// <summary>
        /// Each consent flag is saved on its own change; setting this one never changes
        /// ConsentedToSharePersonalData.
        /// </summary>
        public bool AcceptShareSubmitFeedbackData {
            get {
                return acceptShareSubmitFeedbackData;
            }

            set {
                if (acceptShareSubmitFeedbackData == value) {
                    return;
                }

                acceptShareSubmitFeedbackData = value;
                NotifyAndSave(s => s.AcceptShareSubmitFeedbackData);
            }
        }

        /// <summary>
        /// Independent of AcceptShareSubmitFeedbackData; setting this to false does not clear the
        /// stored feedback email.
        /// </summary>
        public bool ConsentedToSharePersonalData {
            get {
                return consentedToSharePersonalData;
            }

            set {
                if (consentedToSharePersonalData == value) {
                    return;
                }

                consentedToSharePersonalData = value;
                NotifyAndSave(s => s.ConsentedToSharePersonalData);
            }
        }

        /// <summary>
        /// Stored as given with no format check; the same string-equality rule applies, so
        /// differing case such as "A@x" and "a@x" counts as a change.
        /// </summary>
        public string LastSubmitFeedbackEmail {
            get {
                return lastSubmitFeedbackEmail;
            }

            set {
                if (lastSubmitFeedbackEmail == value) {
                    return;
                }

                lastSubmitFeedbackEmail = value;
                NotifyAndSave(s => s.LastSubmitFeedbackEmail);
            }
        }

        /// <summary>
        /// Plain flag setter; it stores the flag and does not read or change
        /// LastOverallCSATRequest.
        /// </summary>
        public bool UserIsSubscribedToCSATRequests {
            get {
                return userIsSubscribedToCSATRequests;
            }

            set {
                if (userIsSubscribedToCSATRequests == value) {
                    return;
                }

                userIsSubscribedToCSATRequests = value;
                NotifyAndSave(s => s.UserIsSubscribedToCSATRequests);
            }
        }

        /// <summary>
        /// DateTime == compares only Ticks and ignores Kind, so assigning the same ticks with Kind
        /// Utc while Local is stored returns early and keeps the old Kind.
        /// </summary>
        public DateTime LastOverallCSATRequest {
            get {
                return lastOverallCSATRequest;
            }

            set {
                if (lastOverallCSATRequest == value) {
                    return;
                }

                lastOverallCSATRequest = value;
                NotifyAndSave(s => s.LastOverallCSATRequest);
            }
        }

        /// <summary>
        /// An int counter with no bounds check; code that adds 1 to it reads and then writes it,
        /// and each increment differs from the stored value, so every increment calls
        /// NotifyAndSave.
        /// </summary>
        public int UserActiveDays {
            get {
                return userActiveDays;
            }

            set {
                if (userActiveDays == value) {
                    return;
                }

                userActiveDays = value;
                NotifyAndSave(s => s.UserActiveDays);
            }
        }
    }
}
