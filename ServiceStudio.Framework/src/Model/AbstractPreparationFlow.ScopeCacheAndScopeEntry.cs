/*
 * Supplies the scope cache and scope entry types that a preparation flow uses for name lookup. The
 * cache keeps the entries built by its base class. When asked for its parent cache, it goes to the
 * flow's parent object and requests that object's top-level cache without preparation nodes. The
 * entry type only forwards its arguments to the base entry.
 */
#nullable disable
using BridaNia.Model.UI.Web;
using ServiceStudio.CopyPaste;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using static ServiceStudio.Model.ModelExtensions;

namespace ServiceStudio.Model
{
    public static partial class Flows
    {
        /// <remarks>
        /// Don't use consts instead of static readonly if this class is serialized. 
        /// PropertyMetadata cannot serialize consts.
        /// </remarks>
        public abstract partial class AbstractPreparationFlow : 
            AbstractContentNodeActionFlow, 
            IPreparation,
            IPreparationFlow
        {
            #region Scope related methods

            protected class AbstractPreparationFlowScopeCache : AbstractContentNodeActionFlowScopeCache
            {
                /// <summary>
                /// Typed view of the base owner field. The cast throws InvalidCastException if the
                /// cache was built for anything other than a preparation flow.
                /// </summary>
                private AbstractPreparationFlow Owner { get { return (AbstractPreparationFlow) owner; } }

                public AbstractPreparationFlowScopeCache(AbstractPreparationFlow owner) : base(owner)
                {
                }

                protected override void AddEntries()
                {
                    base.AddEntries();
                }

                public override ScopeCache GetParent(AbstractObject context, PropertyDescriptor property)
                {
                    // Only context is passed on; property is ignored. The parent object must
                    // implement IObjectWithPreparation, or the cast throws InvalidCastException. A
                    // null parent makes the call throw NullReferenceException.
                    return ((IObjectWithPreparation)Owner.GetParent()).GetTopLevelScopeEntriesCacheWithoutPreparationNodes(context);
                }
            }

            protected class AbstractPreparationFlowScopeEntry : AbstractContentNodeActionFlowScopeEntry
            {
                private AbstractPreparationFlow Owner { get { return (AbstractPreparationFlow) OwnerObject; } }

                public AbstractPreparationFlowScopeEntry(ScopeEntry parent, AbstractObject context, AbstractPreparationFlow owner) :
                    base(parent, context, owner)
                {
                }
            }

            #endregion
        }
    }
}
