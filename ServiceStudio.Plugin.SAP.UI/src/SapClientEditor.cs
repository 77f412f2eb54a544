/*
 * Runs the SAP connection wizard for a client object. On create it branches on the SAP license
 * limit: it shows an upgrade or evaluation dialog, reports a broken installation, or opens the
 * connection view. On edit it reopens the connection view, or goes straight to the function picker
 * with functions already on the client marked. The picker loads a folder tree and a lookup of
 * boxed function nodes keyed by BapiName, and the view reads and changes that shared lookup
 * through callbacks for browsing, checking and searching. Searches run on a background task that a
 * newer search cancels and waits for. Dialogs ask for confirmation before closing unless a
 * successful Continue has just set isCloseHandled, and every flow calls the protected delegates
 * and HelpButton without null checks, so these must be assigned before any handler runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Plugin.SAP.Telemetry;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Editors;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Telemetry;
using ServiceStudio.PluginAPI.View;
using static ServiceStudio.Plugin.SAP.UI.SapApiGateway;
using CancelEventArgs = System.ComponentModel.CancelEventArgs;

namespace ServiceStudio.Plugin.SAP.UI
{
    partial class SapClientEditor : ObjectEditor<SapClientEditor, ISapClient>
    {
        #region Private members
        /// <summary>
        /// Set by Search to stop a running InnerSearch early; only the capped, non-loadAll loop
        /// checks it, and it is reset once the old task has finished.
        /// </summary>
        private bool cancelSearch;

        /// <summary>
        /// The most recent background InnerSearch; Search waits on it before starting the next one,
        /// so at most one search it knows of is running.
        /// </summary>
        private System.Threading.Tasks.Task searchTask;

        /// <summary>
        /// Last published search result; the functions view pulls it through GetSearchResult after
        /// SearchResultCompleted fires.
        /// </summary>
        private SearchResult searchResult;
        #endregion

        #region Events

        /// <summary>
        /// Starts with an empty delegate so Invoke never throws when nothing has subscribed; each
        /// OnChooseSapFunctions call adds one more subscriber.
        /// </summary>
        private event EventHandler SearchResultCompleted = delegate { };

        #endregion

        #region Properties

        /// <summary>
        /// Last known connection settings; while null, CompareConnectionInfoForUpdates always
        /// returns false and the connection views open without prefilled values.
        /// </summary>
        private SapConnectionInfo? ConnectionInfo { get; set; }

        /// <summary>
        /// Top-level folders from InitializeFolders; a failed folder fetch leaves the previous
        /// value, and a null value makes InitializeFunctions empty the lookup.
        /// </summary>
        private FolderNode[] Folders { get; set; }

        /// <summary>
        /// BapiNames already on the client, filled by HandleEdit; in update mode they start checked
        /// and read-only in the picker.
        /// </summary>
        private HashSet<string> ExistingFunctions { get; } = new();

        /// <summary>
        /// Maps BapiName to its boxed node, so folder lists, search results and the selection all
        /// share one FunctionNode instance per name and its check state; InitializeFunctions
        /// replaces the whole dictionary.
        /// </summary>
        private Dictionary<string, BoxFunctionNode> functionLookup = new();

        /// <summary>
        /// Guards functionLookup for the view callbacks and for the cancel-and-wait step in Search.
        /// </summary>
        private readonly object LockFunctionLookup = new();

        #endregion

        #region Protected members
        /// <summary>
        /// Host actions supplied from outside these methods; DialogButton copies the delegate value
        /// when it is built, so these fields must hold their final value before a dialog is
        /// created.
        /// </summary>
        protected Action<Uri> OpenInBrowser;

        protected Action CloseWindow;

        protected Action OpenDocumentation;

        /// <summary>
        /// Shows a view under a name; the flows pass names such as "sap-connection" and
        /// "sap-functions", and BuildAndShowDialog passes its title.
        /// </summary>
        protected Action<string, ViewHost> ShowDialog;

        protected Action OpenPricingInBrowser;

        protected Action ContinueEvaluation;

        /// <summary>
        /// Receives the functions view when the user presses Continue in the picker.
        /// </summary>
        protected Action<ViewHost> SaveFunctions;
        #endregion

        #region Nested Type
        /// <summary>
        /// Wraps a FunctionNode and sets its id to BapiName + ":" + BapiGroup, so BapiName
        /// "BAPI_USER_GET" in group "USER" gets id "BAPI_USER_GET:USER"; a node created checked is
        /// also marked read-only.
        /// </summary>
        private sealed class BoxFunctionNode
        {
            private FunctionNode node;
            public FunctionNode Node { get { return node; } }

            public BoxFunctionNode(FunctionNode functionNode, bool isChecked)
            {
                node = functionNode;
                node.id = node.BapiName + ":" + node.BapiGroup;
                node.isReadonly = isChecked;
                node.isChecked = isChecked;
            }

            /// <summary>
            /// Returns the change to the selected count: +1 when it becomes checked, -1 when it
            /// becomes unchecked, 0 when the state is already the requested one; the read-only flag
            /// is not consulted here.
            /// </summary>
            public int SetCheckState(bool isChecked)
            {
                if (node.isChecked == isChecked)
                {
                    return 0;
                }

                node.isChecked = isChecked;
                return isChecked ? 1 : -1;
            }
        }

        /// <summary>
        /// Wildcard matcher: the pattern is trimmed of spaces and '*' at both ends, upper-cased and
        /// split on '*', so " *bapi*user " becomes the pieces "BAPI" and "USER"; the text itself is
        /// not upper-cased.
        /// </summary>
        private class QueryString
        {
            private readonly string[] patterns;

            public QueryString(string pattern)
            {
                // An empty or all-'*' pattern leaves one empty piece, which Contains matches in
                // every text, so such a query matches everything.
                patterns = pattern.Trim(' ', '*').ToUpper().Split('*');
            }

            /// <summary>
            /// One piece is a plain substring test; two or more pieces must all occur in order
            /// without overlapping.
            /// </summary>
            public bool IsMatch(string text)
            {
                int length = patterns.Length;
                return length == 1 ? text.Contains(patterns[0]) : IsMatch(text, 0, length - 1);
            }

            /// <summary>
            /// Finds the first occurrence of piece ip and matches the remaining pieces only in the
            /// text after it; "BAPI*USER" matches "BAPI_USER_GET" (USER found in "_USER_GET") but
            /// not "USER_BAPI" (nothing follows BAPI). Taking the first occurrence leaves the most
            /// text for the later pieces.
            /// </summary>
            private bool IsMatch(string text, int ip, int last)
            {
                int num = text.IndexOf(patterns[ip]);
                return num >= 0 && (ip == last || IsMatch(text.Substring(num + patterns[ip].Length), ip + 1, last));
            }
        }
        #endregion

        #region Private fields
        /// <summary>
        /// Passed to the views as IsUpdate, picks the cancel wording in the picker, and gates
        /// pre-checking of ExistingFunctions in InitializeFunctions.
        /// </summary>
        private bool isUpdate;

        /// <summary>
        /// Mirrors the dialog's don't-show-again checkbox each time the user toggles it.
        /// </summary>
        private bool DontShowAgainChecked { get; set; }

        /// <summary>
        /// Closed by either button of the cancel confirmation; the null-conditional call makes that
        /// a no-op while unset.
        /// </summary>
        private ViewHost CurrentWindow { get; set; }
        /// <summary>
        /// One-shot flag set just before a successful Continue closes a view, so OnClosing lets
        /// that close through without asking; OnClosing clears it again.
        /// </summary>
        private bool isCloseHandled;
        #endregion

        #region Helper Classes
        /// <summary>
        /// Label and action for one dialog button; the ref argument is read once, so later
        /// reassignment of the passed field does not reach the button.
        /// </summary>
        private class DialogButton
        {
            internal string Label { get; }
            internal Action Handler { get; }

            public DialogButton(string label, ref Action handler)
            {
                Label = label;
                Handler = handler;
            }
        }

        /// <summary>
        /// Every view's and dialog's help click calls this button's Handler, so it must be set
        /// before any help click.
        /// </summary>
        private DialogButton HelpButton { get; set; }

        #endregion

        #region Constants
        /// <summary>
        /// Event name used for connection-view telemetry when the view sends no name of its own.
        /// </summary>
        internal const string SapUiEvent = "SAPUIEvent";

        private const string MsgUpgrade = "You must upgrade to a paid license to consume SAP remote functions.";
        private const string TitleNotCorrectlyInstalled = "SAP Connector is not correctly installed";
        private const string MsgNotCorrectlyInstalled =  "SAP Connector is not correctly installed in the environment.\n\nPlease contact your platform administrator to check the SAP Connector installation.";
        private const string MsgMissingDll = "File 'libicudecnumber.dll' is missing in SAP connector installation.\nMake sure that this file is installed as explained in the Platform installation checklist.";
        private const string MsgMissingFiles = "There are files missing in SAP Connector installation.\nMake sure that all SAP Connector Libraries are installed as explained in the Platform installation checklist.";
        private const string TitleServerFailed = "Connection To SAP Server Failed";
        private const string MsgServerFailed = "Using the parameters specified in the Connection Setup screen, the connection to the SAP Server failed. \n\nPlease contact your platform administrator to check the SAP Connector installation.";

        private const string TitleConsumeFunctions = "Consume SAP BAPI Functions";

        private const string TitleEditConnection = "Edit SAP Connection";
        private const string MsgEditSapConnection = "SAP connection is successfully updated";

        private const string TitleAddFunctions = "Add functions";

        private const string CancelConnectionSetup = "Cancel the SAP connection setup?";
        private const string MsgCancelConnectionSetup = "If you cancel your setup, all progress will be lost.";

        private const string CancelEditConnection = "Cancel changes to SAP connection?";
        private const string MsgCancelEditConnection = "If you cancel changes to the SAP connection, all progress will be lost.";

        private const string CancelAddingFunctions = "Cancel adding functions?";
        private const string MsgCancelAddingFunctions = "If you cancel adding functions, all progress will be lost.";

        private const string MsgEvaluationLicense = "Your BridaNia evaluation license only allows you to consume SAP remote functions within a Development environment.\n\nTo use SAP remote function in a Production environment, you must upgrade your license.\n\n";


        private const string ButtonTextCancelAnyway = "Cancel anyway";
        private const string ButtonTextBackToSetup = "Back to setup";
        private const string ButtonTextLearnMore = "Improve SAP with BridaNia";
        private const string ButtonTextClose = "Close";
        private const string ButtonTextContinue = "Continue";


        private const string ButtonTextIntegration = "Improve SAP with BridaNia";
        private const string ButtonTextHelp = "help";


        private const string FetchingData = "Fetching data";
        private const string ErrorFetchingFunctions = "Error fetching functions";
        private const string ErrorFetchingFunctionDetails = "Error fetching function details";
        private const string ErrorFetchingFields = "Error fetching fields";
        private const string ErrorFetchingFolderFunctions = "Error fetching folder functions";
        private const string ErrorFetchingFolders = "Error fetching folders";


        /// <summary>
        /// Tells InitializeFields which flow started the editor: creating, editing the connection,
        /// or adding functions.
        /// </summary>
        private enum SapEntryPoint
        {
            NewConnection,
            EditConnection,
            AddFunctions,
        }

        #endregion

        /// <summary>
        /// Creates a new connection only after a license check. Licensed goes straight to the
        /// connection view; evaluation first asks once per host; not licensed and the two
        /// installation errors only show messages. A value with no matching case shows nothing.
        /// </summary>
        public override void HandleCreate(IWorkspace workspace, ICustomObject parent, CustomEventArgs e, BridaNia.Model.IESpace eSpace,
            CreateCustomObjectDelegate createObject)
        {
            InitializeFields(workspace, parent, e.Result, createObject, SapEntryPoint.NewConnection);

            switch (GetSAPLicenseLimit(workspace))
            {
                case SapApiGateway.SAPLicenseSetting.NotLicensed:
                    // The first argument is both the dialog title and the name passed to
                    // ShowDialog.
                    BuildAndShowDialog("not-licensed-message", MsgUpgrade,
                                       new DialogButton("Improve SAP with BridaNia", ref OpenPricingInBrowser),
                                       new DialogButton(ButtonTextClose, ref CloseWindow));
                    break;
                case SapApiGateway.SAPLicenseSetting.Evaluation:
                    // The evaluation notice is tied to the server host name, so a host already
                    // acknowledged skips it and opens the connection view directly.
                    var showMessage = !IsHostAlreadyAcknowledgedForEvaluation(workspace.ServerConnection.HostName);

                    if (showMessage)
                    {
                        // Only this dialog shows the don't-show-again checkbox; going on to the
                        // setup depends on what ContinueEvaluation does.
                        BuildAndShowDialog("evaluation-message", MsgEvaluationLicense,
                                           new DialogButton(ButtonTextContinue, ref ContinueEvaluation),
                                           new DialogButton("Improve SAP with BridaNia",
                                                            ref OpenPricingInBrowser),
                                           showMessage);

                    }
                    else
                    {
                        OnCreateConnection(workspace);
                    }
                    break;
                case SapApiGateway.SAPLicenseSetting.SapApiModuleErrorMissingFiles:
                    OnErrorMissingFiles(workspace);
                    break;
                case SapApiGateway.SAPLicenseSetting.SapApiModuleErrorMissingDLL:
                    OnErrorMissingDll(workspace);
                    break;
                case SapApiGateway.SAPLicenseSetting.Licensed:
                    OnCreateConnection(workspace);
                    break;
            }
        }

        /// <summary>
        /// Picks the flow from the UI context: with no FunctionsAlreadyAdded it edits the
        /// connection, otherwise it opens the picker in add-functions mode. The returned action
        /// does nothing.
        /// </summary>
        public override Action HandleEdit(IWorkspace workspace, ICustomObject parent)
        {
            var uiContext = CustomObjectDescriptor<SapClientDescriptor>.Instance.UiContext;
            if (string.IsNullOrEmpty(uiContext.FunctionsAlreadyAdded))
            {
                InitializeFields(workspace, parent, null, null, SapEntryPoint.EditConnection);
                OnEditConnection(workspace, parent);
            }
            else
            {
                InitializeFields(workspace, parent, CustomObjectDescriptor<SapClientDescriptor>.Instance.CommandResult, null, SapEntryPoint.AddFunctions);
                // FunctionsAlreadyAdded holds a JSON string array, e.g. ["BAPI_A","BAPI_B"] gives
                // two names; a JSON null yields null, which the pattern check below skips.
                var functionsAlreadyAdded = JsonConvert.DeserializeObject<string[]>(uiContext.FunctionsAlreadyAdded);
                // Cleared first so names from an earlier edit do not stay pre-checked.
                ExistingFunctions.Clear();
                if (functionsAlreadyAdded is { Length: > 0 })
                {
                    ExistingFunctions.AddRange(functionsAlreadyAdded);
                }
                OnChooseSapFunctions(workspace);
            }

            return () => { };
        }

        /// <summary>
        /// Refresh needs no work in this editor.
        /// </summary>
        public override void HandleRefresh(IWorkspace workspace, ICustomObject parent, CustomEventArgs e,
            BridaNia.Model.IESpace eSpace, CreateCustomObjectDelegate createObject)
        {
        }

        #region Private methods

        /// <summary>
        /// Fetches a function's details. On a non-empty "methodError" it shows the error and
        /// returns a node with only BapiName set; a null or empty "methodResult" also returns that
        /// bare node, otherwise the JSON is deserialized.
        /// </summary>
        private static DetailNode GetFunctionDetails(IWorkspace workspace, string bapiName)
        {
            DetailNode result = new DetailNode { BapiName = bapiName };
            var resultDictionary = GetFunctionDetail(workspace, bapiName);
            if (resultDictionary.TryGetValue("methodError", out object methodErrorObject))
            {
                string methodError = methodErrorObject as string;
                if (!string.IsNullOrEmpty(methodError))
                {
                    //Dialog to show error
                    workspace.ShowMessage(ErrorFetchingFunctionDetails, methodError, DialogMessageType.Error);
                    return result;
                }
            }
            string stringResult = (string)resultDictionary["methodResult"] ?? "";
            if (!string.IsNullOrEmpty(stringResult))
            {
                result = JsonConvert.DeserializeObject<DetailNode>(stringResult);
            }

            return result;
        }

        /// <summary>
        /// Same error pattern as GetFunctionDetails; an error, an empty payload or a JSON null all
        /// end as an empty array, because an empty or null payload deserializes to null and the ??
        /// replaces it.
        /// </summary>
        private static FieldInfo[] GetFields(IWorkspace workspace, string parameterName)
        {
            var resultDictionary = SapApiGateway.GetFields(workspace, parameterName);
            if (resultDictionary.TryGetValue("methodError", out object methodErrorObject))
            {
                string methodError = methodErrorObject as string;
                if (!string.IsNullOrEmpty(methodError))
                {
                    //Dialog to show error
                    workspace.ShowMessage(ErrorFetchingFields, methodError, DialogMessageType.Error);
                    return Array.Empty<FieldInfo>();
                }
            }
            string stringResult = (string)resultDictionary["methodResult"] ?? "";

            return JsonConvert.DeserializeObject<FieldInfo[]>(stringResult) ?? Array.Empty<FieldInfo>();
        }

        /// <summary>
        /// Lists the functions in one folder, given its id; GetFunctionNodes maps these onto the
        /// shared boxed nodes.
        /// </summary>
        private static FunctionNode[] GetFunctionNodesForID(IWorkspace workspace, string id)
        {
            var getBapiBOData = GetBapiBOData(workspace, id);
            if (getBapiBOData.TryGetValue("methodError", out object methodErrorObject))
            {
                string methodError = methodErrorObject as string;
                if (!string.IsNullOrEmpty(methodError))
                {
                    //Dialog to show error
                    workspace.ShowMessage(ErrorFetchingFolderFunctions, methodError, DialogMessageType.Error);
                    return Array.Empty<FunctionNode>();
                }
            }
            string methodResult = (string)getBapiBOData["methodResult"] ?? "";

            return JsonConvert.DeserializeObject<FunctionNode[]>(methodResult) ?? Array.Empty<FunctionNode>();
        }

        /// <summary>
        /// Lists the whole function catalog for InitializeFunctions; an error shows a message and
        /// returns an empty array, leaving the lookup empty.
        /// </summary>
        private static FunctionNode[] GetAllFunctions(IWorkspace workspace)
        {
            var getBapiBOData = SapApiGateway.GetAllFunctions(workspace);

            if (getBapiBOData.TryGetValue("methodError", out object methodErrorObject))
            {
                string methodError = methodErrorObject as string;
                if (!string.IsNullOrEmpty(methodError))
                {
                    //Dialog to show error
                    workspace.ShowMessage(ErrorFetchingFunctions, methodError, DialogMessageType.Error);
                    return Array.Empty<FunctionNode>();
                }
            }
            string methodResult = (string)getBapiBOData["methodResult"] ?? "";

            return JsonConvert.DeserializeObject<FunctionNode[]>(methodResult) ?? Array.Empty<FunctionNode>();
        }

        /// <summary>
        /// Copies the folder name into group, then descends into its children; any exception, such
        /// as from a null children array, is written to the console and stops only this node's
        /// subtree, while its siblings are still processed.
        /// </summary>
        private static void ProcessChildFolderNode(ServerConnection connection, FolderNode child)
        {
            try
            {
                child.group = child.name;
                // recursive call
                if (child.children.Length != 0)
                {
                    IterateChildFolderNodes(connection, child.children);
                }
            }
            catch (Exception exception)
            {
                Console.WriteLine($"GetFUnctionsForBusinessObjects: Exception thrown: child: {child.name}: {exception}");
            }
        }

        /// <summary>
        /// Depth-first walk over one level of the tree; each child recurses through
        /// ProcessChildFolderNode.
        /// </summary>
        private static void IterateChildFolderNodes(ServerConnection connection, FolderNode[] children)
        {
            for (int i = 0; i < children.Length; ++i)
            {
                FolderNode child = children[i];
                ProcessChildFolderNode(connection, child);
            }
        }

        /// <summary>
        /// Fetches the folder tree and keeps the root's children as Folders, so the root itself is
        /// never shown; after that every descendant gets group equal to its own name. On an error
        /// Folders keeps its previous value.
        /// </summary>
        private void InitializeFolders(IWorkspace workspace)
        {
            var initializeFolderTreeNodes = GetFolderTreeData(workspace);
            if (initializeFolderTreeNodes.TryGetValue("methodError", out object methodErrorObject))
            {
                string methodError = methodErrorObject as string;
                if (!string.IsNullOrEmpty(methodError))
                {
                    //Dialog to show error
                    workspace.ShowMessage(ErrorFetchingFolders, methodError, DialogMessageType.Error);
                    return;
                }
            }
            var rootNode = JsonConvert.DeserializeObject<FolderNode>((string)initializeFolderTreeNodes["methodResult"]);
            Folders = rootNode.children;
            IterateChildFolderNodes(workspace.ServerConnection, Folders);
        }

        /// <summary>
        /// Rebuilds the lookup from the full catalog; in update mode a name found in
        /// ExistingFunctions starts checked and read-only.
        /// </summary>
        private void InitializeFunctions(IWorkspace workspace)
        {
            // Without folders the picker has nothing to browse, so the lookup is emptied rather
            // than filled.
            if (Folders == null)
            {
                functionLookup.Clear();
                return;
            }
            // Every function is boxed once. When a BapiName repeats under another group, only its
            // first entry is kept, so the keys stay unique.
            functionLookup = GetAllFunctions(workspace)
                .GroupBy(fn => fn.BapiName).Select(g => g.First())
                .Select(fn => new BoxFunctionNode(fn, isUpdate && ExistingFunctions.Contains(fn.BapiName)))
                .ToDictionary(fn => fn.Node.BapiName);
        }

        /// <summary>
        /// Installation error shown when the license check reports missing SAP Connector files.
        /// </summary>
        private static void OnErrorMissingFiles(IWorkspace workspace)
        {
            workspace.ShowMessage(TitleNotCorrectlyInstalled, MsgNotCorrectlyInstalled, MsgMissingFiles, DialogMessageType.Error);
        }

        /// <summary>
        /// Installation error shown when the license check reports the missing decimal-number DLL.
        /// </summary>
        private static void OnErrorMissingDll(IWorkspace workspace)
        {
            workspace.ShowMessage(TitleNotCorrectlyInstalled, MsgNotCorrectlyInstalled, MsgMissingDll, DialogMessageType.Error);
        }

        /// <summary>
        /// Shows the connection view for a new client. A successful Continue closes it and sets
        /// continueToChooseSapFunctions, which is read only after ShowDialog returns, so the picker
        /// follows only if ShowDialog returns after the view has closed.
        /// </summary>
        private void OnCreateConnection(IWorkspace workspace)
        {
            var createConnectionView = new SapConnectionView {IsUpdate = isUpdate, IsRecessed = true};
            if (ConnectionInfo != null)
                createConnectionView.ConnectionInfo = ConnectionInfo.Value;

            var continueToChooseSapFunctions = false;
            // Closing from anywhere but a successful Continue asks for confirmation with the
            // setup-cancel wording.
            createConnectionView.DialogClosing += ( args =>
            {
                OnClosing(args, CancelConnectionSetup, MsgCancelConnectionSetup);
            });
            createConnectionView.DialogClosed += OnFinish;
            createConnectionView.CancelClicked += (() =>
            {
                createConnectionView.Close();
            });
            createConnectionView.HelpClicked += (() => HelpButton.Handler());
            // Changed settings are written into the UI context and saved as the last config before
            // the test; with no stored ConnectionInfo nothing is copied, and the test uses
            // whatever the context already holds. Returning true tells the view it is closing
            // itself.
            createConnectionView.ContinueClicked += (connectionInfoOut =>
            {
                var autoClose = false;

                if (CompareConnectionInfoForUpdates(connectionInfoOut))
                {
                    UpdateUiContextFromConnection(CustomObjectDescriptor<SapClientDescriptor>.Instance.UiContext);
                    SaveSapLastConfig(CustomObjectDescriptor<SapClientDescriptor>.Instance.UiContext,
                                      WorkspaceProvider.Settings);
                }

                var testConnectionResult = CallTestConnection(workspace, CustomObjectDescriptor<SapClientDescriptor>.Instance.UiContext);
                // A failed test is detected when the raw response contains any of
                // SapRestErrorResponses; only a JSON object with a "Result" value supplies the
                // detail text, otherwise the detail stays empty.
                if (SapRestErrorResponses.Any(possibleErrorClause => testConnectionResult.Contains(possibleErrorClause)))
                {
                    var errorMessage = "";
                    if (JsonConvert.DeserializeObject(testConnectionResult) is JObject jsonObject && jsonObject.ContainsKey("Result"))
                    {
                        var jsonResult = jsonObject["Result"];
                        // A JSON null in "Result" falls back to the whole raw response.
                        if (jsonResult != null) errorMessage = jsonResult.Value<string>() ?? testConnectionResult;
                    }
                    
                    // Newlines in the server text become Environment.NewLine for the dialog.
                    workspace.ShowMessage(TitleServerFailed, MsgServerFailed, errorMessage.Replace("\n", Environment.NewLine), DialogMessageType.Error);
                }
                else
                {
                    autoClose = true;
                    // Set before Close so the DialogClosing handler does not ask for confirmation
                    // on this close.
                    isCloseHandled = true;
                    continueToChooseSapFunctions = true;
                    createConnectionView.Close();
                }

                return autoClose;
            });
            // Telemetry from the create view is forwarded; the edit view wires no telemetry
            // handler.
            createConnectionView.SendTelemetryEvent += SapConnectionViewOnSendTelemetryEvent;
            ShowDialog("sap-connection", createConnectionView);
            if (continueToChooseSapFunctions)
            {
                OnChooseSapFunctions(workspace);
            }
        }

        /// <summary>
        /// Copies each parameter/info pair into TelemetryParameters and sends them; a null array
        /// sends no parameters and a null name sends SapUiEvent.
        /// </summary>
        private static void SapConnectionViewOnSendTelemetryEvent(string eventName, TelemetryEventParameters[] telemetryEventParameters)
        {
            var parameters = new TelemetryParameters();
            if (telemetryEventParameters != null)
            {
                foreach (var telemetryEventParameter in telemetryEventParameters)
                {
                    parameters.Add(telemetryEventParameter.parameter, telemetryEventParameter.info);
                }
            } 
            TelemetryHelper.SendTelemetryEvent(eventName ?? SapUiEvent, parameters);
        }


        /// <summary>
        /// Same test-and-close sequence as OnCreateConnection, but success writes the UI context
        /// back onto the client object and shows a confirmation instead of opening the picker.
        /// </summary>
        private void OnEditConnection(IWorkspace workspace, ICustomObject parent)
        {
            var editConnectionView = new SapConnectionView {IsUpdate = isUpdate, IsRecessed = true};

            if (ConnectionInfo != null) editConnectionView.ConnectionInfo = ConnectionInfo.Value;

            editConnectionView.DialogClosing += ( args =>
            {
                OnClosing(args, CancelEditConnection, MsgCancelEditConnection);
            });
            editConnectionView.DialogClosed += OnFinish;
            editConnectionView.CancelClicked += (() =>
            {
                editConnectionView.Close();
            });
            editConnectionView.HelpClicked += (() => HelpButton.Handler());
            editConnectionView.ContinueClicked += (connectionInfoOut =>
            {
                var autoClose = false;

                if (CompareConnectionInfoForUpdates(connectionInfoOut))
                {
                    UpdateUiContextFromConnection(CustomObjectDescriptor<SapClientDescriptor>.Instance.UiContext);
                    SaveSapLastConfig(CustomObjectDescriptor<SapClientDescriptor>.Instance.UiContext,
                                      WorkspaceProvider.Settings);
                }

                var testConnectionResult = CallTestConnection(workspace, CustomObjectDescriptor<SapClientDescriptor>.Instance.UiContext);
                if (SapRestErrorResponses.Any(possibleErrorClause => testConnectionResult.Contains(possibleErrorClause)))
                {
                    var errorMessage = "";
                    if (JsonConvert.DeserializeObject(testConnectionResult) is JObject jsonObject && jsonObject.ContainsKey("Result"))
                    {
                        var jsonResult = jsonObject["Result"];
                        if (jsonResult != null) errorMessage = jsonResult.Value<string>() ?? testConnectionResult;
                    }

                    workspace.ShowMessage(TitleServerFailed, MsgServerFailed, errorMessage.Replace("\n", Environment.NewLine), DialogMessageType.Error);
                }
                else
                {
                    autoClose = true;
                    isCloseHandled = true;
                    editConnectionView.Close();
                    // Runs after the view is closed; the UI context already holds any changed
                    // settings from the steps above.
                    OnUpdateClient(parent, CustomObjectDescriptor<SapClientDescriptor>.Instance.UiContext);
                    workspace.ShowMessage(TitleEditConnection, MsgEditSapConnection, DialogMessageType.Information);
                }

                return autoClose;
            });
            ShowDialog("sap-connection", editConnectionView);
        }

        /// <summary>
        /// Writes sixteen UI-context fields onto the client object, including pool, timeout and SSO
        /// settings that the connection view does not edit, so those take whatever the context
        /// holds.
        /// </summary>
        private static void OnUpdateClient(ICustomObject client, UIContext context)
        {
            SapClientDescriptor.AppServerHostProperty.SetValue(client, context.AppServerHost);
            SapClientDescriptor.AliasUserProperty.SetValue(client, context.AliasUser);
            SapClientDescriptor.ClientProperty.SetValue(client, context.Client);
            SapClientDescriptor.CodepageProperty.SetValue(client, context.Codepage);
            SapClientDescriptor.IdleCheckTimeProperty.SetValue(client, context.IdleCheckTime);
            SapClientDescriptor.InstanceNumberProperty.SetValue(client, context.InstanceNumber);
            SapClientDescriptor.LanguageProperty.SetValue(client, context.Language);
            SapClientDescriptor.MaxPoolWaitTimeProperty.SetValue(client, context.MaxPoolWaitTime);
            SapClientDescriptor.PasswordProperty.SetValue(client, context.Password);
            SapClientDescriptor.PeakLimitProperty.SetValue(client, context.PeakLimit);
            SapClientDescriptor.PoolIdleTimeoutProperty.SetValue(client, context.PoolIdleTimeout);
            SapClientDescriptor.PoolSizeProperty.SetValue(client, context.PoolSize);
            SapClientDescriptor.SAPRouterProperty.SetValue(client, context.SAPRouter);
            SapClientDescriptor.SAPSSOTicketProperty.SetValue(client, context.SapSSOTicket);
            SapClientDescriptor.SystemIdProperty.SetValue(client, context.SystemId);
            SapClientDescriptor.UserProperty.SetValue(client, context.User);
        }
        
        /// <summary>
        /// Returns true only when a stored ConnectionInfo exists and at least one of the eight
        /// compared fields differs; then it stores a copy of the new values. Changing only the
        /// password returns true and replaces ConnectionInfo, while identical values return false
        /// and keep it.
        /// </summary>
        private bool CompareConnectionInfoForUpdates(SapConnectionInfo updatedConnectionInfo)
        {
            if (ConnectionInfo == null) return false;

            if (!(ConnectionInfo.Value.route != updatedConnectionInfo.route ||
                  ConnectionInfo.Value.application != updatedConnectionInfo.application ||
                  ConnectionInfo.Value.instance != updatedConnectionInfo.instance ||
                  ConnectionInfo.Value.system != updatedConnectionInfo.system ||
                  ConnectionInfo.Value.username != updatedConnectionInfo.username ||
                  ConnectionInfo.Value.password != updatedConnectionInfo.password ||
                  ConnectionInfo.Value.language != updatedConnectionInfo.language ||
                  ConnectionInfo.Value.client != updatedConnectionInfo.client))
            {
                return false;
            }

            ConnectionInfo = new SapConnectionInfo
            {
                application = updatedConnectionInfo.application,
                client = updatedConnectionInfo.client,
                instance = updatedConnectionInfo.instance,
                language = updatedConnectionInfo.language,
                password = updatedConnectionInfo.password,
                route = updatedConnectionInfo.route,
                system = updatedConnectionInfo.system,
                username = updatedConnectionInfo.username
            };
            return true;
        }

        /// <summary>
        /// Loads folders and then functions inside the wait dialog, since InitializeFunctions
        /// depends on Folders, and then wires the picker to this editor's data and search.
        /// </summary>
        private void OnChooseSapFunctions(IWorkspace workspace)
        {
            workspace.ShowWaitDialog(FetchingData, () => {
                InitializeFolders(workspace);
                InitializeFunctions(workspace);
            });

            var sapFunctionsView = new SapFunctionsView { IsUpdate = isUpdate };

            sapFunctionsView.DialogClosing += ( args =>
            {
                // Update mode uses the add-functions wording; a new setup uses the setup-cancel
                // wording.
                OnClosing(args, isUpdate ? CancelAddingFunctions : CancelConnectionSetup, isUpdate ? MsgCancelAddingFunctions : MsgCancelConnectionSetup);
            });
            sapFunctionsView.DialogClosed += OnFinish;
            // Hands the view the Folders array itself, so it sees the group values set by
            // InitializeFolders.
            sapFunctionsView.GetFolders += () => Folders;
            sapFunctionsView.GetFunctions += groupName => GetFunctionNodes(workspace, groupName);
            sapFunctionsView.GetDetails += bapiName => GetFunctionDetails(workspace, bapiName);
            sapFunctionsView.GetFields += parameterName => GetFields(workspace, parameterName);
            sapFunctionsView.GetSelectedFunctions += GetSelectedFunctions;
            // The view gets back the +1, -1 or 0 change from SetCheckState.
            sapFunctionsView.SetFunctionCheck += (bapiName, isChecked) => SetFunctionCheck(bapiName, isChecked);
            sapFunctionsView.GetSearchResult += (() => searchResult);

            sapFunctionsView.DoSearch += Search;
            sapFunctionsView.CancelClicked += (() =>
            {
                sapFunctionsView.Close();
            });
            sapFunctionsView.HelpClicked += (() => HelpButton.Handler());
            sapFunctionsView.ContinueClicked += (() =>
            {
                // Saving is left to the SaveFunctions delegate, which receives the view; the
                // selection is available through GetSelectedFunctions.
                SaveFunctions(sapFunctionsView);
            });
            // Lets the view know a new searchResult is ready to pull.
            SearchResultCompleted += ((_, _) => sapFunctionsView.NotifySearchResultCompleted());

            ShowDialog("sap-functions", sapFunctionsView);
        }

        /// <summary>
        /// No-op DialogClosed handler shared by all three views.
        /// </summary>
        private static void OnFinish()
        {
        }

        /// <summary>
        /// Copies the eight connection fields into the UI context and sets ConnectionUpdated; does
        /// nothing while ConnectionInfo is null.
        /// </summary>
        private void UpdateUiContextFromConnection(UIContext existingUiContext)
        {
            if (ConnectionInfo == null) {
                return;
            }
            var connectionInfo = ConnectionInfo.Value;
            existingUiContext.AppServerHost = connectionInfo.application;
            existingUiContext.Client = connectionInfo.client;
            existingUiContext.InstanceNumber = connectionInfo.instance;
            existingUiContext.Language = connectionInfo.language;
            existingUiContext.User = connectionInfo.username;
            existingUiContext.Password = connectionInfo.password;
            existingUiContext.SAPRouter = connectionInfo.route;
            existingUiContext.SystemId = connectionInfo.system;
            existingUiContext.ConnectionUpdated = true;
        }

        /// <summary>
        /// Saves seven connection fields as a JSON object under the "SapLastConfig" setting, e.g.
        /// {"ApplicationServer":…,"InstanceNumber":…,…,"Client":…}; the password is not written.
        /// </summary>
        private static void SaveSapLastConfig(UIContext context, ISettingsProvider settings)
        {
            var stringWriter = new System.IO.StringWriter();
            using (JsonWriter writer = new JsonTextWriter(stringWriter))
            {
                writer.WriteStartObject();
                writer.WritePropertyName("ApplicationServer");
                writer.WriteValue(context.AppServerHost);
                writer.WritePropertyName("InstanceNumber");
                writer.WriteValue(context.InstanceNumber);
                writer.WritePropertyName("Language");
                writer.WriteValue(context.Language);
                writer.WritePropertyName("SAProuterString");
                writer.WriteValue(context.SAPRouter);
                writer.WritePropertyName("SystemID");
                writer.WriteValue(context.SystemId);
                writer.WritePropertyName("Username");
                writer.WriteValue(context.User);
                writer.WritePropertyName("Client");
                writer.WriteValue(context.Client);
                writer.WriteEndObject();
                writer.Close();
            }

            settings.SetSetting(CustomObjectDescriptor<SapClientDescriptor>.Instance, "SapLastConfig", stringWriter.ToString());
        }

        /// <summary>
        /// Fetches a folder's functions and swaps each for the shared boxed node, so check marks
        /// stay consistent across folders and search. Names missing from the lookup are dropped and
        /// reported as telemetry. The remote fetch runs while holding the lock, so SetFunctionCheck
        /// and Search wait for it.
        /// </summary>
        private FunctionNode[] GetFunctionNodes(IWorkspace workspace, string groupNameWanted)
        {
            lock (LockFunctionLookup)
            {
                FunctionNode[] result = GetFunctionNodesForID(workspace, groupNameWanted);
                if (result.IsNullOrEmpty())
                {
                    return Array.Empty<FunctionNode>();
                }

                List<FunctionNode> functionNodes = new List<FunctionNode>();
                foreach (FunctionNode functionNode in result)
                {
                    if (functionLookup.TryGetValue(functionNode.BapiName, out var boxFunctionNode))
                    {
                        functionNodes.Add(boxFunctionNode.Node);
                    }
                    else
                    {
                        TelemetryHelper.SendTelemetryEvent("SAPAddFunctionNodesErrorEvent", new TelemetryParameters{ {"FunctionName", functionNode.BapiName} });
                    }
                }
                return functionNodes.ToArray();
            }
        }

        /// <summary>
        /// Returns every checked node, including read-only ones pre-checked from ExistingFunctions.
        /// </summary>
        private FunctionNode[] GetSelectedFunctions()
        {
            lock (LockFunctionLookup)
            {
                return functionLookup.Values.Where(f => f.Node.isChecked).Select(f => f.Node).ToArray();
            }
        }

        /// <summary>
        /// Same selection as GetSelectedFunctions, but only the BapiNames.
        /// </summary>
        private string[] GetSelectedKeys()
        {
            lock (LockFunctionLookup)
            {
                return functionLookup.Values.Where(f => f.Node.isChecked).Select(f => f.Node.BapiName).ToArray();
            }
        }

        /// <summary>
        /// The name must be a lookup key; Dictionary's indexer throws KeyNotFoundException
        /// otherwise.
        /// </summary>
        private int SetFunctionCheck(string bapiName, bool isChecked)
        {
            lock (LockFunctionLookup)
            {
                return functionLookup[bapiName].SetCheckState(isChecked);
            }
        }

        /// <summary>
        /// Cancels and waits for any earlier search before starting a new one, so two searches
        /// never publish results at the same time. A loadAll search ignores the cancel flag, so the
        /// wait lasts until it finishes.
        /// </summary>
        private void Search(string query, bool loadAll)
        {
            lock (LockFunctionLookup)
            {
                if (searchTask != null)
                {
                    cancelSearch = true;
                    searchTask.Wait();
                    searchTask = null;
                    cancelSearch = false;
                }
            }
            searchTask = Task.Run(() => InnerSearch(query, loadAll));
        }

        /// <summary>
        /// Matches the query against lookup keys, i.e. BapiNames. With loadAll every match is
        /// returned; otherwise at most 100 are kept, so 150 matches give 100 nodes and
        /// isPartialList true, while exactly 100 give isPartialList false.
        /// </summary>
        private void InnerSearch(string query, bool loadAll)
        {
            var queryParser = new QueryString(query);
            bool isPartialList = false;
            FunctionNode[] functions;
            if (loadAll)
            {
                functions = functionLookup.Where(pair => queryParser.IsMatch(pair.Key))
                    .Select(pair => pair.Value.Node)
                    .ToArray();
            }
            else
            {
                var list = new List<FunctionNode>();

                int count = 0;
                foreach (var pair in functionLookup)
                {
                    // A cancelled search returns without publishing a result or raising the event.
                    if (cancelSearch) {
                        return;
                    }

                    if (!queryParser.IsMatch(pair.Key)) continue;
                    if (++count > 100)
                    {
                        isPartialList = true;
                        break;
                    }

                    list.Add(pair.Value.Node);
                }

                functions = list.ToArray();
            }


            // Published before the event so a subscriber that pulls GetSearchResult sees this
            // result.
            searchResult = new SearchResult
            {
                isValid = true, isPartialList = isPartialList, functions = functions
            };

            OnSearchResultCompleted();
        }

        private void OnSearchResultCompleted()
        {
            SearchResultCompleted.Invoke(null, EventArgs.Empty);
        }

        /// <summary>
        /// Builds a two-button dialog; the title is also the name passed to ShowDialog, and each
        /// button calls the delegate its DialogButton captured when it was created.
        /// </summary>
        private void BuildAndShowDialog(string title, string message, DialogButton primaryButton, DialogButton secondaryButton, bool checkboxVisible = false)
        {
            var dialog = new DialogView
                         {
                             Title = title,
                             Message = message,
                             PrimaryButtonLabel = primaryButton.Label,
                             SecondaryButtonLabel = secondaryButton.Label,
                             DontShowAgainVisible = checkboxVisible
                         };
            dialog.PrimaryButtonHandler += (() => primaryButton.Handler());
            dialog.SecondaryButtonHandler += (() => secondaryButton.Handler());
            dialog.HelpClicked += (() => HelpButton.Handler());
            dialog.DontShowAgainHandler += (value => DontShowAgainChecked = value);
            ShowDialog(title, dialog);
        }

        /// <summary>
        /// Lets a close through once when isCloseHandled is set. Otherwise it asks: "Cancel anyway"
        /// allows the close and "Back to setup" cancels it, and both then close CurrentWindow. The
        /// buttons set args.Cancel when clicked, so the closing view sees the choice only if
        /// ShowDialog returns after the click.
        /// </summary>
        private void OnClosing(CancelEventArgs args, string caption, string message)
        {
            if (isCloseHandled)
            {
                isCloseHandled = false;
                args.Cancel = false;
                return;
            }

            Action cancelAnyway = () =>
            {
                args.Cancel = false;
                CurrentWindow?.Close();
            };

            Action goBack = () =>
            {
                args.Cancel = true;
                CurrentWindow?.Close();
            };

            BuildAndShowDialog(caption, message, new DialogButton(ButtonTextCancelAnyway, ref cancelAnyway), new DialogButton(ButtonTextBackToSetup, ref goBack));
        }

        /// <summary>
        /// Adds the event name as an "eventName" parameter, changing the caller's collection, and
        /// forwards to the gateway.
        /// </summary>
        internal static void SendTelemetryEvent(string eventName, TelemetryParameters parameters)
        {
            parameters.Add("eventName", eventName);
            SapApiGateway.SendTelemetryEvent(eventName, parameters);
        }

        #endregion
    }
}
