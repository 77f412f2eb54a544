/*
 * Empty interface with no base; implementing it adds only the tag.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface ITopLevelTutorialWidgetParent
    {
    }
}
