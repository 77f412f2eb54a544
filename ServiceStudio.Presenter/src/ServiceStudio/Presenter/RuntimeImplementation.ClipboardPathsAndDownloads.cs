/*
 * Implements the runtime's host-facing services: file dialog filter lists, clipboard access,
 * property pickers, per-object user state, launching external processes, finding aggregators and
 * their server providers, the cached templates eSpace, and web downloads. Clipboard calls go to
 * the view's clipboard manager, and user state is kept in the user settings under a key built from
 * the owner eSpace, the object and the property. The isInitialized flag is shared state: while it
 * is true, SetUserState stores nothing, which is how SkipUserStateSaveIn works. A download runs
 * synchronously on the calling thread: DownloadFromWeb checks the local cache, then
 * DownloadFileInternal fetches the file and CopyStreamWithProgress reports progress as it copies,
 * and the outcome is reported through the onComplete or onError callbacks.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Net.Security;
using System.Diagnostics;
using System.Threading;
using System.Timers;
using BridaNia.Communication.Rest;
using BridaNia.Internal.Db;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.BuiltInBehaviors;
using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.CopyPaste;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter.Commands;
using ServiceStudio.ServerCommunications;
using ServiceStudio.ServerCommunications.API;
using ServiceStudio.Telemetry;
using ServiceStudio.UserSettings;
using ServiceStudio.View;
using ServiceStudio.AI;
using Xml = System.Xml;
using BridaNia.Communication.Identity.Login;
using HttpClient = System.Net.Http.HttpClient;

namespace ServiceStudio.Presenter
{
    public partial class RuntimeImplementation : global::ServiceStudio.Runtime
    {
        /// <summary>
        /// Maps a dialog filter kind to the description and extension patterns shown in a file
        /// dialog. Each case yields exactly one pair, except NewFeedbackPackage, which uses
        /// whatever BuildFileDialogFilters returns for the new file name. An unknown kind throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private static Pair<string, string[]>[] GetFileDialogFilters(FileDialogFilter filter, string newFilename)
        {
            switch (filter)
            {
                case FileDialogFilter.EspacesOnly:
                    return new Pair<string, string[]>[] { Pair.Create(Constants.After11EspaceFilterDescriptor, new string[] { Constants.EspaceFilter }) };
                case FileDialogFilter.OnlineResourcesOnly:
                    return new Pair<string, string[]>[] { Pair.Create(Constants.OnlineResourcesFilterDescriptor, new string[] { Constants.FlowDiagramFilter }) };
                case FileDialogFilter.EspacesAndOnlineResources:
                    return new Pair<string, string[]>[] { Pair.Create(Constants.EsxFilterDescriptor, new string[] { Constants.EspaceFilter, Constants.FlowDiagramFilter }) };
                case FileDialogFilter.AISkillsOnly:
                    return new Pair<string, string[]>[] { Pair.Create(Constants.AISkillsFilterDescriptor, new string[] { Constants.AIDescriptorFilter }) };
                case FileDialogFilter.EspaceOrAISkillDescriptor:
                    return new Pair<string, string[]>[] { Pair.Create(Constants.EsxOrAIDescriptorFilterDescriptor, new string[] { StringResources.LookupString(39045), StringResources.LookupString(39071), StringResources.LookupString(39057), StringResources.LookupString(39083) }) };
                case FileDialogFilter.OsaiComponentOnly:
                    return new Pair<string, string[]>[] { Pair.Create(Constants.OsaiComponentDescriptorFilterDescriptor, new string[] { StringResources.LookupString(39099), StringResources.LookupString(39101), StringResources.LookupString(39057), StringResources.LookupString(39083) }) };
                case FileDialogFilter.FullEspaceOnly:
                    return new Pair<string, string[]>[] { Pair.Create(Constants.EspaceFilterDescriptor, new string[] { StringResources.LookupString(39111) }) };
                case FileDialogFilter.InstalledExtensions:
                    return new Pair<string, string[]>[] { Pair.Create(Constants.InstalledExtensionsFilterDescriptor, new string[] { Constants.NetExtensionFilter }) };
                case FileDialogFilter.RevisionOnly:
                    return new Pair<string, string[]>[] { Pair.Create(Constants.RevisionFilterDescriptor, new string[] { Constants.RevisionFilter }) };
                case FileDialogFilter.EnterpriseElementOnly:
                    return new Pair<string, string[]>[] { Pair.Create(Constants.EnterpriseElementFilterDescriptor, new string[] { Constants.EnterpriseElementFilter }) };
                case FileDialogFilter.GetFeedbackPackage:
                    return new Pair<string, string[]>[] { Pair.Create(Constants.FeedbackPackageFilterDescriptor, new string[] { Constants.FeedbackPackageFilter }) };
                case FileDialogFilter.NewFeedbackPackage:
                    // A null result from BuildFileDialogFilters falls back to a single fixed
                    // description and pattern pair.
                    return BuildFileDialogFilters(newFilename) ?? new Pair<string, string[]>[] { Pair.Create(StringResources.LookupString(39162), new string[] { StringResources.LookupString(39152) }) };
                case FileDialogFilter.HubFile:
                    // Handled extensions have their leading dots removed, so ".abc" becomes "abc",
                    // because the dialog takes bare patterns.
                    string[] filters = TextResourcesHandler.AllHandledExtensions.Select(e => e.TrimStart('.')).ToArray();
                    return new Pair<string, string[]>[] { Pair.Create("Hub Extensions", filters) };
                case FileDialogFilter.TemplateFile:
                    return new Pair<string, string[]>[] { Pair.Create(Constants.TemplateFeedbackFilterDescriptor, new string[] { StringResources.LookupString(39755), StringResources.LookupString(39757) }) };
                case FileDialogFilter.JsonFilesOnly:
                    return new[] { Pair.Create(Constants.JsonFilesFilterDescriptor, new[] { Constants.JsonFilesFilter }) };
                default:
                    throw new ArgumentOutOfRangeException(nameof(filter));
            }
        }

        /// <summary>
        /// Turns a description-to-patterns dictionary into dialog pairs. A null dictionary is
        /// treated as empty, so the dialog never ends up with no filter at all.
        /// </summary>
        private static Pair<string, string[]>[] BuildFilterPairs(IDictionary<string, string[]> dialogFilters, bool includeAllFilter)
        {
            IEnumerable<Pair<string, string[]>> dictionaryResult = dialogFilters?.Select(kvp => Pair.Create(kvp.Key, kvp.Value)) ?? Enumerable.Empty<Pair<string, string[]>>();
            // The catch-all filter is appended when nothing else exists or when it is asked for.
            // With {"X": ["a"]} and includeAllFilter false the result is one pair; with null input
            // it is only the catch-all pair.
            if (dictionaryResult.IsEmpty() || includeAllFilter)
                dictionaryResult = dictionaryResult.Concat(new Pair<string, string[]>[] { Pair.Create(Constants.AllFilterDescriptor, new string[] { Constants.AllFilter }) });
            return dictionaryResult.ToArray();
        }

        /// <summary>
        /// All clipboard members below delegate to the view's clipboard manager, so the presenter
        /// never touches the platform clipboard itself.
        /// </summary>
        public override void CopyToClipboard(byte[] omlData, string textData, string htmlData)
        {
            ViewImplementationProvider.Instance.ClipboardManager.CopyToClipboard(omlData, textData, htmlData);
        }

        public override byte[] GetClipboardOmlData()
        {
            return ViewImplementationProvider.Instance.ClipboardManager.GetClipboardOmlData();
        }

        public override string GetClipboardTextData()
        {
            return ViewImplementationProvider.Instance.ClipboardManager.GetClipboardTextData();
        }

        public override bool HasClipboardTextData()
        {
            return ViewImplementationProvider.Instance.ClipboardManager.HasClipboardTextData();
        }

        public override byte[] PeekClipboardOmlData()
        {
            return ViewImplementationProvider.Instance.ClipboardManager.PeekClipboardOmlData();
        }

        public override ClipboardImplementation ClipboardImplementation => ViewImplementationProvider.Instance.ClipboardImplementation;

        /// <summary>
        /// Opens the property's standalone modal editor for obj and returns whether the edit was
        /// applied. It asserts that an editor is registered and that it is StandaloneModal.
        /// </summary>
        public override bool ShowPickerFor(IBaseAggregatorPresenter aggregatorPresenter, AbstractObject obj, PropertyDescriptor prop, bool disableCommandComplete)
        {
            IPropertyMergeEditor mergeHandler = EditorRegistry.FindElement(obj, prop, default(MergeContext)).AndCheckNotNull();
            mergeHandler.EditorType.MustBeEqualTo(EditorType.StandaloneModal);

            // When command completion is disabled, the merge runs inside DelayGlobalRefreshesIn on
            // the top-level presenter, so global refreshes are held back while the editor applies
            // its change.
            if (disableCommandComplete)
            {
                bool done = false;
                var concreteTopLevelPresenter = aggregatorPresenter.Concrete();

                ((ITopLevelPresenter)concreteTopLevelPresenter).DelayGlobalRefreshesIn(() =>
                {
                    done = Merge();
                });

                // done stays false unless the delegate has run before DelayGlobalRefreshesIn
                // returns.
                return done;
            }
            else
            {
                return Merge();
            }

            bool Merge()
            {
                // The modal editor of the property is shown over the aggregator, as the properties
                // pane shows modal editors; it reports whether the edit was applied.
                return mergeHandler.ApplyMerge(aggregatorPresenter.Concrete() as AbstractPresenter, default(MergeContext), obj, prop, null);
            }
        }

        protected override MessageId OpenInBrowserErrorMessageId => PresenterMessageId.OpenInBrowserError;

        protected override MessageId OpenFileErrorMessageId => PresenterMessageId.OpenFileError;

        /// <summary>
        /// Returns the stored user state for a property of an object, or null when there is none.
        /// </summary>
        public override string GetUserState(AbstractObject obj, string property)
        {
            // Unregistered eSpaces have no stable key to store state under, so they never have
            // user state.
            if (obj.OwnerESpace.IsUnregisteredESpace())
                return null;

            // Test values only keep state when they belong to something testable: for a parameter,
            // its parent is checked, and for a TestAttributeValue, its grandparent.
            if ((obj is IInputParameterWithTestValue && !(obj.GetParent() is ITestableObject)) || (obj is TestAttributeValue && !(obj.GetParent().GetParent() is ITestableObject)))
                return null;

            ObjectKey ownerKey = obj.OwnerESpace.Key;
            ObjectKey objKey = obj.Key;
            // in the event of duplicate keys fail to retrieve user state
            UserSettings.Settings.Instance.UserState.TryGetValue(Triplet.Create<Guid, string, string>(ownerKey.AsGuid, objKey.ToString(), property), out string userState);
            return userState;
        }

        /// <summary>
        /// Stores a property's user state under the same triplet key that GetUserState reads.
        /// Nothing is stored while isInitialized is true, and SkipUserStateSaveIn sets it for that
        /// reason.
        /// </summary>
        public override void SetUserState(AbstractObject obj, string property, string value)
        {
            if (this.isInitialized)
                return;

            if (obj.OwnerESpace.IsUnregisteredESpace())
                return;

            // For test values outside a testable owner, the only value accepted is an empty one,
            // and nothing is stored.
            if ((obj is IInputParameterWithTestValue && !(obj.GetParent() is ITestableObject)) || (obj is TestAttributeValue && !(obj.GetParent().GetParent() is ITestableObject)))
            {
                value.MustBeEmpty();
                return;
            }
            ObjectKey ownerKey = obj.OwnerESpace.Key;
            ObjectKey objKey = obj.Key;
            UserSettings.Settings.Instance.UserState.Set(Triplet.Create<Guid, string, string>(ownerKey.AsGuid, objKey.ToString(), property), value);
        }

        public override void ShowHelpTopic(IBaseTopLevelPresenter topLevelPresenter, int helpId, string source)
        {
            HelpCommands.ShowHelpTopic(topLevelPresenter.Concrete(), helpId, source);
        }

        /// <summary>
        /// Wraps the action into a function that returns true so it can reuse the overload that
        /// takes a function.
        /// </summary>
        [DebuggerNonUserCode]
        public override void DoSlowOperation(IBaseTopLevelPresenter topLevelPresenter, Action operation)
        {
            DoSlowOperation(topLevelPresenter, () =>
            {
                operation();
                return true;
            });
        }

        /// <summary>
        /// Runs the action with user state saving turned off. The old flag value is restored in
        /// finally, so nested calls keep the outer setting and an exception does not leave saving
        /// disabled.
        /// </summary>
        public override void SkipUserStateSaveIn(Action action)
        {
            bool oldValue = isInitialized;
            isInitialized = true;
            try
            {
                action();
            }
            finally
            {
                isInitialized = oldValue;
            }
        }

        /// <summary>
        /// Starts another copy of the program. The executable path is the base path joined with the
        /// app domain's friendly name, with the binary file extension replaced by the executable
        /// one. In debug mode an extra switch is appended to the arguments.
        /// </summary>
        public static void OpenAnotherSSInstance(string commandLineArgs)
        {
            if (Instance.DebugMode)
                commandLineArgs += " /nowin010";
            Process.Start(Path.Combine(ApplicationBasePath, AppDomain.CurrentDomain.FriendlyName).Replace(Constants.WindowsBinaryFilesExtension, Constants.WindowsExecutableFilesExtension), commandLineArgs);
        }

        /// <summary>
        /// Launches Integration Studio with the caller's arguments plus the host and user. It
        /// asserts that the installation reports a non-empty binary path.
        /// </summary>
        public override void StartIntegrationStudio(IExtendedLoginInfo loginInfo, string args)
        {
            string pathToIntegrationStudioBinary = BridaNiaInstallation.GetIntegrationStudioPath();

            {
                string? path = pathToIntegrationStudioBinary;
                StringUtils.IsEmpty(path).MustBeFalse();
            }

            try
            {
                // For host "h" and user "u" this appends " /host h/Users/u".
                args +=
                    " /host " + loginInfo.HostInfo.HostName + "/Users/" + loginInfo.UserName;

                using (Process p = new Process()
                {
                    StartInfo = new ProcessStartInfo(pathToIntegrationStudioBinary, args)
                })
                {
                    p.Start();
                }
            }
            catch (Exception)
            {
                // Eat IS exceptions, let it handle it by itself.
            }
        }

        /// <summary>
        /// True when the path names either an existing file or an existing directory.
        /// </summary>
        private static bool PathExists(string osaiComponentPath)
        {
            return File.Exists(osaiComponentPath) || Directory.Exists(osaiComponentPath);
        }

        /// <summary>
        /// integrationStudioPath is only used to decide whether to launch. The launch itself goes
        /// through StartIntegrationStudio, which looks up its own binary path.
        /// </summary>
        public override void OpenExtension(IBaseTopLevelPresenter presenter, IExtendedLoginInfo loginInfo, string args, string integrationStudioPath)
        {
            if (StringUtils.IsEmpty(integrationStudioPath) || !PathExists(integrationStudioPath))
                global::ServiceStudio.Runtime.Instance.ShowMessage(presenter, PresenterMessageId.PleaseUseIntegrationStudio);
            else
                global::ServiceStudio.Runtime.Instance.StartIntegrationStudio(loginInfo, args);
        }

        /// <summary>
        /// Resolves the aggregator for an eSpace in this order: the global mock, then a mock bound
        /// to this eSpace, then the real aggregator whose active eSpace matches. SingleOrDefault
        /// returns null when none matches and throws when more than one matches.
        /// </summary>
        public override IBaseAggregatorPresenter GetAggregator(ESpace eSpace)
        {
            if (MockAggregatorPresenter.Instance != null)
                return MockAggregatorPresenter.Instance;
            MockAggregatorPresenter mockAggregatorPresenter = MockAggregatorPresenter.GetInstanceForESpace(eSpace);
            if (mockAggregatorPresenter != null)
                return mockAggregatorPresenter;
            return (Aggregators.SingleOrDefault(a => (((IAggregatorPresenter)a).ActiveESpace == eSpace)));
        }

        /// <summary>
        /// Returns the server provider of the window's selected top-level presenter. It returns
        /// null when there is no window or no presenter is selected.
        /// </summary>
        public override IServerCommunicationsProvider GetDefaultServerCommunicationProvider(IBaseAggregatorPresenter aggregator)
        {
            var aggregatorWindow = GetAggregatorWindow(aggregator as IAggregatorPresenter);

            return aggregatorWindow is not null
                ? aggregatorWindow.SelectedTopLevelPresenter?.ServerCommunicationsProvider
                : (null);
        }

        /// <summary>
        /// Uses the same lookup order as GetAggregator, but returns the provider of the match, or
        /// null when no real aggregator matches.
        /// </summary>
        public override IServerCommunicationsProvider GetServerCommunicationsProvider(ESpace eSpace)
        {
            MockAggregatorPresenter mockAggregatorPresenter = MockAggregatorPresenter.Instance;
            if (mockAggregatorPresenter != null)
                return MockAggregatorPresenter.Instance.ServerCommunicationsProvider;
            MockAggregatorPresenter mockAggregatorPresenter1 = MockAggregatorPresenter.GetInstanceForESpace(eSpace);
            if (mockAggregatorPresenter1 != null)
                return mockAggregatorPresenter1.ServerCommunicationsProvider;
            // The matching aggregator is used as a top-level presenter to reach its provider.
            ITopLevelPresenter tlp = (ITopLevelPresenter)(Aggregators.SingleOrDefault(a => (((IAggregatorPresenter)a).ActiveESpace == eSpace)));
            if (tlp == null)
                return null;
            return tlp.ServerCommunicationsProvider;
        }

        public override IEnumerable<IBaseAggregatorPresenter> GetAllAggregators()
        {
            return Aggregators.Cast<IBaseAggregatorPresenter>();
        }

        /// <summary>
        /// The file name is prefixed with a resource string and then joined to the application base
        /// path.
        /// </summary>
        private static string GetPathInBaseDirectory(string filename)
        {
            return Path.Combine(ApplicationBasePath, StringResources.LookupString(39847) + filename);
        }

        private static string CombineWithBaseDirectory(string relativePath)
        {
            return Path.Combine(ApplicationBasePath, relativePath);
        }

        public override string StyleGuideESpacePath => DefaultExportPath;

        public override string ServicesTemplateEspacePath => DefaultImportPath;

        /// <summary>
        /// Loads the templates eSpace once, read-only and unregistered, from DefaultCachePath, and
        /// keeps it in the static currentESpace for later calls.
        /// </summary>
        [Obsolete("Use template from intelliwarp provider")]
        public override ESpace GetTemplatesESpace()
        {
            if (currentESpace == null)
                currentESpace = ESpace.LoadUnregisteredAndReadOnly(DefaultCachePath);

            currentESpace.IsLoaded.MustBeTrue();
            return currentESpace;
        }

        /// <summary>
        /// Closes the cached templates eSpace, if there is one. The assertion afterwards requires
        /// that closing has cleared currentESpace.
        /// </summary>
        public static void CleanupContentESpaces()
        {
            if (currentESpace != null)
                currentESpace.Close();

            currentESpace.MustNotBeSet();
        }

        public static void OnAfterSave(ESpace eSpace)
        {
            // After save of the templates ESpace reload it in order to open it extended
            if (eSpace.Key == Constants.TemplatesESpaceKey && eSpace.LastSavePath == DefaultCachePath && currentESpace != null)
                currentESpace.Close();
        }

        /// <summary>
        /// Clears the cached templates eSpace only when the given eSpace is that same unregistered
        /// instance, so the next GetTemplatesESpace call loads it again.
        /// </summary>
        private void ForgetTemplatesESpace(ESpace eSpace)
        {
            if (eSpace.IsUnregisteredESpace() && eSpace == currentESpace)
                currentESpace = null;
        }

        /// <summary>
        /// Synchronous form of the static download. The callbacks run before the static method
        /// returns, so the captured storage or exception is already set. Any error is rethrown to
        /// the caller.
        /// </summary>
        public override Storage DownloadFromWeb(string url, string extensionOrFilename, string cacheName)
        {
            Storage storage = null;
            Exception exception = null;

            DownloadFromWeb(url, extensionOrFilename, cacheName, null, s => { storage = s; }, e => { exception = e; });

            if (exception is not null)
                throw exception;

            return storage;
        }

        /// <summary>
        /// Downloads url into new temporary storage and reports the result through exactly one of
        /// onComplete or onError. Every failure, including a bad URL, is passed to onError instead
        /// of being thrown.
        /// </summary>
        public static void DownloadFromWeb(string url, string extensionOrFilename, string cacheName, Action<double> onProgressChanged, Action<Storage> onComplete, Action<Exception> onError, CancellationToken token = default)
        {
            try
            {

                // A value that contains a directory separator is treated as a full file name;
                // anything else is treated as an extension for a generated name.
                var storage = extensionOrFilename.Contains(Path.DirectorySeparatorChar) ?
                    Storage.NewStorageWithFilename(extensionOrFilename) : Storage.NewStorageWithExtension(extensionOrFilename);

                FileInfo cacheFile = null;

                // The cache is only used when a cache name is given and unit tests are not
                // running. On a cache hit the file is copied into storage and no request is made.
                if (StringUtils.IsNotEmpty(cacheName) && !global::ServiceStudio.Runtime.Instance.RunningUnitTests)
                {
                    cacheFile = new FileInfo(Path.Combine(
                        GetOnlineResourcesCacheDir(),
                        cacheName));

                    if (cacheFile.Exists)
                    {
                        File.Copy(cacheFile.FullName, storage.Path);
                        onComplete(storage);
                        return;
                    }
                }

                // If anything fails after the storage exists, it is disposed before the error
                // reaches onError. This includes an exception thrown by onComplete inside the
                // download.
                try
                {
                    if (!Uri.IsWellFormedUriString(url, UriKind.Absolute))
                    {
                        throw new UriFormatException(PresenterMessageId.DownloadUriFormatError.ToString());
                    }

                    DownloadFileInternal(url, onProgressChanged, onComplete, onError, storage, cacheFile, token);
                }
                catch
                {
                    storage.Dispose();
                    throw;
                }
            }
            catch (Exception e)
            {
                onError(e);
            }
        }

        /// <summary>
        /// Fetches the URL, blocking on the async HTTP calls, and streams the body to storage.Path.
        /// The certificate callback accepts a server certificate only when there are no policy
        /// errors. A non-success status throws from EnsureSuccessStatusCode.
        /// </summary>
        private static void DownloadFileInternal(string url, Action<double> onProgressChanged, Action<Storage> onComplete, Action<Exception> onError, Storage storage, FileInfo cacheFile, CancellationToken token)
        {
            var handler = new HttpClientHandler
            {
                ServerCertificateCustomValidationCallback = (_, _, _, sslPolicyErrors) => sslPolicyErrors == SslPolicyErrors.None
            };

            using var httpClient = new HttpClient(handler);
            // ResponseHeadersRead returns once the headers arrive, so the body is streamed instead
            // of buffered and ContentLength can be read before the copy starts.
            var response = httpClient.GetAsync(url, HttpCompletionOption.ResponseHeadersRead, token).GetAwaiter().GetResult();

            {
                var ensureSuccessStatus = response.EnsureSuccessStatusCode();
            }

            var fileContentLength = response.Content.Headers.ContentLength;

            using (var fileStream = new FileStream(storage.Path, FileMode.Create, FileAccess.Write, FileShare.None))
            using (var responseStream = response.Content.ReadAsStreamAsync().GetAwaiter().GetResult())
            {
                // Progress can only be reported as a fraction when a callback exists and the
                // server sent a length; otherwise the body is copied plainly.
                if (onProgressChanged != null && fileContentLength.HasValue)
                {
                    CopyStreamWithProgress(responseStream, fileStream, fileContentLength.Value, onProgressChanged, token);
                }
                else
                {
                    responseStream.CopyTo(fileStream);
                }
            }

            // Success requires a known length greater than zero. A missing or zero length is
            // reported as FileNotFoundException, even after the body has been written.
            if (fileContentLength.HasValue && fileContentLength > 0)
            {
                // A fresh download is copied into the cache so the next call with the same cache
                // name can skip the network.
                if (cacheFile != null)
                {
                    File.Copy(
                        storage.Path,
                        cacheFile.FullName);

                    FileSystemAccessControl.SetFilePermissionsToEveryone(storage.Path);
                }

                onComplete(storage);
            }
            else
            {
                onError(new FileNotFoundException("Server has no file to download at " + url));
            }
        }

        /// <summary>
        /// Copies the stream in 81920-byte chunks and reports the fraction of bytes copied so far
        /// after each chunk. For a 163840-byte file, the first chunk reports 0.5 and the second
        /// reports 1.0. The token is only observed by the writes.
        /// </summary>
        private static void CopyStreamWithProgress(Stream source, Stream destination, Int64 totalBytes, Action<double> onProgressChanged, CancellationToken token)
        {
            var buffer = new byte[81920];
            int bytesRead;
            Int64 totalBytesRead = 0;

            while ((bytesRead = source.Read(buffer, 0, buffer.Length)) > 0)
            {
                destination.WriteAsync(buffer, 0, bytesRead, token).GetAwaiter().GetResult();
                totalBytesRead += bytesRead;

                onProgressChanged(totalBytesRead / (double)totalBytes);
            }
        }
    }
}
