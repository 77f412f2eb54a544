/*
 * Extends IWidget without adding members, so it only marks a widget type.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface ILinkWidget : IWidget
    {
    }
}
