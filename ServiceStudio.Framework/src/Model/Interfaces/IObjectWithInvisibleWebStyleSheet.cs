/*
 * Declares a read-only InvisibleStyleSheet of type AbstractStyleSheet and extends no interface.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IObjectWithInvisibleWebStyleSheet
    {
        AbstractStyleSheet InvisibleStyleSheet { get; }
    }
}
