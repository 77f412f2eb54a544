/*
 * Base kind for entity actions, with a sealed shared icon, the built-in actions help topic, and a
 * top-level scope entry.
 */
using ServiceStudio.Expressions;
using static ServiceStudio.Model.ProcessNodes;

namespace ServiceStudio.Model {
    using BridaNia.ObjectKeys;
    using BridaNia.RuntimeCommon;

    public abstract class AbstractEntityActionKind : AbstractElementActionSignatureKind {

        private static Icon _icon = "ServiceStudio.Framework/Images/EntityAction.ico".ToIcon();

        public sealed override Icon Icon => _icon;

        public override int HelpId => (int)HelpTopicsIds.BuiltInActions;

        public override bool IsAllowedInKind(AbstractObjectKind parentKind)
        {
            // Both the inherited placement rule and an entity-kind parent are required, so these
            // actions are refused under any other kind of parent.
            return BaseIsAllowedInKind(parentKind) && parentKind is AbstractEntityKind;
        }

        public override bool IsTopLevelScopeEntry { get { return true; } }

        protected AbstractEntityActionKind() : base() { }
    }
}
