/*
 * Has no base type and no members, so it only tags types.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IWebBlockKind
    {
    }
}
