/*
 * Base for commands that appear only when support mode and debug mode are both on, the target has
 * an owning eSpace, and the inherited check passes.
 */
using ServiceStudio.Commands;

namespace ServiceStudio.Presenter.Commands.SupportMode
{
    public abstract class SupportModeCommandEspace<TConcreteCommandType, TTargetType> : AutoRegistryCommand<TConcreteCommandType, TTargetType> where TTargetType : class, ICommandTarget where TConcreteCommandType : SupportModeCommandEspace<TConcreteCommandType, TTargetType>, new()
    {
        protected sealed override bool InnerAppliesTo(TTargetType target)
        {
            return Runtime.Instance.SupportMode && Runtime.Instance.DebugMode && target.OwnerESpace != null && base.InnerAppliesTo(target);
        }
    }
}
