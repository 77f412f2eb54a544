/*
 * Defines the kind for callback actions attached to processes. It uses the action icon, allows
 * placement only under the Process flow kind, and reuses the help id of the activity callback
 * kind.
 */
#nullable enable


namespace ServiceStudio.Model
{
    partial class Flows
    {
        public abstract partial class AbstractProcessCallbackKind : AbstractStandaloneActionFlowKind
        {
            /// <summary>
            /// Loaded once when the class is initialized and returned by the sealed Icon property,
            /// so derived kinds keep this icon.
            /// </summary>
            private static Icon _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/Action.ico");

            /// <summary>
            /// Allowed only under the Process flow kind, and only after the base checks pass.
            /// </summary>
            public override bool IsAllowedInKind(AbstractObjectKind parentKind)
            {
                return
                    base.BaseIsAllowedInKind(parentKind) &&
                    (
                        parentKind == Flows.AbstractFlowWithScopeKind<Flows.Process.Kind>.Instance
                    );
            }

            public sealed override Icon Icon
            {
                get { return _icon; }
            }

            public override int HelpId
            {
                get
                {
                    return 17019;
                }
            }
        }
    }
}
