/*
 * Base for commands that add a child to an eSpace; it keeps the base applicability check and also
 * requires the target eSpace's IsNewRuntime to be true.
 */
using ServiceStudio.Presenter;
using ServiceStudio.Model;

using ServiceStudio.Properties;

namespace ServiceStudio.Commands.NewRuntime
{
    public abstract class NewNRESpaceChildCommand<ConcreteCommandType> : NewESpaceChildCommand<ConcreteCommandType> where ConcreteCommandType : NewESpaceChildCommand<ConcreteCommandType>, new()
    {
        protected override bool InnerAppliesTo(ESpace target)
        {
            return base.InnerAppliesTo(target) &&
                target.IsNewRuntime;
        }
    }
}
