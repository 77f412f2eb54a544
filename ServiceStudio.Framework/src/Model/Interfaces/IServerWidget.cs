/*
 * Declares nothing and extends nothing; implementers gain only this label.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IServerWidget
    {
    }
}
