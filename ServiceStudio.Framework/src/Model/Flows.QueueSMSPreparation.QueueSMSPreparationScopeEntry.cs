/*
 * Defines a private scope entry nested in the queue SMS preparation flow, built on the abstract
 * SMS preparation flow scope entry.
 */
using ServiceStudio.Scope;

namespace ServiceStudio.Model {
    public static partial class Flows {
        public sealed partial class QueueSMSPreparation : AbstractSMSPreparationFlow {

            #region ScopeEntry
            private partial class QueueSMSPreparationScopeEntry : AbstractSMSPreparationFlowScopeEntry
            {
                /// <summary>
                /// Passes parent, context and owner unchanged to the base constructor; the owner
                /// must be a QueueSMSPreparation rather than any SMS preparation flow.
                /// </summary>
                public QueueSMSPreparationScopeEntry(ScopeEntry parent, AbstractObject context, QueueSMSPreparation owner) : base(parent, context, owner) { }
            }
            #endregion
        }
    }
}
