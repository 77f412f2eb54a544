/*
 * Payload classes for debugger events, all built on the abstract DebuggerEvent, which holds the
 * thread and request identity each event reports. DebuggerEventWithStack adds a Stacktrace, and
 * Stacktrace and StackElement form a chain of nested elements. Every concrete class has a
 * parameterless constructor that leaves fields at their defaults, and most also have one that
 * forwards the identity fields to the base. None of these constructors sets EventId, so it stays 0
 * until assigned. JsonProperty attributes fix the camelCase wire names.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using BridaNia.RuntimeCommon;

namespace BridaNia.DebuggerClient.Payloads {

    public class ApplicationIsBeingRedeployedEvent : DebuggerEvent
    {
        [JsonProperty("hasSuspendedThreads")]
        public bool HasSuspendedThreads { get; set; }

        [JsonProperty("fromRedeployEvent")]
        public bool FromRedeployEvent { get; set; }

        public ApplicationIsBeingRedeployedEvent() { }

        /// <summary>
        /// Leaves every base identity field unset, and hasSuspendedThreads is false unless it is
        /// given.
        /// </summary>
        public ApplicationIsBeingRedeployedEvent(bool fromRedeployEvent, bool hasSuspendedThreads = false)
        {
            HasSuspendedThreads = hasSuspendedThreads;
            FromRedeployEvent = fromRedeployEvent;
        }
    }

    /// <summary>
    /// BreakpointType comes from BridaNia.RuntimeCommon, and ExtraInfo holds the extra text passed
    /// to the constructor.
    /// </summary>
    public class AtBreakpointEvent : DebuggerEventWithStack
    {
        [JsonProperty("breakpointType")]
        public BreakpointType BreakpointType { get; set; }
        
        [JsonProperty("extraInfo")]
        public string ExtraInfo { get; set; }

        public AtBreakpointEvent() { }

        /// <summary>
        /// Takes breakpointType, stack and extra first and the identity fields after them, but
        /// hands stack to the base last, matching the base's parameter order.
        /// </summary>
        public AtBreakpointEvent(BreakpointType breakpointType, Stacktrace stack, string extra, string threadId, string requestId, string threadName, int clientThreadId, bool isLongLivedRequest, bool inPTA) : base(threadId, requestId, threadName, clientThreadId, isLongLivedRequest, inPTA, stack)
        {
            BreakpointType = breakpointType;
            ExtraInfo = extra;
        }
    }

    /// <summary>
    /// Adds no fields of its own, as ContinueEvent doesn't either, so the event type alone
    /// distinguishes it.
    /// </summary>
    public class BeforeSuspendEvent : DebuggerEvent
    {
        public BeforeSuspendEvent() { }

        public BeforeSuspendEvent(string threadId, string requestId, string threadName, int clientThreadId, bool isLongLivedRequest, bool inPTA) : base(threadId, requestId, threadName, clientThreadId, isLongLivedRequest, inPTA) { }
    }

    /// <summary>
    /// Pairs a stack with a Username and implements IDebuggerWithUsernameEvent.
    /// </summary>
    public class ConcurrentAtBreakpointEvent : DebuggerEventWithStack, IDebuggerWithUsernameEvent
    {
        [JsonProperty("username")]
        public string Username { get; set; }

        public ConcurrentAtBreakpointEvent() { }

        public ConcurrentAtBreakpointEvent(string username, Stacktrace stack, string threadId, string requestId, string threadName, int clientThreadId, bool isLongLivedRequest, bool inPTA) : base(threadId, requestId, threadName, clientThreadId, isLongLivedRequest, inPTA, stack)
        {
            Username = username;
        }
    }

    public class ContinueEvent : DebuggerEvent
    {
        public ContinueEvent() { }

        public ContinueEvent(string threadId, string requestId, string threadName, int clientThreadId, bool isLongLivedRequest, bool inPTA) : base(threadId, requestId, threadName, clientThreadId, isLongLivedRequest, inPTA) { }
    }

    public abstract class DebuggerEvent : IDebuggerEvent
    {
        [JsonProperty("requestId")]
        public string RequestId { get; set; }

        [JsonProperty("threadId")]
        public string ThreadId { get; set; }

        [JsonProperty("threadName")]
        public string ThreadName { get; set; }

        [JsonProperty("isLongLivedRequest")]
        public bool IsLongLivedRequest { get; set; }

        [JsonProperty("clientThreadId")]
        public int ClientThreadId { get; set; }

        [JsonProperty("eventId")]
        public long EventId { get; set; }

        [JsonProperty("inPTA")]
        public bool InPTA { get; set; }

        /// <summary>
        /// Derived parameterless constructors chain here, so default-built events start with null
        /// strings, zero numbers and false flags.
        /// </summary>
        protected DebuggerEvent() { }

        /// <summary>
        /// The parameters put threadId before requestId, and every derived constructor forwards
        /// them in that order. Both are strings, so swapped arguments still compile without error.
        /// </summary>
        protected DebuggerEvent(string threadId, string requestId, string threadName, int clientThreadId, bool isLongLivedRequest, bool inPTA)
        {
            RequestId = requestId;
            ThreadId = threadId;
            ThreadName = threadName;
            ClientThreadId = clientThreadId;
            IsLongLivedRequest = isLongLivedRequest;
            InPTA = inPTA;
        }
    }
    
    /// <summary>
    /// Stack stays null after the parameterless constructor.
    /// </summary>
    public abstract class DebuggerEventWithStack : DebuggerEvent
    {
        [JsonProperty("stack")]
        public Stacktrace Stack { get; set; }

        protected DebuggerEventWithStack() { }

        protected DebuggerEventWithStack(string threadId, string requestId, string threadName, int clientThreadId, bool isLongLivedRequest, bool inPTA, Stacktrace stack) : base(threadId, requestId, threadName, clientThreadId, isLongLivedRequest, inPTA) {
            Stack = stack;
        }
    }

    /// <summary>
    /// Wraps the first StackElement, and further elements hang off each element's own StackElem.
    /// The JSON therefore nests as {"stackElem":{...,"stackElem":{...}}}, and the chain ends where
    /// StackElem is null.
    /// </summary>
    public class Stacktrace
    {
        [JsonProperty("stackElem")]
        public StackElement StackElem { get; set; }

        public Stacktrace() { }
    }

    public class StackElement
    {
        [JsonProperty("eSpaceName")] 
        public string EspaceName { get; set; }

        [JsonProperty("functionName")] 
        public string FunctionName { get; set; }

        [JsonProperty("functionId")] 
        public string FunctionId { get; set; }

        [JsonProperty("functionType")] 
        public string FunctionType { get; set; }

        [JsonProperty("breakpoint")] 
        public string Breakpoint { get; set; }

        [JsonProperty("previousBreakpoint")] 
        public string PreviousBreakpoint { get; set; }

        /// <summary>
        /// Points to the next element in the chain, or is null at the end of the chain.
        /// </summary>
        [JsonProperty("stackElem")]
        public StackElement StackElem { get; set; }

        [JsonProperty("breakpointType")]
        public BreakpointType BreakpointType { get; set; }

        [JsonProperty("functionLeft")]
        public string FunctionLeft { get; set; }

        public StackElement() { }
    }

    /// <summary>
    /// The parameterless constructor sits after the full one, so Newtonsoft can build an instance
    /// and then fill it.
    /// </summary>
    public class DebugSessionStartedEvent : DebuggerEvent
    {
        [JsonProperty("eSpaceHash")] 
        public string EspaceHash { get; set; }

        [JsonProperty("eSpaceVersionId")] 
        public long EspaceVersionId { get; set; }

        /// <summary>
        /// espaceVersionId arrives as an int and is widened into the long EspaceVersionId, so this
        /// constructor only accepts values in int range.
        /// </summary>
        public DebugSessionStartedEvent(string espaceHash, int espaceVersionId, string threadId, string requestId, string threadName, int clientThreadId, bool isLongLivedRequest, bool inPTA) : base(threadId, requestId, threadName, clientThreadId, isLongLivedRequest, inPTA)
        {
            EspaceHash = espaceHash;
            EspaceVersionId = espaceVersionId;
        }

        public DebugSessionStartedEvent() { }
    }

    public class ExceptionThrownEvent : DebuggerEventWithStack
    {
        [JsonProperty("message")]
        public string Message { get; set; }

        public ExceptionThrownEvent() { }

        public ExceptionThrownEvent(string message, Stacktrace stack, string threadId, string requestId, string threadName, int clientThreadId, bool isLongLivedRequest, bool inPTA) : base(threadId, requestId, threadName, clientThreadId, isLongLivedRequest, inPTA, stack)
        {
            Message = message;
        }
    }

    public class LoggedInUsersChangedEvent : DebuggerEvent
    {
        [JsonProperty("loggedInUsers")]
        public string LoggedInUsers { get; set; }

        public LoggedInUsersChangedEvent() { }

        /// <summary>
        /// Joins the names with commas: ["u1","u2"] gives "u1,u2", and an empty sequence gives an
        /// empty string. A null sequence makes string.Join throw ArgumentNullException. Base
        /// identity fields stay unset.
        /// </summary>
        public LoggedInUsersChangedEvent(IEnumerable<string> loggedInUsers)
        {
            LoggedInUsers = string.Join(",", loggedInUsers);
        }

        /// <summary>
        /// Joins the names the same way as above and also forwards the identity fields to the base.
        /// </summary>
        public LoggedInUsersChangedEvent(IEnumerable<string> loggedInUsers, string threadId, string requestId, string threadName, int clientThreadId, bool isLongLivedRequest, bool inPTA) : base(threadId, requestId, threadName, clientThreadId, isLongLivedRequest, inPTA)
        {
            LoggedInUsers = string.Join(",", loggedInUsers);
        }
    }

    public class StopDebugSessionEvent : DebuggerEvent
    {
        [JsonProperty("msgId")]
        public string MsgId { get; set; }

        public StopDebugSessionEvent() { }

        /// <summary>
        /// Only MsgId is set, and the identity fields keep their defaults.
        /// </summary>
        public StopDebugSessionEvent(string msgId)
        {
            MsgId = msgId;
        }

        public StopDebugSessionEvent(string msgId, string threadId, string requestId, string threadName, int clientThreadId, bool isLongLivedRequest, bool inPTA) : base(threadId, requestId, threadName, clientThreadId, isLongLivedRequest, inPTA)
        {
            MsgId = msgId;
        }
    }

    public class ThreadEndEvent : DebuggerEvent, IDebuggerWithUsernameEvent
    {
        [JsonProperty("username")]
        public string Username { get; set; }

        [JsonProperty("lastBreakpoint")]
        public string LastBreakpoint { get; set; }

        /// <summary>
        /// When unset, this reads DebugCommandType.None, the enum's zero value.
        /// </summary>
        [JsonProperty("lastCommand")]
        public DebugCommandType LastCommand { get; set; }

        public ThreadEndEvent() { }

        public ThreadEndEvent(BreakpointId lastBreakpoint, string username, DebugCommandType lastCommand, string threadId, string requestId, string threadName, int clientThreadId, bool isLongLivedRequest, bool inPTA) : base(threadId, requestId, threadName, clientThreadId, isLongLivedRequest, inPTA)
        {
            // Casting to object lets the null-conditional apply to BreakpointId. A null reference
            // gives a null LastBreakpoint instead of a NullReferenceException; otherwise its
            // ToString text is stored.
            LastBreakpoint = ((object)lastBreakpoint)?.ToString();
            Username = username;
            LastCommand = lastCommand;
        }
    }

    /// <summary>
    /// Carries only the base identity fields, so the event type itself is the message.
    /// </summary>
    public class ThreadHandledByAnotherUserEvent : DebuggerEvent
    {
        public ThreadHandledByAnotherUserEvent() { }

        public ThreadHandledByAnotherUserEvent(string threadId, string requestId, string threadName, int clientThreadId, bool isLongLivedRequest, bool inPTA) : base(threadId, requestId, threadName, clientThreadId, isLongLivedRequest, inPTA) { }
    }
}
