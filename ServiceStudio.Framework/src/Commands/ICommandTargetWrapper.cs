/*
 * A command target that wraps another command target and exposes it.
 */
namespace ServiceStudio.Commands {
    using ServiceStudio.Model;

    public interface ICommandTargetWrapper : ICommandTarget
    {
        ICommandTarget WrappedCommandTarget { get; }
    }
}
