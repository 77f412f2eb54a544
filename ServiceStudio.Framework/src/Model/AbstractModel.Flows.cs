/*
 * Declares a scope entry nested in the OnStart callback class, whose only member is a constructor
 * that hands its parent entry, context object and owner to the base callback scope entry.
 */
using ServiceStudio.Scope;
using BridaNia.ObjectKeys;
using BridaNia.Model;
using BridaNia.Model.Logic;
using BridaNia.SOAP.Introspection;

namespace ServiceStudio.Model
{
    public static partial class Flows
    {
        public sealed partial class OnStart : AbstractActivityCallback, ICallback
        {
            private partial class OnStartScopeEntry : AbstractActivityCallbackScopeEntry
            {
                /// <summary>
                /// Passes all three arguments unchanged to the base constructor and adds no state
                /// or logic of its own.
                /// </summary>
                public OnStartScopeEntry(ScopeEntry parent, AbstractObject context, OnStart owner) : base(parent, context, owner)
                { }
            }
        }
    }
}
