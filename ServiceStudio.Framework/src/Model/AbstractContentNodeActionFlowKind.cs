#nullable enable

namespace ServiceStudio.Model
{
    partial class Flows
    {
        public abstract partial class AbstractContentNodeActionFlowKind : AbstractActionFlowKind
        {

        }
    }
}
