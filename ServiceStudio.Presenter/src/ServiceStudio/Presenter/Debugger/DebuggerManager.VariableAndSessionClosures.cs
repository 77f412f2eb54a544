/*
 * Holds small state objects whose methods are handed out as delegates to LINQ queries, locks,
 * adapter events and session helpers in the debugger manager. The main path is
 * DebugStarter.StartDebugging: it builds a DebugSessionContext, registers the new connection in
 * the static SessionStates map while that map is locked, and subscribes to the command provider's
 * events. It then starts the server-side session and, for new-runtime modules only, reuses or
 * creates a browser client adapter through BrowserAdapterLookup. SessionStates and BrowserTmpDirs
 * are the shared static state. Several classes create a delegate on first use and cache it in a
 * field, so later calls pass the same delegate instance.
 */
namespace ServiceStudio.Presenter.Debugger;

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using Newtonsoft.Json;
using ServiceStudio.Common.Observability;
using ServiceStudio.Framework.Messages;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Debugger;
using ServiceStudio.Presenter.Debugger.Services;
using ServiceStudio.ServerCommunications.API;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.View;
using ServiceStudio.View.Debugger;
using BridaNia.Communication.Rest;
using CollectionsExtensions = BridaNia.RuntimeCommon.CollectionsExtensions;
using StringUtils = BridaNia.RuntimeCommon.StringUtils;
using ServiceStudio.Common.FeatureManagement;
using System.Runtime;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.ServerCommunications;

public partial class DebuggerManager {

	private sealed partial class EvaluationContext {

		/// <summary>
		/// Asks the adapter to evaluate the watched containers for the current stack element, then
		/// prunes every container. The pruning runs even when no evaluation was requested.
		/// </summary>
		internal void EvaluateWatchedVariables(ServiceStudio.PluginAPI.Debugger.IDebuggerAdapter adapter) {
			// Both checks are needed because the owner thread data supplies the call context id,
			// the stack top and the function id used below.
			if (Context.Thread != null && Context.Thread.OwnerThreadData != (ServiceStudio.PluginAPI.Debugger.ThreadData)null) {
				// The first argument is the call context id when inside client-side code and
				// FallbackExpression otherwise. The last argument is the object key of the
				// stack-top function's breakpoint id.
				adapter.Evaluate(IsInsideClientSide ? Context.Thread.OwnerThreadData.CallContextId.ToString() : FallbackExpression, StackElement.OwnerStackElement.StackLevel, Context.Depth, (System.Collections.Generic.IEnumerable<ServiceStudio.PluginAPI.Debugger.IVariableContainer>)Context.Containers, ((BridaNia.RuntimeCommon.BreakpointId)Context.Thread.OwnerThreadData.StackTop.FunctionId).ObjectKey);
			}
			// Called on every container in Context.Containers, whether or not Evaluate ran above.
			BridaNia.RuntimeCommon.CollectionsExtensions.Apply<ServiceStudio.View.Debugger.VariableContainer>(Context.Containers, container => container.RemoveUnusedChildren());
		}

	}

	/// <summary>
	/// Carries a variable name so that MatchesName can serve as a predicate over VariableContainer
	/// sequences.
	/// </summary>
	private sealed class ChildLookupState {

		public string VariableName;

		public ChildLookupState() {
		}

		/// <summary>
		/// String == is an ordinal, case-sensitive comparison. If VariableName is null, only
		/// containers whose Name is also null match.
		/// </summary>
		internal bool MatchesName(ServiceStudio.View.Debugger.VariableContainer container) {
			return container.Name == VariableName;
		}

	}

	/// <summary>
	/// Converts model items into VariableContainer objects through ToVariableContainer with the
	/// stored Presenter, then passes each one to ContainerAction. Both fields must be set before
	/// any Add method runs, or the call throws NullReferenceException.
	/// </summary>
	private sealed class StackVariableCollector {

		public System.Action<ServiceStudio.View.Debugger.VariableContainer> ContainerAction;

		public IAggregatorPresenter Presenter;

		public StackVariableCollector() {
		}

		/// <summary>
		/// The four Add methods differ only in parameter type. Each casts its argument to
		/// IWatchable so the same conversion applies to all of them.
		/// </summary>
		internal void AddClientVariable(ServiceStudio.Model.Variables.ClientVariable variable) {
			ContainerAction.Invoke(DebuggerManager.ToVariableContainer(Presenter, (ServiceStudio.Model.Interfaces.IWatchable)variable));
		}

		internal void AddSessionVariable(ServiceStudio.Model.Variables.SessionVariable variable) {
			ContainerAction.Invoke(DebuggerManager.ToVariableContainer(Presenter, (ServiceStudio.Model.Interfaces.IWatchable)variable));
		}

		internal void AddSiteProperty(ServiceStudio.Model.Variables.SiteProperty property) {
			ContainerAction.Invoke(DebuggerManager.ToVariableContainer(Presenter, (ServiceStudio.Model.Interfaces.IWatchable)property));
		}

		internal void AddTimer(ServiceStudio.Model.Timer timer) {
			ContainerAction.Invoke(DebuggerManager.ToVariableContainer(Presenter, (ServiceStudio.Model.Interfaces.IWatchable)timer));
		}

	}

	/// <summary>
	/// Wraps a node so that expanding it can be passed as a Func&lt;bool&gt;.
	/// </summary>
	private sealed class ExpandAction {

		public ServiceStudio.View.IExpandable Node;

		public ExpandAction() {
		}

		/// <summary>
		/// Returns the value of the assignment, so the result is always true.
		/// </summary>
		internal bool Expand() {
			return Node.IsExpanded = true;
		}

	}

	/// <summary>
	/// Mirror of ExpandAction for collapsing a node.
	/// </summary>
	private sealed class CollapseAction {

		public ServiceStudio.View.IExpandable Node;

		public CollapseAction() {
		}

		/// <summary>
		/// Returns the value of the assignment, so the result is always false.
		/// </summary>
		internal bool Collapse() {
			return Node.IsExpanded = false;
		}

	}

	/// <summary>
	/// Carries the break-on-all-errors choice to every debugger session of the presenter.
	/// ConnectSession hands OnSessionStarted to ApplyToESpaceStates, and OnSessionStarted pushes
	/// the flag to both adapters of each connection.
	/// </summary>
	private sealed class ExceptionModeState {

		public IAggregatorPresenter Presenter;

		public bool BreakOnAllErrors;

		public System.Action<ServiceStudio.PluginAPI.Debugger.IDebuggerAdapter> AdapterAction;

		public System.Action<global::DebuggerConnection> SessionAction;

		public ExceptionModeState() {
		}

		/// <summary>
		/// Creates the OnSessionStarted delegate once and caches it in SessionAction, so repeated
		/// calls pass the same instance. The third argument to ApplyToESpaceStates is always true
		/// here.
		/// </summary>
		internal void ConnectSession() {
			DebuggerManager.ApplyToESpaceStates(Presenter, SessionAction ?? (SessionAction = new System.Action<global::DebuggerConnection>(OnSessionStarted)), true);
		}

		/// <summary>
		/// Runs once per connection that ApplyToESpaceStates selects. It logs, sends telemetry,
		/// then applies the flag to both adapters.
		/// </summary>
		internal void OnSessionStarted(global::DebuggerConnection connection) {
			DebuggerManager.LogOperation(global::StringResources.LookupString(245355));
			string eventName = global::StringResources.LookupString(245365);
			// A new parameters object is built on each call, so the single Add below never hits a
			// duplicate key.
			ServiceStudio.Telemetry.Data.TelemetryParameters parameters = new ServiceStudio.Telemetry.Data.TelemetryParameters();
			((System.Collections.Generic.Dictionary<string, object>)parameters).Add(global::StringResources.LookupString(245397), (object)BreakOnAllErrors);
			DebuggerManager.SendDebuggerTelemetry(eventName, Presenter, null, parameters);
			// Caches the SetBreakOnAllErrors delegate in AdapterAction on first use. Because of
			// this, every connection receives the same delegate instance.
			global::DebuggerAdapterExtensions.InvokeOnBothAdapters(connection, AdapterAction ?? (AdapterAction = new System.Action<ServiceStudio.PluginAPI.Debugger.IDebuggerAdapter>(SetBreakOnAllErrors)));
		}

		internal void SetBreakOnAllErrors(ServiceStudio.PluginAPI.Debugger.IDebuggerAdapter adapter) {
			// Passes the stored flag unchanged, so true turns breaking on all errors on and false
			// turns it off.
			adapter.EnableBreakOnAllErrors(BreakOnAllErrors);
		}

	}

	/// <summary>
	/// Fetches from the debugger service the modules that can act as entry points for ESpace, drops
	/// ESpace itself by key, and wraps the rest as EntryESpace items. LoadEntryESpaces stores a
	/// name-sorted result in EntryESpaces. GetEntryESpaces2 returns an unsorted result directly.
	/// </summary>
	private sealed class EntryESpaceLoader {

		public System.Collections.Generic.IEnumerable<ServiceStudio.View.EntryESpace> EntryESpaces;

		public IAggregatorPresenter Presenter;

		public ServiceStudio.Model.ESpace ESpace;

		public System.Func<ServiceStudio.ServerCommunications.API.ESpaceInfoForDebugger, bool> IsNotCurrentFilter;

		public System.Func<ServiceStudio.ServerCommunications.API.ESpaceInfoForDebugger, bool> IsNotCurrentFilterAsync;

		public EntryESpaceLoader() {
		}

		/// <summary>
		/// Stores its result in the EntryESpaces field instead of returning it, so callers read
		/// that field after this method finishes.
		/// </summary>
		internal void LoadEntryESpaces(System.Threading.CancellationToken cancellationToken, System.Action<string> reportProgress) {
			// This server call is the only step that observes cancellationToken. The query built
			// below is deferred.
			System.Collections.Generic.IEnumerable<ServiceStudio.ServerCommunications.API.ESpaceInfoForDebugger> possibleEntries = ((ITopLevelPresenter)Presenter).ServerCommunicationsProvider.DebuggerService.GetPossibleEntryESpaces(((ServiceStudio.Model.AbstractObject)ESpace).Key, ESpace.ESpaceType, cancellationToken);
			System.Collections.Generic.IEnumerable<ServiceStudio.View.EntryESpace> entries;
			// A null reply from the service stays null in EntryESpaces rather than becoming an
			// empty sequence, so readers must check for null.
			if (possibleEntries == null) {
				entries = null;
			} else {
				// The query is deferred, so filtering, sorting and mapping run each time
				// EntryESpaces is enumerated. For example, entries {current module, "Zeta",
				// "Alpha"} yield Alpha then Zeta, and the current module is dropped.
				entries = System.Linq.Enumerable.Select<ServiceStudio.ServerCommunications.API.ESpaceInfoForDebugger, ServiceStudio.View.EntryESpace>((System.Collections.Generic.IEnumerable<ServiceStudio.ServerCommunications.API.ESpaceInfoForDebugger>)System.Linq.Enumerable.OrderBy<ServiceStudio.ServerCommunications.API.ESpaceInfoForDebugger, string>(System.Linq.Enumerable.Where<ServiceStudio.ServerCommunications.API.ESpaceInfoForDebugger>(possibleEntries, IsNotCurrentFilter ?? (IsNotCurrentFilter = new System.Func<ServiceStudio.ServerCommunications.API.ESpaceInfoForDebugger, bool>(IsDifferentESpace))), (System.Func<ServiceStudio.ServerCommunications.API.ESpaceInfoForDebugger, string>)(info => info.Name)), (System.Func<ServiceStudio.ServerCommunications.API.ESpaceInfoForDebugger, ServiceStudio.View.EntryESpace>)(info => new ServiceStudio.View.EntryESpace(info.Key, info.Name)));
			}
			EntryESpaces = entries;
		}

		/// <summary>
		/// Keeps only entries whose key differs from ESpace's key, using the ObjectKey != operator.
		/// </summary>
		internal bool IsDifferentESpace(ServiceStudio.ServerCommunications.API.ESpaceInfoForDebugger info) {
			return info.Key != ((ServiceStudio.Model.AbstractObject)ESpace).Key;
		}

		/// <summary>
		/// The service call runs as soon as this method is called, with no cancellation. Filtering
		/// and mapping are deferred, and no sorting is applied, so the server's order is kept.
		/// </summary>
		internal System.Collections.Generic.IEnumerable<ServiceStudio.View.EntryESpace> GetEntryESpaces2() {
			return System.Linq.Enumerable.Select<ServiceStudio.ServerCommunications.API.ESpaceInfoForDebugger, ServiceStudio.View.EntryESpace>(System.Linq.Enumerable.Where<ServiceStudio.ServerCommunications.API.ESpaceInfoForDebugger>(((ITopLevelPresenter)Presenter).ServerCommunicationsProvider.DebuggerService.GetPossibleEntryESpaces(((ServiceStudio.Model.AbstractObject)ESpace).Key, ESpace.ESpaceType, default(System.Threading.CancellationToken)), IsNotCurrentFilterAsync ?? (IsNotCurrentFilterAsync = new System.Func<ServiceStudio.ServerCommunications.API.ESpaceInfoForDebugger, bool>(IsDifferentESpaceInfo))), (System.Func<ServiceStudio.ServerCommunications.API.ESpaceInfoForDebugger, ServiceStudio.View.EntryESpace>)(info => new ServiceStudio.View.EntryESpace(info.Key, info.Name)));
		}

		/// <summary>
		/// Same key test as IsDifferentESpace. It is cached separately in IsNotCurrentFilterAsync.
		/// </summary>
		internal bool IsDifferentESpaceInfo(ServiceStudio.ServerCommunications.API.ESpaceInfoForDebugger info) {
			return info.Key != ((ServiceStudio.Model.AbstractObject)ESpace).Key;
		}

	}

	/// <summary>
	/// A one-way completion flag: IsDone starts false, and MarkDone only ever sets it to true.
	/// </summary>
	private sealed class CancellableOperationState {

		public bool IsDone;

		public CancellableOperationState() {
		}

		internal void MarkDone() {
			IsDone = true;
		}

	}

	/// <summary>
	/// Predicate that keeps the concurrent users belonging to one presenter.
	/// </summary>
	private sealed class ConcurrentUserFilter {

		public IAggregatorPresenter Presenter;

		public ConcurrentUserFilter() {
		}

		internal bool IsPresenterUser(ConcurrentUser user) {
			// Both sides are cast to object, so this is a reference-identity test and any
			// overloaded == on those types is bypassed.
			return (object)user.Aggregator == (object)Presenter;
		}

	}

	/// <summary>
	/// Captures a path so that a recursive delete can be passed as a parameterless action.
	/// </summary>
	private sealed class DirectoryDeleter {

		public string DirectoryPath;

		public DirectoryDeleter() {
		}

		internal void DeleteDirectory() {
			// With recursive set to true, files and subdirectories go too. Directory.Delete throws
			// if the path is missing or in use.
			System.IO.Directory.Delete(DirectoryPath, true);
		}

	}

	/// <summary>
	/// Deletes a browser temp directory and stops tracking it in BrowserTmpDirs once it is actually
	/// gone.
	/// </summary>
	private sealed class TempDirectoryCleaner {

		public string DirectoryPath;

		internal void CleanupTempDirectory() {
			// If Delete throws, the method exits here and the path stays listed in BrowserTmpDirs.
			System.IO.Directory.Delete(DirectoryPath, true);
			// Removal from the tracked set depends on the directory no longer existing, so an
			// entry that survived the delete stays listed.
			if (!System.IO.Directory.Exists(DirectoryPath)) {
				DebuggerManager.BrowserTmpDirs.Remove(DirectoryPath);
			}
		}

	}

	/// <summary>
	/// Removes a debugger thread. It flags the thread, clears the presenter's active stack element,
	/// then sends MessageAction with a message to the adapter that matches the thread's side.
	/// </summary>
	private sealed class ThreadAdapterInvocation {

		public ExtendedThreadData Thread;

		public bool RefreshView;

		public System.Action<ServiceStudio.PluginAPI.Debugger.IDebuggerAdapter, string> MessageAction;

		public ThreadAdapterInvocation() {
		}

		/// <summary>
		/// InvokeOnAdapter only takes an Action&lt;IDebuggerAdapter&gt;, so the message is carried
		/// in a ThreadRemoveMessage that reads MessageAction through this object.
		/// </summary>
		internal void HandleRemoveThread(global::DebuggerConnection connection, string message) {
			DebuggerManager.ThreadRemoveMessage removeMessage = new DebuggerManager.ThreadRemoveMessage();
			removeMessage.Owner = this;
			removeMessage.Message = message;
			// The thread is flagged and the active stack element is cleared before the adapter is
			// called, so the view no longer points at the thread while it is being removed.
			Thread.QueuedForRemove = true;
			DebuggerManager.SetActiveStackElement2(Thread.Aggregator, null, RefreshView);
			// The client-side check chooses between the connection's two adapters.
			global::DebuggerAdapterExtensions.InvokeOnAdapter(connection, DebuggerExtensions.IsClientSideThread(Thread), new System.Action<ServiceStudio.PluginAPI.Debugger.IDebuggerAdapter>(removeMessage.InvokeWithMessage));
		}

	}

	/// <summary>
	/// Binds a message string to the owner's MessageAction. MessageAction is read from Owner when
	/// the call happens, not when this object is built.
	/// </summary>
	private sealed class ThreadRemoveMessage {

		public string Message;

		public DebuggerManager.ThreadAdapterInvocation Owner;

		public ThreadRemoveMessage() {
		}

		internal void InvokeWithMessage(ServiceStudio.PluginAPI.Debugger.IDebuggerAdapter adapter) {
			Owner.MessageAction.Invoke(adapter, Message);
		}

	}

	/// <summary>
	/// Holds the predicates and action used to apply an operation to the session states of one
	/// presenter.
	/// </summary>
	private sealed class ApplyStatesState {

		public IAggregatorPresenter Presenter;

		public bool IsCurrentOnly;

		public System.Action<global::DebuggerConnection> SessionAction;

		public ApplyStatesState() {
		}

		/// <summary>
		/// Reference-identity test against the presenter, via the casts to object.
		/// </summary>
		internal bool IsPresenterMatch(DebuggerManager.SessionState state) {
			return (object)state.AggregatorPresenter == (object)Presenter;
		}

		internal bool IsAvailable(global::DebuggerConnection connection) {
			// When IsCurrentOnly is false, every connection passes. When it is true, only
			// non-remote connections pass.
			return !IsCurrentOnly || !connection.IsRemote;
		}

		internal void Invoke(global::DebuggerConnection connection) {
			// SessionAction must be set before this runs, or the invocation throws.
			SessionAction.Invoke(connection);
		}

	}

	/// <summary>
	/// Looks up the session state for a (presenter, key) pair and asks it for a connection.
	/// </summary>
	private sealed class SessionLookup {

		public IAggregatorPresenter Presenter;

		public BridaNia.ObjectKeys.ObjectKey Key;

		public DebuggerManager.SessionState Cache;

		public bool Create;

		public SessionLookup() {
		}

		/// <summary>
		/// On a hit, the found state is left in Cache and GetSession(Create) supplies the result.
		/// On a miss, TryGetValue sets Cache to null and the method returns null.
		/// </summary>
		internal global::DebuggerConnection TryGetSession() {
			if (DebuggerManager.SessionStates.TryGetValue(BridaNia.RuntimeCommon.Pair.Create<IAggregatorPresenter, BridaNia.ObjectKeys.ObjectKey>(Presenter, Key), out Cache)) {
				return Cache.GetSession(Create);
			}
			return null;
		}

	}

	/// <summary>
	/// Carries one debug-start request. StartDebugging consumes it, and SelectSessions and
	/// IsOwnedBy let BrowserAdapterLookup find other connections with the same Owner.
	/// </summary>
	private sealed class DebugStarter {

		public ServiceStudio.Model.ESpace ESpace;

		public IAggregatorPresenter Presenter;

		public System.Threading.CancellationToken CancellationToken;

		public bool IsPublished;

		public string EntryPoint;

		public System.Action<BridaNia.RuntimeCommon.MessageDefinition> ErrorAction;

		public bool UseLegacyEntry;

		public BridaNia.ObjectKeys.ObjectKey Owner;

		public DebuggerManager.CounterHolder Options;

		public bool ReportErrors;

		public System.Func<global::DebuggerConnection, bool> SessionFilter;

		public System.Func<DebuggerManager.SessionState, System.Collections.Generic.IEnumerable<global::DebuggerConnection>> SessionsSelector;

		public DebugStarter() {
		}

		/// <summary>
		/// Returns false when disabled, cancelled, session creation failed or the user stopped
		/// during client load. It returns true once the server-side session is running, even when
		/// no client adapter could be attached.
		/// </summary>
		internal bool StartDebugging() {
			// Filled by GetClientAdapter's out parameter. It tells a stop the user requested apart
			// from a load failure.
			bool stopRequested = default;
			DebuggerManager.DebugSessionContext context = new DebuggerManager.DebugSessionContext();
			context.Request = this;
			// New-runtime modules can only be debugged off Windows when the AllowDebuggerOnMacOS
			// feature value is on.
			if (ESpace.IsNewRuntime && !System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Windows) && !ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.AllowDebuggerOnMacOS) {
				return false;
			}
			context.AppKey = ((ServiceStudio.Model.AbstractObject)ESpace).Key;
			BridaNia.ObjectKeys.ObjectKey ownerApplicationKey = ((ServiceStudio.ServerCommunications.IBaseTopLevelPresenterWithPublishSupport)Presenter).PublishInfoProvider.OwnerApplicationKey;
			// Cancellation is checked after each slow step. An early false return does not undo
			// earlier steps, except for the teardown after the client session starts.
			if (CancellationToken.IsCancellationRequested) {
				return false;
			}
			DebuggerManager.DispatchToAggregator(Presenter, context.AppKey, true, IsPublished, true);
			ServiceStudio.ServerCommunications.ServerCommunicationsProvider provider = ((ITopLevelPresenter)Presenter).ServerCommunicationsProvider;
			bool isSuspended = false;
			// Only hosts with no reported version, or a version below
			// MinimumVersionForRestEndpoints, get the CanStartDebugSession pre-check. On newer
			// hosts isSuspended therefore stays false.
			if (((BridaNia.Communication.Identity.Login.ILoginInfoBase)provider.LoginInfo).HostInfo.Version == (System.Version)null || ((BridaNia.Communication.Identity.Login.ILoginInfoBase)provider.LoginInfo).HostInfo.Version < ServiceStudio.ServerCommunications.API.ServerDebuggerAdapter.MinimumVersionForRestEndpoints) {
				if (!provider.DebuggerService.CanStartDebugSession((BridaNia.Model.IESpace)ESpace, EntryPoint, IsPublished, 1, ErrorAction, out isSuspended)) {
					DebuggerManager.LogOperation(global::StringResources.LookupString(245423));
					// When the pre-check fails, the entry module list is refreshed with null
					// before giving up.
					DebuggerManager.GetDebuggerPane(Presenter).RefreshEntryESpaces(null);
					return false;
				}
			}
			context.Session = DebuggerManager.CreateDebugSession(Presenter, provider, UseLegacyEntry, context.AppKey, ownerApplicationKey, EntryPoint, Owner, IsPublished, CancellationToken);
			if (CancellationToken.IsCancellationRequested) {
				return false;
			}
			ServiceStudio.PluginAPI.Debugger.DebugSessionParameters sessionParameters;
			BridaNia.RuntimeCommon.MessageDefinition errorMessage;
			// With no session, a generic internal-server-error message is sent both to ErrorAction
			// and to the user. ErrorAction must not be null here.
			if (context.Session == null) {
				errorMessage = BridaNia.RuntimeCommon.MessageDefinition.GetMessage((BridaNia.RuntimeCommon.MessageId)ServiceStudio.ServerCommunications.API.DebuggerCommunicationsMessageId.Debugger_InternalServerError, new string[] {
					string.Empty
				});
				ErrorAction.Invoke(errorMessage);
				ServiceStudio.Runtime.Instance.ShowMessage((IBaseTopLevelPresenter)Presenter, errorMessage, System.Array.Empty<ServiceStudio.Framework.Messages.IMessageRichContent>());
				return false;
			}
			DebuggerManager.LogOperation(global::StringResources.LookupString(245451));
			if (isSuspended) {
				context.Session.IsSuspended = true;
			}
			// The new session is registered while SessionStates is locked. The lookup for an
			// existing adapter below locks the same object.
			ServiceStudio.Presenter.LockWithTraceExtensions.LockWithTrace(BridaNia.Model.Presenter.FrameworkObjectExtensions.GetGeneralLogger((IBaseTopLevelPresenter)Presenter), global::StringResources.LookupString(245475), (object)DebuggerManager.SessionStates, new System.Action(context.RegisterSession));
			// Ready events go to OnDebugSessionReady with the request's options. Other events are
			// recorded while the session is locked.
			context.Session.CommandsProvider.DebugSessionReadyEventReceived += new System.Action<ServiceStudio.PluginAPI.Debugger.DebugSessionReadyEvent>(context.OnSessionReady);
			// Adapter is assigned before OnDebuggerEvent is subscribed, so the dispatcher it
			// creates always finds a visitor.
			context.Adapter = new DebuggerManager.DebuggerEventVisitor(Presenter);
			context.Session.CommandsProvider.DebuggerEventReceived += new System.Action<ServiceStudio.PluginAPI.Debugger.DebuggerEvent>(context.OnDebuggerEvent);
			DebuggerManager.GetDebuggerPane(Presenter).ToggleRightTabs(true, ESpace.IsNewRuntime);
			if (CancellationToken.IsCancellationRequested) {
				return false;
			}
			// Breaking on all errors is on if the user setting is on or the session is remote.
			// Only enabled breakpoints are sent. For example, breakpoints {A, B disabled, C} send
			// A and C.
			sessionParameters = new ServiceStudio.PluginAPI.Debugger.DebugSessionParameters(((ServiceStudio.Model.AbstractObject)ESpace).Key, ServiceStudio.UserSettings.Settings.Instance.BreakOnAllErrors || context.Session.IsRemote, System.Linq.Enumerable.Cast<BridaNia.RuntimeCommon.BreakpointId>((System.Collections.IEnumerable)System.Linq.Enumerable.Where<ExtendedBreakpointId>(DebuggerManager.GetBreakpoints(Presenter), (System.Func<ExtendedBreakpointId, bool>)(breakpoint => !DebuggerManager.BreakpointIsDisabled(breakpoint)))), (string)null);
			System.Runtime.CompilerServices.TaskAwaiter awaiter = context.Session.CommandsProvider.StartDebugSession(sessionParameters).GetAwaiter();
			// Blocks until the server-side start finishes. GetResult rethrows any failure of that
			// task.
			awaiter.GetResult();
			if (CancellationToken.IsCancellationRequested) {
				return false;
			}
			DebuggerManager.LogOperation(global::StringResources.LookupString(243984));
			DebuggerManager.SendDebuggerTelemetry(global::StringResources.LookupString(244057), Presenter, null, null);
			if (CancellationToken.IsCancellationRequested) {
				return false;
			}
			// Classic-runtime modules need no browser client adapter, so they finish here.
			if (!ESpace.IsNewRuntime) {
				return true;
			}
			DebuggerManager.BrowserAdapterLookup lookup = new DebuggerManager.BrowserAdapterLookup();
			lookup.SessionContext = context;
			// The browser adapter factory is chosen by the GUID of the target device selected in
			// the debugger pane.
			lookup.FactoryId = DebuggerManager.GetDebuggerPane(Presenter).DebuggerTargetDevice;
			ServiceStudio.PluginAPI.Debugger.BrowserAdapterFactory factory = System.Linq.Enumerable.FirstOrDefault<ServiceStudio.PluginAPI.Debugger.BrowserAdapterFactory>(ServiceStudio.PluginAPI.PluginProvider.BrowserAdapterFactories, new System.Func<ServiceStudio.PluginAPI.Debugger.BrowserAdapterFactory, bool>(lookup.MatchesFactory));
			ServiceStudio.PluginAPI.Debugger.IDebuggerAdapter existingAdapter;
			// With no matching factory, the user is told the client debugger is unavailable. The
			// server-side session stays up and the method returns true.
			if ((object)factory == null) {
				BridaNia.RuntimeCommon.MessageDefinition notAvailableMessage = BridaNia.RuntimeCommon.MessageDefinition.GetMessage((BridaNia.RuntimeCommon.MessageId)PresenterMessageId.ClientDebuggerNotAvailable, System.Array.Empty<string>());
				DebuggerManager.LogOperation(BridaNia.RuntimeCommon.StringUtils.F(global::StringResources.LookupString(244070), new object[] {
					notAvailableMessage.Id
				}));
				ServiceStudio.Runtime.Instance.ShowMessage((IBaseTopLevelPresenter)Presenter, notAvailableMessage, System.Array.Empty<ServiceStudio.Framework.Messages.IMessageRichContent>());
				return true;
			}
			lookup.ExistingSession = null;
			// Looks under the same lock for another connection with this Owner and reuses its
			// adapter, if it has one, instead of creating a browser.
			ServiceStudio.Presenter.LockWithTraceExtensions.LockWithTrace(BridaNia.Model.Presenter.FrameworkObjectExtensions.GetGeneralLogger((IBaseTopLevelPresenter)Presenter), global::StringResources.LookupString(244105), (object)DebuggerManager.SessionStates, new System.Action(lookup.FindExistingSession));
			existingAdapter = lookup.ExistingSession?.DebuggerAdapter;
			if ((object)existingAdapter != null) {
				context.Session.DebuggerAdapter = existingAdapter;
			} else {
				ServiceStudio.Presenter.Debugger.Services.ClientLoggingService loggingService = new ServiceStudio.Presenter.Debugger.Services.ClientLoggingService(new ServiceStudio.Common.OSTraceSwitch(global::StringResources.LookupString(244158), (string)null), BridaNia.Model.Presenter.FrameworkObjectExtensions.GetGeneralLogger((IBaseTopLevelPresenter)Presenter));
				ServiceStudio.Presenter.Debugger.Services.TelemetryService telemetryService = new ServiceStudio.Presenter.Debugger.Services.TelemetryService(new ServiceStudio.PluginAPI.Telemetry.Telemetry(factory.GetAssembly()));
				// The BypassProxyForLocalDebuggingEndpoint feature value picks the loopback REST
				// service over the regular one.
				BridaNia.Communication.Rest.IRestService restService = ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.BypassProxyForLocalDebuggingEndpoint ? ((ServiceStudio.ServerCommunications.CommunicationsProvider)((ITopLevelPresenter)Presenter).ServerCommunicationsProvider).LoopbackRestService : ((ServiceStudio.ServerCommunications.CommunicationsProvider)((ITopLevelPresenter)Presenter).ServerCommunicationsProvider).RestService;
				ServiceStudio.PluginAPI.Debugger.IBrowser browser = factory.CreateBrowserAdapter(restService, (ServiceStudio.PluginAPI.Debugger.ILoggingService)loggingService, (ServiceStudio.PluginAPI.Debugger.ITelemetryService)telemetryService, DebuggerManager.TempDirectory);
				string tempDir = browser.TempDir;
				// A non-empty browser temp directory is tracked in BrowserTmpDirs so it can be
				// cleaned up later.
				if (!string.IsNullOrEmpty(tempDir)) {
					DebuggerManager.BrowserTmpDirs.Add(tempDir);
				}
				System.Uri entryPointUri = provider.DebuggerService.GetEntryPointUri(EntryPoint, true, IsPublished, "", !ESpace.IsMobileEspace, string.Empty, (BridaNia.ObjectKeys.ObjectKey)null, CancellationToken);
				if (CancellationToken.IsCancellationRequested) {
					return false;
				}
				ServiceStudio.PluginAPI.IWorkspace workspace = ServiceStudio.Runtime.Instance.GetPluginWorkspace((IBaseTopLevelPresenter)Presenter);
				// stopRequested is set through out when the client adapter cannot be created. It
				// separates a stop the user asked for from a load failure.
				ServiceStudio.PluginAPI.Debugger.IDebuggerAdapter clientAdapter = ServiceStudio.PluginAPI.Debugger.DebuggerAdapter.GetClientAdapter(browser, (ServiceStudio.PluginAPI.Debugger.IDebuggerAPIHelper)new global::DebuggerApiClient(browser), (ServiceStudio.PluginAPI.Debugger.ILoggingService)loggingService, (ServiceStudio.PluginAPI.Debugger.ITelemetryService)telemetryService, DebuggerManager.ShowErrorInPane(Presenter), entryPointUri, IsPublished, DebuggerManager.GetDeviceEmulationParameters(ESpace), workspace, out stopRequested);
				if (CancellationToken.IsCancellationRequested) {
					return false;
				}
				// A null adapter means either the user stopped, which stops the whole session and
				// returns false, or a load failure, which shows a message and returns true.
				if ((object)clientAdapter == null) {
					if (stopRequested) {
						DebuggerManager.StopDebugSession(Presenter, ESpace, false, false, false);
						return false;
					}
					BridaNia.RuntimeCommon.MessageDefinition loadFailedMessage = BridaNia.RuntimeCommon.MessageDefinition.GetMessage((BridaNia.RuntimeCommon.MessageId)PresenterMessageId.ClientDebuggerLoadFailed, System.Array.Empty<string>());
					DebuggerManager.LogOperation(BridaNia.RuntimeCommon.StringUtils.F(global::StringResources.LookupString(244070), new object[] {
						loadFailedMessage.Id
					}));
					ServiceStudio.Runtime.Instance.ShowMessage((IBaseTopLevelPresenter)Presenter, loadFailedMessage, System.Array.Empty<ServiceStudio.Framework.Messages.IMessageRichContent>());
					DebuggerManager.GetDebuggerPane(Presenter).ToggleRightTabs(true, ESpace.IsNewRuntime);
					return true;
				}
				context.Session.DebuggerAdapter = clientAdapter;
			}
			if (context.Session != null) {
				// Brings the browser window of the attached adapter to the front.
				ServiceStudio.View.ViewImplementationProvider.Instance.SetFocusOnWindow((ServiceStudio.PluginAPI.IProcessHandle)context.Session.DebuggerAdapter.Browser);
			}
			// The lookup object also holds the event dispatcher and the connection-lost handler
			// for the client adapter.
			lookup.Dispatcher = new DebuggerManager.DebuggerEventVisitor(Presenter);
			context.Session.DebuggerAdapter.DebuggerEventReceived += new System.Action<ServiceStudio.PluginAPI.Debugger.DebuggerEvent>(lookup.OnDebuggerEvent);
			lookup.ConnectionLostHandler = null;
			// Kept in ConnectionLostHandler, so the exact delegate attached to ConnectionLost
			// stays reachable.
			lookup.ConnectionLostHandler = new System.Action<ServiceStudio.PluginAPI.Debugger.DebuggerAdapter.ErrorMessage>(lookup.OnConnectionLost);
			context.Session.DebuggerAdapter.Browser.ConnectionLost += lookup.ConnectionLostHandler;
			if (CancellationToken.IsCancellationRequested) {
				return false;
			}
			// The client session gets the same breakpoint and break-on-errors rules as the server
			// session, plus the command provider's DebugSessionToken.
			context.Session.DebuggerAdapter.StartDebugSession(new ServiceStudio.PluginAPI.Debugger.DebugSessionParameters(((ServiceStudio.Model.AbstractObject)ESpace).Key, ServiceStudio.UserSettings.Settings.Instance.BreakOnAllErrors || context.Session.IsRemote, System.Linq.Enumerable.Cast<BridaNia.RuntimeCommon.BreakpointId>((System.Collections.IEnumerable)System.Linq.Enumerable.Where<ExtendedBreakpointId>(DebuggerManager.GetBreakpoints(Presenter), (System.Func<ExtendedBreakpointId, bool>)(breakpoint => !DebuggerManager.BreakpointIsDisabled(breakpoint)))), context.Session.CommandsProvider.DebugSessionToken));
			// A cancellation at this point stops both the client adapter and the command provider,
			// and disposes each one that is disposable.
			if (CancellationToken.IsCancellationRequested) {
				context.Session.DebuggerAdapter?.StopDebugSession(false);
				((object)context.Session.DebuggerAdapter as System.IDisposable)?.Dispose();
				context.Session.CommandsProvider.StopDebugSession(false);
				((object)context.Session.CommandsProvider as System.IDisposable)?.Dispose();
				return false;
			}
			// Logs and reports telemetry with the browser name, module name and module key once
			// both sides are running.
			DebuggerManager.LogOperation(BridaNia.RuntimeCommon.StringUtils.F(global::StringResources.LookupString(244149), new object[] {
				context.Session.DebuggerAdapter.Browser.Name,
				((ServiceStudio.Model.AbstractObject)ESpace).Name,
				((object)((ServiceStudio.Model.AbstractObject)ESpace).Key).ToString()
			}));
			string eventName = global::StringResources.LookupString(243734);
			ServiceStudio.Telemetry.Data.TelemetryParameters telemetryParameters = new ServiceStudio.Telemetry.Data.TelemetryParameters();
			((System.Collections.Generic.Dictionary<string, object>)telemetryParameters).Add(global::StringResources.LookupString(243763), (object)context.Session.DebuggerAdapter.Browser.Name);
			((System.Collections.Generic.Dictionary<string, object>)telemetryParameters).Add(global::StringResources.LookupString(243787), (object)((ServiceStudio.Model.AbstractObject)ESpace).Name);
			((System.Collections.Generic.Dictionary<string, object>)telemetryParameters).Add(global::StringResources.LookupString(243788), (object)((object)((ServiceStudio.Model.AbstractObject)ESpace).Key).ToString());
			DebuggerManager.SendDebuggerTelemetry(eventName, Presenter, null, telemetryParameters);
			DebuggerManager.GetDebuggerPane(Presenter).ToggleRightTabs(true, ESpace.IsNewRuntime);
			return true;
		}

		/// <summary>
		/// Selects the connections in one state whose ObjectKey equals Owner. The filter delegate
		/// is created once and cached in SessionFilter.
		/// </summary>
		internal System.Collections.Generic.IEnumerable<global::DebuggerConnection> SelectSessions(DebuggerManager.SessionState state) {
			return System.Linq.Enumerable.Where<global::DebuggerConnection>(state.Sessions, SessionFilter ?? (SessionFilter = new System.Func<global::DebuggerConnection, bool>(IsOwnedBy)));
		}

		internal bool IsOwnedBy(global::DebuggerConnection connection) {
			// Uses the ObjectKey == operator, so matching follows that type's equality.
			return connection.ObjectKey == Owner;
		}

	}

	/// <summary>
	/// Per-start state shared by the event handlers: the app key, the new connection, the event
	/// visitor and the originating request.
	/// </summary>
	private sealed class DebugSessionContext {

		public BridaNia.ObjectKeys.ObjectKey AppKey;

		public global::DebuggerConnection Session;

		public DebuggerManager.DebuggerEventVisitor Adapter;

		public DebuggerManager.DebugStarter Request;

		public System.Func<global::DebuggerConnection, bool> OtherSessionFilter;

		public DebugSessionContext() {
		}

		/// <summary>
		/// Gets or adds the state for (presenter, app key). A published session fills
		/// PrimarySession and any other fills SecondarySession, replacing any earlier connection in
		/// that slot. StartDebugging calls this while SessionStates is locked.
		/// </summary>
		internal void RegisterSession() {
			BridaNia.RuntimeCommon.Pair<IAggregatorPresenter, BridaNia.ObjectKeys.ObjectKey> key = BridaNia.RuntimeCommon.Pair.Create<IAggregatorPresenter, BridaNia.ObjectKeys.ObjectKey>(Request.Presenter, AppKey);
			DebuggerManager.SessionState state;
			if (!DebuggerManager.SessionStates.TryGetValue(key, out state)) {
				state = new DebuggerManager.SessionState(Request.Presenter, AppKey);
				DebuggerManager.SessionStates.Add(key, state);
			}
			if (Request.IsPublished) {
				state.PrimarySession = Session;
				return;
			}
			state.SecondarySession = Session;
		}

		internal void OnSessionReady(ServiceStudio.PluginAPI.Debugger.DebugSessionReadyEvent readyEvent) {
			// Forwards the ready event together with every option from the request that started
			// the session.
			DebuggerManager.OnDebugSessionReady(Request.Presenter, Request.ESpace, Session, Request.Options, Request.ErrorAction, Request.ReportErrors, readyEvent, Request.IsPublished);
		}

		internal void OnDebuggerEvent(ServiceStudio.PluginAPI.Debugger.DebuggerEvent debuggerEvent) {
			DebuggerManager.DebuggerEventDispatcher2 dispatcher = new DebuggerManager.DebuggerEventDispatcher2();
			dispatcher.Context = this;
			dispatcher.Event = debuggerEvent;
			// Each debugger event is recorded while Session is locked, so events for one session
			// are recorded one at a time.
			ServiceStudio.Presenter.LockWithTraceExtensions.LockWithTrace(BridaNia.Model.Presenter.FrameworkObjectExtensions.GetGeneralLogger((IBaseTopLevelPresenter)Request.Presenter), global::StringResources.LookupString(243802), (object)Session, new System.Action(dispatcher.ProcessEvent));
		}

		/// <summary>
		/// Returns false for null and for this context's own session, which is compared by
		/// reference.
		/// </summary>
		internal bool IsOtherSession(global::DebuggerConnection connection) {
			return connection != null && !((object)connection == (object)Session);
		}

	}

	/// <summary>
	/// Binds one event to its context so recording can run as a parameterless action inside the
	/// lock.
	/// </summary>
	private sealed class DebuggerEventDispatcher2 {

		public ServiceStudio.PluginAPI.Debugger.DebuggerEvent Event;

		public DebuggerManager.DebugSessionContext Context;

		public DebuggerEventDispatcher2() {
		}

		internal void ProcessEvent() {
			// Adapter on the context is the visitor set in StartDebugging before events were
			// subscribed.
			DebuggerManager.RecordDebuggerEvent(Event, Context.Request.Presenter, Context.Adapter);
		}

	}

	private sealed partial class BrowserAdapterLookup {

		public System.Guid FactoryId;

		public global::DebuggerConnection ExistingSession;

		public DebuggerManager.DebuggerEventVisitor Dispatcher;

		public System.Action<ServiceStudio.PluginAPI.Debugger.DebuggerAdapter.ErrorMessage> ConnectionLostHandler;

		public DebuggerManager.DebugSessionContext SessionContext;

		public BrowserAdapterLookup() {
		}

		/// <summary>
		/// A factory matches when its GUID equals the target device GUID.
		/// </summary>
		internal bool MatchesFactory(ServiceStudio.PluginAPI.Debugger.BrowserAdapterFactory factory) {
			return factory.GetGuid() == FactoryId;
		}

		/// <summary>
		/// Flattens every state's connections with a matching Owner and takes the first one that is
		/// neither null nor the new session. Dictionary value order decides which match wins, and
		/// ExistingSession stays null when there is none. For example, owner matches {new, X, Y}
		/// give X or Y depending on that order. The selector and filter are created once and cached
		/// on the request and context.
		/// </summary>
		internal void FindExistingSession() {
			ExistingSession = System.Linq.Enumerable.FirstOrDefault<global::DebuggerConnection>(System.Linq.Enumerable.SelectMany<DebuggerManager.SessionState, global::DebuggerConnection>((System.Collections.Generic.IEnumerable<DebuggerManager.SessionState>)DebuggerManager.SessionStates.Values, SessionContext.Request.SessionsSelector ?? (SessionContext.Request.SessionsSelector = new System.Func<DebuggerManager.SessionState, System.Collections.Generic.IEnumerable<global::DebuggerConnection>>(SessionContext.Request.SelectSessions))), SessionContext.OtherSessionFilter ?? (SessionContext.OtherSessionFilter = new System.Func<global::DebuggerConnection, bool>(SessionContext.IsOtherSession)));
		}

	}

}
