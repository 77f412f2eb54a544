/*
 * Defines the kind for callback actions on process activities. It keeps the action icon from its
 * base kind, limits where the action may be placed to three activity kinds, and supplies a help
 * id.
 */
#nullable enable

using static ServiceStudio.Model.ProcessNodes;

namespace ServiceStudio.Model
{
    partial class Flows
    {
        public abstract partial class AbstractActivityCallbackKind : AbstractActivityActionKind
        {
            /// <summary>
            /// Allowed only directly under human, wait or conditional start activities, and only
            /// after the base checks pass.
            /// </summary>
            public override bool IsAllowedInKind(AbstractObjectKind parentKind)
            {
                // The base check runs first, and && skips the three parent comparisons whenever it
                // fails.
                return
                    base.BaseIsAllowedInKind(parentKind) &&
                    (
                        parentKind == AbstractNamedProcessActivityKind<HumanActivity.Kind>.Instance ||
                        parentKind == AbstractNamedProcessActivityKind<WaitActivity.Kind>.Instance ||
                        parentKind == AbstractNamedProcessActivityKind<ConditionalStart.Kind>.Instance
                    );
            }

            public override int HelpId
            {
                get
                {
                    // The process callback kind returns this same help id, 17019.
                    return 17019;
                }
            }
        }
    }
}
