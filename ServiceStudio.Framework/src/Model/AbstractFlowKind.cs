/*
 * Base kind for flows, shown in the eSpace tree; a flow's name may appear in its children's verify
 * messages.
 */
namespace ServiceStudio.Model {
    public abstract class AbstractFlowKind : AbstractObjectKind {

        public override bool IsShownInESpaceTree => true;

        public override bool NameMayBeUsedInChildVerifyMessages => true;

        protected AbstractFlowKind() : base() { }
    }
}
