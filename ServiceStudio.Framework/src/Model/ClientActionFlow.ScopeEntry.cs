/*
 * Supplies the scope cache and scope entry types for client action flows, each built on its
 * abstract client action flow counterpart. The cache adds only the entries its base adds. The
 * entry places the action in the "User Functions" scope tree folder.
 */
namespace ServiceStudio.Model
{
    using ServiceStudio.Commands;
    using ServiceStudio.Expressions;
    using ServiceStudio.Presenter;
    using ServiceStudio.Scope;
    using ServiceStudio.Undo;
    using ServiceStudio.WeakReferences;
    using BridaNia.Model.Implementation;
    using BridaNia.Model.Logic;
    using BridaNia.RuntimeCommon;

    // Class ClientActionFlow.ScopeEntry
    public static partial class NRFlows
    {
        public sealed partial class ClientActionFlow : AbstractClientActionFlow
        {
            #region ClientActionFlowScopeCache

            class ClientActionFlowScopeCache : AbstractClientActionFlowScopeCache
            {
                /// <summary>
                /// Typed view of the base owner field; the constructor only accepts a
                /// ClientActionFlow, so this cast matches what was passed in.
                /// </summary>
                ClientActionFlow Owner { get { return (ClientActionFlow)owner; } }

                public ClientActionFlowScopeCache(ClientActionFlow owner)
                    : base(owner)
                { }

                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            #endregion ClientActionFlowScopeCache

            #region ClientActionFlowScopeEntry

            class ClientActionFlowScopeEntry : AbstractClientActionFlowScopeEntry
            {
                /// <summary>
                /// Typed view of OwnerObject, cast to the ClientActionFlow the constructor
                /// received.
                /// </summary>
                ClientActionFlow Owner { get { return (ClientActionFlow)OwnerObject; } }

                public ClientActionFlowScopeEntry(ScopeEntry parent, AbstractObject context, ClientActionFlow owner)
                    : base(parent, context, owner)
                { }

                /// <summary>
                /// This scope tree folder name differs from the "Client Actions" eSpace tree folder
                /// that Kind declares.
                /// </summary>
                public override string ScopeTreeFolder { get { return "User Functions"; } }
            }

            #endregion ClientActionFlowScopeEntry
        }
    }
}
