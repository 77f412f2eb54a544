/*
 * Installs an application package. RunInstallation downloads the binary when the package has none,
 * waits until its list entry heads the installer's pending queue, and publishes the package to the
 * server. It reports progress on the list entry throughout and cleans up unless cancelled. The
 * nested holder classes carry state for delegates: DownloadState and DownloadError receive
 * download callbacks that RunInstallation polls, and DownloadState also turns publish messages
 * into progress steps. The remaining contexts match modules and application keys, run the
 * sample-app dialog flow, rename clashing applications and modules, and act on an install result.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using ServiceStudio;
using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Common.Observability;
using ServiceStudio.Common.TaskRunner;
using ServiceStudio.CrashAPI;
using ServiceStudio.Model;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Presenter;
using ServiceStudio.Presenter.Commands;
using ServiceStudio.Presenter.ForgeJSApi.Json;
using ServiceStudio.ServerCommunications;
using ServiceStudio.ServerCommunications.API;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.View;
using BridaNia.RuntimeCommon;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model.Applications;
using BridaNia.Model.PackageManager.Solutions;
using BridaNia.ObjectKeys;
using IApplication = BridaNia.Model.Applications.IApplication;

namespace ServiceStudio.Presenter;

internal partial class ServerPagePresenter : IServerPagePresenter, ITopLevelPresenter, IContext, IBaseTopLevelPresenterWithPublishSupport, IBaseTopLevelPresenter, ICommandTarget, IBasePresenter, ICustomTelemetryProvider, IDisposable, ITelemetryInteractionProvider
{
	internal partial class ApplicationInstaller : IDisposable
	{
		internal sealed partial class AppInstallWorkflow
		{
			/// <summary>
			/// Cancellation is observed only by polling the token between waits. The download call
			/// gets default(CancellationToken), so cancelling ends only this method's wait.
			/// Returning early on cancellation still runs the finally block, but its cleanup is
			/// skipped because the token is then cancelled.
			/// </summary>
			internal void RunInstallation(CancellationTokenSource cancellationTokenSource)
			{
				CancellationToken cancellationToken = cancellationTokenSource.Token;
				try
				{
					DownloadState downloadState = new DownloadState();
					downloadState.Workflow = this;
					// Progress uses a scale of fifteen steps, and the base offset is one fifteenth
					// (about 0.067).
					downloadState.BaseProgress = 0.06666666666666667;
					downloadState.StepCount = 0.0;
					downloadState.DownloadedFile = null;
					// When the package already carries its binary, the whole download block is
					// skipped and StepCount stays 0.
					if (this.installState.package.Binary == null)
					{
						Stopwatch downloadWatch = new Stopwatch();
						try
						{
							DownloadError downloadError = new DownloadError();
							downloadError.Error = null;
							// StepCount becomes 1, so OnDownloadProgress spreads download progress
							// over one fifteenth on top of the base.
							downloadState.StepCount += 1.0;
							this.installState.listEntry.Status = StringResources.LookupString(93009);
							this.installState.listEntry.InstallationProgress = downloadState.BaseProgress;
							this.installState.installer.presenter.SelectListEntry(this.installState.listEntry);
							if (this.installState.isUpgrade)
							{
								this.installState.installer.presenter.UpdateInstallProgress(SampleAppInstallationProgressStage.AppsInstallation, this.installState.appKey, this.installState.listEntry);
							}
							downloadWatch.Start();
							RuntimeImplementation.DownloadFromWeb(this.installState.package.PackageURL, StringUtils.WithoutInvalidChars(this.installState.appKeyText), this.installState.sampleName, new Action<double>(downloadState.OnDownloadProgress), new Action<Storage>(downloadState.OnDownloadCompleted), new Action<Exception>(downloadError.OnDownloadFailed), default(CancellationToken));
							// Polls every 100 ms until a callback sets either the file or the
							// error. If SafeWaitOne returns true, the method returns without any
							// failure report.
							while (downloadState.DownloadedFile == null && downloadError.Error == null)
							{
								if (cancellationToken.SafeWaitOne(100))
								{
									return;
								}
							}
							if (downloadError.Error != null)
							{
								// The error is rethrown here so the catch below handles callback
								// failures and synchronous failures the same way.
								throw downloadError.Error;
							}
							downloadWatch.Stop();
						}
						catch (Exception ex)
						{
							// A failure logs telemetry with the module key (null when absent), the
							// entry key, the install source flag, the exception text and the stack
							// trace. It then shows an error message and returns. The finally block
							// still runs its cleanup, so the entry leaves the pending queue.
							string text = StringResources.LookupString(93037);
							TelemetryParameters failureParameters = new TelemetryParameters
							{
								{
									StringResources.LookupString(93065),
									this.installState.moduleKey?.DatabaseValue()
								},
								{
									StringResources.LookupString(93057),
									this.installState.listEntry.Key.DatabaseValue()
								},
								{
									StringResources.LookupString(93061),
									this.installState.installSource == ApplicationInstallationSource.FromForge
								},
								{
									StringResources.LookupString(93075),
									ex.ToString()
								},
								{
									StringResources.LookupString(93077),
									ex.StackTrace
								}
							};
							SSTelemetry.Statistics.Generic(text, failureParameters, null, null);
							Runtime.Instance.ShowMessage(this.installState.installer.presenter, PresenterMessageId.DownloadApplicationFromWeb_Error, new string[] { ex.Message });
							return;
						}
						// This point is reached only after the polling loop ended with a file and
						// no error.
						DebugExtensions.MustBeSet(downloadState.DownloadedFile);
						// The whole downloaded file is read into memory, and that byte array is
						// what PublishApplication receives.
						this.installState.packageBinary = File.ReadAllBytes(downloadState.DownloadedFile.Path);
						string text2 = StringResources.LookupString(93103);
						// Success telemetry records the download duration in milliseconds and the
						// package size in bytes.
						TelemetryParameters downloadParameters = new TelemetryParameters
						{
							{
								StringResources.LookupString(93065),
								(this.installState.moduleKey != null) ? this.installState.moduleKey.DatabaseValue() : null
							},
							{
								StringResources.LookupString(93057),
								this.installState.listEntry.Key.DatabaseValue()
							},
							{
								StringResources.LookupString(93104),
								downloadWatch.ElapsedMilliseconds
							},
							{
								StringResources.LookupString(93135),
								this.installState.packageBinary.Length
							}
						};
						SSTelemetry.Statistics.Generic(text2, downloadParameters, null, null);
					}
					this.installState.listEntry.Status = StringResources.LookupString(93122);
					// After a download, StepCount is 1, so progress is 1/15 + 1/15 ≈ 0.133.
					// Without a download it is just the base, about 0.067.
					this.installState.listEntry.InstallationProgress = downloadState.BaseProgress + downloadState.StepCount / 15.0;
					this.installState.installer.presenter.SelectListEntry(this.installState.listEntry);
					if (this.installState.isUpgrade)
					{
						this.installState.installer.presenter.UpdateInstallProgress(SampleAppInstallationProgressStage.AppsInstallation, this.installState.appKey, this.installState.listEntry);
					}
					// Both flags start false and only OnMessageReceived sets them during the
					// publish. Their final values go into the publish telemetry.
					downloadState.IsTargetDependencyRegistered = false;
					downloadState.ReinstallPluginsRequired = false;
					Action<MessageDefinition> action = new Action<MessageDefinition>(downloadState.OnMessageReceived);
					bool isFirstInQueue = false;
					// Publishes run one at a time, in queue order: each workflow waits until its
					// own entry is at the head of pendingInstalls. The queue object itself is the
					// lock, the same one used when entries are removed in the finally block. Peek
					// throws if the queue is empty, so the entry must still be queued.
					while (!isFirstInQueue)
					{
						Queue<ApplicationOrModuleListEntry> queue = this.installState.installer.pendingInstalls;
						bool lockTaken = false;
						try
						{
							Monitor.Enter(queue, ref lockTaken);
							isFirstInQueue = (this.installState.installer.pendingInstalls.Peek() == this.installState.listEntry);
						}
						finally
						{
							if (lockTaken)
							{
								Monitor.Exit(queue);
							}
						}
						// The wait happens only while another entry is ahead in the queue. A true
						// result from SafeWaitOne ends the method.
						if (!isFirstInQueue && cancellationToken.SafeWaitOne(100))
						{
							return;
						}
					}
					// isCompleted holds the publish result. Server messages go to the action,
					// which updates progress and the two flags.
					this.isCompleted = ServerOperations.PublishApplication(this.installState.installer.presenter, this.installState.appKeyText, this.installState.packageBinary, action, this.installState.appKeyText, this.installState.appKey, cancellationToken);
					string text3 = StringResources.LookupString(93143);
					TelemetryParameters publishParameters = new TelemetryParameters
					{
						{
							StringResources.LookupString(93065),
							(this.installState.moduleKey != null) ? this.installState.moduleKey.DatabaseValue() : null
						},
						{
							StringResources.LookupString(93057),
							this.installState.listEntry.Key.DatabaseValue()
						},
						{
							StringResources.LookupString(93177),
							this.isCompleted
						},
						{
							StringResources.LookupString(93169),
							downloadState.IsTargetDependencyRegistered
						},
						{
							StringResources.LookupString(92678),
							downloadState.ReinstallPluginsRequired
						}
					};
					SSTelemetry.Statistics.Generic(text3, publishParameters, null, null);
					// Only a successful publish stops the overall stopwatch, records the install,
					// and marks the entry as installed with animation.
					if (this.isCompleted)
					{
						this.installState.stopwatch.Stop();
						ApplicationTelemetry.TrackApplicationInstalled(this.installState.moduleKey, this.installState.appKey, this.installState.appKeyText, this.installState.installSource, this.installState.stopwatch.Elapsed);
						this.installState.listEntry.IsInstalled = true;
						this.installState.listEntry.DoAnimate = true;
						this.installState.installer.presenter.SelectListEntry(this.installState.listEntry);
						if (this.installState.isUpgrade)
						{
							this.installState.installer.presenter.UpdateInstallProgress(SampleAppInstallationProgressStage.AppsInstallation, this.installState.appKey, this.installState.listEntry);
						}
						// Pauses one second before the read-only access prompt. A cancellation
						// during this pause returns without prompting.
						if (cancellationToken.SafeWaitOne(1000))
						{
							return;
						}
						ApplicationInstaller.PromptForReadonlyAccess(this.installState.installer.presenter, this.installState.listEntry, this.installState.isDownloadComplete);
					}
				}
				finally
				{
					// Cleanup also runs after a failed download or an unsuccessful publish; it is
					// skipped only when cancellation was requested.
					if (!cancellationToken.IsCancellationRequested)
					{
						this.installState.listEntry.Status = null;
						this.installState.listEntry.IsInstalling = false;
						// The cache is invalidated before the refresh is woken. Under unit tests
						// the server data is also refreshed at once.
						this.installState.installer.presenter.forgeUpdates.InvalidateCache();
						if (Runtime.Instance.RunningUnitTests)
						{
							this.installState.installer.presenter.RefreshServerData();
						}
						this.installState.installer.presenter.WakeRefreshThread(RefreshMode.ForceSilent);
						Queue<ApplicationOrModuleListEntry> queue = this.installState.installer.pendingInstalls;
						bool lockTaken = false;
						try
						{
							Monitor.Enter(queue, ref lockTaken);
							// Removing the entry under the queue lock lets the next waiting
							// workflow see itself at the head on its next poll.
							this.installState.installer.RemovePendingInstall(this.installState.listEntry);
						}
						finally
						{
							if (lockTaken)
							{
								Monitor.Exit(queue);
							}
						}
						if (this.installState.isUpgrade)
						{
							// For upgrades, passing a null entry ends the progress display for
							// this app key.
							this.installState.installer.presenter.UpdateInstallProgress(SampleAppInstallationProgressStage.AppsInstallation, this.installState.appKey, null);
						}
						if (this.installState.onAppInfoReceived != null)
						{
							// The fetch delegate is created once and cached in appInfoGetter. The
							// information is fetched inside a slow-operation wrapper and handed to
							// the callback.
							ApplicationInfo applicationInfo = Runtime.Instance.DoVerySlowOperation<ApplicationInfo>(this.installState.installer.presenter, StringResources.LookupString(92715), this.installState.appInfoGetter ?? (this.installState.appInfoGetter = new Func<ApplicationInfo>(this.installState.FetchApplicationInfo)), VerySlowOperationId.LookingServerForInstalledESpace);
							this.installState.onAppInfoReceived(applicationInfo);
						}
						// Completion telemetry is sent only when the app key equals the module key
						// and no installs remain pending.
						if (this.installState.appKey.Equals(this.installState.moduleKey) && this.installState.installer.pendingInstalls.Count == 0)
						{
							string text4 = StringResources.LookupString(92747);
							TelemetryParameters completionParameters = new TelemetryParameters
							{
								{
									StringResources.LookupString(93057),
									this.installState.appKey.DatabaseValue()
								}
							};
							SSTelemetry.Statistics.Generic(text4, completionParameters, null, null);
						}
					}
				}
			}
		}

		/// <summary>
		/// Holds state shared by RunInstallation and the callbacks it registers. The download
		/// callbacks fill DownloadedFile, and the publish message callback updates StepCount and
		/// the two flags.
		/// </summary>
		internal sealed class DownloadState
		{
			/// <summary>
			/// Maps download progress from 0 to 1 onto the current step. With base 1/15, StepCount
			/// 1 and progress 0.5, the value is 0.067 + 0.033 = 0.1 after rounding to two decimals.
			/// The view is refreshed only when the rounded value changes.
			/// </summary>
			internal void OnDownloadProgress(double progress)
			{
				double installationProgress = this.Workflow.installState.listEntry.InstallationProgress;
				this.Workflow.installState.listEntry.InstallationProgress = Math.Round(this.BaseProgress + progress * (this.StepCount / 15.0), 2);
				double installationProgress2 = this.Workflow.installState.listEntry.InstallationProgress;
				if (installationProgress != installationProgress2)
				{
					this.Workflow.installState.installer.presenter.SelectListEntry(this.Workflow.installState.listEntry);
					if (this.Workflow.installState.isUpgrade)
					{
						this.Workflow.installState.installer.presenter.UpdateInstallProgress(SampleAppInstallationProgressStage.AppsInstallation, this.Workflow.installState.appKey, this.Workflow.installState.listEntry);
					}
				}
			}

			/// <summary>
			/// Setting the file ends the polling loop in RunInstallation.
			/// </summary>
			internal void OnDownloadCompleted(Storage storage)
			{
				this.DownloadedFile = storage;
			}

			/// <summary>
			/// Only Information and Progress messages have an effect; any other type, or
			/// unrecognised information text, is ignored.
			/// </summary>
			internal void OnMessageReceived(MessageDefinition message)
			{
				switch (message.Type)
				{
				case MessageType.Information:
					// The message text must equal a resource string exactly for the flag to be
					// set.
					if (message.Message == StringResources.LookupString(92755))
					{
						this.IsTargetDependencyRegistered = true;
						return;
					}
					if (CollectionsExtensions.IsOneOf<string>(message.Message, new string[]
					{
						StringResources.LookupString(92795),
						StringResources.LookupString(92813)
					}))
					{
						this.ReinstallPluginsRequired = true;
						return;
					}
					break;
				case MessageType.Progress:
					// Each progress message adds one step and sets progress to StepCount/15,
					// without the base offset. After a download (StepCount 1), the first message
					// gives 2/15 ≈ 0.133; without a download it gives 1/15.
					this.StepCount += 1.0;
					this.Workflow.installState.listEntry.InstallationProgress = this.StepCount / 15.0;
					this.Workflow.installState.installer.presenter.SelectListEntry(this.Workflow.installState.listEntry);
					if (this.Workflow.installState.isUpgrade)
					{
						this.Workflow.installState.installer.presenter.UpdateInstallProgress(SampleAppInstallationProgressStage.AppsInstallation, this.Workflow.installState.appKey, this.Workflow.installState.listEntry);
					}
					break;
				}
			}

			/// <summary>
			/// Offset added to download progress, set to one fifteenth by RunInstallation.
			/// </summary>
			public double BaseProgress;

			/// <summary>
			/// Number of completed steps on the fifteen-step scale.
			/// </summary>
			public double StepCount;

			public Storage DownloadedFile;

			public bool IsTargetDependencyRegistered;

			public bool ReinstallPluginsRequired;

			public ApplicationInstaller.AppInstallWorkflow Workflow;
		}

		/// <summary>
		/// Receives the download failure callback. A non-null Error ends the polling loop in
		/// RunInstallation, which then rethrows it.
		/// </summary>
		internal sealed class DownloadError
		{
			internal void OnDownloadFailed(Exception exception)
			{
				this.Error = exception;
			}

			public Exception Error;
		}

		/// <summary>
		/// Holds the application key as text, compared against DatabaseValue of a module's
		/// application key.
		/// </summary>
		internal sealed class ModuleMatchContext
		{
			public string AppKey;
		}

		internal sealed class ModuleEntryContext
		{
			/// <summary>
			/// True for a module with the same name that belongs to a different application.
			/// </summary>
			internal bool MatchesNameInOtherApp(ModuleInfo moduleInfo)
			{
				return moduleInfo.Name == this.Module.Name && this.MatchContext.AppKey != ObjectKeyUtils.DatabaseValue(moduleInfo.ApplicationKey);
			}

			/// <summary>
			/// Module is cast to ApplicationReferencedModule_Schema3, so this check applies only to
			/// referenced modules. It is true when the module key's database value equals the UID
			/// and the module lies in another application.
			/// </summary>
			internal bool MatchesModuleUid(ModuleInfo moduleInfo)
			{
				return ObjectKeyUtils.DatabaseValue(moduleInfo.Key) == ((ApplicationReferencedModule_Schema3)this.Module).UID && this.MatchContext.AppKey != ObjectKeyUtils.DatabaseValue(moduleInfo.ApplicationKey);
			}

			public ApplicationModule_Schema3 Module;

			public ServerPagePresenter.ApplicationInstaller.ModuleMatchContext MatchContext;
		}

		internal sealed class AppKeyMatcher
		{
			/// <summary>
			/// Matches by == on the ObjectKey.
			/// </summary>
			internal bool MatchesKey(ApplicationInfo applicationInfo)
			{
				return applicationInfo.Key == this.Key;
			}

			public ObjectKey Key;
		}

		internal sealed class ApplicationTaskContext
		{
			/// <summary>
			/// TryEnter without a timeout returns immediately, so a second request while another
			/// holds syncRoot is reported as an install already in progress. The request telemetry
			/// is sent in both cases. The lock is released as soon as the dialog task is scheduled,
			/// so it guards only the start, not the dialog itself.
			/// </summary>
			internal void InstallSample()
			{
				bool flag = false;
				try
				{
					IServerPageView viewRef = this.Installer.presenter.serverPageView;
					System.Threading.Monitor.TryEnter(this.Installer.syncRoot, ref flag);
					string text = StringResources.LookupString(92845);
					TelemetryParameters telemetryParameters = new TelemetryParameters
					{
						{ StringResources.LookupString(92858), this.SampleKey },
						{ StringResources.LookupString(92875), this.SampleName }
					};
					SSTelemetry.Statistics.Generic(text, telemetryParameters, StringResources.LookupString(92867), null);
					if (flag)
					{
						ServerPagePresenter.ApplicationInstaller.SampleAppInstallDialog installDialog;
						installDialog = new ServerPagePresenter.ApplicationInstaller.SampleAppInstallDialog();
						installDialog.TaskContext = this;
						// Both a missing provider and missing sample data lead to the endpoint
						// failure report, and no dialog is shown.
						installDialog.SampleData = this.Installer.sampleAppsProvider?.GetSampleApplicationData(this.SampleKey);
						if (installDialog.SampleData == null)
						{
							this.Installer.TrackInstallFailure(PresenterMessageId.PGESampleAppFailedToContactEndpoint, StringResources.LookupString(92887), false, this.SampleName, this.SampleKey, true);
						}
						else
						{
							TaskRunnerProvider.Instance.Run(new Action(installDialog.ShowInstallDialog), default(CancellationToken)).ConfigureAwait(false);
						}
					}
					else
					{
						this.Installer.TrackInstallFailure(PresenterMessageId.PGESampleAppInstallationAlreadyInProgress, StringResources.LookupString(92926), false, this.SampleName, this.SampleKey, false);
					}
				}
				finally
				{
					if (flag)
					{
						System.Threading.Monitor.Exit(this.Installer.syncRoot);
					}
				}
			}

			/// <summary>
			/// Passed to the dialog as a callback; it turns loading back on and clears a non-empty
			/// loading text by restarting the indicator with an empty string.
			/// </summary>
			internal void ClearPendingInstall()
			{
				this.Installer.presenter.IsLoadingSuppressed = false;
				if (!StringUtils.IsEmpty(this.Installer.presenter.loadingText))
				{
					this.Installer.presenter.StartLoadingIndicator("");
				}
			}

			/// <summary>
			/// The exception is not inspected; every failure is reported as the same generic
			/// install failure.
			/// </summary>
			internal void OnInstallFailed(Exception exception)
			{
				this.Installer.TrackInstallFailure(PresenterMessageId.PGESampleAppInstallationWentWrong, StringResources.LookupString(91396), false, this.SampleName, this.SampleKey, true);
			}

			public ServerPagePresenter.ApplicationInstaller Installer;

			public string SampleKey;

			public string SampleName;

			public string SampleDescription;

			/// <summary>
			/// Created lazily by ExecuteInstall and reused after that.
			/// </summary>
			public Action<Exception> FailureHandler;
		}

		internal sealed class SampleAppInstallDialog
		{
			/// <summary>
			/// Requires SampleData to be non-null, which InstallSample checks before scheduling
			/// this. Telemetry is sent only when ShowDialog returns true.
			/// </summary>
			internal void ShowInstallDialog()
			{
				this.TaskContext.Installer.presenter.IsLoadingSuppressed = FeaturesProvider.Values.PGE_InstallationDialog;
				if (InstallationProvider.Instance.ShowDialog(this.TaskContext.Installer.presenter, this.TaskContext.SampleName, this.SampleData.DocumentationURL, this.SampleData.VideoURL, this.TaskContext.SampleDescription, new Action(this.TaskContext.ClearPendingInstall), new Action(this.OnInstallRequested)))
				{
					string text = StringResources.LookupString(91426);
					TelemetryParameters telemetryParameters = new TelemetryParameters
					{
						{ StringResources.LookupString(91455), this.TaskContext.SampleKey },
						{ StringResources.LookupString(91464), this.TaskContext.SampleName }
					};
					SSTelemetry.Statistics.Generic(text, telemetryParameters, StringResources.LookupString(91456), null);
				}
			}

			/// <summary>
			/// Runs the install on the task runner without awaiting it. The delegate is created
			/// once and cached.
			/// </summary>
			internal void OnInstallRequested()
			{
				TaskRunnerProvider.Instance.Run(this.ExecuteAction ?? (this.ExecuteAction = new Action(this.ExecuteInstall)), default(CancellationToken)).ConfigureAwait(false);
			}

			/// <summary>
			/// Failures in FinishSampleInstall are not thrown to the caller; they go to the task
			/// context's failure handler.
			/// </summary>
			internal void ExecuteInstall()
			{
				Action action;
				if ((action = this.InstallAction) == null)
				{
					action = (this.InstallAction = new Action(this.FinishSampleInstall));
				}
				Safe.Action(action).OnError(this.TaskContext.FailureHandler ?? (this.TaskContext.FailureHandler = new Action<Exception>(this.TaskContext.OnInstallFailed))).ExecuteWithSilentErrorHandling(StringResources.LookupString(91477), ExceptionType.Forge, null, null);
			}

			/// <summary>
			/// The sample app is installed only when the dependency check returns true.
			/// </summary>
			internal void FinishSampleInstall()
			{
				if (this.TaskContext.Installer.CheckDependenciesAndInstall(this.TaskContext.SampleKey, this.TaskContext.SampleName, this.SampleData))
				{
					this.TaskContext.Installer.InstallSampleApp(this.TaskContext.SampleKey, this.TaskContext.SampleName);
				}
			}

			public SampleApplicationData SampleData;

			public ServerPagePresenter.ApplicationInstaller.ApplicationTaskContext TaskContext;

			public Action InstallAction;

			public Action ExecuteAction;
		}

		internal sealed class ForgeInstallContext
		{
			/// <summary>
			/// Collects the names of the server's applications and modules into sets and asks
			/// NameClashService for a name for the application and for each module. When the
			/// returned name differs, the application name is written to both InstallData and
			/// Application. A renamed module is loaded, renamed, removed by key and added back.
			/// </summary>
			internal void ResolveNameClashes()
			{
				HashSet<string> applicationNames = new HashSet<string>(from app in this.Presenter.ServerCommunicationsProvider.ApplicationManagementService.ListApplications()
				select app.Name);
				NameClashService applicationNameClashService = new NameClashService(50);
				applicationNameClashService.SetElements(applicationNames);
				string name = applicationNameClashService.Nameclash(this.InstallData.Name);
				if (this.InstallData.Name != name)
				{
					this.Application.Name = (this.InstallData.Name = name);
				}
				HashSet<string> moduleNames = new HashSet<string>(from s in this.Presenter.ServerCommunicationsProvider.ApplicationManagementService.GetModules()
				select s.Name);
				NameClashService moduleNameClashService = new NameClashService(50);
				moduleNameClashService.SetElements(moduleNames);
				foreach (IModuleBytes moduleBytes in this.Application.Modules)
				{
					string moduleName = moduleNameClashService.Nameclash(moduleBytes.Name);
					if (moduleBytes.Name != moduleName)
					{
						IModule module = moduleBytes.Load(null);
						module.Name = moduleName;
						this.Application.RemoveModule(moduleBytes.Key);
						this.Application.Add(module);
					}
				}
			}

			/// <summary>
			/// Both actions are created only when the result has a front-office key and a non-empty
			/// front-office name; otherwise nothing further happens.
			/// </summary>
			internal void HandleInstallResult(ApplicationInfo applicationInfo)
			{
				ServerPagePresenter.ApplicationInstaller.InstallResultHandler resultHandler;
				resultHandler = new ServerPagePresenter.ApplicationInstaller.InstallResultHandler();
				resultHandler.Context = this;
				resultHandler.App = applicationInfo;
				Action openInBrowserAction;
				Action showModulesAction;
				if (resultHandler.App != null && resultHandler.App.FrontOfficeESpaceKey != null && !string.IsNullOrEmpty(resultHandler.App.FrontOfficeESpaceName))
				{
					showModulesAction = new Action(resultHandler.ShowInstalledModules);
					openInBrowserAction = new Action(resultHandler.OpenInBrowser);
				}
				else
				{
					openInBrowserAction = null;
					showModulesAction = null;
				}
				if (openInBrowserAction != null && showModulesAction != null)
				{
					// With the installation dialog feature on, the installation UI starts only if
					// the provider is still installing this app key.
					if (FeaturesProvider.Values.PGE_InstallationDialog)
					{
						if (InstallationProvider.Instance.IsInstallingApp(this.InstallData.AppKey))
						{
							this.Owner.presenter.StartInstallation(openInBrowserAction, showModulesAction);
						}
					}
					else
					{
						// Yes shows the installed modules, No opens the app in the browser, and
						// any other result does nothing.
						ShowMessageResult showMessageResult = Runtime.Instance.ShowMessage(this.Owner.presenter, PresenterMessageId.PGESampleAppInstallationSuccessful, new string[] { this.DisplayName });
						if (showMessageResult != ShowMessageResult.Yes)
						{
							if (showMessageResult == ShowMessageResult.No)
							{
								openInBrowserAction.Invoke();
							}
						}
						else
						{
							showModulesAction.Invoke();
						}
					}
				}
			}

			public IServerPagePresenter Presenter;

			public ApplicationDataInstall InstallData;

			public IApplication Application;

			public ServerPagePresenter.ApplicationInstaller Owner;

			public string SampleId;

			public string DisplayName;
		}

		/// <summary>
		/// Both actions send the same telemetry fields, with a different event text, before acting.
		/// </summary>
		internal sealed class InstallResultHandler
		{
			internal void ShowInstalledModules()
			{
				string text = StringResources.LookupString(91537);
				string name = this.Context.InstallData.Name;
				string text2 = this.Context.SampleId;
				string text3 = this.Context.Application.ApplicationKey.SerializeToString(true);
				this.Context.Owner.TrackSampleAppInstall(text, name, text2, text3);
				// The dialog is closed before the modules view opens.
				InstallationProvider.Instance.CloseDialog();
				this.Context.Presenter.ShowApplicationModules(this.App.Key, this.App.Name, false, false);
			}

			internal void OpenInBrowser()
			{
				string text = StringResources.LookupString(91557);
				string name = this.Context.InstallData.Name;
				string text2 = this.Context.SampleId;
				string text3 = this.Context.Application.ApplicationKey.SerializeToString(true);
				this.Context.Owner.TrackSampleAppInstall(text, name, text2, text3);
				// Phone applications open at smartphone size; every other kind opens at desktop
				// size.
				MultiDeviceSize multiDeviceSize = ((this.App.ApplicationKind == SegmentationKind.Phone) ? MultiDeviceSize.Smartphone : MultiDeviceSize.Desktop);
				OpenInBrowserUtils.Execute(this.App.FrontOfficeESpaceName, null, this.Context.Presenter, true, false, null, null, new MultiDeviceSize?(multiDeviceSize), null);
			}

			public ApplicationInfo App;

			public ServerPagePresenter.ApplicationInstaller.ForgeInstallContext Context;
		}

		/// <summary>
		/// Either callback stores its result and then signals CompletedEvent, so one waiter wakes
		/// and reads DownloadedFile or Error. CompletedEvent must be assigned before either
		/// callback runs.
		/// </summary>
		internal sealed class StorageWaiter
		{
			internal void OnCompleted(Storage storage)
			{
				this.DownloadedFile = storage;
				this.CompletedEvent.Set();
			}

			internal void OnFailed(Exception exception)
			{
				this.Error = exception;
				this.CompletedEvent.Set();
			}

			public Storage DownloadedFile;

			public AutoResetEvent CompletedEvent;

			public Exception Error;
		}

		internal sealed class InstallPlan
		{
			/// <summary>
			/// Installer and Application must be set first. Fills the missing dependency names and,
			/// through out parameters, the modules to add and remove.
			/// </summary>
			internal void PrepareModuleChanges()
			{
				this.ModuleNames = this.Installer.GetMissingDependencies(this.Application);
				this.Installer.CollectModuleConflicts(this.Application.Key, this.Application.Modules, out this.ModulesToAdd, out this.ModulesToRemove);
			}

			public ServerPagePresenter.ApplicationInstaller Installer;

			public IList<string> ModuleNames;

			public Application_Schema3 Application;

			public IList<string> ModulesToAdd;

			public IList<string> ModulesToRemove;
		}
	}
}
