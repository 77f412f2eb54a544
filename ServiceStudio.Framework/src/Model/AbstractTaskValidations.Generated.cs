using System.Linq;

namespace ServiceStudio.Model
{
    public static partial class ScriptFlows
    {
        /// <summary>
        /// Represents the public class AbstractTaskValidations from the model and provides properties and methods to operate with this kind of object.
        /// </summary>
        public abstract partial class AbstractTaskValidations : global::ServiceStudio.Model.ScriptFlows.AbstractScriptActionFlow, ServiceStudio.Model.Interfaces.IObject
        {
            /// <summary>
            /// Class that represents the scope cache of the object. Used to optimize scope resolution.
            /// </summary>
            protected class AbstractTaskValidationsScopeCache : AbstractScriptActionFlow.AbstractScriptActionFlowScopeCache
            {
                private AbstractTaskValidations Owner { get { return (AbstractTaskValidations)owner; } }

                /// <summary>
                /// Method that adds all kind entries to the scopeCache.
                /// </summary>
                protected override void AddEntries()
                {
                    // Inherited entries go in first, and local variables are added after them.
                    base.AddEntries();
                    // Local variables are skipped when the cache is told to avoid this collection,
                    // so names from it are then not resolvable in this scope.
                    if (!AvoidEntry(LocalVariablesCollectionMetadata))
                    {
                        // Every local variable of the owner becomes directly resolvable by name
                        // inside this flow.
                        Owner.LocalVariables.Apply(delegate(Variables.LocalVariable obj)
                        {
                            Add(obj);
                        });
                    }
                }

                /// <summary>
                /// Constructs a scope cache object
                /// </summary>
                public AbstractTaskValidationsScopeCache(AbstractTaskValidations owner) : base(owner)
                {
                }
            }

            /// <summary>
            /// Class that represents the scope entry of the object. Used to implement the general scope mechanics.
            /// </summary>
            protected class AbstractTaskValidationsScopeEntry : AbstractScriptActionFlow.AbstractScriptActionFlowScopeEntry
            {
                private AbstractTaskValidations Owner { get { return (AbstractTaskValidations)OwnerObject; } }

                /// <summary>
                /// Constructs a scope entry object
                /// </summary>
                public AbstractTaskValidationsScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, AbstractTaskValidations owner) : base(parent, context, owner)
                {
                }
            }
        }
    }
}
