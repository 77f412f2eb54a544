/*
 * Extends the runtime class in two ways: one part waits on a named pipe for a signal that an
 * update is pending and records it in user settings after a delay, the other lists tracked
 * presenters with their caches.
 */
using System;
using System.Collections.Generic;
using System.IO.Pipes;
using System.Threading.Tasks;
using BridaNia.Model.DependenciesProviders;
using ServiceStudio.Presenter.AddRemoveReferences;
using ServiceStudio.ServerCommunications.References;
using ServiceStudio.UserSettings;


namespace ServiceStudio.Presenter {
    public partial class RuntimeImplementation {

        public async Task WatchForUpdatesAsync() {
            if (IsUnsupportedVersion)
                return;

            // The major version sits inside the pipe name, so only a client using a name with the
            // same major version reaches this listener.
            var pipeName = $"{StringResources.LookupString(37453)}{ServiceStudio.Common.Versioning.Version.Major}{StringResources.LookupString(37470)}";
            try
            {
                using (var pipeServer = new NamedPipeServerStream(pipeName, PipeDirection.In, NamedPipeServerStream.MaxAllowedServerInstances))
                {
                    // Only one connection is served: after one byte is read the server is disposed
                    // and the method ends; any other byte, or -1 at end of stream, changes
                    // nothing.
                    await pipeServer.WaitForConnectionAsync();
                    if (pipeServer.ReadByte() == 1)
                    {
                        await Task.Delay(logRetentionPeriod);
                        Settings.Instance.PendingUpdates = true;
                    }
                }
            }
            catch (Exception e) {
                ((IExceptionLogger)BridaNia.Model.DependenciesProviders.Providers.Instance.GetGeneralLogger(null)).LogException(e, null, null);
            }
        }

        /// <summary>
        /// Returns objects that have not yet been closed.
        /// </summary>       
        public IEnumerable<(ITopLevelPresenter presenter, DecorationCache decCache, ReferenceCache refCache)> GetOpenPresenters() {
            // Entries are read lazily when the caller enumerates, and each reference cache is
            // reduced by GetMinimalReferenceCacheUsedInSession before it is returned.
            foreach (var presenter in referencesCaches.Keys) {
                if (referencesCaches.TryGetValue(presenter, out var tuple)) {
                    yield return ((ITopLevelPresenter)presenter, tuple.Item1, tuple.Item2.GetMinimalReferenceCacheUsedInSession());
                }
            }
        }
    }
}
