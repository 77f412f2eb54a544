/*
 * Screen flow kinds appear in the eSpace tree under the "Interface" tab, inside the "UI Flows"
 * folder, and each flow is its own compilation unit. They report that merging need not bring all
 * children. They also expose a virtual DotNetOnly flag that stays false unless a subclass
 * overrides it.
 */
#nullable enable

namespace ServiceStudio.Model
{
    partial class Flows
    {
        public abstract partial class AbstractScreenFlowKind : AbstractFlowKind
        {
            protected override string? ESpaceTreeFolder
            {
                get
                {
                    return "UI Flows";
                }
            }

            public override string? ESpaceTreeTab
            {
                get
                {
                    return "Interface";
                }
            }

            public virtual bool DotNetOnly
            {
                get
                {
                    return false;
                }
            }

            public override bool IsCompilationUnit
            {
                get
                {
                    return true;
                }
            }

            public override bool MergeNotRequiredToBringAllChildren
            {
                get
                {
                    return true;
                }
            }
        }
    }
}
