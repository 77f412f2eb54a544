using ServiceStudio.Commands;

namespace ServiceStudio.Presenter.Commands
{
    //Abstract class to share similar implementation of Presenter Commands
    public abstract class ServerCommand<ConcreteCommandType, TargetType> : AutoRegistryCommand<ConcreteCommandType, TargetType>
        where ConcreteCommandType : ServerCommand<ConcreteCommandType, TargetType>, new()
        where TargetType : class, ICommandTarget
    {
    }

    //Abstract class to share similar implementation of Presenter Commands
    public abstract class ServerCommand<ConcreteCommandType, TargetType, ApplierType> : AutoRegistryCommand<ConcreteCommandType, TargetType, ApplierType>
        where ConcreteCommandType : ServerCommand<ConcreteCommandType, TargetType, ApplierType>, new()
        where ApplierType : IApplier, new()
        where TargetType : class, ICommandTarget
    {
    }
}
