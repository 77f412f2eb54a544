/*
 * Marker extending ICommandTarget; it declares no members of its own.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface ICommentWidget : ServiceStudio.Commands.ICommandTarget
    {
    }
}
