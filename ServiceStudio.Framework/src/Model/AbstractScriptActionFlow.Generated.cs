using System;

namespace ServiceStudio.Model
{
    public static partial class ScriptFlows
    {
    #pragma warning disable CS0660 // Type defines operator == or operator != but does not override Object.Equals(object o)
    #pragma warning disable CS0661 // Type defines operator == or operator != but does not override Object.GetHashCode()
        /// <summary>
        /// Represents the public class AbstractScriptActionFlow from the model and provides properties and methods to operate with this kind of object.
        /// </summary>
        public abstract partial class AbstractScriptActionFlow : global::ServiceStudio.Model.Flows.AbstractFlowWithScope, ServiceStudio.Model.Interfaces.IAction
        {
            /// <summary>
            /// Class that represents the scope cache of the object. Used to optimize scope resolution.
            /// </summary>
            protected class AbstractScriptActionFlowScopeCache : Flows.AbstractFlowWithScope.AbstractFlowWithScopeScopeCache
            {
                /// <summary>
                /// Casts the base owner field to this flow type, so the cache must only be built
                /// with an AbstractScriptActionFlow owner or the cast throws.
                /// </summary>
                private AbstractScriptActionFlow Owner { get { return (AbstractScriptActionFlow)owner; } }

                /// <summary>
                /// Method that adds all kind entries to the scopeCache.
                /// </summary>
                protected override void AddEntries()
                {
                    // No entries of its own; everything added here comes from the base flow with
                    // scope, so new script-flow-level entries belong after this call.
                    base.AddEntries();
                }

                /// <summary>
                /// Constructs a scope cache object
                /// </summary>
                public AbstractScriptActionFlowScopeCache(AbstractScriptActionFlow owner) : base(owner)
                {
                }

                /// <summary>
                /// Returns the parent of a scope entry
                /// </summary>
                public override ServiceStudio.Scope.ScopeCache GetParent(AbstractObject context, PropertyDescriptors.PropertyDescriptor property)
                {
                    // A flow whose parent is the module itself resolves unmatched names through
                    // the module's shared top-level cache for script action flows, instead of
                    // walking the generic parent chain.
                    if (Owner.GetParent() == Owner.OwnerESpace)
                        return Owner.OwnerESpace.TopLevelScopeEntriesForAbstractScriptActionFlowsCache;

                    // Flows nested below some other element keep the ordinary parent resolution of
                    // the base class.
                    return base.GetParent(context, property);
                }
            }

            /// <summary>
            /// Class that represents the scope entry of the object. Used to implement the general scope mechanics.
            /// </summary>
            protected class AbstractScriptActionFlowScopeEntry : Flows.AbstractFlowWithScope.AbstractFlowWithScopeScopeEntry
            {
                /// <summary>
                /// OwnerObject is cast on each access, so the entry must be constructed with an
                /// AbstractScriptActionFlow owner.
                /// </summary>
                private AbstractScriptActionFlow Owner { get { return (AbstractScriptActionFlow)OwnerObject; } }

                /// <summary>
                /// Constructs a scope entry object
                /// </summary>
                public AbstractScriptActionFlowScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, AbstractScriptActionFlow owner) : base(parent, context, owner)
                {
                }
            }
        }
    #pragma warning restore CS0660 // Type defines operator == or operator != but does not override Object.Equals(object o)
    #pragma warning restore CS0661 // Type defines operator == or operator != but does not override Object.GetHashCode()
    }
}
