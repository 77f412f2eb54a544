/*
 * Marker: an IWidget that declares no further members of its own.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IAbstractWebWidget : IWidget
    {
    }
}
