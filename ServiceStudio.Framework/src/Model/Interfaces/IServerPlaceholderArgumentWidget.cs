/*
 * An IArgument closed over IServerPlaceholderWidget, adding nothing further of its own.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IServerPlaceholderArgumentWidget : IArgument<IServerPlaceholderWidget>
    {
    }
}
