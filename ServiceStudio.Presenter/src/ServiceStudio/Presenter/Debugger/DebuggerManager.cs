/*
 * Coordinates debugging for an IDE aggregator. It starts and stops debug sessions per module, and
 * keeps the shared static sets of breakpoints and which of them are disabled. It forwards thread
 * commands (abort, continue, step, continue to breakpoint) to debugger adapters and manages
 * watches through the debugger pane. Most public operations build a small context object and hand
 * one of its methods, with the aggregator, to ExecuteSafely. Breakpoint changes are pushed to
 * every session state through ApplyToESpaceStates and then persisted with SaveBreakpoints. The
 * static constructor installs recorder and lookup hooks and loads the saved breakpoints before any
 * member is used.
 */
using BridaNia.RuntimeCommon;
using BridaNia.ServiceStudio.ShortcutKeys;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.Common.Observability;
using ServiceStudio.Framework;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.TestFlows;
using ServiceStudio.PluginAPI.Debugger;
using ServiceStudio.ProcessWatcher;
using ServiceStudio.Properties;
using ServiceStudio.ServerCommunications;
using ServiceStudio.ServerCommunications.API;
using ServiceStudio.ServerCommunications.DebuggerEvents;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.View.Debugger;
using BridaNia.Model.Presenter;
using BridaNia.ObjectKeys;
using ServiceStudio.View;
using ServiceStudio.UserSettings;

namespace ServiceStudio.Presenter.Debugger
{
	public partial class DebuggerManager
	{
		/// <summary>
		/// The debug sessions of each aggregator, per module; read and changed only under a lock on itself.
		/// </summary>
		internal static readonly Dictionary<Pair<IAggregatorPresenter, ObjectKey>, SessionState> SessionStates = new Dictionary<Pair<IAggregatorPresenter, ObjectKey>, SessionState>();

		/// <summary>
		/// Runs once, before the first use of any DebuggerManager member, so the hooks below are in
		/// place and the breakpoint sets are filled before a session can start.
		/// </summary>
		static DebuggerManager()
		{
			// Evaluate requests are recorded only while the recorder is active; otherwise the hook
			// does nothing.
			ServerDebuggerAdapter.RecordEvaluateRequest = (vars, threadId, response) => { if (Runtime.Instance.Recorder.IsActive) Runtime.Instance.Recorder.RecordDebuggerEvaluate(vars, threadId, response); };
			// Only the event's XML text is passed to the recorder; the event type and parsed data
			// are not recorded.
			ServerDebuggerEventFactory.RecordDebuggerEvent = (eventType, xml, eventData) => { if (Runtime.Instance.Recorder.IsActive) Runtime.Instance.Recorder.RecordDebuggerEvent(xml.ToString()); };
			// Re-evaluating one variable goes through the same path as a batch, as a one-item
			// sequence. The cast throws InvalidCastException if the variable's aggregator is not
			// an IAggregatorPresenter.
			VariableContainer.ReevaluateVariable = (variable, virtualizationWarningMask) => ReevaluateVariables((IAggregatorPresenter)variable.Aggregator, variable.ToEnumerable(), virtualizationWarningMask);
			// A thread's parent is the first concurrent user that ConcurrentUserMatcher pairs with
			// it. Threads not from a concurrent user, or with no match, get null.
			ExtendedThreadData.ParentGetter = thread => thread.IsFromConcurrentUser() ? GetConcurrentUsers(thread.Aggregator).FirstOrDefault(new ConcurrentUserMatcher { Thread = thread }.IsSameUser) : null;

			// Subscribing to Loaded reloads breakpoints whenever settings are loaded again. The
			// direct call that follows fills them now, without waiting for the next Loaded event.
			Settings.Instance.Loaded += LoadBreakpoints;
			LoadBreakpoints();
		}

		#region Const

		internal const string LogPrefix = "[Debugger]";
		private static readonly TraceSwitch DebugTraceSwitch = new OSTraceSwitch("Debugger", null);

		private const string safeDoMethodName = @"DebuggerManager.SafeDo";
		/// <summary>
		/// Both parts are constants, so the combined prefix is also a compile-time constant and can
		/// be used in other const expressions.
		/// </summary>
		private const string safeDoLogPrefix = LogPrefix + " " + safeDoMethodName;

		private const string chromiumAdapterTempDirName = @"ChromiumAdapterTemp";
		/// <summary>
		/// Resolved once per process from the current user's temp path.
		/// </summary>
		internal static readonly string TempDirectory = Path.Combine(Path.GetTempPath(), chromiumAdapterTempDirName);

		private const int defaultSwitchLevel = 1;

		protected const string ChromiumUserDataDirSettingName = @"ChromeUserDataDir";
		protected static readonly Guid ChromeBrowserGuid = new("8b4097cc-c7cb-4d6b-bd20-cbff69bbdb03");
		protected static readonly Guid EdgeBrowserGuid = new("f0622e14-e7d4-4b6a-8aea-8af12e4bdcff");

		protected static readonly HashSet<string> BrowserTmpDirs = new();

		#endregion

		#region Members
		/// <summary>
		/// Defaults to 500 ms and can be replaced through RemoveThreadDelay; the setter accepts any
		/// TimeSpan without checks.
		/// </summary>
		private static TimeSpan removeThreadDelay = TimeSpan.FromMilliseconds(500);

		#region Breakpoints
		private static AbstractTestCase currentTestCase = null;

		private static readonly Dictionary<Pair<IAggregatorPresenter, ObjectKey>, SessionState> debugSessions = new();

		/// <summary>
		/// A breakpoint counts as enabled when it is in ActiveBreakpoints and not in
		/// DisabledBreakpoints; this is how HasEnabledBreakpoints and HasDisabledBreakpoints read
		/// the two sets.
		/// </summary>
		private static readonly HashSet<ExtendedBreakpointId> ActiveBreakpoints = new();

		private static readonly HashSet<ExtendedBreakpointId> DisabledBreakpoints = new();
		#endregion

		#region Threads 
		private static readonly HashSet<ExtendedThreadData> activeThreads = new();
		private static readonly HashSet<ExtendedThreadData> concurrentThreads = new();
		#endregion

		#region Concurrent console session
		private static readonly HashSet<ConcurrentUser> concurrentUsers = new();
		#endregion

		#endregion

		#region Properties

		public static TimeSpan RemoveThreadDelay { get => removeThreadDelay; set => removeThreadDelay = value; }

		#endregion

		/// <summary>
		/// Login is the only condition checked. The error text is the login resource message when
		/// logged out, and an empty string when active.
		/// </summary>
		public static (bool Active, string ErrorMessage) GetDebuggerStatus(IAggregatorPresenter aggregator)
		{
			// 1. Is logged in?
			if (!aggregator.ServerCommunicationsProvider.IsLoggedIn)
			{
				return (false, DebuggerResources.DebuggerButtonLoginErrorMessage);
			}

			return (true, string.Empty);
		}

		/// <summary>
		/// When logged out, only the start tab is refreshed. With no active module, nothing is
		/// refreshed at all. Otherwise the module is marked debuggable before the refresh, so the
		/// tab sees the new state, and the module is set as its own entry module.
		/// </summary>
		public static void UpdateDebuggerStatus(IAggregatorPresenter aggregator)
		{
			var serverCommunicationsProvider = aggregator.ServerCommunicationsProvider;

			if (!serverCommunicationsProvider.IsLoggedIn)
			{
				RefreshDebuggerStartTab(aggregator);
				return;
			}

			if (aggregator.ActiveESpace is not { } espace)
			{
				return;
			}

			// The dictionary key is the module key's GUID in its default string form, for example
			// "8b4097cc-c7cb-4d6b-bd20-cbff69bbdb03".
			serverCommunicationsProvider.DebuggerService.DebuggableESpaces[espace.Key.AsGuid.ToString()] = true;

			RefreshDebuggerStartTab(aggregator);
			aggregator.EntryPointsList.SetEntryESpaceFor(espace, espace.Key, espace.DisplayName);
		}

		private static void RefreshDebuggerStartTab(IAggregatorPresenter aggregator)
		{
			aggregator.BottomPanePresenter.DebuggerPanePresenter.DebuggerStartTabPresenter.RefreshView();
		}

		/// <summary>
		/// Returns false on cancellation. Otherwise it returns true only if every requested area
		/// (personal, public or both) attached. Telemetry is sent before the first cancellation
		/// check, so a cancelled start is still reported.
		/// </summary>
		public static Boolean StartDebugSession(IAggregatorPresenter aggregator, ESpace eSpace, string entryESpaceName, ObjectKey entryESpaceKey, bool forTestCaseExecution, DebugSessionTarget sessionTarget, bool skipOpenBrowser, Action<MessageDefinition> addServerMessage, CancellationToken cancellationToken = default)
		{
			LogOperation($"Trying to debug session. Skip: {(skipOpenBrowser ? "true" : "false")} | ESpace: {eSpace.Name} | EntryESpace: {entryESpaceName} | forPersonalArea: {sessionTarget == DebugSessionTarget.PersonalArea}");

			const string action = ShortcutKeysConstants.Action.DebuggerStart;
			ICommandTarget commandTarget = null;
			var telemetryParameters = new TelemetryParameters
			{
				{ TelemetryConstants.Common.SkippedBrowserOpening, skipOpenBrowser },
				{ TelemetryConstants.Common.DebuggableESpaceName, eSpace.Name },
				{ TelemetryConstants.Common.DebuggableESpaceKey, eSpace.Key.ToString() },
				{ TelemetryConstants.Common.EntryESpaceToRunName, entryESpaceName },
				{ TelemetryConstants.Common.EntryESpaceToRunKey, entryESpaceKey.ToString() },
			};
			SendDebuggerTelemetry(action, aggregator, commandTarget, telemetryParameters);

			if (cancellationToken.IsCancellationRequested)
			{
				return false;
			}

			var allDebuggersLoadedSuccessfully = false;

			var processingObjectContext = new CounterHolder();

			// The public area is counted before any attach, so the personal attach already sees
			// the full total. With both areas requested, the counter is 1 here and 2 when the
			// personal StartDebugSession2 runs.
			if (DebugSessionTarget.PublicArea.IsSetIn(sessionTarget))
			{
				processingObjectContext.ProcessingObjectsCount++;
			}
			
			// This flag is true only when the browser is not skipped; both StartDebugSession2
			// calls receive the same value.
			if (!skipOpenBrowser)
			{
				allDebuggersLoadedSuccessfully = true;
			}

			var allAttachmentsSucceeded = true;
			if (DebugSessionTarget.PersonalArea.IsSetIn(sessionTarget))
			{
				processingObjectContext.ProcessingObjectsCount++;

				// Because of the short-circuiting &&, a failed personal attach means the public
				// attach below is never attempted.
				allAttachmentsSucceeded = allAttachmentsSucceeded && StartDebugSession2(
					aggregator, 
					eSpace, 
					entryESpaceName, 
					entryESpaceKey, 
					forTestCaseExecution, 
					DebugSessionTarget.PersonalArea, 
					addServerMessage, 
					allDebuggersLoadedSuccessfully, 
					processingObjectContext,
					cancellationToken);
			}

			if (DebugSessionTarget.PublicArea.IsSetIn(sessionTarget))
			{
				allAttachmentsSucceeded = allAttachmentsSucceeded && StartDebugSession2(
					aggregator, 
					eSpace, 
					entryESpaceName, 
					entryESpaceKey, 
					forTestCaseExecution, 
					DebugSessionTarget.PublicArea, 
					addServerMessage, 
					allDebuggersLoadedSuccessfully, 
					processingObjectContext,
					cancellationToken);
			}

			// A cancellation seen after the attach attempts tears the session down with
			// wasCanceled set. It keeps the server message panes open and does not reconnect, and
			// the method returns false even if the attaches succeeded.
			if (cancellationToken.IsCancellationRequested)
			{
				StopDebugSession(aggregator, eSpace, false, false, wasCanceled: true);

				// Return if user cancelled this operation
				return false;
			}

			return allAttachmentsSucceeded;
		}

		/// <summary>
		/// The session is dispatched for the module key twice, once with each value of the fourth
		/// argument, and then applied to concurrent users. Panes are closed only on request.
		/// </summary>
		public static void StopDebugSession(IAggregatorPresenter aggregator, ESpace eSpace, bool closeServerMessagesPanes, bool willReconnect, bool wasCanceled = false)
		{
			LogOperation($"Trying to end debug session. ESpace: {eSpace.Name}");

			const string action = ShortcutKeysConstants.Action.DebuggerEnd;

			var telemetryParameters = new TelemetryParameters
			{
				{TelemetryConstants.Common.DebuggableESpaceName, eSpace.Name},
				{TelemetryConstants.Common.DebuggableESpaceKey, eSpace.Key.ToString()},
				{TelemetryConstants.Common.WasCanceled, wasCanceled},
			};
			SendDebuggerTelemetry(action, aggregator, null, telemetryParameters);

			// Both calls pass the same first two flags and willReconnect and differ only in the
			// fourth argument; ApplyToConcurrentUsers runs after both have returned.
			DispatchToAggregator(aggregator, eSpace.Key, true, true, willReconnect);
			DispatchToAggregator(aggregator, eSpace.Key, true, false, willReconnect);

			ApplyToConcurrentUsers(aggregator);

			if (closeServerMessagesPanes)
			{
				CloseServerMessagesPanes(aggregator);
			}
		}

		public static void StopAllDebugSessions(IAggregatorPresenter aggregator)
		{
			// The reset runs through ExecuteSafely first; concurrent users, panes and the
			// right-hand tabs are then handled outside it, in that order.
			var context = new StopAllContext { Aggregator = aggregator };

			ExecuteSafely(context.Aggregator, context.Reset);
			ApplyToConcurrentUsers(context.Aggregator);
			CloseServerMessagesPanes(context.Aggregator);

			GetDebuggerPane(context.Aggregator).ToggleRightTabs(false, true);
		}

		public static void SuspendCurrentRequests(IAggregatorPresenter aggregator)
		{
			// All work is done by ActiveSpaceReporter.LogActiveSpace, run through ExecuteSafely
			// with the same aggregator.
			var reporter = new ActiveSpaceReporter { Aggregator = aggregator };
			ExecuteSafely(reporter.Aggregator, reporter.LogActiveSpace);
		}

		#region Breakpoint Management

		#region Add breakpoint

		/// <summary>
		/// The target and aggregator are captured in a context object so ExecuteSafely can run its
		/// parameterless AddBreakpoint2 method.
		/// </summary>
		public static void AddBreakpoint(IAggregatorPresenter aggregator, IBreakpointable target)
		{
			var context = new AddBreakpointContext { Target = target, Aggregator = aggregator };
			ExecuteSafely(context.Aggregator, context.AddBreakpoint2);
		}

		/// <summary>
		/// The IBreakpointable overloads of remove, disable and enable convert the target with
		/// ToExtendedBreakpointId and defer to the ExtendedBreakpointId overloads.
		/// </summary>
		public static void RemoveBreakpoint(IAggregatorPresenter aggregator, IBreakpointable target)
		{
			RemoveBreakpoint(aggregator, ToExtendedBreakpointId(target));
		}

		public static void RemoveBreakpoint(IAggregatorPresenter aggregator, ExtendedBreakpointId breakpointId)
		{
			var remover = new BreakpointRemover { Breakpoint = breakpointId, Aggregator = aggregator };
			ExecuteSafely(remover.Aggregator, remover.RemoveBreakpoint3);
		}

		public static void DisableBreakpoint(IAggregatorPresenter aggregator, IBreakpointable target)
		{
			DisableBreakpoint(aggregator, ToExtendedBreakpointId(target));
		}

		public static void DisableBreakpoint(IAggregatorPresenter aggregator, ExtendedBreakpointId breakpointId)
		{
			var disabler = new BreakpointDisabler { Breakpoint = breakpointId, Aggregator = aggregator };
			ExecuteSafely(disabler.Aggregator, disabler.DisableBreakpoint2);
		}

		/// <summary>
		/// Sessions are updated first, then the object is shown, then the sets are saved, so the
		/// saved state is written after every session has been told.
		/// </summary>
		private static void ApplyBreakpointRemoval(IAggregatorPresenter aggregator, ExtendedBreakpointId breakpointId)
		{
			var dispatcher = new BreakpointRemovalDispatcher { Breakpoint = breakpointId, Aggregator = aggregator };

			ApplyToESpaceStates(dispatcher.Aggregator, dispatcher.RemoveFromSession, false);

			ShowBreakpointObject(dispatcher.Aggregator, dispatcher.Breakpoint);

			SaveBreakpoints();
		}

		public static void EnableBreakpoint(IAggregatorPresenter aggregator, IBreakpointable target)
		{
			EnableBreakpoint(aggregator, ToExtendedBreakpointId(target));
		}

		public static void EnableBreakpoint(IAggregatorPresenter aggregator, ExtendedBreakpointId breakpointId)
		{
			var enabler = new BreakpointEnabler { Breakpoint = breakpointId, Aggregator = aggregator };
			ExecuteSafely(enabler.Aggregator, enabler.EnableBreakpoint2);
		}

		/// <summary>
		/// Same order as ApplyBreakpointRemoval: log, push to every session state, show the object,
		/// save.
		/// </summary>
		private static void LogAndApplyBreakpointChange(IAggregatorPresenter aggregator, ExtendedBreakpointId breakpointId)
		{
			var dispatcher = new BreakpointAddDispatcher { Breakpoint = breakpointId, Aggregator = aggregator };

			BridaNia.Model.DependenciesProviders.IGeneralLogger logger = dispatcher.Aggregator.GetGeneralLogger();
			logger.Log(LogLevel.Debug, $"Applying breakpoint to the active debug sessions: {dispatcher.Breakpoint}");

			ApplyToESpaceStates(dispatcher.Aggregator, dispatcher.AddToSession, false);

			ShowBreakpointObject(dispatcher.Aggregator, dispatcher.Breakpoint);

			SaveBreakpoints();
		}

		#endregion

		#region Remove breakpoints
		public static void RemoveAllBreakpoints(IAggregatorPresenter aggregator)
		{
			var refresher = new BreakpointListRefresher { Aggregator = aggregator };
			// The whole operation is BreakpointListRefresher.ReloadBreakpoints run through
			// ExecuteSafely.
			ExecuteSafely(refresher.Aggregator, refresher.ReloadBreakpoints);
		}
		#endregion

		#region Disable breakpoints
		public static void DisableAllBreakpoints(IAggregatorPresenter aggregator)
		{
			var merger = new BreakpointListMerger { Aggregator = aggregator };
			// The whole operation is BreakpointListMerger.AddBreakpointsToList run through
			// ExecuteSafely.
			ExecuteSafely(merger.Aggregator, merger.AddBreakpointsToList);
		}

		private static void RefreshDebuggerViews(IAggregatorPresenter aggregator)
		{
			var disabler = new EnabledBreakpointDisabler { Aggregator = aggregator };
			ExecuteSafely(disabler.Aggregator, disabler.DisableEnabled);
		}

		/// <summary>
		/// Each session's adapter is cleared first (a null adapter is skipped by ?.), then each
		/// given breakpoint is marked. The sets are saved once at the end rather than after every
		/// mark.
		/// </summary>
		private static void ProcessBreakpoints(IAggregatorPresenter aggregator, IEnumerable<ExtendedBreakpointId> breakpoints)
		{
			var markerHolder = new BreakpointMarkerHolder { Aggregator = aggregator };

			ApplyToESpaceStates(markerHolder.Aggregator, session => session.DebuggerAdapter?.ClearBreakpoints(), false);

			// The sequence is enumerated only here, after all adapters were cleared, so a lazy
			// query sees the state left by the clearing step.
			breakpoints.Apply(markerHolder.MarkBreakpoint);

			SaveBreakpoints();
		}
		#endregion

		#region Enable breakpoints
		public static void EnableAllBreakpoints(IAggregatorPresenter aggregator)
		{
			var syncer = new BreakpointSyncer { Aggregator = aggregator };
			ExecuteSafely(syncer.Aggregator, syncer.SyncBreakpoints);
		}

		/// <summary>
		/// Returns the breakpoints whose module and object can be found in this aggregator, and
		/// drops those whose object no longer resolves. Example with three breakpoints: A's module
		/// is not found, so A is skipped but kept; B's object cannot be resolved, so B is removed
		/// from both sets; C is valid. The result is [C], followed by one save.
		/// </summary>
		public static IEnumerable<ExtendedBreakpointId> GetBreakpoints(IAggregatorPresenter aggregator)
		{
			var breakpointsRemoved = false;
			try
			{
				List<ExtendedBreakpointId> validBreakpoints = new();

				// Looping over an array copy lets the loop remove entries from ActiveBreakpoints;
				// removing from a HashSet while enumerating it would throw.
				ExtendedBreakpointId[] breakpoints = ActiveBreakpoints.ToArray();

				for (int i = 0; i < breakpoints.Length; i++)
				{
					ExtendedBreakpointId breakpointId = breakpoints[i];

					ESpace ownerESpace = breakpointId.TryGetESpace(aggregator);
					// A breakpoint whose module is not found here may belong to another
					// aggregator, so it stays in the sets.
					if (ownerESpace == null)
					{
						continue;
					}

					IBreakpointable bp = null;
					// Any exception while resolving is treated the same as an object that is
					// missing or not breakpointable.
					try { bp = breakpointId.TryGetObject(aggregator) as IBreakpointable; } catch { /* Ignore all */ }

					if (bp == null)
					{
						// The id came from the snapshot of this set, so Remove is expected to
						// return true. The disabled entry is dropped as well so the two sets do
						// not drift apart.
						DebugExtensions.AndCheckResult(ActiveBreakpoints.Remove(breakpointId));
						DisabledBreakpoints.Remove(breakpointId);
						breakpointsRemoved = true;
						continue;
					}

					validBreakpoints.Add(breakpointId);
				}

				return validBreakpoints;
			}
			finally
			{
				// The save runs in finally, so pruned breakpoints are persisted even if the loop
				// throws after a removal.
				if (breakpointsRemoved)
				{
					SaveBreakpoints();
				}
			}
		}


		/// <summary>
		/// Each of these three checks calls GetBreakpoints and can therefore prune stale
		/// breakpoints and save as a side effect.
		/// </summary>
		public static bool HasBreakpoints(IAggregatorPresenter aggregator)
		{
			return !GetBreakpoints(aggregator).IsEmpty();
		}

		public static bool HasDisabledBreakpoints(IAggregatorPresenter aggregator)
		{
			return !GetBreakpoints(aggregator).Where(bp => DisabledBreakpoints.Contains(bp)).IsEmpty();
		}

		public static bool HasEnabledBreakpoints(IAggregatorPresenter aggregator)
		{
			return !GetBreakpoints(aggregator).Where(bp => !DisabledBreakpoints.Contains(bp)).IsEmpty();
		}

		#endregion

		/// <summary>
		/// These checks read the static sets directly, with no aggregator filter and no pruning.
		/// </summary>
		public static bool HasBreakpoint(IBreakpointable obj) => ActiveBreakpoints.Contains(ToExtendedBreakpointId(obj));

		public static bool BreakpointIsDisabled(IBreakpointable obj) => DisabledBreakpoints.Contains(ToExtendedBreakpointId(obj));

		public static bool BreakpointIsDisabled(ExtendedBreakpointId breakpointId) => DisabledBreakpoints.Contains(breakpointId);

		/// <summary>
		/// A null stack element is allowed; the log then shows an empty name.
		/// </summary>
		public static void SetActiveStackElement(IAggregatorPresenter aggregator, ExtendedStackElement value)
		{
			var context = new SetStackElementContext { Aggregator = aggregator, StackElement = value };

			LogOperation($"Trying to set active '{(context.StackElement != null ? context.StackElement.DisplayName : string.Empty)}' from the debugger");

			ExecuteSafely(context.Aggregator, context.Refresh);
		}

		/// <summary>
		/// GetActiveStackElementObject method returns the object of the active stack element's breakpoint or, when there is none, of its function. When no object is found it returns null.
		/// </summary>
		/// <param name="aggregator">
		/// aggregator containing the active stack element.
		/// </param>
		public static AbstractObject GetActiveStackElementObject(IAggregatorPresenter aggregator)
		{
			AbstractObject operatedObject = null;

			var elem = GetDebuggerPane(aggregator).ActiveStackElement;
			if (elem == null)
			{
				return operatedObject;
			}

			if (elem.OwnerStackElement.Breakpoint != null)
			{
				operatedObject = elem.OwnerStackElement.Breakpoint.TryGetObject(aggregator);
			}

			// The function is also tried when a breakpoint id exists but resolves to null, not
			// only when there is no breakpoint id.
			if (operatedObject != null)
			{
				return operatedObject;
			}

			if (elem.OwnerStackElement.FunctionId != null)
			{
				operatedObject = elem.OwnerStackElement.FunctionId.TryGetObject(aggregator);
			}

			return operatedObject;
		}

		/// <summary>
		/// Every link is null-checked, so a null thread or a missing editor yields null values
		/// rather than an exception. With includeTarget, the editor's command target is added as
		/// well.
		/// </summary>
		private static TelemetryParameters BuildTelemetryParameters(ExtendedThreadData threadData, bool includeTarget = false)
		{
			TelemetryParameters eventParams = new TelemetryParameters
			{
				{ TelemetryConstants.Common.EditorName, threadData?.Aggregator?.ActiveEditor?.ToString() }
			};
			if (includeTarget)
			{
				eventParams.Add(TelemetryConstants.Common.EditorTypeName, threadData?.Aggregator?.ActiveEditor?.CommandTarget?.ToString());
			}
			return eventParams;
		}

		#region Thread Controls
		/// <summary> 
		/// Abort Debugging over the given threadData
		/// </summary>
		/// <param name="threadData"> The thread where the Action will take place </param>
		public static void Abort(ExtendedThreadData threadData)
		{
			const string Action = ShortcutKeysConstants.Action.DebuggerAbort;
			string methodName = threadData?.OwnerThreadData?.ThreadName;
			string actionName = "";
			LogFormatted(Action, methodName, actionName);
			SendDebuggerTelemetry(Action, threadData?.Aggregator, threadData?.Aggregator?.ActiveEditor?.CommandTarget, BuildTelemetryParameters(threadData));
			// Abort is the only thread command that goes through the WithFlag variant, passing
			// false.
			ApplyToThreadAdaptersWithFlag(threadData, (adapter, threadId) => adapter.StopThread(threadId), false);
		}

		/// <summary> 
		/// Continue Debugging over the given threadData
		/// </summary>
		/// <param name="threadData"> The thread where the Action will take place </param>
		public static void Continue(ExtendedThreadData threadData)
		{
			const string Action = ShortcutKeysConstants.Action.DebuggerContinue;
			string methodName = threadData?.OwnerThreadData?.ThreadName;
			string actionName = "";
			LogFormatted(Action, methodName, actionName);
			SendDebuggerTelemetry(Action, threadData?.Aggregator, threadData?.Aggregator?.ActiveEditor?.CommandTarget, BuildTelemetryParameters(threadData));
			// Continue and the step commands share one pattern: log with an empty action name,
			// send telemetry, then run one adapter call with the thread id.
			ApplyToThreadAdapters(threadData, (adapter, threadId) => adapter.ContinueThread(threadId));
		}

		/// <summary> 
		/// Stepover over the given threadData's line of execution
		/// </summary>
		/// <param name="threadData"> The thread where the Action will take place </param>
		public static void StepOver(ExtendedThreadData threadData)
		{
			const string Action = ShortcutKeysConstants.Action.DebuggerStepOver;
			string methodName = threadData?.OwnerThreadData?.ThreadName;
			string actionName = "";
			LogFormatted(Action, methodName, actionName);
			SendDebuggerTelemetry(Action, threadData?.Aggregator, threadData?.Aggregator?.ActiveEditor?.CommandTarget, BuildTelemetryParameters(threadData));
			ApplyToThreadAdapters(threadData, (adapter, threadId) => adapter.StepOver(threadId));
		}

		/// <summary> 
		/// Step Into over the given threadData's line of execution
		/// </summary>
		/// <param name="threadData"> The thread where the Action will take place </param>
		public static void StepInto(ExtendedThreadData threadData)
		{
			const string Action = ShortcutKeysConstants.Action.DebuggerStepIn;
			string methodName = threadData?.OwnerThreadData?.ThreadName;
			string actionName = "";
			LogFormatted(Action, methodName, actionName);
			SendDebuggerTelemetry(Action, threadData?.Aggregator, threadData?.Aggregator?.ActiveEditor?.CommandTarget, BuildTelemetryParameters(threadData));
			ApplyToThreadAdapters(threadData, (adapter, threadId) => adapter.StepInto(threadId));
		}

		/// <summary> 
		/// Step Out over the given threadData's line of execution
		/// </summary>
		/// <param name="threadData"> The thread where the Action will take place </param>
		public static void StepOut(ExtendedThreadData threadData)
		{
			const string Action = ShortcutKeysConstants.Action.DebuggerStepOut;
			string methodName = threadData?.OwnerThreadData?.ThreadName;
			string actionName = "";
			LogFormatted(Action, methodName, actionName);
			SendDebuggerTelemetry(Action, threadData?.Aggregator, threadData?.Aggregator?.ActiveEditor?.CommandTarget, BuildTelemetryParameters(threadData));
			ApplyToThreadAdapters(threadData, (adapter, threadId) => adapter.StepOut(threadId));
		}

		/// <summary>
		/// threadData must not be null here: the format call reads threadData.Aggregator without a
		/// null check. The breakpoint target is sent as the telemetry command target, with its type
		/// included.
		/// </summary>
		public static void ContinueToBreakpoint(ExtendedThreadData threadData, IBreakpointable target)
		{ 
			const string Action = ShortcutKeysConstants.Action.DebuggerContinueToBreakpoint;

			var context = new ContinueToBreakpointContext();
			context.Breakpoint = new ExtendedBreakpointId(target);
			string actionName = string.Format(ThreadTreeNodeResources.BreakpointToContinueTo, DescribeBreakpoint(context.Breakpoint, threadData.Aggregator));

			LogFormatted(Action, threadData?.OwnerThreadData?.ThreadName, actionName);
			SendDebuggerTelemetry(Action, threadData?.Aggregator, target, BuildTelemetryParameters(threadData, true));

			// The breakpoint to run to is carried in the context, so ContinueToBreakpoint2 can
			// match the (adapter, threadId) shape that ApplyToThreadAdapters expects.
			ApplyToThreadAdapters(threadData, context.ContinueToBreakpoint2);
		}

		#endregion

		#region Watch methods
		/// <summary>
		/// Each watch operation sends telemetry first, then changes the debugger pane of the same
		/// aggregator.
		/// </summary>
		public static void AddWatch(IAggregatorPresenter aggregator, IWatchable target)
		{
			SendDebuggerTelemetry(ShortcutKeysConstants.Action.DebuggerAddWatch, aggregator, target, null);
			GetDebuggerPane(aggregator).AddWatch(target);
		}

		public static void AddWatch(IAggregatorPresenter aggregator, VariableContainer target)
		{
			SendDebuggerTelemetry(ShortcutKeysConstants.Action.DebuggerAddWatch, aggregator, target, null);
			GetDebuggerPane(aggregator).AddWatch(target);
		}

		public static void RemoveWatch(IAggregatorPresenter aggregator, VariableContainer target)
		{
			SendDebuggerTelemetry(ShortcutKeysConstants.Action.DebuggerRemoveWatch, aggregator, target, null);
			GetDebuggerPane(aggregator).RemoveWatch(target);
		}

		public static void RemoveAllWatches(IAggregatorPresenter aggregator)
		{
			SendDebuggerTelemetry(ShortcutKeysConstants.Action.DebuggerRemoveAllWatches, aggregator, null, null);
			GetDebuggerPane(aggregator).RemoveAllWatches();
		}

		public static bool HasWatches(IAggregatorPresenter aggregator)
		{
			return GetDebuggerPane(aggregator).HasWatches();
		}

		/// <summary>
		/// The pane is looked up through the presenter's own aggregator, so the answer concerns
		/// that aggregator's watches.
		/// </summary>
		public static bool IsWatchesPresenter(IPresenter presenter)
		{
			return GetDebuggerPane(presenter.Aggregator()).IsWatchesPresenter(presenter);
		}
		#endregion
		#endregion

		/// <summary>
		/// The mask is stored as the context's Depth. The aggregator's active thread is looked up
		/// first, and then the context's Snapshot method is passed with it to
		/// NotifyThreadAggregator.
		/// </summary>
		internal static void ReevaluateVariables(IAggregatorPresenter aggregator, IEnumerable<VariableContainer> target, int virtualizationWarningMask)
		{
			var context = new ReevaluateVariablesContext
			{
				Containers = target,
				Aggregator = aggregator,
				Depth = virtualizationWarningMask
			};

			// The log lists the variable names joined by commas, for example "Trying to forced
			// evaluate: a, b ".
			LogOperation($"Trying to forced evaluate: {string.Join(", ", context.Containers.Select(variable => variable.Name))} ");

			context.Thread = GetActiveThread(context.Aggregator);

			NotifyThreadAggregator(context.Thread, context.Snapshot);
		}
	}
}
