/*
 * Kind for assert nodes in tests, shown in the Tests tab and allowed only under test-case flow
 * kinds. The generic subclass holds one static Instance per concrete kind.
 */
using BridaNia.ObjectKeys;
using ServiceStudio.Properties;

namespace ServiceStudio.Model
{
    partial class TestNodes
    {
        public abstract class AbstractAssertKind : AbstractNodeKind
        {
            public override bool IsAllowedInKind(AbstractObjectKind parentKind)
            {
                // The base rules run first, then the parent kind must also be an
                // AbstractTestCaseKind; any other flow kind is rejected.
                return BaseIsAllowedInKind(parentKind) && parentKind is TestFlows.AbstractTestCaseKind;
            }

            public override string ESpaceTreeTab => "Tests";

            protected AbstractAssertKind()
            {
            }
        }

        public abstract class AbstractAssertKind<ConcreteKindType> : AbstractAssertKind
            where ConcreteKindType : AbstractAssertKind<ConcreteKindType>, new()
        {
            protected AbstractAssertKind()
            {
            }

            public static readonly ConcreteKindType Instance = new ConcreteKindType();
        }
    }
}
