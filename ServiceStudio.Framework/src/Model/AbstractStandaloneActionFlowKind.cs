/*
 * Standalone action flow kinds report themselves as compilation units; derived kinds inherit this
 * unless they override it.
 */
#nullable enable

namespace ServiceStudio.Model
{
    partial class Flows
    {
        public abstract partial class AbstractStandaloneActionFlowKind : AbstractActionFlowKind
        {
            public override bool IsCompilationUnit
            {
                get
                {
                    return true;
                }
            }
        }
    }
}
