/*
 * Has no members and no base interface, so it acts only as a tag.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IObjectWithURL
    {
    }
}
