using ServiceStudio.Model;

namespace ServiceStudio.Commands
{
    public interface IQueryableRequestCommand<T>
    {
    }
}
