/*
 * Snapshot of a debugged thread: its eSpace, user, session token, call context and call stack. The
 * constructor stores the stack ordered by StackLevel, so StackTop is the highest level. Equals,
 * the == operator and CompareConcurrentThreads each compare a different set of fields.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.PluginAPI.Debugger
{
    public class ThreadData
    {
        /// <summary>
        /// Starts empty, so StackTop returns null rather than throwing before any stack is
        /// supplied.
        /// </summary>
        protected IEnumerable<StackElement> stack = Enumerable.Empty<StackElement>();
        private readonly ObjectKey eSpaceKey;
        private readonly string threadId;
        private string threadName;
        private long eventId;
        /// <summary>
        /// -1 until a call context is assigned through CallContextId.
        /// </summary>
        int callContextId = -1;
        private bool inPTA;

        public string UserName { get; internal set; }
        public IEnumerable<StackElement> Stack
        {
            get
            {
                return stack;
            }
            set
            {
                // Assigned as given, without the StackLevel ordering the constructor applies.
                stack = value;
            }
        }

        public virtual StackElement StackTop
        {
            get
            {
                if (!stack.IsEmpty())
                {
                    // After constructor ordering this is the deepest level, e.g. levels 2, 0, 1
                    // give the element at level 2.
                    return stack.Last();
                }
                else
                {
                    return null;
                }
            }
        }

        public ObjectKey ESpaceKey { get { return eSpaceKey; } }
        public string ThreadId { get { return threadId; } }
        public int CallContextId { get { return callContextId; } set { callContextId = value; } }
        public string ThreadName { get { return threadName; } set { threadName = value; } }
        public long EventId { get { return eventId; } }
        public string DebugSessionToken { get; internal set; }
        public bool IsInteractive { get; set; }
        public bool InPTA { get { return inPTA; } }

        public ThreadData(
            ObjectKey eSpaceKey,
            string threadId,
            string threadName,
            string userName,
            long eventId,
            bool inPTA,
            string debugSessionToken,
            bool isInteractive,
            IEnumerable<StackElement> stackElements,
            bool isClientSideThread = false)
        {
            this.eSpaceKey = eSpaceKey;
            this.threadId = threadId;
            this.threadName = threadName;
            UserName = userName;
            this.eventId = eventId;
            this.inPTA = inPTA;
            DebugSessionToken = debugSessionToken;
            IsInteractive = isInteractive;
            // OrderBy is deferred, so the sort reruns on each enumeration and reflects later
            // changes to the source sequence.
            stack = stackElements.OrderBy(s => s.StackLevel);
            IsClientSideThread = isClientSideThread;
        }

        public override bool Equals(object obj)
        {
            var td = obj as ThreadData;
            // Compares eSpace, user, session token and call context; ThreadId, name and
            // IsClientSideThread are ignored here.
            return (td != null) && ESpaceKey == td.ESpaceKey && UserName == td.UserName
              && DebugSessionToken == td.DebugSessionToken && CallContextId == td.CallContextId;
        }

        public static bool operator ==(ThreadData t1, ThreadData t2)
        {
            if (t1 is null)
            {
                return t2 is null;
            }
            if (t2 is null)
            {
                return false;
            }
            // Adds IsClientSideThread to Equals, so two threads can be Equal yet differ under ==.
            return t1.Equals(t2) && t1.IsClientSideThread == t2.IsClientSideThread;
        }

        public static bool operator !=(ThreadData t1, ThreadData t2)
        {
            return !(t1 == t2);
        }

        public override int GetHashCode()
        {
            // Uses only ESpaceKey and UserName, both compared by Equals, so objects that Equals
            // matches hash alike even after CallContextId changes.
            var hash = ESpaceKey.GetHashCode();
            hash ^= (UserName ?? string.Empty).GetHashCode();
            return hash;
        }

        public virtual bool CompareConcurrentThreads(ThreadData other)
        {
            // Unlike Equals, ignores UserName and requires the same IsClientSideThread.
            return other != null && ESpaceKey == other.ESpaceKey && DebugSessionToken == other.DebugSessionToken
                        && CallContextId == other.CallContextId && IsClientSideThread == other.IsClientSideThread;
        }

        /// <summary>
        /// Set only in the constructor.
        /// </summary>
        public bool IsClientSideThread
        {
            get;
            private set;
        }
    }
}
