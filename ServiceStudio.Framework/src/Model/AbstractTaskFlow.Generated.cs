namespace ServiceStudio.Model
{
    public static partial class ScriptFlows
    {
        /// <summary>
        /// Represents the public class AbstractTaskFlow from the model and provides properties and methods to operate with this kind of object.
        /// </summary>
        public abstract partial class AbstractTaskFlow : global::ServiceStudio.Model.ScriptFlows.AbstractScriptActionFlow
        {
            /// <summary>
            /// Class that represents the scope cache of the object. Used to optimize scope resolution.
            /// </summary>
            protected class AbstractTaskFlowScopeCache : AbstractScriptActionFlow.AbstractScriptActionFlowScopeCache
            {
                /// <summary>
                /// The cast assumes the cache was constructed with an AbstractTaskFlow, which the
                /// constructor signature enforces.
                /// </summary>
                private AbstractTaskFlow Owner { get { return (AbstractTaskFlow)owner; } }

                /// <summary>
                /// Method that adds all kind entries to the scopeCache.
                /// </summary>
                protected override void AddEntries()
                {
                    // Task flows add no scope entries beyond those of the script action flow, so
                    // the lookup set is the inherited one.
                    base.AddEntries();
                }

                /// <summary>
                /// Constructs a scope cache object
                /// </summary>
                public AbstractTaskFlowScopeCache(AbstractTaskFlow owner) : base(owner)
                {
                }
            }

            /// <summary>
            /// Class that represents the scope entry of the object. Used to implement the general scope mechanics.
            /// </summary>
            protected class AbstractTaskFlowScopeEntry : AbstractScriptActionFlow.AbstractScriptActionFlowScopeEntry
            {
                /// <summary>
                /// Typed view of OwnerObject; the constructor only accepts an AbstractTaskFlow, so
                /// the cast cannot fail for entries made here.
                /// </summary>
                private AbstractTaskFlow Owner { get { return (AbstractTaskFlow)OwnerObject; } }

                /// <summary>
                /// Constructs a scope entry object
                /// </summary>
                public AbstractTaskFlowScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, AbstractTaskFlow owner) : base(parent, context, owner)
                {
                }
            }
        }
    }
}
