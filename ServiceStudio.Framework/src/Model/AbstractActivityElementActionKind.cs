/*
 * Defines a base kind for actions that belong to process activities. Every subclass shares one
 * icon, and placement needs both the base signature rules and a fitting parent activity kind.
 */
using ServiceStudio.Expressions;
using static ServiceStudio.Model.ProcessNodes;


namespace ServiceStudio.Model {
    using BridaNia.ObjectKeys;
    using BridaNia.RuntimeCommon;

    public abstract class AbstractActivityElementActionKind : AbstractElementActionSignatureKind {

        /// <summary>
        /// Static, so it is created once and shared by all subclasses.
        /// </summary>
        private static Icon _icon = "ServiceStudio.Framework/Images/ProcessAction.ico".ToIcon();

        /// <summary>
        /// Sealed, so subclasses cannot replace the shared icon.
        /// </summary>
        public sealed override Icon Icon => _icon;

        protected AbstractActivityElementActionKind() : base() { }

        /// <summary>
        /// Three parents match by reference against singleton Instance values, so only those exact
        /// kind objects qualify, while reference activities match by type.
        /// </summary>
        public override bool IsAllowedInKind(AbstractObjectKind parentKind)
        {
            // Allowed only under human, wait or conditional-start activities, or under any
            // reference activity, and only when the base rules also pass.
            return BaseIsAllowedInKind(parentKind)
                   && ( (parentKind == AbstractNamedProcessActivityKind<HumanActivity.Kind>.Instance)
                       || (parentKind == AbstractNamedProcessActivityKind<WaitActivity.Kind>.Instance)
                       || (parentKind == AbstractNamedProcessActivityKind<ConditionalStart.Kind>.Instance)
                       || (parentKind is AbstractReferenceActivityKind) );
        }

    }
}
