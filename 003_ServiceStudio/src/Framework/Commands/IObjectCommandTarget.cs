using ServiceStudio.Model;

namespace ServiceStudio.Framework.Commands
{
    public interface IObjectCommandTarget
    {
        AbstractObject Object { get; }
    }
}
