/*
 * Declares the scope cache and entry types for screen preparation flows as thin subclasses of the
 * preparation-flow ones. Screen preparations therefore reuse that behavior unchanged, including
 * the parent lookup that goes to the owning object's top-level cache without preparation nodes.
 * Each type only adds an owner property narrowed to a screen preparation flow.
 */
#nullable disable
using BridaNia.Model.UI.Web;
using ServiceStudio.CopyPaste;
using ServiceStudio.Properties;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;

namespace ServiceStudio.Model
{
    public static partial class Flows
    {
        /// <remarks>
        /// Don't use consts instead of static readonly if this class is serialized. 
        /// PropertyMetadata cannot serialize consts.
        /// </remarks>
        public abstract partial class AbstractScreenPreparationFlow : AbstractPreparationFlow,
            IPreparation
        {
            #region Scope related methods

            protected new class AbstractScreenPreparationFlowScopeCache : AbstractPreparationFlowScopeCache
            {
                /// <summary>
                /// Typed view of the cache's owner. The cast throws InvalidCastException if the
                /// owner is not a screen preparation flow.
                /// </summary>
                private AbstractScreenPreparationFlow Owner { get { return (AbstractScreenPreparationFlow) owner; } }

                public AbstractScreenPreparationFlowScopeCache(AbstractScreenPreparationFlow owner) : base(owner)
                {
                }

                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            protected new class AbstractScreenPreparationFlowScopeEntry : AbstractPreparationFlowScopeEntry
            {
                /// <summary>
                /// Typed view of OwnerObject. The cast fails the same way if the entry belongs to
                /// another kind of object.
                /// </summary>
                private AbstractScreenPreparationFlow Owner { get { return (AbstractScreenPreparationFlow)OwnerObject; } }

                public AbstractScreenPreparationFlowScopeEntry(ScopeEntry parent, AbstractObject context, AbstractScreenPreparationFlow owner) :
                    base(parent, context, owner)
                {
                }
            }

            #endregion
        }
    }
}
