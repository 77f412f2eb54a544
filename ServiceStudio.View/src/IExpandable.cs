/*
 * Declares a single settable expanded flag.
 */
namespace ServiceStudio.View
{
    public interface IExpandable
    {
        bool IsExpanded { get; set; }
    }
}
