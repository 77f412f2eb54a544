/*
 * Base for commands that appear only when support mode and debug mode are both on and the
 * inherited applicability check passes.
 */
using ServiceStudio.Commands;

namespace ServiceStudio.Presenter.Commands.SupportMode {
    public abstract class SupportModeCommand<TConcreteCommandType, TTargetType> : AutoRegistryCommand<TConcreteCommandType, TTargetType> where TTargetType : class, ICommandTarget where TConcreteCommandType : SupportModeCommand<TConcreteCommandType, TTargetType>, new() {

        protected sealed override bool InnerAppliesTo(TTargetType target)
        {
            // Unlike ProtectedModuleCommand, debug mode alone is not enough here.
            return Runtime.Instance.SupportMode && (Runtime.Instance.DebugMode && base.InnerAppliesTo(target));
        }
    }
}
