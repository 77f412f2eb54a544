/*
 * Has no base interface and no members, acting only as a type label.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IObjectWithOriginalDescription
    {
    }
}
