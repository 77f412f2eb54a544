/*
 * Marker: an IAbstractWebWidget that adds no members of its own.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IAbstractServerWebWidget : IAbstractWebWidget
    {
    }
}
