/*
 * Declares no members and extends nothing, serving only as a label.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface ITopLevelSMSWidgetParent
    {
    }
}
