/*
 * Routes debugger events from a browser adapter lookup onto the presenter, and holds the state of
 * one debugger connection. OnDebuggerEvent wraps each event in an EventClosure and runs its
 * RecordAndExecute under the general logger's traced lock for the session. RecordAndExecute first
 * writes the event as XML to the recorder when recording is active. It then runs
 * ExecuteDebuggerEvent in the presenter's context, which hands the event to
 * DebuggerManager.RecordDebuggerEvent with the presenter and dispatcher. DebuggerConnection keeps
 * the connection flags, the adapters set up by Initialize, and per-test-case dictionaries.
 */
using ServiceStudio.Common.Observability;
using ServiceStudio.Model;
using static ServiceStudio.Model.TestFlows;
using static ServiceStudio.Model.TestNodes;
using ServiceStudio.PluginAPI.Debugger;
using ServiceStudio.Presenter;
using ServiceStudio.Presenter.Debugger;
using ServiceStudio.ServerCommunications.API;
using ServiceStudio.View.Debugger;
using BridaNia.FrameworkExtensions;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.RuntimeCommon.ObfuscationProperties;
using System;
using System.Collections.Generic;
using BridaNia.Model.Presenter;

namespace ServiceStudio.Presenter.Debugger
{
    public partial class DebuggerManager
    {
        private sealed partial class BrowserAdapterLookup
        {
            internal void OnDebuggerEvent(DebuggerEvent debuggerEvent)
            {
                // The closure carries both the lookup and the event, so RecordAndExecute can be
                // passed as a method group and still reach them.
                var closure = new EventClosure();
                closure.Lookup = this;
                closure.Event = debuggerEvent;

                // The string is the trace name given to LockWithTrace, and the session is passed
                // alongside it.
                SessionContext.Request.Presenter.GetGeneralLogger().LockWithTrace("DebuggerManager.DebuggerAdapter_DebugEvent", SessionContext.Session, closure.RecordAndExecute);
            }

            internal void OnConnectionLost(ServiceStudio.PluginAPI.Debugger.DebuggerAdapter.ErrorMessage message)
            {
                // Detaches ConnectionLostHandler from the browser adapter before stopping the
                // sessions, so a repeated ConnectionLost raise does not come back through that
                // handler.
                SessionContext.Session.DebuggerAdapter.Browser.ConnectionLost -= ConnectionLostHandler;
                StopAllDebugSessions(SessionContext.Request.Presenter);
            }
        }

        private sealed class EventClosure
        {
            public DebuggerEvent Event;
            public BrowserAdapterLookup Lookup;
            public Action ExecuteAction;

            internal void RecordAndExecute()
            {
                // Serialization happens only while the recorder is active. XmlSerializer is built
                // from the event's runtime type, so fields of a derived event class are written
                // too.
                if (Runtime.Instance.Recorder.IsActive)
                {
                    using (var stringWriter = new System.IO.StringWriter())
                    {
                        var serializer = new System.Xml.Serialization.XmlSerializer(Event.GetType());
                        serializer.Serialize(stringWriter, Event);
                        Runtime.Instance.Recorder.RecordDebuggerEvent(stringWriter.ToString());
                    }
                }

                // The delegate is created on the first call and cached in ExecuteAction, so later
                // calls on the same closure reuse it.
                Lookup.SessionContext.Request.Presenter.ExecuteInContext(ExecuteAction ?? (ExecuteAction = ExecuteDebuggerEvent), false, false);
            }

            internal void ExecuteDebuggerEvent()
            {
                DebuggerManager.RecordDebuggerEvent(Event, Lookup.SessionContext.Request.Presenter, Lookup.Dispatcher);
            }
        }
    }
}

[DoNotObfuscate]
internal class DebuggerConnection
{

    /// <summary>
    /// A new connection starts paused. IsRemote and ObjectKey are fixed from the constructor
    /// arguments, although ObjectKey keeps a public setter.
    /// </summary>
    public DebuggerConnection(bool isRemote, BridaNia.ObjectKeys.ObjectKey objectKey)
    {
        this.IsPaused = true;
        this.IsRemote = isRemote;
        this.ObjectKey = objectKey;
    }

    public ServerDebuggerAdapter ServerAdapter { get; private set; }

    public IAggregatorPresenter Presenter { get; private set; }

    /// <summary>
    /// Presenter, ServerAdapter and CommandsProvider stay null until this runs. CommandsProvider is
    /// built from the adapter's InPTA, ESpaceKey and EntryESpaceName values.
    /// </summary>
    public void Initialize(IAggregatorPresenter aggregator, ServerDebuggerAdapter debuggerAdapter)
    {
        Presenter = aggregator;
        ServerAdapter = debuggerAdapter;
        CommandsProvider = new AsynchronousDebuggerCommandsProvider(aggregator, debuggerAdapter, debuggerAdapter.InPTA, debuggerAdapter.ESpaceKey, debuggerAdapter.EntryESpaceName);
    }

    public ServiceStudio.PluginAPI.Debugger.IDebuggerAdapter CommandsProvider { get; private set; }

    public ServiceStudio.PluginAPI.Debugger.IDebuggerAdapter DebuggerAdapter { [DoNotObfuscate] get; set; }

    public bool IsDebugging { get; set; }

    public bool IsSuspended { get; set; }

    public bool IsLogging { get; set; }

    public bool IsPaused { get; set; }

    public bool IsStopping { get; set; }

    public Hash SessionHash { get; set; }

    public long StartTicks { get; set; }

    public BridaNia.ObjectKeys.ObjectKey ObjectKey { get; set; }

    /// <summary>
    /// Keyed by test case, each value pairs an assert with the variable containers that belong to
    /// it.
    /// </summary>
    public readonly Dictionary<AbstractTestCase, Pair<AbstractAssert, IEnumerable<VariableContainer>>> VariablesByTestCase = new Dictionary<AbstractTestCase, Pair<AbstractAssert, IEnumerable<VariableContainer>>>();
    public readonly Dictionary<AbstractTestCase, AbstractObject> ModelsByTestCase = new Dictionary<AbstractTestCase, AbstractObject>();
    public readonly bool IsRemote;
}
