/*
 * Gives the runtime its user-facing services: message boxes, option pickers, slow-operation
 * execution, and file or folder dialogs. Message overloads turn a MessageId into a
 * MessageDefinition and funnel into one method per family. That method resolves the concrete
 * presenter, resets its busy cursor and hands off to AbstractMessagesProvider. Slow operations run
 * inside a tracer context, under the presenter's shared progress indicator when there is a
 * presenter, and otherwise step by step on the caller's thread. Dialogs run through the view
 * provider inside the presenter's WithFileDialogOpen, start in a folder remembered in user
 * settings, and write the chosen location back there, also feeding the recorder when it is active.
 */
using BridaNia.Model.DependenciesProviders;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common;
using ServiceStudio.CrashAPI;
using ServiceStudio.Framework.Messages;
using ServiceStudio.Model;
using ServiceStudio.Presenter.AddRemoveReferences;
using ServiceStudio.Presenter.Commands;
using ServiceStudio.ServerCommunications;
using ServiceStudio.View;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Threading;
using HttpClient = System.Net.Http.HttpClient;

namespace ServiceStudio.Presenter
{
    public partial class RuntimeImplementation : Runtime
    {
        #region Properties

        /// <summary>
        /// Extra assemblies are loaded on top of those the base runtime lists; ServiceStudio.Mcp (the MCP server
        /// and its "_MCP Server" command) and ServiceStudio.GuidedTourFramework (whose GuidedTourControllerProvider is
        /// the IGuidedTourController that GuidedTourControllerWrapper gets) are named without ".dll" so that their
        /// auto-registry types are scanned.
        /// </summary>
        protected override IEnumerable<string> AssembliesToLoad => base.AssembliesToLoad.Concat("BridaNia.ES.Parser.dll", "BridaNia.IR.IRTypes.dll", "ServiceStudio.Mcp", "ServiceStudio.GuidedTourFramework");

        /// <summary>
        /// Pair of lazily computed strings; each value is produced on its first Value access and
        /// reused afterwards.
        /// </summary>
        private ValueTuple<Lazy<string>, Lazy<string>> cachedResourceDirectories;
        private bool isInitialized;

        private static readonly string MajorVersionFolderName;
        private static readonly string LegacyVersionFolderName;
        private static readonly string DefaultLogPath;
        private static readonly string DefaultCachePath;
        private static readonly string DefaultDataPath;
        private static readonly string DefaultTempPath;
        private static readonly string DefaultExportPath;
        private static readonly string DefaultImportPath;
        private static ESpace currentESpace;

        private KnownAppInstallations knownAppInstallations;

        private const int DefaultBatchSize = 50;
        private const int MaxRetries = 5;
        private const int TimeoutMilliseconds = 20000;
        private const string TaskCanceledErrorText = "One or more errors occurred. (A task was canceled.)";
        private const string ModulesStackMarker = "at __Modules__";
        private const string JavascriptExceptionName = "JavascriptException";
        private static readonly TimeSpan CrashRateWindow;
        private static readonly TimeSpan logRetentionPeriod;
        protected readonly Dictionary<IAggregatorWindowView, IAggregatorWindow> aggregatorWindows;
        protected readonly Dictionary<IAggregatorView, IAggregatorPresenter> aggregators;
        private HttpClient httpClient;
        private StreamWriter logWriter;
        private int isShuttingDown;
        private int crashCount;
        private string lastError;
        protected string[] commandLineArgs;

        private static RuntimeImplementation currentInstance;

        /// <summary>
        /// The nullable result is computed once, on the first Value access, and reused afterwards.
        /// </summary>
        private readonly Lazy<bool?> isElevatedLazy;
        private bool commandLineProcessed;
        private const string EmptyPresentersMessage = "(null or empty TopLevelPresenters)";
        private bool isCrashHandling;
        private readonly CrashDetails[] dialogSlots;
        private int recentCrashIndex;
        private DateTime lastActivity;
        private int activeOperations;
        private bool checkInvalidReferers;

        private Func<Exception, ExceptionType, string, bool> crashReportFilter;

        private ConcurrentDictionary<IAggregatorPresenter, ESpaceBundle> activeDecorationContexts;
        /// <summary>
        /// For each aggregator presenter, holds a DecorationCache together with a ReferencesManager
        /// as one tuple value.
        /// </summary>
        private ConcurrentDictionary<IAggregatorPresenter, ValueTuple<DecorationCache, ReferencesManager>> referencesCaches;
        private bool isAggregatorBusy;

        private static string cachedVersionStamp;
        private static readonly string appDataPath;
        #endregion


        #region Messages

        /// <summary>
        /// Unlike the public ShowMessage overloads, this shows the message modally and does not
        /// react to a Help result.
        /// </summary>
        private ShowMessageResult ShowMessageFromMessageId(ITopLevelPresenter topLevelPresenter, MessageId messageId, params string[] parameters)
        {
            topLevelPresenter?.ResetBusyCursor();

            return AbstractMessagesProvider.Instance.ShowMessage(MessageDefinition.GetMessage(messageId, parameters), isModal: true, topLevelPresenter.Concrete());
        }

        /// <summary>
        /// Forwards without selecting the presenter, so the message goes through the same path as
        /// every other ShowMessage overload.
        /// </summary>
        public override ShowMessageResult ShowMessage(IBaseTopLevelPresenter topLevelPresenter, MessageId messageId, params string[] parameters)
            => ShowMessage(topLevelPresenter, selectTopLevelPresenter: false, messageId, parameters);

        /// <summary>
        /// Resolves the MessageId with its parameters into a definition and passes an empty
        /// rich-content array, ending in the four-argument overload.
        /// </summary>
        public override ShowMessageResult ShowMessage(IBaseTopLevelPresenter topLevelPresenter, bool selectTopLevelPresenter, MessageId messageId, params string[] parameters)
            => ShowMessage(topLevelPresenter, selectTopLevelPresenter, MessageDefinition.GetMessage(messageId, parameters), Array.Empty<IMessageRichContent>());

        public override ShowMessageResult ShowMessage(IBaseTopLevelPresenter topLevelPresenter, MessageDefinition messageDefinition, params IMessageRichContent[] richContentParams)
            => ShowMessage(topLevelPresenter, selectTopLevelPresenter: false, messageDefinition, richContentParams);

        /// <summary>
        /// The presenter's busy cursor is reset before the message is shown; selecting it first, when asked,
        /// brings it forward so the message appears over the right window. A null presenter is
        /// allowed and the message is shown without an owner.
        /// </summary>
        public override ShowMessageResult ShowMessage(IBaseTopLevelPresenter topLevelPresenter, bool selectTopLevelPresenter, MessageDefinition messageDefinition, params IMessageRichContent[] richContentParams)
        {
            // The following calls use the null-conditional operator on this concrete presenter, so
            // they are skipped when it is null.
            ITopLevelPresenter message = topLevelPresenter.Concrete();

            if (selectTopLevelPresenter)
            {
                message?.SelectTopLevelPresenter();
            }

            message?.ResetBusyCursor();

            // The message is non-modal, and no url or url text is passed; only the caller's rich
            // content goes along.
            ShowMessageResult result = AbstractMessagesProvider.Instance.ShowMessage(messageDefinition, isModal: false, message, null, null, null, richContentParams);

            // A Help choice opens the topic named by the definition's HelpRef, and Help is still
            // returned so the caller sees what was chosen.
            if (result == ShowMessageResult.Help)
            {
                HelpCommands.ShowHelpTopic(message, messageDefinition.HelpRef, "Message"); // chosen: the tree holds no value for this
            }

            return result;
        }

        /// <summary>
        /// Both MessageId overloads resolve the id with its parameters and end in the
        /// MessageDefinition overload; this one passes no url.
        /// </summary>
        public override ShowMessageResult ShowPlatformServerMessage(IBaseTopLevelPresenter topLevelPresenter, MessageId messageId, ESpace eSpace, params string[] parameters)
            => ShowPlatformServerMessage(topLevelPresenter, MessageDefinition.GetMessage(messageId, parameters), eSpace, url: null, urlText: null);

        public override ShowMessageResult ShowPlatformServerMessage(IBaseTopLevelPresenter topLevelPresenter, MessageId messageId, ESpace eSpace, Uri url = null, string urlText = null, params string[] parameters)
            => ShowPlatformServerMessage(topLevelPresenter, MessageDefinition.GetMessage(messageId, parameters), eSpace, url, urlText);

        /// <summary>
        /// Unlike ShowMessage, this never selects the presenter first, but it can pass a url and
        /// its link text to the provider.
        /// </summary>
        public override ShowMessageResult ShowPlatformServerMessage(IBaseTopLevelPresenter topLevelPresenter, MessageDefinition messageDefinition, ESpace eSpace, Uri url = null, string urlText = null)
        {
            ITopLevelPresenter message = topLevelPresenter.Concrete();

            message?.ResetBusyCursor();

            ShowMessageResult result = AbstractMessagesProvider.Instance.ShowMessage(messageDefinition, isModal: false, message, url, urlText);
            // When the user picks the report option, the feedback flow receives the eSpace, the
            // single definition wrapped as a sequence, and the original presenter rather than its
            // concrete form.
            if (result == ShowMessageResult.ReportProblemToBridaNia)
            {
                ShowPlatformServerErrorSubmitFeedback(eSpace, messageDefinition.ToEnumerable(), topLevelPresenter);
            }

            return result;
        }

        /// <summary>
        /// Only the Message and Detail texts of the definition reach the provider, and its nullable
        /// result is returned unchanged.
        /// </summary>
        public override int? SelectOption<T>(IBaseTopLevelPresenter topLevelPresenter, T[] options, MessageId messageId, params string[] parameters)
        {
            MessageDefinition msg = MessageDefinition.GetMessage(messageId, parameters);
            return AbstractMessagesProvider.Instance.SelectOption(msg.Message, msg.Detail, options, topLevelPresenter.Concrete());
        }

        /// <summary>
        /// Passes the message, entity name and mapping triplets straight to the provider with the
        /// concrete presenter as owner.
        /// </summary>
        public override ShowMessageResult ShowBootstrapFromExcelMessage(IBaseTopLevelPresenter topLevelPresenter, MessageDefinition msg, string entityName, List<Triplet<string, Pair<string, bool>, string>> mapping)
        {
            return AbstractMessagesProvider.Instance.ShowBootstrapFromExcelMessage(msg, entityName, mapping, topLevelPresenter.Concrete());
        }
        #endregion


        /// <summary>
        /// DebuggerNonUserCode makes the debugger treat this method as non-user code, so stepping
        /// goes straight into the operation. The view provider runs the operation against the
        /// presenter's view and returns its result.
        /// </summary>
        [DebuggerNonUserCode]
        public override ReturnType DoSlowOperation<ReturnType>(IBaseTopLevelPresenter topLevelPresenter, Func<ReturnType> operation)
        {
            return ViewImplementationProvider.Instance.DoSlowOperation(topLevelPresenter.GetView(), operation);
        }

        /// <summary>
        /// Resolves the concrete presenter and forwards to the static overload, which builds the
        /// VerySlowOperation.
        /// </summary>
        public override void DoVerySlowOperation(IBaseTopLevelPresenter topLevelPresenter, string title, Action operation, VerySlowOperationId id)
        {
            DoVerySlowOperation(topLevelPresenter.Concrete(), title, operation, id);
        }

        public override void DoVerySlowCancellableOperation(IBaseTopLevelPresenter topLevelPresenter, string title, Action<CancellationToken, Action<string>> cancellablePreOperation, VerySlowOperationId id, ExecutionBehavior behavior = null)
        {
            // The synchronous delegate is wrapped in an async lambda, so it fills the operation's
            // cancellable pre-operation slot; the operation gets no main action.
            var verySlowOp = new VerySlowOperation(id: id, title: title, cancellablePreOperation: async (token, op) => cancellablePreOperation(token, op));

            // The tracer id is read null-safely from the concrete presenter, and the behavior is
            // passed on as given, possibly null.
            Providers.Instance.GetTracer(topLevelPresenter?.Concrete()?.Id).DoWithContext($"Runtime - DoVerySlowCancellableOperation - {id}", () => DoVerySlowOperation(topLevelPresenter.Concrete(), verySlowOp, behavior));
        }

        /// <summary>
        /// Wraps the action as the last VerySlowOperation constructor argument and runs it with no
        /// ExecutionBehavior.
        /// </summary>
        [DebuggerNonUserCode]
        public static void DoVerySlowOperation(ITopLevelPresenter topLevelPresenter, string title, Action operation, VerySlowOperationId id)
        {
            DoVerySlowOperation(topLevelPresenter, new VerySlowOperation(id, title, null, false, null, operation), null);
        }

        /// <summary>
        /// With a presenter, the slow operation is registered on it for the whole run and runs under
        /// the presenter's shared progress indicator (the cancellable form when it has a cancellable
        /// pre-operation). Without a presenter its steps run directly on the calling thread.
        /// </summary>
        public static bool DoVerySlowOperation(ITopLevelPresenter topLevelPresenter, VerySlowOperation slowOp, ExecutionBehavior behavior = null)
        {
            // The tracer context label carries the operation id, and the lambda's bool is the
            // method's result.
            return Providers.Instance.GetTracer(topLevelPresenter?.Id).DoWithContext($"Runtime - DoVerySlowOperation - {slowOp.Id}", () =>
            {
                if (topLevelPresenter != null)
                {
                    bool operationExecutedSuccessfully;

                    // The operation stays registered on the presenter only for the duration of the
                    // indicator call and is removed right after it.
                    topLevelPresenter.SetSlowOperation(slowOp);
                    // A default ExecutionBehavior is created when none is given, so the presenter
                    // never receives null. An operation with a cancellable pre-operation gets the
                    // cancellable form of the shared progress indicator.
                    if (slowOp.CancellablePreOperation != null)
                    {
                        operationExecutedSuccessfully = topLevelPresenter.DoCancellableOperationWithSharedProgressIndicator(slowOp, behavior ?? new ExecutionBehavior());
                    }
                    else
                    {
                        operationExecutedSuccessfully = topLevelPresenter.DoOperationWithSharedProgressIndicator(slowOp, behavior ?? new ExecutionBehavior());
                    }

                    topLevelPresenter.UnsetSlowOperation();

                    return operationExecutedSuccessfully;
                }
                else
                {
                    // Without a presenter there is no progress dialog: the steps run in order on
                    // this thread, and the pre-operation cannot be cancelled.
                    slowOp.BeforeOperationStarted?.Invoke();
                    // BeforeOperationStarted runs before the try, so AfterOperationEnded only runs
                    // once the operation has actually begun.
                    try
                    {
                        // Gets CancellationToken.None and a progress callback that discards every
                        // message it is given.
                        slowOp.CancellablePreOperation?.Invoke(CancellationToken.None, _ => { });
                        slowOp.Operation?.Invoke();
                        slowOp.AfterOperationSucceeds?.Invoke();
                        // True means every step finished; if a step throws, the exception leaves
                        // this method after AfterOperationEnded has run in the finally block.
                        return true;
                    }
                    finally
                    {
                        slowOp.AfterOperationEnded?.Invoke();
                    }
                }
            });
        }

        #region FileDialog

        /// <summary>
        /// Filters come from the FileDialogFilter and the initial file name. The multiselect flag
        /// is true, and the list of chosen files is returned as is.
        /// </summary>
        public override string[] ShowOpenMultipleFileDialog(IBaseTopLevelPresenter topLevelPresenter, string title, LastUsedFolder lastUsedFolder, string initialFilename, FileDialogFilter filter)
        {
            return OpenFileDialogCore(topLevelPresenter.Concrete(), title, lastUsedFolder, initialFilename, GetFileDialogFilters(filter, initialFilename), true);
        }

        public override string ShowOpenFileDialog(IBaseTopLevelPresenter topLevelPresenter, string title, LastUsedFolder lastUsedFolder, string initialFilename, FileDialogFilter filter)
        {
            // The core returns either null or a one-element array, so indexing the first element
            // is enough, and a cancelled dialog yields null.
            string[] files = OpenFileDialogCore(topLevelPresenter.Concrete(), title, lastUsedFolder, initialFilename, GetFileDialogFilters(filter, initialFilename), false);
            return files?[0];
        }

        public override string ShowOpenFileDialog(IBaseTopLevelPresenter topLevelPresenter, string title, LastUsedFolder lastUsedFolder, string initialFilename, IDictionary<string, string[]> filters)
        {
            // Same single-file path as the FileDialogFilter overload, but the filters are built
            // from the caller's map of labels to patterns.
            string[] filesMap = OpenFileDialogCore(topLevelPresenter.Concrete(), title, lastUsedFolder, initialFilename, BuildFilterPairs(filters, true), false);
            return filesMap?[0];

        }

        /// <summary>
        /// Virtual so a subclass can override the platform check; the default asks
        /// RuntimeInformation about the running OS.
        /// </summary>
        public virtual bool IsOSPlatform(OSPlatform osPlatform)
        {
            return System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(osPlatform);
        }

        private string[] OpenFileDialogCore(IBaseTopLevelPresenter topLevelPresenter, string title, LastUsedFolder lastUsedFolder, string initialFilename, Pair<string, string[]>[] filters, bool multiselect)
        {
            // The dialog runs inside WithFileDialogOpen on the concrete presenter, and the stored
            // folder is only updated after the dialog returns, so the starting folder is read
            // before any change.
            // The view's dialog picks a single file, so a multiselect request gives at most one file.
            return UpdateFolders(lastUsedFolder, topLevelPresenter.Concrete().WithFileDialogOpen(() =>
            {
                // The starting folder is looked up for this kind of dialog, and the view comes
                // from the original presenter argument.
                string file = ViewImplementationProvider.Instance.ShowOpenFileDialog(title, GetLastUsedFolder(lastUsedFolder), initialFilename, filters, topLevelPresenter.GetView());
                // A cancelled dialog yields null, which UpdateFolders passes through without
                // touching any stored folder.
                return file == null ? null : new[] { file };
            }));
        }

        public override string ShowSaveFileDialog(IBaseTopLevelPresenter topLevelPresenter, string title, LastUsedFolder lastUsedFolder, string initialFilename, FileDialogFilter filter)
        {
            // UpdateFolder returns the chosen name unchanged, so the method's result is exactly
            // what the view returned. The stored save folder changes only when that name is
            // non-empty.
            return UpdateFolder(lastUsedFolder, topLevelPresenter.Concrete().WithFileDialogOpen(() =>
                ViewImplementationProvider.Instance.ShowSaveFileDialog(title, GetLastUsedFolder(lastUsedFolder), initialFilename, GetFileDialogFilters(filter, initialFilename), topLevelPresenter.GetView())
            ));
        }

        public override string ShowSelectFolderDialog(IBaseTopLevelPresenter topLevelPresenter, string title, LastUsedFolder lastUsedFolder)
        {
            // The chosen path is an existing directory, so UpdateFolder stores that path itself
            // instead of its parent.
            return UpdateFolder(lastUsedFolder, topLevelPresenter.Concrete().WithFileDialogOpen(() =>
                ViewImplementationProvider.Instance.ShowSelectFolderDialog(title, GetLastUsedFolder(lastUsedFolder), topLevelPresenter.GetView())
            ));
        }

        /// <summary>
        /// Each dialog kind prefers its own setting and falls back to its open or save counterpart.
        /// For ESpaceExport, LastSaveESpaceFolder is read first and LastOpenESpaceFolder is used
        /// when it is null. None gives null, and any unlisted value throws.
        /// </summary>
        private static string GetLastUsedFolder(LastUsedFolder lastUsedFolder)
        {
            switch (lastUsedFolder)
            {
                case LastUsedFolder.eSpace:
                    return UserSettings.Settings.Instance.LastOpenESpaceFolder ?? UserSettings.Settings.Instance.LastSaveESpaceFolder;
                case LastUsedFolder.ESpaceExport:
                    return UserSettings.Settings.Instance.LastSaveESpaceFolder ?? UserSettings.Settings.Instance.LastOpenESpaceFolder;
                case LastUsedFolder.OpenImage:
                    return UserSettings.Settings.Instance.LastOpenImageFolder ?? UserSettings.Settings.Instance.LastSaveImageFolder;
                case LastUsedFolder.SaveImage:
                    return UserSettings.Settings.Instance.LastSaveImageFolder ?? UserSettings.Settings.Instance.LastOpenImageFolder;
                case LastUsedFolder.OpenIcon:
                    return UserSettings.Settings.Instance.LastOpenIconFolder ?? UserSettings.Settings.Instance.LastSaveIconFolder;
                case LastUsedFolder.SaveIcon:
                    return UserSettings.Settings.Instance.LastSaveIconFolder ?? UserSettings.Settings.Instance.LastOpenIconFolder;
                case LastUsedFolder.Resource:
                    return UserSettings.Settings.Instance.LastOpenResourceFolder ?? UserSettings.Settings.Instance.LastSaveResourceFolder;
                case LastUsedFolder.SaveResource:
                    return UserSettings.Settings.Instance.LastSaveResourceFolder ?? UserSettings.Settings.Instance.LastOpenResourceFolder;
                case LastUsedFolder.TextResource:
                    return UserSettings.Settings.Instance.LastOpenTextResourceFolder ?? UserSettings.Settings.Instance.LastSaveTextResourceFolder;
                case LastUsedFolder.SaveTextResource:
                    return UserSettings.Settings.Instance.LastSaveTextResourceFolder ?? UserSettings.Settings.Instance.LastOpenTextResourceFolder;
                case LastUsedFolder.ExcelExportImport:
                    return UserSettings.Settings.Instance.LastImportExcelFolder ?? UserSettings.Settings.Instance.LastExportExcelFolder;
                case LastUsedFolder.ExportExcel:
                    return UserSettings.Settings.Instance.LastExportExcelFolder ?? UserSettings.Settings.Instance.LastImportExcelFolder;
                case LastUsedFolder.Bookmarks:
                    return UserSettings.Settings.Instance.LastOpenScriptFolder ?? UserSettings.Settings.Instance.LastSaveScriptFolder;
                case LastUsedFolder.SaveBookmarks:
                    return UserSettings.Settings.Instance.LastSaveScriptFolder ?? UserSettings.Settings.Instance.LastOpenScriptFolder;
                case LastUsedFolder.ImportOrganizations:
                    return UserSettings.Settings.Instance.LastImportOrganizationsFolder ?? UserSettings.Settings.Instance.LastExportOrganizationsFolder;
                case LastUsedFolder.ExportOrganizations:
                    return UserSettings.Settings.Instance.LastExportOrganizationsFolder ?? UserSettings.Settings.Instance.LastImportOrganizationsFolder;
                case LastUsedFolder.None:
                    return null;
                default:
                    throw new InvalidOperationException("Invalid LastUsedFolder." + lastUsedFolder.ToString());
            }
        }

        /// <summary>
        /// A null list is returned as null with nothing stored; otherwise each name updates the
        /// same setting in turn, so the last name decides the stored folder.
        /// </summary>
        private static string[] UpdateFolders(LastUsedFolder lastUsedFolder, string[] filenames)
        {
            if (filenames != null)
            {
                foreach (string filename in filenames)
                {
                    UpdateFolder(lastUsedFolder, filename);
                }
            }
            return filenames;
        }

        /// <summary>
        /// Stores the folder of a chosen path under the setting for this dialog kind and returns
        /// the path unchanged, so callers can wrap the dialog call directly.
        /// </summary>
        public static string UpdateFolder(LastUsedFolder lastUsedFolder, string filename)
        {
            if (!filename.IsEmpty())
            {
                // A path that is an existing directory is kept whole; a file path is cut to its
                // parent, so "/work/app.oml" stores "/work".
                string folder = Directory.Exists(filename) ? filename : Path.GetDirectoryName(filename);
                // Each case writes the setting that GetLastUsedFolder reads first for the same
                // kind, so the next dialog of that kind opens there.
                switch (lastUsedFolder)
                {
                    case LastUsedFolder.eSpace:
                        UserSettings.Settings.Instance.LastOpenESpaceFolder = folder;
                        break;
                    case LastUsedFolder.ESpaceExport:
                        UserSettings.Settings.Instance.LastSaveESpaceFolder = folder;
                        break;
                    case LastUsedFolder.OpenImage:
                        UserSettings.Settings.Instance.LastOpenImageFolder = folder;
                        break;
                    case LastUsedFolder.SaveImage:
                        UserSettings.Settings.Instance.LastSaveImageFolder = folder;
                        break;
                    case LastUsedFolder.OpenIcon:
                        UserSettings.Settings.Instance.LastOpenIconFolder = folder;
                        break;
                    case LastUsedFolder.SaveIcon:
                        UserSettings.Settings.Instance.LastSaveIconFolder = folder;
                        break;
                    case LastUsedFolder.Resource:
                        UserSettings.Settings.Instance.LastOpenResourceFolder = folder;
                        break;
                    case LastUsedFolder.SaveResource:
                        UserSettings.Settings.Instance.LastSaveResourceFolder = folder;
                        break;
                    case LastUsedFolder.TextResource:
                        UserSettings.Settings.Instance.LastOpenTextResourceFolder = folder;
                        break;
                    case LastUsedFolder.SaveTextResource:
                        UserSettings.Settings.Instance.LastSaveTextResourceFolder = folder;
                        break;
                    case LastUsedFolder.ExcelExportImport:
                        UserSettings.Settings.Instance.LastImportExcelFolder = folder;
                        break;
                    case LastUsedFolder.ExportExcel:
                        UserSettings.Settings.Instance.LastExportExcelFolder = folder;
                        break;
                    case LastUsedFolder.Bookmarks:
                        UserSettings.Settings.Instance.LastOpenScriptFolder = folder;
                        break;
                    case LastUsedFolder.SaveBookmarks:
                        UserSettings.Settings.Instance.LastSaveScriptFolder = folder;
                        break;
                    case LastUsedFolder.ImportOrganizations:
                        UserSettings.Settings.Instance.LastImportOrganizationsFolder = folder;
                        break;
                    case LastUsedFolder.ExportOrganizations:
                        UserSettings.Settings.Instance.LastExportOrganizationsFolder = folder;
                        break;
                    case LastUsedFolder.None:
                        break;
                    default:
                        throw new InvalidOperationException("Invalid LastUsedFolder." + lastUsedFolder.ToString());
                }
            }

            // Recording happens whenever the recorder is active, even for an empty name or the
            // None kind, since this check sits outside the non-empty test.
            if (Instance.Recorder.IsActive)
            {
                Instance.Recorder.RecordOpenFile(filename);
            }

            return filename;
        }

        /// <summary>
        /// Builds one filter from the extension of the first space-separated part of the initial
        /// name; an empty name or a missing extension gives null. For "report.xlsx data", the part
        /// is "report.xlsx", giving the label "xlsx (*.xlsx)" and the pattern "*.xlsx".
        /// </summary>
        private static Pair<string, string[]>[] BuildFileDialogFilters(string initialFilename)
        {
            if (initialFilename.IsEmpty())
            {
                return null;
            }
            else
            {
                string extension = Path.GetExtension(GetFirstSegment(initialFilename));
                if (!extension.IsEmpty())
                {
                    // Path.GetExtension keeps the leading dot, so it is dropped before the label
                    // and pattern are built.
                    extension = extension.Substring(1);
                    return new Pair<string, string[]>[] { Pair.Create(extension + " (*." + extension + ")", new string[] { "*." + extension }) };
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the text before the first space, or the whole name when it has no space; "a
        /// b.txt" gives "a", which has no extension.
        /// </summary>
        private static string GetFirstSegment(string initialFilename)
        {
            string[] splitOfInitialFilename = initialFilename.Split(' ');
            return splitOfInitialFilename.IsEmpty() ? initialFilename : splitOfInitialFilename[0];
        }
        #endregion
    }
}
