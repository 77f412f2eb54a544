/*
 * Drives sample-app installation inside the application installer. CheckDependenciesAndInstall
 * decides whether an install may go ahead. InstallSampleApp fetches the sample's installation
 * data, downloads and clones its package, queues its dependencies and hands the rebuilt binary to
 * InstallApplication2. Blocking statuses and failures go through TrackInstallStatus or
 * TrackInstallFailure, which first show a message via ShowInstallMessage and then send a telemetry
 * event carrying the dialog answer; that answer is the bool the callers return. Both flows share
 * the presenter's loading indicator and loadingText, and the InstallationProvider dialog and
 * progress list. DelegateCache, InstallRequest and AppInstallWorkflow hold predicates and
 * per-install state.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.CrashAPI;
using ServiceStudio.Presenter;
using ServiceStudio.Presenter.Forge;
using ServiceStudio.Presenter.ForgeJSApi.Enum;
using ServiceStudio.Presenter.ForgeJSApi.Json;
using ServiceStudio.ServerCommunications.API;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.UserSettings;
using ServiceStudio.View;

namespace ServiceStudio.Presenter;

internal partial class ServerPagePresenter
{
	internal partial class ApplicationInstaller : IDisposable
	{
		/// <summary>
		/// Returns true when the install may go ahead: either no dependency blocks it, or the only
		/// problem is an incompatibility and the user answers Yes. Example: results [NotInstalled
		/// A, IncompatibleSystem B] register A's progress entry, pass the loop, then ask about B as
		/// a recoverable message.
		/// </summary>
		private bool CheckDependenciesAndInstall(string productKey, string appName, ApplicationData applicationData)
		{
			presenter.StartLoadingIndicator(StringResources.LookupString(92469));
			presenter.UpdateInstallProgress(SampleAppInstallationProgressStage.CheckingDependencies, null, null);
			List<StatusResult> statusResults = presenter.PackageOrchestrator.CheckDependencyStatus(applicationData, default(CancellationToken));
			// Deferred query: the feature flag is read and the list filtered each time it is
			// enumerated. With the flag set only IncompatibleSystem counts, so consumer and
			// producer mismatches do not block the install.
			IEnumerable<StatusResult> incompatibleResults = from x in statusResults
			where FeaturesProvider.Values.PGE_SuppressDependencyIncompatibilityDialog
				? x.DependencyStatus == eDependencyStatus.IncompatibleSystem
				: x.DependencyStatus.IsOneOf(new eDependencyStatus[] { eDependencyStatus.IncompatibleSystem, eDependencyStatus.IncompatibleConsumer, eDependencyStatus.IncompatibleProducer })
			select x;
			IEnumerable<AppInstallationProgressInfo> progressInfos = from x in statusResults
			where x.DependencyStatus == eDependencyStatus.NotInstalled
			select x into result
			select new AppInstallationProgressInfo(result.AppKey);
			// Dependencies not yet installed are registered before any status is examined, so they
			// are added even when the loop below returns early.
			InstallationProvider.Instance.AddAppInstallationProgressInfo(progressInfos);
			// The first Installing, module-name or moved-module status in list order decides the
			// result; any other status falls through to the incompatibility check below.
			foreach (StatusResult dependency in statusResults)
			{
				switch (dependency.DependencyStatus)
				{
				default:
					continue;
				case eDependencyStatus.Installing:
					// A non-recoverable message, so the result is always false.
					return TrackInstallStatus(PresenterMessageId.PGESampleAppInstallationAlreadyInProgress, eDependencyStatus.Installing.ToString(), recoverable: false, appName, productKey, incompatibleResults);
				case eDependencyStatus.IncompatibleModuleName:
					// A name clash on the sample app itself is tolerated; on any other app it is
					// handled exactly like a moved module.
					if (dependency.AppKey != productKey)
					{
						goto case eDependencyStatus.IncompatibleModuleMoved;
					}
					continue;
				case eDependencyStatus.IncompatibleModuleMoved:
					return TrackInstallStatus(PresenterMessageId.PGESampleAppInstallationWentWrong, dependency.DependencyStatus.ToString(), recoverable: false, appName, productKey, incompatibleResults);
				}
			}
			// Only the first incompatible dependency picks the message and its text, while the
			// whole set goes to telemetry. recoverable is true, so a Yes answer returns true and
			// the install proceeds.
			if (!incompatibleResults.IsNullOrEmpty())
			{
				StatusResult firstResult = incompatibleResults.First();
				PresenterMessageId messageId = PresenterMessageId.PGESampleAppInstallationWentWrong;
				switch (firstResult.DependencyStatus)
				{
				case eDependencyStatus.IncompatibleConsumer:
				case eDependencyStatus.IncompatibleProducer:
					// A missing appName is replaced by a resource string so the message still has
					// its argument.
					if (appName == null)
					{
						appName = StringResources.LookupString(92503);
					}
					messageId = PresenterMessageId.PGESampleAppIncompatibleConsumerOrProducer;
					break;
				case eDependencyStatus.IncompatibleSystem:
					if (appName == null)
					{
						appName = StringResources.LookupString(92499);
					}
					messageId = PresenterMessageId.PGESampleAppIncompatibleSystem;
					break;
				}
				if (messageId != null)
				{
					return TrackInstallStatus(messageId, firstResult.DependencyStatus.ToString(), recoverable: true, appName, productKey, incompatibleResults);
				}
				return TrackInstallStatus(PresenterMessageId.PGESampleAppInstallationWentWrong, StringResources.LookupString(92527), recoverable: false, appName, productKey, incompatibleResults);
			}
			// Reached only when nothing blocked; no message path ran, so the indicator is stopped
			// here.
			presenter.StopLoadingIndicator();
			return true;
		}

		/// <summary>
		/// Shows the message, then reports an event with product key, app name, status text,
		/// recoverability, the dialog answer and the message id, which is null when messageId is
		/// null. A non-recoverable failure therefore always returns false.
		/// </summary>
		private bool TrackInstallFailure(PresenterMessageId messageId, string dependencyStatus, bool recoverable, string appName, string productKey, bool stopLoadingIndicator = true)
		{
			bool dialogResult = ShowInstallMessage(messageId, recoverable, appName, stopLoadingIndicator);
			string eventName = StringResources.LookupString(92535);
			TelemetryParameters parameters = new TelemetryParameters();
			parameters.Add(StringResources.LookupString(92556), productKey);
			parameters.Add(StringResources.LookupString(92549), appName);
			parameters.Add(StringResources.LookupString(92573), dependencyStatus);
			parameters.Add(StringResources.LookupString(92560), recoverable);
			parameters.Add(StringResources.LookupString(92576), dialogResult);
			parameters.Add(StringResources.LookupString(92617), messageId?.Id);
			SSTelemetry.Statistics.Generic(eventName, parameters, StringResources.LookupString(92634));
			return dialogResult;
		}

		/// <summary>
		/// Same flow as TrackInstallFailure under its own event name, with the dependency list
		/// added as a telemetry parameter.
		/// </summary>
		private bool TrackInstallStatus(PresenterMessageId messageId, string dependencyStatus, bool recoverable, string appName, string productKey, IEnumerable<StatusResult> dependencies = null, bool stopLoadingIndicator = true)
		{
			bool dialogResult = ShowInstallMessage(messageId, recoverable, appName, stopLoadingIndicator);
			string eventName = StringResources.LookupString(92645);
			TelemetryParameters parameters = new TelemetryParameters();
			parameters.Add(StringResources.LookupString(92658), productKey);
			parameters.Add(StringResources.LookupString(92171), appName);
			parameters.Add(StringResources.LookupString(92163), dependencyStatus);
			parameters.Add(StringResources.LookupString(92164), recoverable);
			parameters.Add(StringResources.LookupString(92180), dialogResult);
			parameters.Add(StringResources.LookupString(92221), dependencies);
			parameters.Add(StringResources.LookupString(92212), messageId?.Id);
			SSTelemetry.Statistics.Generic(eventName, parameters, StringResources.LookupString(92229));
			return dialogResult;
		}

		/// <summary>
		/// A recoverable message asks the user and returns true only on Yes. A non-recoverable one
		/// is shown without arguments and always returns false. In both refusal paths the install
		/// dialog is closed and the loading text cleared before returning.
		/// </summary>
		private bool ShowInstallMessage(PresenterMessageId messageId, bool recoverable, string appName, bool stopLoadingIndicator)
		{
			// Passing false leaves the indicator as it is.
			if (stopLoadingIndicator)
			{
				presenter.StopLoadingIndicator();
			}
			bool result = false;
			if (recoverable)
			{
				// The app name is the message's only argument; any answer other than Yes counts as
				// refusal.
				result = Runtime.Instance.ShowMessage(presenter, messageId, new string[] { appName }) == ShowMessageResult.Yes;
				if (!result)
				{
					presenter.loadingText = string.Empty;
					InstallationProvider.Instance.CloseDialog();
				}
				return result;
			}
			// On the non-recoverable path the dialog is closed before the message appears.
			presenter.loadingText = string.Empty;
			InstallationProvider.Instance.CloseDialog();
			Runtime.Instance.ShowMessage(presenter, messageId, Array.Empty<string>());
			return result;
		}

		/// <summary>
		/// Returns true only when the cloned sample was installed. The order matters: fetch
		/// installation data, download, clone, register progress, queue dependencies, resolve name
		/// clashes, save, then install. The saved binary replaces the downloaded one, so the
		/// install uses the clone with any renames.
		/// </summary>
		private bool InstallSampleApp(string productKey, string appName)
		{
			ForgeInstallContext context = new ForgeInstallContext();
			context.Owner = this;
			context.SampleId = productKey;
			context.DisplayName = appName;
			context.InstallData = null;
			presenter.StartLoadingIndicator(StringResources.LookupString(92283));
			presenter.UpdateInstallProgress(SampleAppInstallationProgressStage.PreparingApp, null, null);
			// A null provider and missing data both give null, which ends the install with a
			// non-recoverable failure, that is false.
			context.InstallData = sampleAppsProvider?.GetSampleApplicationInstallationData(context.SampleId);
			if (context.InstallData == null)
			{
				return TrackInstallFailure(PresenterMessageId.PGESampleAppInstallationWentWrong, StringResources.LookupString(92294), recoverable: false, context.DisplayName, context.SampleId);
			}
			context.Presenter = presenter;
			context.InstallData.Operation = eOperation.None;
			// Blocks until the download has finished.
			PackageStructure package = DownloadPackage(context.InstallData);
			// The clone's application key is used from here on for the progress entry, the stored
			// AppKey, telemetry and the settings lists below.
			context.Application = Runtime.Instance.ModelServices.CloneApplication(package.Binary, "", null, null, null);
			InstallationProvider.Instance.AddAppInstallationProgressInfo(new AppInstallationProgressInfo[1]
			{
				new AppInstallationProgressInfo(context.Application.ApplicationKey.SerializeToString(true))
			});
			context.Presenter.PackageOrchestrator.QueueApplicationDependencies(context.InstallData, ApplicationInstallationSource.FromSampleApps);
			// Errors from name-clash resolution are swallowed, so the install continues even if
			// that step fails.
			Safe.Action(new Action(context.ResolveNameClashes)).ExecuteWithSilentErrorHandling(StringResources.LookupString(92345));
			context.InstallData.AppKey = context.Application.ApplicationKey.SerializeToString(true);
			package.Binary = context.Application.Save();
			TrackSampleAppInstall(StringResources.LookupString(92400), context.InstallData.Name, context.SampleId, context.Application.ApplicationKey.SerializeToString(true));
			// Indicator and loading text are cleared before InstallApplication2, which reports
			// back through context.HandleInstallResult.
			presenter.StopLoadingIndicator();
			presenter.loadingText = string.Empty;
			bool installed = InstallApplication2(ObjectKey.Parse(context.InstallData.AppKey), context.InstallData.Name, context.InstallData.IconBytes, package, ApplicationInstallationSource.FromSampleApps, null, null, context.HandleInstallResult);
			if (!installed)
			{
				return TrackInstallFailure(PresenterMessageId.PGESampleAppInstallationWentWrong, StringResources.LookupString(92947), recoverable: false, context.DisplayName, context.SampleId);
			}
			// Marks the app for a follow-up when its module is opened. With CustomizeFirstApp on,
			// the app goes to the customize list unless the walkthrough is on and unseen; in that
			// case it goes to the sample-based list. Example: both flags on and walkthrough unseen
			// gives the sample-based list; both flags off gives neither.
			if (FeaturesProvider.Values.PGE_CustomizeFirstApp && (!FeaturesProvider.Values.PGE_Walkthrough || Settings.Instance.HasSeenSampleAppWalkthrough))
			{
				Settings.Instance.LaunchCustomizeFirstAppOnModuleOpenAppKeys.Add(context.Application.ApplicationKey.SerializeToString(true));
			}
			else if (FeaturesProvider.Values.PGE_Walkthrough && !Settings.Instance.HasSeenSampleAppWalkthrough)
			{
				Settings.Instance.SampleBasedApplicationsAppKeys.Add(context.Application.ApplicationKey.SerializeToString(true));
			}
			return installed;
		}

		/// <summary>
		/// Sends one event with app name, product key and app key; source is passed as Generic's
		/// last argument.
		/// </summary>
		private void TrackSampleAppInstall(string source, string appName, string productKey, string appKey)
		{
			string eventName = StringResources.LookupString(92960);
			TelemetryParameters parameters = new TelemetryParameters();
			parameters.Add(StringResources.LookupString(92989), appName);
			parameters.Add(StringResources.LookupString(92981), productKey);
			parameters.Add(StringResources.LookupString(92998), appKey);
			SSTelemetry.Statistics.Generic(eventName, parameters, source);
		}

		/// <summary>
		/// Downloads applicationData.DownloadURL under a file name stripped of invalid characters
		/// and returns the URL with the file's bytes. An error reported through the waiter is
		/// rethrown and shown as a download message, while ThreadAbortException propagates.
		/// </summary>
		private PackageStructure DownloadPackage(ApplicationDataInstall applicationData)
		{
			StorageWaiter waiter = new StorageWaiter();
			PackageStructure result = default(PackageStructure);
			result.PackageURL = applicationData.DownloadURL;
			waiter.DownloadedFile = null;
			Stopwatch stopwatch = new Stopwatch();
			try
			{
				waiter.Error = null;
				stopwatch.Start();
				waiter.CompletedEvent = new AutoResetEvent(false);
				// Progress updates are ignored; completion and failure go to the waiter's
				// callbacks.
				RuntimeImplementation.DownloadFromWeb(result.PackageURL, StringUtils.WithoutInvalidChars(applicationData.Name), string.Empty, delegate
				{
				}, waiter.OnCompleted, waiter.OnFailed, default(CancellationToken));
				// Blocks the calling thread until the waiter's CompletedEvent is signalled.
				waiter.CompletedEvent.WaitOne();
				if (waiter.Error != null)
				{
					throw waiter.Error;
				}
				stopwatch.Stop();
			}
			catch (Exception value)
			{
				if (value is ThreadAbortException)
				{
					throw;
				}
				Runtime.Instance.ShowMessage(presenter, PresenterMessageId.DownloadApplicationFromWeb_Error, new string[1]
				{
					value.Message
				});
			}
			// After a reported error DownloadedFile may still be unset, so the check and the read below run
			// even on the error path.
			DebugExtensions.MustBeSet(waiter.DownloadedFile);
			result.Binary = File.ReadAllBytes(waiter.DownloadedFile.Path);
			return result;
		}

		/// <summary>
		/// Groups static delegate fields with instance methods that match the predicates and
		/// selectors used on module, application and dependency-status lists; ListPredicates is the
		/// shared instance.
		/// </summary>
		[Serializable]
		internal sealed class DelegateCache
		{
			public static Func<ModuleInfo, bool> unprotectedModuleFilter;

			public static Func<ApplicationInfo, ObjectKey> appKeySelector;

			public static Func<StatusResult, bool> incompatibleDependencyFilter;

			public static Func<StatusResult, bool> notInstalledFilter;

			public static Func<StatusResult, AppInstallationProgressInfo> progressInfoSelector;

			public static Func<ApplicationInfo, string> applicationNameSelector;

			public static Func<ModuleInfo, string> moduleNameSelector;

			public static Action<double> progressReporter;

			public static readonly DelegateCache ListPredicates = new DelegateCache();

			/// <summary>
			/// True when Constants.IsProtectedModule rejects the module's key.
			/// </summary>
			internal bool IsUnprotectedModule(ModuleInfo module)
			{
				return !Constants.IsProtectedModule(module.Key);
			}

			internal ObjectKey GetAppKey(ApplicationInfo application)
			{
				return application.Key;
			}

			/// <summary>
			/// Same rule as the inline filter in CheckDependenciesAndInstall: with the suppress
			/// flag set only IncompatibleSystem matches, otherwise all three incompatibility kinds
			/// match.
			/// </summary>
			internal bool IsIncompatibleDependency(StatusResult status)
			{
				if (!FeaturesProvider.Values.PGE_SuppressDependencyIncompatibilityDialog)
				{
					return status.DependencyStatus.IsOneOf(new eDependencyStatus[] { eDependencyStatus.IncompatibleSystem, eDependencyStatus.IncompatibleConsumer, eDependencyStatus.IncompatibleProducer });
				}
				return status.DependencyStatus == eDependencyStatus.IncompatibleSystem;
			}

			internal bool IsNotInstalled(StatusResult status)
			{
				return status.DependencyStatus.IsOneOf(new eDependencyStatus[] { eDependencyStatus.NotInstalled });
			}

			internal AppInstallationProgressInfo ToProgressInfo(StatusResult status)
			{
				return new AppInstallationProgressInfo(status.AppKey);
			}

			internal string GetAppName(ApplicationInfo application)
			{
				return application.Name;
			}

			internal string GetModuleName(ModuleInfo module)
			{
				return module.Name;
			}

			internal void ReportProgress(double progress)
			{
			}
		}

		/// <summary>
		/// State of one application install: the key and its text form, the package and its binary,
		/// the list entry and installer, the install source, timing, a download flag and callbacks
		/// for the fetched ApplicationInfo.
		/// </summary>
		internal sealed class InstallRequest
		{
			public ObjectKey appKey;

			public PackageStructure package;

			public ApplicationOrModuleListEntry listEntry;

			public ApplicationInstaller installer;

			public bool isUpgrade;

			public string appKeyText;

			public string sampleName;

			public ObjectKey moduleKey;

			public ApplicationInstallationSource installSource;

			public byte[] packageBinary;

			public Stopwatch stopwatch;

			public bool isDownloadComplete;

			public Action<ApplicationInfo> onAppInfoReceived;

			public Func<ApplicationInfo> appInfoGetter;

			/// <summary>
			/// Picks out the list entry for this request's app by comparing keys with ==.
			/// </summary>
			internal bool MatchesAppKey(ApplicationOrModuleListEntry entry)
			{
				return entry.Key == appKey;
			}

			/// <summary>
			/// Requires installer to be set; asks the installer's presenter for the app's info by
			/// appKey and appKeyText, passing false as the third argument.
			/// </summary>
			internal ApplicationInfo FetchApplicationInfo()
			{
				return installer.presenter.GetApplicationInfoFromServer(appKey, appKeyText, false);
			}
		}

		internal sealed partial class AppInstallWorkflow
		{
			/// <summary>
			/// Completion flag for the workflow; installState holds the InstallRequest it works
			/// with.
			/// </summary>
			public bool isCompleted;

			public InstallRequest installState;
		}
	}
}
