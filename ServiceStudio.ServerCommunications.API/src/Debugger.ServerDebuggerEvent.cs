/*
 * Turns debugger XML event messages from the server into Debugger API events. Create parses the
 * message, resolves a ServerDebuggerEvent subclass in this namespace from the root element name,
 * and fills it from the XML. It then builds a ServerThreadData from the event's thread fields plus
 * the frames read by ServerThreadData.Load. Finally it calls Load, which stores that thread and
 * asks the subclass's Convert for the outgoing event. Reconnect messages, unknown element names
 * and redeploy events stop early with null, and the out flags tell the caller whether to
 * reconnect.
 */
using System;
using System.Xml.Linq;

using BridaNia.RuntimeCommon;
using BridaNia.RuntimeCommon.ObfuscationProperties;
using BridaNia.FrameworkExtensions;
using BridaNia.ObjectKeys;

using ServiceStudio.PluginAPI.Debugger;
using ServiceStudio.ServerCommunications.API;

namespace ServiceStudio.ServerCommunications.DebuggerEvents
{
	[Serializable]
	public abstract class ServerDebuggerEventFactory : ServerDebuggerEvent
	{
		/// <summary>
		/// Optional hook, invoked with the resolved type, the root element and the raw text for
		/// each message whose root name maps to a known type; it is not called for Reconnect or
		/// unrecognised messages.
		/// </summary>
		public static Action<Type, XElement, string> RecordDebuggerEvent;

        /// <summary>
        /// Sets the ServerThread data before the Debug Event is created.
        /// </summary>
        public static DebuggerEvent Create(string eSpaceName, ObjectKey eSpaceKey, string eventData, bool inPTA, string debugSessionToken, out bool shouldReconnect, out bool serverForcedReconnect, out long eventId)
        {
            // XDocument.Load throws on malformed text, so a bad message surfaces as an exception
            // rather than a null result.
            XElement xml = XDocument.Load(new System.IO.StringReader(eventData)).Root;
            // A root named Reconnect means the server asks for a reconnect: both flags are set, no
            // event is produced and eventId is 0.
            if (xml.Name.LocalName == "Reconnect")
            {
                shouldReconnect = true;
                serverForcedReconnect = true;
                eventId = 0;
                return null;
            }

            // The root element name is taken as the event class name in this class's namespace, so
            // a root AtBreakpointEvent yields
            // ServiceStudio.ServerCommunications.DebuggerEvents.AtBreakpointEvent; a name that is
            // not assembly-qualified is looked up in the calling assembly and the core library.
            Type t = Type.GetType(typeof(ServerDebuggerEvent).Namespace + "." + xml.Name.LocalName);
            // Names that match no type are ignored: the result is null and both reconnect flags
            // are false.
            if (t == null)
            {
                shouldReconnect = false;
                serverForcedReconnect = false;
                eventId = 0;
                return null;
            }

            RecordDebuggerEvent?.Invoke(t, xml, eventData);

            // Creates the instance through its parameterless constructor; the two public fields
            // come from the arguments, and the remaining fields must be filled from the XML before
            // ThreadId, EventId and the others are read below.
            ServerDebuggerEvent evt = ReflectionExtensions.ToDefaultConstructorFunc<ServerDebuggerEvent>(t)();
            evt.eSpaceName = eSpaceName;
            evt.inPTA = inPTA;

            DebuggerExtensions.LoadAttributes(evt, xml);

            // Checked before Load because ApplicationIsBeingRedeployedEvent.Convert throws; the
            // caller is told to reconnect, not server-forced, and receives this event's EventId.
            if (evt is ApplicationIsBeingRedeployedEvent)
            {
                shouldReconnect = true;
                serverForcedReconnect = false;
                eventId = evt.EventId;
                return null;
            }

            DebuggerEvent pe;
            // Stack frames are read from the same root element before the thread data is built, so
            // the frames travel inside ServerThreadData.
            var stackElements = ServerThreadData.Load(xml);
            var threadData = new ServerThreadData(
                eSpaceKey,
                evt.ThreadId,
                evt.RequestId,
                evt.ThreadName,
                evt.UserName,
                evt.EventId,
                evt.IsLongLivedRequest,
                evt.InPTA,
                debugSessionToken,
                stackElements);

            // Load sets Thread before calling Convert, then copies the thread, the call context
            // and the event id onto pe.
            evt.Load(threadData, out pe);

            shouldReconnect = false;
            serverForcedReconnect = false;
            // Normal path: no reconnect, and eventId comes from the converted event, which Load
            // set to evt.EventId.
            eventId = pe.EventId;
            return pe;
        }
    }

    /// <summary>
    /// One stack frame parsed from a StackElem element; the constructor sets only stackLevel, the
    /// other fields are filled from the element by ServerThreadData.Load, and ToStackElement copies
    /// them all into a StackElement.
    /// </summary>
    [Serializable]
    public class ServerStackElement
    {
        protected int stackLevel;
        protected string eSpaceName;
        protected string functionName;
        protected Breakpoint functionId;
        protected string functionType;
        protected Breakpoint breakpoint;
        protected Breakpoint previousBreakpoint;
        protected BreakpointType breakpointType;
        // Used when the stack element is a transaction,
		// since debugger already provides one `functionName` for each one, even if they are nested
        protected string functionLeft;

        public int StackLevel => this.stackLevel;

        public string ESpaceName => this.eSpaceName;

        public string FunctionName => this.functionName;

        public Breakpoint FunctionId => this.functionId;

        public string FunctionType => this.functionType;

        public Breakpoint Breakpoint => this.breakpoint;

        public Breakpoint PreviousBreakpoint => this.previousBreakpoint;

        public BreakpointType BreakpointType => this.breakpointType;

        public string FunctionLeft => this.functionLeft;

        public ServerStackElement(int stackLevel) {
            this.stackLevel = stackLevel;
        }

        public StackElement ToStackElement()
        {
            return new StackElement(
                this.StackLevel,
                this.ESpaceName,
                this.FunctionName,
                this.FunctionId,
                this.FunctionType,
                this.Breakpoint,
                this.PreviousBreakpoint,
                this.BreakpointType,
                this.FunctionLeft);
        }

        /// <summary>
        /// Must run after the fields are loaded: each breakpoint that is present gets FunctionId as
        /// its Context, and a null breakpoint is skipped.
        /// </summary>
        public void AfterLoadAttributes()
        {
            if (this.Breakpoint != null) {
				this.Breakpoint.Context = this.FunctionId;
			}
            if (this.PreviousBreakpoint != null) {
				this.PreviousBreakpoint.Context = this.FunctionId;
			}
        }
    }

    /// <summary>
    /// Server side Debugger Event, used internally by Server Comunications.
    /// Must be converted into Debugger Event before sending outside the Server Comunications.
    /// </summary>
    public abstract class ServerDebuggerEvent
    {
        protected long eventId;
        protected string threadId;
        protected string requestId;
        protected string threadName;
        protected string clientThreadId;
        protected bool isLongLivedRequest;
        /// <summary>
        /// eSpaceName and inPTA are public so Create can assign them from its arguments; the other
        /// fields come from the XML.
        /// </summary>
        public string eSpaceName;
        protected string userName;
        public bool inPTA;

        protected ServerDebuggerEvent() { }

        protected abstract DebuggerEvent Convert();

        /// <summary>
        /// Order matters: Thread is assigned first because Convert overrides read this.Thread, and
        /// the returned event gets the same thread object, so changes Convert makes to it, such as
        /// IsInteractive, show on evt.ThreadData.
        /// </summary>
        public void Load(ThreadData thread, out DebuggerEvent evt)
        {
            this.Thread = thread;

            evt = this.Convert();

            evt.ThreadData = thread;
            // CallContextId is the raw clientThreadId text; null maps to -1, and a non-numeric
            // value makes int.Parse throw FormatException.
            evt.ThreadData.CallContextId = (CallContextId != null) ? int.Parse(CallContextId) : -1;
            evt.EventId = EventId;
        }

        public ThreadData Thread { get; set; }

        public long EventId => this.eventId;

        public string ThreadId => this.threadId;

        public string RequestId => this.requestId;

        public string ThreadName => this.threadName;

        public string CallContextId => this.clientThreadId;

        public bool IsLongLivedRequest => this.isLongLivedRequest;

        public string ESpaceName => this.eSpaceName;

        public string UserName => this.userName;

        public bool InPTA => this.inPTA;

        /// <summary>
        /// Type name and id, for example ContinueEvent #42.
        /// </summary>
        public override string ToString() {
            return this.GetType().Name + " #" + eventId;
        }
    }

    [Serializable]
    public class AtBreakpointEvent : ServerDebuggerEvent
    {
        protected string breakpointType;
        // extraInfo holds the key name for Timer breakpoints
        protected string extraInfo;

        public string BreakpointType => this.breakpointType;
        public string ExtraInfo => this.extraInfo;

        protected override DebuggerEvent Convert()
        {
            // The breakpoint type arrives as text and is parsed into the BreakpointType enum here.
            return new ServiceStudio.PluginAPI.Debugger.AtBreakpointEvent(this.breakpointType.TryParseEnum<BreakpointType>(), this.extraInfo, this.Thread, this.EventId);
        }
    }

    [Serializable]
    public class ExceptionThrownEvent : ServerDebuggerEvent
    {
        protected string message;

        public string Message => this.message;

        protected override DebuggerEvent Convert()
        {
            return new ServiceStudio.PluginAPI.Debugger.ExceptionThrownEvent(this.message, this.Thread, this.EventId);
        }
    }

    [Serializable]
    public class ConcurrentAtBreakpointEvent : ServerDebuggerEvent
    {
        protected override DebuggerEvent Convert()
        {
            return new ServiceStudio.PluginAPI.Debugger.ConcurrentAtBreakpointEvent(this.Thread, this.EventId);
        }
    }

    [Serializable]
    public class ContinueEvent : ServerDebuggerEvent
    {
        protected override DebuggerEvent Convert()
        {
            return new ServiceStudio.PluginAPI.Debugger.ContinueEvent(this.Thread, this.EventId);
        }
    }

    [Serializable]
    public class BeforeSuspendEvent : ServerDebuggerEvent
    {
        protected override DebuggerEvent Convert()
        {
            return new ServiceStudio.PluginAPI.Debugger.BeforeSuspendEvent(this.Thread, this.EventId);
        }
    }

    [Serializable]
    public class ThreadEndEvent : ServerDebuggerEvent
    {
        protected Breakpoint lastBreakpoint;
        protected DebuggerEvent.DebugCommandType lastCommand;

        public Breakpoint LastBreakpoint => this.lastBreakpoint;

        public DebuggerEvent.DebugCommandType LastCommand => this.lastCommand;

        protected override DebuggerEvent Convert()
        {
            // The flag passed on is true only for a long-lived request that has a last breakpoint;
            // a short request, or one with no breakpoint, gives false.
            return new ServiceStudio.PluginAPI.Debugger.ThreadEndEvent(this.IsLongLivedRequest && this.LastBreakpoint != null, this.Thread, this.EventId);
        }
    }

    [Serializable]
    public class ThreadHandledByAnotherUserEvent : ServerDebuggerEvent
    {
        protected override DebuggerEvent Convert()
        {
            // Marks the shared thread as no longer interactive and reports it as an ended thread,
            // with the flag false.
            this.Thread.IsInteractive = false;
            return new ServiceStudio.PluginAPI.Debugger.ThreadEndEvent(false, this.Thread, this.EventId);
        }
    }

    [Serializable]
    public class LoggedInUsersChangedEvent : ServerDebuggerEvent
    {
        protected string loggedInUsers;

        /// <summary>
        /// The users arrive as one comma-separated string: null gives an empty sequence, "a,b"
        /// gives a and b, and an empty string gives a single empty entry.
        /// </summary>
        public System.Collections.Generic.IEnumerable<string> LoggedInUsers => (this.loggedInUsers == null) ? System.Linq.Enumerable.Empty<string>() : this.loggedInUsers.Split(',');

        protected override DebuggerEvent Convert()
        {
            return new ServiceStudio.PluginAPI.Debugger.LoggedInUsersChangedEvent(this.LoggedInUsers, this.Thread, this.EventId);
        }
    }

    [Serializable]
    public class StopDebugSessionEvent : ServerDebuggerEvent
    {
        protected string msgId;

        public string MessageId => this.msgId;

        protected override DebuggerEvent Convert()
        {
            // A missing message id falls back to Debugger_SessionEnded; otherwise the text is
            // parsed into a message id.
            DebuggerCommunicationsMessageId messageId = (this.MessageId == null) ? 
                DebuggerCommunicationsMessageId.Debugger_SessionEnded : 
                DebuggerCommunicationsMessageId.Parse(this.MessageId);

            var message = MessageDefinition.GetMessage(messageId);
            

            // The stop event lists only the eSpace of this event's thread.
            return new ServiceStudio.PluginAPI.Debugger.StopDebugSessionEvent(new ServiceStudio.PluginAPI.Debugger.DebuggerAdapter.ErrorMessage
            {
                Detail = message.Detail,
                Description = message.Description,
                Id = message.Id
            }, this.Thread.ESpaceKey.ToEnumerable(), this.EventId);
        }
    }

    [Serializable]
    public class DebugSessionStartedEvent : ServerDebuggerEvent
    {
        protected string eSpaceHash;
        protected int eSpaceVersionId;

        public string ESpaceHash => this.eSpaceHash;
        public int ESpaceVersionId => this.eSpaceVersionId;

        protected override DebuggerEvent Convert()
        {
            // The server's session-started message is exposed to the Debugger API as
            // DebugSessionReadyEvent.
            return new DebugSessionReadyEvent(eSpaceHash, eSpaceVersionId, this.Thread, this.EventId);
        }
    }

    [Serializable]
    public class ApplicationIsBeingRedeployedEvent : ServerDebuggerEvent
    {
        protected bool hasSuspendedThreads;
        protected bool fromRedeployEvent;

        public bool HasSuspendedThreads => this.hasSuspendedThreads;
        public bool FromRedeployEvent => this.fromRedeployEvent;

        protected override DebuggerEvent Convert()
        {
            // Create returns before calling Load for this type, so this is not reached from
            // Create.
            throw new System.InvalidOperationException("ApplicationIsBeingRedeployedEvent should never be converted to a Debugger API event as it has no corresponding event.");
        }
    }

    /// <summary>
    /// Class holding information about the Thread of a Debug Event created on the Server side.
    /// Extends Debugger API ThreadData and adds the RequestId.
    /// </summary>
    public class ServerThreadData : ThreadData
    {

        /// <summary>
        /// RequestId falls back to the thread id when the server sends none, and it takes part in
        /// equality and in the concurrency comparison.
        /// </summary>
        private string requestId;

        public string RequestId
        {
            get { return requestId; }
            [DoNotObfuscate]
            internal set { requestId = value; }
        }

        private readonly bool isLongLivedRequest;

        public bool IsLongLivedRequest => isLongLivedRequest;

        /// <summary>
        /// The base receives the negation of isLongLivedRequest as its extra flag; RequestId falls
        /// back to threadId, so a null requestId with threadId "7" gives RequestId "7".
        /// </summary>
        public ServerThreadData(
            ObjectKey eSpaceKey,
            string threadId,
            string requestId,
            string threadName,
            string userName,
            long eventId,
            bool isLongLivedRequest,
            bool inPTA,
            string debugSessionToken,
            System.Collections.Generic.List<StackElement> stackElements) 
            : base(
                eSpaceKey,
                threadId,
                threadName,
                userName,
                eventId,
                inPTA,
                debugSessionToken,
                !isLongLivedRequest,
                stackElements)
        {
            this.RequestId = requestId ?? threadId;
            this.isLongLivedRequest = isLongLivedRequest;
        }

        /// <summary>
        /// Frames are nested: each StackElem is a child of the previous one, not a sibling, so the
        /// loop goes one level deeper per frame and numbers frames from 0 at the outermost; a
        /// missing Stack element gives an empty list.
        /// </summary>
        public static System.Collections.Generic.List<StackElement> Load(XElement element)
        {
            var stackElements = new System.Collections.Generic.List<StackElement>();

			var stackElem = element.Element("Stack");
			if (stackElem != null) {
				stackElem = stackElem.Element("StackElem");
				var i = 0;
				while (stackElem != null)
				{
					var serverStackElement = new ServerStackElement(i++);
					DebuggerExtensions.LoadAttributes(serverStackElement, stackElem);
					serverStackElement.AfterLoadAttributes();
					stackElements.Add(serverStackElement.ToStackElement());
					stackElem = stackElem.Element("StackElem");
				}
			}

			return stackElements;
		}

        /// <summary>
        /// The hash uses only the base state; objects that are equal under Equals also agree there,
        /// because RequestId only narrows equality.
        /// </summary>
        public override int GetHashCode() {
            return base.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            ServerThreadData p = obj as ServerThreadData;
            if (p == null) {
                return base.Equals(obj);
            }
            return base.Equals(obj) && this.RequestId == p.RequestId;
        }

        public static bool operator ==(ServerThreadData t1, ServerThreadData t2)
        {
            // Casting to ThreadData makes the comparisons below use the base type's == instead of
            // calling this operator again.
            ThreadData p = t1;
            ThreadData q = t2;

            return (p == null && q == null) || (p == q && t1.RequestId == t2.RequestId);
        }

        public static bool operator !=(ServerThreadData t1, ServerThreadData t2) {
            return !(t1 == t2);
        }

        /// <summary>
        /// Threads are concurrent only if the other one is also a ServerThreadData, the base check
        /// passes and both share a RequestId.
        /// </summary>
        public override bool CompareConcurrentThreads(ThreadData other)
        {
            var otherThreadData = other as ServerThreadData;
            if (otherThreadData == null) {
                return false;
            }

            return base.CompareConcurrentThreads(otherThreadData) && this.RequestId == otherThreadData.RequestId;
        }

        public override string ToString() {
            return base.ThreadName;
        }
    }
}
