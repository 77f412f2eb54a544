using ServiceStudio.Model;

namespace ServiceStudio.Framework.Commands
{
    public interface IObjectCommandTarget : ServiceStudio.Commands.ICommandTarget
    {
        AbstractObject Object { get; }
    }
}
