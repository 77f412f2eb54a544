/*
 * Defines the session-start system server action, built under a parent, from an object key or from
 * an undo reader; only the parent-based constructors run initialization.
 */
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Serialization;

namespace ServiceStudio.Model
{
    public static partial class SystemActions
    {
        /// <summary>
        /// The "System" action that is triggered when a session is started.
        /// </summary>
        public sealed partial class OnSessionStart : AbstractSystemServerAction, BridaNia.Model.Logic.ISystemEvent
        {
            /// <summary>
            /// Passes the ESpace on as the parent interface, so it shares the locked initialization
            /// below.
            /// </summary>
            public OnSessionStart(ESpace parent) : this((IParent<AbstractSystemServerAction>)parent)
            {
            }

            [ModelAPIConstructor]
            public OnSessionStart(IParent<AbstractSystemServerAction> parent) : base(parent)
            {
                // OnAfterInit runs under the write lock, and the finally block releases it even if
                // initialization throws.
                EnterWriteLock();
                try
                {
                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Unlike the parent constructors, this one and the undo-reader constructor skip
            /// OnAfterInit and take no lock.
            /// </summary>
            private OnSessionStart(BridaNia.ObjectKeys.ObjectKey key) : base(key)
            {
            }

            public OnSessionStart(ServiceStudio.Undo.IUndoDeserializer reader) : base(reader)
            {
            }
        }
    }
}
