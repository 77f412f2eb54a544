using BridaNia.Model.Concurrency;
using ServiceStudio.Common;
using ServiceStudio.Model;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Commands
{
    /// <summary>
    /// New commands are used to create new model elements from the menus.
    /// </summary>
    public abstract class NewESpaceChildCommand<ConcreteCommandType> : NewObjectChildWithFolderCommand<ConcreteCommandType, ESpace>
        where ConcreteCommandType : NewESpaceChildCommand<ConcreteCommandType>, new()
    {
        /// <summary>
        /// Initializes the new command.
        /// </summary>
        protected NewESpaceChildCommand()
        {
        }

    }
}
