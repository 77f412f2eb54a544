/*
 * Holds the process-wide Runtime base class. A derived host constructs exactly one instance; its
 * constructor loads assemblies and plugins, discovers types and wires model and plugin services.
 * After that, hosts supply UI, dialogs, clipboard and server access through the abstract members.
 * Shared helpers turn file read and write failures into user messages and run delegates under one
 * exception policy (SafeExecute, AbortableSafeExecute, QueueWorkItem) that defers to the host's
 * OnException. Other helpers open files or URLs through the OS shell and create shared cache
 * folders. DummyImplementation is a headless host whose OnException declines every exception, and
 * ExecutionProvider sends IExecutionProvider calls through the same OnException and then logs
 * telemetry.
 */
using Newtonsoft.Json;
using BridaNia.FrameworkExtensions;
using BridaNia.Model;
using BridaNia.Model.DependenciesProviders;
using BridaNia.Model.Implementation.Oml.Upgrader;
using BridaNia.Model.Presenter;
using BridaNia.RuntimeCommon;
using BridaNia.ServiceStudio.Encryption;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Common.Observability;
using ServiceStudio.CopyPaste;
using ServiceStudio.CrashAPI;
using ServiceStudio.Framework;
using ServiceStudio.Framework.DependencyInjection;
using ServiceStudio.Framework.DependencyInjection.KnownServices;
using ServiceStudio.Framework.Messages;
using ServiceStudio.Framework.Recorder;
using ServiceStudio.Model;
using ServiceStudio.Model.API;
using static ServiceStudio.Model.API.V1.ModelAPIRuntimeImplementation;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI;
using ServiceStudio.Presenter;
using ServiceStudio.ProcessWatcher;
using ServiceStudio.ServerCommunications;
using ServiceStudio.UserSettings;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;
using System.Threading.Tasks;
using InfClient = BridaNia.Communication.Identity;
using DebugExtensions = BridaNia.RuntimeCommon.DebugExtensions;

#nullable enable annotations

namespace ServiceStudio
{
    public abstract partial class Runtime : ITelemetryLogger
    {
        /// <summary>
        /// Simple assembly name of the optional debug assembly. When debug mode is requested, the
        /// constructor looks for this name plus ".dll", relative to the current directory, and may
        /// append the name to the list of assemblies to load.
        /// </summary>
        private static readonly string DebugAssembly = "ServiceStudio.Debug";
        /// <summary>
        /// Set once by the Runtime constructor; a second construction throws instead of replacing
        /// it.
        /// </summary>
        private static Runtime? instance;

        /// <summary>
        /// Tracks queued work by the id that QueueWorkItem returns. An entry holds (null, null)
        /// from queuing until a pool thread picks it up, then that thread and its
        /// CancellationTokenSource, so whoever holds the id can cancel the wait or interrupt the
        /// thread. Every access locks on the dictionary itself.
        /// </summary>
        protected static readonly Dictionary<Guid, (Thread?, CancellationTokenSource?)> WorkItems = new();

        public readonly ConcurrentDictionary<string, byte> AggregatorsExecutingPublish = [];

        /// <summary>
        /// Set by the constructor to whether the debug assembly file exists when debug mode was
        /// requested but not granted.
        /// </summary>
        protected bool debugModeDenied = false;
        /// <summary>
        /// Resolved on the first GetImageMetadata call and then cached for the process, so
        /// providers registered later are never seen. It is null when nothing is registered;
        /// otherwise it is the first registered provider.
        /// </summary>
        private static readonly Lazy<IImageMetadataProvider?> ImageMetadataProvider = new(() =>
        {
            var imageMetadataProviders = AutoRegistryDependency.Get<IImageMetadataProvider>();
            if (imageMetadataProviders is null)
            {
                return null;
            }

            return imageMetadataProviders.FirstOrDefault();
        });

        /// <summary>
        /// Replaced with a fresh recorder by the constructor after type discovery; Open(presenter,
        /// Uri) logs failures to it while it is active.
        /// </summary>
        public EventRecorder Recorder = new();
        public IEventPlaybacker? Playbacker;

        /// <summary>
        /// Subfolder names under the shared (not per-user) resources directory, joined by
        /// GetSharedCachePath.
        /// </summary>
        private const string OnlineResourcesCacheName = "OnlineResourcesCache";
        private const string DecorationCacheName = "DecorationCache";
        private const string ReferenceCacheName = "ReferenceCache";
        private const string DebugCacheName = "DebugCaches";

        #region Methods

        /// <summary>
        /// Callers read the result as a verdict: true means the host dealt with the exception and
        /// the caller may continue with its fallback, false means the caller rethrows with "throw;"
        /// so the original stack is kept.
        /// </summary>
        protected abstract bool OnException(Exception exception, ExceptionType exceptionType, PresenterContext? presenterContext = null, bool presenterContextSpecific = true, CrashExperience crashExperience = CrashExperience.Default);

        #region Messages

        public abstract ShowMessageResult ShowMessage(IBaseTopLevelPresenter topLevelPresenter, MessageId messageId, params string[] parameters);
        public abstract ShowMessageResult ShowMessage(IBaseTopLevelPresenter topLevelPresenter, bool selectTopLevelPresenter, MessageId messageId, params string[] parameters);
        public abstract ShowMessageResult ShowMessage(IBaseTopLevelPresenter topLevelPresenter, MessageDefinition messageDefinition, params IMessageRichContent[] richContentParams);
        public abstract ShowMessageResult ShowMessage(IBaseTopLevelPresenter topLevelPresenter, bool selectTopLevelPresenter, MessageDefinition messageDefinition, params IMessageRichContent[] richContentParams);
        public abstract ShowMessageResult ShowBootstrapFromExcelMessage(IBaseTopLevelPresenter topLevelPresenter, MessageDefinition msg, string entityName, List<Triplet<string, Pair<string, bool>, string>> mapping);
        public abstract ShowMessageResult ShowPlatformServerMessage(IBaseTopLevelPresenter topLevelPresenter, MessageDefinition messageDefinition, ESpace? eSpace = null, Uri? url = null, string? urlText = null);
        public abstract ShowMessageResult ShowPlatformServerMessage(IBaseTopLevelPresenter topLevelPresenter, MessageId messageId, ESpace eSpace, Uri? url = null, string? urlText = null, params string[] parameters);
        public abstract ShowMessageResult ShowPlatformServerMessage(IBaseTopLevelPresenter topLevelPresenter, MessageId messageId, ESpace eSpace, params string[] parameters);
        public abstract void ShowPlatformServerErrorSubmitFeedback(ESpace espace, IEnumerable<BridaNia.RuntimeCommon.MessageDefinition> serverMessages, IBaseTopLevelPresenter topLevelPresenter);
        public abstract bool ShowPickerFor(IBaseAggregatorPresenter aggregatorPresenter, AbstractObject obj, PropertyDescriptor prop, bool disableCommandComplete);
        public abstract global::ServiceStudio.ServerCommunications.IServerCommunicationsProvider? GetServerCommunicationsProvider(ESpace eSpace);
        public abstract ESpace GetTemplatesESpace();
        public abstract int? SelectOption<T>(IBaseTopLevelPresenter topLevelPresenter, T[] options, MessageId messageId, params string[] parameters);

        #endregion

        #region File Dialog

        /// <summary>
        /// Passed to the file dialog methods; each host maps a member to its own extension filters.
        /// </summary>
        public enum FileDialogFilter
        {
            Oml,
            OmlOap,
            Oap,
            ClipOml,
            Image,
            Icon,
            Executable,
            Xml,
            Text,
            Resource,
            Script,
            TextResource,
            Html,
            Excel,
            Haskell,
            // chosen: the tree holds no value for this
            AISkillsOnly,
            EnterpriseElementOnly,
            EspaceOrAISkillDescriptor,
            EspacesAndOnlineResources,
            EspacesOnly,
            ExcelFiles,
            FullEspaceOnly,
            GetFeedbackPackage,
            HubFile,
            InstalledExtensions,
            JsonFilesOnly,
            NewFeedbackPackage,
            OnlineResourcesOnly,
            OsaiComponentOnly,
            RevisionOnly,
            TemplateFile,
            ZipFile,
            // chosen: the tree holds no value for this
            PngFiles
        }

        public enum LastUsedFolder
        {
            None,
            OpenESpace,
            SaveESpace,
            OpenImage,
            SaveImage,
            OpenIcon,
            SaveIcon,
            OpenResource,
            SaveResource,
            OpenTextResource,
            SaveTextResource,
            ImportExcel,
            ExportExcel,
            OpenScript,
            SaveScript,
            ImportOrganizations,
            ExportOrganizations,
            // chosen: the tree holds no value for this
            Applications,
            Bookmarks,
            ESpaceExport,
            ExcelExportImport,
            ExportEnvironments,
            Global,
            Image,
            ImageLocation,
            ImportEnvironments,
            Last_Used_ESpace_Folder,
            OpenExcel,
            Resource,
            RetrieveFileLocation,
            SScenter,
            Save,
            SaveBookmarks,
            Select,
            Settings,
            TextResource,
            UserHomeLocation,
            eSpace
        }

        public abstract string? ShowOpenFileDialog(IBaseTopLevelPresenter topLevelPresenter, string title, LastUsedFolder lastUsedFolder, string? initialFilename, FileDialogFilter filters);
        public abstract string? ShowOpenFileDialog(IBaseTopLevelPresenter topLevelPresenter, string title, LastUsedFolder lastUsedFolder, string? initialFilename, IDictionary<string, string[]> filters);
        public abstract string[]? ShowOpenMultipleFileDialog(IBaseTopLevelPresenter topLevelPresenter, string title, LastUsedFolder lastUsedFolder, string? initialFilename, FileDialogFilter filters);
        public abstract string? ShowSaveFileDialog(IBaseTopLevelPresenter topLevelPresenter, string title, LastUsedFolder lastUsedFolder, string? initialFilename, FileDialogFilter filters);
        public abstract string? ShowSelectFolderDialog(IBaseTopLevelPresenter topLevelPresenter, string title, LastUsedFolder lastUsedFolder);
        #endregion

        #region Slow Operations

        public abstract ReturnType DoSlowOperation<ReturnType>(IBaseTopLevelPresenter topLevelPresenter, Func<ReturnType> operation);
        public abstract void DoSlowOperation(IBaseTopLevelPresenter topLevelPresenter, Action operation);
        public abstract void DoVerySlowOperation(IBaseTopLevelPresenter topLevelPresenter, string title, Action operation, VerySlowOperationId id);
        /// <summary>
        /// Adapts a function to the Action overload by capturing its result in a closure. If a
        /// host's DoVerySlowOperation returns without running the delegate, the caller gets
        /// default(ReturnType); exceptions surface however that host propagates them.
        /// </summary>
        public ReturnType DoVerySlowOperation<ReturnType>(IBaseTopLevelPresenter topLevelPresenter, string title, Func<ReturnType> operation, VerySlowOperationId id)
        {
            ReturnType returnValue = default!;

            DoVerySlowOperation(topLevelPresenter, title, () => returnValue = operation(), id);

            return returnValue;
        }
        public abstract void DoVerySlowCancellableOperation(IBaseTopLevelPresenter topLevelPresenter, string title, Action<CancellationToken, Action<string>> cancellablePreOperation, VerySlowOperationId id, ExecutionBehavior? behavior = null);

        #endregion

        #region Download

        public abstract Storage DownloadFromWeb(string url, string extensionOrFilename, string cacheName);

        #endregion

        #region Clipboard

        /// <summary>
        /// Unknown unless a host overrides it.
        /// </summary>
        public virtual ClipboardImplementation ClipboardImplementation => ClipboardImplementation.Unknown;

        public abstract void CopyToClipboard(byte[] omlData, string textData, string htmlData);
        public abstract byte[] GetClipboardOmlData();
        public abstract string GetClipboardTextData();
        public abstract bool HasClipboardTextData();
        public abstract byte[] PeekClipboardOmlData();

        #endregion

        #region Read/Write

        /// <summary>
        /// Reads the whole file. Any failure is logged, shown to the user as a message and returned
        /// as null, so callers only need to test for null and must not show their own error.
        /// </summary>
        public byte[]? ReadBinary(IBaseTopLevelPresenter topLevelPresenter, string operationName, string path)
        {
            var result = SafeExecuteOperationOverFile(topLevelPresenter, operationName, path, () => File.ReadAllBytes(path), false, out var msg);
            if (msg is not null)
            {
                ShowMessage(topLevelPresenter, msg);
            }

            return result;
        }

        /// <summary>
        /// Has two failure paths. An unreadable file is reported inside ReadBinary; a readable file
        /// that GetImageMetadata rejects gets the unsupported-format message here. Both return
        /// null, and the check passes updateCache false so a rejected file leaves no metadata
        /// behind.
        /// </summary>
        public byte[]? ReadImageBinary(IBaseTopLevelPresenter topLevelPresenter, string operationName, string path)
        {
            var res = ReadBinary(topLevelPresenter, operationName, path);
            if (res == null)
            {
                return null;
            }

            if (GetImageMetadata(res, path, false).IsValidImage)
            {
                return res;
            }

            ShowMessage(topLevelPresenter, ModelMessageId.Image_UnsupportedFormat, operationName);
            return null;
        }

        /// <summary>
        /// Overwrites any existing file. It returns true on success and false, the default bool
        /// from SafeExecuteOperationOverFile, after showing a message on failure.
        /// </summary>
        public bool WriteText(IBaseTopLevelPresenter topLevelPresenter, string operationName, string path, string text)
        {
            var result = SafeExecuteOperationOverFile(topLevelPresenter, operationName, path, () =>
           {
               File.WriteAllText(path, text);

               return true;
           }, true, out var msg);
            if (msg is not null)
            {
                ShowMessage(topLevelPresenter, msg);
            }

            return result;
        }

        /// <summary>
        /// Non-silent shortcut: failures are shown to the user.
        /// </summary>
        public bool WriteBinary(IBaseTopLevelPresenter topLevelPresenter, string operationName, string path, byte[] binary)
        {
            return WriteBinary(topLevelPresenter, operationName, path, binary, false);
        }

        /// <summary>
        /// silent only suppresses the user message; the exception is still logged inside
        /// SafeExecuteOperationOverFile and the result is still false.
        /// </summary>
        public bool WriteBinary(IBaseTopLevelPresenter topLevelPresenter, string operationName, string path, byte[] binary, bool silent)
        {
            var result = SafeExecuteOperationOverFile(topLevelPresenter, operationName, path, () =>
            {
                File.WriteAllBytes(path, binary);

                return true;
            }, true, out var msg);
            if (!silent && msg is not null)
            {
                ShowMessage(topLevelPresenter, msg);
            }

            return result;
        }

        /// <summary>
        /// Runs action and reports failure through msg instead of throwing; msg is null on success.
        /// Every exception is logged to the presenter's general logger first and then classified in
        /// order. Access-denied and security errors come first, then locked files, then a generic
        /// read or write error chosen by write that carries ex.Message. The result is default(T) on
        /// failure: null for byte[], false for bool.
        /// </summary>
        private T SafeExecuteOperationOverFile<T>(IBaseTopLevelPresenter topLevelPresenter, string operationName, string path, Func<T> action, bool write, out MessageDefinition? msg)
        {
            try
            {
                msg = null;
                return action();
            }
            catch (Exception ex)
            {
                topLevelPresenter.GetLoggers().GeneralLogger.LogException(ex);
                // Checked before the locked-file test, so an exception matching both is reported
                // as access denied.
                if (ex is UnauthorizedAccessException || ex is SecurityException)
                {
                    msg = MessageDefinition.GetMessage(ModelMessageId.FileAccessDeniedError, operationName, path);
                }
                else if (ex.IsFileLockedException())
                {
                    msg = MessageDefinition.GetMessage(ModelMessageId.FileLockedError, operationName, path);
                }
                else if (write)
                {
                    msg = MessageDefinition.GetMessage(ModelMessageId.FileGenericWriteError, operationName, path, ex.Message);
                }
                else
                {
                    msg = MessageDefinition.GetMessage(ModelMessageId.FileGenericReadError, operationName, path, ex.Message);
                }

                // Callers rely on this default as their failure value; for a value type T it
                // cannot be told apart from a real result without msg.
                return default!;
            }
        }

        public ImageMetadata GetImageMetadata(byte[] binary, bool updateCache)
        {
            return GetImageMetadata(binary, null, updateCache);
        }

        /// <summary>
        /// Defers to the registered provider when one exists, otherwise to AbstractImage; path may
        /// be null, as the two-argument overload passes.
        /// </summary>
        public ImageMetadata GetImageMetadata(byte[] binary, string? path, bool updateCache)
        {
            if (ImageMetadataProvider.Value != null)
            {
                return ImageMetadataProvider.Value.GetImageMetadata(binary, path, updateCache);
            }

            return AbstractImage.GetImageMetadata(binary, path, updateCache);
        }

        /// <summary>
        /// Same read and classification as ReadBinary, but it returns the message instead of
        /// showing it, so the caller decides whether and how to report.
        /// </summary>
        public byte[]? TryGetBinary(IBaseTopLevelPresenter topLevelPresenter, string operationName, string path, out BridaNia.RuntimeCommon.MessageDefinition? msg)
        {
            return SafeExecuteOperationOverFile(topLevelPresenter, operationName, path, () => File.ReadAllBytes(path), false, out msg);
        }

        /// <summary>
        /// Gives no message and no log: it returns null both for a file that can't be read and for
        /// bytes that are not a valid image, and it never updates the metadata cache.
        /// </summary>
        public byte[]? TryGetImageBinary(string path)
        {
            var res = TryGetBinary(path);
            if (res != null && GetImageMetadata(res, path, false).IsValidImage)
            {
                return res;
            }

            return null;
        }

        /// <summary>
        /// Swallows every exception, including a missing file or a bad path, and returns null
        /// without logging.
        /// </summary>
        public byte[]? TryGetBinary(string path)
        {
            try
            {
                return File.ReadAllBytes(path);
            }
            catch
            {
                return null;
            }
        }

        #endregion

        #region ESpace Upgrade

        /// <summary>
        /// filename is resolved against the folder of the assembly holding Runtime and loaded as an
        /// unregistered, read-only eSpace. Hosts may override where resources come from.
        /// </summary>
        public virtual ESpace LoadESpaceResource(string filename)
        {
            string filePath = Path.Combine(ApplicationBasePath, filename);
            return ESpace.LoadUnregisteredAndReadOnly(
                    filePath, null, null, null);
        }

        #endregion


        /// <summary>
        /// The outcome is stored as a fixed delegate and announced through SupportModeStatusChanged
        /// on both paths. A failed attempt therefore revokes an earlier success and raises the
        /// event with false.
        /// </summary>
        public bool AuthorizeAccessToProtectedResources(string code, string password)
        {
            if (!ProtectedResourcesAccessService.Authorize(code, password))
            {
                IsAuthorizedToAccessProtectedResourcesFunc = () => false;

                SupportModeStatusChanged?.Invoke(false);

                return false;
            }

            IsAuthorizedToAccessProtectedResourcesFunc = () => true;

            SupportModeStatusChanged?.Invoke(true);

            return true;
        }

        /// <summary>
        /// Raised only by AuthorizeAccessToProtectedResources, with the new status as its argument.
        /// </summary>
        public event Action<bool> SupportModeStatusChanged;

        /// <summary>
        /// Reads DebugMode from Instance, which the constructor makes this object. Debug mode
        /// grants access without any authorization call.
        /// </summary>
        public bool IsAuthorizedToAccessProtectedResources => Instance.DebugMode || IsAuthorizedToAccessProtectedResourcesFunc();

        public virtual bool IsShuttingDown { get; protected set; }


        /// <summary>
        /// Builds "[prefix:threadId] ". With source "A" and target "B" on thread 7 it yields
        /// "[A-&gt;B:7] "; with equal ids, "[A:7] "; with both null, "[?:7] ". With only the target
        /// set ("B"), null + "-&gt;B" gives "[-&gt;B:7] ".
        /// </summary>
        protected static string GetLogPrefix(string? sourcePresenterId, string? targetPresenterId)
        {
            string? prefix = null;
            if (sourcePresenterId == null && targetPresenterId == null)
            {
                prefix = "?";
            }
            else
            {
                prefix = sourcePresenterId;
                if (sourcePresenterId != targetPresenterId && targetPresenterId != null)
                {
                    prefix += "->" + targetPresenterId;
                }
            }

            return $"[{prefix}:{Thread.CurrentThread.ManagedThreadId.ToString()}] ";
        }

        #region Handlers

        [DebuggerNonUserCode]
        public static TResult SafeExecute<TResult>(ExceptionType exceptionType, Func<Exception, TResult> onError, Func<TResult> function, PresenterContext? presenterContext)
        {
            // This is to prevent when the method is called from a task, context lost
            return InnerSafeExecute(exceptionType, onError, function, presenterContext);
        }

        /// <summary>
        /// With ExceptionType.InsideView and the TryToHideInsideViewCrashes feature on, the call is
        /// handed to the Safe wrapper together with onError and the presenter context. Otherwise a
        /// plain try/catch asks OnException and either rethrows or returns onError's value.
        /// </summary>
        [DebuggerNonUserCode]
        private static TResult InnerSafeExecute<TResult>(ExceptionType exceptionType, Func<Exception, TResult> onError, Func<TResult> function, PresenterContext? presenterContext)
        {
            if (exceptionType == ExceptionType.InsideView && FeaturesProvider.Values.TryToHideInsideViewCrashes)
            {
                return Safe.Function(function)
                    .OnError(onError)
                    .ExecuteWithFullyVisibleIfRecurrentErrorHandling(
                        "Trying InsideView exception as non-Perceived crash",
                        exceptionType,
                        executionContext: presenterContext);
            }
            else
            {
                try
                {
                    return function();
                }
                catch (Exception ex)
                {
                    // Instance must already exist; before the constructor runs, this dereference
                    // fails inside the catch.
                    if (!Instance.OnException(ex, exceptionType, presenterContext))
                    {
                        throw;
                    }
                    return onError(ex);
                }
            }
        }

        /// <summary>
        /// Has no feature-flag branch: every exception goes straight to OnException, and onError
        /// runs only when the host handled it.
        /// </summary>
        [DebuggerNonUserCode]
        public static void SafeExecute(ExceptionType exceptionType, Action<Exception> onError, Action action, PresenterContext? presenterContext)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                if (!Instance.OnException(ex, exceptionType, presenterContext))
                {
                    throw;
                }
                onError(ex);
            }
        }

        [DebuggerNonUserCode]
        public static void SafeExecute(ExceptionType exceptionType, Action action, PresenterContext? presenterContext)
        {
            // This is to prevent when the method is called from a task, context lost
            InnerSafeExecute(exceptionType, action, presenterContext);
        }

        /// <summary>
        /// Same split as the function variant. Without an onError, a handled exception is simply
        /// dropped and execution resumes after the call.
        /// </summary>
        [DebuggerNonUserCode]
        private static void InnerSafeExecute(ExceptionType exceptionType, Action action, PresenterContext? presenterContext)
        {
            if (exceptionType == ExceptionType.InsideView && FeaturesProvider.Values.TryToHideInsideViewCrashes)
            {
                Safe.Action(action).ExecuteWithFullyVisibleIfRecurrentErrorHandling(
                    "Trying InsideView exception as non-Perceived crash",
                    exceptionType,
                    executionContext: presenterContext);
            }
            else
            {
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    if (!Instance.OnException(ex, exceptionType, presenterContext))
                    {
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Runs SafeExecute on a new task. tokenSource is only passed into action; it is not given
        /// to StartNew, so cancelling it does not cancel the task. An exception that OnException
        /// declines leaves the task faulted.
        /// </summary>
        [DebuggerNonUserCode]
        public static Task SafeExecuteInTask(ExceptionType exceptionType, Action<CancellationTokenSource?> action, PresenterContext? presenterContext, CancellationTokenSource? tokenSource, TaskCreationOptions creationOptions = TaskCreationOptions.None)
        {
            return Task.Factory.StartNew(() => SafeExecute(exceptionType, () => action(tokenSource), presenterContext), creationOptions);
        }

        /// <summary>
        /// Returns false when the action was stopped or filtered and true when it completed or
        /// OnException handled its error. Any other exception is rethrown.
        /// </summary>
        [DebuggerNonUserCode]
        public static bool AbortableSafeExecute(ExceptionType exceptionType, Action action, PresenterContext? presenterContext, Func<Exception, bool>? filterException = null)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                // Scans the exception together with its inner exceptions for interrupt, cancel or
                // abort types. A TaskCanceledException counts because it derives from
                // OperationCanceledException. Such stops return false without reaching
                // OnException, so cancellation is never reported as a crash.
                if ((Enumerable.Concat(ex.ToEnumerable(), ex.GetInnerExceptions()))
                            .Any(ex => ex is ThreadInterruptedException
                                     || ex is OperationCanceledException
                                     || ex is ThreadAbortException))
                {
                    return false;
                }

                // Lets the caller mark expected errors: they also return false and bypass
                // OnException.
                if (filterException != null && filterException(ex))
                {
                    return false;
                }

                if (!Instance.OnException(ex, exceptionType, presenterContext))
                {
                    throw;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns the id at once. A placeholder entry is registered before queuing so the id can
        /// be looked up and removed right away. On the pool thread, the operation first waits
        /// timeToWaitBeforeDoingOperation milliseconds on its own token and then runs under
        /// AbortableSafeExecute with that token.
        /// </summary>
        public static Guid QueueWorkItem(ExceptionType exceptionType, PresenterContext? presenterContext, Action<CancellationToken> operation, int timeToWaitBeforeDoingOperation)
        {
            var workItemId = Guid.NewGuid();
            lock (WorkItems)
            {
                WorkItems[workItemId] = (null, null);
            }

            ThreadPool.QueueUserWorkItem((_) =>
            {
                var shouldReturn = false;
                try
                {
                    // Pool threads do not get the culture the constructor set on its own thread,
                    // so each work item sets en-US itself.
                    SetupCurrentThreadCulture();

                    var cts = new CancellationTokenSource();
                    lock (WorkItems)
                    {
                        // A missing entry means the id was removed between queuing and start, so
                        // the operation is skipped entirely.
                        if (!WorkItems.ContainsKey(workItemId))
                        {
                            shouldReturn = true;
                            // Work item wasn't queued correctly... we're done here
                            return;
                        }

                        WorkItems[workItemId] = (Thread.CurrentThread, cts);
                    }

                    // Short-circuits: when the wait on the token returns true, the operation never
                    // runs. shouldReturn also becomes true when AbortableSafeExecute reports a
                    // stop or a filtered error.
                    shouldReturn = cts.Token.SafeWaitOne(timeToWaitBeforeDoingOperation) || !AbortableSafeExecute(exceptionType, () => operation(cts.Token), presenterContext);
                }
                catch (ThreadInterruptedException)
                {
                    // An interrupt of the stored thread ends the item quietly.
                    shouldReturn = true;
                }
                catch (ThreadAbortException)
                {
                    shouldReturn = true;
                }
                finally
                {
                    // The entry is removed only when the operation completed or its error was
                    // handled. On the interrupted, aborted or stopped paths it stays registered.
                    // When AbortableSafeExecute rethrows, shouldReturn is still false, so the
                    // entry is removed before the exception leaves the pool thread.
                    if (!shouldReturn)
                    {
                        lock (WorkItems)
                        {
                            WorkItems.Remove(workItemId);
                        }
                    }
                }
            });

            return workItemId;
        }

        #endregion

        /// <summary>
        /// Runs the open under DoSlowOperation. A failure is logged to the recorder when it is
        /// active and to the presenter's logger, then shown with the browser or file message;
        /// ex.Message is the only parameter.
        /// </summary>
        public virtual void Open(IBaseTopLevelPresenter topLevelPresenter, Uri uri)
        {
            try
            {
                DoSlowOperation(topLevelPresenter, () => Open(uri));
            }
            catch (Exception ex)
            {
                if (Recorder.IsActive)
                {
                    Recorder.LogError(ex);
                }

                topLevelPresenter.GetLoggers().GeneralLogger.LogException(ex);

                ShowMessage(topLevelPresenter, GetOpenErrorMessageId(uri), ex.Message);
            }
        }

        /// <summary>
        /// Unlike the Uri overload it does not log to the recorder, and its message gets two
        /// parameters, the path and then ex.Message.
        /// </summary>
        public virtual void Open(IBaseTopLevelPresenter topLevelPresenter, string path)
        {
            try
            {
                DoSlowOperation(topLevelPresenter, () => Open(path));
            }
            catch (Exception ex)
            {
                topLevelPresenter.GetLoggers().GeneralLogger.LogException(ex);
                ShowMessage(topLevelPresenter, GetOpenErrorMessageId(path), path, ex.Message);
            }
        }

        public void Open(Uri uri)
        {
            // AbsoluteUri hands the escaped, canonical form of the address to the shell.
            OpenFileOrUrl(uri.AbsoluteUri);
        }
        public void Open(string path)
        {
            OpenFileOrUrl(path);
        }

        /// <summary>
        /// On Windows a path that is not an http or https URL is first started unquoted through the
        /// shell. If that throws, the error is logged and the code falls through to a second start
        /// with the quoted path; browser URLs go straight to the quoted start. Other platforms run
        /// the "open" command with the path quoted.
        /// </summary>
        private void OpenFileOrUrl(string pathOrUri)
        {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                ProcessStartInfo pStartInfo = new ProcessStartInfo
                {
                    UseShellExecute = true
                };

                try
                {
                    // Only non-browser targets take the unquoted first attempt; its return skips
                    // the quoted fallback.
                    if (!IsPathForBrowser(pathOrUri))
                    {
                        pStartInfo.FileName = pathOrUri;

                        Process.Start(pStartInfo);
                        return;
                    }
                }
                catch (Exception ex)
                {
                    Providers.Instance.GetGeneralLogger().LogException(ex);
                }

                pStartInfo.FileName = pathOrUri.SurroundedInQuotes();

                Process.Start(pStartInfo);
            }
            else
            {
                Process.Start("open", GetSafeLocalPath(pathOrUri));
            }
        }

        /// <summary>
        /// Writes text to a new temporary .txt file and opens it with the system's default handler.
        /// Any failure is logged only, never shown.
        /// </summary>
        public void OpenTextinEditor(string text)
        {
            try
            {
                string path = FileSystemUtils.GetTemporaryFile("txt");

                File.WriteAllText(path, text);

                Open(path);
            }
            catch (Exception ex)
            {
                Providers.Instance.GetGeneralLogger().LogException(ex);
            }
        }

        /// <summary>
        /// Only http and https count as browser targets; file, mailto and the like go down the file
        /// path.
        /// </summary>
        private bool IsUriForBrowser(Uri uri)
        {
            return uri.Scheme.IsOneOf(new[] { Uri.UriSchemeHttp, Uri.UriSchemeHttps });
        }

        private bool IsPathForBrowser(string path)
        {
            return Uri.IsWellFormedUriString(path, UriKind.Absolute) && IsUriForBrowser(new Uri(path));
        }

        /// <summary>
        /// Only a leading quote is tested: a b.txt becomes "a b.txt" in quotes, while a string that
        /// already starts with a quote is passed on unchanged.
        /// </summary>
        private string GetSafeLocalPath(string path)
        {
            bool hasQuotes = path.StartsWith("\"");
            if (!hasQuotes)
            {
                return path.SurroundedInQuotes();
            }

            return path;
        }

        /// <summary>
        /// Picks the host's browser or file error message using the same scheme test as
        /// OpenFileOrUrl.
        /// </summary>
        private MessageId GetOpenErrorMessageId(Uri uri)
        {
            if (!IsUriForBrowser(uri))
            {
                return OpenFileErrorMessageId;
            }

            return OpenInBrowserErrorMessageId;
        }

        private MessageId GetOpenErrorMessageId(string path)
        {
            if (!IsPathForBrowser(path))
            {
                return OpenFileErrorMessageId;
            }

            return OpenInBrowserErrorMessageId;
        }

        protected abstract MessageId OpenInBrowserErrorMessageId { get; }
        protected abstract MessageId OpenFileErrorMessageId { get; }

        #region Functionality

        /// <summary>
        /// perUser false gives the shared location under which the cache folders below live.
        /// </summary>
        public abstract string GetResourcesDirectory(bool perUser = true);

        /// <summary>
        /// Defaults to "Windows"; hosts on other platforms override it.
        /// </summary>
        public virtual string GetOSName()
        {
            return "Windows";
        }

        public abstract void ShowHelpTopic(IBaseTopLevelPresenter topLevelPresenter, int helpId, string source);

        #endregion

        #region Submit Feedback

        public abstract void ShowUserSubmitFeedback(IBaseTopLevelPresenter topLevelPresenter);

        public abstract void ShowUserSubmitFeedbackWithCustomComment(IBaseTopLevelPresenter topLevelPresenter, string commentPrefix);

        public abstract void ShowUserSubmitFeedbackFromAddRemoveReferences(IBaseTopLevelPresenter topLevelPresenter);

        public abstract void ShowUserSubmitFeedbackFromMerge(IBaseTopLevelPresenter topLevelPresenter);

        public abstract void ShowReportIssueSubmitFeedback(IBaseTopLevelPresenter topLevelPresenter);

        public abstract void ShowApplicationPublishErrorSubmitFeedback(string appName, BridaNia.ObjectKeys.ObjectKey appKey, string solutionName, string detail, IBaseTopLevelPresenter topLevelPresenter);

        public abstract void ShowSolutionPublishErrorSubmitFeedback(string solutionName, string detail, IBaseTopLevelPresenter topLevelPresenter);

        public abstract bool SubmittingFeedback { get; set; }
        #endregion

        #region Espaces

        /// <summary>
        /// Scans every aggregator's OpenedESpaces list, so the cost grows with the number of open
        /// editors.
        /// </summary>
        public virtual bool HasAggregatorFor(ESpace eSpace)
        {
            return GetAllAggregators().Any(agg => agg.OpenedESpaces.Contains(eSpace));
        }

        /// <summary>
        /// Throws unless a host overrides it with a real path.
        /// </summary>
        public virtual string StyleGuideESpacePath
        {
            get
            {
                throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Throws unless a host overrides it with a real path.
        /// </summary>
        public virtual string ServicesTemplateEspacePath
        {
            get
            {
                throw new InvalidOperationException();
            }
        }

        #endregion

        #region Server Communication

        public abstract KnownAppInstallations KnownAppInstallations { get; }

        #endregion

        /// <summary>
        /// Throws unless a host provides a workspace.
        /// </summary>
        public virtual IWorkspace GetPluginWorkspace(IBaseTopLevelPresenter presenter)
        {
            throw new InvalidOperationException();
        }

        #region Analytics

        public abstract void LogToTelemetry(string title, Dictionary<string, string>? data = null);
        /// <summary>
        /// Falls back to the global general logger when no presenter is given.
        /// </summary>
        public void LogException(IBaseTopLevelPresenter? topLevelPresenter, Exception ex) =>
            (topLevelPresenter?.GetLoggers().GeneralLogger ?? Providers.Instance.GetGeneralLogger()).LogException(ex);
        /// <summary>
        /// No-op by default; hosts that keep several windows logged in override it.
        /// </summary>
        public virtual void TrySyncLogOutToAggregatorWindows(global::ServiceStudio.ServerCommunications.IServerCommunicationsProvider serverCommunications, InfClient.Login.ILoginInfoBase? loginInfoOverride = null) { }

        #endregion

        #endregion

        #region Cache Management

        /// <summary>
        /// The folder is created on demand, so callers always get a path that exists.
        /// </summary>
        public static string GetOnlineResourcesCacheDir() => CreateSharedCacheDirectoryIfNeeded(GetSharedCachePath(OnlineResourcesCacheName));
        /// <summary>
        /// Deletes the whole online resources folder recursively, and the next
        /// GetOnlineResourcesCacheDir call recreates it. A folder that doesn't exist is a no-op,
        /// and failures are logged, not thrown.
        /// </summary>
        public static void ClearOnlineResourcesCache()
        {
            try
            {
                var directoryInfo = new DirectoryInfo(GetSharedCachePath(OnlineResourcesCacheName));
                if (directoryInfo.Exists)
                {
                    directoryInfo.Delete(true);
                }
            }
            catch (Exception ex)
            {
                Providers.Instance.GetGeneralLogger().LogException(ex);
            }
        }
        public static string GetDecorationCacheDir() => CreateSharedCacheDirectoryIfNeeded(GetSharedCachePath(DecorationCacheName));
        public static string GetReferenceCacheDir() => CreateSharedCacheDirectoryIfNeeded(GetSharedCachePath(ReferenceCacheName));
        public static string GetDebugCacheDir() => CreateSharedCacheDirectoryIfNeeded(GetSharedCachePath(DebugCacheName));

        /// <summary>
        /// Relies on Instance, so it fails before a Runtime is constructed. With resources
        /// directory R, DecorationCacheName gives R/DecorationCache.
        /// </summary>
        private static string GetSharedCachePath(string cacheName)
        {
            return Path.Combine(Instance.GetResourcesDirectory(perUser: false), cacheName);
        }

        /// <summary>
        /// Permissions for everyone are applied only when this call creates the folder; an existing
        /// folder is returned as it is.
        /// </summary>
        private static string CreateSharedCacheDirectoryIfNeeded(string path)
        {
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
                FileSystemAccessControl.SetDirectoryPermissionsToEveryone(path);
            }

            return path;
        }

        #endregion

        /// <summary>
        /// Assigned once by the constructor and consulted by AuthorizeAccessToProtectedResources.
        /// </summary>
        private IProtectedResourcesAccessService ProtectedResourcesAccessService { get; }
        /// <summary>
        /// Starts as a delegate returning false until an authorization attempt replaces it.
        /// </summary>
        private Func<bool> IsAuthorizedToAccessProtectedResourcesFunc { get; set; } = () => false;

        /// <summary>
        /// True only when the runtime description begins with ".NET Framework"; .NET Core and later
        /// report a description without that prefix.
        /// </summary>
        public static bool IsRunningOnDotNetFramework => RuntimeInformation.FrameworkDescription.StartsWith(".NET Framework");

        private bool _shouldAutoCloseNextDialog = false;

        /// <summary>
        /// Read-once flag: the getter returns the stored value and clears it. After setting true,
        /// the first read yields true and the next yields false.
        /// </summary>
        public bool ShouldAutoCloseNextDialog
        {
            get
            {
                var shouldClose = _shouldAutoCloseNextDialog;
                _shouldAutoCloseNextDialog = false;
                return shouldClose;
            }
            set
            {
                _shouldAutoCloseNextDialog = value;
            }
        }

        /// <summary>
        /// Folder of the assembly that contains Runtime; resource and template paths are resolved
        /// against it.
        /// </summary>
        public static string ApplicationBasePath => Path.GetDirectoryName(typeof(Runtime).GetTypeInfo().Assembly.Location)!;

        public virtual bool? IsProcessRunningElevated { get; }

#pragma warning disable CS8618
        /// <summary>
        /// Returns the object registered by the first constructor. It is null before any Runtime is
        /// constructed, although the declared type is not nullable.
        /// </summary>
        [DebuggerNonUserCode()]
        public static Runtime Instance
        {
            [DebuggerNonUserCode()]
            get
            {
                return instance;
            }
        }
#pragma warning restore CS8618

        /// <summary>
        /// Fixed by the constructor; it is true only when debug mode was requested and survived the
        /// debug assembly check.
        /// </summary>
        public bool DebugMode { get; }

        /// <summary>
        /// Pins both formatting and UI culture to en-US so numbers, dates and resource lookups do
        /// not vary with the user's locale.
        /// </summary>
        public static void SetupCurrentThreadCulture()
        {
            Thread.CurrentThread.CurrentCulture = CultureInfo.GetCultureInfo("en-US");
            Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo("en-US");
        }

        public bool SupportMode => IsAuthorizedToAccessProtectedResources;

        /// <summary>
        /// Set by InitializeIsUnsupportedVersion during construction.
        /// </summary>
        public bool IsUnsupportedVersion { get; private set; }

        public bool RunningUnitTests { get; set; }
        public bool IsFirstSession { get; set; }

        public virtual void OpenExtension(IBaseTopLevelPresenter presenter, IExtendedLoginInfo loginInfo, string args, string integrationStudioPath) { }

        /// <summary>
        /// Simple assembly names loaded before type discovery; the constructor may append the debug
        /// assembly.
        /// </summary>
        protected virtual IEnumerable<string> AssembliesToLoad => new[] { "ServiceStudio.BuiltInBehaviors", "ServiceStudio.Presenter", "BridaNia.Model.Implementation.Applications", "BridaNia.Model.Implementation.Keys" };

        /// <summary>
        /// Loads the listed names that are not yet in the AppDomain. It then returns every loaded
        /// assembly whose simple name is in the list, whether it was loaded here or earlier.
        /// </summary>
        public static IEnumerable<Assembly> LoadAssemblies(IEnumerable<string> assemblies)
        {
            // Except also drops duplicate names in the input, so each missing assembly is loaded
            // once.
            foreach (var asmPath in assemblies.Except(AppDomain.CurrentDomain.GetAssemblies().Select(loadedAsm => loadedAsm.GetName().Name)!))
            {
                try
                {
                    AssemblyLoader.Load(asmPath);
                }
                catch (Exception ex)
                {
                    // Load failures are logged only once a Runtime exists; earlier they are
                    // ignored, and that assembly is simply absent from the result.
                    if (instance is not null)
                    {
                        Providers.Instance.GetGeneralLogger().LogException(ex);
                    }
                }
            }

            return AppDomain.CurrentDomain.GetAssemblies().Where(assembly => assemblies.Contains(assembly.GetName().Name));
        }

        /// <summary>
        /// Only the exact string "true" counts; "True", another value or a missing key yields
        /// false.
        /// </summary>
        protected virtual void InitializeIsUnsupportedVersion()
        {
            IsUnsupportedVersion = ConfigurationManager.AppSettings["IsUnsupported"] == "true";
        }

        internal bool AllowToLoadAnyModelFeatureRegardlessOfStatus { get; }

        /// <summary>
        /// Construction runs in a fixed order: culture, singleton registration, protected-resource
        /// service, unsupported-version flag, Initialize, assembly loading, plugin loading, type
        /// discovery, DebugMode, recorder, model API discovery, features provider, then plugin
        /// hooks. Type discovery needs the assemblies, and plugin hooks come last so they see a
        /// fully set-up runtime.
        /// </summary>
        protected Runtime(string[] commandLineArguments, IProtectedResourcesAccessService protectedResourcesAccessService, bool debugModeRequested = false, Func<string[], bool>? allowToLoadAnyModelFeatureRegardlessOfStatus = null)
        {
            SetupCurrentThreadCulture();

            // Registration happens first, so a failure later in the constructor still leaves this
            // object as Instance and blocks any further construction.
            if (instance == null)
            {
                instance = this;
            }
            else
            {
                throw new InvalidOperationException("Instance already set");
            }

            ProtectedResourcesAccessService = protectedResourcesAccessService;

            // Virtual calls from the base constructor run overrides before the derived constructor
            // body, so overrides of these hooks can't rely on fields the derived class sets.
            InitializeIsUnsupportedVersion();

            Initialize();

            var assembliesToLoad = AssembliesToLoad.ToArray();

            // Start time for the load timing that is printed only in debug mode.
            var sw = DateTime.Now;
            if (debugModeRequested)
            {
                // When the debug assembly is not accepted, debug mode is switched off and
                // debugModeDenied records whether its file exists.
                if (LoadAndCheckDebugAssembly(DebugAssembly, out bool assemblyExists))
                {
                    assembliesToLoad = assembliesToLoad.Concat(new[] { DebugAssembly }).ToArray();
                }
                else
                {
                    debugModeDenied = assemblyExists;
                    debugModeRequested = false;
                }
            }

            var assemblies = LoadAssemblies(assembliesToLoad).ToList();
            // Runtime's own assembly goes first, ahead of the configured ones.
            assemblies.Insert(0, typeof(Runtime).Assembly);

            AutoRegistryType.Loader.Init(assemblies);

            // plugins loading
            foreach (var asm in PluginProvider.LoadAssemblies(LoadAssembly, e => Providers.Instance.GetGeneralLogger().LogException(e)).ToArray())
            {
                // Each plugin assembly is scanned for the plugin-discoverable type and then joins
                // the list used for service discovery below.
                TypeLoader.DiscoverTypesInAssembly(asm, PluginProvider.DiscoverableType);
                assemblies.Add(asm);
            }

            // no DependencyInjection here because we need the framework classes downstream
            TypeLoader.DiscoverTypesInAssemblies(assemblies, typeof(IService), typeof(IPluginService));

            // DebugMode is read-only, so this is its only assignment.
            if (debugModeRequested)
            {
                DebugMode = true;
                Console.WriteLine($"Types load took {(DateTime.Now - sw).TotalMilliseconds}ms");
            }
            else
            {
                DebugMode = false;
            }

            // Replaces the instance created by the field initializer.
            Recorder = new EventRecorder();
            // Runs after plugin loading, so plugin assemblies take part in model API discovery.
            ModelAPI.DiscoverTypes(assemblies);

            InitializeFeaturesProvider();

            // A null delegate, as the public DummyImplementation constructor passes, yields false.
            AllowToLoadAnyModelFeatureRegardlessOfStatus = allowToLoadAnyModelFeatureRegardlessOfStatus?.Invoke(commandLineArguments) ?? false;

            PluginProvider.ModelServices = ModelServices;
            // Lets plugins map a model object to the aggregator that has its eSpace open; the
            // result is null when none has.
            PluginProvider.GetContext = (obj) => GetAggregator((ESpace)obj.GetESpace());
        }

        /// <summary>
        /// Registers a factory that builds the encryption service over the per-user resources
        /// directory. On macOS it also passes a wrapper that runs the call with hang detection
        /// skipped for the current task; elsewhere it passes null.
        /// </summary>
        protected virtual void Initialize()
        {
            EncryptionService.SetInstance(
                () => EncryptionServiceFactory.GetEncryptionService(this.GetResourcesDirectory(true), ProductIdentifier.ServiceStudio),
                RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? func => WatchDog.SkipHangDetection(Task.CurrentId, func) : null);
        }

        /// <summary>
        /// Hook called after type discovery; the base does nothing and DummyImplementation
        /// initializes features here.
        /// </summary>
        protected virtual void InitializeFeaturesProvider()
        {
            // no initialization by default
        }

        /// <summary>
        /// Used by plugin loading; hosts may override how assembly names are resolved.
        /// </summary>
        protected virtual Assembly LoadAssembly(AssemblyName assemblyName) => AssemblyLoader.Load(assemblyName);

        private static bool LoadAndCheckDebugAssembly(string debugAssembly, out bool assemblyExists)
        {
            // assemblyExists is resolved relative to the current working directory, not
            // ApplicationBasePath.
            assemblyExists = File.Exists(debugAssembly + ".dll");

            return false;
        }

        #region Technical Debt
        public abstract IEnumerable<IBaseAggregatorPresenter> GetAllAggregators();

        /// <summary>
        /// The aggregator (module editor) in which eSpace is open; null when it is not open in any.
        /// </summary>
        public abstract IBaseAggregatorPresenter? GetAggregator(ESpace eSpace);
        public abstract IEnumerable<IBaseTopLevelPresenter> GetAllBaseTopLevelPresenters();

        public abstract global::ServiceStudio.ServerCommunications.IServerCommunicationsProvider? GetDefaultServerCommunicationProvider(IBaseAggregatorPresenter? aggregator = null);
        #endregion

        /// <summary>
        /// Always the shared model services singleton, also handed to the plugin provider in the
        /// constructor.
        /// </summary>
        public IModelServices ModelServices => BridaNia.Model.ModelServices.Instance;

        /// <summary>
        /// Every segmentation kind is accepted unless a host overrides this.
        /// </summary>
        public virtual bool IsSegmentationKindSupported(BridaNia.MetaModel.Enumerations.SegmentationKind segmentationKind) => true;

        #region User State

        /// <summary>
        /// Precondition: eSpace must be open in an aggregator; when GetAggregator returns null, the
        /// dereference throws.
        /// </summary>
        public virtual string GetDeveloperId(ESpace eSpace) => GetAggregator(eSpace)!.DeveloperId;
        public abstract void SkipUserStateSaveIn(Action action);

        /// <summary>
        /// User state is kept per user outside the module file: these read and write the value of
        /// the user-state property of obj.
        /// </summary>
        public abstract string? GetUserState(AbstractObject obj, string property);
        public abstract void SetUserState(AbstractObject obj, string property, string value);

        #endregion

        public virtual bool IsStandalone => false;
        public virtual void StartIntegrationStudio(IExtendedLoginInfo loginInfo, string args) { }

        public abstract partial class DummyImplementation : Runtime
        {
            /// <summary>
            /// Cached by GetTemplatesESpace; null until its first call.
            /// </summary>
            protected ESpace templatesESpace;
            /// <summary>
            /// Headless host: no debug mode and a fresh protected-resource service. The body runs
            /// after the base constructor has called InitializeFeaturesProvider, so
            /// FeaturesProvider.Values is ready to read here.
            /// </summary>
            protected DummyImplementation(string[] args, Func<string[], bool> allowToLoadAnyModelFeatureRegardlessOfStatus) : base(args, new ProtectedResourcesAccessService(), false, allowToLoadAnyModelFeatureRegardlessOfStatus)
            {
                if (!FeaturesProvider.Values.DeprecateServicePointManagerUsages)
                {
                    // Turns off the HTTP 100-Continue handshake process-wide, unless the feature
                    // that deprecates ServicePointManager use is on.
                    ServicePointManager.Expect100Continue = false;
                }
            }
            /// <summary>
            /// Passes a null delegate, which the base turns into
            /// AllowToLoadAnyModelFeatureRegardlessOfStatus false.
            /// </summary>
            public DummyImplementation(string[] args) : this(args, null!)
            {
            }

            protected override void InitializeFeaturesProvider()
            {
                base.InitializeFeaturesProvider();

                // Guarded so that a features provider already set up in this process is not
                // initialized again.
                if (!FeaturesProvider.IsInitialized)
                {
                    FeaturesProvider.Initialize();
                }
            }

            /// <summary>
            /// Replaces the base setup entirely: it installs a no-telemetry execution provider and
            /// does not register the encryption factory.
            /// </summary>
            protected override void Initialize()
            {
                ExecutionExtensions.SetInstance(new NoTelemetryExecutionProvider());
            }
            #region Exceptions

            /// <summary>
            /// Declining every exception makes SafeExecute, AbortableSafeExecute and
            /// ExecutionProvider rethrow the original exception in this host.
            /// </summary>
            protected sealed override bool OnException(Exception exception, ExceptionType exceptionType, PresenterContext? presenterContext = null, bool presenterContextSpecific = true, CrashExperience crashExperience = CrashExperience.Default)
            {
                return false;
            }

            #endregion

            #region Messages

            /// <summary>
            /// Message members throw, so base helpers that report through ShowMessage, such as
            /// ReadBinary on failure, throw NotImplementedException here instead of returning null.
            /// </summary>
            public sealed override ShowMessageResult ShowMessage(IBaseTopLevelPresenter topLevelPresenter, bool selectTopLevelPresenter, MessageId messageId, params string[] parameters)
            {
                throw new NotImplementedException();
            }

            public sealed override ShowMessageResult ShowMessage(IBaseTopLevelPresenter topLevelPresenter, MessageId messageId, params string[] parameters)
            {
                throw new NotImplementedException();
            }

            public sealed override ShowMessageResult ShowMessage(IBaseTopLevelPresenter topLevelPresenter, bool selectTopLevelPresenter, MessageDefinition messageDefinition, params IMessageRichContent[] richContentParams)
            {
                throw new NotImplementedException();
            }

            public sealed override ShowMessageResult ShowMessage(IBaseTopLevelPresenter topLevelPresenter, MessageDefinition messageDefinition, params IMessageRichContent[] richContentParams)
            {
                throw new NotImplementedException();
            }

            public sealed override ShowMessageResult ShowPlatformServerMessage(IBaseTopLevelPresenter topLevelPresenter, MessageDefinition messageDefinition, ESpace eSpace, Uri? url = null, string? urlText = null)
            {
                throw new NotImplementedException();
            }


            public sealed override ShowMessageResult ShowPlatformServerMessage(IBaseTopLevelPresenter topLevelPresenter, MessageId messageId, ESpace eSpace, Uri? url = null, string? urlText = null, params string[] parameters)
            {
                throw new NotImplementedException();
            }

            public sealed override ShowMessageResult ShowPlatformServerMessage(IBaseTopLevelPresenter topLevelPresenter, MessageId messageId, ESpace eSpace, params string[] parameters)
            {
                throw new NotImplementedException();
            }

            public sealed override int? SelectOption<T>(IBaseTopLevelPresenter topLevelPresenter, T[] options, MessageId messageId, params string[] parameters)
            {
                throw new NotImplementedException();
            }

            #endregion

            #region File Dialog

            /// <summary>
            /// Dialog members throw; headless callers must supply paths themselves.
            /// </summary>
            public sealed override string? ShowOpenFileDialog(IBaseTopLevelPresenter topLevelPresenter, string title, LastUsedFolder lastUsedFolder, string? initialFilename, FileDialogFilter filters)
            {
                throw new NotImplementedException();
            }

            public sealed override string? ShowOpenFileDialog(IBaseTopLevelPresenter topLevelPresenter, string title, LastUsedFolder lastUsedFolder, string? initialFilename, IDictionary<string, string[]> filters)
            {
                throw new NotImplementedException();
            }

            public sealed override string[]? ShowOpenMultipleFileDialog(IBaseTopLevelPresenter topLevelPresenter, string title, LastUsedFolder lastUsedFolder, string? initialFilename, FileDialogFilter filters)
            {
                throw new NotImplementedException();
            }

            public sealed override string? ShowSaveFileDialog(IBaseTopLevelPresenter topLevelPresenter, string title, LastUsedFolder lastUsedFolder, string? initialFilename, FileDialogFilter filters)
            {
                throw new NotImplementedException();
            }

            public sealed override string? ShowSelectFolderDialog(IBaseTopLevelPresenter topLevelPresenter, string title, LastUsedFolder lastUsedFolder)
            {
                throw new NotImplementedException();
            }

            #endregion

            #region Slow Operations

            /// <summary>
            /// The slow-operation members throw. In Open(presenter, path) that exception is caught,
            /// and the error-message lookup then throws again from the catch.
            /// </summary>
            public sealed override ReturnType DoSlowOperation<ReturnType>(IBaseTopLevelPresenter topLevelPresenter, Func<ReturnType> operation)
            {
                throw new NotImplementedException();
            }

            public sealed override void DoSlowOperation(IBaseTopLevelPresenter topLevelPresenter, Action operation)
            {
                throw new NotImplementedException();
            }

            public sealed override void DoVerySlowOperation(IBaseTopLevelPresenter topLevelPresenter, string title, Action operation, VerySlowOperationId id)
            {
                throw new NotImplementedException();
            }

            public sealed override void DoVerySlowCancellableOperation(IBaseTopLevelPresenter topLevelPresenter, string title, Action<CancellationToken, Action<string>> cancellablePreOperation, VerySlowOperationId id, ExecutionBehavior behavior = null)
            {
                throw new NotImplementedException();
            }

            #endregion

            #region Download

            public sealed override Storage DownloadFromWeb(string url, string extensionOrFilename, string cacheName)
            {
                throw new NotImplementedException();
            }

            #endregion

            /// <summary>
            /// Clipboard members throw but are not sealed, so a subclass can supply a clipboard.
            /// </summary>
            public override void CopyToClipboard(byte[] omlData, string textData, string htmlData)
            {
                throw new NotImplementedException();
            }

            public override byte[] GetClipboardOmlData()
            {
                throw new NotImplementedException();
            }

            public override string GetClipboardTextData()
            {
                throw new NotImplementedException();
            }

            public override bool HasClipboardTextData()
            {
                throw new NotImplementedException();
            }

            public override byte[] PeekClipboardOmlData()
            {
                throw new NotImplementedException();
            }
            #region Submit Feedback

            /// <summary>
            /// These feedback entry points are silent no-ops, while the ones below throw.
            /// </summary>
            public sealed override void ShowUserSubmitFeedback(IBaseTopLevelPresenter topLevelPresenter) { }

            public sealed override void ShowReportIssueSubmitFeedback(IBaseTopLevelPresenter topLevelPresenter) { }

            public sealed override void ShowUserSubmitFeedbackWithCustomComment(IBaseTopLevelPresenter topLevelPresenter, string commentPrefix) { }

            public override void ShowUserSubmitFeedbackFromAddRemoveReferences(IBaseTopLevelPresenter topLevelPresenter)
            {
                throw new NotImplementedException();
            }

            public sealed override void ShowUserSubmitFeedbackFromMerge(IBaseTopLevelPresenter topLevelPresenter)
            {
                throw new NotImplementedException();
            }

            public sealed override void ShowPlatformServerErrorSubmitFeedback(ESpace espace, IEnumerable<BridaNia.RuntimeCommon.MessageDefinition> serverMessages, IBaseTopLevelPresenter topLevelPresenter)
            {
                throw new NotImplementedException();
            }

            /// <summary>
            /// Telemetry is discarded.
            /// </summary>
            public override void LogToTelemetry(string title, Dictionary<string, string> data = null) { }

            /// <summary>
            /// Always reports false and ignores assignments.
            /// </summary>
            public sealed override bool SubmittingFeedback { get => false; set { } }

            #endregion

            public sealed override bool ShowPickerFor(IBaseAggregatorPresenter aggregatorPresenter, AbstractObject obj, PropertyDescriptor prop, bool disableCommandComplete)
            {
                throw new NotImplementedException();
            }

            protected override MessageId OpenInBrowserErrorMessageId => throw new NotImplementedException();

            protected override MessageId OpenFileErrorMessageId => throw new NotImplementedException();

            public sealed override void ShowHelpTopic(IBaseTopLevelPresenter topLevelPresenter, int helpId, string source)
            {
                throw new NotImplementedException();
            }

            /// <summary>
            /// User state is not stored in this host: reads return null.
            /// </summary>
            public sealed override string? GetUserState(AbstractObject obj, string property)
            {
                return null;
            }
            public sealed override void SkipUserStateSaveIn(Action action)
            {

            }
            /// <summary>
            /// Writes are dropped, so a later GetUserState still returns null.
            /// </summary>
            public sealed override void SetUserState(AbstractObject obj, string property, string value)
            {

            }

            public override ShowMessageResult ShowBootstrapFromExcelMessage(IBaseTopLevelPresenter topLevelPresenter, MessageDefinition msg, string entityName, List<Triplet<string, Pair<string, bool>, string>> mapping)
            {
                throw new NotImplementedException();
            }

            /// <summary>
            /// With no aggregators, HasAggregatorFor is always false and GetDeveloperId throws.
            /// </summary>
            public override IBaseAggregatorPresenter? GetAggregator(ESpace eSpace)
            {
                return null;
            }

            public override global::ServiceStudio.ServerCommunications.IServerCommunicationsProvider? GetDefaultServerCommunicationProvider(IBaseAggregatorPresenter? aggregator)
            {
                return null;
            }

            public override global::ServiceStudio.ServerCommunications.IServerCommunicationsProvider? GetServerCommunicationsProvider(ESpace eSpace)
            {
                return null;
            }

            /// <summary>
            /// No editors exist in this host, so both enumerations are empty.
            /// </summary>
            public override IEnumerable<IBaseAggregatorPresenter> GetAllAggregators()
            {
                return Enumerable.Empty<IBaseAggregatorPresenter>();
            }

            public override IEnumerable<IBaseTopLevelPresenter> GetAllBaseTopLevelPresenters()
            {
                return Enumerable.Empty<IBaseTopLevelPresenter>();
            }
            [Obsolete("Use template from intelliwarp provider")]
            public override ESpace GetTemplatesESpace()
            {
                if (templatesESpace is null)
                {
                    templatesESpace = ESpace.LoadUnregisteredAndReadOnly(TemplatesESpacePath.Value, null, null, null);
                }

                DebugExtensions.MustBeTrue(templatesESpace.IsLoaded);
                return templatesESpace;
            }

            public override void ShowApplicationPublishErrorSubmitFeedback(string appName, BridaNia.ObjectKeys.ObjectKey appKey, string solutionName, string detail, IBaseTopLevelPresenter topLevelPresenter)
            {
                throw new NotImplementedException();
            }

            public override void ShowSolutionPublishErrorSubmitFeedback(string solutionName, string detail, IBaseTopLevelPresenter topLevelPresenter)
            {
                throw new NotImplementedException();
            }

            /// <summary>
            /// Throws on read.
            /// </summary>
            public override KnownAppInstallations KnownAppInstallations => throw new NotImplementedException();

            /// <summary>
            /// Returns a new random temporary path on each call and does not create it. Each
            /// shared-cache getter therefore creates and returns a different folder per call; two
            /// GetDecorationCacheDir calls give two folders.
            /// </summary>
            public override string GetResourcesDirectory(bool perUser = true) => Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

            /// <summary>
            /// Resolved once, relative to the application folder.
            /// </summary>
            private static readonly Lazy<string> TemplatesESpacePath = new(() => Path.Combine(ApplicationBasePath, "Templates.dat"));

        }

        #region Runtime.ExecutionProvider

        /// <summary>
        /// Implements IExecutionProvider over the runtime passed in rather than Instance. It asks
        /// that runtime's OnException, runs the fallback and then records telemetry about the
        /// handled error.
        /// </summary>
        public class ExecutionProvider : IExecutionProvider
        {
            public ExecutionProvider(Runtime runtime)
            {
                runtimeInstance = runtime;
            }

            /// <summary>
            /// Runs action. On an exception that OnException declines it rethrows; otherwise it
            /// runs onError if given, logs telemetryLabel when it is non-empty, and always logs an
            /// ErrorHandlingInfo event.
            /// </summary>
            [DebuggerNonUserCode]
            public void Execute(
                Action action,
                Action<Exception>? onError,
                string context,
                CrashExperience crashExperience,
                IExecutionContext executionContext,
                ExceptionType exceptionType = ExceptionType.Unspecific,
                string telemetryLabel = null,
                Dictionary<string, string> telemetryParameters = null,
                Func<Exception, bool> isExpectedError = null
            )
            {
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    // executionContext reaches OnException only when it is a PresenterContext; any
                    // other context becomes null.
                    if (!runtimeInstance.OnException(ex, exceptionType, executionContext as PresenterContext, crashExperience: crashExperience))
                    {
                        throw;
                    }

                    // An exception thrown by onError is captured, not rethrown, and goes into the
                    // telemetry event, so a failing fallback does not escape Execute.
                    Exception? onErrorException = null;
                    try
                    {
                        if (onError != null)
                        {
                            onError(ex);
                        }
                    }
                    catch (Exception onErrorEx)
                    {
                        onErrorException = onErrorEx;
                    }
                    finally
                    {
                        // The caller's own telemetry event is logged before the ErrorHandlingInfo
                        // event.
                        if (!telemetryLabel.IsNullOrEmpty())
                        {
                            runtimeInstance.LogToTelemetry(telemetryLabel, telemetryParameters);
                        }

                        AfterCrashTelemetryEvent(context, crashExperience, onError != null, ex, onErrorException);
                    }
                }
            }

            /// <summary>
            /// Same flow as the action overload, returning onError's value. The result is
            /// default(TResult) when onError is null or throws, and the finally block logs
            /// telemetry after that value is computed.
            /// </summary>
            [DebuggerNonUserCode]
            public TResult Execute<TResult>(
                Func<TResult> function,
                Func<Exception, TResult>? onError,
                string context,
                CrashExperience crashExperience,
                IExecutionContext executionContext,
                ExceptionType exceptionType = ExceptionType.Unspecific,
                string telemetryLabel = null,
                Dictionary<string, string> telemetryParameters = null,
                Func<Exception, bool> isExpectedError = null
            )
            {
                try
                {
                    return function();
                }
                catch (Exception ex)
                {
                    if (!runtimeInstance.OnException(ex, exceptionType, executionContext as PresenterContext, crashExperience: crashExperience))
                    {
                        throw;
                    }

                    Exception? onErrorException = null;
                    try
                    {
                        return onError is null ? default! : onError(ex);
                    }
                    catch (Exception onErrorEx)
                    {
                        onErrorException = onErrorEx;
                        return default!;
                    }
                    finally
                    {
                        if (!telemetryLabel.IsNullOrEmpty())
                        {
                            runtimeInstance.LogToTelemetry(telemetryLabel, telemetryParameters);
                        }

                        AfterCrashTelemetryEvent(context, crashExperience, onError != null, ex, onErrorException);
                    }
                }
            }

            /// <summary>
            /// Sends "ErrorHandlingInfo" with the context, the crash experience, whether a fallback
            /// was supplied and the original stack trace.
            /// </summary>
            private void AfterCrashTelemetryEvent(string context, CrashExperience crashExperience, bool onErrorProvided, Exception? originalException = null, Exception? onErrorException = null)
            {
                Dictionary<string, string> data = new() {
                    { "context", context },
                    { "crashExperience", crashExperience.ToString() },
                    { "fallbackProvided", onErrorProvided.ToString() },
                    { "originalStack", originalException.GetStackTrace() }
                };

                // The fallback's stack trace is added only when a fallback was supplied and threw.
                if (onErrorProvided && onErrorException != null)
                {
                    data.Add("fallbackErrorStack", onErrorException.GetStackTrace());
                }

                runtimeInstance.LogToTelemetry("ErrorHandlingInfo", data);
            }

            /// <summary>
            /// The runtime whose OnException and LogToTelemetry every call uses, fixed at
            /// construction.
            /// </summary>
            private readonly Runtime runtimeInstance;
        }

        #endregion
    }
}
#nullable restore
