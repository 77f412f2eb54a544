/*
 * Standalone action flow kinds obtain their singleton Instance from this generic layer, one per
 * closed type, created via new().
 */
#nullable enable

namespace ServiceStudio.Model
{
    partial class Flows
    {
        public abstract new partial class AbstractStandaloneActionFlowKind<ConcreteKindType> : Flows.AbstractStandaloneActionFlowKind where ConcreteKindType : AbstractStandaloneActionFlowKind<ConcreteKindType>, new()
        {
            public static readonly ConcreteKindType Instance = new ConcreteKindType();
        }
    }
}
