/*
 * Manages debugger sessions and the suspended threads they report, for each aggregator presenter.
 * Session states live in SessionStates, keyed by an (aggregator, eSpace key) pair. Suspended
 * threads live in two static lists, activeThreads and concurrentThreads, and both are guarded by
 * the activeThreads lock. A new suspension goes through AddThread, which merges client-side frames
 * into the stack and brings Service Studio to the front. A removal is first marked on the thread,
 * carried out after a delay, and then RemoveThreadsOf and FocusAfterThreadRemoval drop the thread
 * and move focus to the next one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.CrashAPI;
using ServiceStudio.Framework;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Debugger;
using ServiceStudio.Presenter.Commands;
using ServiceStudio.ServerCommunications;
using ServiceStudio.ServerCommunications.API;
using ServiceStudio.View;
using Oml = BridaNia.Model.Implementation.Oml;

namespace ServiceStudio.Presenter.Debugger
{
    public partial class DebuggerManager
    {
        /// <summary>
        /// Asks the debugger service for a server adapter and wraps it in a new DebuggerConnection
        /// initialized for this presenter. Callers must handle a null result, which comes back when
        /// no adapter is created or cancellation was requested while it was being created.
        /// </summary>
        private static DebuggerConnection CreateDebugSession(IAggregatorPresenter presenter, ServerCommunicationsProvider serverCommunicationsProvider, bool isPTA, ObjectKey eSpaceKey, ObjectKey wwvEspaceKey, string eSpaceUrlName, ObjectKey screenKey, bool InspectGeneratedCode, CancellationToken cancellationToken)
        {
            var serverAdapter = serverCommunicationsProvider.DebuggerService.CreateServerDebuggerAdapter(eSpaceKey, wwvEspaceKey, presenter.ActiveESpace.Name, eSpaceUrlName, screenKey, InspectGeneratedCode, presenter.Id, cancellationToken);

            // Cancellation is checked after the adapter call as well, so a session requested and
            // then cancelled during the server round trip is never initialized.
            if (serverAdapter == null || cancellationToken.IsCancellationRequested)
            {
                LogOperation("DebuggerManager.CreateDebuggingSession: cancellation request, returning null");
                LogOperation($@"DebuggerManager.CreateDebuggingSession, cancellation pending: {cancellationToken.IsCancellationRequested}");
                return null;
            }

            var debuggingSession = new DebuggerConnection(isPTA, screenKey);
            debuggingSession.Initialize(presenter, serverAdapter);
            return debuggingSession;
        }

        /// <summary>
        /// Copies the arguments onto a DebugStarter and runs its StartDebugging through
        /// InvokeWithErrorReporting, which also returns its boolean result.
        /// </summary>
        private static bool StartDebugSession2(IAggregatorPresenter presenter, ESpace eSpace, string eSpaceName, ObjectKey wwvEspaceKey, bool inspectGeneratedCode, DebugSessionTarget debugSessionTarget, Action<MessageDefinition> postMessage, bool isPTA, CounterHolder listener, CancellationToken cancellationToken)
        {
            var debugStarter = new DebugStarter
            {
                ESpace = eSpace,
                Presenter = presenter,
                CancellationToken = cancellationToken,
                EntryPoint = eSpaceName,
                ErrorAction = postMessage,
                UseLegacyEntry = inspectGeneratedCode,
                Owner = wwvEspaceKey,
                Options = listener,
                ReportErrors = isPTA
            };

            // Only the personal and public areas are valid targets here, and any other value fails
            // this assertion before IsPublished is derived.
            DebugExtensions.MustBeTrue(debugSessionTarget.IsOneOf(DebugSessionTarget.PersonalArea, DebugSessionTarget.PublicArea));

            // IsPublished is true only for PersonalArea and false for PublicArea.
            debugStarter.IsPublished = debugSessionTarget == DebugSessionTarget.PersonalArea;

            return InvokeWithErrorReporting<bool>(debugStarter.Presenter, debugStarter.StartDebugging);
        }
        
        /// <summary>
        /// The returned delegate is bound to a new ErrorMessageSetter that holds the aggregator, so
        /// each call writes into that aggregator's pane.
        /// </summary>
        public static Action<string, string> ShowErrorInPane(IAggregatorPresenter aggregator)
        {
            return new ErrorMessageSetter { aggregator = aggregator }.SetErrorMessage;
        }

        /// <summary>
        /// The removeDebugSession flag maps to IsPrimary and disableAutoConfirmation maps to
        /// StopAllSessions. The close itself runs through ExecuteSafely on the aggregator.
        /// </summary>
        private static void DispatchToAggregator(IAggregatorPresenter presenter, ObjectKey eSpaceKey, bool disableAutoConfirmation, bool removeDebugSession, bool forceStop)
        {
            var sessionCloser = new DebugSessionCloser
            {
                Aggregator = presenter,
                SessionKey = eSpaceKey,
                IsPrimary = removeDebugSession,
                StopAllSessions = disableAutoConfirmation,
                ForceStop = forceStop
            };

            ExecuteSafely(sessionCloser.Aggregator, sessionCloser.Close);
        }

        /// <summary>
        /// Handles one ready event of a session whose start was counted in the listener. Only the
        /// event that brings the pending count to zero opens the browser and refreshes the pane.
        /// </summary>
        private static void OnDebugSessionReady(IAggregatorPresenter presenter, ESpace eSpace, DebuggerConnection concurrentDebuggingSession, CounterHolder listener, Action<MessageDefinition> postMessage, bool useFeatureToggleToOpenPublicArea, DebugSessionReadyEvent snapshot, bool reloadSnapshot)
        {
            var readyEventFilter = new ReadyEventFilter { ReadyEvent = snapshot, Aggregator = presenter };
            bool endSessions;
            bool isRunning;

            // The counter is shared by concurrent ready callbacks, so the decrement and both reads
            // happen under its lock. For example, 2 becomes 1 and both flags are false, while 1
            // becomes 0 and both are true. A count that drops below zero sets isRunning but not
            // endSessions.
            lock (listener)
            {
                listener.ProcessingObjectsCount--;
                endSessions = listener.ProcessingObjectsCount == 0;
                isRunning = listener.ProcessingObjectsCount <= 0;
            }

            // When the session was not paused, the "is running" message is suppressed. Instead,
            // the stored hash or version is compared with the snapshot to detect a redeploy.
            if (!concurrentDebuggingSession.IsPaused)
            {
                isRunning = false;

                bool hasHashChanged;
                // A reloaded snapshot is compared by its parsed eSpace hash. Otherwise the stored
                // StartTicks are compared with the snapshot's version id.
                if (reloadSnapshot)
                {
                    hasHashChanged = concurrentDebuggingSession.SessionHash != Oml.OmlAttrParser.GetHash(snapshot.ESpaceHash);
                }
                else
                {
                    hasHashChanged = concurrentDebuggingSession.StartTicks != snapshot.ESpaceVersionId;
                }

                var hasSuspendedThreads = HasThreadsForSession(concurrentDebuggingSession);

                if (hasSuspendedThreads || hasHashChanged)
                {
                    // The message text depends on whether this session still owns suspended
                    // threads. It is shown in a dialog only in that case, but it is always posted.
                    var message = MessageDefinition.GetMessage(hasSuspendedThreads ? DebuggerCommunicationsMessageId.Debugger_RestartedBecauseOfRedeploy_SuspendedThreads : DebuggerCommunicationsMessageId.Debugger_RestartedBecauseOfRedeploy_NoSuspendedThreads, eSpace.Name);
                    postMessage(message);

                    // There may be threads that were suspended on a modified version of eSpace client-logic, 
                    // but which did not need a restart of the public area
                    GetThreads(presenter).Where(readyEventFilter.MatchesReadyThread).ToArray().Apply(readyEventFilter.ReleaseThread);

                    if (hasSuspendedThreads)
                    {
                        Runtime.Instance.ShowMessage(presenter, message);
                    }
                }
            }

            // The session always takes on the snapshot's hash and version, so the next ready event
            // is compared against this one. It is also marked as no longer paused.
            concurrentDebuggingSession.IsPaused = false;
            concurrentDebuggingSession.SessionHash = Oml.OmlAttrParser.GetHash(snapshot.ESpaceHash);
            concurrentDebuggingSession.StartTicks = snapshot.ESpaceVersionId;

            if (isRunning)
            {
                postMessage(MessageDefinition.GetMessage(DebuggerCommunicationsMessageId.Debugger_IsRunning, eSpace.Name));
            }
            // Further work waits until the last pending ready event arrives.
            if (!endSessions)
            {
                return;
            }

            if (useFeatureToggleToOpenPublicArea)
            {
                // With a selected entry point, that entry opens in the browser. Otherwise the
                // default screen is opened, but only when the snapshot was not reloaded and the
                // eSpace is not on the new runtime.
                var entryPoint = presenter.EntryPointsList.GetSelectedEntryPointFor(eSpace);
                if (entryPoint.HasValue)
                {
                    var entryPointName = entryPoint.Value.Name;
                    OpenInBrowserUtils.Execute(eSpace.Name, entryPointName, (ITopLevelPresenter)presenter, false, HasOpenDebugSession(presenter, eSpace, true), eSpace, entryPoint.Value.WebEntry.Parent as AbstractFlow, null, null);
                    postMessage(MessageDefinition.GetMessage(DebuggerCommunicationsMessageId.Debugger_OpenInBrowser, entryPointName));
                }
                else if (!reloadSnapshot && !eSpace.IsNewRuntime)
                {
                    // Open PA & restart the application, downloading modules/code automaticaly
                    OpenInBrowserUtils.ExecuteForDefaultScreen(eSpace, presenter, false);
                }
            }
            if (!presenter.IsUnattended)
            {
                presenter.BottomPanePresenter.RefreshDebuggerPaneIconAndToolTip();

                // The right-hand tabs of the debugger pane depend on whether any session state
                // exists for this eSpace key.
                var hasConcurrentDebugSessions = GetESpaceStates(presenter, eSpace.Key).Any();

                presenter.BottomPanePresenter.DebuggerPanePresenter.ToggleRightTabs(hasConcurrentDebugSessions, eSpace.IsNewRuntime);
            }
        }
        
        public static bool HasOpenDebugSessions(IAggregatorPresenter aggregator)
        {
            lock (SessionStates)
            {
                // Keys are (aggregator, eSpace key) pairs, so any key whose first element is this
                // aggregator counts as an open session.
                var aggregatorDebugSessions = SessionStates.Keys.Where(k => k.First == aggregator);
                return aggregatorDebugSessions.Any();
            }
        }

        public static bool HasConnectedDebugSessions(IAggregatorPresenter aggregator)
        {
            lock (SessionStates)
            {
                var aggregatorDebugSessions = SessionStates.Where(k => k.Key.First == aggregator);
                // The Any check is needed because All is true on an empty set. Without it, an
                // aggregator with no sessions would count as connected. The nested lock on
                // SessionStates is taken again by the same thread.
                return HasOpenDebugSessions(aggregator) && aggregatorDebugSessions.All(entry => entry.Value.IsReady);
            }
        }

        public static bool HasOpenDebugSession(IAggregatorPresenter aggregator, ESpace eSpace, bool inPTA)
        {
            lock (SessionStates)
            {
                // The pair key is the same for both cases. The flag only chooses whether the
                // primary or the secondary session of that state must be present.
                var inPTASession = Pair.Create(aggregator, eSpace.Key);

                if (inPTA)
                {
                    return SessionStates.TryGetValue(inPTASession, out var session) && session.PrimarySession != null;
                }

                return SessionStates.TryGetValue(inPTASession, out var ptaSession) && ptaSession.SecondarySession != null;
            }
        }

        public static bool ActiveThreadIsSuspendedAt(IAggregatorPresenter aggregator, IBreakpointable obj)
        {
            // The check uses the owner element of the active stack element. A missing active
            // element passes null on to IsStackElementSuspendedAt.
            var activeStackElement = GetDebuggerPane(aggregator).ActiveStackElement;

            var elem = activeStackElement?.OwnerStackElement;

            return IsStackElementSuspendedAt(elem, ToExtendedBreakpointId(obj));
        }

        public static bool NonActiveThreadIsSuspendedAt(IAggregatorPresenter aggregator, IBreakpointable obj)
        {
            var breakpointFilter = new BreakpointFilter { Breakpoint = ToExtendedBreakpointId(obj) };

            // Threads already queued for removal are skipped, so a thread being torn down no
            // longer reports a suspension at this breakpoint.
            return GetThreads(aggregator).Where(t => !t.QueuedForRemove).Any(breakpointFilter.HasMatchingStack);
        }
        
        public static ExtendedThreadData GetActiveThread(IAggregatorPresenter aggregator)
        {
            var activeStackElement = GetDebuggerPane(aggregator).ActiveStackElement;
            // The property pattern yields the thread only when the active element exists, its
            // Thread is not null and that thread is not queued for removal. Otherwise the result
            // is null.
            return activeStackElement is { Thread.QueuedForRemove: false } ? activeStackElement.Thread : null;
        }

        public static int GetSuspendedThreadsCount(IAggregatorPresenter aggregator)
        {
            // Threads queued for removal are left out, so the count drops as soon as
            // QueueThreadRemoval marks a thread.
            return GetThreads(aggregator).Count(t => !t.QueuedForRemove);
        }
          
        private static IProcessHandle GetThreadProcessHandle(IAggregatorPresenter presenter, ThreadData threadData)
        {
            // The result is null when no session state or adapter exists for the thread.
            var debuggerAdapter = GetStateForThread(presenter, threadData)?.DebuggerAdapter;
            return debuggerAdapter?.Browser;
        }

        /// <summary>
        /// Registers a newly suspended thread, replacing any equal entry, and brings it into view.
        /// Focus and window activation only happen when the thread resolves to a session.
        /// </summary>
        private static void AddThread(IAggregatorPresenter presenter, ThreadData threadData)
        {
            var debuggingSession = GetStateForThread(presenter, threadData);
            var debuggerAdapter = debuggingSession?.DebuggerAdapter;

            // The client-side stack is pulled only for server-side threads. Client-side threads
            // arrive with their own stacks.
            if (debuggerAdapter != null && !threadData.IsClientSideThread)
            {
                // Look for client-side threads, whose call context is identical and
                // originally starts from the context of our thread
                LogOperation(StringUtils.F("Add ThreadData : ThreadName='{0}'. Pull callstack from client if corresponding thread", threadData.ThreadName));
                var realThreadName = "";
                // The client stack is looked up by the server thread's call context id. The out
                // argument replaces the empty initial name.
                var clientFrames = debuggerAdapter.GetClientSideStack(threadData.CallContextId, out realThreadName);

                if (clientFrames.Any())
                {
                    // Client-side frames already on the server stack (frames whose function, as
                    // loaded in this aggregator, is inside client-side code) are dropped before the
                    // client frames are put in front, so no frame appears twice.
                    var serverFrames = threadData.Stack.Where(frame => !(frame.FunctionId?.TryGetObject(presenter)?.IsInsideClientSide ?? false));
                    threadData.Stack = clientFrames.Concat(serverFrames);

                    // Assign thread name of transactional thread (it is usually closer to the semantics of the call context)
                    threadData.ThreadName = realThreadName.IsNullOrEmpty() ? threadData.ThreadName : realThreadName;
                }
            }

            var clientThreadFilter = new ClientThreadRemovalFilter { ReferenceThread = new ExtendedThreadData(presenter, threadData) };

            lock (activeThreads)
            {
                if (threadData.IsClientSideThread)
                {
                    // A new client-side thread first evicts the entries that the filter matches
                    // for this aggregator. The snapshot from GetThreads allows removing from
                    // activeThreads while the lock is held.
                    GetThreads(presenter).Where(clientThreadFilter.IsRemovableClientThread).ToArray().Apply(t => activeThreads.Remove(t));
                }
                // Removing before adding replaces an entry that compares equal, so a re-suspended
                // thread is never listed twice.
                activeThreads.Remove(clientThreadFilter.ReferenceThread);
                activeThreads.Add(clientThreadFilter.ReferenceThread);
            }

            var stackElement = SelectStackElement(presenter, clientThreadFilter.ReferenceThread);
            RefreshDebuggerPane(presenter);
            // Without a session state the list and pane are still updated, but tabs, focus and
            // window activation are left alone.
            if (debuggingSession == null)
            {
                return;
            }

            GetDebuggerPane(presenter).SetThreadTabSelected();
            // IsLogging makes the pane open only for the first suspended thread of a session.
            // Later threads leave the pane as the user arranged it.
            if (!debuggingSession.IsLogging)
            {
                GetDebuggerPane(presenter).EnsureIsOpen();
                debuggingSession.IsLogging = true;
            }

            // The owning aggregator window is activated and given this top-level presenter before
            // the focus moves to the selected stack element.
            var topLevelPresenter = PresenterExtensions.Concrete(presenter);
            var aggregatorWindow = ((ITopLevelPresenter)topLevelPresenter).GetOwnerAggregatorWindow();
            aggregatorWindow.Activate();
            ViewImplementationProvider.Instance.SetFocusOnServiceStudio();
            aggregatorWindow.SelectedTopLevelPresenter = topLevelPresenter;

            SetFocusOn(presenter, stackElement);
        }

        private static void RegisterConcurrentThread(IAggregatorPresenter presenter, ThreadData threadData)
        {
            // Concurrent threads share the activeThreads lock. Removing before adding replaces an
            // equal entry.
            var extendedThread = new ExtendedThreadData(presenter, threadData);

            lock (activeThreads)
            {
                concurrentThreads.Remove(extendedThread);
                concurrentThreads.Add(extendedThread);
            }

            RefreshDebuggerPane(presenter);
        }

        /// <summary>
        /// The thread is flagged at once, so queries that skip queued threads stop showing it. The
        /// cancel handler then runs on the presenter's context after RemoveThreadDelay.
        /// </summary>
        private static void QueueThreadRemoval(IAggregatorPresenter presenter, ExtendedThreadData threadData, IProcessHandle browserHandle)
        {
            var cancellationHandler = new ThreadCancellationHandler { Aggregator = presenter, Thread = threadData, ProcessHandle = browserHandle };
            cancellationHandler.Thread.QueuedForRemove = true;
            ServiceStudio.Runtime.QueueWorkItem(ExceptionType.None, cancellationHandler.Aggregator.GetPresenterContext(), cancellationHandler.Cancel, Convert.ToInt32(RemoveThreadDelay.TotalMilliseconds));
        }

        private static void FocusAfterThreadRemoval(IAggregatorPresenter presenter, ExtendedThreadData removedThreadData, bool focus, IProcessHandle browserHandle)
        {
            // When nothing was removed, both the pane and the focus are left as they are.
            var removed = RemoveThreadsOf(presenter, removedThreadData, focus);
            if (!removed)
            {
                return;
            }

            RefreshDebuggerPane(presenter);

            // Focus moves to the first remaining thread of this aggregator. With none left, the
            // browser window gets focus back, but only for an interactive thread of the local
            // user.
            var nextThread = GetThreads(presenter).FirstOrDefault();
            if (nextThread is { })
            {
                SetFocusOn(presenter, SelectStackElement(presenter, nextThread));
            }
            else if (removedThreadData.OwnerThreadData.IsInteractive && !removedThreadData.IsFromConcurrentUser())
            {
                ViewImplementationProvider.Instance.SetFocusOnWindow(browserHandle);
            }
        }

        /// <summary>
        /// Removes the first entry matching the destroyed thread from each list, and returns
        /// whether anything was removed. The flag guards against removing a newer suspension of the
        /// same thread.
        /// </summary>
        private static bool RemoveThreadsOf(IAggregatorPresenter aggregator, ExtendedThreadData destroyedThreadData, bool restoreFocusToActiveBrowser = false)
        {
            var threadMatcher = new SameThreadMatcher { Aggregator = aggregator, Thread = destroyedThreadData };
            var requiredClean = false;
            var debuggerPanePresenter = GetDebuggerPane(threadMatcher.Aggregator);
            var clearVariables = false;
            var activeThreadWasCleared = false;

            lock (activeThreads)
            {
                // Both lists are scanned under the single activeThreads lock, and at most one
                // entry is removed from each.
                foreach (var threads in new[] { activeThreads, concurrentThreads })
                {
                    var removedThreadData = threads.FirstOrDefault(threadMatcher.MatchesThread);
                    if (removedThreadData is { })
                    {
                        if (restoreFocusToActiveBrowser)
                        {
                            // A stored entry is removed only if its EventId is not newer than the
                            // destroyed one. For example, a stored 5 against a destroyed 4 is
                            // kept, because the thread has been suspended again since then.
                            if (removedThreadData.OwnerThreadData.EventId <= threadMatcher.Thread.OwnerThreadData.EventId)
                            {
                                threads.Remove(removedThreadData);
                                if (!removedThreadData.IsFromConcurrentUser())
                                {
                                    // When the removed thread owns the active stack element, the
                                    // whole active element is cleared. Otherwise only the
                                    // variables view is cleared.
                                    if (debuggerPanePresenter.ActiveStackElement != null && debuggerPanePresenter.ActiveStackElement.Thread == removedThreadData)
                                    {
                                        activeThreadWasCleared = true;
                                    }
                                    else
                                    {
                                        clearVariables = true;
                                    }
                                }
                                requiredClean = true;
                            }
                        }
                        else
                        {
                            // Without the focus flag, removal is unconditional. Any local thread
                            // clears the active element, whether or not it was the active one.
                            threads.Remove(removedThreadData);
                            if(!removedThreadData.IsFromConcurrentUser())
                            {
                                activeThreadWasCleared = true;
                            }
                            requiredClean = true;
                        }
                    }
                }
            }

            // Clearing the active element takes precedence over the narrower ClearVariables, so at
            // most one of the two runs.
            if (activeThreadWasCleared)
            {
                SetActiveStackElement(threadMatcher.Aggregator, null);
            }
            else if (clearVariables)
            {
                debuggerPanePresenter.ClearVariables();
            }

            return requiredClean;
        }

        private static bool HasThreadsForSession(DebuggerConnection session)
        {
            var sessionFilter = new ResolvedSessionFilter { Session = session };
            // Looks through the suspended threads of the session's presenter for one that the
            // filter attributes to this session.
            return GetThreads(sessionFilter.Session.Presenter).Any(sessionFilter.IsSessionOwner);
        }

        private static void NotifyThreadAggregator(ExtendedThreadData threadData, Action<DebuggerConnection, string> debugSessionStartCallback)
        {
            var threadInvoker = new SessionThreadInvoker { Thread = threadData, SessionAction = debugSessionStartCallback };
            // A null thread is ignored. Otherwise the callback runs through ExecuteSafely on the
            // thread's own aggregator.
            if (threadInvoker.Thread != null)
            {
                ExecuteSafely(threadInvoker.Thread.Aggregator, threadInvoker.Run);
            }
        }

        public static IEnumerable<ExtendedThreadData> GetThreads(IAggregatorPresenter aggregator)
        {
            lock (activeThreads)
            {
                // ToList copies the matches under the lock. Callers can then enumerate the result,
                // or remove from activeThreads while looping over it, without holding the lock.
                return activeThreads.Where(t => t.Aggregator == aggregator).ToList();
            }
        }

        public static IEnumerable<ExtendedThreadData> GetConcurrentThreads(IAggregatorPresenter aggregator)
        {
            // The filter is a deferred query over concurrentThreads, so it is evaluated only when
            // the caller enumerates it.
            return concurrentThreads.Where(t => t.Aggregator == aggregator);
        }
    }
}
