/*
 * Base for scope-bearing flow kinds; only subclasses can call its empty protected constructor.
 */
#nullable enable

namespace ServiceStudio.Model
{
    partial class Flows
    {
        public abstract partial class AbstractFlowWithScopeKind : AbstractFlowKind
        {
            protected AbstractFlowWithScopeKind() { }
        }
    }
}
