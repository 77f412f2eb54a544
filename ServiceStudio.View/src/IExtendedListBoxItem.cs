/*
 * Declares a single settable selected flag for a list box item.
 */
namespace ServiceStudio.View
{
    public interface IExtendedListBoxItem
    {
        bool IsSelected { get; set; }
    }
}
