/*
 * Groups the client variables of the context's owning eSpace under the "Client" scope label. The
 * base class receives a function that, given p, lists those visible from the context, and the
 * entry uses the client-variable icon.
 */
using ServiceStudio.Model;
using static ServiceStudio.Model.Variables;

namespace ServiceStudio.Scope
{
    public class ClientVariablesAggregatorScopeEntry : AggregatorScopeEntry
    {
        public ClientVariablesAggregatorScopeEntry(ScopeEntry parent, AbstractObject context)
            : base(parent, context, @"Client", p => context.OwnerESpace.ClientVariables.VisibleScopeEntries(p, context))
        { }

        public override Icon Icon => "ServiceStudio.Framework/Images/ClientVariable.ico".ToIcon();
    }
}
