/*
 * Gives OnOpen its own scope entry type, which hands the parent scope, context object and owning
 * OnOpen to the base callback scope entry and reads that owner back with its concrete type.
 */
namespace ServiceStudio.Model
{
    using System.Runtime.CompilerServices;
    
    
    public static partial class Flows
    {
        public sealed partial class OnOpen : Flows.AbstractActivityCallback
        {
            
            #region Scope
            
            private class OnOpenScopeEntry : AbstractActivityCallback.AbstractActivityCallbackScopeEntry
            {
                private Flows.OnOpen Owner
                {
                    get
                    {
                        // A direct cast, so an OwnerObject that is not an OnOpen throws
                        // InvalidCastException rather than yielding null.
                        return ((Flows.OnOpen)(this.OwnerObject));
                    }
                }
                
                /// <summary>
                /// The owner parameter is typed as OnOpen.
                /// </summary>
                public OnOpenScopeEntry(ServiceStudio.Scope.ScopeEntry parent, ServiceStudio.Model.AbstractObject context, Flows.OnOpen owner) : 
                        base(parent, context, owner)
                {
                }
            }
            
            #endregion
        }
    }
}
