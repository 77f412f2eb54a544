/*
 * Reacts to debugger events delivered to a visitor by updating the aggregator presenter's thread
 * list, its concurrent users, the debugger pane and the per-thread session state. Thread events
 * look up the matching extended thread by its owner thread data and either queue its removal or
 * move focus away from it. A session stop releases eSpace keys and shows the error carried by the
 * event. Small holder classes keep an aggregator for error display, a shared attach counter and up
 * to two debugger connections per session. Two recordable serializers turn stack elements and
 * variable containers into strings and resolve them back against the presenter's live data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Framework.Recorder;
using ServiceStudio.Model;
using static ServiceStudio.Model.NRFlows;
using ServiceStudio.PluginAPI.Debugger;
using static ServiceStudio.Model.Variables;
using System.Diagnostics;
using BridaNia.ObjectKeys;
using System.Resources;
using static ServiceStudio.Model.NRNodes;
using BridaNia.RuntimeCommon;
using System.Linq.Expressions;
using BridaNia.Model.PackageManager;
using System.Runtime.ExceptionServices;
using System.Threading;
using static ServiceStudio.Model.NRNodes.WebScreen;
using ServiceStudio.PluginAPI;
using ServiceStudio.Presenter.Editors;
using ServiceStudio.View;
using ServiceStudio.View.Debugger;
using ServiceStudio.Common;
using System.Diagnostics.CodeAnalysis;
using BridaNia.RuntimeCommon.ObfuscationProperties;
using Newtonsoft.Json;
using ServiceStudio.ServerCommunications;
using ServiceStudio.ServerCommunications.API;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;

namespace ServiceStudio.Presenter.Debugger
{
    public partial class DebuggerManager
    {
        internal sealed partial class DebuggerEventVisitor : IDebuggerEventVisitor
        {
            /// <summary>
            /// Registers the event's thread as a concurrent thread that is stopped at a breakpoint.
            /// </summary>
            public void Visit(ConcurrentAtBreakpointEvent e)
            {
                LogEvent(e, "Reveal concurrent at breakpoint");
                RegisterConcurrentThread(Presenter, e.ThreadData);
            }

            public void Visit(ContinueEvent e)
            {
                LogEvent(e, "Resume thread from breakpoint");

                // SingleOrDefault yields null when no thread matches, so the event is then only
                // logged, and it throws when two entries share the same owner thread data.
                ExtendedThreadData threadData = GetThreads(Presenter).SingleOrDefault(t => t.OwnerThreadData == e.ThreadData);

                if (threadData != null)
                {
                    LogEvent(e, $"Thread {threadData.OwnerThreadData.ThreadName} is able to receive continue event");

                    // Unlike the ThreadEndEvent case that waits for a breakpoint, this passes the
                    // current process handle along with the queued removal.
                    QueueThreadRemoval(Presenter, threadData, ProcessHandle);
                }
            }

            public void Visit(BeforeSuspendEvent e)
            {
                LogEvent(e);

                var threadData = e.ThreadData;
                // The suffix becomes part of the thread name before the thread is added, so it
                // shows in the logs and in recorded stack element keys.
                threadData.ThreadName += "SUSPENDED";

                AddThread(Presenter, threadData);

                LogEvent(e, String.Format("ThreadId: {0} Handle: {1}", threadData.ThreadName, ProcessHandle?.WindowHandle));
            }

            public void Visit(ThreadEndEvent e)
            {
                LogEvent(e);

                ExtendedThreadData threadData = GetThreads(Presenter).SingleOrDefault(t => t.OwnerThreadData == e.ThreadData);

                if (threadData != null)
                {
                    // When the runtime expects another breakpoint, removal is deferred with no
                    // process handle; otherwise focus is moved off the thread right away.
                    if (e.WaitForNextBreakpoint)
                    {
                        LogEvent(e, String.Format("Slipping the thread removal for as soon as we receive a breakpoint in thread {0}",
                            threadData.OwnerThreadData.ThreadName));

                        QueueThreadRemoval(Presenter, threadData, null);
                    }
                    else
                    {
                        FocusAfterThreadRemoval(Presenter, threadData, false, ProcessHandle);

                        LogEvent(e, String.Format("Thread {0} can be removed", threadData.OwnerThreadData.ThreadName));
                    }
                }
            }

            public void Visit(LoggedInUsersChangedEvent e)
            {
                LogEvent(e);

                // save the current (my) user
                var myUserName = ((ITopLevelPresenter)Presenter).ServerCommunicationsProvider.LoginInfo.UserName;
                // Runs over the existing concurrent users before the new list is added.
                ApplyToConcurrentUsers(Presenter);
                // add all the new users
                e.LoggedInUsers.Where(u => u != myUserName).Apply(u => concurrentUsers.Add(new ConcurrentUser(Presenter, u)));

                // update the UI
                RefreshDebuggerPane(Presenter);
            }

            public void Visit(StopDebugSessionEvent e)
            {
                LogEvent(e, "Stop debug session");

                // With no keys in the event, only the active eSpace's key is released, and a null
                // active eSpace is ignored by ReleaseObjectKey.
                if (e.ESpaceKeys.IsEmpty()) { ReleaseObjectKey(Presenter.ActiveESpace?.Key); }
                else { e.ESpaceKeys.Apply(ReleaseObjectKey); }

                LogEvent(e, $"Debugger ended with error: {e.Message?.Id}");
                // A null message passes null detail and description to the pane.
                GetDebuggerPane(Presenter).SetDebuggerErrorMessage(e.Message?.Detail, e.Message?.Description);

                SSTelemetry.SystemEvent.Debugger("Debug Session Ended (error)", e.Message?.Id);
                
                RefreshDebuggerPane(Presenter);
            }

            public void Visit(DebugSessionReadyEvent e)
            {
                LogEvent(e);

                var threadData = e.ThreadData;
                // A thread that belongs to no known session yields null, and the event is then
                // only logged.
                var session = GetStateForThread(Presenter, threadData);
                if (session != null) 
                { 
                    // Marking the connection as stopping counts towards SessionState.IsReady.
                    session.IsStopping = true;
                }
            }

            void LogEvent(DebuggerEvent debuggerEvent, string message = "")
            {
                // Produces text such as "received event: Name -> event / message", with an empty
                // name when no eSpace is active.
                LogOperation(String.Format("received event: {0} -> {1} / {2}", Presenter.ActiveESpace?.Name, debuggerEvent, message));
            }

            void ReleaseObjectKey(BridaNia.ObjectKeys.ObjectKey eSpaceKey)
            {
                // A null key is skipped; otherwise two dispatches go out that differ only in their
                // fourth argument, true first, then false.
                if (eSpaceKey == null) { return; }
                DispatchToAggregator(Presenter, eSpaceKey, false, true, false);
                DispatchToAggregator(Presenter, eSpaceKey, false, false, false);
            }
        }

        /// <summary>
        /// Shows a debugger adapter's error in the debugger pane of its aggregator.
        /// </summary>
        private sealed class ErrorMessageSetter
        {
            /// <summary>
            /// Set by whoever creates the setter; a missing debugger pane makes SetErrorMessage do
            /// nothing.
            /// </summary>
            public IAggregatorPresenter aggregator;

            internal void SetErrorMessage(string errorTitle, string errorDetails)
            {
                GetDebuggerPane(aggregator)?.SetDebuggerErrorMessage(errorTitle, errorDetails);
            }
        }

        /// <summary>
        /// Counts the debug areas still being attached in one start request; the sessions end when
        /// it drops to zero.
        /// </summary>
        internal sealed class CounterHolder
        {
            /// <summary>
            /// Kept as a field of a shared instance so every holder of the same object sees one
            /// count.
            /// </summary>
            public int ProcessingObjectsCount;
        }

        /// <summary>
        /// Groups the primary and secondary debugger connections started for one aggregator and
        /// active eSpace key; either slot may be null.
        /// </summary>
        internal sealed class SessionState
        {
            public readonly IAggregatorPresenter AggregatorPresenter;
            public readonly ObjectKey ActiveESpaceKey;

            DebuggerConnection primarySession;
            DebuggerConnection secondarySession;

            public SessionState(IAggregatorPresenter aggregatorPresenter, ObjectKey activeESpaceKey) { AggregatorPresenter = aggregatorPresenter; ActiveESpaceKey = activeESpaceKey; }

            public DebuggerConnection PrimarySession
            {
                get { return primarySession; }
                set { primarySession = value; }
            }

            public DebuggerConnection SecondarySession
            {
                get { return secondarySession; }
                set { secondarySession = value; }
            }

            /// <returns>null if none</returns>
            public DebuggerConnection GetSession(bool primary) { return primary ? primarySession : secondarySession; }

            public bool HasSession { get { return primarySession != null || secondarySession != null; } }

            /// <summary>
            /// True when every existing connection is stopping, and also when there is no
            /// connection at all.
            /// </summary>
            public bool IsReady
            {
                get
                {
                    return
                        (primarySession == null || primarySession.IsStopping) &&
                        (secondarySession == null || secondarySession.IsStopping);
                }
            }

            public IEnumerable<DebuggerConnection> Sessions
            {
                get
                {
                    // A new list on each call, primary first, so callers cannot change the slots
                    // through it.
                    var result = new List<DebuggerConnection>();
                    if (primarySession != null)
                        result.Add(primarySession);
                    if (secondarySession != null)
                        result.Add(secondarySession);
                    return result;
                }
            }
        }

        [DoNotObfuscate]
        class StackElementSerializer : AutoRegistryRecordableSerializer<StackElementSerializer, ExtendedStackElement>
        {
            private const string STACKELEMENT_SEPARATOR = "/";

            protected override string Encode(ExtendedStackElement recordable)
            {
                // Encodes thread name and stack level, for example a thread "Worker" at level 3
                // becomes "Worker/3".
                return recordable.Thread.OwnerThreadData.ThreadName + STACKELEMENT_SEPARATOR + recordable.OwnerStackElement.StackLevel;
            }

            protected override ExtendedStackElement Decode(AbstractObject owner, IPresenter forPresenter, string recorded)
            {
                // The last separator is used so thread names that contain "/" still split right:
                // "A/B/3" gives thread "A/B" and level 3.
                var lastSeparatorIndex = recorded.LastIndexOf(STACKELEMENT_SEPARATOR, StringComparison.Ordinal);
                var threadName = recorded.Left(lastSeparatorIndex);
                // A level text that is not an integer makes int.Parse throw.
                var stackLevel = int.Parse(recorded.Substring(lastSeparatorIndex + STACKELEMENT_SEPARATOR.Length), Constants.IntegerFormatProvider);

                // Single throws unless exactly one thread has the name and exactly one of its
                // elements has the level, so decoding needs that thread to still be present.
                return GetThreads(forPresenter.Aggregator()).Single(t => t.OwnerThreadData.ThreadName == threadName).ChildrenElements.Single(e => e.OwnerStackElement.StackLevel == stackLevel);
            }
        }

        [DoNotObfuscate]
        class VariableContainerSerializer : AutoRegistryRecordableSerializer<VariableContainerSerializer,VariableContainer>
        {
            protected override string Encode(VariableContainer recordable)
            {
                 // The full name is the only recorded key, so decoding relies on it being unique
                 // among the presenter's items.
                 return recordable.FullName;
            }

            protected override VariableContainer Decode(AbstractObject owner, IPresenter forPresenter, string recorded)
            {
                // Looks the container up in the variables presenter by full name and returns the
                // object behind the matching item.
                return ((IDebuggerVariablesPresenter)forPresenter).GetItem(vc => vc.FullName == recorded).Object;
            }
        }
    }
}
