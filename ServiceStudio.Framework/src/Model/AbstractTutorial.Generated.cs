using System;

namespace ServiceStudio.Model
{
    public static partial class ScriptFlows
    {
    #pragma warning disable CS0660 // Type defines operator == or operator != but does not override Object.Equals(object o)
    #pragma warning disable CS0661 // Type defines operator == or operator != but does not override Object.GetHashCode()
        /// <summary>
        /// Represents the public class AbstractTutorial from the model and provides properties and methods to operate with this kind of object.
        /// </summary>
        public abstract partial class AbstractTutorial : global::ServiceStudio.Model.ScriptFlows.AbstractTaskFlow
        {
            /// <summary>
            /// Class that represents the scope cache of the object. Used to optimize scope resolution.
            /// </summary>
            protected class AbstractTutorialScopeCache : AbstractTaskFlow.AbstractTaskFlowScopeCache
            {
                /// <summary>
                /// The cast relies on the constructor taking only an AbstractTutorial as owner.
                /// </summary>
                private AbstractTutorial Owner { get { return (AbstractTutorial)owner; } }

                /// <summary>
                /// Method that adds all kind entries to the scopeCache.
                /// </summary>
                protected override void AddEntries()
                {
                    // Tutorials contribute no entries of their own, so the scope seen inside a
                    // tutorial is that of the task flow.
                    base.AddEntries();
                }

                /// <summary>
                /// Constructs a scope cache object
                /// </summary>
                public AbstractTutorialScopeCache(AbstractTutorial owner) : base(owner)
                {
                }
            }

            /// <summary>
            /// Class that represents the scope entry of the object. Used to implement the general scope mechanics.
            /// </summary>
            protected class AbstractTutorialScopeEntry : AbstractTaskFlow.AbstractTaskFlowScopeEntry
            {
                /// <summary>
                /// OwnerObject is typed here for convenience; the constructor guarantees it is an
                /// AbstractTutorial.
                /// </summary>
                private AbstractTutorial Owner { get { return (AbstractTutorial)OwnerObject; } }

                /// <summary>
                /// Constructs a scope entry object
                /// </summary>
                public AbstractTutorialScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, AbstractTutorial owner) : base(parent, context, owner)
                {
                }
            }
        }
    #pragma warning restore CS0660 // Type defines operator == or operator != but does not override Object.Equals(object o)
    #pragma warning restore CS0661 // Type defines operator == or operator != but does not override Object.GetHashCode()
    }
}
