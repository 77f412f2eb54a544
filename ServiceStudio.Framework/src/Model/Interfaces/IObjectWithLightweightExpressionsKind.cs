/*
 * Declares no members and extends nothing; implementing it is just a tag.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IObjectWithLightweightExpressionsKind
    {
    }
}
