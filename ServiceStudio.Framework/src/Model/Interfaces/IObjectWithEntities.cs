/*
 * Has no members and no base interface; it serves only as a type label.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IObjectWithEntities
    {
    }
}
