/*
 * Turns debugger client payload events into the plugin API's debugger event objects. A single
 * entry point takes any payload, finds by reflection the overload whose first parameter is the
 * payload's runtime type, and calls it with the eSpace key, PTA flag and session token. Most
 * overloads build a ServerThreadData from the payload's thread fields and wrap it in the matching
 * plugin event. The ones for events that carry a stack first flatten the payload's linked frames
 * into a numbered list and parse each frame's breakpoint strings. Conversion failures are logged
 * and reported as a null event with id -1.
 */
using ServiceStudio.Common;
using ServiceStudio.PluginAPI.Debugger;
using System.Diagnostics;
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.ServerCommunications.API;
using DebuggerClient = BridaNia.DebuggerClient;
using DebugPayloadSessionStartedEvent = BridaNia.DebuggerClient.Payloads.DebugSessionStartedEvent;
using DebugPayloadApplicationIsBeingRedeployedEvent = BridaNia.DebuggerClient.Payloads.ApplicationIsBeingRedeployedEvent;
using DebugSessionStartedEvent = ServiceStudio.PluginAPI.Debugger.DebugSessionReadyEvent;
using ServerThreadData = ServiceStudio.ServerCommunications.DebuggerEvents.ServerThreadData;

namespace ServiceStudio.ServerCommunications.API
{
    public static class DebuggerPayloadExtensions
    {
        /// <summary>
        /// Errors from the reflective dispatch are written to this switch.
        /// </summary>
        private static readonly TraceSwitch Trace = new OSTraceSwitch("DebuggerPayloadExtensions", String.Empty);

        /// <summary>
        /// Entry point for any payload. It returns the converted event and sets eventId, so callers
        /// learn the id even when the result is null for a redeploy payload.
        /// </summary>
        public static DebuggerEvent ConvertToPluginApiEvent(
            this DebuggerClient.Payloads.DebuggerEvent applicationEvent, ObjectKey eSpaceKey, bool inPTA,
            string debugSessionToken, out long eventId)
        {
            try
            {
                // A redeploy payload has no plugin API counterpart. It is answered with a null
                // event but with its real EventId, unlike the -1 reported for failures.
                if (applicationEvent is DebugPayloadApplicationIsBeingRedeployedEvent)
                {
                    eventId = applicationEvent.EventId;
                    return null;
                }

                // GetMethod needs an exact match on the parameter types. The lookup therefore uses
                // the payload's runtime type and the overloads' own parameter order (payload,
                // bool, ObjectKey, string), which differs from this method's argument order, and
                // the arguments array follows that same order. The overloads are static, so the
                // target passed to Invoke is ignored. If no overload matches, the null-conditional
                // gives null and reading EventId below throws into the catch.
                var pluginApiEvent = (DebuggerEvent)(typeof(DebuggerPayloadExtensions)
                    .GetMethod(nameof(ConvertToPluginApiEvent), new[]
                    {
                        applicationEvent.GetType(),
                        typeof(bool),
                        typeof(ObjectKey),
                        typeof(string)
                    })
                ?.Invoke(applicationEvent, new object[]
                {
                    applicationEvent,
                    inPTA,
                    eSpaceKey,
                    debugSessionToken
                }));

                eventId = pluginApiEvent.EventId;
                return pluginApiEvent;
            }
            catch (Exception ex)
            {
                // Any failure ends here, including one raised inside the chosen overload, and
                // yields eventId -1 and a null event.
                TraceExtensions.WriteLineError(Trace, "Error converting debugger application event to PluginAPI event: " + ex.Message);
                eventId = -1;
                return null;
            }
        }

        /// <summary>
        /// Breakpoint events carry a stack, so its frames are converted. The username slot is left
        /// null.
        /// </summary>
        public static AtBreakpointEvent ConvertToPluginApiEvent(this DebuggerClient.Payloads.AtBreakpointEvent evt,
            bool inPTA, ObjectKey eSpaceKey, string debugSessionToken)
        {
            List<StackElement> Stack = ConverToPluginApiStack(evt);
            // CallContextId is set from the payload's ClientThreadId after construction, as in
            // every overload that builds thread data.
            var threadData = new ServerThreadData(eSpaceKey, evt.ThreadId, evt.RequestId, evt.ThreadName, null,
                evt.EventId, evt.IsLongLivedRequest, inPTA, debugSessionToken, Stack)
            { CallContextId = evt.ClientThreadId };
            return new AtBreakpointEvent(evt.BreakpointType, evt.ExtraInfo, threadData, evt.EventId);
        }

        public static BeforeSuspendEvent ConvertToPluginApiEvent(this DebuggerClient.Payloads.BeforeSuspendEvent evt,
            bool inPTA, ObjectKey eSpaceKey, string debugSessionToken)
        {
            // Events without a stack pass an empty list rather than null to ServerThreadData.
            List<StackElement> Stack = new List<StackElement>();
            ServerThreadData ThreadData = new ServerThreadData(eSpaceKey, evt.ThreadId, evt.RequestId, evt.ThreadName,
                null, evt.EventId, evt.IsLongLivedRequest, inPTA, debugSessionToken, Stack)
            { CallContextId = evt.ClientThreadId };
            return new BeforeSuspendEvent(ThreadData, evt.EventId);
        }

        public static ConcurrentAtBreakpointEvent ConvertToPluginApiEvent(
            this DebuggerClient.Payloads.ConcurrentAtBreakpointEvent evt, bool inPTA, ObjectKey eSpaceKey,
            string debugSessionToken)
        {
            List<StackElement> Stack = ConverToPluginApiStack(evt);
            // Concurrent breakpoints and thread ends are the only conversions here that pass the
            // payload's Username into the thread data.
            ServerThreadData ThreadData = new ServerThreadData(eSpaceKey, evt.ThreadId, evt.RequestId, evt.ThreadName,
                evt.Username, evt.EventId, evt.IsLongLivedRequest, inPTA, debugSessionToken, Stack)
            { CallContextId = evt.ClientThreadId };
            return new ConcurrentAtBreakpointEvent(ThreadData, evt.EventId);
        }

        public static ContinueEvent ConvertToPluginApiEvent(this DebuggerClient.Payloads.ContinueEvent evt, bool inPTA,
            ObjectKey eSpaceKey, string debugSessionToken)
        {
            List<StackElement> Stack = new List<StackElement>();
            ServerThreadData ThreadData = new ServerThreadData(eSpaceKey, evt.ThreadId, evt.RequestId, evt.ThreadName,
                null, evt.EventId, evt.IsLongLivedRequest, inPTA, debugSessionToken, Stack)
            { CallContextId = evt.ClientThreadId };
            return new ContinueEvent(ThreadData, evt.EventId);
        }

        public static DebugSessionStartedEvent ConvertToPluginApiEvent(this DebugPayloadSessionStartedEvent evt,
            bool inPTA, ObjectKey eSpaceKey, string debugSessionToken)
        {
            List<StackElement> Stack = new List<StackElement>();
            var threadData = new ServerThreadData(eSpaceKey, evt.ThreadId, evt.RequestId, evt.ThreadName, null,
                evt.EventId, evt.IsLongLivedRequest, inPTA, debugSessionToken, Stack)
            { CallContextId = evt.ClientThreadId };
            // The payload's eSpace hash and version id travel with the ready event alongside the
            // thread data.
            return new DebugSessionStartedEvent(evt.EspaceHash, evt.EspaceVersionId, threadData, evt.EventId);
        }

        public static ExceptionThrownEvent ConvertToPluginApiEvent(this DebuggerClient.Payloads.ExceptionThrownEvent evt,
            bool inPTA, ObjectKey eSpaceKey, string debugSessionToken)
        {
            List<StackElement> Stack = ConverToPluginApiStack(evt);
            ServerThreadData ThreadData = new ServerThreadData(eSpaceKey, evt.ThreadId, evt.RequestId, evt.ThreadName,
                null, evt.EventId, evt.IsLongLivedRequest, inPTA, debugSessionToken, Stack)
            { CallContextId = evt.ClientThreadId };
            return new ExceptionThrownEvent(evt.Message, ThreadData, evt.EventId);
        }

        public static LoggedInUsersChangedEvent ConvertToPluginApiEvent(
            this DebuggerClient.Payloads.LoggedInUsersChangedEvent evt, bool inPTA, ObjectKey eSpaceKey,
            string debugSessionToken)
        {
            List<StackElement> Stack = new List<StackElement>();
            ServerThreadData ThreadData = new ServerThreadData(eSpaceKey, evt.ThreadId, evt.RequestId, evt.ThreadName,
                null, evt.EventId, evt.IsLongLivedRequest, inPTA, debugSessionToken, Stack)
            { CallContextId = evt.ClientThreadId };

            // The comma-separated list is split as is: "a,b" gives two names, an empty string
            // gives one empty name, and null gives an empty sequence.
            var users = evt.LoggedInUsers != null
                ? evt.LoggedInUsers.Split(',')
                : Enumerable.Empty<string>();

            return new LoggedInUsersChangedEvent(users, ThreadData, evt.EventId);
        }

        public static StopDebugSessionEvent ConvertToPluginApiEvent(
            this BridaNia.DebuggerClient.Payloads.StopDebugSessionEvent evt, bool inPTA, ObjectKey eSpaceKey,
            string debugSessionToken)
        {
            List<StackElement> Stack = new List<StackElement>();
            // A missing or empty MsgId falls back to Debugger_SessionEnded. Any other text goes
            // through Parse, which returns null for strings it does not know.
            var msgId = String.IsNullOrEmpty(evt.MsgId)
                ? DebuggerCommunicationsMessageId.Debugger_SessionEnded
                : DebuggerCommunicationsMessageId.Parse(evt.MsgId);
            var message = MessageDefinition.GetMessage(msgId);
            // The message's id, description and detail are copied into the reason. No thread data
            // is built for this event, and the eSpace key is passed through ToEnumerable.
            var reason = new DebuggerAdapter.ErrorMessage
            {
                Detail = message.Detail,
                Description = message.Description,
                Id = message.Id
            };
            return new StopDebugSessionEvent(reason, eSpaceKey.ToEnumerable(), evt.EventId, false);
        }

        public static ThreadEndEvent ConvertToPluginApiEvent(this DebuggerClient.Payloads.ThreadEndEvent evt,
            bool inPTA, ObjectKey eSpaceKey, string debugSessionToken)
        {
            List<StackElement> Stack = new List<StackElement>();
            // True only when the thread was a long-lived request and the payload names a last
            // breakpoint. A long-lived request with a null LastBreakpoint gives false.
            var LongLivedRequestWithBreakpoint = evt.IsLongLivedRequest && evt.LastBreakpoint != null;
            ServerThreadData ThreadData = new ServerThreadData(eSpaceKey, evt.ThreadId, evt.RequestId, evt.ThreadName,
                evt.Username, evt.EventId, evt.IsLongLivedRequest, inPTA, debugSessionToken, Stack)
            {
                CallContextId = evt.ClientThreadId
            };
            return new ThreadEndEvent(LongLivedRequestWithBreakpoint, ThreadData, evt.EventId);
        }

        /// <summary>
        /// The payload stack is a linked list: the Stack object's StackElem is the top frame, and
        /// each frame's StackElem is the next one. Levels are numbered from 0 in the order the
        /// frames are met, so a chain of three frames yields levels 0, 1 and 2. An empty chain
        /// yields an empty list.
        /// </summary>
        public static List<StackElement> ConverToPluginApiStack(this DebuggerClient.Payloads.DebuggerEventWithStack applicationEvent)
        {
            List<StackElement> Stack = new List<StackElement>();
            var stackElem = applicationEvent.Stack.StackElem;
            int stackLevel = 0;
            while (stackElem != null)
            {
                Stack.Add(GetStackElementFromApplicationType(stackElem, stackLevel++));
                stackElem = stackElem.StackElem;
            }

            return Stack;
        }

        private static StackElement GetStackElementFromApplicationType(DebuggerClient.Payloads.StackElement stack, int stackLevel)
        {
            // The function id and both breakpoint strings are parsed with the same helper, and any
            // that fail to parse become null.
            Breakpoint functionId = GetPluginApiBreakpoint(stack.FunctionId);
            Breakpoint breakpoint = GetPluginApiBreakpoint(stack.Breakpoint);
            Breakpoint previousBreakpoint = GetPluginApiBreakpoint(stack.PreviousBreakpoint);

            // Each parsed breakpoint gets the frame's function id as its Context. That Context is
            // null when the function id did not parse.
            if (breakpoint != null)
            {
                breakpoint.Context = functionId;
            }

            if (previousBreakpoint != null)
            {
                previousBreakpoint.Context = functionId;
            }

            return new StackElement(stackLevel, stack.EspaceName, stack.FunctionName, functionId, stack.FunctionType,
                breakpoint, previousBreakpoint, stack.BreakpointType, stack.FunctionLeft);
        }

        /// <summary>
        /// Returns null instead of throwing when the string is not a valid breakpoint, so frames
        /// with absent or malformed breakpoints still convert.
        /// </summary>
        private static Breakpoint GetPluginApiBreakpoint(string breakpoint)
        {
            if (Breakpoint.TryParse(breakpoint, out var pluginApiBreakpoint))
            {
                return (Breakpoint)pluginApiBreakpoint;
            }

            return null;
        }
    }
}
