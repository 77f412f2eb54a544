/*
 * Runs a module in the personal area, or runs a set of its test cases, from the development
 * environment. RunESpace is the entry point. It refuses to start while another server operation is
 * running, logs in, opens a server messages pane and builds a ServerRunProcess. It then takes that
 * process through VerifyRunnable, ExecuteSafely (which saves and serializes the module) and a
 * server version check before Start. ServerRunProcess.InnerExecute publishes the module when its
 * change hash differs from the server's, updates the consumer entry point, starts a debug session
 * and, for tests, calls each test flow over HTTP. It turns the returned assert data into pane
 * messages with navigation and retry actions. VerifyRunnable must come before the save, because
 * the save reads module GUIDs from the manifest that VerifyRunnable loads.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using BridaNia.ObjectKeys;
using BridaNia.Communication;
using BridaNia.Communication.Rest;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Expressions;
using BridaNia.Model.Implementation.Oml;
using BridaNia.Model.Implementation.Oml.Upgrader;
using BridaNia.RuntimeCommon;
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.CrashAPI;
using ServiceStudio.Expressions;
using ServiceStudio.Expressions.ExpressionElements;
using ServiceStudio.Hashes;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.TestFlows;
using static ServiceStudio.Model.TestNodes;
using static ServiceStudio.Presenter.Commands.TestExecutionCommands;
using ServiceStudio.Presenter.Debugger;
using ServiceStudio.Properties;
using ServiceStudio.ServerCommunications;
using ServiceStudio.ServerCommunications.API;
using ServiceStudio.ServerCommunications.Exceptions;
using ServiceStudio.UserSettings;
using ServiceStudio.View;
using ServiceStudio.View.Debugger;
using VariableContainer = ServiceStudio.View.Debugger.VariableContainer;
using BinaryOperator = BridaNia.Model.Implementation.Expressions.BinaryOperator;

namespace ServiceStudio.Presenter.Commands
{
	public partial class Run<ConcreteCommandType> : ServerCommand<ConcreteCommandType, IAggregatorPresenter, AnyRuntimeApplier>
		where ConcreteCommandType : ServerCommand<ConcreteCommandType, IAggregatorPresenter, AnyRuntimeApplier>, new()
	{
		#region additional information
		public IEnumerable<string> RunAffectedFiles;
		#endregion

		protected override CommandResult RecorderExecute(IAggregatorPresenter target, IPresenter targetPresenter, string additionalInfo = null)
		{
			// A process left running for this aggregator is stopped first, so the recorded run
			// starts from a state with no server operation in progress.
			ServerProcess serverOperation = ServerProcess.GetStartedESpaceServerProcess(targetPresenter.Aggregator());
			if (serverOperation != null)
			{
				serverOperation.Stop();
				serverOperation = ServerProcess.GetStartedESpaceServerProcess(targetPresenter.Aggregator());
			}

			// After the stop, the lookup is expected to find nothing; a leftover process would
			// make RunESpace refuse to run.
			DebugExtensions.MustNotBeSet(serverOperation);
			// The additional info is deliberately not forwarded to the base recorder, which
			// receives null.
			CommandResult result = base.RecorderExecute(target, targetPresenter, null);
			// The base execution only starts the run, so this polls every 500 ms until no started
			// process remains; the recorded result is returned only once the server work has
			// ended.
			serverOperation = ServerProcess.GetStartedESpaceServerProcess(targetPresenter.Aggregator());
			while (serverOperation != null)
			{
				// Wait until the server operation is completed
				Thread.Sleep(500);
				serverOperation = ServerProcess.GetStartedESpaceServerProcess(targetPresenter.Aggregator());
			}

			return result;
		}

		protected override string GetDisplayName(IAggregatorPresenter target, IPresenter targetPresenter)
		{
			// When logged in, the tooltip names the personal area the run will publish to, taken
			// from the concrete communications provider.
			if (target.ServerCommunicationsProvider.IsLoggedIn)
			{
				return string.Format(Resources.RunBackendWithPublishGenericInvalidateCachesTooltip, target.ServerCommunicationsProvider.Concrete().GetPersonalAreaName());
			}
			else
			{
				return base.GetDisplayName(target, targetPresenter);
			}	
		}

		protected override bool InnerCanExecute(IAggregatorPresenter target)
		{
			// Running needs an open module, and content modules are excluded by key.
			return target.ActiveESpace != null && !Constants.IsContentESpace(target.ActiveESpace.Key);
		}

		protected override CommandResult InnerExecute(IAggregatorPresenter target, IPresenter targetPresenter)
		{
			// An empty test list makes RunESpace run the application rather than tests.
			return RunESpace(target.ActiveESpace, Enumerable.Empty<AbstractTestCase>(), this, target, targetPresenter);
		}
		
		#region actual run command execution
		internal static CommandResult RunESpace(ESpace eSpace, IEnumerable<AbstractTestCase> testCases, ICommand command, ICommandTarget commandTarget, IPresenter presenter)
		{
			// The aggregator is used throughout as the access token for login, panes and publish
			// settings.
			IAggregatorPresenter accessToken = presenter.Aggregator();
			bool isRunningTests = !testCases.IsEmpty();
			// In interactive sessions the test cases being run are selected in the tree first,
			// which may switch the tree tab.
			if (isRunningTests && !accessToken.IsUnattended)
			{
				accessToken.HandleCommandComplete(CommandResult.Select(testCases.Cast<AbstractObject>()).AllowingToChangeESpaceTreeTab());
			}

			// Only one server operation may run per aggregator. If one is active, the user is told
			// which verb is running and no pane is opened.
			ServerProcess publishPanelServerProcess = ServerProcess.GetStartedESpaceServerProcess(presenter.Aggregator());
			if (publishPanelServerProcess != null)
			{
				Runtime.Instance.ShowMessage(presenter.Aggregator, PresenterMessageId.ServerOperationsRunning, publishPanelServerProcess.ServerOperationVerb, eSpace.Name);
				return null;
			}

			// Tests always run against the module itself, while an application run goes through
			// the entry-point list, which can map this module to a different entry module.
			ObjectKey eSpaceKey = isRunningTests ? eSpace.Key : presenter.Aggregator().EntryPointsList.GetEntryESpaceKeyFor(eSpace);

			string eSpaceEntryPointName = isRunningTests
											  ? eSpace.Name
											  : eSpaceKey.Equals(eSpace.Key) ? eSpace.Name : presenter.Aggregator().EntryPointsList.GetEntryESpaceNameFor(eSpace);
			// The value is passed as the third argument of NewServerMessagesPane. It starts at 2
			// when the module is its own entry point and at 3 otherwise, drops by one for a
			// never-saved module and rises by one for a test run. Examples: a saved module that is
			// its own entry, no tests, gives 2; an unsaved module under another entry, running
			// tests, gives 3 - 1 + 1 = 3.
			int serverOperationId = eSpace.Name == eSpaceEntryPointName ? 2 : 3;

			if (eSpace.LastSavePath == null)
			{
				serverOperationId--;
			}

			if (isRunningTests)
			{
				serverOperationId++;
			}

			// Login is only attempted for publishable modules. A failed or cancelled login ends
			// the command silently with no pane.
			if (eSpace.CanBePublished(presenter.Aggregator))
			{
				// Do not forward a HostInfo, because the login to run is only for the PA, and not for other environments.
				if (!ServerOperations.Login(accessToken, null))
				{
					return null;
				}
			}
		
			if (!accessToken.IsUnattended)
			{
				// With sharing enabled, the publish target is forced to the personal area before
				// the pane is created.
				if (accessToken.IsPTASharingEnabled())
				{
					accessToken.PublishInfoProvider.SetCurrentPublishArea(accessToken.PublishInfoProvider.PersonalArea);
				}
			}

			int serverOperationIdentifier = accessToken.NewServerMessagesPane(
				eSpace, 
				isRunningTests ? ServiceStudio.Properties.Resources.RunningTestsServerOperationName : ServiceStudio.Properties.Resources.RunningApplicationServerOperationName, 
				serverOperationId);

			ServerRunProcess runProcess = null;
			try
			{
				// The publishability check is repeated inside the try so the failure is reported
				// in the pane just opened, together with a retry button.
				if (!eSpace.CanBePublished(presenter.Aggregator))
				{
					MessageDefinition failMessage = MessageDefinition.GetMessage(PresenterMessageId.FileSave_Errors_Run,
						isRunningTests ? ServiceStudio.Properties.Resources.RunningTestsServerOperationName : ServiceStudio.Properties.Resources.RunningTestServerOperationName);
					ReportRunError(accessToken, commandTarget, presenter, serverOperationIdentifier, command, testCases,
					                failMessage);
					return null;
				}

				// The test cases are sorted so that execution order is fixed no matter how the
				// user selected them.
				runProcess = new ServerRunProcess(command, commandTarget, presenter, serverOperationIdentifier,
				                                   eSpace, eSpaceEntryPointName,
				                                   eSpaceKey,
				                                   DateTime.Now,
				                                   testCases.OrderBy(p => p).ToArray() /* The order of AST execution (for testing) is always the same, despite of the selection order */);

				// VerifyRunnable loads the server manifest that the later save depends on, so it
				// must succeed before ExecuteSafely is called. Its failure messages are already in
				// the pane; here the operation is only closed as failed.
				if (!ServiceStudio.Runtime.Instance.DoVerySlowOperation(accessToken, StringResources.LookupString(278740), () => runProcess.VerifyRunnable(), VerySlowOperationId.Run))
				{
					accessToken.GetServerMessagesPanePresenter(serverOperationIdentifier)?.EndServerOperation(false);
					return null;
				}

				// ExecuteSafely saves and serializes the module. On failure it has already added a
				// message and a retry button.
				if (!runProcess.ExecuteSafely())
				{
					accessToken.GetServerMessagesPanePresenter(serverOperationIdentifier)?.EndServerOperation(false);
					return null;
				} 

				// Any debug session on this module is stopped before publishing so the new run can
				// start its own session.
				DebuggerManager.StopDebugSession(presenter.Aggregator(), eSpace, false, true, false);

				if (!accessToken.IsUnattended && accessToken.IsPTASharingEnabled())
				{
					int latestServerVersion;
					VersionComparisonResult vcr;
					// The version check may ask the user to merge. Its latest server version is
					// stored on the module whatever the outcome.
					MergeOperationResult result =
						ServerOperations.CheckAgainstServerVersionForRun(accessToken, eSpace, true, out latestServerVersion, out vcr);

					eSpace.LastComparedToVersion = latestServerVersion;

					// Any answer other than Override aborts this run. MergeAndPublish repeats the
					// whole command, recording the solved conflict version, but only if Run can
					// still execute; otherwise the compared version is reset to 0.
					if (result != MergeOperationResult.Override)
					{
						accessToken.GetServerMessagesPanePresenter(serverOperationIdentifier)?.EndServerOperation(false);

						if (result == MergeOperationResult.MergeAndPublish)
						{
							if (AutoRegistryType<Run>.Instance.InnerCanExecute(accessToken))
							{
								eSpace.LastSolvedConflictVersion = latestServerVersion;
								return CommandResult.RepeatCommand();
							}
						}
						eSpace.LastComparedToVersion = 0;
						return null;
					}

					// Proceeding with Override clears any previously solved conflict version.
					eSpace.LastSolvedConflictVersion = 0;
				}

				// Start hands the process to the base ServerProcess, which runs InnerExecute; from
				// then on the process counts as executing.
				runProcess.Start(null, "");
			}
			catch (NotLoggedInException)
			{
				// Both exception types are reported in the same pane with a retry button; the
				// method still returns null.
				MessageDefinition failMessage = MessageDefinition.GetMessage(ServerCommunicationsMessageId.NotLoggedInError);
				ReportRunError(accessToken, commandTarget, presenter, serverOperationIdentifier, command, testCases,
				                failMessage);
			}
			catch (BridaNia.Communication.Identity.Exceptions.CommunicationException e)
			{
				MessageDefinition failMessage = e.ToMessageDefinition(presenter.Aggregator.ServerCommunicationsProvider.LoginInfo.HostInfo);
				ReportRunError(accessToken, commandTarget, presenter, serverOperationIdentifier, command, testCases,
				                failMessage);
			}
			finally
			{
				// A process that was created but never started, because of an early return or an
				// exception, is removed from the pending list so it does not block later server
				// operations.
				if (runProcess != null)
				{
					if ((!runProcess.IsExecuting))
					{
						runProcess.TryRemovePending(out _);
					}
				}
			}

			return null;
		}

		internal static PackageManifest LoadHashset(IAggregatorPresenter aggregator, ServerCommunicationsProvider provider, ObjectKey objectKey,
		                                                    out PackageManifest.StatusCode statusCode)
		{
			string status = null;
			string guidList = null;
			// The debugger service call runs as a slow operation and returns the hash fragments as
			// XML text, with status and GUID list as out strings.
			string hashsetFragments = ServiceStudio.Runtime.Instance.DoSlowOperation(aggregator, () => provider.DebuggerService.GetHashsetFragments(objectKey, out status, out guidList));
			// A non-Ok status returns null while the caller keeps the status code to explain why.
			statusCode = PackageManifest.ParseStatus(status);
			if (statusCode != PackageManifest.StatusCode.Ok)
			{
				return null;
			}
			// An Ok status with no fragments also yields null; VerifyRunnable reports this as a
			// generic server error.
			if (StringUtils.IsEmpty(hashsetFragments))
			{
				return null;
			}
			// The manifest pairs the parsed fragment XML with the set of GUIDs parsed from the
			// list string.
			return new PackageManifest(XDocument.Load(new StringReader(hashsetFragments)), GuidListParser.ParseGuidSet(guidList));
		}

		private static void ReportRunError(IAggregatorPresenter aggregator, ServiceStudio.Commands.ICommandTarget commandTarget, IPresenter presenter, int operationId, ICommand command,
			IEnumerable<AbstractTestCase> testCases, MessageDefinition message)
		{
			// With no pane for this operation id, nothing is shown and no retry is offered.
			IServerMessagesPanePresenter pane = aggregator.GetServerMessagesPanePresenter(operationId);
			if (pane != null)
			{
				// The retry action re-executes the same command on the same target and presenter.
				// Its label depends on whether tests were being run.
				pane.AddMessage(message, false);
				// Always try to keep the commands retry functionality
				pane.EndServerOperation(false, Triplet.Create(testCases.IsEmpty() ? Resources.RetryExecution : Resources.RetryTests, 
						Icon.Empty, 
						(Action)(() => command.Execute(commandTarget, presenter))));
			}
		}
		#endregion
		
		private sealed partial class ServerRunProcess : ServerProcess
		{
			/// <summary>
			/// Entry module name fixed at construction; InnerExecute compares it with the module
			/// name to decide whether a consumer update is needed.
			/// </summary>
			private readonly string _rootESpaceEntryPointName;
			/// <summary>
			/// Key of the entry module, passed as the session key when the debug session starts.
			/// </summary>
			private readonly ObjectKey sessionKey;
			/// <summary>
			/// Time the run began, used to compute LastRunDuration after a publish.
			/// </summary>
			private DateTime _startTime;
			/// <summary>
			/// Sorted test cases; an empty array means an application run, and most branches in
			/// this class switch on that.
			/// </summary>
			private readonly AbstractTestCase[] testCases;
			/// <summary>
			/// Manifest loaded by VerifyRunnable; SaveBeforeRun reads its ModuleGuids, so it must
			/// be set before saving.
			/// </summary>
			private PackageManifest _eSpaceOmlPayload;

			/// <summary>
			/// An empty test array selects the Run operation type and labels; otherwise the Test
			/// type and test labels are used.
			/// </summary>
			public ServerRunProcess(ServiceStudio.Commands.ICommand command, ServiceStudio.Commands.ICommandTarget commandTarget, IPresenter presenter, int operationId, ESpace eSpace, string rootEntryPointName, ObjectKey entryPointKey, DateTime startTime,
			              AbstractTestCase[] tests) :
				base(command, commandTarget, presenter, operationId, tests.IsEmpty() ? ServerOperationType.Run : ServerOperationType.Test, 
					 tests.IsEmpty() ? Resources.Running : Resources.RunningTests, 
					 tests.IsEmpty() ? ServiceStudio.Properties.Resources.RunningApplicationServerOperationName : ServiceStudio.Properties.Resources.RunningTestsServerOperationName, 
					 eSpace)
			{
				_rootESpaceEntryPointName = rootEntryPointName;
				sessionKey = entryPointKey;
				_startTime = startTime;
				testCases = tests;
			}

			/// <summary>
			/// The retry button label follows the same run-or-test rule as the constructor.
			/// </summary>
			protected override string RetryButtonMessage => testCases.IsEmpty() ? Resources.Run : Resources.RunTests;

			protected override Icon RetryButtonIcon => Icon.Empty;

			public bool VerifyRunnable()
			{
				PackageManifest.StatusCode statusCode;
				// The result is stored in the field because SaveBeforeRun later needs its module
				// GUIDs.
				_eSpaceOmlPayload = LoadHashset(targetPresenter.Aggregator(),
				                                              targetPresenter.Aggregator.ServerCommunicationsProvider.Concrete(),
				                                              ESpace.Key, out statusCode);
				if (statusCode != PackageManifest.StatusCode.Ok)
				{
					ReportStatusError(targetPresenter, ServerOperationId, statusCode);
					return false;
				}

				if (_eSpaceOmlPayload == null)
				{
					AddServerMessage(MessageDefinition.GetMessage(PresenterMessageId.Run_Error, Resources.Server));
					return false;
				}

				// A manifest built with a different hash algorithm version cannot be compared with
				// local hashes, so the user is offered a publish instead.
				if (_eSpaceOmlPayload.FormatVersion != ModelConstants.HashAlgorithmVersion)
				{
					AddServerMessage(MessageDefinition.GetMessage(PresenterMessageId.Run_WrongSSVersion, ESpace.Name));
					AddPublishButton();
					return false;
				}

				// The change reporter compares the module against the server manifest. Any message
				// it produces blocks the run and offers a publish.
				ESpaceChangeReporter helper = new ESpaceChangeReporter(ESpace, _eSpaceOmlPayload, false);

				if (helper.Message != null)
				{
					AddServerMessage(helper.Message);
					AddPublishButton();
					return false;
				}

				return true;
			}

			private void ReportStatusError(IPresenter presenter, int operationId, PackageManifest.StatusCode statusCode)
			{
				// Each known status gets its own message; only OneCPRequired also offers a
				// publish. Unknown codes fall back to a generic error that includes the code's
				// text.
				switch (statusCode)
				{
					case PackageManifest.StatusCode.DevelopmentOnly:
						AddServerMessage(MessageDefinition.GetMessage(PresenterMessageId.Run_DevModeOnly));
						return;
					case PackageManifest.StatusCode.OneCPRequired:
						AddServerMessage(MessageDefinition.GetMessage(PresenterMessageId.Run_NotPublished));
						AddPublishButton();
						return;
					case PackageManifest.StatusCode.PermissionDenied:
						AddServerMessage(MessageDefinition.GetMessage(PresenterMessageId.Run_NoPermission));
						return;
					default: 
						AddServerMessage(MessageDefinition.GetMessage(PresenterMessageId.Run_Error, Resources.Server + @" " + statusCode));
						return;
				}
			}

			public bool ExecuteSafely()
			{
				// SafeExecute treats exceptions as save-file errors and maps them to false, so the
				// caller only sees a boolean.
				bool saved = ServiceStudio.Runtime.SafeExecute<bool>(ExceptionType.SaveFile, e => false, SaveBeforeRun, targetPresenter.GetPresenterContext());
				if (!saved)
				{
					AddServerMessage(MessageDefinition.GetMessage(PresenterMessageId.FileSave_NotPossible_Run));
					AddRetryButton();
				}
				return saved;
			}

			protected override bool InnerExecute(CancellationToken token)
			{
				ServerCommunicationsProvider communicationsProvider = targetPresenter.Aggregator.ServerCommunicationsProvider.Concrete();
				string oldRootESpaceEntryPointName = _rootESpaceEntryPointName;

				// The first pane step announces the personal area update before anything is sent.
				AddStep(PresenterMessageId.Run_UpdatePTA, true);

				AssemblyInfoForDebugger assemblyInfoForDebugger;
				try
				{
					// GetAssemblyInfo may fail
					assemblyInfoForDebugger = communicationsProvider.DebuggerService.GetAssemblyInfo(ESpace, oldRootESpaceEntryPointName, true);
				}
				catch
				{
					assemblyInfoForDebugger = null;
				}

				if (token.IsCancellationRequested)
				{
					return false;
				}

				// Test runs require the module to be in debug mode on the server.
				if (!testCases.IsEmpty())
				{
					//For running tests, we need the module to already be in debug mode.
					if (assemblyInfoForDebugger == null || assemblyInfoForDebugger == AssemblyInfoForDebugger.Invalid)
					{
						// When the first lookup gave no usable info, a second lookup with false as
						// third argument is tried; only a returned info that is not in debug
						// blocks the tests, while a null result lets them continue.
						AssemblyInfoForDebugger assemblyInfoForEntryPointWithTests = communicationsProvider.DebuggerService.GetAssemblyInfo(ESpace, oldRootESpaceEntryPointName,
						                                                                                                false);

						if (assemblyInfoForEntryPointWithTests != null && !assemblyInfoForEntryPointWithTests.InDebug)
						{
							AddServerMessage(MessageDefinition.GetMessage(PresenterMessageId.Tests_NotInDebugMode));
							return false;
						}
					}
					else if (!assemblyInfoForDebugger.InDebug)
					{
						AddServerMessage(MessageDefinition.GetMessage(PresenterMessageId.Tests_NotInDebugMode));
						return false;
					}
				}

				// The module is treated as unchanged only when the server info is valid and its
				// hash equals the local Changes hash; in that case nothing is published.
				bool noChanges = assemblyInfoForDebugger != null && assemblyInfoForDebugger != AssemblyInfoForDebugger.Invalid &&
				                 assemblyInfoForDebugger.Hash == ESpace.GetHash(HashType.Changes);

				//update the eSpace to the server if necessary
				if (!noChanges)
				{
					// Publishing a changed module also records it among recent modules for this
					// host.
					Settings.Instance.StoreRecentModule(new RecentItemInfo
					{
						HostInfo = communicationsProvider.LoginInfo.HostInfo,
						ESpace = ESpace.Name,
						ESpaceKey = ESpace.Key.ToString(),
						ApplicationKey = ESpace.PendingApplicationKey?.ToString(),
						ApplicationIsIsolated = ESpace.IsInIsolated,
						Path = ESpace.LastSavePath,
						LastOpenedDate = DateTime.UtcNow
					});

					// Publishing may throw for some error codes; the others come back as messages
					// that ProcessMessages evaluates below.
					IEnumerable<IMessage> errors = PublishToServer(communicationsProvider);
					if (token.IsCancellationRequested)
					{
						return false;
					}

					if (ConcreteAggregator != null && ConcreteAggregator.IsPTAVersioningOrSharingEnabled())
					{
						// With PTA versioning or sharing, a never-saved module is marked saved
						// with the bytes just published.
						if (ESpace.LastSavePath == null)
						{
							ESpace.MarkAsSaved(eSpaceBytes);
						}

						ConcreteAggregator.RefreshAfterLoad();
						ConcreteAggregator.PublishInfoProvider.IsUsingPTA = true;

						if (ConcreteAggregator.IsPTAVersioningEnabled())
						{
							// Under versioning, the module is flagged as pending sync for this
							// host.
							Settings.Instance.SynchedPTAModules.MarkPTAModuleAsPending(communicationsProvider.LoginInfo.HostInfo.HostName, ESpace.Key.ToString());
						}
					}

					if (!ProcessMessages(ESpace, errors, String.Empty))
					{
						return false;
					}

					// When the module is not its own entry point, the consumer entry module is
					// updated as well, whether or not it needed it.
					if (ESpace.Name != oldRootESpaceEntryPointName)
					{
						AddStep(PresenterMessageId.Run_UpdateConsumerPTA, true, oldRootESpaceEntryPointName, ESpace.Name);
						// Always publish the consumer
						errors = PushToConsumer(communicationsProvider, oldRootESpaceEntryPointName);
						if (!ProcessMessages(ESpace, errors, String.Empty))
						{
							return false;
						}
					}
				}
				else
				{
					// Unchanged modules still show the consumer step, but nothing is pushed.
					if (ESpace.Name != oldRootESpaceEntryPointName)
					{
						AddStep(PresenterMessageId.Run_UpdateConsumerPTA, true, oldRootESpaceEntryPointName, ESpace.Name);
					}
				}

				if (!noChanges)
				{
					// Only runs that published record a duration. Math.Max clamps a negative
					// interval, for example after a clock change, to 0.
					ESpace.LastRunDuration = Math.Max(DateTime.Now.Subtract(_startTime).TotalSeconds, 0);
				}

				if (token.IsCancellationRequested)
				{
					return false;
				}

				if (testCases.IsEmpty())
				{
					AddServerMessage(MessageDefinition.GetMessage(PresenterMessageId.Run_FinishOk, communicationsProvider.LoginInfo.HostInfo.GetCompleteHostName(), ESpace.Name));

					// An application run offers its web entry points as a button. The default web
					// entry is preselected when there is one, otherwise the first listed entry.
					IEnumerable<PTAEntryPointsList.EntryPoint> webEntryPoints = targetPresenter.Aggregator().EntryPointsList.GetEntryPointsListFor(ESpace);

					WebEntry defaultWebEntry = ESpace.GetAllChildrenOfType<WebEntry>().FirstOrDefault(x => x.IsDefault);

					if (!webEntryPoints.IsEmpty())
					{
						var buttonAndOptions = new ButtonWithOptions(ESpace,
																	 Resources.ExecuteThisAction, Icon.Empty, Resources.AdditionalEntryPoints,
																	 webEntryPoints.Select(p => Pair.Create(p.Name, (object)p)),
		                                                             (object)(defaultWebEntry != null ? new PTAEntryPointsList.EntryPoint(defaultWebEntry) : webEntryPoints.First()),
																	 selectedOption =>
																	 {
																		 // A null selection, for example a dismissed choice,
																		 // does nothing and leaves the operation unfinished.
																		 if (selectedOption == null)
																		 {
																			 return;
																		 }
																		 PTAEntryPointsList.EntryPoint preferredEntryPoint = (PTAEntryPointsList.EntryPoint)selectedOption;
																		 // The browser is opened through the old root entry
																		 // name, and the operation is marked finished only
																		 // after that.
																		 OpenInBrowserUtils.Execute(oldRootESpaceEntryPointName, preferredEntryPoint.Name,
																		                           targetPresenter.Aggregator(), true, true, ESpace, preferredEntryPoint.WebEntry.Parent as AbstractFlow, null);
																		 MarkFinished();
																	 });
						AddButtonWithOptions(buttonAndOptions);
					}
				}

				bool runDebugSuccess = true;

				// The debug session starts when a concrete aggregator exists or when tests run.
				// For tests, the two flags passed as !testCases.IsEmpty() are true.
				if (ConcreteAggregator != null || !testCases.IsEmpty())
				{
					runDebugSuccess = DebuggerManager.StartDebugSession(targetPresenter.Aggregator(), ESpace, oldRootESpaceEntryPointName, sessionKey,
						!testCases.IsEmpty(),
						DebugSessionTarget.PersonalArea,
						!testCases.IsEmpty(),
						AddServerMessage, CancellationToken.None);
				}

				if (!runDebugSuccess)
				{
					return false;
				}

				// An application run ends here with success; the test loop below only runs for
				// tests.
				if (testCases.IsEmpty())
				{
					return true;
				}

				// Tests are only called once a debug session has connected, because the failure
				// context is read from the debugger.
				while (!DebuggerManager.HasConnectedDebugSessions(targetPresenter.Aggregator()))
				{
					Thread.Sleep(0);
				}

				try
				{
					// The test step number follows the save step: 3 when the module has a save
					// path, 2 otherwise.
					AddServerStepMessage(ESpace.LastSavePath == null ? 2 : 3, MessageDefinition.GetMessage(PresenterMessageId.RunningTests), true);
					IServerMessagesPanePresenter overviewPane = GetServerMessagesPanePresenter();

					HashSet<AbstractTestCase> testsFailedNotPassed = new HashSet<AbstractTestCase>();

					foreach (AbstractTestCase e in testCases)
					{
						AddServerMessage(MessageDefinition.GetMessage(PresenterMessageId.TestRunning, e.Name));

						// Each test is marked running before its call and marked passed or failed
						// afterwards.
						Command.ExecuteReadOnly(targetPresenter.GetPresenterContext(), "Run Test Case Read", () => e.MarkAsRunning());

						try
						{
							// The call runs with this test set as the debugger's current test
							// case, so GetTestExecutionFailureContext can report where it failed.
							DebuggerManager.SetCurrentTestCaseIn(e, () =>
							{
								// The URL targets the test flow entry point, named by the test
								// flow prefix followed by the test case name.
								Uri testUrl = communicationsProvider.DebuggerService.GetEntryPointUri(ESpace.Name, ESpace.IsNewRuntime, true,
																									  Constants.TestFlowPrefix + e.Name, true, null);

								e.LastRun = DateTime.Now;

								Stopwatch testRunTime = new Stopwatch();
								testRunTime.Start();

								HttpRequestParameters parameters = new HttpRequestParameters(testUrl);
								// The HTTP GET returns the assert data as text, and the stopwatch
								// times only this call.
								string runResult = communicationsProvider.RestService.Get(parameters).GetStringResult();

								testRunTime.Stop();
								e.LastRunDuration = testRunTime.Elapsed;
								Triplet<AbstractObject, AbstractAssert, IEnumerable<VariableContainer>> failContext =
									DebuggerManager.GetTestExecutionFailureContext(targetPresenter.Aggregator(), e);

								overviewPane?.EnsureIsOpen();
								if (!ProcessTestResult(e, runResult, failContext, overviewPane))
								{
									testsFailedNotPassed.Add(e);
								}
							});
						}
						catch (Exception exception)
						{
							Command.ExecuteReadOnly(targetPresenter.GetPresenterContext(), "Run Test Case Read", () => e.MarkAsFailed());
							// An exception marks the test failed and is rethrown as a
							// CommunicationException, which ends the loop early; the finally below
							// still stops the debug session.
							throw new BridaNia.Communication.Identity.Exceptions.CommunicationException(exception);
						}
					}

					if (!testsFailedNotPassed.IsEmpty())
					{
						// When FirstIfSingleOrDefault yields a test case, only that one is offered
						// for retry; otherwise all failed tests are retried together.
						AbstractTestCase testCaseToRetry = testsFailedNotPassed.FirstIfSingleOrDefault();
						if (testCaseToRetry != null)
						{
							AddButton(targetPresenter.Aggregator(), ServerOperationId, Resources.RetryExecution, RetryButtonIcon,
									 () => AutoRegistryType<RunSelectedTestCase>.Instance.Execute(testCaseToRetry, targetPresenter));
						}
						else
						{
							AddButton(targetPresenter.Aggregator(), ServerOperationId, Resources.RetryTests, RetryButtonIcon,
									 () => AutoRegistryType<RunSelectedTestCases>.Instance.Execute(
										 testsFailedNotPassed.ToCommandTarget(), targetPresenter));
						}
					}
				}
				finally
				{
					// The debug session is stopped after tests whether they passed, failed or
					// threw, and the debugger pane icon is refreshed.
					DebuggerManager.StopDebugSession(targetPresenter.Aggregator(), ESpace, false, false, false);
					ConcreteAggregator?.BottomPanePresenter.RefreshDebuggerPaneIconAndToolTip();
				}

				return true;
			}

			private IEnumerable<IMessage> PublishToServer(ServerCommunicationsProvider communicationsProvider)
			{
				string result, errorCode;

				// The error code is a string out parameter. Four codes add a message to the
				// publish result and "Error" throws. Any unknown code throws
				// InvalidOperationException.
				IEnumerable<IMessage> messages = communicationsProvider.PublishPTA(ESpace, eSpaceBytes, false, out result, out errorCode);

				if (!StringUtils.IsEmpty(errorCode))
				{
					switch (errorCode)
					{
						case "Error":
							{
								throw new BridaNia.Communication.Identity.Exceptions.CommunicationExceptionWithMessageId(PresenterMessageId.Run_Error, result);
							}

						case "ConnectionError":
							{
								messages = messages.Concat(MessageDefinition.GetMessage(PresenterMessageId.Run_ConnectionError).ToIMessage());
								break;
							}

						case "DevelopmentOnly":
							{
								messages = messages.Concat(MessageDefinition.GetMessage(PresenterMessageId.Run_NotPublished).ToIMessage());
								// This code also offers a publish button, matching the
								// OneCPRequired status handling.
								AddPublishButton();
								break;
							}

						case "DevDependentHasDependees":
							{
								messages = messages.Concat(MessageDefinition.GetMessage(PresenterMessageId.UnavailableOperation, result).ToIMessage());
								break;
							}

						case "NoPermission":
							{
								messages = messages.Concat(MessageDefinition.GetMessage(PresenterMessageId.Run_NoPermission).ToIMessage());
								break;
							}

						default:
							{
								throw new InvalidOperationException(@"Error code not recognized " + errorCode);
							}
					}
				}

				return messages;
			}

			private IEnumerable<IMessage> PushToConsumer(ServerCommunicationsProvider communicationsProvider, string oldRootESpaceEntryPointName)
			{
				return communicationsProvider.PushProducerToConsumer(ESpace, oldRootESpaceEntryPointName);
			}

			private void AddTestResultMessage(IServerMessagesPanePresenter resultsPanePresenter, AbstractTestCase testCase, MessageDefinition message)
			{
				// Without a results pane, the message carries the key, the last run time and the
				// duration in whole milliseconds, joined by commas. For example, a run of 1.5 s
				// adds 1500 as the last field.
				if (resultsPanePresenter == null)
				{
					message.ExtraInfo = testCase.Key.DatabaseValue() + "," + ScriptableBuiltInFunction.DateTimeToText(testCase.LastRun) + "," +
					                  (long)testCase.LastRunDuration.TotalMilliseconds;
				}

				AddServerMessage(message);
			}

			private bool ProcessTestResult(AbstractTestCase testCase, string result,
			                                            Triplet<AbstractObject, AbstractAssert, IEnumerable<VariableContainer>> failInfo,
			                                            IServerMessagesPanePresenter resultsPanePresenter)
			{
				string finalResult;
				const string @namespace = "http://www.bridania.com/internal/assertdata";

				XNamespace ns = XNamespace.Get(@namespace);
				// The result must contain "<tests xmlns"; parsing starts at its first occurrence,
				// skipping anything before it.
				using (XElementReader resultReader = new XElementReader(result.Substring(result.IndexOf("<tests xmlns")).ToStream()))
				{
					XElement assertData = resultReader.ToXElement();
					// The root is looked up both in the assert data namespace and without a
					// namespace.
					XElement root = assertData.Element(ns + "tests") ?? assertData.Element("tests");
					XElement list = root.Element(root.Name.Namespace + "list");
					// The list's child elements are removed so that its Value holds only its own
					// text, which is the overall result, for example "passed".
					list?.Elements().ToArray().Apply(p => p.Remove());
					finalResult = list?.Value.Trim();
				}

				// The last pane message, presumably the one announcing this test, is removed and
				// replaced by the result message.
				resultsPanePresenter?.RemoveLastMessage();

				if (finalResult == "passed")
				{
					Command.ExecuteReadOnly(targetPresenter.GetPresenterContext(), "Marking Test Case as passed", () => testCase.MarkAsPassed());
					AddTestResultMessage(resultsPanePresenter, testCase, MessageDefinition.GetMessage(PresenterMessageId.TestPassed, testCase.Name));
					resultsPanePresenter?.SetTestInteractionItems(testCase, CreateObjectInteraction(testCase));
					return true;
				}
				//else we need to determine the cause
				Command.ExecuteReadOnly(targetPresenter.GetPresenterContext(), "Marking Test Case as failed", () => testCase.MarkAsFailed());
				// A failure object from the debugger takes precedence, and then no assert or
				// variables are expected.
				if (failInfo.First != null)
				{
					DebugExtensions.MustNotBeSet(failInfo.Second);
					DebugExtensions.MustNotBeSet(failInfo.Third);

					resultsPanePresenter?.SetTestInteractionItems(testCase, CreateObjectInteraction(failInfo.First), CreateTestCaseInteraction(testCase));
					AddTestResultMessage(resultsPanePresenter, testCase,
												 MessageDefinition.GetMessage(PresenterMessageId.TestFailed, testCase.Name, finalResult));
					return false;
				}

				// Without an assert, the interaction just goes to the test case.
				if (failInfo.Second == null)
				{
					resultsPanePresenter?.SetTestInteractionItems(testCase, CreateObjectInteraction(testCase), CreateTestCaseInteraction(testCase));
					AddTestResultMessage(resultsPanePresenter, testCase,
												 MessageDefinition.GetMessage(PresenterMessageId.TestFailed, testCase.Name, finalResult));
					return false;
				}
				AbstractAssert fail = failInfo.Second.AndCheckNotNull();
				VariableContainer variableResult = failInfo.Third.FirstIfSingleOrDefault();
				// Data asserts only navigate to the assert; no condition text is built for them.
				if (fail is DataAssert dataAssert) // data assert
				{
					resultsPanePresenter?.SetTestInteractionItems(testCase, CreateObjectInteraction(dataAssert), CreateTestCaseInteraction(testCase));
				}
				else
				{
					Assert normalAssert = (Assert)fail;

					// The rich message and fix action need both a condition of the form
					// "identifier operator literal" and exactly one variable value from the
					// failure context.
					Triplet<IdentifierPart, BinaryOperator, Literal> eo = ExtractSimpleBinaryOperationFromAssert(normalAssert.Condition);
					if (eo != null && variableResult != null)
					{
						string conditionLeft =
							AbstractExpression.GetExpressionElementText(normalAssert.Condition.Scope, eo.First).Trim();
						string conditionRight =
							AbstractExpression.GetExpressionElementText(normalAssert.Condition.Scope, eo.Third).Trim();

						// finalResult shows the left side with the value it actually had in
						// parentheses, then the operator and the right side. Operators other than
						// the six comparisons throw.
						finalResult = conditionLeft + "(" + variableResult.Value + ") ";
						switch (eo.Second)
						{
							case BinaryOperator.Eq:
								{
									finalResult += "=";
									break;
								}
							case BinaryOperator.NEq:
								{
									finalResult += "<>";
									break;
								}
							case BinaryOperator.GT:
								{
									finalResult += ">";
									break;
								}

							case BinaryOperator.GE:
								{
									finalResult += ">=";
									break;
								}
							case BinaryOperator.LT:
								{
									finalResult += "<";
									break;
								}

							case BinaryOperator.LE:
								{
									finalResult += "<=";
									break;
								}
							default:
								{
									throw new InvalidOperationException();
								}
						}

						finalResult += " " + conditionRight + ")";

						// goodText is the condition rewritten to compare against the observed
						// value, and the selection covers just that value. Example: a prefix
						// "Count = " of 8 characters and value "3" give a selection starting at 8
						// with length 1.
						string goodText = conditionLeft + " " + ExpressionConstants.BinaryOperatorToString[eo.Second] + " ";
						TextSelection selection = new TextSelection(goodText.Length, variableResult.Value.Length);
						goodText += variableResult.Value;

						resultsPanePresenter?.SetTestInteractionItems(testCase, CreateAssertInteraction(normalAssert),
																		 new InteractionItem(InteractionType.ServerMessages, Resources.AssertFailedExpandedScenario)
																		 {
																			 Text = StringResources.LookupString(279277) + fail.DisplayName + StringResources.LookupString(279268),
																			 Icon = Resources.IconSmartTestCaseGreen.ToIcon(),
																			 Action = () =>
																			 {
																				 // The fix replaces the assert condition and selects
																				 // the inserted value, but only if the assert is
																				 // still loaded.
																				 if (normalAssert.IsLoaded)
																				 {
																					 PropertiesCommands.ChangeProperty(normalAssert, Assert.ConditionPropertyDescriptor, goodText, Guid.NewGuid(),
																					                                   resultsPanePresenter);

																					 NavigationCommands.SelectText(resultsPanePresenter.Aggregator(),
																					                               normalAssert,
																					                               Assert.ConditionPropertyDescriptor, selection);
																				 }
																			 }
																		 }, 
																		 CreateTestCaseInteraction(testCase)
																		 );
					}
					else
					{
						// Conditions that are not simple comparisons show their full text followed
						// by a fixed looked-up suffix.
						finalResult = normalAssert.Condition.GetText().Trim() + StringResources.LookupString(277801);
						resultsPanePresenter?.SetTestInteractionItems(testCase, CreateAssertInteraction(normalAssert),
																		 CreateTestCaseInteraction(testCase));
					}
				}

				AddTestResultMessage(resultsPanePresenter, testCase,
											 MessageDefinition.GetMessage(PresenterMessageId.TestFailed, testCase.Name, finalResult));
				return false;
			}

			private InteractionItem CreateAssertInteraction(Assert assertToNavigate)
			{
				return new InteractionItem(InteractionType.ServerMessages, Resources.FailedAssert_Verification)
				{
					Text = Resources.FailedAssert_GoTo + " " + assertToNavigate.DisplayNameForCommand(),
					Icon = assertToNavigate.Icon,
					Action = () =>
					{
						// Navigation selects the whole condition text, with length 0 when there is
						// no condition, and only while the assert is loaded.
						if (assertToNavigate.IsLoaded)
						{
							NavigationCommands.SelectText(targetPresenter.Aggregator(), assertToNavigate,
														  Assert.ConditionPropertyDescriptor,
						                                    new TextSelection(0, assertToNavigate.Condition == null ? 
																				0 : assertToNavigate.Condition.GetText().Length));
						}
					},
					ShortcutKey = ShortcutKey.F7
				};
			}

			private InteractionItem CreateObjectInteraction(AbstractObject objectToNavigate)
			{
				return new InteractionItem(InteractionType.ServerMessages, Resources.Failed_GoTo_Verification)
				{
					Text = Resources.FailedAssert_GoTo + " " + objectToNavigate.DisplayNameForCommand(),
					Icon = objectToNavigate.Icon,
					Action = () =>
					{
						if (objectToNavigate.IsLoaded)
						{
							string commandDisplayName = Resources.GoToDescription + " " + objectToNavigate.DisplayNameWithKind();

							// Test cases and data asserts are opened, while other objects are only
							// selected.
							Command.Execute(targetPresenter.GetPresenterContext(), commandDisplayName, () => 
								objectToNavigate is AbstractTestCase || objectToNavigate is DataAssert ?
									CommandResult.Open(objectToNavigate) : 
									CommandResult.Select(objectToNavigate));
						}
					},
					ShortcutKey = ShortcutKey.F7
				};
			}

			private InteractionItem CreateTestCaseInteraction(AbstractTestCase testCaseToBeExecuted)
			{
				return new InteractionItem(InteractionType.ServerMessages, Resources.TestCaseFailedInfo)
				{
					Text = Resources.RunTestCase,
					Icon = Resources.IconSmartTestCaseGreen.ToIcon(),
					Action = () =>
					{
						// The action reruns only this test case, and only if it is still loaded.
						if (testCaseToBeExecuted.IsLoaded)
						{
							AutoRegistryType<RunSelectedTestCase>.Instance.Execute(testCaseToBeExecuted,
								targetPresenter);
						}
					}
				};
			}

			/// <summary>
			/// The parts of a condition of the form "identifier operator literal", or null when the
			/// condition has any other form.
			/// </summary>
			private static Triplet<IdentifierPart, BinaryOperator, Literal> ExtractSimpleBinaryOperationFromAssert(AbstractExpression condition)
			{
				// A null condition fails the pattern through the null-conditional access and
				// yields null.
				if (condition?.RootExpressionElement is BinaryOperation operation
					&& operation.LeftSide is IdentifierPart identifier
					&& operation.RightSide is Literal literal)
				{
					return Triplet.Create(identifier, operation.Operator, literal);
				}
				return null;
			}

			private static BinaryOperator InvertOperator(BinaryOperator original)
			{
				// GT and LE swap, as do GE and LT; Eq, NEq and any other operator come back
				// unchanged.
				switch (original)
				{
					case BinaryOperator.GT:
						return BinaryOperator.LE;
					case BinaryOperator.GE:
						return BinaryOperator.LT;
					case BinaryOperator.LT:
						return BinaryOperator.GE;
					case BinaryOperator.LE:
						return BinaryOperator.GT;
					default:
						return original;
				}
			}

			private bool SaveBeforeRun()
			{
				string originalPath = ESpace.LastSavePath;
				// A never-saved module only stores the presenter state. A saved one shows save
				// step 1 and writes a copy to its existing path, and a failed copy aborts the run.
				if (originalPath == null)
				{
					ESpace.StorePresenterState();
				}
				else
				{
					int idProgressStep = 1;
					MessageDefinition msgClean = MessageDefinition.GetMessage(PresenterMessageId.Run_Save, ESpace.Name);
					bool isStepFinished = false;

					AddServerStepMessage(idProgressStep, msgClean, isStepFinished);

					bool saved = targetPresenter.Aggregator().TrySaveESpaceCopy(ESpace, ESpace.LastSavePath, false);
					if (!saved)
					{
						return false;
					}
				}

				// The serialized bytes use the module GUIDs from the manifest, so VerifyRunnable
				// must have run. These bytes are what PublishToServer sends.
				eSpaceBytes = ESpace.GetBytes(_eSpaceOmlPayload.ModuleGuids, ESpace.SaveMode.Normal, false, false);

				// Without a concrete aggregator, a Run command gets the names of the fragments in
				// the serialized module, read back through a new Oml instance, in
				// RunAffectedFiles.
				if (ConcreteAggregator == null)
				{
					Run<ConcreteCommandType> runCommand = command as Run<ConcreteCommandType>;
					if (runCommand != null)
					{
						Oml consistencyCheckESpace = new Oml(eSpaceBytes, ESpace.GetProductKeyCache(),
						                                     new UpgradeInfoProvider(targetPresenter.Aggregator.ServerCommunicationsProvider.Concrete(),
						                                                                   ESpace.Key),
						                                     default(Oml.FileStorageStrategy));
						runCommand.RunAffectedFiles = consistencyCheckESpace.DumpFragmentsNames();
					}
				}

				return true;
			}
		}

	}
}
