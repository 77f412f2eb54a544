/*
 * Declares nothing and extends nothing, so it serves only as a type tag.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IGlobalServerAction
    {
    }
}
