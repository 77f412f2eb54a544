/*
 * Gives the client exception handling flow its own scope cache and scope entry types, each
 * deriving from the general exception handling flow version and passing its constructor arguments
 * straight to the base. The cache adds no entries beyond those of the base. Both types expose
 * their owner cast to the client flow type.
 */
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.Import;
using ServiceStudio.Model.Exceptions;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Scope;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Model
{
    public static partial class NRFlows
    {
        public abstract partial class AbstractClientExceptionHandlingFlow : Flows.AbstractExceptionHandlingFlow, ServiceStudio.Model.Interfaces.IClientActionFlow, ServiceStudio.Model.Interfaces.IClientAction
        {
            protected class AbstractClientExceptionHandlingFlowScopeCache : Flows.AbstractExceptionHandlingFlow.AbstractExceptionHandlingFlowScopeCache
            {
                private NRFlows.AbstractClientExceptionHandlingFlow Owner
                {
                    // A non-null owner of any other type makes this cast throw
                    // InvalidCastException.
                    get { return (NRFlows.AbstractClientExceptionHandlingFlow)(object)this.owner; }
                }
            
                public AbstractClientExceptionHandlingFlowScopeCache(NRFlows.AbstractClientExceptionHandlingFlow owner)
                 : base(owner)
                {
                }
            
                /// <summary>
                /// Entries come entirely from the base cache's AddEntries, since this override adds
                /// nothing.
                /// </summary>
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }
            
            protected class AbstractClientExceptionHandlingFlowScopeEntry : Flows.AbstractExceptionHandlingFlow.AbstractExceptionHandlingFlowScopeEntry
            {
                private NRFlows.AbstractClientExceptionHandlingFlow Owner
                {
                    get { return (NRFlows.AbstractClientExceptionHandlingFlow)(object)this.OwnerObject; }
                }
            
                /// <summary>
                /// The parent scope entry, context and owner are forwarded unchanged to the base
                /// entry.
                /// </summary>
                public AbstractClientExceptionHandlingFlowScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, NRFlows.AbstractClientExceptionHandlingFlow owner)
                 : base(parent, context, owner)
                {
                }
            }
        }
    }
}
