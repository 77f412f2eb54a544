/*
 * Installs applications on the connected server from a package binary or a key, and keeps a queue
 * of the installs it has started. InstallFromPackage reads the package manifest and runs a slow
 * module check. Depending on the result it asks the user, shows an error, or calls
 * InstallApplication2. InstallApplication2 refuses an application that is already queued or
 * installing, finds or creates its list entry, records telemetry, and enqueues the entry. It then
 * starts the install on a background task tied to a cancellation source that Dispose cancels.
 * RunAfterLogin makes sure the user is logged in before a sample install runs on the task runner.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BridaNia.Communication.Identity.Exceptions;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model.PackageManager.Solutions;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.CrashAPI;
using ServiceStudio.Common.TaskRunner;
using ServiceStudio.Model;
using ServiceStudio.Presenter.Forge;
using ServiceStudio.ServerCommunications;
using ServiceStudio.ServerCommunications.API;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.UserSettings;
using ServiceStudio.View;

namespace ServiceStudio.Presenter
{
    internal partial class ServerPagePresenter : IServerPagePresenter, ITelemetryInteractionProvider
    {
        /// <summary>
        /// The application key and local time of the last install started, to flag a repeated
        /// install of the same application.
        /// </summary>
        private string lastInstalledAppKey;
        private DateTime lastInstallTime;

        internal partial class ApplicationInstaller : IDisposable
        {
            /// <summary>
            /// The cast requires the presenter's communications provider to be a
            /// CommunicationsProvider, because the Forge sample provider is built on its
            /// RestService; any other implementation makes the cast throw InvalidCastException.
            /// </summary>
            public ApplicationInstaller(ServerPagePresenter presenter)
            {
                this.presenter = presenter;
                this.sampleAppsProvider = new ForgeSampleAppsProvider(((CommunicationsProvider)presenter.communicationsProvider).RestService);
            }

            /// <summary>
            /// Does nothing for applications that are not read-only. For read-only ones it may show
            /// a one-time prompt, then always sets HasAlreadyInstalledReadonlyApplication. Because
            /// of that flag, later read-only installs skip the prompt.
            /// </summary>
            private static void PromptForReadonlyAccess(IBaseTopLevelPresenter topLevelPresenter, ApplicationOrModuleListEntry entry, bool isUpgrade)
            {
                if (!SegmentationHelper.IsReadOnlyApplication(entry.Key, default(SegmentationKind?)))
                {
                    return;
                }
                // The prompt appears only if all applications are not yet shown, no read-only
                // application was installed before, and the settings do not allow this key's
                // protected modules.
                if (!Settings.Instance.ShowAllApplications && !Settings.Instance.HasAlreadyInstalledReadonlyApplication && !Settings.Instance.AllowProtectedESpacesAndExtensions(entry.Key))
                {
                    string prefix;
                    string suffix;
                    // isUpgrade only chooses which pair of resource strings wraps the application
                    // name in the message.
                    if (isUpgrade)
                    {
                        prefix = StringResources.LookupString(93780);
                        suffix = StringResources.LookupString(93820);
                    }
                    else
                    {
                        prefix = StringResources.LookupString(93834);
                        suffix = StringResources.LookupString(93848);
                    }
                    // Only a Yes answer changes a setting. Any other answer leaves
                    // ShowAllApplications as it was, but the flag below is still set.
                    if (ServiceStudio.Runtime.Instance.ShowMessage(topLevelPresenter, PresenterMessageId.ShowSupportedApplications, new string[]
                    {
                        prefix,
                        entry.Name,
                        suffix
                    }) == ShowMessageResult.Yes)
                    {
                        Settings.Instance.ShowAllApplications = true;
                    }
                }
                Settings.Instance.HasAlreadyInstalledReadonlyApplication = true;
            }

            /// <summary>
            /// Cancels the shared source handed to every installation task started by
            /// InstallApplication2, so those running tasks see cancellation.
            /// </summary>
            public void Dispose()
            {
                this.cancellationSource.Cancel();
            }

            /// <summary>
            /// Locks the queue so the check does not overlap an enqueue or the rotation in
            /// RemovePendingInstall.
            /// </summary>
            public bool HasPendingInstalls()
            {
                lock (this.pendingInstalls)
                {
                    return !this.pendingInstalls.IsEmpty<ApplicationOrModuleListEntry>();
                }
            }

            public IEnumerable<ApplicationOrModuleListEntry> GetPendingInstalls()
            {
                lock (this.pendingInstalls)
                {
                    // Returns an array copy made under the lock, so callers can enumerate it
                    // without holding the lock while the queue changes.
                    return this.pendingInstalls.ToArray();
                }
            }

            /// <summary>
            /// Returns true only when an installation was actually started. Every message or
            /// refusal path returns false.
            /// </summary>
            public bool InstallFromPackage(byte[] package, ApplicationInstallationSource installationSource, bool askForConfirmation = true)
            {
                InstallPlan kvp = new InstallPlan();
                kvp.Installer = this;
                OSP_Schema3 solutionPack = SolutionUtils.GetSolutionPackFromManifest(SolutionUtils.GetManifestFromFile(package));
                // A package whose manifest is not an application pack is rejected with the
                // malformed-package message before anything else is read.
                if (!solutionPack.IsApplicationPack)
                {
                    ServiceStudio.Runtime.Instance.ShowMessage(this.presenter, PresenterMessageId.MalformedOAP, Array.Empty<string>());
                    return false;
                }
                // Only the first solution, and below only its first application, is considered;
                // any others in the pack are ignored.
                Solution_Schema3 solution = solutionPack.Solutions.First<Solution_Schema3>();
                List<Application_Schema3> applications = solutionPack.Solutions.First<Solution_Schema3>().Applications;
                if (applications.IsEmpty<Application_Schema3>())
                {
                    ServiceStudio.Runtime.Instance.ShowMessage(this.presenter, PresenterMessageId.EmptyOAP, new string[]
                    {
                        solution.Name
                    });
                    return false;
                }
                kvp.Application = applications.First<Application_Schema3>();
                kvp.ModuleNames = null;
                kvp.ModulesToAdd = null;
                kvp.ModulesToRemove = null;
                // The three lists are cleared first and then filled by PrepareModuleChanges. It
                // runs inside the slow-operation wrapper, so the user sees progress while the
                // server is queried.
                ServiceStudio.Runtime.Instance.DoVerySlowOperation(this.presenter, StringResources.LookupString(93840), new Action(kvp.PrepareModuleChanges), VerySlowOperationId.PublishingAFullStack);
                // With nothing to report, the user is only asked to confirm the install. The
                // outcomes below are checked in a fixed order, so a non-empty ModuleNames decides
                // the result even if the other two lists also have entries.
                if (kvp.ModuleNames.IsEmpty<string>() && kvp.ModulesToAdd.IsEmpty<string>() && kvp.ModulesToRemove.IsEmpty<string>())
                {
                    // The prompt is skipped under unit tests or when askForConfirmation is false.
                    // The install goes ahead unless the answer is exactly No.
                    if (!(!ServiceStudio.Runtime.Instance.RunningUnitTests && askForConfirmation) || ServiceStudio.Runtime.Instance.ShowMessage(this.presenter, PresenterMessageId.ServerPage_InstallApplication, new string[]
                    {
                        kvp.Application.Name,
                        this.presenter.serverPageView.Caption
                    }) != ShowMessageResult.No)
                    {
                        this.presenter.GetServerListPresenter().ScrollToHome();
                        return this.InstallApplication2(ObjectKey.Parse(kvp.Application.Key), kvp.Application.Name, kvp.Application.Icon, new PackageStructure
                        {
                            Binary = package
                        }, installationSource, null, null, null);
                    }
                    return false;
                }
                // ModuleNames is reported through the missing-dependencies message, but the user
                // may still choose to install; only No stops it.
                if (!kvp.ModuleNames.IsEmpty<string>())
                {
                    string mssNames = string.Empty;
                    foreach (string ddn in kvp.ModuleNames)
                    {
                        // Each name becomes " - name|"; for example, A and B give " - A| - B|",
                        // which is passed as one message argument.
                        mssNames = mssNames + " - " + ddn + "|";
                    }
                    if (ServiceStudio.Runtime.Instance.ShowMessage(this.presenter, PresenterMessageId.ServerPage_MissingDependencies, new string[]
                    {
                        kvp.Application.Name, mssNames
                    }) != ShowMessageResult.No)
                    {
                        this.presenter.GetServerListPresenter().ScrollToHome();
                        return this.InstallApplication2(ObjectKey.Parse(kvp.Application.Key), kvp.Application.Name, kvp.Application.Icon, new PackageStructure
                        {
                            Binary = package
                        }, installationSource, null, null, null);
                    }
                    return false;
                }
                // Entries in ModulesToAdd or ModulesToRemove block the install entirely: the
                // repeated-names or repeated-keys message is shown and false is returned, with no
                // option to continue.
                if (!kvp.ModulesToAdd.IsEmpty<string>())
                {
                    string rnNames = string.Empty;
                    foreach (string ddn2 in kvp.ModulesToAdd)
                    {
                        rnNames = rnNames + " - " + ddn2 + "|";
                    }
                    ServiceStudio.Runtime.Instance.ShowMessage(this.presenter, PresenterMessageId.ServerPage_RepeatedNames, new string[]
                    {
                        rnNames
                    });
                    return false;
                }
                if (!kvp.ModulesToRemove.IsEmpty<string>())
                {
                    string rkNames = string.Empty;
                    foreach (string ddn3 in kvp.ModulesToRemove)
                    {
                        rkNames = rkNames + " - " + ddn3 + "|";
                    }
                    ServiceStudio.Runtime.Instance.ShowMessage(this.presenter, PresenterMessageId.ServerPage_RepeatedKeys, new string[]
                    {
                        rkNames
                    });
                    return false;
                }
                this.presenter.GetServerListPresenter().ScrollToHome();
                return this.InstallApplication2(ObjectKey.Parse(kvp.Application.Key), kvp.Application.Name, kvp.Application.Icon, new PackageStructure
                {
                    Binary = package
                }, installationSource, null, null, null);
            }

            /// <summary>
            /// Starts an install and returns at once. It returns true when the background task has
            /// been scheduled, and false when the application is already queued, already
            /// installing, or the server could not be reached.
            /// </summary>
            public bool InstallApplication2(ObjectKey appKey, string appName, byte[] icon, PackageStructure packageStructure, ApplicationInstallationSource installationSource, ObjectKey moduleKey = null, string sampleName = null, Action<ApplicationInfo> onAppInfoReceived = null)
            {
                InstallRequest request = new InstallRequest();
                request.appKey = appKey;
                request.package = packageStructure;
                request.installer = this;
                request.appKeyText = appName;
                request.sampleName = sampleName;
                request.moduleKey = moduleKey;
                request.installSource = installationSource;
                request.onAppInfoReceived = onAppInfoReceived;
                request.stopwatch = Stopwatch.StartNew();
                bool succesfulInitiation;
                bool cannotInstall;
                lock (this.pendingInstalls)
                {
                    // The duplicate check runs before the try block, so this early return does not
                    // reach the finally cleanup. Nothing has been enqueued for this request at
                    // that point.
                    ApplicationOrModuleListEntry ahapp = this.pendingInstalls.SingleOrDefault((ApplicationOrModuleListEntry e) => request.MatchesAppKey(e));
                    if (ahapp != null)
                    {
                        ServiceStudio.Runtime.Instance.ShowMessage(this.presenter, PresenterMessageId.ServerPage_ApplicationPublishing, new string[]
                        {
                            ahapp.Name
                        });
                        return false;
                    }
                }
                request.packageBinary = request.package.Binary;
                succesfulInitiation = false;
                request.listEntry = null;
                cannotInstall = false;
                request.isDownloadComplete = false;
                // Only installs coming from sample apps are marked as upgrades.
                request.isUpgrade = request.installSource == ApplicationInstallationSource.FromSampleApps;
                try
                {
                    AppInstallWorkflow kvp = new AppInstallWorkflow();
                    kvp.installState = request;
                    this.presenter.ShowApplications();
                    IApplicationListPresenter serverListPresenter = (IApplicationListPresenter)this.presenter.GetServerListPresenter();
                    // IsApplicationInstalled reports a communication failure through
                    // cannotInstall. In that case no existing entry is looked up, a placeholder
                    // entry is built, and the check below then aborts the install.
                    if (this.IsApplicationInstalled(kvp.installState.appKey, out cannotInstall))
                    {
                        kvp.installState.listEntry = serverListPresenter.FindEntry(kvp.installState.appKey);
                    }
                    // The entry is created here when the application is not on the server, or when
                    // FindEntry did not return one. Only these new entries get isDownloadComplete
                    // set to true and the install start time stamped.
                    if (kvp.installState.listEntry == null)
                    {
                        ApplicationInfo itapp = new ApplicationInfo
                        {
                            Key = kvp.installState.appKey,
                            Name = kvp.installState.appKeyText,
                            Description = string.Empty
                        };
                        kvp.installState.listEntry = serverListPresenter.GetEntryForApplication(itapp);
                        kvp.installState.listEntry.Icon = new ServiceStudio.Model.Icon(icon, "app".ToIcon());
                        kvp.installState.listEntry.IsInstalled = false;
                        kvp.installState.listEntry.InstallationStart = DateTime.UtcNow;
                        kvp.installState.isDownloadComplete = true;
                    }
                    else if (kvp.installState.listEntry.IsInstalling)
                    {
                        cannotInstall = true;
                    }
                    // Returning here runs the finally block. That block removes listEntry from the
                    // queue, which does nothing because the entry has not been enqueued yet.
                    if (cannotInstall)
                    {
                        return false;
                    }
                    kvp.installState.listEntry.IsInstalling = true;
                    SSTelemetry.Statistics.Generic("server_application_install_started", new TelemetryParameters
                    {
                        {
                            "serverAppKey",
                            kvp.installState.listEntry.Key.DatabaseValue()
                        },
                        {
                            "from_forge",
                            kvp.installState.installSource == ApplicationInstallationSource.FromForge
                        }
                    }, null, null);
                    // Flags a repeat when the same key was started less than ten minutes earlier
                    // on the local clock. For example, a start 7 minutes after the previous one of
                    // that key is flagged, and one 11 minutes after is not.
                    if (kvp.installState.listEntry.Key.DatabaseValue() == this.presenter.lastInstalledAppKey && this.presenter.lastInstallTime.AddMinutes(10.0) > DateTime.Now)
                    {
                        SSTelemetry.Statistics.Generic("server_application_install_repeated", new TelemetryParameters
                        {
                            {
                                "serverAppKey",
                                kvp.installState.listEntry.Key.DatabaseValue()
                            }
                        }, null, null);
                    }
                    // These are updated on every started install, so the ten-minute window always
                    // measures from the most recent start.
                    this.presenter.lastInstalledAppKey = kvp.installState.listEntry.Key.DatabaseValue();
                    this.presenter.lastInstallTime = DateTime.Now;
                    kvp.isCompleted = false;
                    // The entry is enqueued before the task is scheduled, so HasPendingInstalls
                    // already reports it while the task is starting.
                    lock (this.pendingInstalls)
                    {
                        this.pendingInstalls.Enqueue(kvp.installState.listEntry);
                    }
                    // The task receives the installer's shared cancellation source, so Dispose can
                    // cancel it. Failures are reported under the ApplicationInstall exception
                    // type.
                    ServiceStudio.Runtime.SafeExecuteInTask(ExceptionType.ApplicationInstall, new Action<CancellationTokenSource>(kvp.RunInstallation), this.presenter.GetPresenterContext(), this.cancellationSource, TaskCreationOptions.None);
                    succesfulInitiation = true;
                    return true;
                }
                finally
                {
                    // If an exception is thrown before the task is scheduled, the entry is taken
                    // back off the queue so it does not stay pending forever.
                    if (!succesfulInitiation)
                    {
                        this.RemovePendingInstall(request.listEntry);
                    }
                }
            }

            /// <summary>
            /// Fetches the server's modules once, leaving out system applications. Each package
            /// module is then tested against all of them with two predicates. A module's name goes
            /// into namesInOtherApps, existingModules, both or neither, so both lists may hold the
            /// same name.
            /// </summary>
            private void CollectModuleConflicts(string applicationKey, IList<ApplicationModule_Schema3> modules, out IList<string> namesInOtherApps, out IList<string> existingModules)
            {
                ModuleMatchContext kvp = new ModuleMatchContext();
                kvp.AppKey = applicationKey;
                existingModules = new List<string>();
                namesInOtherApps = new List<string>();
                IList<ModuleInfo> modulesFore = (from e in this.presenter.Concrete().ServerCommunicationsProvider.ApplicationManagementService.GetModules()
                                                 where !Constants.IsSystemApplication(e.Key)
                                                 select e).ToList<ModuleInfo>();
                using (IEnumerator<ApplicationModule_Schema3> enumerator = modules.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        ModuleEntryContext kvp2 = new ModuleEntryContext();
                        kvp2.MatchContext = kvp;
                        kvp2.Module = enumerator.Current;
                        bool nameInOtherApp = modulesFore.Any(new Func<ModuleInfo, bool>(kvp2.MatchesNameInOtherApp));
                        bool uidMatches = modulesFore.Any(new Func<ModuleInfo, bool>(kvp2.MatchesModuleUid));
                        if (nameInOtherApp)
                        {
                            namesInOtherApps.Add(kvp2.Module.Name);
                        }
                        if (uidMatches)
                        {
                            existingModules.Add(kvp2.Module.Name);
                        }
                    }
                }
            }

            /// <summary>
            /// A Queue cannot remove from the middle, so the queue is rotated once: each of the
            /// original count items is dequeued and re-enqueued unless it is the same reference as
            /// entry. For example, removing B from [A, B, C] leaves [A, C] in the original order.
            /// Every matching reference is dropped, and an absent entry leaves the queue unchanged.
            /// </summary>
            private void RemovePendingInstall(ApplicationOrModuleListEntry entry)
            {
                lock (this.pendingInstalls)
                {
                    int count = this.pendingInstalls.Count;
                    int i = 0;
                    while (i < count)
                    {
                        ApplicationOrModuleListEntry ahitem = this.pendingInstalls.Dequeue();
                        if (ahitem != entry)
                        {
                            this.pendingInstalls.Enqueue(ahitem);
                        }
                        i++;
                    }
                }
            }

            /// <summary>
            /// Lists the names of dependencies whose keys are neither among the server's
            /// applications nor system applications. An application with no dependencies yields an
            /// empty list.
            /// </summary>
            private IList<string> GetMissingDependencies(Application_Schema3 application)
            {
                IList<string> missingDependencies = new List<string>();
                IList<ObjectKey> serverApps = (from e in this.presenter.Concrete().ServerCommunicationsProvider.ApplicationManagementService.ListApplications()
                                               select e.Key).ToList<ObjectKey>();
                foreach (ApplicationDependency_Schema3 amScheme3 in application.Dependencies)
                {
                    if (!serverApps.Contains(ObjectKey.Parse(amScheme3.Key)) && !Constants.IsSystemApplication(ObjectKey.Parse(amScheme3.Key)))
                    {
                        missingDependencies.Add(amScheme3.Name);
                    }
                }
                return missingDependencies;
            }

            /// <summary>
            /// Returns false both when the key is not on the server and when listing fails. Callers
            /// must check communicationError to tell the two apart. On a CommunicationException the
            /// platform-server message is shown here, so callers need not show it again.
            /// </summary>
            public bool IsApplicationInstalled(ObjectKey appKey, out bool communicationError)
            {
                AppKeyMatcher kvp = new AppKeyMatcher();
                kvp.Key = appKey;
                bool foreConfigError = false;
                IEnumerable<ApplicationInfo> apps = null;
                ServerCommunicationsProvider provider = this.presenter.Concrete().ServerCommunicationsProvider;
                try
                {
                    apps = provider.ApplicationManagementService.ListApplications();
                }
                catch (CommunicationException e)
                {
                    foreConfigError = true;
                    ServiceStudio.Runtime.Instance.ShowPlatformServerMessage(this.presenter, e.ToMessageDefinition(provider.LoginInfo.HostInfo), null, null, null);
                }
                communicationError = foreConfigError;
                if (foreConfigError)
                {
                    return false;
                }
                return apps.Any(new Func<ApplicationInfo, bool>(kvp.MatchesKey));
            }

            /// <summary>
            /// Nothing is installed when the user is not logged in and the login dialog does not
            /// succeed. In that case an already-completed task is returned, so awaiting callers
            /// continue at once.
            /// </summary>
            public Task RunAfterLogin(string sampleKey, string sampleName, string sampleVersion = null)
            {
                ApplicationTaskContext kvp = new ApplicationTaskContext();
                kvp.Installer = this;
                kvp.SampleKey = sampleKey;
                kvp.SampleName = sampleName;
                kvp.SampleDescription = sampleVersion;
                if (this.presenter.communicationsProvider.IsLoggedIn || this.presenter.ShowLoginDialog())
                {
                    return TaskRunnerProvider.Instance.Run(new Action(kvp.InstallSample), default(CancellationToken));
                }
                return Task.CompletedTask;
            }

            /// <summary>
            /// Holds the list entries of installs that have been started. Access to it is guarded
            /// by locking the queue itself, which is why every read and write here takes that lock.
            /// </summary>
            private readonly Queue<ApplicationOrModuleListEntry> pendingInstalls = new Queue<ApplicationOrModuleListEntry>();

            /// <summary>
            /// Shared by every installation task this installer starts; a single Cancel in Dispose
            /// reaches all of them.
            /// </summary>
            private readonly CancellationTokenSource cancellationSource = new CancellationTokenSource();

            private readonly object syncRoot = new object();
        }
    }
}
