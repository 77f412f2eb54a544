/*
 * Property pair linked to a text resource, given by ResourceName.
 */
namespace ServiceStudio.Merge
{
    public interface ITextResourcePropertyPair
    {
        string ResourceName { get; }
    }
}
