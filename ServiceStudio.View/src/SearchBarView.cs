/*
 * Search bar callbacks: expand, collapse, each search term change, and a getter for the default
 * term.
 */
namespace ServiceStudio.View
{
    public delegate void SearchBarViewSearchExpandedEventHandler();
    public delegate void SearchBarViewSearchCollapsedEventHandler();
    public delegate void SearchBarViewSearchValueChangedEventHandler(string searchTerm);
    public delegate string SearchBarViewGetDefaultSearchValueEventHandler();
}
