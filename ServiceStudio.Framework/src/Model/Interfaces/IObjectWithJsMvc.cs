/*
 * Standalone interface with no members, used only to label implementing types.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IObjectWithJsMvc
    {
    }
}
