/*
 * Marker extending IReferableWidget; it declares no members of its own.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IAjaxRefreshTarget : IReferableWidget
    {
    }
}
