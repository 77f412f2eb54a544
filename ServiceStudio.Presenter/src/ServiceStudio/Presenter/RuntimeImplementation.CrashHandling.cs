/*
 * Handles crashes in the presenter runtime and sends feedback reports. HandleCrash logs the crash
 * to telemetry and may send a crash report. It then decides what the user sees from whether the
 * model is corrupted, how many recoveries are active and the exception type, and closes, reloads
 * or recovers aggregator windows. Recovery saves each active eSpace to a temp file and reopens it
 * in a new aggregator or in a new instance, exiting when a restart is needed. The shared
 * isCrashHandling flag blocks nested handling, and the other methods route feedback to
 * SubmitFeedback or register per-aggregator caches around an action.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model.DependenciesProviders;
using BridaNia.Model.Implementation.Oml;
using BridaNia.Model.Implementation.Oml.Referers;
using BridaNia.Model.Presenter;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Model;
using ServiceStudio.Presenter.AddRemoveReferences;
using ServiceStudio.Presenter.Commands;
using CrashAPI = ServiceStudio.CrashAPI;
using Path = System.IO.Path;


namespace ServiceStudio.Presenter
{
	public partial class RuntimeImplementation: ServiceStudio.Runtime
	{ 
		/// <summary>
		/// The inputs are copied into a CrashContext2 so its SubmitInCriticalSection can be passed
		/// as a callback to the modal dialog. Any exception raised while handling is logged through
		/// the presenter's general logger and swallowed, so a crash handler never throws to its
		/// caller.
		/// </summary>
		private void HandleCrash(FullStackException exception, CrashAPI.ExceptionType exceptionType, PresenterContext context, ITopLevelPresenter presenter, HashSet<ITopLevelPresenter> presenters, bool useAllPresenters, int affectedCount, bool isUIRecovery, string comment, List<FeedbackSubmissionProvider.FeedbackAttachment> attachments, CrashAPI.CrashExperience crashExperience, bool isModelCorrupted, bool includeLogs)
		{
			var crashContext = new CrashContext2();
			crashContext.runtime = this;
			crashContext.useNullPresenters = useAllPresenters;
			crashContext.presenters = presenters;
			crashContext.isModelCorrupted = isModelCorrupted;
			crashContext.comment = comment;
			crashContext.attachments = attachments;
			crashContext.includeLogs = includeLogs;
			crashContext.presenter = presenter;
			// This is set only after this call has claimed isCrashHandling. The finally block then
			// clears the flag only for the call that set it, and a nested call that returns early
			// leaves the outer call's flag in place.
			bool ownsCrashHandling = false;
			try
			{
				// A null list is replaced with an empty one because SubmitInCriticalSection calls
				// ToArray on it.
				if (crashContext.attachments == null)
					crashContext.attachments = new List<FeedbackSubmissionProvider.FeedbackAttachment>();
				// These are the aggregators among the affected presenters. They are refreshed
				// first and reused later for force-closing, recovery and editor cleanup.
				IAggregatorPresenter[] items = crashContext.presenters.OfType<IAggregatorPresenter>().ToArray();
				foreach (IAggregatorPresenter aggregator in items)
					aggregator.RefreshAllPresenters2();
				// Open-model errors show an open error, or a missing-fragment error, with the file
				// path (the attachment name when the path is empty) and the inner exception. Any
				// answer other than Ignore ends handling here. Ignore goes on to crash reporting
				// with the file name recorded, and this branch does not check isCrashHandling.
				if (exceptionType == CrashAPI.ExceptionType.OpenModelException)
				{
					AttachmentException openException = (AttachmentException)exception.ThrownException;
					if (ShowMessage((IBaseTopLevelPresenter)crashContext.presenter, openException.GetBaseException() is Oml.MissingFragmentException ? PresenterMessageId.MissingFragmentError : PresenterMessageId.OpenError, new string[] { (StringUtils.IsEmpty(openException.FilePath) ? openException.AttachmentName : openException.FilePath), openException.InnerException.ToString() }) != ShowMessageResult.Ignore)
						return;
					crashContext.fileName = openException.FilePath;
				}
				else
				{
					// Any other crash type returns at once while another crash is being handled,
					// so a failure inside the handler does not start a second round.
					crashContext.fileName = null;
					if (isCrashHandling)
						return;
				}
				// Invalid referers are flagged only when the presenter has no owner eSpace or the
				// exception's owner key matches that eSpace's key.
				InvalidRefererException invalidRefererException = exception.ThrownException as InvalidRefererException;
				checkInvalidReferers = invalidRefererException != null && (((ICommandTarget)crashContext.presenter).OwnerESpace == null || invalidRefererException.OwnerEspaceKey.Equals(((ICommandTarget)crashContext.presenter).OwnerESpace?.Key));
				isCrashHandling = true;
				ownsCrashHandling = true;
				// Telemetry and the crash report happen only outside UI recovery. The Guid
				// returned by the telemetry call links the later report to this crash event.
				if (!isUIRecovery)
				{
					SegmentationKind? segmentation = context?.SourceAggregator()?.ActiveESpace?.ESpaceType;
					crashContext.crashResult = ServiceStudio.Telemetry.SSTelemetry.Error.Crash(exception.ThrownException, crashContext.isModelCorrupted, exceptionType.ToString(), segmentation, GetCrashExperienceText(crashExperience, crashContext.includeLogs, crashContext.isModelCorrupted), (Dictionary<string, object>)null);
					// Out-of-memory and quota errors show a message naming the OS and stop there,
					// unless the model is corrupted, in which case handling continues to the
					// corrupted-model path.
					if (exception.ThrownException is OutOfMemoryException || ServiceStudio.Common.ExceptionExtensions.IsNotEnoughQuota(exception.ThrownException))
					{
						ServiceStudio.Runtime.Instance.ShowMessage((IBaseTopLevelPresenter)crashContext.presenter, PresenterMessageId.OutOfMemoryError, new string[] { GetOSName() });
						if (!crashContext.isModelCorrupted)
							return;
					}
					else
					{
						// A modal experience on a healthy model submits from a dialog owned by the
						// last presenter, drawn from all top-level presenters when
						// useNullPresenters is set. Otherwise the report is submitted directly.
						// When logs are included, handling ends after submitting.
						if (!crashContext.isModelCorrupted && crashExperience.HasFlag(CrashAPI.CrashExperience.Modal))
						{
							IEnumerable<ITopLevelPresenter> ownerCandidates = crashContext.useNullPresenters ? GetAllTopLevelPresenters() : crashContext.presenters;
							DialogWindowManager.ShowDialogForOwner(ownerCandidates?.LastOrDefault(), crashContext.SubmitInCriticalSection);
						}
						else
							crashContext.SubmitInCriticalSection();
						if (crashContext.includeLogs)
							return;
					}
				}
				// A corrupted model is never kept open. Non-empty error import paths from the
				// aggregators decide which message is shown, and the plural wording is used when
				// affectedCount is above 1. Only a Yes to the autosave message reopens the pending
				// files.
				if (crashContext.isModelCorrupted)
				{
					IEnumerable<string> pagesToImport = (from aggregator in items select aggregator.GeneratedErrorImportFilePath()).Where(p => !string.IsNullOrEmpty(p));
					bool openAnErrorFileForEachEspace = false;
					if (!HasAutoSavedFilesToRecover(pagesToImport))
					{
						ShowMessageFromMessageId(crashContext.presenter, affectedCount > 1 ? PresenterMessageId.InternalServiceStudioErrorModelUnrecoverablePlural : PresenterMessageId.InternalServiceStudioErrorModelUnrecoverable, Array.Empty<string>());
					}
					else
					{
						openAnErrorFileForEachEspace = ShowMessageFromMessageId(crashContext.presenter, affectedCount > 1 ? PresenterMessageId.InternalServiceStudioErrorModelUnrecoverableWithAutosavePlural : PresenterMessageId.InternalServiceStudioErrorModelUnrecoverableWithAutosave, Array.Empty<string>()) == ShowMessageResult.Yes;
					}
					// The owner window is taken before the aggregators are force-closed and is
					// used afterwards to pick the selected presenter for the import.
					IAggregatorWindow toSelectErrorFileTab = crashContext.presenter?.GetOwnerAggregatorWindow();
					foreach (IAggregatorPresenter aggregator in items)
						ForceCloseIfNotFixed(aggregator);
					if (openAnErrorFileForEachEspace && (toSelectErrorFileTab != null))
					{
						CheckForPendingAutoSavedFilesToRecover((toSelectErrorFileTab.SelectedTopLevelPresenter.As<IAggregatorPresenter>()), pagesToImport, true);
					}
					return;
				}
				// At 50 or more active operations, UI recovery stops retrying. Yes recovers the
				// aggregators by restarting the application, and any other answer exits.
				if (isUIRecovery && activeOperations >= 50)
				{
					LogCrashLimitReached();
					if (ShowMessageFromMessageId(crashContext.presenter, affectedCount > 1 ? PresenterMessageId.InternalServiceStudioErrorUIUnrecoverablePlural : PresenterMessageId.InternalServiceStudioErrorUIUnrecoverable, Array.Empty<string>()) == ShowMessageResult.Yes)
						RecoverAggregators(items, true);
					else
						Exit(false, true);
					return;
				}
				// Model, file, lock, plugin and communication errors end after reporting. UI-like
				// errors ask the user, except during UI recovery. The message wording follows
				// affectedCount: 2 or more is plural, 0 uses the zero variant and 1 is singular.
				// Yes closes standalone editors, except for out-of-memory, and any other answer
				// recovers in place without a restart.
				switch (exceptionType)
				{
					case CrashAPI.ExceptionType.DeletedModelElementException:
					case CrashAPI.ExceptionType.WrongModelTypeException:
					case CrashAPI.ExceptionType.MissingModelElementException:
					case CrashAPI.ExceptionType.InvalidPartitionException:
					case CrashAPI.ExceptionType.DuplicatedKeyException:
					case CrashAPI.ExceptionType.EmbeddedEspaceMissingException:
					case CrashAPI.ExceptionType.InvalidEnvironmentModelException:
					case CrashAPI.ExceptionType.OpenModelException:
					case CrashAPI.ExceptionType.InvalidModelException:
					case CrashAPI.ExceptionType.CyclicModelException:
					case CrashAPI.ExceptionType.FolderReadOnlyException:
					case CrashAPI.ExceptionType.RequestLockDeniedException:
					case CrashAPI.ExceptionType.PluginException:
					case CrashAPI.ExceptionType.CommunicationException:
						return;
					case CrashAPI.ExceptionType.UIException:
					case CrashAPI.ExceptionType.TreeGenerationException:
					case CrashAPI.ExceptionType.DiffException:
					case CrashAPI.ExceptionType.CloneException:
					case CrashAPI.ExceptionType.RefactoringCollisionException:
					case CrashAPI.ExceptionType.OutOfMemoryException:
					case CrashAPI.ExceptionType.NoSuchMethodException:
					case CrashAPI.ExceptionType.RenderException:
						if (isUIRecovery)
							return;
						if (ShowMessageFromMessageId(crashContext.presenter, affectedCount > 1 ? PresenterMessageId.InternalServiceStudioErrorUIRecoverablePlural : affectedCount == 0 ? PresenterMessageId.InternalServiceStudioErrorUIRecoverableZero : PresenterMessageId.InternalServiceStudioErrorUIRecoverable, Array.Empty<string>()) == ShowMessageResult.Yes)
						{
							if (exceptionType != CrashAPI.ExceptionType.OutOfMemoryException)
								CloseStandaloneEditors(exceptionType, items, false);
							return;
						}
						RecoverAggregators(items, false);
						return;
					// Nothing is done when there is at most one presenter and it is not an
					// aggregator known to be open (IsClosing is true or null). Otherwise the user
					// is asked, naming the eSpace. Yes keeps everything open, and any other answer
					// force-closes the aggregators.
					case CrashAPI.ExceptionType.LazyLoadException:
						if ((!crashContext.presenters.CountBiggerThan(1) && (crashContext.presenter as IAggregatorPresenter)?.IsClosing != false) || ShowMessageFromMessageId(crashContext.presenter, PresenterMessageId.LazyLoadError, new string[] { ((ESpace.LazyLoadException)exception.ThrownException).ESpaceName }) == ShowMessageResult.Yes)
							return;
						foreach (IAggregatorPresenter aggregator in items)
							ForceCloseIfNotFixed(aggregator);
						return;
					default:
						// An unhandled type throws, and the catch below logs it, so it is recorded
						// without escaping.
						throw new InvalidOperationException(StringResources.LookupString(38799) + exceptionType.ToString());
				}
			}
			catch (Exception e)
			{
				((IExceptionLogger)((IBaseTopLevelPresenter)crashContext.presenter).GetGeneralLogger()).LogException(e, null, null);
				return;
			}
			finally
			{
				// The flag is released even on early returns and exceptions, so a later crash can
				// be handled.
				if (ownsCrashHandling)
					isCrashHandling = false;
			}
		}
		/// <summary>
		/// The state of one <see cref="HandleCrash"/> call. SubmitInCriticalSection sends the crash
		/// report for the affected presenters (all of them when useNullPresenters is set), as an
		/// unrecoverable error when the model is corrupted, tied to the crash telemetry event.
		/// </summary>
		private sealed class CrashContext2
		{
			public RuntimeImplementation runtime;
			public bool useNullPresenters;
			public HashSet<ITopLevelPresenter> presenters;
			public bool isModelCorrupted;
			public string comment;
			public List<FeedbackSubmissionProvider.FeedbackAttachment> attachments;
			public bool includeLogs;
			public ITopLevelPresenter presenter;
			/// <summary>
			/// This is set only for open-model errors and is sent as the report comment when no
			/// comment was given.
			/// </summary>
			public string fileName;
			/// <summary>
			/// This is filled before any submission, since SubmitInCriticalSection runs only on the
			/// non-UI-recovery path after the telemetry call.
			/// </summary>
			public Guid crashResult;

			internal void SubmitInCriticalSection()
			{
				// Passing null presenters makes SubmitFeedback cover all presenters. The comment
				// falls back to the file name of a failed open.
				runtime.SubmitFeedback(useNullPresenters ? null : presenters,
					isModelCorrupted ? FeedbackSubmissionProvider.SubmitFeedbackFrom.UnrecoverableServiceStudioError : FeedbackSubmissionProvider.SubmitFeedbackFrom.ServiceStudioError,
					comment ?? fileName, attachments.ToArray(), null, "", crashResult, false, null, presenter);
			}
		}

		/// <summary>
		/// Logging is skipped when more than 5 operations are active. The message is cut to 2000
		/// characters, with a marker appended when cut: a 2500-character message sends its first
		/// 2000 characters plus the marker. The limit 5 is also sent as a value.
		/// </summary>
		private void LogExceptionToTelemetry(Exception exception, string recoveries, string accumulatedRecoveries, bool closedAggregators, bool finalDecision)
		{
			if (activeOperations > 5)
				return;
			int stackTraceLimit = 2000;
			var st = StringUtils.Left(exception.Message, stackTraceLimit) + (exception.Message.Length > stackTraceLimit ? StringResources.LookupString(38823) : "");
			LogToTelemetry(StringResources.LookupString(38844), new Dictionary<string, string>{ { StringResources.LookupString(38861), recoveries }, { StringResources.LookupString(38855), st }, { StringResources.LookupString(38866), closedAggregators.ToString() }, { StringResources.LookupString(38894), finalDecision.ToString() }, { StringResources.LookupString(38897), 5.ToString() }, { StringResources.LookupString(38450), accumulatedRecoveries } });
		}
		/// <summary>
		/// Records the current active-operation count together with the limit of 50 that
		/// HandleCrash checks.
		/// </summary>
		private void LogCrashLimitReached()
		{
			LogToTelemetry(StringResources.LookupString(38452), new Dictionary<string, string>{ { StringResources.LookupString(38493), activeOperations.ToString() }, { StringResources.LookupString(38506), 50.ToString() } });
		}
		/// <summary>
		/// Downgrades the details to ModalAfterAfterStackImages only when skip is false and both
		/// the requested and the current experience are ModalAfterAfterStackImagesAndFeedback.
		/// Returns whether the change was made.
		/// </summary>
		private static bool ApplyCrashExperienceOverride(CrashAPI.CrashExperience experience, CrashDetails details, bool skip)
		{
			if (skip)
				return false;
			if (experience != CrashAPI.CrashExperience.ModalAfterAfterStackImagesAndFeedback)
				return false;
			if (details.Experience != CrashAPI.CrashExperience.ModalAfterAfterStackImagesAndFeedback)
				return false;
			details.Experience = CrashAPI.CrashExperience.ModalAfterAfterStackImages;
			return true;
		}
		private static string GetCrashExperienceText(CrashAPI.CrashExperience experience, bool includeLogs, bool isModelCorrupted)
		{
			// This is true only when Feedback is combined with other flags. Feedback alone does
			// not count.
			bool hasFeedback = experience != CrashAPI.CrashExperience.Feedback && experience.HasFlag(CrashAPI.CrashExperience.Feedback);
			if (hasFeedback && includeLogs)
				return StringResources.LookupString(38535) + experience.ToString();
			// A corrupted model is always reported as ModalAfterAfterStackImages, whatever
			// experience was requested.
			if (isModelCorrupted)
				return CrashAPI.CrashExperience.ModalAfterAfterStackImages.ToString();
			return experience.ToString();
		}
		/// <summary>
		/// For each aggregator, closes all modal and modeless standalone editors. When no modal
		/// editor's CloseAll returns true, it then reloads or closes the selected main editor. A
		/// failure is swallowed per aggregator, so the remaining aggregators are still processed.
		/// </summary>
		private void CloseStandaloneEditors(CrashAPI.ExceptionType exceptionType, IEnumerable<IAggregatorPresenter> aggregators, bool reload = false)
		{
			foreach (IAggregatorPresenter aggregator in aggregators)
			{
				try
				{
					bool wasForced = false;
					aggregator.ModalStandaloneEditorPresenters.ToArray().Apply(editor =>
					{
						wasForced |= editor.CloseAll();
					});
					aggregator.ModelessStandaloneEditorsPresenters.ToArray().Apply(editor => editor.CloseAll());
					if (!wasForced)
					{
						var editorPresenter = (aggregator.MultipleEditorsPresenter != null ? aggregator.MultipleEditorsPresenter.SelectedEditor : null);
						if (editorPresenter != null)
						{
							if (reload)
							{
								aggregator.MultipleEditorsPresenter.Reload();
							}
							else
							{
								((IEditorPresenterHost)aggregator.MultipleEditorsPresenter).CloseEditor(editorPresenter);
							}
						}
					}
				}
				catch
				{
					// no exception to handle: best effort action
				}
			}
		}
		/// <summary>
		/// Applies recovery to every aggregator, not only those affected by a crash.
		/// </summary>
		internal void RecoverAllAggregators(bool restartApplication)
		{
			RecoverAggregators(Aggregators, restartApplication);
		}
		private void RecoverAggregators(IEnumerable<IAggregatorPresenter> aggregators, bool restartApplication)
		{
			// Single-instance handling is suspended while recovery may open other instances, and
			// it is resumed in finally even when recovery fails.
			SingleInstanceManager.Suspend();
			try
			{
				RecoverAggregatorsCore(aggregators, restartApplication);
			}
			finally
			{
				SingleInstanceManager.Resume();
			}
		}
		/// <summary>
		/// Each aggregator with an active eSpace has its presenter state cleared and a copy saved
		/// to a temp file. Its recovery arguments are the Recover switch, the quoted temp path and
		/// the quoted last save path (empty if never saved). Aggregators without an eSpace are just
		/// closed.
		/// </summary>
		private void RecoverAggregatorsCore(IEnumerable<IAggregatorPresenter> aggregators, bool restartApplication)
		{
			bool anotherInstanceOpened = false;
			foreach (IAggregatorPresenter aggregator in aggregators)
			{
				bool aggregatorClosed = false;
				try
				{
					if (aggregator.ActiveESpace != null)
					{
						string lastSavePath = (aggregator.ActiveESpace.LastSavePath ?? string.Empty);
						string filePath = (Path.GetTempFileName());
						aggregator.ActiveESpace.ClearPresenterState();
						aggregator.TrySaveESpaceCopy(aggregator.ActiveESpace, filePath, true);
						var restartArgs = new String[] { CommandLineSwitchExtensions.ToSwitchString(CommandLineSwitch.Recover), StringUtils.SurroundedInQuotes(filePath), StringUtils.SurroundedInQuotes(lastSavePath) };
						// Restart mode launches a new instance with the arguments joined into one
						// command line. In-place mode opens a new aggregator, closes the old one
						// and feeds it the arguments with quotes stripped, in silent mode.
						if (restartApplication)
						{
							OpenAnotherSSInstance(CollectionsExtensions.StrCat(restartArgs, StringResources.LookupString(38545)).TrimEnd());
							anotherInstanceOpened = true;
						}
						else
						{
							try
							{
								IAggregatorPresenter newAggregator = GetAggregatorFor(aggregator, null, true, aggregator.ActiveESpace.Name, false, false);
								ForceCloseIfNotFixed(aggregator);
								aggregatorClosed = true;
								((ITopLevelPresenter)newAggregator).ServerSilentMode = true;
								try
								{
									((ITopLevelPresenter)newAggregator).HandleCommandLineRequest(restartArgs.Select(switchPart => switchPart.Trim('"')).ToArray(), true, false);
								}
								finally
								{
									((ITopLevelPresenter)newAggregator).ResetServerSilentMode();
								}
							}
							catch
							{
								// A failed in-place recovery switches to restart mode, so later
								// aggregators are also recovered through new instances and the
								// application exits at the end.
								restartApplication = true;
							}
						}
					}
					else
					{
						ForceCloseIfNotFixed(aggregator);
					}
				}
				catch
				{
					restartApplication = true;
				}
				// An aggregator already closed during in-place recovery is skipped. Any other
				// aggregator gets one more best-effort close.
				if (aggregatorClosed)
					continue;
				try
				{
					ForceCloseIfNotFixed(aggregator);
				}
				catch
				{
				}
			}
			// An empty new instance is started only if no recovery instance was opened, so
			// restarting always leaves one running before this one exits.
			if (restartApplication)
			{
				if (!anotherInstanceOpened)
					OpenAnotherSSInstance(string.Empty);
				Exit(false, true);
			}
		}
		/// <summary>
		/// Fixed aggregators and those already closing are left alone.
		/// </summary>
		private static void ForceCloseIfNotFixed(IAggregatorPresenter aggregator)
		{
			if (!(((ITopLevelPresenter)aggregator).IsFixed || aggregator.IsClosing))
				aggregator.ForceClose();
		}

		/// <summary>
		/// The user feedback methods each send the given presenter alone, with backup entries from
		/// CreateBackupEntries. They differ only in the feedback source and the comment prefix.
		/// </summary>
		public override void ShowReportIssueSubmitFeedback(IBaseTopLevelPresenter topLevelPresenter)
		{
			ITopLevelPresenter presenter = topLevelPresenter.Concrete();
			SubmitFeedback(presenter.ToEnumerable(), FeedbackSubmissionProvider.SubmitFeedbackFrom.UserIssueReport, null, CreateBackupEntries(presenter.ToEnumerable(), false), null, "", null, false, null, null);
		}
		public override void ShowUserSubmitFeedback(IBaseTopLevelPresenter topLevelPresenter)
		{
			ITopLevelPresenter presenter = topLevelPresenter.Concrete();
			SubmitFeedback(presenter.ToEnumerable(), FeedbackSubmissionProvider.SubmitFeedbackFrom.UserFeedback, null, CreateBackupEntries(presenter.ToEnumerable(), false), null, "", null, false, null, null);
		}
		public override void ShowUserSubmitFeedbackWithCustomComment(IBaseTopLevelPresenter topLevelPresenter, string commentPrefix)
		{
			ITopLevelPresenter presenter = topLevelPresenter.Concrete();
			SubmitFeedback(presenter.ToEnumerable(), FeedbackSubmissionProvider.SubmitFeedbackFrom.UserFeedback, null, CreateBackupEntries(presenter.ToEnumerable(), false), null, commentPrefix, null, false, null, null);
		}
		public override void ShowUserSubmitFeedbackFromAddRemoveReferences(IBaseTopLevelPresenter topLevelPresenter)
		{
			ITopLevelPresenter presenter = topLevelPresenter.Concrete();
			SubmitFeedback(presenter.ToEnumerable(), FeedbackSubmissionProvider.SubmitFeedbackFrom.UserFeedbackFromAddRemoveReferences, null, CreateBackupEntries(presenter.ToEnumerable(), false), null, "", null, false, null, null);
		}
		public override void ShowUserSubmitFeedbackFromMerge(IBaseTopLevelPresenter topLevelPresenter)
		{
			ITopLevelPresenter presenter = topLevelPresenter.Concrete();
			SubmitFeedback(presenter.ToEnumerable(), FeedbackSubmissionProvider.SubmitFeedbackFrom.UserFeedbackFromMerge, null, CreateBackupEntries(presenter.ToEnumerable(), false), null, "", null, false, null, null);
		}
		/// <summary>
		/// The bundle is registered for the aggregator only while the action runs and is removed in
		/// finally, even if the action throws. UpdateDecorationContextSpace reads it in the
		/// meantime.
		/// </summary>
		internal TData RunWithDecorationContext<TData>(ESpace rootESpace, ESpace possibleDependant, ESpace possibleDependency, IAggregatorPresenter aggregator, Func<TData> action)
		{
			activeDecorationContexts.TryAdd(aggregator, new ESpaceBundle(rootESpace, possibleDependant, possibleDependency));
			try
			{
				return action();
			}
			finally
			{
				activeDecorationContexts.TryRemove(aggregator, out _);
			}
		}
		/// <summary>
		/// With the feature off, the action runs with no cache registered. Otherwise a clone of the
		/// decoration cache for the current login is used. If getting it fails, the error is logged
		/// and a DummyDecorationCache takes its place, so the action still runs.
		/// </summary>
		internal TData RunWithReferencesManager<TData>(IAggregatorPresenter aggregator, ReferencesManager referencesManager, Func<TData> action)
		{
			if (!FeaturesProvider.Values.EnableSendAddRemoveReferencesCaches)
			{
				return action();
			}
			DecorationCache decorationCache;
			try
			{
				decorationCache = DecorationCacheFactory.GetDecorationCache(((ITopLevelPresenter)aggregator).ServerCommunicationsProvider.LoginInfo).Clone();
			}
			catch (Exception ex)
			{
				((IExceptionLogger)((IBaseTopLevelPresenter)aggregator).GetGeneralLogger()).LogException(ex, null, null);
				decorationCache = new DummyDecorationCache();
			}
			referencesCaches.TryAdd(aggregator, (decorationCache, referencesManager));
			try
			{
				return action();
			}
			finally
			{
				referencesCaches.TryRemove(aggregator, out _);
			}
		}
		/// <summary>
		/// Does nothing unless a decoration context is registered for the aggregator. The stored
		/// payload is replaced only when both the bundle and the eSpace are non-null.
		/// </summary>
		internal void UpdateDecorationContextSpace(IAggregatorPresenter aggregator, ESpace eSpace)
		{
			if (!activeDecorationContexts.TryGetValue(aggregator, out var bundle))
			{
				return;
			}
			if (bundle is not null && eSpace is not null)
			{
				bundle.Payload = SerializeSpace(eSpace);
			}
		}
		public override void ShowPlatformServerErrorSubmitFeedback(ESpace eSpace, IEnumerable<MessageDefinition> messages, IBaseTopLevelPresenter topLevelPresenter)
		{
			// A message with the text "Extended" is preferred over one with "Vanilla". First
			// throws InvalidOperationException when neither exists.
			MessageDefinition messageDefinition = messages.FirstOrDefault(msg => msg.Message == "Extended");
			if (messageDefinition == null)
			{
				messageDefinition = messages.First(msg => msg.Message == "Vanilla");
			}
			var m = messageDefinition;
			var errorDetails = m.Message + StringResources.LookupString(38551) + m.Detail + System.Environment.NewLine + m.Description + System.Environment.NewLine + m.ExtraInfo;
			List<FeedbackSubmissionProvider.FeedbackAttachment> extraData = new List<FeedbackSubmissionProvider.FeedbackAttachment>();
			// The eSpace is serialized and attached only when one is given.
			if (eSpace != null)
				extraData.Add(new FeedbackSubmissionProvider.FeedbackAttachment(eSpace.Name + StringResources.LookupString(38548), SerializeSpace(eSpace)));
			SubmitFeedback(topLevelPresenter.Concrete().ToEnumerable(), FeedbackSubmissionProvider.SubmitFeedbackFrom.PlatformServerError, errorDetails, extraData.ToArray(), null, "", null, false, null, null);
		}
		/// <summary>
		/// Publish errors are sent as platform-server errors with no attachments, and the details
		/// are built into the comment text.
		/// </summary>
		public override void ShowSolutionPublishErrorSubmitFeedback(string solutionName, string detail, IBaseTopLevelPresenter topLevelPresenter)
		{
			SubmitFeedback(topLevelPresenter.Concrete().ToEnumerable(), FeedbackSubmissionProvider.SubmitFeedbackFrom.PlatformServerError, StringResources.LookupString(38575) + solutionName + StringResources.LookupString(38564) + detail, new FeedbackSubmissionProvider.FeedbackAttachment[0], null, "", null, false, null, null);
		}
		public override void ShowApplicationPublishErrorSubmitFeedback(string appName, ObjectKey appKey, string solutionName, string detail, IBaseTopLevelPresenter topLevelPresenter)
		{
			// A null appKey adds nothing between the surrounding text pieces.
			SubmitFeedback(topLevelPresenter.Concrete().ToEnumerable(), FeedbackSubmissionProvider.SubmitFeedbackFrom.PlatformServerError, StringResources.LookupString(38586) + appName + StringResources.LookupString(38580) + appKey?.ToString() + StringResources.LookupString(38605) + solutionName + StringResources.LookupString(38617) + detail, new FeedbackSubmissionProvider.FeedbackAttachment[0], null, "", null, false, null, null);
		}

		/// <summary>
		/// Reads and writes the same isAggregatorBusy flag.
		/// </summary>
		public override bool SubmittingFeedback
		{
			get => isAggregatorBusy;
			set => isAggregatorBusy = value;
		}
	}

}
