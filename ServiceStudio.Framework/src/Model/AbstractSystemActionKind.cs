/*
 * System action kinds live under the "Logic" tab, own their eSpace tree group and expose their
 * child parameters as read-only. On import, DisallowImportOf rejects three child kinds: system
 * action structures, generic input parameters and generic output parameters. Any other kind passes
 * this check. The comparisons are by reference against each kind's singleton Instance.
 */
#nullable enable

namespace ServiceStudio.Model
{
    partial class Flows
    {
        public abstract partial class AbstractSystemActionKind : AbstractStandaloneActionFlowKind
        {
            protected override bool DisallowImportOf(AbstractObjectKind childKind)
            {
                return childKind == AbstractStructureKind<SystemActionStructure.Kind>.Instance
                    || childKind == Variables.AbstractGenericInputParameterKind<Variables.GenericInputParameter.Kind>.Instance // The generic parameters may collide with "real" ones
                    || childKind == Variables.AbstractGenericOutputParameterKind<Variables.GenericOutputParameter.Kind>.Instance;
            }

            public override string? ESpaceTreeTab
            {
                get
                {
                    return "Logic";
                }
            }

            public override bool ChildrenParametersAreReadOnly
            {
                get
                {
                    return true;
                }
            }

            public override bool IsESpaceTreeGroupOwner
            {
                get
                {
                    return true;
                }
            }
        }
    }
}
