/*
 * Nested helper classes that hold the state for the delegates DebuggerManager uses to stop debug
 * sessions, filter and release debugger threads, and add, remove, enable or disable breakpoints.
 * Each class keeps the values a lambda would capture, such as the aggregator, a session key or a
 * breakpoint, in public fields. It exposes instance methods that are passed as delegates to LINQ
 * queries, Apply, LockWithTrace or DebuggerAdapterExtensions.InvokeOnAdapter. The fields must be
 * set before a method is handed out. Several classes create their delegate once and keep it in a
 * field for later calls. Session and breakpoint operations follow the same order: log and send
 * telemetry, change SessionStates (under LockWithTrace) or the breakpoint sets, then act on
 * sessions, threads and the pane.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Common.Observability;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Debugger;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.View;
using ServiceStudio.View.Debugger;
using BridaNia.Model.Presenter;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Presenter.Debugger
{
	public partial class DebuggerManager
	{
		/// <summary>
		/// Closes one debug session, named by Aggregator, SessionKey and IsPrimary, and then
		/// releases its threads. If ThreadFilter or ThreadAction is left null, it is set on first
		/// use to IsSessionThread or ReleaseThread.
		/// </summary>
		private sealed class DebugSessionCloser
		{
			public IAggregatorPresenter Aggregator;
			public BridaNia.ObjectKeys.ObjectKey SessionKey;
			public bool IsPrimary;
			public bool StopAllSessions;
			public bool ForceStop;
			public System.Func<ExtendedThreadData, bool> ThreadFilter;
			public Action<ExtendedThreadData> ThreadAction;

			/// <summary>
			/// The shared state is changed inside LockWithTrace through SessionStopper, and threads
			/// are released only after that call returns. If StopSession returns early because no
			/// connection was found, Threads stays null and no thread is released, but the pane's
			/// right tabs are still toggled.
			/// </summary>
			internal void Close()
			{
				SessionStopper stopper = new SessionStopper();
				stopper.Context = this;
				Aggregator.GetGeneralLogger().LockWithTrace("ToggleDebuggerRequest", DebuggerManager.SessionStates, new Action(stopper.StopSession));
				if (stopper.Threads != null)
				{
					// Works over the list the stopper built, not over the live thread collection.
					stopper.Threads.Apply(ThreadAction ?? (ThreadAction = new Action<ExtendedThreadData>(ReleaseThread)));
				}

				DebuggerManager.GetDebuggerPane(Aggregator).ToggleRightTabs(false, true);
			}

			/// <summary>
			/// A thread belongs to this session when its owner thread's ESpaceKey equals SessionKey
			/// under the key type's == operator.
			/// </summary>
			internal bool IsSessionThread(ExtendedThreadData thread)
			{
				return thread.OwnerThreadData.ESpaceKey == SessionKey;
			}

			internal void ReleaseThread(ExtendedThreadData thread)
			{
				DebuggerManager.RemoveThreadsOf(Aggregator, thread, false);
			}
		}

		/// <summary>
		/// The part of closing a session that touches SessionStates. Threads is its result and is
		/// read by DebugSessionCloser.Close once the locked call returns.
		/// </summary>
		private sealed class SessionStopper
		{
			public List<ExtendedThreadData> Threads;
			public DebugSessionCloser Context;

			internal void StopSession()
			{
				SessionState state;
				DebuggerConnection connection = DebuggerManager.GetOrCreateState(Context.Aggregator, Context.SessionKey, Context.IsPrimary, out state);
				// With no connection, nothing is stopped or removed and Threads stays null.
				if (connection == null)
				{
					return;
				}

				// Stop commands go out only when StopAllSessions is set. ForceStop is passed to
				// both the commands provider and the debugger adapter, and the adapter call is
				// skipped when there is no adapter.
				if (Context.StopAllSessions)
				{
					connection.CommandsProvider.StopDebugSession(Context.ForceStop);
					connection.DebuggerAdapter?.StopDebugSession(Context.ForceStop);
				}

				// The server adapter is closed whenever a connection was found, whether or not
				// stop commands were sent.
				connection.ServerAdapter.Close();
				// Only the slot this closer targets is cleared, so the other session of the same
				// state stays open.
				if (Context.IsPrimary)
				{
					state.PrimarySession = null;
				}
				else
				{
					state.SecondarySession = null;
				}

				// Once neither slot holds a session, the entry keyed by the (aggregator, session
				// key) pair is removed, and AndCheckResult is applied to the result of that
				// removal.
				if (!state.HasSession)
				{
					DebuggerManager.SessionStates.Remove(Pair.Create(Context.Aggregator, Context.SessionKey)).AndCheckResult();
				}

				// ToList takes the snapshot while still inside the locked call. For example, with
				// threads A (key K) and B (key L) and SessionKey K, Threads becomes [A]. A
				// caller-supplied ThreadFilter replaces this key test.
				Threads = DebuggerManager.GetThreads(Context.Aggregator).Where<ExtendedThreadData>(Context.ThreadFilter ?? (Context.ThreadFilter = new System.Func<ExtendedThreadData, bool>(Context.IsSessionThread))).ToList();
			}
		}

		/// <summary>
		/// Matches threads whose owner ESpaceKey equals the key on the ready event's thread, and
		/// removes such threads through RemoveThreadsOf.
		/// </summary>
		private sealed class ReadyEventFilter
		{
			public DebugSessionReadyEvent ReadyEvent;
			public IAggregatorPresenter Aggregator;

			internal bool MatchesReadyThread(ExtendedThreadData thread)
			{
				return thread.OwnerThreadData.ESpaceKey == ReadyEvent.ThreadData.ESpaceKey;
			}

			internal void ReleaseThread(ExtendedThreadData thread)
			{
				DebuggerManager.RemoveThreadsOf(Aggregator, thread, false);
			}
		}

		private sealed class AggregatorPairFilter
		{
			public IAggregatorPresenter Aggregator;

			internal bool MatchesAggregator(Pair<IAggregatorPresenter, BridaNia.ObjectKeys.ObjectKey> pair)
			{
				// The casts to object force a reference comparison, so only the same aggregator
				// instance matches, whatever == the interface type may have.
				return (object)pair.First == (object)Aggregator;
			}
		}

		private sealed class AggregatorEntryFilter
		{
			public IAggregatorPresenter Aggregator;

			/// <summary>
			/// Same reference test as AggregatorPairFilter, but applied to the key of a
			/// SessionStates entry.
			/// </summary>
			internal bool MatchesAggregator(KeyValuePair<Pair<IAggregatorPresenter, BridaNia.ObjectKeys.ObjectKey>, SessionState> entry)
			{
				return (object)entry.Key.First == (object)Aggregator;
			}
		}

		private sealed class BreakpointFilter
		{
			public BreakpointId Breakpoint;
			public System.Func<StackElement, bool> StackFilter;

			internal bool HasMatchingStack(ExtendedThreadData thread)
			{
				// A thread matches when any frame of its owner stack is suspended at Breakpoint.
				// Any stops at the first such frame.
				return thread.OwnerThreadData.Stack.Any<StackElement>(StackFilter ?? (StackFilter = new System.Func<StackElement, bool>(MatchesBreakpoint)));
			}

			internal bool MatchesBreakpoint(StackElement element)
			{
				return DebuggerManager.IsStackElementSuspendedAt(element, Breakpoint);
			}
		}

		private sealed class ClientThreadRemovalFilter
		{
			public ExtendedThreadData ReferenceThread;

			/// <summary>
			/// The reference thread itself is never removable, because it is compared by reference.
			/// Other threads qualify only when they are client-side and already QueuedForRemove, so
			/// a queued server-side thread returns false.
			/// </summary>
			internal bool IsRemovableClientThread(ExtendedThreadData thread)
			{
				ExtendedThreadData extendedThreadData = thread;
				ExtendedThreadData extendedThreadData2 = ReferenceThread;
				if ((object)extendedThreadData == extendedThreadData2)
				{
					return false;
				}

				if (DebuggerExtensions.IsClientSideThread(thread))
				{
					return thread.QueuedForRemove;
				}

				return false;
			}
		}

		private sealed class ThreadCancellationHandler
		{
			public IAggregatorPresenter Aggregator;
			public ExtendedThreadData Thread;
			public IProcessHandle ProcessHandle;

			/// <summary>
			/// The token is not read. Cancellation only refocuses the view after removing Thread,
			/// passing true and the stored process handle.
			/// </summary>
			internal void Cancel(System.Threading.CancellationToken cancellationToken)
			{
				DebuggerManager.FocusAfterThreadRemoval(Aggregator, Thread, true, ProcessHandle);
			}
		}

		private sealed class SameThreadMatcher
		{
			public IAggregatorPresenter Aggregator;
			public ExtendedThreadData Thread;
			public System.Func<ExtendedThreadData, bool> ThreadFilter;

			/// <summary>
			/// Needs both the same aggregator instance and owner thread data that
			/// CompareConcurrentThreads reports as matching Thread's.
			/// </summary>
			internal bool MatchesThread(ExtendedThreadData thread)
			{
				return (object)thread.Aggregator == (object)Aggregator && thread.OwnerThreadData.CompareConcurrentThreads(Thread.OwnerThreadData);
			}
		}

		private sealed class ResolvedSessionFilter
		{
			public DebuggerConnection Session;

			internal bool IsSessionOwner(ExtendedThreadData thread)
			{
				// Threads queued for removal are excluded first. For the rest, the connection is
				// looked up through Session.Presenter and must be the very same Session instance.
				return !thread.QueuedForRemove && (object)DebuggerManager.GetStateForThread(Session.Presenter, thread.OwnerThreadData) == (object)Session;
			}
		}

		private sealed class SessionThreadInvoker
		{
			public ExtendedThreadData Thread;
			public System.Action<DebuggerConnection, string> SessionAction;

			/// <summary>
			/// The connection is looked up when Run executes, not when the invoker is built. If
			/// none is found, SessionAction is skipped without error. Otherwise it receives the
			/// connection and the owner thread's id.
			/// </summary>
			internal void Run()
			{
				DebuggerConnection connection = DebuggerManager.GetStateForThread(Thread.Aggregator, Thread.OwnerThreadData);
				if (connection != null)
				{
					SessionAction.Invoke(connection, Thread.OwnerThreadData.ThreadId);
				}
			}
		}

		private sealed class AggregatorThreadFilter
		{
			public IAggregatorPresenter Aggregator;

			internal bool IsInAggregator(ExtendedThreadData thread)
			{
				// Reference test on the thread's aggregator.
				return (object)thread.Aggregator == (object)Aggregator;
			}
		}

		private sealed class AggregatorConcurrentFilter
		{
			public IAggregatorPresenter Aggregator;

			internal bool MatchesAggregator(ExtendedThreadData thread)
			{
				// Same reference test as AggregatorThreadFilter.
				return (object)thread.Aggregator == (object)Aggregator;
			}
		}

		private sealed class DebuggerEventDispatcher
		{
			public DebuggerEvent Event;
			public IDebuggerEventVisitor Visitor;

			internal void Dispatch()
			{
				// Hands the event to the visitor through Accept, so the event decides which
				// visitor member handles it.
				Event.Accept(Visitor);
			}
		}

		private sealed class BoolActionRunner
		{
			public System.Action Action;

			/// <summary>
			/// Returns true whenever Action completes. An exception thrown by Action propagates
			/// instead of producing false.
			/// </summary>
			internal bool RunAndSucceed()
			{
				Action.Invoke();
				return true;
			}
		}

		private sealed class CanvasEditionHandler
		{
			public IAggregatorPresenter Aggregator;

			internal void HandleEditor(AbstractCanvasEditorPresenter editor)
			{
				// Runs the debugger object command on whatever object the canvas editor is
				// currently editing.
				DebuggerManager.ExecuteObjectCommand(Aggregator, editor.ObjectInEdition);
			}
		}

		private sealed class CommandState
		{
			public AbstractObject Object;

			internal void Refresh()
			{
				// Refreshes the view of the stored object.
				DebuggerManager.RefreshObjectView(Object);
			}
		}

		private sealed class StackElementState
		{
			public ExtendedThreadData Thread;

			internal bool IsStackTop(ExtendedStackElement element)
			{
				// Uses Equals on the owner stack element, so the match follows that type's
				// equality rather than reference identity.
				return ((object)element.OwnerStackElement).Equals((object)Thread.OwnerThreadData.StackTop);
			}
		}

		private sealed class EntryEspaceState
		{
			public BridaNia.ObjectKeys.ObjectKey Key;

			internal bool MatchesKey(EntryESpace entry)
			{
				// Keys are compared by their string forms. Two null keys give two null strings and
				// match. A null key against a non-null one does not match.
				return entry.Key?.ToString() == Key?.ToString();
			}
		}

		private sealed class ConcurrentUserMatcher
		{
			public ExtendedThreadData Thread;

			internal bool IsSameUser(ConcurrentUser user)
			{
				// A user matches only when it has the same aggregator instance and a user name
				// equal under ordinal, case-sensitive string ==.
				return (object)user.Aggregator == (object)Thread.Aggregator && user.UserName == Thread.OwnerThreadData.UserName;
			}
		}

		/// <summary>
		/// Stops every debug session of one aggregator and then removes all of that aggregator's
		/// threads. Its delegates are created and kept on first use, like those of the other
		/// helpers.
		/// </summary>
		private sealed class StopAllContext
		{
			public IAggregatorPresenter Aggregator;
			public System.Func<SessionState, bool> EntryFilter;
			public System.Action ResetAction;
			public Action<ExtendedThreadData> ThreadAction;

			internal void Reset()
			{
				string reason = "DebuggerManager.StopDebugSessionRequest";
				DebuggerManager.LogOperation(reason);
				DebuggerManager.SendDebuggerTelemetry(StringResources.LookupString(244804), Aggregator, null, null);
				// Only adapter stop requests run under the lock. This path does not remove the
				// SessionStates entries.
				Aggregator.GetGeneralLogger().LockWithTrace("StopDebugSessionRequest", DebuggerManager.SessionStates, ResetAction ?? (ResetAction = new System.Action(ResetEntries)));
				// The thread list is copied to an array first, so RemoveThreadsOf works on a fixed
				// set rather than on the live collection.
				DebuggerManager.GetThreads(Aggregator).ToArray<ExtendedThreadData>().Apply(ThreadAction ?? (ThreadAction = new Action<ExtendedThreadData>(ResetThread)));
			}

			internal void ResetEntries()
			{
				// Both the matching states and each state's Sessions are copied before any adapter
				// is stopped. Every stop is non-forced (false), and a session without an adapter
				// is skipped.
				DebuggerManager.SessionStates.Values.Where<SessionState>(EntryFilter ?? (EntryFilter = new System.Func<SessionState, bool>(IsEntryForAggregator))).ToArray<SessionState>().Apply(state => state.Sessions.ToArray().Apply(session => session.DebuggerAdapter?.StopDebugSession(false)));
			}

			internal bool IsEntryForAggregator(SessionState state)
			{
				return (object)state.AggregatorPresenter == (object)Aggregator;
			}

			internal void ResetThread(ExtendedThreadData thread)
			{
				DebuggerManager.RemoveThreadsOf(Aggregator, thread, false);
			}
		}

		private sealed class ActiveSpaceReporter
		{
			public IAggregatorPresenter Aggregator;

			/// <summary>
			/// Logs the active ESpace's name and whether it is on the new runtime, then asks every
			/// ESpace state's adapter to suspend all threads, skipping sessions with no adapter.
			/// </summary>
			internal void LogActiveSpace()
			{
				DebuggerManager.LogOperation(StringUtils.F("DebuggerManager.UpgradeBreakpointsRequest. Active ESpace {0} is new runtime: {1}", Aggregator.ActiveESpace.Name, Aggregator.ActiveESpace.IsNewRuntime.ToString()));
				DebuggerManager.ApplyToESpaceStates(Aggregator, session => session.DebuggerAdapter?.SuspendAllThreads(), false);
			}
		}

		private sealed class AddBreakpointContext
		{
			public IBreakpointable Target;
			public IAggregatorPresenter Aggregator;

			/// <summary>
			/// Registers the breakpoint in ActiveBreakpoints before applying it, so the change is
			/// applied to a breakpoint that is already recorded. The Breakpoints tab is selected
			/// only when the aggregator has no open debug session.
			/// </summary>
			internal void AddBreakpoint2()
			{
				ExtendedBreakpointId extendedBreakpointId = new ExtendedBreakpointId(Target);
				string reason = StringUtils.F("DebuggerManager.CreateBreakpointRequest. Breakpoint {0}", DebuggerManager.DescribeBreakpoint(extendedBreakpointId, Aggregator));
				DebuggerManager.LogOperation(reason);
				DebuggerManager.SendDebuggerTelemetry(StringResources.LookupString(244985), Aggregator, Target, null);
				ActiveBreakpoints.Add(extendedBreakpointId).AndCheckResult();
				DebuggerManager.LogAndApplyBreakpointChange(Aggregator, extendedBreakpointId);
				if (!HasOpenDebugSessions(Aggregator))
				{
					DebuggerManager.GetDebuggerPane(Aggregator).SetBreakpointsTabSelected(extendedBreakpointId);
				}
			}
		}

		private sealed class BreakpointRemover
		{
			public ExtendedBreakpointId Breakpoint;
			public IAggregatorPresenter Aggregator;

			/// <summary>
			/// Removal from ActiveBreakpoints is checked with AndCheckResult. Removal from
			/// DisabledBreakpoints is not checked, so a breakpoint that was never disabled is
			/// handled the same way. Sessions are then updated through ApplyBreakpointRemoval.
			/// </summary>
			internal void RemoveBreakpoint3()
			{
				string reason = StringUtils.F("DebuggerManager.RemoveBreakpointRequest. Breakpoint {0}", DebuggerManager.DescribeBreakpoint(Breakpoint, Aggregator));
				DebuggerManager.LogOperation(reason);
				DebuggerManager.SendDebuggerTelemetry(StringResources.LookupString(245527), Aggregator, Breakpoint.TryGetObject(Aggregator), null);
				ActiveBreakpoints.Remove(Breakpoint).AndCheckResult();
				DisabledBreakpoints.Remove(Breakpoint);
				DebuggerManager.ApplyBreakpointRemoval(Aggregator, Breakpoint);
			}
		}

		private sealed class BreakpointDisabler
		{
			public ExtendedBreakpointId Breakpoint;
			public IAggregatorPresenter Aggregator;

			/// <summary>
			/// A disabled breakpoint stays in ActiveBreakpoints but is added to
			/// DisabledBreakpoints. It is then taken out of the sessions through the same
			/// ApplyBreakpointRemoval path that deletion uses.
			/// </summary>
			internal void DisableBreakpoint2()
			{
				string reason = StringUtils.F("DebuggerManager.ToggleBreakpointStatusRequest. Breakpoint {0}", DebuggerManager.DescribeBreakpoint(Breakpoint, Aggregator));
				DebuggerManager.LogOperation(reason);
				DebuggerManager.SendDebuggerTelemetry(StringResources.LookupString(245569), Aggregator, Breakpoint.TryGetObject(Aggregator), null);
				DisabledBreakpoints.Add(Breakpoint).AndCheckResult();
				DebuggerManager.ApplyBreakpointRemoval(Aggregator, Breakpoint);
			}
		}

		private sealed class BreakpointRemovalDispatcher
		{
			public ExtendedBreakpointId Breakpoint;
			public IAggregatorPresenter Aggregator;
			public Action<IDebuggerAdapter> RemoveAction;

			internal void RemoveFromSession(DebuggerConnection connection)
			{
				// Breakpoint.IsClientSide selects the client or the server adapter of the
				// connection. The delegate is created on first use and reused for later
				// connections.
				DebuggerAdapterExtensions.InvokeOnAdapter(connection, Breakpoint.IsClientSide(Aggregator), RemoveAction ?? (RemoveAction = new Action<IDebuggerAdapter>(RemoveFromAdapter)));
			}

			internal void RemoveFromAdapter(IDebuggerAdapter adapter)
			{
				adapter.RemoveBreakpoint(Breakpoint);
			}
		}

		private sealed class BreakpointEnabler
		{
			public ExtendedBreakpointId Breakpoint;
			public IAggregatorPresenter Aggregator;

			/// <summary>
			/// The reverse of BreakpointDisabler: the breakpoint leaves DisabledBreakpoints, with
			/// the removal checked, and is applied again as a change.
			/// </summary>
			internal void EnableBreakpoint2()
			{
				string reason = StringUtils.F("DebuggerManager.DisableBreakpointRequest. Breakpoint {0}", DebuggerManager.DescribeBreakpoint(Breakpoint, Aggregator));
				DebuggerManager.LogOperation(reason);
				DebuggerManager.SendDebuggerTelemetry(StringResources.LookupString(245619), Aggregator, Breakpoint.TryGetObject(Aggregator), null);
				DisabledBreakpoints.Remove(Breakpoint).AndCheckResult();
				DebuggerManager.LogAndApplyBreakpointChange(Aggregator, Breakpoint);
			}
		}

		private sealed class BreakpointAddDispatcher
		{
			public ExtendedBreakpointId Breakpoint;
			public IAggregatorPresenter Aggregator;
			public Action<IDebuggerAdapter> AddAction;

			internal void AddToSession(DebuggerConnection connection)
			{
				DebuggerAdapterExtensions.InvokeOnAdapter(connection, Breakpoint.IsClientSide(Aggregator), AddAction ?? (AddAction = new Action<IDebuggerAdapter>(AddToAdapter)));
			}

			internal void AddToAdapter(IDebuggerAdapter adapter)
			{
				adapter.AddBreakpoint(Breakpoint);
			}
		}

		private sealed class BreakpointListRefresher
		{
			public IAggregatorPresenter Aggregator;

			internal void ReloadBreakpoints()
			{
				DebuggerManager.LogOperation("DebuggerManager.RemoveAllBreakpointsRequest");
				DebuggerManager.SendDebuggerTelemetry("DebuggerManager.RemoveAllBreakpointsRequest", Aggregator, null, null);
				// Each breakpoint of the aggregator goes through RemoveBreakpoint, and then the
				// same sequence is passed to ProcessBreakpoints.
				IEnumerable<ExtendedBreakpointId> enumerable = DebuggerManager.GetBreakpoints(Aggregator);
				enumerable.Apply(breakpoint => DebuggerManager.RemoveBreakpoint(Aggregator, breakpoint));
				DebuggerManager.ProcessBreakpoints(Aggregator, enumerable);
			}
		}

		private sealed class BreakpointListMerger
		{
			public IAggregatorPresenter Aggregator;

			internal void AddBreakpointsToList()
			{
				DebuggerManager.LogOperation("DebuggerManager.DisableAllBreakpointsRequest");
				DebuggerManager.SendDebuggerTelemetry("DebuggerManager.DisableAllBreakpointsRequest", Aggregator, null, null);
				IEnumerable<ExtendedBreakpointId> enumerable = DebuggerManager.GetBreakpoints(Aggregator);
				// Every breakpoint of the aggregator is added to DisabledBreakpoints before the
				// sequence is processed.
				DebuggerManager.DisabledBreakpoints.AddRange(enumerable);
				DebuggerManager.ProcessBreakpoints(Aggregator, enumerable);
			}
		}

		private sealed class EnabledBreakpointDisabler
		{
			public IAggregatorPresenter Aggregator;
			public System.Func<ExtendedBreakpointId, bool> EnabledFilter;
			public Action<ExtendedBreakpointId> DisableAction;

			internal void DisableEnabled()
			{
				DebuggerManager.LogOperation("DebuggerManager.EnableAllBreakpointsRequest");
				DebuggerManager.SendDebuggerTelemetry("DebuggerManager.EnableAllBreakpointsRequest", Aggregator, null, null);
				// Only breakpoints that pass IsEnabledClientBreakpoint are disabled, one at a time
				// through DisableBreakpoint.
				DebuggerManager.GetBreakpoints(Aggregator).Where<ExtendedBreakpointId>(EnabledFilter ?? (EnabledFilter = new System.Func<ExtendedBreakpointId, bool>(IsEnabledClientBreakpoint))).Apply(DisableAction ?? (DisableAction = new Action<ExtendedBreakpointId>(DisableOne)));
			}

			/// <summary>
			/// All three conditions must hold: the breakpoint's ESpaceKey equals the active ESpace
			/// key, the breakpoint is client-side, and it is not disabled. A disabled breakpoint,
			/// or one in another ESpace, is left alone.
			/// </summary>
			internal bool IsEnabledClientBreakpoint(ExtendedBreakpointId breakpoint)
			{
				bool isActiveESpace = breakpoint.ESpaceKey.Equals(Aggregator.ActiveESpace.Key);
				return isActiveESpace && breakpoint.IsClientSide(Aggregator) && !DebuggerManager.BreakpointIsDisabled(breakpoint);
			}

			internal void DisableOne(ExtendedBreakpointId breakpoint)
			{
				DebuggerManager.DisableBreakpoint(Aggregator, breakpoint);
			}
		}

		private sealed class BreakpointMarkerHolder
		{
			public IAggregatorPresenter Aggregator;

			internal void MarkBreakpoint(ExtendedBreakpointId breakpoint)
			{
				// Shows the breakpoint's object for the aggregator.
				DebuggerManager.ShowBreakpointObject(Aggregator, breakpoint);
			}
		}

		private sealed class BreakpointSyncer
		{
			public IAggregatorPresenter Aggregator;
			public Action<ExtendedBreakpointId> MarkAction;

			/// <summary>
			/// Each breakpoint of the aggregator is taken out of DisabledBreakpoints. The ones that
			/// were disabled are split into client and server lists and sent as batches to every
			/// ESpace state, client list first. They are then shown, and the breakpoints are saved.
			/// </summary>
			internal void SyncBreakpoints()
			{
				BreakpointPartition partition = new BreakpointPartition();
				partition.Owner = this;
				DebuggerManager.LogOperation("ResetAllBreakpointsRequest");
				DebuggerManager.SendDebuggerTelemetry("OpenBreakpoint", Aggregator, null, null);
				partition.ServerBreakpoints = new List<ExtendedBreakpointId>();
				partition.ClientBreakpoints = new List<ExtendedBreakpointId>();
				DebuggerManager.GetBreakpoints(Aggregator).Apply(new Action<ExtendedBreakpointId>(partition.Partition));
				DebuggerManager.ApplyToESpaceStates(Aggregator, new Action<DebuggerConnection>(partition.ApplyClient), false);
				DebuggerManager.ApplyToESpaceStates(Aggregator, new Action<DebuggerConnection>(partition.ApplyServer), false);
				// Server breakpoints are shown before client ones. Breakpoints that were already
				// enabled are not in either list and are not shown here.
				partition.ServerBreakpoints.Concat(partition.ClientBreakpoints).Apply(MarkAction ?? (MarkAction = new Action<ExtendedBreakpointId>(MarkOne)));
				DebuggerManager.SaveBreakpoints();
			}

			internal void MarkOne(ExtendedBreakpointId breakpoint)
			{
				DebuggerManager.ShowBreakpointObject(Aggregator, breakpoint);
			}
		}

		private sealed class BreakpointPartition
		{
			public List<ExtendedBreakpointId> ClientBreakpoints;
			public List<ExtendedBreakpointId> ServerBreakpoints;
			public BreakpointSyncer Owner;
			public Action<IDebuggerAdapter> AddClientAction;
			public Action<IDebuggerAdapter> AddServerAction;

			internal void Partition(ExtendedBreakpointId breakpoint)
			{
				// The result of Remove tells whether the breakpoint was disabled. For example, an
				// enabled breakpoint gives false and is skipped, while a disabled client-side one
				// is removed from the set and added to ClientBreakpoints.
				bool wasDisabled = DebuggerManager.DisabledBreakpoints.Remove(breakpoint);
				if (!wasDisabled)
				{
					return;
				}

				if (breakpoint.IsClientSide(Owner.Aggregator))
				{
					ClientBreakpoints.Add(breakpoint);
				}
				else
				{
					ServerBreakpoints.Add(breakpoint);
				}
			}

			internal void ApplyClient(DebuggerConnection connection)
			{
				// true selects the connection's client-side adapter, and the whole
				// ClientBreakpoints list is added in one call.
				DebuggerAdapterExtensions.InvokeOnAdapter(connection, true, AddClientAction ?? (AddClientAction = new Action<IDebuggerAdapter>(AddClientToAdapter)));
			}

			internal void AddClientToAdapter(IDebuggerAdapter adapter)
			{
				adapter.AddBreakpoints(ClientBreakpoints);
			}

			internal void ApplyServer(DebuggerConnection connection)
			{
				// false selects the server-side adapter for the ServerBreakpoints batch.
				DebuggerAdapterExtensions.InvokeOnAdapter(connection, false, AddServerAction ?? (AddServerAction = new Action<IDebuggerAdapter>(AddServerToAdapter)));
			}

			internal void AddServerToAdapter(IDebuggerAdapter adapter)
			{
				adapter.AddBreakpoints(ServerBreakpoints);
			}
		}

		private sealed class SetStackElementContext
		{
			public IAggregatorPresenter Aggregator;
			public ExtendedStackElement StackElement;

			internal void Refresh()
			{
				// Sets the stored stack element as active, passing false for the extra flag.
				DebuggerManager.SetActiveStackElement2(Aggregator, StackElement, false);
			}
		}

		private sealed class ContinueToBreakpointContext
		{
			public ExtendedBreakpointId Breakpoint;

			internal void ContinueToBreakpoint2(IDebuggerAdapter adapter, string threadId)
			{
				// Asks the adapter to resume the given thread until it reaches Breakpoint.
				adapter.ContinueThreadToBreakpoint(threadId, Breakpoint);
			}
		}

		private sealed class ReevaluateVariablesContext
		{
			public IEnumerable<VariableContainer> Containers;
			public IAggregatorPresenter Aggregator;
			public ExtendedThreadData Thread;
			public int Depth;

			/// <summary>
			/// Builds an EvaluationContext that points back to this object, with the thread id as
			/// FallbackExpression. The stack element comes from the pane's ActiveStackElement, not
			/// from the Thread field.
			/// </summary>
			internal void Snapshot(DebuggerConnection connection, string threadId)
			{
				EvaluationContext evaluation = new EvaluationContext();
				evaluation.Context = this;
				evaluation.FallbackExpression = threadId;
				IEnumerable<VariableContainer> enumerable = Containers;
				// Marking all children unused first lets the evaluation drop the entries it does not
				// refresh.
				enumerable.Apply(container => container.SetChildrenAsUnused());
				IDebuggerPanePresenter pane = DebuggerManager.GetDebuggerPane(Aggregator);
				evaluation.StackElement = pane.ActiveStackElement;
				// The object is looked up from the breakpoint of the active frame, and that object
				// decides whether evaluation runs on the client-side or the server-side adapter.
				ServiceStudio.Model.AbstractObject breakpointObject = pane.ActiveStackElement.OwnerStackElement.Breakpoint.TryGetObject(Aggregator);
				// When the object cannot be resolved, the value falls back to false, so the
				// server-side adapter is used.
				evaluation.IsInsideClientSide = breakpointObject?.IsInsideClientSide ?? false;
				DebuggerAdapterExtensions.InvokeOnAdapter(connection, evaluation.IsInsideClientSide, new Action<IDebuggerAdapter>(evaluation.EvaluateWatchedVariables));
			}
		}

		private sealed partial class EvaluationContext
		{
			/// <summary>
			/// Filled in by ReevaluateVariablesContext.Snapshot before EvaluateWatchedVariables
			/// runs. IsInsideClientSide holds the same value that chose the adapter.
			/// </summary>
			public bool IsInsideClientSide;
			public string FallbackExpression;
			public ExtendedStackElement StackElement;
			public ReevaluateVariablesContext Context;
		}
	}
}
