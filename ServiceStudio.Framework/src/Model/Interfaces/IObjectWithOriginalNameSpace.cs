/*
 * Empty interface; a type that implements it gains only this tag.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IObjectWithOriginalNameSpace
    {
    }
}
