/*
 * Defines the events a debugger adapter raises to report pauses, continues, thread ends, session
 * stops and other session changes. Each event carries a ThreadData and an EventId set by the base
 * constructor, and a visitor dispatches on the concrete type through Accept, where each subclass
 * calls the Visit overload for itself. The classes are serializable with parameterless
 * constructors, but EventId is the only public read-write property not marked XmlIgnore, so XML
 * serialization keeps little else.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.RuntimeCommon.ObfuscationProperties;

namespace ServiceStudio.PluginAPI.Debugger
{
    [System.Serializable]
    public abstract class DebuggerEvent
    {
        public enum DebugCommandType
        {
            None = 0,
            ContinueThread = 1,
            StepInto = 2,
            StepOver = 3,
            StepOut = 4,
            Stop = 5,
            Suspend = 6
        }

        [XmlIgnore]
        public ThreadData ThreadData { get; set; }
        public long EventId { get; set; }

        [DoNotObfuscate]
        internal abstract void Accept(IDebuggerEventVisitor visitor);

        /// <summary>
        /// Gives the concrete class name and id, so a ContinueEvent with id 7 shows as
        /// "ContinueEvent #7".
        /// </summary>
        public override string ToString()
        {
            return GetType().Name + " #" + EventId;
        }

        /// <summary>
        /// Parameterless constructors, here and in each subclass, leave ThreadData null and EventId
        /// 0; XmlSerializer needs them to create instances.
        /// </summary>
        public DebuggerEvent() { }

        public DebuggerEvent(ThreadData thread, long eventId)
        {
            this.ThreadData = thread;
            this.EventId = eventId;
        }
    }

    [System.Serializable]
    public class AtBreakpointEvent : DebuggerEvent
    {
        [XmlIgnore]
        public BreakpointType BreakpointType { get; private set; }
        [XmlIgnore]
        public string ExtraInfo { get; private set; }

        public AtBreakpointEvent() { }

        /// <summary>
        /// The adapter raises this with BreakpointType.None and an empty ExtraInfo for client-side
        /// pauses.
        /// </summary>
        public AtBreakpointEvent(BreakpointType breakpointType, string extraInfo, ThreadData thread, long eventId)
            : base(thread, eventId)
        {
            BreakpointType = breakpointType;
            ExtraInfo = extraInfo;
        }

        [DoNotObfuscate]
        internal override void Accept(IDebuggerEventVisitor visitor)
        {
            visitor.Visit(this);
        }
    }

    [System.Serializable]
    public class ExceptionThrownEvent : DebuggerEvent
    {
        [XmlIgnore]
        public string Message { get; private set; }

        public ExceptionThrownEvent() { }

        public ExceptionThrownEvent(string message, ThreadData thread, long eventId)
            : base(thread, eventId)
        {
            this.Message = message;
        }

        internal override void Accept(IDebuggerEventVisitor visitor)
        {
            visitor.Visit(this);
        }
    }

    [System.Serializable]
    public class ContinueEvent : DebuggerEvent
    {
        public ContinueEvent() { }

        public ContinueEvent(ThreadData thread, long eventId)
            : base(thread, eventId)
        {
        }

        internal override void Accept(IDebuggerEventVisitor visitor)
        {
            visitor.Visit(this);
        }
    }

    [System.Serializable]
    public class ThreadEndEvent : DebuggerEvent
    {
        [XmlIgnore]
        public bool WaitForNextBreakpoint { get; private set; }

        public ThreadEndEvent() { }

        /// <summary>
        /// The adapter raises this with false when a step or continue leaves a pause that was on an
        /// exception.
        /// </summary>
        public ThreadEndEvent(bool waitForNextBreakpoint, ThreadData thread, long eventId)
            : base(thread, eventId)
        {
            this.WaitForNextBreakpoint = waitForNextBreakpoint;
        }

        internal override void Accept(IDebuggerEventVisitor visitor)
        {
            visitor.Visit(this);
        }
    }

    [System.Serializable]
    public class StopDebugSessionEvent : DebuggerEvent
    {
        [XmlIgnore]
        public DebuggerAdapter.ErrorMessage Message { get; private set; }

        [XmlIgnore]
        public IEnumerable<ObjectKey> ESpaceKeys { get; private set; }

        /// <summary>
        /// Hides the base ThreadData with a property that always throws, since this event is built
        /// with a null thread; through a DebuggerEvent reference the base property still returns
        /// null.
        /// </summary>
        public new ThreadData ThreadData => throw new InvalidOperationException("Shouldn't access ThreadData property of StopDebugSessionEvent.");

        public StopDebugSessionEvent() { }

        /// <summary>
        /// Stores the given key collection itself rather than a copy, so the adapter's
        /// allowedModules set is shared with the event.
        /// </summary>
        public StopDebugSessionEvent(DebuggerAdapter.ErrorMessage message, IEnumerable<ObjectKey> eSpaceKeys, long eventId, bool canContinue = false)
            : base(null, eventId)
        {
            this.Message = message;
            this.ESpaceKeys = eSpaceKeys;
        }

        internal override void Accept(IDebuggerEventVisitor visitor)
        {
            visitor.Visit(this);
        }
    }

    /// <summary>
    /// The XML type name differs from the class name, so serialized data names this event
    /// DebugSessionStartedEvent.
    /// </summary>
    [System.Serializable]
    [XmlType(TypeName = "DebugSessionStartedEvent")]
    public class DebugSessionReadyEvent : DebuggerEvent
    {
        [XmlIgnore]
        public string ESpaceHash { get; private set; }

        [XmlIgnore]
        public long ESpaceVersionId { get; private set; }

        public DebugSessionReadyEvent() { }

        public DebugSessionReadyEvent(string eSpaceHash, long eSpaceVersionId, ThreadData thread, long eventId)
            : base(thread, eventId)
        {
            ESpaceHash = eSpaceHash;
            ESpaceVersionId = eSpaceVersionId;
        }

        [DoNotObfuscate]
        internal override void Accept(IDebuggerEventVisitor visitor)
        {
            visitor.Visit(this);
        }
    }

    [System.Serializable]
    public class ConcurrentAtBreakpointEvent : DebuggerEvent
    {
        public ConcurrentAtBreakpointEvent() { }

        public ConcurrentAtBreakpointEvent(ThreadData thread, long eventId)
            : base(thread, eventId)
        {
        }

        internal override void Accept(IDebuggerEventVisitor visitor)
        {
            visitor.Visit(this);
        }
    }

    [System.Serializable]
    public class LoggedInUsersChangedEvent : DebuggerEvent
    {
        [XmlIgnore]
        public IEnumerable<string> LoggedInUsers { get; private set; }
        public LoggedInUsersChangedEvent() { }
        /// <summary>
        /// The user list is stored as given and, like the other payloads, is left out of XML
        /// serialization.
        /// </summary>
        public LoggedInUsersChangedEvent(IEnumerable<string> loggedInUsers, ThreadData thread, long eventId) : base(thread, eventId) => LoggedInUsers = loggedInUsers;
        internal override void Accept(IDebuggerEventVisitor visitor) => visitor.Visit(this);
    }

    /// <summary>
    /// Carries only the thread and event id, like ConcurrentAtBreakpointEvent and ContinueEvent.
    /// </summary>
    [System.Serializable]
    public class BeforeSuspendEvent : DebuggerEvent
    {

        public BeforeSuspendEvent() { }
        public BeforeSuspendEvent(ThreadData thread, long eventId) : base(thread, eventId)
        {
        }

        [DoNotObfuscate]
        internal override void Accept(IDebuggerEventVisitor visitor) => visitor.Visit(this);
    }
}
