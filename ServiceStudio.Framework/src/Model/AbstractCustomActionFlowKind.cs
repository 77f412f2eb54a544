/*
 * Custom action flow kinds report "Action" as their default name, overriding what the standalone
 * action base would give.
 */
namespace ServiceStudio.Model
{
    partial class Flows
    {
        public abstract partial class AbstractCustomActionFlowKind : AbstractStandaloneActionFlowKind
        {
            public override string DefaultName
            {
                get
                {
                    return "Action";
                }
            }
        }
    }
}
